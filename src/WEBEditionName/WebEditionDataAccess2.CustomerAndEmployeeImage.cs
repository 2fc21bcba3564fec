/*
 * Builds, for one customer or employee upload type id, a list of photo entries keyed by view and
 * date. Each public method runs a source query over belrator_upimage and its view, type and bill
 * joins, and copies the rows into Belrator_uploadbillorder. It then drops staged rows whose viewId
 * differs from Belrator_subject's viewid and reads the rest back, grouping images by fdate. Both
 * methods share no in-memory state, only the tables Belrator_paixu and Belrator_uploadbillorder in
 * the database chosen by DbName. Each call rebuilds, fills and finally empties those tables before
 * returning.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using Model;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// Data access for the web edition: builds per-view photo lists for a customer or employee
    /// record by staging rows in Belrator_paixu and Belrator_uploadbillorder and reading them back.
    /// </summary>
    public partial class WebEditionDataAccess2 : BaseWEBEditionName
    {
        /// <summary>
        /// Returns one Belrator_UpimageModel per staged row whose ImgType differs from the fixed id
        /// string, each holding every staged image with the same fdate. dateType "creatdate"
        /// selects t1.creatdate as fdate; any other value, null included, selects t1.createtime.
        /// </summary>
        public override List<Belrator_UpimageModel> GetDataByCusDetail(string bTypeid, string dateType, string pagetype, string DbName)
        {
            string datecond = "";
            if (string.Equals(dateType, "creatdate"))
            {
                datecond = "t1.creatdate";
            }
            else
            {
                datecond = "t1.createtime";
            }

            // Keeps only images whose TypeId is the fixed id string and whose view chain reaches
            // upload type bTypeid. The WHERE test on t3.typeid discards rows where the LEFT JOIN
            // to t3 found nothing, so that join acts as an inner join. The sortcode ordering does
            // not reach the result, because the read-back sorts by fdate.
            string sql1 = @"  SELECT  t1.imgIn,t5.typename,t1.ImgType,t1.ImgTime,t1.loginname,t1.remarks,t1.ViewId,t6.viewName, " + datecond + @" fdate
                            FROM belrator_upimage t1 LEFT JOIN Belrator_uploadview t2  ON   t1.ViewId=t2.ViewId LEFT JOIN Belrator_uploadtype t3 
                                  ON   t2.outlinkId=t3.typeid LEFT JOIN Belrator_uploadbill t4 ON  t3.outlinkId=t4.billno
                          LEFT JOIN Belrator_sortedtype t5 ON t1.ImgType=t5.typeid
                          LEFT JOIN Belrator_uploadbill t6 ON t1.ViewId=t6.billno
                              where t3.typeid='" + EscapeSqlValue(bTypeid) + @"' And  t1.TypeId='279693052085638' order by t3.sortcode ";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql1).Tables[0];
            bool back = false;
            StringBuilder builder = new StringBuilder();
            StringBuilder sb = new StringBuilder();
            string abc = "";
            // Asks sysObjects for an object named Col_length that has Belrator_paixu's object id,
            // then compares the first column of the result with the fixed id string. The early
            // delete runs only on that match; the next batch begins with its own delete, so
            // Belrator_paixu is emptied either way.
            string ab = "select Name from sysObjects where id = object_id('Belrator_paixu') and name = 'Col_length'";
            abc = SQLDBManger.getDbHelper(DbName).sqltoname(ab, 0);
            if (abc == "279693052085638")
            {
                sb = new StringBuilder();
                sb.Append("delete from Belrator_paixu");
                back = (SQLDBManger.getDbHelper(DbName).ExecuteSql(sb.ToString()) > 0) ? true : false;
            }

            //向P3同步表Belrator_paixu插入数据
            sb = new StringBuilder();
            // Rebuilds Belrator_paixu as one row per view. The inner query keeps distinct (view,
            // bill fields, ImgType, length) rows, and the outer query sums length into Col_length.
            // Example: images of type A length 10, A length 10 and B length 5 collapse to (A,10)
            // and (B,5), giving Col_length 15.
            sb.Append("delete from Belrator_paixu ;");
            sb.Append("INSERT INTO Belrator_paixu(viewId,viewName,billno,code,");
            sb.Append("maxclientId,maxClientName,maxorgId,maxorgName,maxUpTime,Col_length) ");  
            sb.Append("select viewId,viewName,billno,code,maxclientId,maxClientName,");
            sb.Append("maxorgId,maxorgName,maxUpTime,sum(length) Col_length from(select t1.ViewId,t2.viewName,t2.billno,");
            sb.Append("t2.code,t2.maxclientId,t2.maxClientName," );
            sb.Append("t2.maxorgId,t2.maxorgName,t2.maxUpTime,t3.ImgType,t3.length " );
            sb.Append("from Belrator_uploadview t1 left join Belrator_uploadbill t2 on t1.ViewId=t2.billno ");
            sb.Append("left join belrator_upimage t3 on t1.ViewId=t3.viewId " ); 
            // ImgType comes from the left-joined belrator_upimage, so a view with no images has a
            // NULL ImgType, fails this comparison and gets no summary row.
            sb.Append("where ImgType!='279693052085638'" );
            sb.Append("group by t1.ViewId,t2.viewName,t2.billno,");
            sb.Append("t2.code,t2.maxclientId,t2.maxClientName," );
            sb.Append("t2.maxorgId,t2.maxorgName,t2.maxUpTime,t3.ImgType,t3.length)  a ");
            sb.Append("group by viewId,viewName,billno,code,");
            sb.Append("maxclientId,maxClientName,maxorgId,maxorgName,maxUpTime " );

            int q = SQLDBManger.getDbHelper(DbName).ExecuteSql(sb.ToString());


            sb = new StringBuilder();
            // All inserts are appended into one command string, one INSERT per source row, and
            // sent in a single call; with no source rows nothing is inserted.
            if (dt.Rows.Count > 0)
            {
                // Each value, fdate and ImgTime included, is written as a quoted string after
                // EscapeSqlValue. The ninth value is the view name from t6, and the last two are
                // bTypeid and the literal 'true'.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The VALUES list has no column list, so the order here must match the column
                    // order of Belrator_uploadbillorder exactly; a column added to that table
                    // breaks every insert.
                    sb.Append("INSERT INTO Belrator_uploadbillorder VALUES ("
                               + "'" + EscapeSqlValue(dt.Rows[i]["imgIn"].ToString()) + "',"
                               + "'" + EscapeSqlValue(dt.Rows[i]["ViewId"].ToString()) + "',"
                               + "'" + EscapeSqlValue(dt.Rows[i]["fdate"].ToString()) + "',"
                               + "'" + EscapeSqlValue(dt.Rows[i]["ImgType"].ToString()) + "',"
                               + "'" + EscapeSqlValue(dt.Rows[i]["typename"].ToString()) + "',"
                               + "'" + EscapeSqlValue(dt.Rows[i]["loginname"].ToString()) + "',"
                               + "'" + EscapeSqlValue(dt.Rows[i]["ImgTime"].ToString()) + "',"
                               + "'" + EscapeSqlValue(dt.Rows[i]["remarks"].ToString()) + "',"
                               + "'" + EscapeSqlValue(dt.Rows[i]["viewName"].ToString()) + "',"
                               + "'" + EscapeSqlValue(bTypeid) + "','true')"
                               );
                }
                back = (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sb.ToString()) > 0) ? true : false;
            }

            sb = new StringBuilder();
            // If Belrator_subject holds more than one row the subquery raises an error, and if it
            // holds none the comparison is unknown and nothing is deleted.
            sb.Append("delete FROM Belrator_uploadbillorder where viewId<>(select viewid from Belrator_subject)");
            back = (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sb.ToString()) > 0) ? true : false;

            sb = new StringBuilder();
            // Sorting by fdate sets the order of the returned list, replacing the t3.sortcode
            // order of the source query.
            sb.Append("select * from Belrator_uploadbillorder order by fdate");
            DataTable dt11 = SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
            List<Belrator_UpimageModel> list = new List<Belrator_UpimageModel>();
            // An empty staging table gives an empty list, never null.
            if (dt11 != null && dt11.Rows.Count != 0)
            {
                Belrator_UpimageModel temp = new Belrator_UpimageModel();
                for (int i = 0; i < dt11.Rows.Count; i++)
                {
                    // The source query filtered on TypeId, not ImgType, so rows carrying the fixed
                    // id string as ImgType can reach this point and are skipped here.
                    if (dt11.Rows[i]["ImgType"].ToString().Equals("279693052085638"))
                    {
                        continue;
                    }
                    else
                    {
                        // Every remaining staged row yields its own entry, so three images sharing
                        // one fdate produce three entries with identical image lists.
                        temp = new Belrator_UpimageModel();
                        temp.viewId = dt11.Rows[i]["viewId"].ToString();
                        // Joins the staged view name, the marker IVIEW and fdate; for example,
                        // "Front" and fdate "D1" give "FrontIVIEWD1".
                        temp.viewName = dt11.Rows[i]["viewName"].ToString() + "IVIEW" + dt11.Rows[i]["fdate"].ToString();
                        // Runs one query per kept staged row, gathering every staged image with
                        // the same fdate in ImgTime order regardless of view. This detail query
                        // does not skip the fixed ImgType.
                        string sqlImgType = "SELECT b.ImgIn,c.typename,b.ImgType as typeid,b.ImgTime,b.loginname," +
                            "b.remarks FROM Belrator_uploadbillorder b left join Belrator_sortedtype c on b.ImgType=c.typeid WHERE " +
                            "b.fdate='" + EscapeSqlValue(dt11.Rows[i]["fdate"].ToString()) + "'order by ImgTime";
                        DataTable dt12 = SQLDBManger.getDbHelper(DbName).Query(sqlImgType).Tables[0];
                        List<Belrator_UpimageDetaModel> Lupimage = new List<Belrator_UpimageDetaModel>();
                        Belrator_UpimageDetaModel Upimage = new Belrator_UpimageDetaModel();
                        if (dt12 != null && dt12.Rows.Count != 0)
                        {
                            for (int j = 0; j < dt12.Rows.Count; j++)
                            {
                                Upimage = new Belrator_UpimageDetaModel();
                                Upimage.ImgIn = dt12.Rows[j]["ImgIn"].ToString();
                                Upimage.typename = dt12.Rows[j]["typename"].ToString();
                                Upimage.loginname = dt12.Rows[j]["loginname"].ToString();
                                Upimage.times = dt12.Rows[j]["ImgTime"].ToString();
                                Upimage.address = dt12.Rows[j]["remarks"].ToString();
                                // billdate is set only inside this loop, so an entry whose detail
                                // query returns no rows keeps billdate at the model's default.
                                temp.billdate = dt11.Rows[i]["fdate"].ToString();
                                // publicId and pageType copy the caller's arguments unchanged onto
                                // every image.
                                Upimage.publicId = bTypeid;
                                Upimage.pageType = pagetype;
                                Lupimage.Add(Upimage);
                            }
                        }
                        temp.Lupimage = Lupimage;
                        list.Add(temp);
                    }
                }
            }
            sb = new StringBuilder();
            // Both Belrator_paixu and Belrator_uploadbillorder are cleared on exit, so the next
            // call reads only its own rows.
            sb.Append("delete from Belrator_paixu ;delete from Belrator_uploadbillorder");
            back = (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sb.ToString()) > 0) ? true : false;

            // The list is built in memory before the cleanup above, so the deletes do not change
            // what is returned.
            return list;
        }

        /// <summary>
        /// Follows the same sequence as GetDataByCusDetail, with eTypeid in place of bTypeid. The
        /// source query has no t6 join, and the ninth inserted value is loginname, so each staged
        /// row's view name column holds the login name.
        /// </summary>
        public override List<Belrator_UpimageModel> GetDataByEmpDetail(string eTypeid, string dateType, string pagetype, string DbName)
        {
            string datecond = "";
            if (string.Equals(dateType, "creatdate"))
            {
                datecond = "t1.creatdate";
            }
            else
            {
                datecond = "t1.createtime";
            }

            // Without the Belrator_uploadbill join on ViewId, these source rows carry no viewName
            // column, and the insert below cannot read one.
            string sql1 = @"  SELECT  t1.imgIn,t5.typename,t1.ImgType,t1.ImgTime,t1.loginname,t1.remarks,t1.ViewId,  " + datecond + @" fdate
                            FROM belrator_upimage t1 LEFT JOIN Belrator_uploadview t2  ON   t1.ViewId=t2.ViewId LEFT JOIN Belrator_uploadtype t3 
                                  ON   t2.outlinkId=t3.typeid LEFT JOIN Belrator_uploadbill t4 ON  t3.outlinkId=t4.billno
                          LEFT JOIN Belrator_sortedtype t5 ON t1.ImgType=t5.typeid
                              where t3.typeid='" + EscapeSqlValue(eTypeid) + @"' And  t1.TypeId='279693052085638' order by t3.sortcode ";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql1).Tables[0];
            bool back = false;
            StringBuilder builder = new StringBuilder();
            StringBuilder sb = new StringBuilder();
            string abc = "";
            string ab = "select Name from sysObjects where id = object_id('Belrator_paixu') and name = 'Col_length'";
            abc = SQLDBManger.getDbHelper(DbName).sqltoname(ab, 0);
            if (abc == "279693052085638")
            {
                sb = new StringBuilder();
                sb.Append("delete from Belrator_paixu");
                back = (SQLDBManger.getDbHelper(DbName).ExecuteSql(sb.ToString()) > 0) ? true : false;
            }

            //向P3同步表Belrator_paixu插入数据
            sb = new StringBuilder();
            sb.Append("delete from Belrator_paixu ;");
            sb.Append("INSERT INTO Belrator_paixu(viewId,viewName,billno,code,");
            sb.Append("maxclientId,maxClientName,maxorgId,maxorgName,maxUpTime,Col_length) ");
            sb.Append("select viewId,viewName,billno,code,maxclientId,maxClientName,");
            sb.Append("maxorgId,maxorgName,maxUpTime,sum(length) Col_length from(select t1.ViewId,t2.viewName,t2.billno,");
            sb.Append("t2.code,t2.maxclientId,t2.maxClientName,");
            sb.Append("t2.maxorgId,t2.maxorgName,t2.maxUpTime,t3.ImgType,t3.length ");
            sb.Append("from Belrator_uploadview t1 left join Belrator_uploadbill t2 on t1.ViewId=t2.billno ");
            sb.Append("left join belrator_upimage t3 on t1.ViewId=t3.viewId ");
            sb.Append("where ImgType!='279693052085638'");
            sb.Append("group by t1.ViewId,t2.viewName,t2.billno,");
            sb.Append("t2.code,t2.maxclientId,t2.maxClientName,");
            sb.Append("t2.maxorgId,t2.maxorgName,t2.maxUpTime,t3.ImgType,t3.length)  a ");
            sb.Append("group by viewId,viewName,billno,code,");
            sb.Append("maxclientId,maxClientName,maxorgId,maxorgName,maxUpTime ");

            int q = SQLDBManger.getDbHelper(DbName).ExecuteSql(sb.ToString());


            sb = new StringBuilder();
            if (dt.Rows.Count > 0)
            {
                // The VALUES list again depends on Belrator_uploadbillorder's column order;
                // loginname fills both the sixth and the ninth positions.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sb.Append("INSERT INTO Belrator_uploadbillorder VALUES ("
                               + "'" + EscapeSqlValue(dt.Rows[i]["imgIn"].ToString()) + "',"
                               + "'" + EscapeSqlValue(dt.Rows[i]["ViewId"].ToString()) + "',"
                               + "'" + EscapeSqlValue(dt.Rows[i]["fdate"].ToString()) + "',"
                               + "'" + EscapeSqlValue(dt.Rows[i]["ImgType"].ToString()) + "',"
                               + "'" + EscapeSqlValue(dt.Rows[i]["typename"].ToString()) + "',"
                               + "'" + EscapeSqlValue(dt.Rows[i]["loginname"].ToString()) + "',"
                               + "'" + EscapeSqlValue(dt.Rows[i]["ImgTime"].ToString()) + "',"
                               + "'" + EscapeSqlValue(dt.Rows[i]["remarks"].ToString()) + "',"
                               + "'" + EscapeSqlValue(dt.Rows[i]["loginname"].ToString()) + "',"
                               + "'" + EscapeSqlValue(eTypeid) + "','true')"
                               );
                }
                back = (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sb.ToString()) > 0) ? true : false;
            }

            sb = new StringBuilder();
            // Only staged rows whose viewId equals Belrator_subject's viewid remain for the
            // read-back; the same single-row rule on Belrator_subject applies as in the customer
            // path.
            sb.Append("delete FROM Belrator_uploadbillorder where viewId<>(select viewid from Belrator_subject)");
            back = (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sb.ToString()) > 0) ? true : false;

            sb = new StringBuilder();
            sb.Append("select * from Belrator_uploadbillorder order by fdate");
            DataTable dt11 = SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
            List<Belrator_UpimageModel> list = new List<Belrator_UpimageModel>();
            if (dt11 != null && dt11.Rows.Count != 0)
            {
                Belrator_UpimageModel temp = new Belrator_UpimageModel();
                for (int i = 0; i < dt11.Rows.Count; i++)
                {
                    // Rows whose ImgType is the fixed id string are skipped, as in the customer
                    // path, and produce no entry.
                    if (dt11.Rows[i]["ImgType"].ToString().Equals("279693052085638"))
                    {
                        continue;
                    }
                    else
                    {
                        temp = new Belrator_UpimageModel();
                        temp.viewId = dt11.Rows[i]["viewId"].ToString();
                        // Because the login name was staged as the view name, a loginname "u1"
                        // with fdate "D1" yields "u1IVIEWD1".
                        temp.viewName = dt11.Rows[i]["viewName"].ToString() + "IVIEW" + dt11.Rows[i]["fdate"].ToString();
                        string sqlImgType = "SELECT b.ImgIn,c.typename,b.ImgType as typeid,b.ImgTime,b.loginname," +
                            "b.remarks FROM Belrator_uploadbillorder b left join Belrator_sortedtype c on b.ImgType=c.typeid WHERE " +
                            "b.fdate='" + EscapeSqlValue(dt11.Rows[i]["fdate"].ToString()) + "'order by ImgTime";
                        // Matches all staged images with the same fdate, across views, in ImgTime
                        // order, one query per kept row.
                        DataTable dt12 = SQLDBManger.getDbHelper(DbName).Query(sqlImgType).Tables[0];
                        List<Belrator_UpimageDetaModel> Lupimage = new List<Belrator_UpimageDetaModel>();
                        Belrator_UpimageDetaModel Upimage = new Belrator_UpimageDetaModel();
                        if (dt12 != null && dt12.Rows.Count != 0)
                        {
                            for (int j = 0; j < dt12.Rows.Count; j++)
                            {
                                Upimage = new Belrator_UpimageDetaModel();
                                Upimage.ImgIn = dt12.Rows[j]["ImgIn"].ToString();
                                Upimage.typename = dt12.Rows[j]["typename"].ToString();
                                Upimage.loginname = dt12.Rows[j]["loginname"].ToString();
                                Upimage.times = dt12.Rows[j]["ImgTime"].ToString();
                                Upimage.address = dt12.Rows[j]["remarks"].ToString();
                                // As in the customer path, an entry whose fdate matches no detail
                                // rows keeps billdate at its default.
                                temp.billdate = dt11.Rows[i]["fdate"].ToString();
                                Upimage.publicId = eTypeid;
                                Upimage.pageType = pagetype;
                                Lupimage.Add(Upimage);
                            }
                        }
                        temp.Lupimage = Lupimage;
                        list.Add(temp);
                    }
                }
            }
            sb = new StringBuilder();
            sb.Append("delete from Belrator_paixu ;delete from Belrator_uploadbillorder");
            // As in the customer path, both the summary table and the staged order rows are
            // cleared, so the next call reads only its own rows.
            back = (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sb.ToString()) > 0) ? true : false;

            // The list is complete in memory before both staging tables are emptied, so the
            // cleanup leaves the result unchanged.
            return list;
        }
    }
}
