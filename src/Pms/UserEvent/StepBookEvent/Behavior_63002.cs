/*
 * Ends step 63002 by writing 2 and the carrier number to the A-side registers and zeroing the
 * presence values that 63001 set. It succeeds only if AReadInformation reads back 2.
 */
using Pms.EventLibrary.TaskEvent;
using Pms.EventLibrary.TaskEventArgs;
using Pms.UserEvent.Model;

namespace Pms.UserEvent.StepBookEvent
{
    public class Behavior_63002 : BaseStepBookEvent
    {
        public Behavior_63002() : base(63002)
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
            Global.SiemensS7Net.Write(Global.AWriteInformation, (byte)2);
            Global.SiemensS7Net.Write(Global.A_AGVIDDB, (byte)e.TaskBook.Carrier);
            Global.SiemensS7Net.Write(Global.F_AIsThereAGVToDB, (byte)0);
            Global.SiemensS7Net.Write(Global.F_A_AGVToDB, (byte)0);
            // All four writes happen whether or not this check passes, so a failed attempt still
            // clears the F_A values.
            if (Global.SiemensS7Net.ReadByte(Global.AReadInformation).Content == 2)
            {
                e.IsSuccessed = true;
            }
            else
            {
                e.IsSuccessed = false;
            }
        }
    }
}
