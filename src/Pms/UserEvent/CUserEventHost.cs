/*
 * Sets up the user event layer. Initial first loads the database settings and gives the resulting
 * connection string to DbHelperSQL, then builds the order, task, step and system event objects in
 * that order. None of those objects is stored, so anything they set up must happen inside their
 * constructors. Dispose does nothing.
 */
using Maticsoft.DBUtility;
using Pms.EventLibrary;
using Pms.UserEvent.OrderEvent;
using Pms.UserEvent.StepBookEvent;
using Pms.UserEvent.TaskBookEvent;
using Pms.UserEvent.SystemEvent;
using WeldeDex;

namespace Pms.UserEvent
{
    public class CUserEventHost : IPmsEvent
    {
        public CUserEventHost()
        {

        }

        public void Initial()
        {
            // Runs first so that DbHelperSQL already holds the configured string when the event
            // objects below are constructed.
            InitUserConfig();

            InitOrderEvent();
            InitTaskBookEvent();
            InitStepBookEvent();
            InitSystemEvent();
        }
        public void Dispose()
        {

        }


        #region 客户自定义事件

        /// <summary>
        /// 用户配置
        /// </summary>
        private void InitUserConfig()
        {
            CDBSetting.InitDBSetting();
            // Copies the string as it stands now, so a later reassignment of g_ConnectionString
            // does not reach DbHelperSQL.
            DbHelperSQL.connectionString = CDBSetting.g_ConnectionString;
        }

        /// <summary>
        /// 系统级事件 
        /// </summary>
        private void InitSystemEvent()
        {
            CSystemEvent systemEvents = new CSystemEvent(); //系统事件
        }
        /// <summary>
        /// 步骤级事件 
        /// </summary>
        private void InitStepBookEvent()
        {
            CStepBookEvent stepEvents = new CStepBookEvent();//步骤事件
        }
        /// <summary>
        /// 任务级事件 
        /// </summary>
        private void InitTaskBookEvent()
        {
            CTaskBookEvent taskEvents = new CTaskBookEvent();//任务事件
        }

        /// <summary>
        /// 工单级事件 
        /// </summary>
        private void InitOrderEvent()
        {
            COrderEvent orderEvents = new COrderEvent();//工单事件
        }


        #endregion
    }
}
