using System;


namespace Pms.UserEvent.Model
{
    /// <summary>
    /// PLC叫料任务
    /// </summary>
    public class TaskDatas
    {
        /// <summary>
        /// 任务编号
        /// </summary>
        public string TaskID { get; set; }

        /// <summary>
        /// 任务类型
        /// </summary>
        public int TaskType { get; set; }

        /// <summary>
        /// 任务状态
        /// </summary>
        public string TaskStatus { get; set; }

        /// <summary>
        /// 叫料时间
        /// </summary>
        public DateTime CallTime { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public string Materials { get; set; }
    }
}
