/*
 * Creates one instance of each listed step handler class in its constructor and keeps none of them
 * in fields. Whether they outlive the constructor depends on what their base constructors do with
 * them.
 */
using Pms.UserEvent.StepBookEvent;

namespace Pms.UserEvent.StepBookEvent
{
    /// <summary>
    /// 步骤完成后处置事件，用户需在此添加步骤完成后所需处理工作
    /// 事件执行方式：同步执行。
    /// </summary>
    public class CStepBookEvent
    {
        public CStepBookEvent()
        {
            Behavior_61000 behavior_61000 = new Behavior_61000();
            Behavior_62000 behavior_62000 = new Behavior_62000();
            Behavior_65284 behavior_65284 = new Behavior_65284();
            Behavior_63001 behavior_63001 = new Behavior_63001();
            Behavior_63002 behavior_63002 = new Behavior_63002();
            Behavior_63003 behavior_63003 = new Behavior_63003();
            Behavior_63004 behavior_63004 = new Behavior_63004();
            Behavior_63005 behavior_63005 = new Behavior_63005();
            Behavior_63006 behavior_63006 = new Behavior_63006();
        }
    }
}
