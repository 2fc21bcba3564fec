/*
 * Builds the image list for a client page and for an employee page in the database named by
 * DbName. Both methods run the same fixed sequence. First they read today's upload rows for the
 * given key. They then make sure the staging table Belrator_UpimageSourcedetail exists, refill it
 * from the Billclass 801 rows plus that first read, and delete the 801 rows. Finally they read the
 * pages=1 rows into models, each carrying a detail list looked up in the staging table, and
 * truncate Belrator_Upimage. The staging table and Belrator_Upimage are shared by every caller of
 * the same database, so the order of these steps matters.
 */
using Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Text;
using DBUtility.DBManager;
using Model;
namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// WEB版（AWS）版 
    /// </summary>
    public partial class WebEditionRepository : BaseWEBEditionName
    {
        #region 图片列表
        /// <summary>
        /// IE8公用相应客户的图片列表
        /// </summary>
        /// <param name="bTypeid">客户ID</param>
        /// <param name="dateType">当前地区时间</param>
        /// <param name="pagetype">页面类型</param>
        /// <returns>列表</returns>
        public override List<Belrator_UpimageModel> GetDataByCusDetail(string bTypeid, string dateType, string pagetype,string DbName)
        {
            // s becomes the date condition spliced into the WHERE clause; its trailing spaces keep
            // it apart from the "and" that follows it in the query text.
            string s = "";
            // For "19" the dates are compared as text. Style 120 formats a datetime as yyyy-mm-dd
            // hh:mi:ss, and varchar(10) keeps just the yyyy-mm-dd part. Any other value uses
            // DATEDIFF in days equal to 0. Both forms keep rows whose pickingtime falls on the
            // server's current calendar day.
            if (dateType == "19")
            {
                s = " convert(varchar(10),upimage.pickingtime,120)=convert(varchar(10),getdate(),120)  ";
            }
            else
            {
                s = " DATEDIFF(dd,upimage.pickingtime, getdate())=0  ";
            }
            // Reads today's uploads for this client (BillId) and joins the uploader's login name
            // from Belrator_UnitInfo. The LEFT JOIN keeps rows with no matching user, whose
            // LoginName then comes back as DBNull. Billclass 801 rows are left out here because
            // they are staged separately below.
            String sql = "SELECT uinfo.LoginName,uinfo.unitName,upimage.CDImage,upimage.ImgIn,upimage.note, " +
                        "upimage.pickingtime,upimage.address,upimage.flags,upimage.shootingid,upimage.pages,upimage.typename FROM dbo.Belrator_Upimage as upimage "
                       + "LEFT JOIN dbo.Belrator_UnitInfo uinfo ON upimage.loginid=uinfo.Id where " + s + "and upimage.BillId='" + EscapeSqlLiteral(bTypeid) + "' and upimage.Billclass !=801 ORDER BY pickingtime DESC";
            // Only the first result set of the query is used.
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            StringBuilder strSql = new StringBuilder();
            StringBuilder strSql1 = new StringBuilder();
     
            //判断附属表是否存在
            string isaffiliated = "";
            // Looks for a user table (type 'U') of that name in sysobjects; sqltoname returns
            // column 0 of the result, which is compared with the expected name.
            string sqlAff = "select name from sysobjects where type='U' and name='Belrator_UpimageSourcedetail' ";
            isaffiliated = SQLDBManger.getDbHelper(DbName).sqltoname(sqlAff, 0);
            // The table is created only when the lookup did not return its name, so repeated calls
            // do not try to create it twice.
            if (isaffiliated != "Belrator_UpimageSourcedetail")
            {
                strSql1 = new System.Text.StringBuilder();
                strSql1.Append("create table Belrator_UpimageSourcedetail(Id nvarchar(50) not null,message nvarchar(100) null,CDImage nvarchar(150) null,InSize nvarchar(50) null,typename nvarchar(10) null) ");
                bool istrue=SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql1.ToString()) > 0;

            }

            //先删除之前 试刷临时表中数据

            strSql = new System.Text.StringBuilder();
            // The truncate and the insert…select below are appended into one batch and sent by a
            // single ExecuteSql call, so the staging table is emptied of the previous run before
            // it is refilled.
            strSql.Append("truncate table Belrator_UpimageSourcedetail ");

            //插入 附属数据
            strSql.Append("insert into Belrator_UpimageSourcedetail(Id,message,CDImage,InSize,typename) ");
            // A null message is stored as an empty string through isnull.
            strSql.Append("select upimage.Id, isnull(upimage.message,'') as message,upimage.CDImage,uimagein.InSize,upimage.typename");
            // The inner join drops any 801 row that has no matching Belrator_UpimageIn entry, so
            // such rows are never staged.
            strSql.Append(" from Belrator_Upimage  upimage inner join Belrator_UpimageIn  uimagein on upimage.Belrator_UpimageID = uimagein.Id and upimage.Billclass=801");            

            // Runs the truncate-and-fill batch; this must happen before the 801 rows are deleted
            // further down, or there would be nothing to copy.
            int cou = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());//执行sql

            // A fresh builder collects one insert statement per row of dt, all sent together in
            // one ExcueNoQuery call.
            strSql = new System.Text.StringBuilder();
             // When dt is empty nothing is built, so no empty command is sent.
             if (dt.Rows.Count > 0)
              {
                //插入 附属数据
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    strSql.Append("insert into Belrator_UpimageSourcedetail(Id,message,CDImage,InSize,typename) ");
                    // Every value, including bTypeid, is passed through EscapeSqlLiteral before
                    // being placed between the quotes.
                    strSql.Append(" values ('" + EscapeSqlLiteral(dt.Rows[i]["ImgIn"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["shootingid"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["pickingtime"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["pages"].ToString())
                        + "','" + EscapeSqlLiteral(dt.Rows[i]["typename"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["LoginName"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["note"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["address"].ToString())
                        + "','" + EscapeSqlLiteral(dt.Rows[i]["CDImage"].ToString()) + "','" + EscapeSqlLiteral(bTypeid) + "')");
                }
                SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSql.ToString());
            }

            strSql = new System.Text.StringBuilder();
            // The 801 rows are removed only after they have been copied into the staging table.
            strSql.Append("delete from Belrator_Upimage where Billclass=801 ");//已经处理的试刷 清除掉
            bool isture = (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSql.ToString()) > 0);

            //查询详细
           
            strSql = new System.Text.StringBuilder();
            // Reads every pages=1 row in Belrator_Upimage without a client filter.
            strSql.Append("select * from Belrator_Upimage where pages=1");
            DataTable dtj = SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
            List<Belrator_UpimageModel> list = new List<Belrator_UpimageModel>();
            // A null table or zero rows leaves the list empty; the final truncate still runs.
            if (dtj != null && dtj.Rows.Count != 0)
            {
                // modelj is replaced with a new object on each accepted row, so every list entry
                // is a separate instance.
                Belrator_UpimageModel modelj = new Belrator_UpimageModel();
                for (int i = 0; i < dtj.Rows.Count; i++)
                {

                    // Only rows whose pages text is not "1" produce an entry.
                    if (dtj.Rows[i]["pages"].ToString() != "1")
                    {
                        modelj = new Belrator_UpimageModel();
                        modelj.viewId = dtj.Rows[i]["shootingid"].ToString();
                        // viewName joins CDImage and pickingtime with the fixed separator
                        // "autcyvevo". For example, "a.jpg" and "2024-01-01" become
                        // "a.jpgautcyvevo2024-01-01".
                        modelj.viewName = dtj.Rows[i]["CDImage"].ToString() + "autcyvevo" + dtj.Rows[i]["pickingtime"].ToString();
                       
                        // Looks up detail rows whose typename text equals this row's pickingtime
                        // text, newest shootingid first. This is one query per accepted row.
                        string strF = "select * from Belrator_UpimageSourcedetail where typename='" + EscapeSqlLiteral(dtj.Rows[i]["pickingtime"].ToString()) + "' ORDER BY shootingid DESC";
                        DataTable dtf = SQLDBManger.getDbHelper(DbName).Query(strF).Tables[0];
                        List<Belrator_UpimageDetaModel> listf = new List<Belrator_UpimageDetaModel>();
                        Belrator_UpimageDetaModel modelF = new Belrator_UpimageDetaModel();
                        if (dtf != null && dtf.Rows.Count != 0)
                        {
                            for (int j = 0; j < dtf.Rows.Count; j++)
                            {
                                // A new detail model is made for each staging row so the list
                                // entries do not share one object.
                                modelF = new Belrator_UpimageDetaModel();
                                modelF.ImgIn = dtf.Rows[j]["ImgIn"].ToString();
                                modelF.typename = dtf.Rows[j]["typename"].ToString();
                                modelF.loginname = dtf.Rows[j]["LoginName"].ToString();
                                modelF.times = dtf.Rows[j]["note"].ToString();
                                modelF.address = dtf.Rows[j]["address"].ToString();
                                // billdate is set only inside this loop, so it stays unset when
                                // the row has no detail rows.
                                modelj.billdate = dtj.Rows[i]["pickingtime"].ToString();
                                modelF.publicId = bTypeid;
                                modelF.pageType = pagetype;
                                listf.Add(modelF);
                            }
                        }
                        // Lupimage is always assigned; it is an empty list when no detail rows
                        // matched.
                        modelj.Lupimage = listf;
                        list.Add(modelj);
                    }
                }               

            }
                      
            strSql = new System.Text.StringBuilder();
            // This empties Belrator_Upimage for every client, not only bTypeid. It has to stay
            // after the read into dtj, or the list would come back empty.
            strSql.Append("truncate table Belrator_Upimage ");//清除掉
            bool istrues = (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSql.ToString()) > 0);

            

            // The list is built in memory before the truncate, so it is returned even though the
            // source rows are gone.
            return list;
        }
        /// <summary>
        /// IE公用相应员工拷贝的图片列表
        /// </summary>
        /// <param name="eTypeid">员工ID</param>
        /// <param name="dateType">当前地区时间</param>
        /// <param name="pagetype">页面类型</param>
        /// <returns>列表</returns>
        public override List<Belrator_UpimageModel> GetDataByEmpDetail(string eTypeid, string dateType, string pagetype, string DbName)
        {

            // The same day filter as the client variant, chosen by dateType.
            string s = "";
            if (dateType == "19")
            {
                s = " convert(varchar(10),upimage.pickingtime,120)=convert(varchar(10),getdate(),120)  ";
            }
            else
            {
                s = " DATEDIFF(dd,upimage.pickingtime, getdate())=0  ";
            }
            // Filters by uploader (loginid) instead of BillId and keeps only pages=1 rows. Unlike
            // the client query, it does not exclude Billclass 801.
            String sql = "SELECT uinfo.LoginName,uinfo.unitName,upimage.CDImage,upimage.ImgIn,upimage.note, "
                        +
                        "upimage.pickingtime,upimage.address,upimage.flags,upimage.shootingid,upimage.pages,upimage.typename FROM dbo.Belrator_Upimage as upimage "
                       + "LEFT JOIN dbo.Belrator_UnitInfo uinfo ON upimage.loginid=uinfo.Id where " + s + "and upimage.loginid='" + EscapeSqlLiteral(eTypeid) + "' "
                       + "and upimage.pages=1  ORDER BY pickingtime DESC";
            // First result set of today's rows for this employee.
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            StringBuilder strSql = new StringBuilder();
            StringBuilder strSql1 = new StringBuilder();
     
            //判断附属表是否存在
            string isaffiliated = "";
            string sqlAff = "select name from sysobjects where type='U' and name='Belrator_UpimageSourcedetail' ";
            // Same existence check as the client variant; the create runs only when the table name
            // is not returned.
            isaffiliated = SQLDBManger.getDbHelper(DbName).sqltoname(sqlAff, 0);
            if (isaffiliated != "Belrator_UpimageSourcedetail")
            {
                strSql1 = new System.Text.StringBuilder();
                strSql1.Append("create table Belrator_UpimageSourcedetail(Id nvarchar(50) not null,message nvarchar(100) null,CDImage nvarchar(150) null,InSize nvarchar(50) null,typename nvarchar(10) null) ");
                bool istrue = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql1.ToString()) > 0;

            }

            //先删除之前 试刷临时表中数据

            strSql = new System.Text.StringBuilder();
            // The truncate and the refill from the 801 rows joined to Belrator_UpimageIn go out as
            // one batch.
            strSql.Append("truncate table Belrator_UpimageSourcedetail ");

            //插入 附属数据
            strSql.Append("insert into Belrator_UpimageSourcedetail(Id,message,CDImage,InSize,typename) ");
            strSql.Append("select upimage.Id, isnull(upimage.message,'') as message,upimage.CDImage,uimagein.InSize,upimage.typename");
            strSql.Append(" from Belrator_Upimage  upimage inner join Belrator_UpimageIn  uimagein on upimage.Belrator_UpimageID = uimagein.Id and upimage.Billclass=801");            

            // Runs before the 801 delete so those rows can still be copied.
            int cou = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());//执行sql

            strSql = new System.Text.StringBuilder();
             // One insert per dt row, batched and skipped entirely when dt is empty.
             if (dt.Rows.Count > 0)
              {
                //插入 附属数据
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    strSql.Append("insert into Belrator_UpimageSourcedetail(Id,message,CDImage,InSize,typename) ");
                    // Values are escaped with EscapeSqlLiteral. The ninth value is taken from
                    // LoginName, whereas the client variant uses CDImage there.
                    strSql.Append(" values ('" + EscapeSqlLiteral(dt.Rows[i]["ImgIn"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["shootingid"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["pickingtime"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["pages"].ToString())
                        + "','" + EscapeSqlLiteral(dt.Rows[i]["typename"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["LoginName"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["note"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["address"].ToString())
                        + "','" + EscapeSqlLiteral(dt.Rows[i]["LoginName"].ToString()) + "','" + EscapeSqlLiteral(eTypeid) + "')");
                }
                SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSql.ToString());
            }

            strSql = new System.Text.StringBuilder();
            // The 801 rows are cleared once they have been staged.
            strSql.Append("delete from Belrator_Upimage where Billclass=801 ");//已经处理的试刷 清除掉
            bool isture = (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSql.ToString()) > 0);

            //查询详细

            strSql = new System.Text.StringBuilder();
            // Reads all pages=1 rows regardless of eTypeid.
            strSql.Append("select * from Belrator_Upimage where pages=1");
            DataTable dtj = SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
            List<Belrator_UpimageModel> list = new List<Belrator_UpimageModel>();
            // With no rows the method returns an empty list.
            if (dtj != null && dtj.Rows.Count != 0)
            {
                Belrator_UpimageModel modelj = new Belrator_UpimageModel();
                for (int i = 0; i < dtj.Rows.Count; i++)
                {

                    // Entries are made only for rows whose pages text is not "1", as in the client
                    // variant.
                    if (dtj.Rows[i]["pages"].ToString() != "1")
                    {
                        modelj = new Belrator_UpimageModel();
                        modelj.viewId = dtj.Rows[i]["shootingid"].ToString();
                        // The same "autcyvevo" separator is used as in the client variant, so
                        // both pages build viewName in one format.
                        modelj.viewName = dtj.Rows[i]["CDImage"].ToString() + "autcyvevo" + dtj.Rows[i]["pickingtime"].ToString();

                        // Detail rows are matched by typename equal to the row's pickingtime text,
                        // one query per row.
                        string strF = "select * from Belrator_UpimageSourcedetail where typename='" + EscapeSqlLiteral(dtj.Rows[i]["pickingtime"].ToString()) + "' ORDER BY shootingid DESC";
                        DataTable dtf = SQLDBManger.getDbHelper(DbName).Query(strF).Tables[0];
                        List<Belrator_UpimageDetaModel> listf = new List<Belrator_UpimageDetaModel>();
                        Belrator_UpimageDetaModel modelF = new Belrator_UpimageDetaModel();
                        if (dtf != null && dtf.Rows.Count != 0)
                        {
                            for (int j = 0; j < dtf.Rows.Count; j++)
                            {
                                modelF = new Belrator_UpimageDetaModel();
                                modelF.ImgIn = dtf.Rows[j]["ImgIn"].ToString();
                                modelF.typename = dtf.Rows[j]["typename"].ToString();
                                modelF.loginname = dtf.Rows[j]["LoginName"].ToString();
                                modelF.times = dtf.Rows[j]["note"].ToString();
                                modelF.address = dtf.Rows[j]["address"].ToString();
                                // billdate is set only when at least one detail row exists.
                                modelj.billdate = dtj.Rows[i]["pickingtime"].ToString();
                                modelF.publicId = eTypeid;
                                modelF.pageType = pagetype;
                                listf.Add(modelF);
                            }
                        }
                        // An empty detail list is still attached when nothing matched.
                        modelj.Lupimage = listf;
                        list.Add(modelj);
                    }
                }


            }

            strSql = new System.Text.StringBuilder();
            // This clears the whole Belrator_Upimage table for all users. It must stay after dtj
            // has been read.
            strSql.Append("truncate table Belrator_Upimage ");//清除掉
            bool istrues = (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSql.ToString()) > 0);

            // The result was built in memory before Belrator_Upimage was cleared.
            return list;
        }


        #endregion

    }
}
