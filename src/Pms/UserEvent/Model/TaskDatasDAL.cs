/*
 * Stores PLC call tasks in the PLCCallTask table. Add inserts a TaskDatas row, GetList and
 * UpdateStatus read and change rows, and Datatransform moves a task into HisPLCCallTask. Null
 * strings are sent as empty strings throughout, and writes return true only when at least one row
 * was affected.
 */
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Maticsoft.DBUtility;


namespace Pms.UserEvent.Model
{
    /// <summary>
    /// 数据访问类:PLCCallTask
    /// </summary>
    public class TaskDatasDAL
    {
        #region  BasicMethod

        /// <summary>
        /// 添加任务表
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        public static bool Add(TaskDatas task)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into PLCCallTask([TaskID],[TaskType],[TaskStatus],[CallTime],[Materials]) VALUES (@TaskID,@TaskType,@TaskStatus,@CallTime,@Materials)");
            // CallTime goes in as the text of DateTime.ToString, which follows the current
            // culture, so the database has to convert that text back into its column type.
            SqlParameter[] parameters =
            {
                new SqlParameter("@TaskID", task.TaskID ?? ""),
                new SqlParameter("@TaskType", task.TaskType),
                new SqlParameter("@TaskStatus", task.TaskStatus ?? ""),
                new SqlParameter("@CallTime", task.CallTime.ToString()),
                new SqlParameter("@Materials", task.Materials ?? "")
            };
            int rows = DbHelperSQL.ExecuteSql(strSql.ToString(), parameters);
            return rows>0 ? true : false;
        }

        /// <summary>
        /// 根据条件查询
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public static DataTable GetList(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from [PLCCallTask]");
            // An empty strWhere returns every task; any other text is appended as the SQL
            // condition.
            if (strWhere != "")
            {
                strSql.Append(" where " + strWhere);
            }
            return DbHelperSQL.Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 修改状态
        /// </summary>
        /// <returns></returns>
        public static bool UpdateStatus(string status, string TaskID)
        {
            StringBuilder strSql = new StringBuilder();
            // Every row with that TaskID gets the new status; an unknown TaskID returns false.
            strSql.Append("update [PLCCallTask] set TaskStatus=@TaskStatus where TaskID=@TaskID");
            SqlParameter[] parameters =
            {
                new SqlParameter("@TaskStatus", status ?? ""),
                new SqlParameter("@TaskID", TaskID ?? "")
            };
            int rows = DbHelperSQL.ExecuteSql(strSql.ToString(), parameters);
            return rows > 0 ? true : false;
        }

        /// <summary>
        /// 数据转化，将任务移除当前任务表，插入到历史任务
        /// </summary>
        /// <param name="TaskID"></param>
        public static void Datatransform(string TaskID)
        {
            string sql1 = " insert into HisPLCCallTask select * from PLCCallTask where TaskID = @TaskID";
            // The delete runs only when the copy inserted rows, so an unknown TaskID leaves both
            // tables untouched. select * needs HisPLCCallTask to have the same columns in the same
            // order.
            if (DbHelperSQL.ExecuteSql(sql1, new SqlParameter("@TaskID", TaskID ?? "")) > 0)
            {
                sql1 = " delete from PLCCallTask where TaskID = @TaskID";
                DbHelperSQL.ExecuteSql(sql1, new SqlParameter("@TaskID", TaskID ?? ""));
            }
        }
        #endregion
    }
}
