/*
 * Handler for step code 63001 that acts only when the step ends. It signals the PLC, and when the
 * PLC has answered, it marks an AGV as present and reports success.
 */
using Pms.EventLibrary.TaskEvent;
using Pms.EventLibrary.TaskEventArgs;
using Pms.InternalInterface.Controllers;
using Pms.InternalInterface.Models;
using Pms.UserEvent.Model;

namespace Pms.UserEvent.StepBookEvent
{
    public class Behavior_63001: BaseStepBookEvent
    {
        public Behavior_63001() : base(63001)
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
            Global.SiemensS7Net.Write(Global.AWriteInformation, (byte)1);
            // The read follows the write with no wait, so success needs AReadInformation to hold 1
            // already; otherwise the AGV registers are left untouched.
            if (Global.SiemensS7Net.ReadByte(Global.AReadInformation).Content==1)
            {
                Global.SiemensS7Net.Write(Global.F_AIsThereAGVToDB, (byte)1);
                // The carrier is cast to byte, so only its low 8 bits reach the PLC, e.g. carrier
                // 257 is written as 1.
                Global.SiemensS7Net.Write(Global.F_A_AGVToDB, (byte)e.TaskBook.Carrier);
                e.IsSuccessed = true;
            }
            else
            {
                e.IsSuccessed = false;
            }
        }
    }
}
