using Pms.EventLibrary.TaskEvent;
using Pms.EventLibrary.TaskEventArgs;
using Pms.InternalInterface.Controllers;
using Pms.InternalInterface.Models;

namespace Pms.UserEvent.OrderEvent
{
    /// <summary>
    /// 任务事件
    /// </summary>
    public class COrderEvent : BaseOrderEvent
    {
        /// <summary>
        /// Nothing is set up here; all order events fall through to the empty overrides below.
        /// </summary>
        public COrderEvent()
        {
        }

        /// <summary>
        /// 开始创建任务前事件处置方法，在内核开始创建任务前执行
        /// 事件执行方式：同步执行。
        /// </summary>
        /// <param name="e"></param>
        protected override void OrderBeginCreate(object sender, P_OrderEventArgs e)
        {

        }

        /// <summary>
        /// 开始执行任务事件处置方法，在任务开始执行时执行。
        /// 事件执行方式：同步执行。
        /// </summary>
        /// <param name="e"></param>
        protected override void OrderStarted(object sender, P_OrderEventArgs e)
        {

        }

        /// <summary>
        /// 任务分配载具事件处置方法，在任务被分配载具后执行
        /// 事件执行方式：同步执行。
        /// </summary>
        /// <param name="e"></param>
        protected override void OrderAssignedCarrier(object sender, P_OrderEventArgs e)
        {

        }

        /// <summary>
        /// 任务执行中事件处置方法，在任务执行过程中，周期性执行。
        /// 事件执行方式：同步执行。
        /// </summary>
        /// <param name="e"></param>
        protected override void OrderExecuting(object sender, P_OrderEventArgs e)
        {

        }

        /// <summary>
        /// 任务异常中事件处置方法，在任务异常状态较长时间后执行。
        /// 事件执行方式：同步执行否。
        /// </summary>
        /// <param name="e"></param>
        protected override void OrderException(object sender, P_OrderEventArgs e)
        {

        }

        /// <summary>
        /// 任务取消事件处置方法，在任务被取消时执行
        /// 事件执行方式：同步执行。
        /// </summary>
        /// <param name="e"></param>
        protected override void OrderCanceled(object sender, P_OrderEventArgs e)
        {

        }

        /// <summary>
        /// 任务已修改事件处置方法，在任务参数被修改时执行。
        /// 事件执行方式：同步执行。
        /// </summary>
        /// <param name="e"></param>
        protected override void OrderChanged(object sender, P_OrderEventArgs e)
        {

        }

        /// <summary>
        /// 任务已完成事件处置方法，在任务完成并归档后执行。
        /// 事件执行方式：同步执行。
        /// </summary>
        /// <param name="e"></param>
        protected override void OrderFinished(object sender, P_OrderEventArgs e)
        {

        }

        /// <summary>
        /// 载具需释放事件处置方法，在载具处于空闲状态，并存在正在执行的任务需要使用该载具时执行。
        /// 事件执行方式：同步执行。
        /// </summary>
        /// <param name="e"></param>
        protected override void OrderCarrierNeedRelease(object sender, P_OrderEventArgs e)
        {

        }

        /// <summary>
        /// 任务模板选择时事件方法，当有新任务被创建时，调度系统会在任务模板素材库中选择模板应用于该任务。
        /// 将按照任务优先级×任务提交时间的结果进行排序，选择评分高者。
        /// 可通过重写该方法进行任务模板优先级的自定义评分规则。评分高者被优先选择。
        /// 注意：
        /// 1.仅当该事件有评分使用相应模板。
        /// 2.当评分为0时，任务模板评分规则不生效。
        /// </summary>
        /// <param name="e"></param>
        protected override void OrderTemplateSelecting(object sender, P_OrderEventArgs e)
        {
            
        }
    }
}
