/*
 * Builds one dispatch order from a task type and a material and submits it through
 * Global.taskControl. It looks up the first full station holding the material and the first empty
 * station. It then picks a position array and a template for the task type, and it submits only
 * when the stations that type needs were found. When the order is accepted, the stations it used
 * are marked as in a task, and the matching history record is updated when asked.
 */
using Pms.Common.SystemEnum;
using Pms.InternalInterface.Controllers;
using Pms.InternalInterface.Enums;
using Pms.InternalInterface.Models;
using System;
using System.Data;

namespace Pms.UserEvent.Model
{
    public class AddOrderData
    {
          /// <summary>
        /// 自动下发任务
        /// </summary>
        /// <param name="IsHisSql"></param>
        /// <param name="Materials"></param>
        public static void AddTask(bool IsHisSql, string taskid, int TaskType, string Materials, int carrierType = 0, int priority = 1)
        {
            COrderInfo oi = new COrderInfo();
            string[] pos = null;
            // Only the first row of each query is used; single quotes in Materials are doubled
            // before the text goes into the filter.
            DataTable dt = StationInformationDAL.GetList($" Materials='{Materials?.Replace("'", "''")}' and Status={Global.StationFill} ").Tables[0];
            DataTable dt2 = StationInformationDAL.GetList($" Status={Global.StationEmpty} ").Tables[0];
            string tank = "";
            string EmptyTank = "";
            int TankID = 0;
            int EmptyTankID = 0;
            if (dt?.Rows.Count > 0)
            {
                tank = dt.Rows[0]["Name"].ToString();
                TankID = Convert.ToInt32(dt.Rows[0]["ID"].ToString());
            }
            if (dt2?.Rows.Count > 0)
            {
                EmptyTankID = Convert.ToInt32(dt2.Rows[0]["ID"].ToString());
                EmptyTank = dt2.Rows[0]["Name"].ToString();
            }
            // pos stays null when a needed station is missing or TaskType matches no case, and
            // then nothing is submitted.
            switch (TaskType)
            {
                case (int)Task.单输送:
                    if (tank != "")
                    {
                        pos = new string[] { tank, "A", "B" };
                        oi.BookTemplateID = "Task1";
                        oi.Reserved1 = TankID.ToString();
                    }
                    break;
                case (int)Task.单回收:
                    if (EmptyTank != "")
                    {
                        // The prefix is joined to the station name, e.g. empty station S1 gives
                        // positions 2S1 then B2.
                        pos = new string[] { "2" + EmptyTank, "B2" };
                        oi.BookTemplateID = "Task2";
                        oi.Reserved2 = EmptyTankID.ToString();
                    }
                    break;
                case (int)Task.输送回收:
                    if (tank != "" && EmptyTank != "")
                    {
                        pos = new string[] { "3" + EmptyTank, "3" + tank, "A3", "B3" };
                        oi.BookTemplateID = "Task3";
                        oi.Reserved1 = TankID.ToString();
                        oi.Reserved2 = EmptyTankID.ToString();

                    }
                    break;
                // Types 中转 and 回收 need no station lookup, so they set positions even when no
                // station was found.
                case (int)Task.中转:
                    pos = new string[] { "A4", "B4" };
                    oi.BookTemplateID = "Task4";
                    break;
                case (int)Task.回收:
                    pos = new string[] { "B5" };
                    oi.BookTemplateID = "Task5";
                    break;

            }

            string orderId = null;
            EFailCode failCode = default(EFailCode);
            if (pos != null)
            {
                // An empty taskid gets an 18-digit timestamp id running from year down to
                // ten-thousandths of a second.
                oi.OrderID = taskid == "" ? DateTime.Now.ToString("yyyyMMddHHmmssffff") : taskid;
                oi.PosArr = pos;
                oi.PosArrLength = pos.Length;
                oi.CalledTime = DateTime.Now;
                oi.OrderState = EOrderState.New;
                oi.OrderType = TaskType;
                oi.OrderPriority = priority;
                // Zero means no carrier type was asked for, so CarrierType keeps its COrderInfo
                // default.
                if (carrierType != 0)
                {
                    oi.CarrierType = carrierType;
                }

                // orderId and failCode are filled by OrderAdd but not read here; when the order is
                // rejected, no station or history record changes.
                if (Global.taskControl.OrderAdd(oi, ref orderId, ref failCode))
                {

                    // The station IDs are the ones found above; task types without a station
                    // lookup change no station.
                    if (TaskType == (int)Task.单输送)
                    {
                        StationInformationDAL.Update(TankID, Global.StationTasking, "");

                    }
                    else if (TaskType == (int)Task.单回收)
                    {
                        StationInformationDAL.Update(EmptyTankID, Global.StationTasking, "");
                    }
                    else if (TaskType == (int)Task.输送回收)
                    {
                        StationInformationDAL.Update(TankID, Global.StationTasking, "");
                        StationInformationDAL.Update(EmptyTankID, Global.StationTasking, "");
                    }
                    // When IsHisSql is set, the TaskDatas record with this order id is marked
                    // Successful before Datatransform runs for it.
                    if (IsHisSql)
                    {
                        TaskDatasDAL.UpdateStatus("Successful", oi.OrderID);
                        TaskDatasDAL.Datatransform(oi.OrderID);
                    }
                }

            }
        }
    }
}
