/*
 * Links a Siemens S7-1500 PLC, the AGV fleet controller and the task database, starting only after
 * the system reports a successful start. It loads the XML connection settings and five Excel
 * sheets into Global maps, then opens the PLC connection. Three background threads follow: one
 * sends the AGV heartbeat about every 10 ms, one exchanges data with the PLC about once a second
 * and reconnects when the link is down, and a user thread runs the task and frame handling every
 * 100 ms. AGV transparent-data frames arrive on the controller's callback and reach the user
 * thread through receiveBuffer, guarded by portLock. Global.dicAGVtoFetalID holds what each AGV
 * carries; it is seeded from the database, updated from frames and cleared by the 62000 step
 * handler.
 */
using Pms.EventLibrary.SystemEvent;
using System;
using System.Collections.Generic;
using Pms.InternalInterface.Controllers;
using Pms.InternalInterface.Enums;
using System.Threading;
using System.Net.Sockets;
using Pms.InternalInterface.Models;
using Pms.UserEvent.Model;
using Pms.Common.SystemEnum;
using System.Data;
using System.Xml.Serialization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Collections.Concurrent;
using System.Data.OleDb;

namespace Pms.UserEvent.SystemEvent
{
    public class CSystemEvent
    {
        /// <summary>
        /// 扩展线程：循环处理指令
        /// </summary>
        private Thread _UserThread;
        /// <summary>
        /// Guards receiveBuffer between DataReceiveHandler, which appends, and DataHandler on the
        /// user thread, which removes; being static, it is shared by every instance.
        /// </summary>
        private static object portLock = new object();
        /// <summary>
        /// 历史数据
        /// </summary>
        public List<byte> receiveBuffer = new List<byte>(2046);
        private CCarrierController _CarrierController = new CCarrierController();

     
        #region
        /// <summary>
        /// Frame layout checked by DataHandler: 8 bytes, byte 0 equal to HeadCode, byte 3 equal to
        /// 2 and byte 7 equal to TailCode.
        /// </summary>
        int frameLength = 8;
        byte HeadCode = 0x25;
        byte TailCode = 0x00;
        #endregion

        /// <summary>
        /// 控制类
        /// </summary>
        public CSystemEvent()
        {
            // Construction only subscribes; config loading, the PLC connection and all threads
            // wait for SystemStarted.
            CSystemEventHandler.Instance.SystemStarted += Instance_SystemStarted;
        }

        private void Instance_SystemStarted(object sender, bool StartSuccess)
        {
            try
            {
                // On a failed start nothing is loaded and no thread is started.
                if (StartSuccess)
                {
                    
                    // LoadConfig must run before Init, because Init reads the PLC address, rack
                    // and slot from the Global.dockIPSetting that LoadConfig deserializes.
                    LoadConfig();//先加载配置文件
                    Init();//此处simens初始化

                    // All three threads are background threads, so they stop with the process
                    // rather than keeping it alive.
                    _UserThread = new Thread(UserThread);
                    _UserThread.IsBackground = true;
                    _UserThread.Start();

                    //对接实时交互（读写plc数据，）
                    Thread Dock = new Thread(RealTimeDock);//线程方法
                    Dock.IsBackground = true;
                    Dock.Start();

                    //发送心跳资讯
                    Thread SendHeatBeat = new Thread(SendHeartBeat);//线程方法
                    SendHeatBeat.IsBackground = true;
                    SendHeatBeat.Start();
                    
                }
            }
            catch (Exception ex)
            {
                string strError = $"{ex.Message}{ex.StackTrace}";
                Model.CLog.log.WriteLog("1", strError);
                Console.WriteLine(ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 发送十次小车r心跳值给plc
        /// </summary>
        private void SendHeartBeat()
        {
            try
            {
                // Sends only while Global.connect reports success, pausing 10 ms after each send;
                // because the try wraps the whole loop, one exception ends this thread after it is
                // logged.
                while (true)
                {
                    if (Global.connect.IsSuccess)
                    {
                        PLCInteraction.SendAGVHeartBeat();
                        Thread.Sleep(10);
                    }
                }
            }
            catch(Exception ex)
            {
                string strError = $"{ex.Message}{ex.StackTrace}";
                Model.CLog.log.WriteLog("1", strError);
                Console.WriteLine(ex.Message + ex.StackTrace);
            }
        }
        private void RealTimeDock()
        {
            while (true)
            {
                try
                {
                    // While connected, each pass runs the PLC exchange and waits 1000 ms;
                    // otherwise Init replaces Global.SiemensS7Net and Global.connect, so the next
                    // pass retries on a fresh client, spaced only by the 1000 ms connect timeout.
                    if (Global.connect.IsSuccess)
                    {
                        PLCInteraction.Heartbeat();
                        PLCInteraction.SendAGVtoFetaID();
                        // Location upload additionally needs Global.PlcConnectionStatus to equal
                        // 1; this class never sets that value.
                        if (Global.PlcConnectionStatus==1)
                        {
                            PLCInteraction.LocationUpload();

                        }

                        Thread.Sleep(1000);
                    }
                    else
                    {
                        Init();
                    }
                }
                catch (Exception ex)
                {
                    string strError = $"{ex.Message}{ex.StackTrace}";
                    Model.CLog.log.WriteLog("2", strError);
                    // The loop goes on after a fault, at its usual pace.
                    Thread.Sleep(1000);
                }
            }
        }
        #region    透传数据处理


        /// <summary>
        /// 接收数据处理
        /// </summary>
        /// <param name="data"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        private bool DataReceiveHandler(byte[] data, int len)
        {
            // Accepts a packet only when it is exactly 8 bytes, the buffer is empty and byte 5 is
            // not 0xFF; any other packet is discarded, and true is returned either way. A packet
            // that arrives before DataHandler has consumed the previous frame is therefore not
            // kept.
            if (len == 8 && receiveBuffer.Count == 0 &&data[5]!=0xff)
            {
                lock (portLock)
                {
                    receiveBuffer.AddRange(data);
                }
            }


            return true;
        }
        private  void DataHandler()
        {
            try
            {
                // Called once per user-thread pass and handles at most one frame; with fewer than
                // 8 bytes buffered it does nothing.
                if (receiveBuffer.Count >= frameLength)
                {
                    byte[] frame = new byte[frameLength];
                    for (int i = 0; i < frameLength; i++)
                    {
                        frame[i] = receiveBuffer[i];
                    }
                    //验证头部和尾部是否对应
                    if (frame[0] == HeadCode && frame[3] == 0x02 && frame[7] == TailCode)
                    {
                        // Byte 1 is taken as the AGV id and byte 5 as the reported code; the code
                        // is compared as decimal text, so byte 0x6F becomes "111".
                        int AGVID = frame[1];
                        string AGVupload = frame[5].ToString();

                        string InformationUpload = Global.NoMaterials;

                        // Codes 111 to 118 map to "1" to "8" (for example 113 gives "3"); any
                        // other code, such as 120, is recorded as Global.NoMaterials.
                        switch (AGVupload)
                        {
                            case "111":
                                InformationUpload = "1";
                                break;

                            case "112":
                                InformationUpload = "2";
                                break;

                            case "113":
                                InformationUpload = "3";
                                break;

                            case "114":
                                InformationUpload = "4";
                                break;
                            case "115":
                                InformationUpload = "5";
                                break;
                            case "116":
                                InformationUpload = "6";
                                break;
                            case "117":
                                InformationUpload = "7";
                                break;
                            case "118":
                                InformationUpload = "8";
                                break;

                        }
                        // A frame from an AGV that has no row in the AGV upload sheet is removed
                        // without any map, table or PLC update.
                        if (Global.dicAGVUploadToDB.ContainsKey(AGVID))
                        {
                            AGVAboveFetalTool AGVAboveFetalTool = new AGVAboveFetalTool
                            {
                                AGVID = AGVID,
                                Meaterials = InformationUpload
                            };

                            // On an AGV's first report, the map takes the value and a table row is
                            // added only if none exists for that AGVID; an existing row keeps its
                            // stored value.
                            if (!Global.dicAGVtoFetalID.ContainsKey(AGVID))
                            {
                                Global.dicAGVtoFetalID.TryAdd(AGVID, InformationUpload);
                                List<AGVAboveFetalTool> listAGVAboveFetalTool = AGVAboveFetalToolInformationDAL.GetList($" where AGVID={AGVID}");
                                if (listAGVAboveFetalTool.Count < 1)
                                {
                                    
                                    AGVAboveFetalToolInformationDAL.Add(AGVAboveFetalTool);
                                    
                                }
                            }

                            else
                            {
                                // Later reports write the table only when the value differs from
                                // the map or from the stored row, so repeated identical frames
                                // cause no database write.
                                List<AGVAboveFetalTool> listAGVAboveFetalTool = AGVAboveFetalToolInformationDAL.GetList($" where AGVID={AGVID}");
                                if (Global.dicAGVtoFetalID[AGVID] != InformationUpload|| listAGVAboveFetalTool[0].Meaterials!= InformationUpload)
                                {
                                    Global.dicAGVtoFetalID[AGVID] = InformationUpload;
                                    AGVAboveFetalToolInformationDAL.Update(AGVAboveFetalTool);
                                }
                            }
                            // The value is written to the AGV's PLC address on every frame,
                            // whether or not it changed. Convert.ToByte turns "3" into 3, so
                            // Global.NoMaterials must also parse as a byte; otherwise the catch
                            // below clears the buffer.
                            Global.SiemensS7Net.Write(Global.dicAGVUploadToDB[AGVID], Convert.ToByte( InformationUpload));
                        }
                        // The frame is removed only after the PLC write, so a failure anywhere
                        // above goes to the catch, which clears the buffer instead.
                        lock (portLock)
                        {
                            receiveBuffer.RemoveRange(0, frameLength);
                        }
                    }
                    else
                    {
                        // Invalid frame: the buffer only ever holds one whole packet, so the whole
                        // packet is dropped and the buffer is free for the next one.
                        lock (portLock) { receiveBuffer.RemoveRange(0, frameLength); };

                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message + ex.StackTrace);
                // A frame that fails is dropped, so later frames are still taken.
                lock (portLock) { receiveBuffer.Clear(); }
            }
        }
        #endregion
        /// <summary>
        /// 用户线程
        /// </summary>
        private void UserThread()
        {

            // The delegate is held in a local and registered once; the loop starts whatever
            // RegisterRes and code report.
            CCarrierController.TransDataReceiveHandler transDataReceiveHandler = DataReceiveHandler;
            bool RegisterRes;
            int listenerId;
            EFailCode code;
            // Registers the callback once, before the loop starts, so DataReceiveHandler fills
            // receiveBuffer for DataHandler.
            RegisterRes = _CarrierController.RegisterTransparentDataReceive(transDataReceiveHandler, out listenerId, out code);


            // Each pass runs in a fixed order: PLC calls become task rows, Add-status rows become
            // orders, pause/resume bytes are applied, then one buffered frame is handled. An
            // exception from PLCCallAGV or ConverterAddTask skips the later steps of that pass and
            // waits 5 s instead of 100 ms.
            while (true)
            {
                try
                {
                    PLCCallAGV();
                    ConverterAddTask();
                    SendStopCar();
                    DataHandler();
                    Thread.Sleep(100);
                }
                catch (Exception ex)
                {
                    string remark = ex.Message + ex.StackTrace;
                    CLog.log.WriteLog("UserThread", remark);
                    Thread.Sleep(5000);
                }


            }
        }
        /// <summary>
        /// 停车和启动小车
        /// </summary>
        private void SendStopCar()
        {
            try
            {
                // The fleet-wide byte is read once per pass. A value of 1 pauses every AGV in
                // dicControlSingleAGVToDB on each pass while it stays 1. A value of 2 resumes them
                // all and writes the byte back to 0, so the resume is sent once; with no AGVs
                // listed, a 2 is never reset.
                string sDataAGV = Global.SiemensS7Net.ReadByte(Global.ControlAGVDB).Content.ToString();
                foreach (var dic in Global.dicControlSingleAGVToDB)
                {
                    if (sDataAGV == "1")
                    {
                        _CarrierController.PauseCarrier(dic.Key, out var _, out var _);
                    }
                    else if (sDataAGV == "2")
                    {
                        _CarrierController.ResumeCarrier(dic.Key, out var _, out var _);
                        Global.SiemensS7Net.Write(Global.ControlAGVDB, (byte)0);
                    }
                }

                // Each AGV's own byte is applied next in the same way. Because this loop runs
                // second, an AGV whose byte is 1 is paused again even after a fleet-wide 2 in the
                // same pass.
                foreach (var dic in Global.dicControlSingleAGVToDB)
                {
                    string str = Global.SiemensS7Net.ReadByte(dic.Value).Content.ToString();

                    // The pause is sent on every 100 ms pass for as long as the byte reads 1; this
                    // code resets only the value 2.
                    if (str == "1")
                    {//向小车发送一次停车指令

                        _CarrierController.PauseCarrier(dic.Key, out var _, out var _);

                    }
                    else if (str == "2")
                    {
                        _CarrierController.ResumeCarrier(dic.Key, out var _, out var _);
                        Global.SiemensS7Net.Write(dic.Value, (byte)0);
                    }

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message + ex.StackTrace);
            }

        }
        /// <summary>
        /// plc叫车发送任务
        /// </summary>
        private void PLCCallAGV()
        {
            //side in/out
            if (Global.connect.IsSuccess)
            {
                // For each material-request address from the PLC sheet, the byte is read as
                // decimal text. A change is copied into Global.DBtoCallMaterialts and flags the
                // entry IsTask, while an unchanged value leaves the flag as it was.
                foreach (var dic in Global.dicDBtoCallMaterialts)
                {//读取数据到关键字dic里头去

                    string materialts = Global.SiemensS7Net.ReadByte(dic.Key).Content.ToString();

                    if (Global.dicDBtoCallMaterialts[dic.Key].Materialts != materialts)
                    {
                        Global.DBtoCallMaterialts[dic.Key] = materialts;
                        Global.dicDBtoCallMaterialts[dic.Key].Materialts = materialts;
                        Global.dicDBtoCallMaterialts[dic.Key].IsTask = true;
                    }

                }
                if (Global.DBtoCallMaterialts.Count > 0)
                {
                }


                // Stations that share a Materials value count as full if any of them is full.
                var dicStationStatus = StationInformationDAL.GetList("")
                    .Tables[0]
                    .AsEnumerable()
                    .Where(dr => dr.Field<string>("Materials") != Global.NoMaterials)
                    .Select(dr => new
                    {
                        materials = dr.Field<string>("Materials"),
                        status = dr.Field<int>("Status")
                    }).GroupBy(p => p.materials, p => p.status).ToDictionary(g => g.Key, g => g.Contains(Global.StationFill) ? Global.StationFill : g.First());


                foreach (var dic in Global.dicDBtoCallMaterialts.Values)
                {
                    if (dicStationStatus.ContainsKey(dic.Materialts))
                    {
                        if (dicStationStatus[dic.Materialts] == Global.StationFill)
                        {
                            //OrderPriority=4  为填筐任务，可以直接启动任务。
                            Global.taskControl.GetOrderList(" OrderPriority=4", "", out var listOrderData, out var _);
                            if (listOrderData.Count < 1)//没有一个为4的任务
                            {

                            }
                        }
                    }

                }
                // A call-sheet row fires when its PLC byte equals the row's type; the new task row
                // takes that type, Add status, the call time and an ID built from the current time
                // down to ten-thousandths of a second.
                foreach (var callcardata in Global.callCarToDBs)
                {
                    if (Global.SiemensS7Net.ReadByte(callcardata.CallPlcDB).Content == callcardata.type)
                    {
                        TaskDatas TaskDatas = new TaskDatas();
                        TaskDatas.TaskID = DateTime.Now.ToString("yyyyMMddHHmmssffff");
                        TaskDatas.TaskType = callcardata.type;
                        TaskDatas.TaskStatus = MiddleEOrderStatus.Add.ToString();
                        TaskDatas.CallTime = DateTime.Now;
                        // When IsReadData is 1, the material is read from the row's GetFetalToolDB
                        // byte as decimal text; otherwise the fixed text 65535 is stored.
                        if (callcardata.IsReadData == 1)
                        {
                            TaskDatas.Materials = Global.SiemensS7Net.ReadByte(callcardata.GetFetalToolDB).Content.ToString();
                        }
                        else
                        {
                            TaskDatas.Materials = "65535";
                        }
                        // The row's answer value is written to the call address only after the
                        // task row is saved, which moves the byte away from type unless
                        // writeAddress equals type, so the same call is not added twice. If Add
                        // fails, the byte is left alone and the call is retried on the next pass.
                        if (TaskDatasDAL.Add(TaskDatas) == true)
                        {
                            Global.SiemensS7Net.Write(callcardata.CallPlcDB, (byte)callcardata.writeAddress);
                        }
                    }
                }
            }
        }


        #region      初始化


        /// <summary>
        /// plc初始化
        /// </summary>
        private void Init()
        {
            //S7的连接
            Global.SiemensS7Net = new HslCommunication.Profinet.Siemens.SiemensS7Net(HslCommunication.Profinet.Siemens.SiemensPLCS.S1500, Global.dockIPSetting.PLCIPAddress);//ip为自己的值
            // Each call builds a new client, so a reconnect from RealTimeDock replaces the
            // Global.SiemensS7Net that every thread uses; the 1000 ms timeout limits how long a
            // failed connect blocks.
            Global.SiemensS7Net.ConnectTimeOut = 1000;
            Global.SiemensS7Net.Rack = (byte)Global.dockIPSetting.PLCRack;//西门子的机架号',默认为0'
            Global.SiemensS7Net.Slot = (byte)Global.dockIPSetting.Slot;
            // Global.connect holds the result that SendHeartBeat, RealTimeDock and PLCCallAGV
            // check before they touch the PLC.
            Global.connect = Global.SiemensS7Net.ConnectServer();
        }
        #endregion


        private void LoadConfig()
        {
            // Seeds Global.dicAGVtoFetalID from the AGV material table; if an AGVID appears in
            // several rows, the first row's value is kept.
            Global.listAGVAboveFetalTool = AGVAboveFetalToolInformationDAL.GetList("");
            if (Global.listAGVAboveFetalTool?.Count > 0)
            {
                Global.listAGVAboveFetalTool.ForEach(x =>
                {
                    if (!Global.dicAGVtoFetalID.ContainsKey(x.AGVID))
                    {
                        Global.dicAGVtoFetalID.TryAdd(x.AGVID, x.Meaterials);
                    }
                });
            }



            #region  读取xml数据
            try
            {
                //读取xml数据
                string strPath = Global.AccessPath + @"/DockIPSetting.xml";
                // A missing directory or file is created empty so the readers below can open it.
                // An empty XML file makes Deserialize throw, which ends loading in the catch at
                // the end and skips every sheet.
                if (!Directory.Exists(Global.AccessPath))//目录是否确认存在
                {
                    Directory.CreateDirectory(Global.AccessPath);//创建目录
                }
                if (!File.Exists(strPath))//文件是否确认存在
                {
                    File.Create(strPath).Dispose();
                }
                // Global.dockIPSetting must already hold an instance, because its runtime type
                // selects the serializer.
                var xmlSerializer = new XmlSerializer(Global.dockIPSetting.GetType());
                using (TextReader sw = new StreamReader(strPath))
                {
                    Global.dockIPSetting = (DockIPSetting)xmlSerializer.Deserialize(sw);//直接获取赋值。

                }
                #endregion

                #region 配置表读取：数据库 
                #region 打开excel
                string strPath1 = Global.AccessPath + "/对接信息表.xls";//影响对接信息
                if (!File.Exists(strPath1))
                {
                    File.Create(strPath1).Dispose();
                }

                string Provider = "Provider=Microsoft.ACE.OLEDB.12.0;";
                string Persist = "Persist Security Info=false;";
                string Source = "Data Source=" + strPath1 + ";";//excel路径
                // HDR=YES treats each sheet's first row as column names, and IMEX=1 reads
                // mixed-type columns as text.
                string Extended = $"Extended Properties='Excel 12.0;HDR=YES;IMEX=1'";
                string connectExcel = Provider + Persist + Source + Extended;
                // Each Fill opens and closes the connection itself. The five sheets are read in
                // this order, and a sheet that cannot be read throws and stops loading there.
                OleDbConnection myConn = new OleDbConnection(connectExcel);
                OleDbDataAdapter myCommand = new OleDbDataAdapter($"Select * From [叫料信息$]", myConn);
                DataTable dataTable = new DataTable();//sheet1
                myCommand.Fill(dataTable);
                OleDbDataAdapter myCommand2 = new OleDbDataAdapter($"Select * From [对接信息$]", myConn);
                DataTable dataTable2 = new DataTable();//sheet1
                myCommand2.Fill(dataTable2);
                OleDbDataAdapter myCommand3 = new OleDbDataAdapter($"Select * From [AGV上传信息$]", myConn);
                DataTable dataTable3 = new DataTable();//sheet1
                myCommand3.Fill(dataTable3);
                OleDbDataAdapter myCommand4 = new OleDbDataAdapter($"Select * From [库位信息$]", myConn);
                DataTable dataTable4 = new DataTable();//sheet1
                myCommand4.Fill(dataTable4);
                OleDbDataAdapter myCommand5 = new OleDbDataAdapter($"Select * From [PLC需要物料$]", myConn);
                DataTable dataTable5 = new DataTable();//sheet1
                myCommand5.Fill(dataTable5);
                #endregion

                // Call-sheet columns in order: call name, call address, material address, answer
                // value, call type and read flag. A non-numeric value in columns 3 to 5 throws,
                // and duplicate rows are all added.
                if (dataTable.Rows.Count > 0)
                {
                    for (int i = 0; i < dataTable.Rows.Count && dataTable.Rows.Count > 0; i++)
                    {
                        CallCarToDB callCarToDB = new CallCarToDB();
                        callCarToDB.CallName = dataTable.Rows[i][0].ToString();//叫车名
                        callCarToDB.CallPlcDB = dataTable.Rows[i][1].ToString();//叫车plcdb
                        callCarToDB.GetFetalToolDB = dataTable.Rows[i][2].ToString();//上筐plctdb
                        callCarToDB.writeAddress = Convert.ToInt32(dataTable.Rows[i][3].ToString());//应答地址
                        callCarToDB.type = Convert.ToInt32(dataTable.Rows[i][4].ToString());//叫车方式
                        callCarToDB.IsReadData = Convert.ToInt32(dataTable.Rows[i][5].ToString());//是否读
                        Global.callCarToDBs.Add(callCarToDB);
                    }
                }
                #region 读取excel数据
                if (dataTable2.Rows.Count > 0)//对接信息表，读取取实时数据问题。
                {
                    // Only the first row of the docking sheet is used, and each pass assigns the
                    // same fourteen cells. The loop runs while i is below the call sheet's column
                    // count and cell i of that row is non-empty, so an empty first cell skips
                    // every assignment.
                    for (int i = 0; i < dataTable.Columns.Count && !String.IsNullOrEmpty(dataTable2.Rows[0][i].ToString()); i++)
                    {
                        Global.AReadInformation = dataTable2.Rows[0][0].ToString();
                        Global.AWriteInformation = dataTable2.Rows[0][1].ToString();
                        Global.BReadInformation = dataTable2.Rows[0][2].ToString();
                        Global.BWriteInformation = dataTable2.Rows[0][3].ToString();
                        Global.PLCHeartDB = (dataTable2.Rows[0][4].ToString());
                        Global.SendAGVHeart = dataTable2.Rows[0][5].ToString();

                        // Column 6 must hold an integer, or int.Parse throws and loading stops
                        // here.
                        Global.MonitorTime = int.Parse(dataTable2.Rows[0][6].ToString());
                        Global.ControlAGVDB = dataTable2.Rows[0][7].ToString();
                        Global.F_A_AGVToDB = dataTable2.Rows[0][8].ToString();
                        Global.F_AIsThereAGVToDB = dataTable2.Rows[0][9].ToString();
                        Global.B_CIsThereAGVToDB = dataTable2.Rows[0][10].ToString();
                        Global.B_CAGVIDToDB = dataTable2.Rows[0][11].ToString();
                        Global.A_AGVIDDB = dataTable2.Rows[0][12].ToString();
                        Global.B_AGVIDDB = dataTable2.Rows[0][13].ToString();
                    }
                }
                    // Each AGV upload row gives an AGV id and three PLC addresses: exception
                    // upload, the material upload used by DataHandler, and the per-AGV
                    // pause/resume byte used by SendStopCar. For a repeated AGV id, the first row
                    // wins in every map.
                    if (dataTable3.Rows.Count > 0)//AGV上传plc
                {
                    for (int i = 0; i < dataTable3.Rows.Count; i++)
                    {
                        int AGVID = int.Parse(dataTable3.Rows[i][0].ToString());
                        string DBException = dataTable3.Rows[i][1].ToString();
                        string DBUpload = dataTable3.Rows[i][2].ToString();
                        string DBIsHaveAGV = dataTable3.Rows[i][3].ToString();

                        if (!Global.dicAGVUploadExceptionToDB.ContainsKey(AGVID))
                        {
                            //AGV异常信息上传
                            Global.dicAGVUploadExceptionToDB.TryAdd(AGVID, DBException);
                        }
                        if (!Global.dicAGVUploadToDB.ContainsKey(AGVID))
                        {
                            //AGV上传信息
                            Global.dicAGVUploadToDB.TryAdd(AGVID, DBUpload);
                        }
                        if (!Global.dicControlSingleAGVToDB.ContainsKey(AGVID))
                        {
                            //控制AGV暂停
                            Global.dicControlSingleAGVToDB.TryAdd(AGVID, DBIsHaveAGV);
                        }
                    }
                }
                

                // Station sheet: maps a station id to a PLC address; for a repeated id, the first
                // row wins.
                if (dataTable4.Rows.Count > 0)//
                {
                    for (int i = 0; i < dataTable4.Rows.Count; i++)
                    {
                        string Id = dataTable4.Rows[i][0].ToString();
                        string DBInformation = dataTable4.Rows[i][1].ToString();
                        if (!Global.dicKwToDB.ContainsKey(Id))
                        {
                            Global.dicKwToDB.TryAdd(Id, DBInformation);
                        }
                    }
                }
                #endregion

                // Each non-empty request address gets a change-tracking entry in
                // dicDBtoCallMaterialts and an empty-string slot in DBtoCallMaterialts, both used
                // by PLCCallAGV. listCallMaterialDB receives the address even when it repeats.
                if (dataTable5.Rows.Count > 0)//
                {
                    for (int i = 0; i < dataTable5.Rows.Count; i++)
                    {
                        string DBPLCAllowCallMaterials = dataTable5.Rows[i][0].ToString();
                        if (!String.IsNullOrEmpty(DBPLCAllowCallMaterials))
                        {
                            if (!Global.dicDBtoCallMaterialts.ContainsKey(DBPLCAllowCallMaterials))
                            {
                                Global.dicDBtoCallMaterialts.TryAdd(DBPLCAllowCallMaterials, new IsCallMaterialts());
                            }
                            if (!Global.DBtoCallMaterialts.ContainsKey(DBPLCAllowCallMaterials))
                            {
                                Global.DBtoCallMaterialts.TryAdd(DBPLCAllowCallMaterials, "");//初始化key和值
                            }
                            //在ini中，生成key关键字，方便写入
                            Global.listCallMaterialDB.Add(DBPLCAllowCallMaterials);
                        }
                    }
                }
               #endregion

            }

            catch (Exception ex)
            {
                // A failure ends loading at that point, maps filled so far keep their entries, and
                // the start continues with Init.
                Console.WriteLine(ex.Message);
            }
        }



        /// <summary>
        /// 转化添加data为task
        /// </summary>
        private void ConverterAddTask()
        {
            //筛选添加和存在的单据
            DataTable dtKit = TaskDatasDAL.GetList($" TaskStatus='{MiddleEOrderStatus.Add.ToString()}'");
            // Only rows still in Add status are read, and at most one order is created per call,
            // because every branch that creates one breaks out of the row loop.
            if (dtKit.Rows.Count > 0)
            {
                foreach (DataRow dr in dtKit.Rows)
                {
                    int TaskType = dr.Field<int>("TaskType");
                    bool IsHasSameMaterialts = false;
                    Dictionary<int, string> dicSameMaterial = new Dictionary<int, string>();
                    Dictionary<int, string> dicOtherMaterial = new Dictionary<int, string>();
                    Dictionary<int, string> dicNoMaterial = new Dictionary<int, string>();

                    // Only type 4 rows are handled here; rows of other types are left in Add
                    // status and read again on every pass.
                    if (TaskType == 4)//叫料，85数据格式。
                    {
                        //判断与叫料物料相同的AGV
                        foreach (var item in Global.dicAGVtoFetalID)
                        {
                            _CarrierController.GetCarrier(item.Key, out var carrier);
                            // Skips AGVs that the fleet does not hold, that are offline, or whose
                            // current order has source 2.
                            if (carrier == null || carrier.SystemOrderSource == 2 || !carrier.Online) { continue; }//送模单，手动单系统送货单，已经是这个物料了，这个车需要塞进接料列表里头。


                            // AGVs are sorted into three groups: dicSameMaterial holds those already
                            // carrying a requested material, dicOtherMaterial those carrying another
                            // material, and dicNoMaterial empty ones.
                            if (item.Value != Global.NoMaterials)//小车有料，但是有一段代码是小车没料的时候，会往dicSearchMaterilts里头添加，但是呢，这边只考虑小车有料这个情况。
                            {
                                // The AGV's material is compared with the PLC's current request
                                // values, not with this row's Materials. A match on any entry puts
                                // the AGV in dicSameMaterial, and a mismatch with any entry puts
                                // it in dicOtherMaterial, so an AGV can be in both: with requests
                                // "2" and "5", an AGV carrying "2" lands in both maps.
                                foreach (var material in Global.dicDBtoCallMaterialts.Values)
                                {
                                    if (material.Materialts == item.Value && item.Value != Global.NoMaterials)
                                    {
                                        //叫料对应在架物料相同的AGV                                   
                                        if (!dicSameMaterial.ContainsKey(item.Key))
                                        {
                                            dicSameMaterial.Add(item.Key, item.Value);//小车有料，并与需求料同等
                                        }
                                        IsHasSameMaterialts = true;

                                    }
                                    else
                                    {
                                        // 叫料对应在架物料不相同AGV
                                        //小车有料
                                        if (!dicOtherMaterial.ContainsKey(item.Key))
                                        {
                                            dicOtherMaterial.Add(item.Key, item.Value);//不同于需求料
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (!dicNoMaterial.ContainsKey(item.Key))
                                {//小车没料，放到无料索引里头
                                    dicNoMaterial.Add(item.Key, item.Value);
                                }
                            }

                        }

                        // Decision order: a matching-material carrier gets a 中转 order. Otherwise
                        // an empty carrier gets 单输送 when FunMaterials returns a material, or 回收
                        // when it returns empty. Failing that, a carrier with other material gets
                        // 输送回收 or 单回收 in the same way. A carrier type of 0 from JudgeSendCarType
                        // is treated as no choice.
                        if (!IsHasSameMaterialts)
                        {
                            int noMaterialCarrierType = JudgeSendCarType.SendCarType(dicNoMaterial);

                            if (noMaterialCarrierType != 0)
                            {
                                string materialts = FunMaterials.funMaterials();
                                if (materialts != "")
                                {
                                    AddOrderData.AddTask(true, dr.Field<string>("TaskID"), (int)Task.单输送, materialts, noMaterialCarrierType, 1);//任务转到taskdatas，执行任务 
                                    break;
                                }
                                else
                                {
                                    //异常
                                    AddOrderData.AddTask(true, dr.Field<string>("TaskID"), (int)Task.回收, "", noMaterialCarrierType, 1);
                                    break;
                                }


                            }
                            else
                            {
                                //发送回收信号按钮
                                int otherMaterialCarrierType = JudgeSendCarType.SendCarType(dicOtherMaterial);
                                if (otherMaterialCarrierType != 0)
                                {
                                    string materialts = FunMaterials.funMaterials();
                                    if (materialts != "")
                                    {
                                        AddOrderData.AddTask(true, dr.Field<string>("TaskID"), (int)Task.输送回收, materialts, otherMaterialCarrierType, 1);
                                        break;
                                    }
                                    else
                                    {
                                        //取不到回收 
                                        AddOrderData.AddTask(true, dr.Field<string>("TaskID"), (int)Task.单回收, "", otherMaterialCarrierType, 5);
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {//可以下任务叫实料了 1
                            // If matching AGVs exist but the chosen type is 0, no order is created
                            // for this row and the loop moves on to the next row.
                            int sameMaterialCarrierType = JudgeSendCarType.SendCarType(dicSameMaterial);
                            if (sameMaterialCarrierType != 0)
                            {
                                // This order carries the row's own Materials, while the other
                                // branches pass FunMaterials' result or an empty string.
                                AddOrderData.AddTask(true, dr.Field<string>("TaskID"), (int)Task.中转, dr.Field<string>("Materials"), sameMaterialCarrierType, 1);
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}
