/*
 * Builds progress-history lists from a SQLite database chosen by DbName, and also returns one raw
 * image query. GetDataByTypeDetail and GetDataByDateDetail run the same sequence against the
 * staging table belrator_UpimageTemp. They read detail rows, empty the staging table when a
 * sqlite_master probe matches, and copy rows from belrator_UpimageTable joined to FenrotoPubModule
 * into it. They then add the detail rows, prune rows without a matching PublicId, group by
 * TypeName and Times into dated entries, fill each entry with a per-date query, and empty the
 * staging table again. Every caller value spliced into SQL passes through EscapeSqlValue inside
 * single quotes, and every call goes through SQLDBManger.getDbHelper(DbName).
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using Model;
using Newtonsoft.Json;

namespace DBUtility.WEBEditionName
{
    public partial class SyraNixV81 : BaseWEBEditionName
    {


        /// <summary>
        /// 按类别查找历史形象进度-无界面
        /// </summary>
        public override List<Belrator_UpimageModel> GetDataByTypeDetail(string imgType, string dateType, string pagetype, string DbName)
        {
            // The format fragment depends only on dateType being exactly "D"; any other value,
            // including null or "d", selects the second fragment.
            string strsql = "";
            if (dateType == "D")
            {
                strsql = "格式化日周月1";
            }
            else
            {
                strsql = "格式化日周月2";
            }

            // A closing single quote follows the escaped imgType, so the fragment before it must
            // leave a literal open.
            string reportdetasql =
                  "SQL7"
                  + strsql
                      + "SQL9"
                          + "SQL10" + EscapeSqlValue(imgType) + "'";

            // The detail rows are read here, before the staging table is touched, and are only
            // inserted into it further down, after the bulk copy.
            DataTable reportdetadt = SQLDBManger.getDbHelper(DbName).Query(reportdetasql).Tables[0];

            StringBuilder sbinsert = new StringBuilder();                                //拼接sql语句
            StringBuilder sbselect = new StringBuilder();

            //先清空临时表
            string tablename = "SQL11";
            // The staging table is emptied only when the probe's first-column value equals the
            // literal below; otherwise rows left by an earlier call stay and are grouped with this
            // call's rows.
            tablename = SQLDBManger.getDbHelper(DbName).sqltoname("SQLSELECT * FROM sqlite_master WHERE name ='1'",0);
            if (tablename.Equals("SKA79"))
            {
                sbselect = new StringBuilder();
                sbselect.Append("SQL12");
                bool flag = SQLDBManger.getDbHelper(DbName).ExecuteSql(sbselect.ToString()) > 0 ? true : false;
            }

            // Copies createTime into Times, lognumber into Logname and viewId into ImgIn.
            sbselect = new StringBuilder();
            // The staging table belrator_UpimageTemp is shared per database, so two concurrent
            // calls on the same DbName would see and delete each other's rows.
            sbselect.Append("SQLINSERT INTO belrator_UpimageTemp(ImgIn,Times,Logname,TypeName,Address)");
            sbselect.Append(" SELECT a.viewId,a.createTime,a.lognumber,a.TypeName,a.address FROM belrator_UpimageTable a");
            // Because the WHERE clause tests c.SizeState, rows without a matching FenrotoPubModule
            // row fail that comparison and are dropped despite the LEFT JOIN. The state-is-null
            // branch therefore only admits matched rows whose state is null.
            sbselect.Append(" LEFT JOIN FenrotoPubModule c");
            sbselect.Append(" ON a.viewId=c.PublicId");
            sbselect.Append(" WHERE 1=1 AND c.SizeState='SQL14' AND a.viewId='1' ");
            // strftime turns createTime into dot-separated year.month.day text before the
            // comparison that follows it.
            sbselect.Append(" AND strftime('%Y.%m.%d',a.createTime) SQL26 SQL27 ");
            sbselect.Append(" AND (c.state='0' or c.state is null) ");
            int res = SQLDBManger.getDbHelper(DbName).ExecuteSql(sbselect.ToString());

            sbselect = new StringBuilder();
            // Each detail row becomes one INSERT, and all of them are joined with semicolons and
            // sent as a single batch. When the detail query returns no rows, nothing is executed.
            if (reportdetadt.Rows.Count > 0)
            {
                //添加SQL记录
                for (int i = 0; i < reportdetadt.Rows.Count; i++)
                {
                    sbinsert.Append("insert into belrator_UpimageTemp(");                                //拼接sql语句
                    sbinsert.Append("ImgIn,Times,Logname,TypeName,Address)");
                    sbinsert.Append(" values(");
                    // The ImgIn value is written after the fixed fragment inside the same quoted
                    // literal, and a DBNull column converts to an empty string through ToString.
                    sbinsert.Append("'SQL30" + EscapeSqlValue(reportdetadt.Rows[i]["ImgIn"].ToString()) + "',");
                    sbinsert.Append("'" + EscapeSqlValue(reportdetadt.Rows[i]["Times"].ToString()) + "',");
                    sbinsert.Append("'" + EscapeSqlValue(reportdetadt.Rows[i]["Logname"].ToString()) + "',");
                    sbinsert.Append("'" + EscapeSqlValue(reportdetadt.Rows[i]["TypeName"].ToString()) + "',");
                    sbinsert.Append("'" + EscapeSqlValue(reportdetadt.Rows[i]["Address"].ToString()) + "'");
                    sbinsert.Append(");");
                }

                bool flag = SQLDBManger.getDbHelper(DbName).ExecuteSql(sbinsert.ToString()) > 0 ? true : false;
            }

            sbselect = new StringBuilder();
            // The prune applies to both the copied rows and the batch-inserted rows. Under SQL NOT
            // IN semantics, a NULL PublicId in the subquery makes the test never true, so nothing
            // is deleted.
            sbselect.Append("SQLDELETE FROM belrator_UpimageTemp WHERE 1=1 AND  ImgIn not in (SQLselect PublicId FROM FenrotoPubModule WHERE SQLwhere SizeState='SQL14' )");
            bool reso = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sbselect.ToString()) > 0 ? true : false;

            sbselect = new StringBuilder();
            // Groups staged rows by TypeName and Times so each pair becomes one dated entry,
            // skipping dates already recorded in belrator_UpimageTable.
            sbselect.Append("SQLSELECT * FROM (SQLSELECT a.ImgIn viewId,a.TypeName viewName,a.Times billdate FROM belrator_UpimageTemp a   GROUP BY a.TypeName,a.Times ORDER BY a.Times ASC) d WHERE d.billdate not IN (SQLSELECT billdate FROM belrator_UpimageTable WHERE viewId='1') ORDER BY d.billdate  ");
            // Each TypeName and Times pair becomes one row. For example, three staged rows of type
            // X and one of type Y on the same day yield two rows. viewId comes from one of the
            // grouped rows' ImgIn, and dates already stored as billdate for viewId '1' are left
            // out.
            DataTable reportdt = SQLDBManger.getDbHelper(DbName).Query(sbselect.ToString()).Tables[0];

            List<Belrator_UpimageModel> reportlist = new List<Belrator_UpimageModel>();
            if (reportdt != null && reportdt.Rows.Count > 0)
            {
                Belrator_UpimageModel reportmodel = new Belrator_UpimageModel();
                for (int j = 0; j < reportdt.Rows.Count; j++)
                {
                    // The grouping query takes viewId from ImgIn, so this test only lets
                    // through rows whose viewId string differs from "0".
                    if (reportdt.Rows[j]["viewId"].ToString() != "0")
                    {
                        reportmodel = new Belrator_UpimageModel();
                        reportmodel.viewId = reportdt.Rows[j]["viewId"].ToString();
                        // viewName is the type name, then the fixed fragment, then the billdate
                        // text.
                        reportmodel.viewName = reportdt.Rows[j]["viewName"].ToString() + "SQL51" + reportdt.Rows[j]["billdate"].ToString();
                        string timesql =
                             "SQL53"
                                    + "SQL54" + EscapeSqlValue(reportdt.Rows[j]["billdate"].ToString()) + "'";

                        // This issues one extra query per grouped row, so the number of round
                        // trips grows with the number of distinct dates.
                        DataTable utableartdt = SQLDBManger.getDbHelper(DbName).Query(timesql).Tables[0];
                        List<Belrator_UpimageDetaModel> upimagelist = new List<Belrator_UpimageDetaModel>();
                        Belrator_UpimageDetaModel upimagemodel = new Belrator_UpimageDetaModel();
                        if (utableartdt != null && utableartdt.Rows.Count > 0)
                        {
                            for (int k = 0; k < utableartdt.Rows.Count; k++)
                            {
                                upimagemodel = new Belrator_UpimageDetaModel();
                                upimagemodel.ImgIn = utableartdt.Rows[k]["ImgIn"].ToString();
                                upimagemodel.typename = utableartdt.Rows[k]["TypeName"].ToString();
                                upimagemodel.loginname = utableartdt.Rows[k]["Logname"].ToString();
                                upimagemodel.times = utableartdt.Rows[k]["Times"].ToString();
                                upimagemodel.address = utableartdt.Rows[k]["Address"].ToString();
                                // billdate is only assigned inside the detail loop. An entry whose
                                // per-date query returns no rows keeps the model's default
                                // billdate but is still added with an empty Lupimage.
                                reportmodel.billdate = reportdt.Rows[j]["billdate"].ToString();
                                // publicId carries the imgType argument, not a value read from the
                                // row.
                                upimagemodel.publicId = imgType;
                                upimagemodel.pageType = pagetype;
                                upimagelist.Add(upimagemodel);
                            }
                        }
                        reportmodel.Lupimage = upimagelist;
                        reportlist.Add(reportmodel);
                    }
                }
            }

            sbselect = new StringBuilder();
            // This cleanup runs only if every earlier step succeeded; an exception anywhere above
            // leaves the staged rows in place for the next call on this DbName.
            sbselect.Append("SQLDELETE FROM belrator_UpimageTemp SQL70");
            bool byy = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sbselect.ToString()) > 0 ? true : false;

            return reportlist;
        }

        /// <summary>
        /// 按类别查找历史形象进度
        /// </summary>
        public override List<Belrator_UpimageModel> GetDataByDateDetail(string Date, string dateType, string pagetype, string DbName)
        {
            // Same switch as the type variant: only an exact "D" picks the first fragment.
            string strsql = "";
            if (dateType == "D")
            {
                strsql = "格式化日周月1";
            }
            else
            {
                strsql = "格式化日周月2";
            }

            // Date is escaped and placed where the type variant puts imgType, closed by the
            // trailing quote.
            string reportdetasql =
                  "SQL74"
                  + strsql
                      + "SQL76"
                          + "SQL77" + EscapeSqlValue(Date) + "'";

            DataTable reportdetadt = SQLDBManger.getDbHelper(DbName).Query(reportdetasql).Tables[0];

            StringBuilder sbinsert = new StringBuilder();                                //拼接sql语句
            StringBuilder sbselect = new StringBuilder();

            //先清空临时表
            string tablename = "SQL78";
            // The staging table is cleared only when the probe returns the compared literal,
            // exactly as in GetDataByTypeDetail.
            tablename = SQLDBManger.getDbHelper(DbName).sqltoname("SQLSELECT * FROM sqlite_master WHERE name ='1'", 0);
            if (tablename.Equals("SKA79"))
            {
                sbselect = new StringBuilder();
                sbselect.Append("SQL12");
                bool flag = SQLDBManger.getDbHelper(DbName).ExecuteSql(sbselect.ToString()) > 0 ? true : false;
            }

            sbselect = new StringBuilder();
            sbselect.Append("SQLINSERT INTO belrator_UpimageTemp(ImgIn,Times,Logname,TypeName,Address)");
            sbselect.Append(" SELECT a.viewId,a.createTime,a.lognumber,a.TypeName,a.address FROM belrator_UpimageTable a");
            sbselect.Append(" LEFT JOIN FenrotoPubModule c");
            sbselect.Append(" ON a.viewId=c.PublicId");
            sbselect.Append(" WHERE 1=1 AND c.SizeState='SQL14' AND a.viewId='1' ");
            // The date comparison here uses different fragments from the type variant; the rest of
            // the copy statement is identical.
            sbselect.Append(" AND strftime('%Y.%m.%d',a.createTime) SQL88 SQL89 ");
            sbselect.Append(" AND (c.state='0' or c.state is null) ");
            int res = SQLDBManger.getDbHelper(DbName).ExecuteSql(sbselect.ToString());

            sbselect = new StringBuilder();
            // The batch INSERT here lists no Address column, so inserted detail rows get the
            // column's default. It is sent through ExcueNoQuery rather than ExecuteSql.
            if (reportdetadt.Rows.Count > 0)
            {
                //添加SQL记录
                for (int i = 0; i < reportdetadt.Rows.Count; i++)
                {
                    sbinsert.Append("insert into belrator_UpimageTemp(");                                //拼接sql语句
                    sbinsert.Append("ImgIn,Times,Logname,TypeName)");
                    sbinsert.Append(" values(");
                    sbinsert.Append("'SQL30" + EscapeSqlValue(reportdetadt.Rows[i]["ImgIn"].ToString()) + "',");
                    sbinsert.Append("'" + EscapeSqlValue(reportdetadt.Rows[i]["Times"].ToString()) + "',");
                    sbinsert.Append("'" + EscapeSqlValue(reportdetadt.Rows[i]["Logname"].ToString()) + "',");
                    sbinsert.Append("'" + EscapeSqlValue(reportdetadt.Rows[i]["TypeName"].ToString()) + "'");
                    sbinsert.Append(");");
                }

                bool flag = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sbinsert.ToString()) > 0 ? true : false;
            }

            sbselect = new StringBuilder();
            // Removes staged rows whose ImgIn has no PublicId match under this variant's subquery
            // condition.
            sbselect.Append("SQLDELETE FROM belrator_UpimageTemp WHERE 1=1 AND  ImgIn not in (SQLselect PublicId FROM FenrotoPubModule SQL141 SizeState='SQL14' )");
            bool reso = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sbselect.ToString()) > 0 ? true : false;

            sbselect = new StringBuilder();
            // Grouping and the exclusion of already-recorded billdate values match the type
            // variant.
            sbselect.Append("SQLSELECT * FROM (SQLSELECT a.ImgIn viewId,a.TypeName viewName,a.Times billdate FROM belrator_UpimageTemp a   GROUP BY a.TypeName,a.Times ORDER BY a.Times ASC) d WHERE d.billdate not IN (SQLSELECT billdate FROM belrator_UpimageTable WHERE viewId='1') ORDER BY d.billdate  ");
            DataTable reportdt = SQLDBManger.getDbHelper(DbName).Query(sbselect.ToString()).Tables[0];

            List<Belrator_UpimageModel> reportlist = new List<Belrator_UpimageModel>();
            if (reportdt != null && reportdt.Rows.Count > 0)
            {
                Belrator_UpimageModel reportmodel = new Belrator_UpimageModel();
                for (int j = 0; j < reportdt.Rows.Count; j++)
                {
                    // Rows whose viewId text is exactly "0" produce no entry.
                    if (reportdt.Rows[j]["viewId"].ToString() != "0")
                    {
                        reportmodel = new Belrator_UpimageModel();
                        reportmodel.viewId = reportdt.Rows[j]["viewId"].ToString();
                        reportmodel.viewName = reportdt.Rows[j]["viewName"].ToString() + "SQL51" + reportdt.Rows[j]["billdate"].ToString();
                        string timesql =
                             "SQL53"
                                    + "SQL54" + EscapeSqlValue(reportdt.Rows[j]["billdate"].ToString()) + "'";

                        DataTable utableartdt = SQLDBManger.getDbHelper(DbName).Query(timesql).Tables[0];
                        List<Belrator_UpimageDetaModel> upimagelist = new List<Belrator_UpimageDetaModel>();
                        Belrator_UpimageDetaModel upimagemodel = new Belrator_UpimageDetaModel();
                        if (utableartdt != null && utableartdt.Rows.Count > 0)
                        {
                            for (int k = 0; k < utableartdt.Rows.Count; k++)
                            {
                                upimagemodel = new Belrator_UpimageDetaModel();
                                upimagemodel.ImgIn = utableartdt.Rows[k]["ImgIn"].ToString();
                                upimagemodel.typename = utableartdt.Rows[k]["TypeName"].ToString();
                                upimagemodel.loginname = utableartdt.Rows[k]["Logname"].ToString();
                                upimagemodel.times = utableartdt.Rows[k]["Times"].ToString();
                                upimagemodel.address = utableartdt.Rows[k]["Address"].ToString();
                                // billdate is set only when at least one detail row exists for the
                                // date.
                                reportmodel.billdate = reportdt.Rows[j]["billdate"].ToString();
                                // publicId receives the Date argument for every detail item.
                                upimagemodel.publicId = Date;
                                upimagemodel.pageType = pagetype;
                                upimagelist.Add(upimagemodel);
                            }
                        }
                        reportmodel.Lupimage = upimagelist;
                        reportlist.Add(reportmodel);
                    }
                }
            }

            sbselect = new StringBuilder();
            // Unlike the type variant, this final delete has no extra clause and removes every
            // staged row.
            sbselect.Append("SQLDELETE FROM belrator_UpimageTemp");
            bool byy = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sbselect.ToString()) > 0 ? true : false;

            return reportlist;
        }

        /// <summary>
        /// 按类别获取效果图
        /// </summary>
        public override DataTable GetImageByCusDETAIL(string BTYPEID, string choosetype, string DbName)
        {
            // choosetype drives the same two-way format choice; only "D" selects the first
            // fragment.
            string strsql = "";
            if (choosetype == "D")
            {
                strsql = "格式化日周月1";
            }
            else
            {
                strsql = "格式化日周月2";
            }

            // BTYPEID is escaped and quoted, and the last fragment supplies its own closing quote.
            string sql =
             "SQL144"
                    + strsql
                        + "SQL146"
                                + "SQL147" + EscapeSqlValue(BTYPEID) + "'"
                                            + "SQL149'";


            // The first result table is returned unchanged and is not mapped to models, unlike the
            // two methods above.
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

    }

}
