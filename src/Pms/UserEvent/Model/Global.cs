using HslCommunication;
using HslCommunication.Profinet.Siemens;
using Pms.InternalInterface.Controllers;
using Pms.InternalInterface.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;


namespace Pms.UserEvent.Model
{
    /// <summary>
    /// Shared static state for the plugin; every member is process-wide and read or written by many
    /// callers.
    /// </summary>
    public class Global
    {
        public Global()
        {
        }

        /// <summary>
        /// 任务下发
        /// </summary>
        public static ConcurrentDictionary<string, List<CallCarToDB>> dicCallCarToDB = new ConcurrentDictionary<string, List<CallCarToDB>>();

        /// <summary>
        /// plc网络连接对象
        /// </summary>
        public static OperateResult connect = null;

        /// <summary>
        /// 西门子PLC通讯对象
        /// </summary>
        public static SiemensS7Net SiemensS7Net = null;

        /// <summary>
        /// 叫料口ip地址设置
        /// </summary>
        public static DockIPSetting dockIPSetting=new DockIPSetting();

        /// <summary>
        /// 跨端口通讯数据交互数据配置（数据库与plc交互配置）
        /// </summary>
        public static string AccessPath = AppDomain.CurrentDomain.BaseDirectory + "Plugins/DORLELIO/Config";

        /// <summary>
        /// 跨端口通讯数据交互数据配置（数据库与plc交互配置）
        /// </summary>
        public static string CDBpath = AppDomain.CurrentDomain.BaseDirectory + "Plugins/DORLELIO/Config/CDBSetting.xml";

        /// <summary>
        /// AGV在二楼辅具底部相关配置文档
        /// </summary>
        public static string AGVAboveFetalToolSettingPath = AppDomain.CurrentDomain.BaseDirectory + "Plugins/DORLELIO/Config/AGVAboveFetalToolSetting.xml";

        /// <summary>
        /// 存放呼叫AGV任务信息列表
        /// </summary>
        public static ConcurrentBag<CallCarToDB> callCarToDBs = new ConcurrentBag<CallCarToDB>();

        /// <summary>
        /// 响应plc的指令信息
        /// </summary>
        public static ConcurrentBag<ResponsePLCCommand> listresponsePLCCommands = new ConcurrentBag<ResponsePLCCommand>();

        /// <summary>
        /// 站点为空
        /// </summary>
        public static int StationEmpty = 1;

        /// <summary>
        /// 站点满
        /// </summary>
        public static int StationFill = 2;

        /// <summary>
        /// 站点呼叫中
        /// </summary>
        public static int StationTasking = 3;

        /// <summary>
        /// 没有物料
        /// </summary>
        public static string NoMaterials = "0";

        /// <summary>
        /// A区域读取信息区
        /// </summary>
        public static string AReadInformation = "";//A区域读取信息区

        /// <summary>
        /// A区域写入信息区
        /// </summary>
        public static string AWriteInformation = "";//A区域写入信息区

        /// <summary>
        /// B区域读取信息区
        /// </summary>
        public static string BReadInformation = "";//B区域读取信息区

        /// <summary>
        /// B区域写入信息区
        /// </summary>
        public static string BWriteInformation = "";//B区域写入信息区

        /// <summary>
        /// PLC连接状态
        /// </summary>
        public static int PlcConnectionStatus = 0;

        /// <summary>
        /// 监控plc心跳
        /// </summary>
        public static string PLCHeartDB = "";

        /// <summary>
        /// 监控plc心跳判定时间
        /// </summary>
        public static int MonitorTime = 5;

        /// <summary>
        /// 给AGV发送心跳
        /// </summary>
        public static string SendAGVHeart = "";

        /// <summary>
        /// PLC控制AGV的DB块
        /// </summary>
        public static string ControlAGVDB ="";

        /// <summary>
        /// 任务下发
        /// </summary>
        public static COrderDataController taskControl = new COrderDataController();

        /// <summary>
        /// 下发位置给PLC
        /// key：任务编号，value:地址位置
        /// </summary>
        public static ConcurrentDictionary<string, string> dicKwToDB = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// 上传AGV编号给PLC
        /// </summary>
        public static ConcurrentDictionary<int, string> dicAGVUploadToDB = new ConcurrentDictionary<int, string>();

        /// <summary>
        /// 上传AGV异常给PLC
        /// </summary>
        public static ConcurrentDictionary<int, string> dicAGVUploadExceptionToDB = new ConcurrentDictionary<int, string>();

        /// <summary>
        /// 接收PLC手动控制AGV命令
        /// </summary>
        public static ConcurrentDictionary<int, string> dicControlSingleAGVToDB = new ConcurrentDictionary<int, string>();

        /// <summary>
        ///AGV编号对应辅具编号
        /// </summary>
        public static ConcurrentDictionary<int, string> dicAGVtoFetalID = new ConcurrentDictionary<int, string>();

        /// <summary>
        /// 把AGV在二楼辅具底部的相关设置存起来
        /// </summary>
        public static List<AGVAboveFetalTool> listAGVAboveFetalTool = new List<AGVAboveFetalTool>();

        /// <summary>
        /// plc叫料信息集合
        /// </summary>
        public static List<string> listCallMaterialDB = new List<string>();

        /// <summary>
        /// plc叫料信息对应物料,是否任务状态
        /// bool变量为true时就允许下任务
        /// </summary>
        public static ConcurrentDictionary<string, IsCallMaterialts> dicDBtoCallMaterialts = new ConcurrentDictionary<string, IsCallMaterialts>();

        /// <summary>
        /// plc叫料信息对应物料
        /// </summary>
        public static ConcurrentDictionary<string, string> DBtoCallMaterialts = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// AGV是否到达二楼辅具底部——右侧
        /// </summary>
        public static string F_A_AGVToDB = ""; //AGVDB

        /// <summary>
        /// 左侧1#是否有AGV（有：1，无：0
        /// </summary>
        public static string F_AIsThereAGVToDB = "";

        /// <summary>
        /// 右侧AGV是否静止——右侧（静止：1，运动：0）
        /// </summary>
        public static string B_CIsThereAGVToDB = "";

        /// <summary>
        /// 右侧AGV是否为空——右侧
        /// </summary>
        public static string B_CAGVIDToDB = "";

        /// <summary>
        /// A区域AGV编号
        /// </summary>
        public static string A_AGVIDDB = ""; //AGV左侧AGV编号DB添加

        /// <summary>
        /// B区域AGV编号
        /// </summary>
        public static string B_AGVIDDB = "";
    }


    /// <summary>
    /// plc叫料物料对应状态
    /// </summary>
    public class IsCallMaterialts
    {
        /// <summary>
        /// 物料
        /// </summary>
        public string Materialts = "0";

        /// <summary>
        /// 叫料状态
        /// </summary>
        public bool IsTask = false;
    }

}
