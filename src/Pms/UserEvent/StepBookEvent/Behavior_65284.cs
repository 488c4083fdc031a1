/*
 * Handler for step code 65284 whose four hooks are all empty, so the step passes without touching
 * the PLC, the database or shared state. Constructing it only passes 65284 to the base class.
 */
using Pms.EventLibrary.TaskEvent;
using Pms.EventLibrary.TaskEventArgs;
using Pms.InternalInterface.Controllers;
using Pms.InternalInterface.Models;
using Pms.UserEvent.Model;

namespace Pms.UserEvent.StepBookEvent
{
    /// <summary>
    /// 待机
    /// </summary>
    public class Behavior_65284 : BaseStepBookEvent
    {
        public Behavior_65284():base(65284)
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
          
        }
    }
}
