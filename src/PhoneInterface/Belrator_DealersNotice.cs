/*
 * Reads notice rows for one login from the DSMSNotice table in the DbDbName.xiamen_ralmevel
 * database and maps each row to a DealersNotice whose fields are all trimmed strings.
 * GetDealersNotice builds the SQL text by concatenation. Each caller-supplied value first passes
 * through EscapeSqlLiteral. The query runs through the helper chosen by DbName, and the first
 * result table is copied into a list, newest CreateTime first.
 */
using System;
using System.Collections.Generic;
using DBUtility;
using DBUtility.DBManager;
using DBUtility.DBConnectionSuibian;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 门店上报站点【ralmevel】
    /// </summary>
    public class Belrator_DealersNotice
    {
        //29.	获取门店公告列表
        public List<DealersNotice> GetDealersNotice(string LoginID_, string BeginDate, string EndDate, string DbName)
        {
            List<DealersNotice> list_ = new List<DealersNotice>();
            // A notice matches only if its range covers the whole requested window: a notice valid
            // from D1 to D30 matches a request for D5 to D10 but not D25 to D35. Only rows with
            // DSStatus=1 are returned, and NULL Image or Comment becomes an empty string.
            string cmdText = ""
             + "SELECT  NoticeID NoticeID ,LoginID LoginID ,LoginName LoginName ,CreateTime CreateTime ,BeginDate BeginDate ,EndDate EndDate ,NoticeTitle NoticeTitle ,NoticeContent NoticeContent ,Priority Priority ," +
                "isnull(Image,'')  Image ,isnull(Comment,'') [Comment] "
           + "	FROM  " + DbDbName.xiamen_ralmevel + ".dbo.DSMSNotice WHERE LoginID= '" + EscapeSqlLiteral(LoginID_) + "'  " +
              " AND BeginDate <='" + EscapeSqlLiteral(BeginDate) + "'  AND EndDate>='" + EscapeSqlLiteral(EndDate) + "'   AND DSStatus=1   ORDER BY CreateTime DESC ";

            // Only the first table of the returned set is read, so an empty result gives an empty
            // list rather than null.
            DataTable dt_ = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
            int dt_Rows_ = dt_.Rows.Count;
            string ralmevelType_ = string.Empty;
            for (int i = 0; i < dt_Rows_; i++)
            {
                // A NULL in any other column reads back as an empty string, because
                // DBNull.ToString returns String.Empty.
                list_.Add(
                     new DealersNotice()
                     {
                         NoticeID = dt_.Rows[i]["NoticeID"].ToString().Trim()
                         ,
                         LoginID = dt_.Rows[i]["LoginID"].ToString().Trim()
                         ,
                         LoginName = dt_.Rows[i]["LoginName"].ToString().Trim()
                         ,
                         CreateTime = dt_.Rows[i]["CreateTime"].ToString().Trim()
                         ,
                         BeginDate = dt_.Rows[i]["BeginDate"].ToString().Trim()
                         ,
                         EndDate = dt_.Rows[i]["EndDate"].ToString().Trim()
                         ,
                         NoticeTitle = dt_.Rows[i]["NoticeTitle"].ToString().Trim()
                         ,
                         NoticeContent = dt_.Rows[i]["NoticeContent"].ToString().Trim()
                         ,
                         Priority = dt_.Rows[i]["Priority"].ToString().Trim()
                         ,
                         Image = dt_.Rows[i]["Image"].ToString().Trim()
                          ,
                         Comment = dt_.Rows[i]["Comment"].ToString().Trim()

                     }
                    );
            }

            return list_;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted T-SQL literal, e.g. a'b
        /// becomes a''b. Null stays null, and concatenating it into the query produces the empty
        /// literal ''.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }


        //返回视图
        public class DealersNotice
        {
            /// <summary>
            /// Every property is text, so dates and Priority keep whatever string form the row
            /// value's ToString produced.
            /// </summary>
            public string NoticeID { get; set; }
            public string LoginID { get; set; }
            public string LoginName { get; set; }
            public string CreateTime { get; set; }
            public string BeginDate { get; set; }
            public string EndDate { get; set; }
            public string NoticeTitle { get; set; }
            public string NoticeContent { get; set; }
            public string Priority { get; set; }
            public string Image { get; set; }
            public string Comment { get; set; }
        }


    }
}
