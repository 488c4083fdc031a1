/*
 * Task book behavior for code 60010. It passes that number to BaseTaskBookEvent and overrides the
 * create, started, executing, finished and changed handlers with empty bodies, so this class adds
 * no action for those events.
 */
using Pms.EventLibrary.TaskEvent;
using Pms.EventLibrary.TaskEventArgs;

namespace Pms.UserEvent.TaskBookEvent
{
    public class Behavior_60010:BaseTaskBookEvent
	{
         public Behavior_60010():base(60010)
        {
    
        }

		protected override void TaskBookCreate(object sender, P_TaskBookCreateEventArgs e)
		{
		}
		protected override void TaskBookStarted(object sender, P_TaskBookExecuteEventArgs e)
		{
		}
		protected override void TaskBookExecuting(object sender, P_TaskBookExecuteEventArgs e)
		{
		}
		protected override void TaskBookFinished(object sender, P_TaskBookExecuteEventArgs e)
		{
		}
		protected override void TaskBookChanged(object sender, P_TaskBookExecuteEventArgs e)
		{
		}
	}
}
