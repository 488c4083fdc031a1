/*
 * Reads and writes rows of the StationInformation table through DbHelperSQL, with one static
 * method per statement. Lookups by ID or by Name return one column of the first row found. Updates
 * and deletes report whether at least one row was affected, and GetList returns the whole result
 * set ordered by JobIndex. FunMaterials and PLCInteraction read station Name, Status and Materials
 * through GetList and GetMaterialsToName to decide what is called for and what is sent to the PLC.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Maticsoft.DBUtility;


namespace Pms.UserEvent.Model
{
    /// <summary>
    /// 数据访问类:StationInformation
    /// </summary>
    public class StationInformationDAL
    {

        #region  BasicMethod

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public static DataSet GetList(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("Select * from StationInformation");
            // strWhere is appended as written, as the SQL condition. An empty or blank string
            // returns every row, and null throws on Trim.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere + " ");
            }
            strSql.Append(" order by JobIndex");
            return DbHelperSQL.Query(strSql.ToString());
        }

        /// <summary>
        /// 根据点位ID获取点位状态
        /// </summary>
        /// <returns></returns>
        public static int GetStatus(int id)
        {
            StringBuilder strSql = new StringBuilder();
            // Rows[0] throws if the ID does not exist.
            strSql.Append("Select * from StationInformation"+$"  where ID={id}");
            DataTable dt = DbHelperSQL.Query(strSql.ToString()).Tables[0];
            return int.Parse(dt.Rows[0]["Status"].ToString());
        }

        /// <summary>
        /// 根据点位ID获取物料编号
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string GetMaterials(int id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("Select * from StationInformation" + $"  where ID={id}");
            DataTable dt = DbHelperSQL.Query(strSql.ToString()).Tables[0];
            // Returns the Materials text as stored, for example "0" for a station with no
            // material, and throws on Rows[0] when no row has that ID.
            return dt.Rows[0]["Materials"].ToString();
        }

        /// <summary>
        ///根据点位名称获取物料编号
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static int GetMaterialsToName(string name)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("Select * from StationInformation  where Name=@Name");
            DataTable dt = DbHelperSQL.Query(strSql.ToString(), new SqlParameter("@Name", name ?? "")).Tables[0];
            // Materials is parsed as an int so it can be cast to a byte for the PLC. Text that is
            // not a number throws FormatException, and a missing name throws on Rows[0]; when
            // several rows share a Name, only the first is used.
            return int.Parse(dt.Rows[0]["Materials"].ToString());
        }


        #region 根据点位站点名称获取并返回点位ID
        /// <summary>
        /// 根据点位站点名称获取点位ID
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static Tuple<int, bool> GetID(string name)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("Select * from StationInformation  where Name=@Name");
            DataTable dt = DbHelperSQL.Query(strSql.ToString(), new SqlParameter("@Name", name ?? "")).Tables[0];
            // Unlike the other lookups, a missing name does not throw but returns (-1, false), so
            // callers check Item2 before using Item1.
            if (dt.Rows.Count > 0)
            {
                // Returns the ID of the row that matched.
                return Tuple.Create(int.Parse(dt.Rows[0]["ID"].ToString()), true);
            }
            else
                return Tuple.Create(-1, false);
        }



        /// <summary>
        /// 修改StationInformation
        /// </summary>
        /// <returns></returns>
        public static bool Update(int id, int status, string materials)
        {
            var strSql = new StringBuilder();
            strSql.Append($"update StationInformation set Status={status} ");
            // An empty materials string leaves Materials unchanged. The @Materials parameter is
            // still passed even when the SQL does not use it.
            if (materials != "")
            {
                strSql.Append(" , Materials=@Materials ");
            }
            strSql.Append($"  where ID={id}");
            // A null materials passes the != "" test, so Materials is set to the empty string. For
            // example, Update(5, 2, "3") runs: update StationInformation set Status=2 ,
            // Materials=@Materials where ID=5.
            int rows = DbHelperSQL.ExecuteSql(strSql.ToString(), new SqlParameter("@Materials", materials ?? ""));
            // False means no row had that ID, since then no row is affected.
            if (rows > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 修改StationInformation
        /// </summary>
        /// <returns></returns>
        public static bool Update(int id, int x, int y)
        {
            var strSql = new StringBuilder();
            // Both coordinates are overwritten together, and the same rows > 0 rule decides the
            // result.
            strSql.Append($"update StationInformation set LocationX={x} , LocationY ={y} where ID={id}");
            int rows = DbHelperSQL.ExecuteSql(strSql.ToString());
            if (rows > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 删除StationInformation
        /// </summary>
        /// <returns></returns>
        public static bool Delete(int id)
        {
            var strSql = new StringBuilder();
            strSql.Append($"delete StationInformation where ID={id}");
            // Returns false when no row had that ID, so deleting twice gives true and then false.
            int rows = DbHelperSQL.ExecuteSql(strSql.ToString());
            if (rows > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion  BasicMethod
        #endregion

    }


}
