/*
 * Step 63005 reports success on every executing pass. At its end it writes 2 to BWriteInformation
 * and, when the PLC reads back 4, flags an AGV as present on the B_C registers along with the
 * carrier number.
 */
using Pms.EventLibrary.TaskEvent;
using Pms.EventLibrary.TaskEventArgs;
using Pms.UserEvent.Model;

namespace Pms.UserEvent.StepBookEvent
{
    public class Behavior_63005 : BaseStepBookEvent
    {
        public Behavior_63005() : base(63005)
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
            // Executing always succeeds, so the outcome of this step rests on the end check alone.
            e.IsSuccessed = true;
        }

        protected override void StepBookEnd(object sender, P_StepBookExecuteEventArgs e)
        {
            Global.SiemensS7Net.Write(Global.BWriteInformation, (byte)2);
            if (Global.SiemensS7Net.ReadByte(Global.BReadInformation).Content == 4)
            {
                Global.SiemensS7Net.Write(Global.B_CIsThereAGVToDB, (byte)1);
                Global.SiemensS7Net.Write(Global.B_CAGVIDToDB, (byte)e.TaskBook.Carrier);
                e.IsSuccessed = true;
            }
            else
            {
                e.IsSuccessed = false;
            }
        }
    }
}
