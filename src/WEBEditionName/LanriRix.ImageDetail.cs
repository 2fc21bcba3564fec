/*
 * Reads and rewrites advertisement records for one database chosen by DbName, building SQL text
 * that each method sends through SQLDBManger.getDbHelper. Most methods are single queries against
 * Belrator_Publicity, filtered by IN_TYPE ("1" when the type argument is "1", "2" for anything
 * else) plus one other column. GetDataByDateDetail is the exception: it runs a fixed sequence that
 * reads rows with USES_MARK '2', copies them into Grounding, marks them '1', then reads Grounding
 * back into models, using Grounding_Temp as a scratch table it clears again at the end.
 * ToSqlInList turns comma-separated id strings into quoted IN lists for the queries that take
 * several ids.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Data.OleDb;
using System.Text;
using System.Collections.Generic;
using System.Web;
using DBUtility;
using DBUtility.DBManager;
using Model;
using Aspose.Cells;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 中文版名字索引
    /// </summary>
    public partial class LanriRix : BaseWEBEditionName
    {
        /// <summary>
        /// 通过日期查询
        /// </summary>
        /// <param name="Date"></param>
        /// <param name="dateType"></param>
        /// <param name="pagetype"></param>
        /// <returns></returns>
        public override List<Belrator_UpimageModel> GetDataByDateDetail(string Date, string dateType, string pagetype,string DbName)
        {           
            // Any dateType other than "1", including null or empty, selects IN_TYPE "2".
            string INtype = "";
            if (dateType == "1")//IN
            {
                INtype = "1";
            }
            else
            {
                INtype = "2";
            }

            string strSql = "select * from Belrator_Publicity where ";
            strSql += "IN_TYPE = '" + INtype + "' and ";
            strSql += "BILL_DATE = '" + EscapeSql(Date) + "' and ";
            strSql += "USES_MARK = '2'";

            // This read must happen before the USES_MARK update below, since that update turns
            // these same rows from '2' to '1' and a later read would find none.
            DataTable dtBill = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];


            //得到动画广告
            StringBuilder strSb = new StringBuilder();

            string strId = "";
            string strSql3 = "select count(*) from Grounding_Temp";
            // The scratch table is emptied here only when the count text is exactly "1"; with zero
            // or several rows it is left as is before the insert below.
            strId = SQLDBManger.getDbHelper(DbName).sqltoname(strSql3, 0);
            if (strId == "1")
            {
                strSb = new StringBuilder();
                strSb = strSb.Append("DELETE FROM Grounding_Temp");
                SQLDBManger.getDbHelper(DbName).ExecuteSql(strSb.ToString());
            }

            strSb = new StringBuilder();
            // Copies one row per distinct BILL_DATE and PUBLICITY_ID pair from all rows still
            // marked '2', with no date or IN_TYPE filter.
            strSb = strSb.Append("insert into Grounding_Temp");
            strSb = strSb.Append("(BILL_DATE,PUBLICITY_ID) ");
            strSb = strSb.Append("select ");
            strSb = strSb.Append("BILL_DATE,");
            strSb = strSb.Append("PUBLICITY_ID ");
            strSb = strSb.Append("from Belrator_Publicity ");
            strSb = strSb.Append("where ");
            strSb = strSb.Append("USES_MARK = '2' ");
            strSb = strSb.Append("group by ");
            strSb = strSb.Append("BILL_DATE,");
            strSb = strSb.Append("PUBLICITY_ID ");
            strSb = strSb.Append("order by BILL_DATE");
            SQLDBManger.getDbHelper(DbName).ExecuteSql(strSb.ToString());

            strSb = new StringBuilder();
            if (dtBill.Rows.Count > 0)
            {
                for (int i = 0; i < dtBill.Rows.Count; i++)
                {
                    // All inserts are appended into one string separated by ';' and sent as a
                    // single batch. IMG_IN goes to VIEW_ID, PUBLICITY_ID to MAINIMG_id,
                    // WORKNODE_ID to MAINIMG_addrss, CLIENT_ID to MAINIMG_loginname, IMG_DATETIME
                    // to MAINIMG_time, and MAINIMG_name fills MAINIMG_name, PLACEIMG_name and
                    // QRCODE_name; BILL_DATE takes the Date argument, not the row's own value.
                    strSb = strSb.Append(@"INSERT INTO Grounding (VIEW_ID,MAINIMG_id,BILL_DATE,MAINIMG_name,MAINIMG_type,MAINIMG_addrss,MAINIMG_loginname,MAINIMG_time,PLACEIMG_name,QRCODE_name) ");
                    strSb = strSb.Append("VALUES ('" + EscapeSql(dtBill.Rows[i]["IMG_IN"].ToString())
                        + "','" + EscapeSql(dtBill.Rows[i]["PUBLICITY_ID"].ToString())
                        + "','" + EscapeSql(Date)
                        + "','" + EscapeSql(dtBill.Rows[i]["MAINIMG_name"].ToString())
                        + "','" + EscapeSql(dtBill.Rows[i]["MAINIMG_type"].ToString())
                        + "','" + EscapeSql(dtBill.Rows[i]["WORKNODE_ID"].ToString())
                        + "','" + EscapeSql(dtBill.Rows[i]["CLIENT_ID"].ToString())
                        + "','" + EscapeSql(dtBill.Rows[i]["IMG_DATETIME"].ToString())
                        + "','" + EscapeSql(dtBill.Rows[i]["MAINIMG_name"].ToString())
                        + "','" + EscapeSql(dtBill.Rows[i]["MAINIMG_name"].ToString()) + "');");
                }
                // The batch is only sent when at least one row was read, so an empty result adds
                // nothing to Grounding.
                bool booinsert = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSb.ToString()) > 0 ? true : false;
            }

            strSb = new StringBuilder();
            // This update has no date or IN_TYPE filter, so every row marked '2' becomes '1',
            // including rows of other dates that were not copied into Grounding above.
            strSb = strSb.Append(@"UPDATE Belrator_Publicity SET USES_MARK = '1' WHERE USES_MARK = '2'");
            bool booplay = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSb.ToString()) > 0 ? true : false;

            strSb = new StringBuilder();
            strSb = strSb.Append("select * from Grounding ");
            // Reads the whole Grounding table, so the result also holds rows inserted by earlier
            // calls, not just those for Date.
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(strSb.ToString()).Tables[0];

            List<Belrator_UpimageModel> list_Upimage = new List<Belrator_UpimageModel>();
            if (dt != null && dt.Rows.Count > 0)
            {
                Belrator_UpimageModel upimageModel = new Belrator_UpimageModel();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Rows whose MAINIMG_type is "1" produce no model at all.
                    if (!dt.Rows[i]["MAINIMG_type"].ToString().Equals("1"))
                    {
                        upimageModel = new Belrator_UpimageModel();
                        upimageModel.viewId = dt.Rows[i]["VIEW_ID"].ToString();
                        // The name is the MAINIMG_addrss value, then "IMG", then MAINIMG_name; for
                        // example "A3" and "55" give "A3IMG55".
                        upimageModel.viewName = dt.Rows[i]["MAINIMG_addrss"].ToString() + "IMG" + dt.Rows[i]["MAINIMG_name"].ToString();
                        // MAINIMG_name is treated as a comma-separated id list matched against
                        // RQ_MATERIALSID; if it yields no items the IN list is empty.
                        string sql = "select * from Belrator_Upimage where RQ_MATERIALSID in(" + ToSqlInList(dt.Rows[i]["MAINIMG_name"].ToString()) + ") order by WORKNODE_ID asc";
                        DataTable dtchild = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                        List<Belrator_UpimageDetaModel> UpimageDetaList = new List<Belrator_UpimageDetaModel>();
                        Belrator_UpimageDetaModel uidModel = new Belrator_UpimageDetaModel();
                        if (dtchild != null && dtchild.Rows.Count > 0)
                        {
                            for (int j = 0; j < dtchild.Rows.Count; j++)
                            {
                                uidModel = new Belrator_UpimageDetaModel();
                                uidModel.ImgIn = dtchild.Rows[j]["IMG_IN"].ToString();
                                uidModel.typename = dtchild.Rows[j]["WORKNODE_ID"].ToString();
                                uidModel.loginname = dtchild.Rows[j]["CLIENT_ID"].ToString();
                                uidModel.times = dtchild.Rows[j]["IMG_DATETIME"].ToString();
                                uidModel.address = dtchild.Rows[j]["RQ_MATERIALID"].ToString();
                                // billdate is only set when at least one detail row exists, so a
                                // model with no details keeps its default billdate.
                                upimageModel.billdate = dt.Rows[i]["BILL_DATE"].ToString();
                                // publicId carries the Date argument passed in, not a value from
                                // the row.
                                uidModel.publicId = Date;
                                uidModel.pageType = pagetype;
                                UpimageDetaList.Add(uidModel);
                            }
                        }
                        // The model is added even when its detail list is empty.
                        upimageModel.Lupimage = UpimageDetaList;
                        list_Upimage.Add(upimageModel);
                    }
                }
            }

            strSb = new StringBuilder();
            strSb = strSb.Append(@"DELETE FROM Grounding_Temp");
            // Clears the scratch table so the next call starts from an empty Grounding_Temp.
            bool booremove = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSb.ToString()) > 0 ? true : false;
            return list_Upimage;
        }

        public override DataTable GetImageByCusDETAIL(string BTYPEID, string choosetype, string DbName)
        {
            // Returns every column of the matching rows; choosetype maps to IN_TYPE as elsewhere,
            // with anything but "1" giving "2".
            string INtype = "";
            if (choosetype == "1")//IN
            {
                INtype = "1";
            }
            else
            {
                INtype = "2";
            }

            string sql = "select * from Belrator_Publicity ";
            sql = sql + " where IN_TYPE='" + INtype + "' and BTYPE_ID='" + EscapeSql(BTYPEID) + "'";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            return dt;
        }

        public override DataTable GetImageByEmpDetail(string ETYPEID, string choosetype, string DbName)
        {
            string INtype = "";
            if (choosetype == "1")//IN
            {
                INtype = "1";
            }
            else
            {
                INtype = "2";
            }

            // Only four columns are returned, filtered by ETYPE_ID instead of BTYPE_ID.
            string sql = "select t.DOWNGRADE_SECONDS,t.IN_TYPE,t.BILL_DATE,t.PUB_MATERIALSID from Belrator_Publicity t ";
            sql = sql + " where t.IN_TYPE='" + INtype + "' and t.ETYPE_ID='" + EscapeSql(ETYPEID) + "'";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];

            return dt;
        }

        public override DataTable GetImageByTypeDetail(string TYPEID, string choosetype, string DbName)
        {
            string INtype = "";
            if (choosetype == "1")//IN
            {
                INtype = "1";
            }
            else
            {
                INtype = "2";
            }

            string sql = "select t.DOWNGRADE_SECONDS,t.IN_TYPE,t.BILL_DATE,t.PUB_MATERIALSID from Belrator_Publicity t ";
            // Filters on PUB_MATERIALTYPE and returns the newest BILL_DATE first.
            sql = sql + " where t.IN_TYPE='" + INtype + "' and t.PUB_MATERIALTYPE='" + EscapeSql(TYPEID) + "' ORDER BY t.BILL_DATE desc";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];

            return dt;
        }

        public override DataTable GetImageByDateDetail(string Date, string choosetype, string DbName)
        {
            string INtype = "";
            if (choosetype == "1")//IN
            {
                INtype = "1";
            }
            else
            {
                INtype = "2";
            }
            string sql = "select t.DOWNGRADE_SECONDS,t.IN_TYPE,t.BILL_DATE,t.PUB_MATERIALSID from Belrator_Publicity t ";
            // Matches BILL_DATE exactly against the Date text, so the format of Date must match
            // the stored value.
            sql = sql + " where t.IN_TYPE='" + INtype + "' and t.BILL_DATE = '" + EscapeSql(Date) + "' ORDER BY t.BILL_DATE desc";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];

            return dt;
        }

        public override DataTable GetPhotoDetailDataUrl(string id, string dateType, string pagetype,string DbName)
        {
            string strSql = string.Empty;
            string INtype = "";
            if (dateType == "1")//IN
            {
                INtype = "1";
            }
            else
            {
                INtype = "2";
            }
            // pagetype picks one of four filters; any other value leaves strSql empty, and that
            // empty text is what gets passed to Query.
            if (pagetype == "checkpublish")//所有播出管理
            {
                strSql = "select * from Belrator_Publicity where ";
                strSql += "IN_TYPE = '" + INtype + "' and PUBLICITY_ID = '" + EscapeSql(id) + "' ";
                // Grouping by PUBLICITY_ID while selecting all columns returns one row per id.
                strSql += "GROUP BY PUBLICITY_ID";
            }
            else if (pagetype == "checkBroadcast")//最新播出内容检查
            {
                strSql = "select * from Belrator_Publicity where ";
                // Restricts to rows already marked USES_MARK '1', the state GetDataByDateDetail
                // leaves copied rows in.
                strSql += "IN_TYPE = '" + INtype + "' and USES_MARK = '1' and PUBLICITY_ID = '" + EscapeSql(id) + "' ";
                strSql += "GROUP BY PUBLICITY_ID";
            }
            else if (pagetype == "checkSettlement")//结算广告查询
            {
                strSql = "select * from Belrator_Publicity where ";
                strSql += "IN_TYPE = '" + INtype + "' and SETTLEMENT_MARK = '2' and PUBLICITY_ID = '" + EscapeSql(id) + "' ";
                strSql += "GROUP BY PUBLICITY_ID";
            }
            else if (pagetype == "checkDate")
            {
                // In this branch id is used as a bill date, and only rows still marked '2' are
                // returned.
                strSql = "select * from Belrator_Publicity where ";
                strSql += "IN_TYPE = '" + INtype + "' and ";
                strSql += "BILL_DATE = '" + EscapeSql(id) + "' and ";
                strSql += "USES_MARK = '2'";
            }

            return SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 刷新动画
        /// </summary>
        /// <returns></returns>
        public override DataTable RefreshImage(string DbName)
        {
            string sql;
            // Returns the whole Grounding table with no filter, the same set GetDataByDateDetail
            // reads before building its models.
            sql = "select * from Grounding";
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 删除广告记录
        /// </summary>
        /// <param name="typeid"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        public override int DeleteImage(string typeid, string num, string DbName)
        {
            string wheseql = string.Empty;
            // num and typeid are both comma-separated id lists. The typeid filter is appended with
            // " and " after the num filter, or opens the where clause when num is empty.
            if (!string.IsNullOrEmpty(num))
                wheseql = "where PUBLICITY_ID in(" + ToSqlInList(num) + ")";
            if (!string.IsNullOrEmpty(typeid))
                wheseql = (wheseql.Length > 0 ? wheseql + " and " : "where ") + "BTYPE_ID in(" + ToSqlInList(typeid) + ")";
            // When num and typeid are both null or empty, wheseql stays empty and the statement
            // has no where clause, so it applies to every row of the table; the return value is
            // whatever ExcueNoQuery reports.
            string sql = "delete  from Belrator_Publicity " + wheseql;
            return SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql);
        }

        /// <summary>
        /// 验证IN条屏高清
        /// </summary>
        /// <returns></returns>
        public override bool isHighModle(string DbName)
        {
            // Only the first returned row is checked; other rows of the settings table are
            // ignored.
            string sql = "SELECT t.IN_HD_MODE  FROM Belrator_Weixin_Set t";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                // The comparison is exact and case-sensitive, so "yes" or "YES" give false.
                if (dt.Rows[0]["IN_HD_MODE"].ToString().Equals("Yes"))
                    return true;
                else
                    return false;
            }
            else
            {               
                // An empty settings table counts as not enabled.
                return false;
            }
        }

        /// <summary>
        /// Splits on commas, trims spaces and then single quotes from each part, drops empty parts
        /// and wraps each remaining one in quotes after EscapeSql; for example "a, 'b',,c" gives
        /// three quoted items for a, b and c. Null gives an empty string.
        /// </summary>
        private static string ToSqlInList(string values)
        {
            List<string> items = new List<string>();
            if (values != null)
            {
                foreach (string part in values.Split(','))
                {
                    string item = part.Trim().Trim('\'');
                    if (item.Length > 0)
                        items.Add("'" + EscapeSql(item) + "'");
                }
            }
            return string.Join(",", items);
        }
    }
}
