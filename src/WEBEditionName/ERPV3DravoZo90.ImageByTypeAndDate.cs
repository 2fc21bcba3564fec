/*
 * Builds lists of image records for a business-type id or a date prefix, and returns raw bill rows
 * for a customer id, all through SQL run on the database named by DbName. Both list methods follow
 * the same order. They read bill rows from the inbound or outbound view, copy rows from
 * DC01.UpImage into the work table DC01.LUpimage, and add statements built from those bill rows.
 * They then adjust a column and read the table back, grouping detail rows per record, and finally
 * empty the table. DC01.LUpimage is shared state across calls: it is cleared at the end, but at
 * the start only when a check returns "0".
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using Model;
using DBUtility.DBManager;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {
        /// <summary>
        /// Returns one Belrator_UpimageModel per work-table row whose address is not "0", each
        /// carrying its matching detail rows, with imgType matched exactly against the
        /// business-type id column and stamped as publicId on every detail row.
        /// </summary>
        public override List<Belrator_UpimageModel> GetDataByTypeDetail(string imgType, string dateType, string pagetype, string DbName)//<summary> //根据类型，日期显示图片地址 
        {
            // The view is chosen by dateType: exactly BaseLoginName.DateTypeIn selects the inbound
            // view, and any other value, including null, selects the outbound view.
            string strType = "";
            if (dateType == BaseLoginName.DateTypeIn) strType = BaseTableName.RDBILLVS;//入库
            else strType = BaseTableName.RSBILLVS;//出库

            // Gets the account name and business-type id for bill rows whose id equals imgType;
            // the join condition names TableName.RDBILLVM whichever view was chosen above, and
            // imgType is passed through SqlText before being put inside the quotes.
            string strSql = String.Concat("select acctname,"
                    , FieldInCuslist.BTYPEID
                , " from ", strType, " left join "
                , TableName.LBTYPE, " as bm on ", TableName.RDBILLVM, ".btypeid =bm.btypeid where ", FieldInCuslist.BTYPEID, "='", SqlText(imgType), "'");

            // Only the first result table is used; if no bill matches, it has zero rows and the
            // statement loop below is skipped.
            DataTable dtRDBILL = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];

            StringBuilder str = new StringBuilder();
            StringBuilder sb = new StringBuilder();
            string strSql1 = BaseLoginName.TestSql;

            string strsql3 = ColumsAndTablename.IsExitTable;
            // sqltoname runs the ColumsAndTablename.IsExitTable query and returns its first column
            // as text; the work table is emptied only when that text is exactly "0". Rows left
            // from earlier calls otherwise stay and flow into the results.
            strSql1 = SQLDBManger.getDbHelper(DbName).sqltoname(strsql3, 0);
            if (strSql1 == "0")
            {
                sb = new StringBuilder();
                sb.Append(@" delete from DC01.LUpimage ");
                // The return value of ExecuteSql is tested but not acted on, so the row count has
                // no effect on what follows.
                if (SQLDBManger.getDbHelper(DbName).ExecuteSql(sb.ToString()) > 0) ;
            }
            // Fourteen target columns take fourteen values in order: cdref07 to viewId, cdref08 to
            // viewName, cdref09 to billid, cdrefdate8 to billdate, cdrefdate9 to billtype, cdref11
            // to typename, cdref12 to btypeid, cdref16 to acctname, cdref17 to buserid, cdref18 to
            // loginname, cdref19 to address, cdref20 to times, cdref21 to publicId, and a constant
            // to pageType.
            sb = new StringBuilder();
            sb.Append(@" insert into  ");
            sb.Append(@"DC01.LUpimage(viewId,viewName,billid,billdate,billtype,typename,btypeid,acctname,buserid,loginname,address,times,publicId,pageType)  ");
            sb.Append(@" select cdref07 ");
            sb.Append(@" ,cdref08 ");
            sb.Append(@" ,cdref09 ");
            sb.Append(@" ,cdrefdate8 ");
            sb.Append(@" ,cdrefdate9 ");
            sb.Append(@" ,cdref11 ");
            sb.Append(@" ,cdref12 ");
            sb.Append(@" ,cdref16 ");
            sb.Append(@" ,cdref17 ");
            sb.Append(@" ,cdref18 ");
            sb.Append(@" ,cdref19 ");
            sb.Append(@" ,cdref20 ");
            sb.Append(@" ,cdref21 ");
            // Every copied row gets the same pageType, BaseLoginName.DC01, written as a quoted
            // literal.
            sb.Append(@"  ,'")
                    .Append(BaseLoginName.DC01).Append(@"'");


            sb.Append(@" from ");
            sb.Append(@" DC01.UpImage");
            sb.Append(@" where ");
            // Only UpImage rows whose cdref01 equals this literal are copied; no other filter
            // applies, so the copy does not depend on imgType.
            sb.Append(@" DC01.UpImage.cdref01 ='客户资料' ");
            if (SQLDBManger.getDbHelper(DbName).ExecuteSql(sb.ToString()) > 0) ;

            sb = new StringBuilder();
            // One statement per bill row is appended to a single builder and the whole text is
            // sent in one ExecuteSql call, so all rows go in a single round trip.
            if (dtRDBILL.Rows.Count > 0)
            {
                // The row opening, separator and closing text come from StringTable; each field
                // value is escaped with SqlText before it is joined between them.
                string rowStart = StringTable.GetString2(348011);
                string rowSeparator = StringTable.GetString2(13943);
                for (int k = 0; k < dtRDBILL.Rows.Count; k++)
                {
                    sb.Append(StringTable.GetString2(347815));
                    // Ten values per row, in this order: img, a column named by a StringTable
                    // entry, billdate, address, acctname, loginname, times, then address and
                    // acctname again, then imgType.
                    sb.Append(String.Concat(rowStart
                        , SqlText(dtRDBILL.Rows[k]["img"].ToString()), rowSeparator
                        , SqlText(dtRDBILL.Rows[k][StringTable.GetString2(348045)].ToString()), rowSeparator
                        , SqlText(dtRDBILL.Rows[k][ColumsAndTablename.billdate].ToString()), rowSeparator
                        , SqlText(dtRDBILL.Rows[k]["address"].ToString()), rowSeparator
                        , SqlText(dtRDBILL.Rows[k][ColumsAndTablename.acctname].ToString()), rowSeparator
                        , SqlText(dtRDBILL.Rows[k]["loginname"].ToString()), rowSeparator
                        , SqlText(dtRDBILL.Rows[k]["times"].ToString()), rowSeparator
                        , SqlText(dtRDBILL.Rows[k]["address"].ToString()), rowSeparator
                        , SqlText(dtRDBILL.Rows[k][ColumsAndTablename.acctname].ToString()), rowSeparator
                        , SqlText(imgType), StringTable.GetString2(97386)));
                }
                if (SQLDBManger.getDbHelper(DbName).ExecuteSql(sb.ToString()) > 0) ;
            }

            sb = new StringBuilder();
            // Prefixes the column named by BaseLoginName.code with the column named by
            // BaseLoginName.BillType in every work-table row; for example, a type of "A" and a
            // code of "12" become "A12". A second call on the same rows would prefix again.
            string str1 = " update DC01.lupimage set " + BaseLoginName.code + " = concat( " + BaseLoginName.BillType + "," + BaseLoginName.code + ")";
            sb.Append(str1);
            int i1;
            // The affected-row count is stored in i1 but not read later.
            i1 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sb.ToString());
            sb = new StringBuilder();

            // The list is built from everything now in the work table, so rows copied from UpImage
            // and rows added from the bill view are treated alike.
            sb.Append(@"select viewId,viewName,typename,acctname,loginname,times,address,billdate from DC01.LUpimage");

            DataTable dtainf = SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];

            List<Belrator_UpimageModel> list = new List<Belrator_UpimageModel>();
            if (dtainf != null && dtainf.Rows.Count > 0)
            {
                Belrator_UpimageModel model = new Belrator_UpimageModel();
                for (int i = 0; i < dtainf.Rows.Count; i++)
                {
                    // Rows whose address text is exactly "0" produce no model; a null address
                    // becomes an empty string through ToString and is kept.
                    if (dtainf.Rows[i]["address"].ToString() != "0")
                    {

                        model = new Belrator_UpimageModel();
                        model.viewId = dtainf.Rows[i][ColumsAndTablename.viewId].ToString();
                        // The display name joins the row's viewName, the text in
                        // ColumsAndTablename.viewName and the row's billdate with no separator.
                        model.viewName = dtainf.Rows[i]["viewName"].ToString() + ColumsAndTablename.viewName + dtainf.Rows[i][ColumsAndTablename.billdate].ToString();

                        // Detail rows are those whose cdref21 equals this row's billdate, joined
                        // to DC01.LBTYPE for the account name; with no match in LBTYPE the left
                        // join still keeps the row and acctname is empty.
                        string strSql22 = " SELECT" +
                         @" img.cdref07 img," +
                         @" bm.acctname," +
                            @" img.cdref12 loginname," +
                            @" img.cdref16 times," +
                            @" img.cdref17 address," +
                            @" img.cdref21 sysId  " +
                         @" from DC01.lupimage img " +
                         @" left join " +
                             @" (SELECT * from  DC01.LBTYPE) as bm on img.btypeid = bm.btypeid " +
                         @" where cdref21 ='" + SqlText(dtainf.Rows[i][ColumsAndTablename.billdate].ToString()) + "'";
                        DataTable dt3 = SQLDBManger.getDbHelper(DbName).Query(strSql22).Tables[0];

                        List<Belrator_UpimageDetaModel> inforList = new List<Belrator_UpimageDetaModel>();
                        Belrator_UpimageDetaModel invmodel = new Belrator_UpimageDetaModel();
                        if (dt3 != null && dt3.Rows.Count > 0)
                        {
                            for (int j = 0; j < dt3.Rows.Count; j++)
                            {
                                invmodel = new Belrator_UpimageDetaModel();
                                invmodel.ImgIn = dt3.Rows[j]["img"].ToString();
                                invmodel.typename = dt3.Rows[j][ColumsAndTablename.acctname].ToString();
                                invmodel.loginname = dt3.Rows[j]["loginname"].ToString();
                                invmodel.times = dt3.Rows[j]["times"].ToString();
                                invmodel.address = dt3.Rows[j]["address"].ToString();
                                // billdate on the parent model is set only inside this loop, so a
                                // record with no detail rows keeps its default billdate and an
                                // empty Lupimage list.
                                model.billdate = dtainf.Rows[i][ColumsAndTablename.billdate].ToString();
                                // Every detail row carries the caller's imgType as publicId and
                                // pagetype as pageType, not values read from the database.
                                invmodel.publicId = imgType;
                                invmodel.pageType = pagetype;
                                inforList.Add(invmodel);
                            }
                        }
                        model.Lupimage = inforList;
                        list.Add(model);
                    }

                }
            }
            // Empties the work table before returning. Because this step comes last, an exception
            // earlier in the method leaves rows in place for the next call.
            sb = new StringBuilder();
            sb.Append(@" delete from DC01.LUpimage ");
            if (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sb.ToString()) > 0) ;
            return list;
        }


        /// <summary>
        /// Works like GetDataByTypeDetail, but selects bills whose business-type id starts with
        /// Date, adds Date to each statement, and resets billdate from times before grouping, so
        /// records group on that shortened value.
        /// </summary>
        public override List<Belrator_UpimageModel> GetDataByDateDetail(string Date, string dateType, string pagetype, string DbName)//<summary> //根据类型，日期显示图片地址 
        {
            string strType = "";
            if (dateType == BaseLoginName.DateTypeIn) strType = BaseTableName.RDBILLVS;//入库
            else strType = BaseTableName.RSBILLVS;//出库

            // left(id, 8) compares only the first eight characters: an id of "12345678AB" matches
            // a Date of "12345678", and a Date of any other length never matches.
            string strSql = String.Concat("select acctname,"
                    , FieldInCuslist.BTYPEID,
                    "," + FieldInCuslist.BTYPEID + " from ", strType, " left join "
                , TableName.LBTYPE, " as bm on ", TableName.RDBILLVM, ".btypeid =bm.btypeid where left(", FieldInCuslist.BTYPEID, "," + 8 + ")='", SqlText(Date), "'");

            DataTable dtRDBILL = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];

            StringBuilder str = new StringBuilder();
            StringBuilder sb = new StringBuilder();
            string strSql1 = BaseLoginName.TestSql;
            string strsql3 = ColumsAndTablename.IsExitTable;
            // Same existence check as above: the work table is emptied first only when the query
            // returns "0".
            strSql1 = SQLDBManger.getDbHelper(DbName).sqltoname(strsql3, 0);
            if (strSql1 == "0")
            {
                sb = new StringBuilder();
                sb.Append(@" delete from DC01.LUpimage ");
                if (SQLDBManger.getDbHelper(DbName).ExecuteSql(sb.ToString()) > 0) ;
            }
            // Identical copy from DC01.UpImage; the column mapping and the constant pageType match
            // the type-based method.
            sb = new StringBuilder();
            sb.Append(@" insert into  ");
            sb.Append(@"DC01.LUpimage(viewId,viewName,billid,billdate,billtype,typename,btypeid,acctname,buserid,loginname,address,times,publicId,pageType)  ");
            sb.Append(@" select cdref07 ");
            sb.Append(@" ,cdref08 ");
            sb.Append(@" ,cdref09 ");
            sb.Append(@" ,cdrefdate8 ");
            sb.Append(@" ,cdrefdate9 ");
            sb.Append(@" ,cdref11 ");
            sb.Append(@" ,cdref12 ");
            sb.Append(@" ,cdref16 ");
            sb.Append(@" ,cdref17 ");
            sb.Append(@" ,cdref18 ");
            sb.Append(@" ,cdref19 ");
            sb.Append(@" ,cdref20 ");
            sb.Append(@" ,cdref21 ");
            sb.Append(@"  ,'")
                    .Append(BaseLoginName.DC01).Append(@"'");


            sb.Append(@" from ");
            sb.Append(@" DC01.UpImage");
            sb.Append(@" where ");
            sb.Append(@" DC01.UpImage.cdref01 ='客户资料' ");
            if (SQLDBManger.getDbHelper(DbName).ExecuteSql(sb.ToString()) > 0) ;

            sb = new StringBuilder();
            if (dtRDBILL.Rows.Count > 0)
            {
                string rowStart = StringTable.GetString2(348011);
                string rowSeparator = StringTable.GetString2(13943);
                for (int k = 0; k < dtRDBILL.Rows.Count; k++)
                {
                    sb.Append(StringTable.GetString2(347815));
                    // The value order differs from the type-based method: img, the
                    // StringTable-named column, Date, billdate, address, acctname, loginname,
                    // times, then billdate twice more.
                    sb.Append(String.Concat(rowStart
                        , SqlText(dtRDBILL.Rows[k]["img"].ToString()), rowSeparator
                        , SqlText(dtRDBILL.Rows[k][StringTable.GetString2(348045)].ToString()), rowSeparator
                        , SqlText(Date), rowSeparator
                        , SqlText(dtRDBILL.Rows[k][ColumsAndTablename.billdate].ToString()), rowSeparator
                        , SqlText(dtRDBILL.Rows[k]["address"].ToString()), rowSeparator
                        , SqlText(dtRDBILL.Rows[k][ColumsAndTablename.acctname].ToString()), rowSeparator
                        , SqlText(dtRDBILL.Rows[k]["loginname"].ToString()), rowSeparator
                        , SqlText(dtRDBILL.Rows[k]["times"].ToString()), rowSeparator
                        , SqlText(dtRDBILL.Rows[k][ColumsAndTablename.billdate].ToString()), rowSeparator
                        , SqlText(dtRDBILL.Rows[k][ColumsAndTablename.billdate].ToString()), StringTable.GetString2(97386)));
                }
                // The batch runs through ExcueNoQuery here, where the type-based method uses
                // ExecuteSql; its count is ignored too.
                if (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sb.ToString()) > 0) ;
            }

            sb = new StringBuilder();
            // Keeps the first ten characters of times as billdate for every row, including rows
            // copied from UpImage; a longer times value is cut to ten characters and a shorter one
            // is kept whole.
            sb.Append(" update DC01.LUpimage set billdate = left(times,10) ");
            int i1;
            i1 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sb.ToString());
            sb = new StringBuilder();

            sb.Append(@"select viewId,viewName,typename,acctname,loginname,times,address,billdate from DC01.LUpimage");

            DataTable dtainf = SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];

            List<Belrator_UpimageModel> list = new List<Belrator_UpimageModel>();
            if (dtainf != null && dtainf.Rows.Count > 0)
            {
                Belrator_UpimageModel model = new Belrator_UpimageModel();
                for (int i = 0; i < dtainf.Rows.Count; i++)
                {
                    // The address "0" filter and the model building below repeat the type-based
                    // method, so both methods return the same shape.
                    if (dtainf.Rows[i]["address"].ToString() != "0")
                    {

                        model = new Belrator_UpimageModel();
                        model.viewId = dtainf.Rows[i][ColumsAndTablename.viewId].ToString();
                        model.viewName = dtainf.Rows[i]["viewName"].ToString() + ColumsAndTablename.viewName + dtainf.Rows[i][ColumsAndTablename.billdate].ToString();

                        // Detail rows match cdref21 against the shortened billdate set above, so
                        // each record collects the rows that share that ten-character value.
                        string strSql22 = " SELECT" +
                         @" img.cdref07 img," +
                         @" bm.acctname," +
                            @" img.cdref12 loginname," +
                            @" img.cdref16 times," +
                            @" img.cdref17 address," +
                            @" img.cdref21 sysId  " +
                         @" from DC01.lupimage img " +
                         @" left join " +
                             @" (SELECT * from  DC01.LBTYPE) as bm on img.btypeid = bm.btypeid " +
                         @" where cdref21 ='" + SqlText(dtainf.Rows[i][ColumsAndTablename.billdate].ToString()) + "'";
                        DataTable dt3 = SQLDBManger.getDbHelper(DbName).Query(strSql22).Tables[0];

                        List<Belrator_UpimageDetaModel> inforList = new List<Belrator_UpimageDetaModel>();
                        Belrator_UpimageDetaModel invmodel = new Belrator_UpimageDetaModel();
                        if (dt3 != null && dt3.Rows.Count > 0)
                        {
                            for (int j = 0; j < dt3.Rows.Count; j++)
                            {
                                invmodel = new Belrator_UpimageDetaModel();
                                invmodel.ImgIn = dt3.Rows[j]["img"].ToString();
                                invmodel.typename = dt3.Rows[j][ColumsAndTablename.acctname].ToString();
                                invmodel.loginname = dt3.Rows[j]["loginname"].ToString();
                                invmodel.times = dt3.Rows[j]["times"].ToString();
                                invmodel.address = dt3.Rows[j]["address"].ToString();
                                model.billdate = dtainf.Rows[i][ColumsAndTablename.billdate].ToString();
                                // publicId on each detail row is the caller's Date, not imgType as
                                // in the type-based method.
                                invmodel.publicId = Date;
                                invmodel.pageType = pagetype;
                                inforList.Add(invmodel);
                            }
                        }
                        model.Lupimage = inforList;
                        list.Add(model);
                    }

                }
            }
            // Clears the work table as the final step, as in the type-based method.
            sb = new StringBuilder();
            sb.Append(@" delete from DC01.LUpimage ");
            if (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sb.ToString()) > 0) ;
            return list;
        }

        //客户获取图片
        public override DataTable GetImageByCusDETAIL(string BTYPEID, string choosetype, string DbName)
        {
            // Returns every column of the chosen view joined to DC01.LBTYPE for bills whose
            // business-type id equals BTYPEID, with the same inbound/outbound choice by choosetype
            // as the list methods.
            string strType = "";
            if (choosetype == BaseLoginName.DateTypeIn) strType = BaseTableName.RDBILLVS;//入库
            else strType = BaseTableName.RSBILLVS;//出库
            string strSql = String.Concat("select * from ", strType, " left join "
                    , TableName.LBTYPE, " as bm on ", TableName.RDBILLVM, ".btypeid =bm.btypeid where "
                    , FieldInCuslist.BTYPEID, "='", SqlText(BTYPEID), "' order by ", FieldInCuslist.BTYPEID, " desc");
            // The first result table is returned as is; no rows yields an empty table rather than
            // null, and the work table is not touched.
            DataTable dtRDBILL = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
            return dtRDBILL;

        }

    }
}
