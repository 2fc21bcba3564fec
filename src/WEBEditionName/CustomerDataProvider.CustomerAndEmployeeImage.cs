/*
 * Gathers image-view records for one recipient id (the toUserId column) in two near-identical
 * methods that differ only in which argument supplies that id. Each method first reads a snapshot
 * of the recipient's live rows from Belrator_UpimageUser. It appends copies of them to
 * Belrator_UpimageUser_his, reads the recipient's history rows back in publishDate order, and
 * turns each row not flagged ImgIn '1' into a model with detail rows from Belrator_UpimageHis_his.
 * It then marks the live rows imgin='1'. Every statement runs through the helper returned by
 * SQLDBManger.getDbHelper(DbName), and text values are quoted with SqlText.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Model;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 制单查看打印图片
    /// </summary>
    public partial class CustomerDataProvider : BaseWEBEditionName
    {
        /// <summary>
        /// 获取客户单据制单图片数据
        /// </summary>
        /// <param name="bTypeid"></param>客户ID
        /// <param name="dateType"></param>日期类型
        /// <returns></returns>
        public override List<Belrator_UpimageModel> GetDataByCusDetail(string bTypeid, string dateType,string pagetype,string DbName)
        {
            // Any dateType other than "printdate", including null, falls back to the check date
            // name.
            string searchDateTypes = "";
            if (dateType == "printdate")
            {
                searchDateTypes = "a.printdate";
            }
            else
            {
                searchDateTypes = "a.checkdate";
            }
            /*打印查看图片 ---获取需求制单数据
             */
            String sqlcdt = @"select *,'" + searchDateTypes + @"' from Belrator_UpimageUser where toUserId='" + SqlText(bTypeid) + @"' and isdelete=0 ";
            DataTable dts = SQLDBManger.getDbHelper(DbName).Query(sqlcdt).Tables[0];
            StringBuilder sb = new StringBuilder();
            StringBuilder sbup = new StringBuilder();
            string dbType = "0"; 
            //查询环境是152 还是网络商店 152是0  网络商店是1
            string dbnameStr = "select widetext  from webedition_webparameters where itemname='数据链接说明'";
            // The first column of the parameter row decides the branch; only the exact text "1"
            // enters it.
            dbType = SQLDBManger.getDbHelper(DbName).sqltoname(dbnameStr, 0);
            if (dbType == "1")
            {
                /*制单查看打印图片 ---更新需求制单数据
                 */
                sbup = new StringBuilder();
                // This update has no toUserId filter, so it flags the live uppType '1' rows of
                // every recipient. The snapshot in dts was already taken and keeps the earlier
                // values.
                sbup.Append("update Belrator_UpimageUser set imgin='1' where isdelete=0 and uppType='1' ");
                bool cupall = SQLDBManger.getDbHelper(DbName).ExecuteSql(sbup.ToString()) > 0 ? true : false;
            }
            
            sb = new StringBuilder();
            // The where 1=2 branch returns no rows; the four branches after it repeat the same
            // isdelete/uppType filter.
            sb.Append("select * from Belrator_UpimageUser where 1=2 ");
            sb.Append(" union all ");
            sb.Append("select * from Belrator_UpimageUser where isdelete=0 ");
            sb.Append(" and uppType='1' ");
            sb.Append(" union all ");
            sb.Append("select * from Belrator_UpimageUser where isdelete=0 ");
            sb.Append(" and uppType='1' ");
            sb.Append(" union all ");
            sb.Append("select * from Belrator_UpimageUser where isdelete=0 ");
            sb.Append(" and uppType='1' ");
            sb.Append(" union all ");
            sb.Append("select * from Belrator_UpimageUser where isdelete=0 and uppType='1'");
            int cUpuse = SQLDBManger.getDbHelper(DbName).ExecuteSql(sb.ToString());

            sb = new StringBuilder();
            // Builds one batch with one insert per snapshot row and sends it in a single call.
            // Each call appends fresh copies, and nothing here removes earlier copies.
            if (dts.Rows.Count > 0)
            {
                for (int i = 0; i < dts.Rows.Count; i++)
                {
                    sb.Append("insert into Belrator_UpimageUser_his ");
                    // Ten positional values: nine columns from the live row, then the caller's id.
                    // This relies on the column order of Belrator_UpimageUser_his, because no
                    // column list is given. A DBNull field becomes '' through ToString.
                    sb.Append("values('" + SqlText(dts.Rows[i]["AssisID"].ToString()) + "','" + SqlText(dts.Rows[i]["image"].ToString()) + "','" + SqlText(dts.Rows[i]["publishDate"].ToString()) + "','" + SqlText(dts.Rows[i]["ImgIn"].ToString()) + "','" + SqlText(dts.Rows[i]["typename"].ToString()) + "','" + SqlText(dts.Rows[i]["loginname"].ToString()) + "','" + SqlText(dts.Rows[i]["times"].ToString()) + "','" + SqlText(dts.Rows[i]["address"].ToString()) + "','" + SqlText(dts.Rows[i]["toUserId"].ToString()) + "','" + SqlText(bTypeid) + "') ");
                }
                bool cUsepone = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sb.ToString()) > 0 ? true : false;
            }
            
            sb = new StringBuilder();
            // Covers the whole history table, not just this recipient. Any row whose
            // AssIsbillcode_a is null gets zero in all three columns.
            sb.Append("update Belrator_UpimageUser_his set AssIsbillcode_a=0,AssIsbillcode_b=0,AssIsbillcode_coding=0 where AssIsbillcode_a is null ");
            bool cUsep = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sb.ToString()) > 0 ? true : false;

            sb = new StringBuilder();
            // History rows with ImgIn '1' are still read here and are skipped only in the loop
            // below.
            sb.Append("select * from Belrator_UpimageUser_his where isdelete=0 and uppType='1' and toUserId='" + SqlText(bTypeid) + "' order by publishDate ");
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
            List<Belrator_UpimageModel> lstUpimageCheckModel = new List<Belrator_UpimageModel>();
            if (dt != null && dt.Rows.Count != 0)
            {
                Belrator_UpimageModel umodel = new Belrator_UpimageModel();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The comparison is on text, so a value of 1 stored in any other form (for
                    // example with spaces) does not match and the row is kept.
                    if (dt.Rows[i]["ImgIn"].ToString() != "1")
                    {

                        umodel = new Belrator_UpimageModel();
                        umodel.viewId = dt.Rows[i]["typeid"].ToString();
                        // Example: toUserId "C01" with publishDate "P" gives viewName "C01des_1P".
                        umodel.viewName = dt.Rows[i]["toUserId"].ToString() + "des_1" + dt.Rows[i]["publishDate"].ToString();
                        // Detail rows are matched by publishDate plus the suffix. For publishDate
                        // "P" the key is "Pdes_1", without the recipient id.
                        string sqlhis = "select * from Belrator_UpimageHis_his where AssisID='" + SqlText(dt.Rows[i]["publishDate"].ToString()) + "des_1'";
                        DataTable dthis = SQLDBManger.getDbHelper(DbName).Query(sqlhis).Tables[0];
                        List<Belrator_UpimageDetaModel> lstdetaUpimage = new List<Belrator_UpimageDetaModel>();
                        Belrator_UpimageDetaModel detamode = new Belrator_UpimageDetaModel();
                        if (dthis != null && dthis.Rows.Count != 0)
                        {
                            for (int j = 0; j < dthis.Rows.Count; j++)
                            {
                                detamode = new Belrator_UpimageDetaModel();
                                detamode.ImgIn = dthis.Rows[j]["AssisID"].ToString();
                                detamode.typename = dthis.Rows[j]["typename"].ToString();
                                detamode.loginname = dthis.Rows[j]["loginname"].ToString();
                                detamode.times = dthis.Rows[j]["times"].ToString();
                                detamode.address = dthis.Rows[j]["address"].ToString();
                                // billdate is set inside the detail loop, so a model with no
                                // detail rows keeps the default billdate.
                                umodel.billdate = dt.Rows[i]["publishDate"].ToString();
                                detamode.publicId = bTypeid;
                                detamode.pageType = pagetype;
                                lstdetaUpimage.Add(detamode);
                            }
                        }
                        // Each kept history row yields one model, even if its detail list is
                        // empty.
                        umodel.Lupimage = lstdetaUpimage;
                        lstUpimageCheckModel.Add(umodel);
                    }
                }
            }

            /*制单查看打印图片 ---更新需求制单数据
             */
            sb = new StringBuilder();
            // This runs last and is limited to this recipient. The copies inserted above therefore
            // carry the ImgIn values from the snapshot, not the '1' set here.
            sb.Append("update Belrator_UpimageUser set imgin='1' where isdelete=0 and uppType='1' and toUserId='" + SqlText(bTypeid) + "' ");
            bool cupuse = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sb.ToString()) > 0 ? true : false;
            // Returns an empty list, never null, when no history row qualifies.
            return lstUpimageCheckModel;
        }
        /// <summary>
        /// 获取较对对象单据制单图片数据
        /// </summary>
        /// <param name="eTypeid"></param>客户ID
        /// <param name="dateType"></param>日期类型
        /// <returns></returns>
        public override List<Belrator_UpimageModel> GetDataByEmpDetail(string eTypeid, string dateType, string pagetype, string DbName)
        {
            // Same rule as in GetDataByCusDetail: anything other than "printdate" selects the
            // check date name.
            string searchDateTypes = "";
            if (dateType == "printdate")
            {
                searchDateTypes = "a.printdate";
            }
            else
            {
                searchDateTypes = "a.checkdate";
            }
            /*打印查看图片 ---获取需求制单数据
             */
            String sqlcdt = @"select *,'" + searchDateTypes + @"' from Belrator_UpimageUser where toUserId='" + SqlText(eTypeid) + @"' and isdelete=0 ";
            DataTable dts = SQLDBManger.getDbHelper(DbName).Query(sqlcdt).Tables[0];
            StringBuilder sb = new StringBuilder();
            StringBuilder sbup = new StringBuilder();
            string dbType = "0";
            string dbnameStr = "select widetext  from webedition_webparameters where itemname='数据链接说明'";
            // The first column of the parameter row is compared with "1" exactly, as in the
            // customer path.
            dbType = SQLDBManger.getDbHelper(DbName).sqltoname(dbnameStr, 0);
            if (dbType == "1")
            {
                /*制单查看打印图片 ---更新需求制单数据
                 */
                sbup = new StringBuilder();
                // This update is unfiltered by recipient and flags live uppType '1' rows for all
                // ids, after the snapshot was taken.
                sbup.Append("update Belrator_UpimageUser set imgin='1' where isdelete=0 and uppType='1' ");
                bool cupall = SQLDBManger.getDbHelper(DbName).ExecuteSql(sbup.ToString()) > 0 ? true : false;
            }
            
            sb = new StringBuilder();
            // The leading where 1=2 branch returns no rows; the other four branches repeat one
            // filter.
            sb.Append("select * from Belrator_UpimageUser where 1=2 ");
            sb.Append(" union all ");
            sb.Append("select * from Belrator_UpimageUser where isdelete=0 ");
            sb.Append(" and uppType='1' ");
            sb.Append(" union all ");
            sb.Append("select * from Belrator_UpimageUser where isdelete=0 ");
            sb.Append(" and uppType='1' ");
            sb.Append(" union all ");
            sb.Append("select * from Belrator_UpimageUser where isdelete=0 ");
            sb.Append(" and uppType='1' ");
            sb.Append(" union all ");
            sb.Append("select * from Belrator_UpimageUser where isdelete=0 and uppType='1'");
            int cUpuse = SQLDBManger.getDbHelper(DbName).ExecuteSql(sb.ToString());

            sb = new StringBuilder();
            // One insert per snapshot row, concatenated and sent as one batch. Repeated calls add
            // further copies of the same live rows.
            if (dts.Rows.Count > 0)
            {
                for (int i = 0; i < dts.Rows.Count; i++)
                {
                    sb.Append("insert into Belrator_UpimageUser_his ");
                    // Same ten-value positional layout as the customer path, with eTypeid last.
                    sb.Append("values('" + SqlText(dts.Rows[i]["AssisID"].ToString()) + "','" + SqlText(dts.Rows[i]["image"].ToString()) + "','" + SqlText(dts.Rows[i]["publishDate"].ToString()) + "','" + SqlText(dts.Rows[i]["ImgIn"].ToString()) + "','" + SqlText(dts.Rows[i]["typename"].ToString()) + "','" + SqlText(dts.Rows[i]["loginname"].ToString()) + "','" + SqlText(dts.Rows[i]["times"].ToString()) + "','" + SqlText(dts.Rows[i]["address"].ToString()) + "','" + SqlText(dts.Rows[i]["toUserId"].ToString()) + "','" + SqlText(eTypeid) + "') ");
                }
                bool cUsepone = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sb.ToString()) > 0 ? true : false;
            }
           
            sb = new StringBuilder();
            // Zeroes the three columns in every history row where AssIsbillcode_a is null, across
            // all recipients.
            sb.Append("update Belrator_UpimageUser_his set AssIsbillcode_a=0,AssIsbillcode_b=0,AssIsbillcode_coding=0 where AssIsbillcode_a is null ");
            bool cUsep = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sb.ToString()) > 0 ? true : false;
            sb = new StringBuilder();
            //查询图片数据
            sb.Append("select * from Belrator_UpimageUser_his where isdelete=0 and uppType='1' and toUserId='" + SqlText(eTypeid) + "' order by publishDate ");

            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
            List<Belrator_UpimageModel> lstUpimageCheckModel = new List<Belrator_UpimageModel>();
            if (dt != null && dt.Rows.Count != 0)
            {
                Belrator_UpimageModel umodel = new Belrator_UpimageModel();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Only history rows whose ImgIn text is not exactly "1" become models.
                    if (dt.Rows[i]["ImgIn"].ToString() != "1")
                    {
                        umodel = new Belrator_UpimageModel();
                        umodel.viewId = dt.Rows[i]["typeid"].ToString();
                        // viewName joins toUserId, "des_1" and publishDate, for example
                        // "E07des_1P".
                        umodel.viewName = dt.Rows[i]["toUserId"].ToString() + "des_1" + dt.Rows[i]["publishDate"].ToString();
                        // The detail key is publishDate followed by "des_1", so records of
                        // different recipients with the same publishDate share details.
                        string sqlhis = "select * from Belrator_UpimageHis_his where AssisID='" + SqlText(dt.Rows[i]["publishDate"].ToString()) + "des_1'";
                        DataTable dthis = SQLDBManger.getDbHelper(DbName).Query(sqlhis).Tables[0];
                        List<Belrator_UpimageDetaModel> lstdetaUpimage = new List<Belrator_UpimageDetaModel>();
                        Belrator_UpimageDetaModel detamode = new Belrator_UpimageDetaModel();
                        if (dthis != null && dthis.Rows.Count != 0)
                        {
                            for (int j = 0; j < dthis.Rows.Count; j++)
                            {
                                detamode = new Belrator_UpimageDetaModel();
                                detamode.ImgIn = dthis.Rows[j]["AssisID"].ToString();
                                detamode.typename = dthis.Rows[j]["typename"].ToString();
                                detamode.loginname = dthis.Rows[j]["loginname"].ToString();
                                detamode.times = dthis.Rows[j]["times"].ToString();
                                detamode.address = dthis.Rows[j]["address"].ToString();
                                // Assigned only when at least one detail row exists; otherwise
                                // billdate stays at its default.
                                umodel.billdate = dt.Rows[i]["publishDate"].ToString();
                                detamode.publicId = eTypeid;
                                detamode.pageType = pagetype;
                                lstdetaUpimage.Add(detamode);
                            }

                        }
                        umodel.Lupimage = lstdetaUpimage;
                        lstUpimageCheckModel.Add(umodel);
                    }
                }
            }

            /*制单查看打印图片 ---更新需求制单数据
             */
            sb = new StringBuilder();
            // Runs after the list is built and touches only this employee's live rows.
            sb.Append("update Belrator_UpimageUser set imgin='1' where isdelete=0 and uppType='1' and toUserId='" + SqlText(eTypeid) + "' ");
            bool cupuse = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sb.ToString()) > 0 ? true : false;
            return lstUpimageCheckModel;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, for example
        /// O'Neil becomes O''Neil. A null input returns null, which string concatenation then turns
        /// into empty text.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
