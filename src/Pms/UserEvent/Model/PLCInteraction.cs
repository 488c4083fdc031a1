/*
 * Runs the periodic exchanges with the Siemens PLC over Global.SiemensS7Net, which has to be
 * assigned before any of these methods is called. Heartbeat samples a heartbeat byte over windows
 * of calls and sets Global.PlcConnectionStatus, while SendAGVHeartBeat flips a byte for the PLC to
 * watch. SendAGVtoFetaID and LocationUpload write fixture numbers, station materials and alarm
 * codes to the addresses stored in Global's maps. The counters and heartbeat flags are static, so
 * they carry over from one call to the next.
 */
using HslCommunication;
using HslCommunication.Profinet.Siemens;
using Maticsoft.DBUtility;
using Pms.Common;
using Pms.InternalInterface.Controllers;
using Pms.InternalInterface.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;


namespace Pms.UserEvent.Model
{
    /// <summary>
    /// 跨端口PLC交互类
    /// </summary>
    public static class PLCInteraction
    {
        /// <summary>
        /// 连接心跳
        /// </summary>
        private static int[] heart = new int[2];

        /// <summary>
        /// 连续读取时间
        /// </summary>
        private static int time = 0;

        /// <summary>
        /// 发送对象锁
        /// </summary>
        private static object portLock = new object();

        /// <summary>
        /// 监控plc心跳
        /// </summary>
        public static void Heartbeat()
        {
            //plc监控AGV心跳
            time++;
            // With MonitorTime at 5, calls 1 to 5 each take one sample, and call 6 judges them and
            // starts over, so a window spans MonitorTime + 1 calls.
            if (time <= Global.MonitorTime)
            {
                string T1BeatData = Global.SiemensS7Net.ReadByte(Global.PLCHeartDB).Content.ToString();
                // heart[0] notes a 1 and heart[1] any other value, so the link counts as alive
                // only if the byte changed within the window. Reads of 1,0,1,0,1 pass, while five
                // 1s or five 0s fail.
                if (T1BeatData == "1")
                {
                    heart[0] = 1;
                }
                else
                {
                    heart[1] = 1;
                }
            }
            else
            {
                if (heart[0] == 1 && heart[1] == 1)
                {
                    //心跳正常
                    Global.PlcConnectionStatus = 1;
                }
                else
                {
                    //心跳不正常
                    Global.PlcConnectionStatus = 0;
                }
                // Starts a new sampling window; the flags are cleared so each window is judged on
                // its own samples.
                heart[0] = 0;
                heart[1] = 0;
                time = 0;
            }
        }


        /// <summary>
        /// 给plc输出对应的AGV编号
        /// </summary>
        public static void SendAGVtoFetaID()
        {
            #region 读取二楼有mark,下方辅具有mark的AGV，发送对应辅具编号（左侧为例：左侧下方辅具编号）
            // Only AGVs present in both maps are written. The fixture number goes through
            // Convert.ToInt32, which throws on non-numeric text, and is then cast to a byte.
            foreach (var dicagv in Global.dicAGVtoFetalID)
            {
                foreach (var DB in Global.dicAGVUploadToDB)
                {
                    if (dicagv.Key == DB.Key)
                    {
                        Global.SiemensS7Net.Write(Global.dicAGVUploadToDB[DB.Key], (byte)Convert.ToInt32(dicagv.Value));
                    }
                }
            }
            #endregion

        }


        /// <summary>
        /// MCS给PLC发送心跳 用来监控连接状态用的
        /// </summary>
        public static void SendAGVHeartBeat()
        {
            // portLock keeps concurrent callers from changing SendTime at the same time; no other
            // method takes it.
            lock (portLock)
            {
                SendTime++;
                // Even counts write 1 and odd counts write 0, so the byte flips on every call.
                if (SendTime % 2 == 0)
                {
                    Global.SiemensS7Net.Write(Global.SendAGVHeart, (byte)1);
                }
                else
                {
                    Global.SiemensS7Net.Write(Global.SendAGVHeart, (byte)0);
                }
                //MCS发送心跳计数器
                if (SendTime + 1 >= int.MaxValue)
                {
                    // The counter is reset at int.MaxValue - 1, an even count that has just
                    // written 1. The next call counts 1 and writes 0, so the flipping carries on.
                    SendTime = 0;
                }
            }
        }

        /// <summary>
        /// 往PLC上传AGV位置信息
        /// </summary>

        public static void LocationUpload()
        {
            #region 发送物料
            foreach (var kw in Global.dicKwToDB.Keys)
            {
                if (kw != "")
                {
                    // The station table is read again for every key. A key with no matching
                    // station Name is skipped, and nothing is written for it.
                    var sis = StationInformationDAL.GetList("").Tables[0];
                    var stationNames = sis.AsEnumerable().Select(dr => dr.Field<string>("Name")).ToList();
                    //需要的点，判定此点是否有效
                    if (stationNames.Contains(kw))
                    {
                        //获取到kw链接的名称与物料的对应关系
                        int material = StationInformationDAL.GetMaterialsToName(kw);
                        //模块里面通过点位名获取物料的编号，然后将物料的编号发送给PLC
                        Global.SiemensS7Net.Write(Global.dicKwToDB[kw], (byte)material);
                    }
                }
            }

            #endregion

            #region 发送异常状态
            var cCarrier = new CCarrierController();
            foreach (var item in Global.dicAGVUploadExceptionToDB)
            {
                CCarrier carrier;
                cCarrier.GetCarrier(item.Key, out carrier);
                // An AGV that the controller returns as null is skipped, and its address is left
                // unchanged.
                if (carrier != null)
                {
                    Dictionary<int, bool> alarms = Alarms(carrier);
                    var activeAlarms = alarms.Where(x => x.Value == true).Select(x => x.Key).ToList();
                    // With no active alarm, 0 is written. Otherwise each active code is written in
                    // turn to the same address, so the PLC is left with the last one written.
                    if (activeAlarms.Count == 0)
                    {
                        Global.SiemensS7Net.Write(item.Value, Convert.ToByte(0));
                    }
                    else
                    {
                        //发送给PLC一个异常名称的ID
                        activeAlarms.ForEach(x => Global.SiemensS7Net.Write(item.Value, (byte)x));
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 故障样式
        /// </summary>
        /// <returns></returns>
        public static Dictionary<int, bool> Alarms(CCarrier c)
        {
            // Fixes the codes 1 to 12 sent to the PLC, one per carrier warning flag. A new flag
            // needs a new key, because Add throws on a duplicate.
            Dictionary<int, bool> d = new Dictionary<int, bool>();
            //异常编号
            d.Add(1, c.WarningMotorError); //警告：8TM电机
            d.Add(2, c.WarningLostLocation); //警告：卡丢失
            d.Add(3, c.WarningDigression); //警告：偏离路线
            d.Add(4, c.WarningOperationError); //警告：操作错误
            d.Add(5, c.WarningInnerConnectionError); //警告：内部连接错误
            d.Add(6, c.WarningPgvError); //警告：PGV
            d.Add(7, c.WarningNoPower); //警告：没有离合器功率
            d.Add(8, c.WarningLowPower); //警告：电器低功率
            d.Add(9, c.WarningRouteError); //警告：路径错误
            d.Add(10, c.WarningObstacle); //警告：障碍物
            d.Add(11, c.WarningPeripheralError); //警告：周边设备
            d.Add(12, c.WarningEmergency); //警告：急停
            return d;
        }

        /// <summary>
        /// MCS发送心跳计数器
        /// </summary>
        private static int SendTime = 0;

    }

    public class ResponsePLCCommand
    {
        public string ID { get; set; }
        public string FunName { get; set; }
        public string DBAddress { get; set; }

        /// <summary>
        /// 0：回应,1,发送
        /// </summary>
        public int IsMeet { get; set; }

        /// <summary>
        /// 是否和AGV处于相应地点： 1.是，0.不是
        /// </summary>
        public int type { get; set; }
    }
}
