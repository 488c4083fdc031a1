namespace Pms.UserEvent.TaskBookEvent
{
    /// <summary>
    /// 任务级事件 
    /// </summary>
    public class CTaskBookEvent
    {
        public CTaskBookEvent() 
        {
            // Each behaviour is built and then dropped as a local; a new task type needs its own
            // line here to be created at all.
            Behavior_60010 iTaskBook_60010 = new Behavior_60010(); //ITaskBook 调试电测
            Behavior_60011 iTaskBook_60011 = new Behavior_60011(); //ITaskBook 电测上片
            Behavior_60012 iTaskBook_60012 = new Behavior_60012(); //ITaskBook 调试上下片
            Behavior_60019 iTaskBook_60019 = new Behavior_60019(); //ITaskBook 等待工件放置
        }
    }
}
