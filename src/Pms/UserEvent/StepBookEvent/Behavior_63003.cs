/*
 * Ends step 63003 by writing 3, resetting the material recorded for the carrier and checking the
 * PLC for 3. On success it writes 4 and zeroes A_AGVIDDB, which 63002 had filled.
 */
using Pms.EventLibrary.TaskEvent;
using Pms.EventLibrary.TaskEventArgs;
using Pms.InternalInterface.Controllers;
using Pms.InternalInterface.Models;
using Pms.UserEvent.Model;

namespace Pms.UserEvent.StepBookEvent
{
    public class Behavior_63003 : BaseStepBookEvent
    {
        public Behavior_63003() : base(63003)
        {

        }
        protected override void StepBookCreate(object sender, P_StepBookCreateEventArgs e)
        {

        }

        protected override void StepBookStarted(object sender, P_StepBookExecuteEventArgs e)
        {

        }
        protected override void StepBookExecuting(object sender, P_StepBookExecuteEventArgs e)
        {

        }

        protected override void StepBookEnd(object sender, P_StepBookExecuteEventArgs e)
        {
            Global.SiemensS7Net.Write(Global.AWriteInformation, (byte)3);
            var AGVID = e.TaskBook.Carrier;
            // Only carriers already in dicAGVtoFetalID are reset; the in-memory entry and the
            // table row both become Global.NoMaterials, and the Update result is ignored.
            if (Global.dicAGVtoFetalID.ContainsKey(AGVID))
            {
                AGVAboveFetalTool a = new AGVAboveFetalTool() { AGVID = AGVID, Meaterials = Global.NoMaterials };
                Global.dicAGVtoFetalID[AGVID] = Global.NoMaterials;
                AGVAboveFetalToolInformationDAL.Update(a);
            }
            
            // The material reset above stays even when this check fails.
            if (Global.SiemensS7Net.ReadByte(Global.AReadInformation).Content == 3)
            {
                e.IsSuccessed = true;
                Global.SiemensS7Net.Write(Global.AWriteInformation, (byte)4);
                Global.SiemensS7Net.Write(Global.A_AGVIDDB, (byte)0);
            }
            else
            {
                e.IsSuccessed = false;
            }
        }
    }
}
