/*
 * Reads and writes rows of the AGVAboveFetalToolInformation table by building SQL text and passing
 * it to DbHelperSQL. The methods are static and share no state. Rows are matched by AGVID in
 * Delete and Update. Numbers are placed into the SQL as written, and the material text has each
 * single quote doubled before it goes inside a quoted literal.
 */
using Maticsoft.DBUtility;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Pms.UserEvent.Model
{
    public class AGVAboveFetalToolInformationDAL
    {
        public static Boolean Add(AGVAboveFetalTool t)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into AGVAboveFetalToolInformation(");
            strSql.Append("AGVID,Meaterials)");
            // A null Meaterials gives an empty quoted value, since the null-conditional result
            // interpolates as nothing; e.g. AGVID 3 and material O'K give values (3,'O''K').
            strSql.Append($" values ({t.AGVID},'{t.Meaterials?.Replace("'", "''")}')");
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
        /// Removes every row with this AGVID; the affected-row count is dropped, so the caller
        /// cannot tell whether anything matched.
        /// </summary>
        public static void Delete(AGVAboveFetalTool t)
        {
            string strSql = $" delete from AGVAboveFetalToolInformation where AGVID = {t.AGVID}" ;
            DbHelperSQL.ExecuteSql(strSql);
        }

        /// <summary>
        /// 查询全部/按条件查询
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public static List<AGVAboveFetalTool> GetList(string strWhere)
        {
            List<AGVAboveFetalTool> li = new List<AGVAboveFetalTool>();
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * from AGVAboveFetalToolInformation ");
            // strWhere is appended as is, so it must carry its own where keyword; a null passes
            // this check but the ?? fallback turns it into empty text.
            if (strWhere != "")
            {
                strSql.Append(strWhere ?? "");
            }
            DataTable dataTable = DbHelperSQL.Query(strSql.ToString()).Tables[0];
            // An empty or missing table leaves li as the empty list made above, so callers get an
            // empty list rather than null.
            if (dataTable?.Rows.Count > 0)
            {
                // Field<string> gives null for a DBNull material, so such a row yields a null
                // Meaterials, not the empty default.
                li = dataTable
              .AsEnumerable().Select(s => new AGVAboveFetalTool()
              { 
                  AGVID= s.Field<int>("AGVID"),
                  Meaterials = s.Field<string>("Meaterials")
              }).ToList();
            }
            return li;
        }

        public static Boolean Update(AGVAboveFetalTool t)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update AGVAboveFetalToolInformation set ");
            // AGVID is set to its own value, so only Meaterials changes; false comes back when no
            // row has this AGVID, because nothing is inserted.
            strSql.Append($"AGVID={t.AGVID}, ");
            strSql.Append("Meaterials='" + t.Meaterials?.Replace("'", "''") + "' ");
            strSql.Append($" where AGVID={t.AGVID} ");
            if (DbHelperSQL.ExecuteSql(strSql.ToString()) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
