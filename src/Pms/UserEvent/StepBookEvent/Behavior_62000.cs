/*
 * Fills a station when a step book ends; this handler is built with code 62000 for
 * BaseStepBookEvent. The station whose id is in the order row's Reserved2 gets Global.StationFill
 * and the material recorded for the task's AGV in Global.dicAGVtoFetalID. On success, that AGV's
 * material is reset to Global.NoMaterials in both the map and the AGV material table, keeping the
 * two in step. e.IsSuccessed is only ever set to true, and exceptions are printed to the console.
 */
using Pms.EventLibrary.TaskEvent;
using Pms.EventLibrary.TaskEventArgs;
using Pms.InternalInterface.Controllers;
using System;
using Pms.UserEvent.Model;
using PmsCoreDB;

namespace Pms.UserEvent.StepBookEvent
{
    /// <summary>
    /// 装料完成
    /// </summary>
    class Behavior_62000 : BaseStepBookEvent
    {
        public Behavior_62000() : base(62000) { }

        protected override void StepBookCreate(object sender, P_StepBookCreateEventArgs e)
        {
            return;
        }

        protected override void StepBookStarted(object sender, P_StepBookExecuteEventArgs e)
        {
            return;
        }

        protected override void StepBookExecuting(object sender, P_StepBookExecuteEventArgs e)
        {
           
            return;
        }

        protected override void StepBookEnd(object sender, P_StepBookExecuteEventArgs e)
        {
            try
            {
                CCarrierController cCarrierController = new CCarrierController();
                int AGVID = e.TaskBook.Carrier;
                // An AGV with no entry in the map fills the station with an empty material string.
                string materialts = "";
                if (Global.dicAGVtoFetalID.ContainsKey(AGVID))
                {
                    materialts = Global.dicAGVtoFetalID[AGVID];
                    
                }
                cCarrierController.GetCarrier(AGVID,out var carrier);
                int Hight = carrier.Type;

                var dt = PmsCoreDB.DBHost.Instance.OrderData.GetList($" TaskID ='{Convert.ToString(e.TaskBook.TaskID)?.Replace("'", "''")}'").Tables[0];
                int Id = -1;
                if (dt?.Rows.Count > 0)
                {
                    Id = Convert.ToInt32(dt.Rows[0]["Reserved2"].ToString());
                }
                // If Update fails, neither the map nor the table changes and e.IsSuccessed is left
                // as it was.
                if (StationInformationDAL.Update(Id, Global.StationFill, materialts))//目标点数据
                {
                    if (Global.dicAGVtoFetalID.ContainsKey(AGVID))
                    {
                        AGVAboveFetalTool AGVAboveFetalTool = new AGVAboveFetalTool
                        {
                            AGVID =AGVID,
                            Meaterials = Global.NoMaterials
                        };
                        Global.dicAGVtoFetalID[AGVID] = Global.NoMaterials;
                        AGVAboveFetalToolInformationDAL.Update(AGVAboveFetalTool);
                    }
                    e.IsSuccessed = true;
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

        }
    }
}
