/*
 * These are the image lookups and sales price reports of CustomerDataProvider. Each one builds SQL
 * text and runs it on the database that SQLDBManger.getDbHelper returns for DbName. Most query
 * text comes from numbered fragments fetched with StringTable.GetString2, and caller values pass
 * through EscapeSql before being spliced between them. Each image method applies one date rule: a
 * choice of "1" inserts GETDATE(), and anything else inserts GETDATE()-366. The two price report
 * methods read the FUserPower setting of the Boperlist row with RowNum 18 to choose between two
 * query forms, and the list method first checks for the BD_PriceReport procedure.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SQLite;
using System.Web;
using DBUtility.DBManager;
using Support;
namespace DBUtility.WEBEditionName
{
    public partial class CustomerDataProvider : BaseWEBEditionName
    {
        /// <summary>
        /// 根据职位查询图片
        /// </summary>
        public override DataTable GetImageByEmpDetail(string ETYPEID, string choosetype, string DbName)
        {
            // Any value other than "1", including null, selects GETDATE()-366. SQL Server treats
            // datetime minus an integer as that many days, so this is 366 days before now.
            string eday = "";
            if (choosetype == "1")
            {
                eday = "GETDATE()";
            }
            else
            {
                eday = "GETDATE()-366";
            }
            // The escaped ETYPEID sits between fragments 353449 and 354005, and only the first
            // table of the result set is returned.
            string strsql = StringTable.GetString2(353293) + eday + StringTable.GetString2(353449) + EscapeSql(ETYPEID) + StringTable.GetString2(354005);
            return SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0];
        }

        /// <summary>
        /// 根据产品类型查询图片
        /// </summary>
        public override DataTable GetImageByTypeDetail(string TYPEID, string choosetype, string DbName)
        {
            string eday = "";
            if (choosetype == "1")
            {
                eday = "GETDATE()";
            }
            else
            {
                eday = "GETDATE()-366";
            }
            // This uses the same opening fragment as the employee lookup but different fragments
            // around the escaped TYPEID, so only the filter part of the query differs.
            string strsql = StringTable.GetString2(353293) + eday + StringTable.GetString2(354078) + EscapeSql(TYPEID) + StringTable.GetString2(354646);
            return SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0];
        }

        /// <summary>
        /// 根据截至日期查询图片
        /// </summary>
        public override DataTable GetImageByDateDetail(string Date, string choosetype, string DbName)
        {
            string eday = "";
            if (choosetype == "1")
            {
                eday = "GETDATE()";
            }
            else
            {
                eday = "GETDATE()-366";
            }
            // Date is passed on as text and only escaped, never parsed, so its format is left to
            // the SQL fragments.
            string strsql = StringTable.GetString2(353293) + eday + StringTable.GetString2(354717) + EscapeSql(Date) + StringTable.GetString2(355311);
            return SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0];
        }

        /// <summary>
        /// 根据查询条件查询图片
        /// </summary>
        public override DataTable GetPhotoDetailDataUrl(string id, string dateType, string pagetype, string DbName)
        {
            string selectsql = string.Empty;
            // pagetype is compared exactly and case-sensitively. Each known value picks its own
            // fragments; searchphotoset and photosearch share opening fragment 348661 but differ
            // after eday.
            if (pagetype == "photoset")
            {
                string eday = "";
                if (dateType == "1")
                {
                    eday = "GETDATE()";
                }
                else
                {
                    eday = "GETDATE()-366";
                }
                selectsql = StringTable.GetString2(346285) + eday + StringTable.GetString2(346419) + EscapeSql(id) + StringTable.GetString2(347119);
            }
            else if (pagetype == "searchphotoset")
            {
                string eday = "";
                if (dateType == "1")
                {
                    eday = "GETDATE()";
                }
                else
                {
                    eday = "GETDATE()-366";
                }
                selectsql = StringTable.GetString2(348661) + eday + StringTable.GetString2(348817) + EscapeSql(id) + StringTable.GetString2(349397);
            }
            else if (pagetype == "photosearch")
            {
                string eday = "";
                if (dateType == "1")
                {
                    eday = "GETDATE()";
                }
                else
                {
                    eday = "GETDATE()-366";
                }
                selectsql = StringTable.GetString2(348661) + eday + StringTable.GetString2(349852) + EscapeSql(id) + StringTable.GetString2(350442);
            }
            else if (pagetype == "photoemp")
            {
                string eday = "";
                if (dateType == "1")
                {
                    eday = "GETDATE()";
                }
                else
                {
                    eday = "GETDATE()-366";
                }
                selectsql = StringTable.GetString2(351098) + eday + StringTable.GetString2(351252) + EscapeSql(id) + StringTable.GetString2(351936);
            }
            return SQLDBManger.getDbHelper(DbName).Query(selectsql).Tables[0];
        }

        public override DataTable RefreshImage(string DbName)
        {
            // This is a fixed query with no caller values, and rows come back in showid order.
            string sql = "select * From CDShortcutMenu where selectname='Rotograph' order by showid";
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        public override int DeleteImage(string typeid, string num, string DbName)
        {
            string strsql = string.Empty;
            // Conditions are appended num first, then typeid with a leading " And". For example,
            // num "5" with an empty typeid adds fragment 355828, then 5 and a closing quote.
            if (!string.IsNullOrEmpty(num))
                strsql = strsql + StringTable.GetString2(355828) + EscapeSql(num) + "'";
            if (!string.IsNullOrEmpty(typeid))
                strsql = strsql + " And typeid='" + EscapeSql(typeid) + "'";
            // With both arguments empty, strsql stays empty and fragment 355888 runs with no added
            // condition.
            string sql = StringTable.GetString2(355888) + strsql;
            return SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql);
        }

        #region 高级本验证

        /// <summary>
        /// 是否是高级本
        /// </summary>
        public override bool isHighModle(string DbName)
        {
            string sql = "select *from CWSystemSet where parameter ='LicenseType'";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only the first row counts, and the match with "qlt" is exact and case-sensitive.
                // No matching row gives false.
                if (dt.Rows[0]["paravalue"].ToString().Equals("qlt"))
                    return true;
                else
                    return false;
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region 销售统计
        /// <summary>
        /// 获取销售统计明细
        /// </summary>
        public override DataTable GetSaleReportPriceList(string stardate, string enddate, string userid, string btypeId, int pagesize, int page, ref int count, string DbName)
        {
            StringBuilder builder = new StringBuilder();
            string sqlReport = "BD_PriceReport";
            StringBuilder strsql = new StringBuilder();
            strsql.Append(" SELECT name from sysobjects where xtype='p' and name='BD_PriceReport' ");
            sqlReport = SQLDBManger.getDbHelper(DbName).sqltoname(strsql.ToString(), 0);
            // sqltoname reads column 0 of the sysobjects lookup. Whenever it returns anything but
            // "1", an existing BD_PriceReport is dropped and fragment 356507 is executed, so that
            // text never meets the old procedure.
            if (sqlReport != "1")
            {
                builder = new StringBuilder();
                builder.Append("if object_id('BD_PriceReport') is not null ");
                builder.Append("	drop proc BD_PriceReport ");
                SQLDBManger.getDbHelper(DbName).ExecuteSql(builder.ToString());
                builder = new StringBuilder();
                builder.Append(StringTable.GetString2(356507));
                int res = SQLDBManger.getDbHelper(DbName).ExecuteSql(builder.ToString());
            }
            string selectSql = "select * From Boperlist Where RowNum=18";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(selectSql).Tables[0];
            string num = string.Empty;
            string StockStandards = string.Empty;
            string Defaultpriceset = string.Empty;
            // When Boperlist has no RowNum 18 row, no filter is built and the report query is
            // skipped. The empty Boperlist table is returned, but the count query below still
            // runs.
            if (dt.Rows.Count > 0)
            {
                string per = dt.Rows[0]["FUserPower"].ToString();
                // Only the part before the first comma is used: "1,abc" gives num "1", and an
                // empty value gives "".
                num = per.Split(',')[0];
                if (!string.IsNullOrEmpty(stardate))
                {
                    // StockStandards collects the date and btypeId filters. Defaultpriceset
                    // collects the same plus the t5.FNumber user filter, so the two differ only
                    // when userid is set.
                    StockStandards = StockStandards + StringTable.GetString2(356722) + EscapeSql(stardate) + "'";
                    Defaultpriceset = Defaultpriceset + StringTable.GetString2(356722) + EscapeSql(stardate) + "'";
                }

                if (!string.IsNullOrEmpty(enddate))
                {
                    StockStandards = StockStandards + StringTable.GetString2(356811) + EscapeSql(enddate) + "'";
                    Defaultpriceset = Defaultpriceset + StringTable.GetString2(356811) + EscapeSql(enddate) + "'";
                }

                if (!string.IsNullOrEmpty(userid))
                {
                    Defaultpriceset = Defaultpriceset + " And t5.FNumber='" + EscapeSql(userid) + "'";
                }

                if (!string.IsNullOrEmpty(btypeId))
                {
                    StockStandards = StockStandards + StringTable.GetString2(356937) + EscapeSql(btypeId) + "'";
                    Defaultpriceset = Defaultpriceset + StringTable.GetString2(356937) + EscapeSql(btypeId) + "'";
                }
                // Full rights come from num being "1" or from the word StockStandards anywhere in
                // FUserPower. In that case format 619988 takes pagesize, page and both filter
                // strings as {0} to {3}.
                if (num.Equals("1") || dt.Rows[0]["FUserPower"].ToString().Contains("StockStandards"))
                {
                    selectSql = string.Format(StringTable.GetString2(619988), pagesize, page, StockStandards, Defaultpriceset);
                }
                else
                {
                    // Otherwise a second lookup supplies power from the first comma field of its
                    // own FUserPower. If that lookup finds no row, selectSql still holds fragment
                    // 365205, and that query is what runs below.
                    selectSql = StringTable.GetString2(365205);
                    dt = SQLDBManger.getDbHelper(DbName).Query(selectSql).Tables[0];
                    string power = string.Empty;
                    if (dt.Rows.Count > 0)
                    {
                        string userPower = dt.Rows[0]["FUserPower"].ToString();
                        power = userPower.Split(',')[0];
                        selectSql = string.Format(StringTable.GetString2(628200), pagesize, page, power, StockStandards, Defaultpriceset);
                    }
                }
                dt = SQLDBManger.getDbHelper(DbName).Query(selectSql).Tables[0];
            }
            // The count query uses only Defaultpriceset, not the paging values. count is the
            // number of rows it returns, not a value read from them, so 42 rows give count 42.
            string countsql = string.Format(StringTable.GetString2(374745), Defaultpriceset);
            DataTable dtC = SQLDBManger.getDbHelper(DbName).Query(countsql).Tables[0];
            count = dtC.Rows.Count;
            return dt;
        }
        #endregion
        /// <summary>
        /// 获取报价比较明细
        /// </summary>
        public override DataTable GetSaleReportPriceDetail(string billid, string DbName)
        {
            // This uses the same permission check as the list method, minus the date, user and
            // type filters; with no RowNum 18 row the empty Boperlist table is returned.
            string selectSql = "select * From Boperlist Where RowNum=18";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(selectSql).Tables[0];
            string num = string.Empty;
            if (dt.Rows.Count > 0)
            {
                string per = dt.Rows[0]["FUserPower"].ToString();
                num = per.Split(',')[0];
                if (num.Equals("1") || dt.Rows[0]["FUserPower"].ToString().Contains("StockStandards"))
                {
                    selectSql = StringTable.GetString2(376123) + EscapeSql(billid) + StringTable.GetString2(381111);
                }
                else
                {
                    selectSql = StringTable.GetString2(365205);
                    dt = SQLDBManger.getDbHelper(DbName).Query(selectSql).Tables[0];
                    string power = string.Empty;
                    if (dt.Rows.Count > 0)
                    {
                        string userPower = dt.Rows[0]["FUserPower"].ToString();
                        power = userPower.Split(',')[0];
                        // The fallback calls BD_PriceDeReport directly, passing power as @Num and
                        // the escaped billid.
                        selectSql = string.Format(@"Exec BD_PriceDeReport @Num='{0}',@billid='{1}'", power, EscapeSql(billid));
                    }
                }
                dt = SQLDBManger.getDbHelper(DbName).Query(selectSql).Tables[0];
            }
            return dt;
        }

        /// <summary>
        /// 判断该报价单是否出过报价比较
        /// </summary>
        public override bool IsCheckReport(string billid, string DbName)
        {
            // The method writes rather than reads: it clears isCheck on rows whose Y_FBILLNO
            // matches billid and returns true when ExcueNoQuery reports a result above zero.
            string selectSql = string.Format(@"Update CWinterFaceConnect set isCheck=0 Where Y_FBILLNO='{0}'", EscapeSql(billid));
            int resup = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(selectSql);
            return resup > 0;
        }

        /// <summary>
        /// This is a plain holder of eight public string fields with no logic; each field stays
        /// null until assigned.
        /// </summary>
        private sealed class PriceSettings
        {
            public string DefaultStock;
            public string UsePriceTrack;
            public string IfNewDataUpdate;
            public string DefaultPriceWay;
            public string Defaultpriceset;
            public string UserPower;
            public string StockStandards;
            public string IsDefaultPrice;
        }
    }
}
