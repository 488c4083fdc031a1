/*
 * Clears a station when a step book ends; this handler is built with code 61000 for
 * BaseStepBookEvent. It finds the order row for the task's TaskID and marks the station whose id
 * is in that row's Reserved1 as Global.StationEmpty with Global.NoMaterials. The outcome is
 * reported through e.IsSuccessed, and the other three hooks do nothing.
 */
using Pms.EventLibrary.TaskEvent;
using Pms.EventLibrary.TaskEventArgs;
using System;
using Pms.UserEvent.Model;
using PmsCoreDB;

namespace Pms.UserEvent.StepBookEvent
{
    /// <summary>
    /// 卸料完成，更改站点
    /// </summary>
    public class Behavior_61000 : BaseStepBookEvent
    {
        public Behavior_61000() : base(61000) { }

        protected override void StepBookCreate(object sender, P_StepBookCreateEventArgs e)
        {
            return;
        }

        protected override void StepBookStarted(object sender, P_StepBookExecuteEventArgs e)
        {
            return;
        }

        protected override void StepBookExecuting(object sender, P_StepBookExecuteEventArgs e)
        {

            return;
        }

        protected override void StepBookEnd(object sender, P_StepBookExecuteEventArgs e)
        {
            // The TaskID is placed inside a quoted SQL filter with each single quote doubled, so
            // an ID containing ' still forms one literal.
            var dt = PmsCoreDB.DBHost.Instance.OrderData.GetList($" TaskID ='{Convert.ToString(e.TaskBook.TaskID)?.Replace("'", "''")}'").Tables[0];
            int Id = -1, currposition = -1, tasktype = -1;
            if (dt?.Rows.Count > 0)
            {
                tasktype = Convert.ToInt32(dt.Rows[0]["OrderType"].ToString());
                Id = Convert.ToInt32(dt.Rows[0]["Reserved1"].ToString());
            }

            // If no order row matches, Id stays -1 and Update is still called with it;
            // e.IsSuccessed then simply mirrors Update's result.
            if (StationInformationDAL.Update(Id, Global.StationEmpty, Global.NoMaterials))//修改为空 AGV上报数据时清空对应状态的站点数据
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
