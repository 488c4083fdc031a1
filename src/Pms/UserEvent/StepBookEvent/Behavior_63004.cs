/*
 * Ends step 63004 by writing 1 and the carrier number to the B-side registers. It succeeds only
 * when BReadInformation already reads 3.
 */
using Pms.EventLibrary.TaskEvent;
using Pms.EventLibrary.TaskEventArgs;
using Pms.UserEvent.Model;

namespace Pms.UserEvent.StepBookEvent
{
    public class Behavior_63004 : BaseStepBookEvent
    {
        public Behavior_63004() : base(63004)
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
            Global.SiemensS7Net.Write(Global.BWriteInformation, (byte)1);
            Global.SiemensS7Net.Write(Global.B_AGVIDDB, (byte)e.TaskBook.Carrier);
            // The expected reply 3 differs from the 1 just written; a mismatch sets IsSuccessed
            // false and leaves both writes in place.
            if (Global.SiemensS7Net.ReadByte(Global.BReadInformation).Content == 3)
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
