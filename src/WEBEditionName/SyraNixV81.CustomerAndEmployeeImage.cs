/*
 * Two overrides of SyraNixV81 run the same chain of SQL Server statements against the database
 * that SQLDBManger.getDbHelper(DbName) picks, and both return a list of Belrator_UpimageModel.
 * Each one reads the orders for one BusinessType_Id and fills in any of the last 30 or so days
 * missing from Sys_Workday. It then copies each order row into Sys_WorkNotice and marks error-free
 * notices as processed. Next it reads every notice whose CreateType is still null and attaches the
 * matching Sys_Work rows to it. Last, it sets CreateType to 1 on those notices, so the order of
 * these steps decides which notices a call returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility;
using Model;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 订货通（商家2.0）
    /// </summary>
    public partial class SyraNixV81 : BaseWEBEditionName
    {
        /// <summary>
        ///  客户详情订单
        /// </summary>
        /// <param name="bTypeid"></param>
        /// <param name="dateType"></param>
        /// <param name="pagetype">0客户详情 1员工详情</param>
        /// <returns></returns>
        public override List<Model.Belrator_UpimageModel> GetDataByCusDetail(string bTypeid, string dateType, string pagetype, string DbName)
        {
            // Only the exact value "d" cuts create_time down to its day; any other value, null
            // included, casts to datetime, so create_date keeps the full timestamp.
            string dateFormat = "date";
            if (dateType == "d")
            {
                dateFormat = "date";
            }
            else
            {
                dateFormat = "datetime";
            }
            // bTypeid goes through SqlEscape and single quotes. Orders that share BusinessType_Id,
            // create_time and Telephone collapse into one row. The left join keeps orders that
            // have no User_BusinessInfo row, and their name, address and coordinate columns then
            // read as empty strings through ToString.
            string sql = "select a.create_date, a.BusinessType_Id, BusinessName, BusinessLogo, RealName, DwellAddress, Longitude, Latitude, create_time, Telephone, Gps_time from (select cast(create_time as " + dateFormat + ") as create_date, BusinessType_Id, create_time from User_OrderMain where BusinessType_Id = '" + SqlEscape(bTypeid) + "' GROUP BY BusinessType_Id, create_time, Telephone) as a left join User_BusinessInfo as b on a.BusinessType_Id = b.BusinessType_Id";
            // Only the first result set is used; a query with no matches gives an empty table, not
            // null.
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];

            StringBuilder strSql = new StringBuilder();
            StringBuilder strSqlToName = new StringBuilder();
            string ToastUserIDs = "";
            // SysColumns lists the columns of Sys_Workday. Only when sqltoname returns the text
            // "0" for this lookup are all notices with a null CreateType set to 1 before anything
            // else runs.
            string haveFieldSql = "select * from SysColumns where id=object_id('Sys_Workday') and name='IsUnOrder'";
            ToastUserIDs = SQLDBManger.getDbHelper(DbName).sqltoname(haveFieldSql, 0);
            if (ToastUserIDs == "0")
            {
                strSqlToName = new StringBuilder();
                strSqlToName.Append(" Update Sys_WorkNotice set CreateType=1 WHERE CreateType IS NULL ;");
                bool _isSql = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSqlToName.ToString()) > 0;
            }


            strSqlToName = new StringBuilder();


            // One INSERT…SELECT writes today's row and the past-day rows together, each flagged
            // IsUnOrder = 1.
            strSqlToName.Append(" insert into Sys_Workday ");
            strSqlToName.Append("  SELECT CAST(GETDATE() as date) as Date,");
            // Style 120 formats as yyyy-mm-dd hh:mi:ss, so varchar(7) keeps the yyyy-mm prefix,
            // while Day gives the day of the month.
            strSqlToName.Append("CONVERT(varchar(7),GETDATE(),120) as Month, Day(GETDATE()) as Day ,1  as IsUnOrder ");
            // The NOT EXISTS test adds today only when Sys_Workday lacks it, so calling again on
            // the same day adds nothing.
            strSqlToName.Append("where not EXISTS(SELECT Date from Sys_Workday where Date = CAST(GETDATE()as date)) ");
            strSqlToName.Append("UNION all   ");
            strSqlToName.Append("select CAST(DATEADD(day,-number,getdate()) as date) as Date,");
            strSqlToName.Append("CONVERT(varchar(7),DATEADD(day,-number,getdate()),120)as Month,");
            strSqlToName.Append("Day(DATEADD(day,-number,getdate())) as Day,1 as IsUnOrder ");
            // Rows of type 'p' in master..spt_values give a run of whole numbers, and each one is
            // used as a day offset back from now.
            strSqlToName.Append("from master..spt_values ");
            strSqlToName.Append("where type='p' and number>0 ");
            // Keeps offsets whose date is after now minus 30 days; with number 0 left to the first
            // branch, that means numbers 1 through 29. Number 30 lands exactly on the bound and is dropped, so at most 30 past days are
            // considered.
            strSqlToName.Append("and DATEADD(day,-number,getdate())<=getdate() and DATEADD(day,-number,getdate())>getdate()-30 ");
            // Days already in Sys_Workday are skipped, so only gaps in the window are filled.
            strSqlToName.Append(" and not EXISTS(SELECT Date from Sys_Workday where Date =CAST(DATEADD(day,-number,getdate()) as date) ) ");
            // The affected-row count is kept but never read.
            int _ii = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSqlToName.ToString());



            strSqlToName = new StringBuilder();


            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    // Each order row adds its own INSERT to one batch. create_date fills both
                    // WorkDate and CreateDate, BusinessType_Id goes into CustId, and bTypeid goes
                    // into InputUser. All values, coordinates included, go in as quoted text
                    // literals.
                    strSqlToName.Append(" insert into Sys_WorkNotice(WorkDate,CreateDate,CustId,RealName,Address,Longitude,Latitude,CreateTime,Telephone,InputUser) ");
                    strSqlToName.Append("values('" + SqlEscape(dt.Rows[i]["create_date"].ToString()) + "','" + SqlEscape(dt.Rows[i]["create_date"].ToString()) + "','"
                        + SqlEscape(dt.Rows[i]["BusinessType_Id"].ToString()) + "','" + SqlEscape(dt.Rows[i]["RealName"].ToString()) + "','"
                        + SqlEscape(dt.Rows[i]["DwellAddress"].ToString()) + "','" + SqlEscape(dt.Rows[i]["Longitude"].ToString()) + "','"
                        + SqlEscape(dt.Rows[i]["Latitude"].ToString()) + "','" + SqlEscape(dt.Rows[i]["create_time"].ToString()) + "','"
                        + SqlEscape(dt.Rows[i]["Telephone"].ToString()) + "','" + SqlEscape(bTypeid) + "');");
                }
                // The whole batch runs in one call, and only when orders were found, so an empty
                // command is never sent.
                bool _is = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSqlToName.ToString()) > 0;
            }

            strSqlToName = new StringBuilder();



            /*更新操作*/
            strSqlToName.Append("update Sys_WorkNotice set  IsSysDeal=1 where IsSysDeal=0 and isnull(Error,'')='' ;");
            // isnull turns a null Error into '', so notices with no error and with an empty error
            // are both set to IsSysDeal = 1.
            bool _isup = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSqlToName.ToString()) > 0;


            strSqlToName = new StringBuilder();



            // Only notices that no earlier call has marked are read, oldest CreateTime first, and
            // the returned list keeps that order.
            strSqlToName.Append("SELECT * FROM Sys_WorkNotice WHERE CreateType is null ORDER BY CreateTime ASC");
            DataTable dt1 = SQLDBManger.getDbHelper(DbName).Query(strSqlToName.ToString()).Tables[0];

            List<Model.Belrator_UpimageModel> listUpimage = new List<Model.Belrator_UpimageModel>();
            if (dt1 != null && dt1.Rows.Count > 0)
            {
                Model.Belrator_UpimageModel mod = new Belrator_UpimageModel();
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    // Every row here has a null CreateType. DBNull's ToString gives "", which
                    // never equals "0", so each row passes this test.
                    if (dt1.Rows[i]["CreateType"].ToString() != "0")
                    {
                        mod = new Belrator_UpimageModel();
                        mod.viewId = dt1.Rows[i]["WorkId"].ToString();
                        // For example, RealName "A" and CreateTime "T" give the label "A 下单客户：T".
                        mod.viewName = dt1.Rows[i]["RealName"].ToString() + " 下单客户：" + dt1.Rows[i]["CreateTime"].ToString();

                        // Sys_Work rows are matched where WorkDate equals the notice's CreateTime
                        // as text. Rows with WorkType 7 are left out.
                        string sqlDetail = "select * from Sys_Work WHERE WorkDate ='";
                        sqlDetail += SqlEscape(dt1.Rows[i]["CreateTime"].ToString()) + "' AND WorkType!=7";
                        DataTable data = SQLDBManger.getDbHelper(DbName).Query(sqlDetail).Tables[0];
                        List<Model.Belrator_UpimageDetaModel> listDetail = new List<Belrator_UpimageDetaModel>();
                        if (data != null && data.Rows.Count > 0)
                        {
                            Model.Belrator_UpimageDetaModel mod1 = new Belrator_UpimageDetaModel();
                            for (int j = 0; j < data.Rows.Count; j++)
                            {
                                mod1 = new Belrator_UpimageDetaModel();

                                mod1.ImgIn = data.Rows[j]["WorkId"].ToString();
                                mod1.typename = data.Rows[j]["WorkTypeName"].ToString();
                                mod1.loginname = data.Rows[j]["EmpName"].ToString();
                                mod1.times = data.Rows[j]["WorkDate"].ToString();
                                mod1.address = data.Rows[j]["Address"].ToString();

                                // billdate is set only inside this loop, so a notice with no
                                // matching work rows keeps the model's default billdate.
                                mod.billdate = dt1.Rows[i]["CreateTime"].ToString();
                                // Each detail carries the caller's id and page type, so whoever
                                // uses it can tell which detail page it came from.
                                mod1.publicId = bTypeid;
                                mod1.pageType = pagetype;

                                listDetail.Add(mod1);
                            }
                        }
                        // Lupimage is always assigned, and it is an empty list when nothing
                        // matched.
                        mod.Lupimage = listDetail;
                        listUpimage.Add(mod);
                    }
                }
            }

            strSqlToName = new StringBuilder();


            // This update must come after the read. It marks the notices just returned, so the
            // next call's CreateType is null query leaves them out.
            strSqlToName.Append(" Update Sys_WorkNotice set CreateType=1 WHERE CreateType IS NULL ;");
            bool _j = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSqlToName.ToString()) > 0;

            // The list is empty when no notice with a null CreateType existed.
            return listUpimage;


        }

        /// <summary>
        /// 员工详情工作记录
        /// </summary>
        /// <param name="eTypeid"></param>
        /// <param name="dateType"></param>
        /// <param name="pagetype"></param>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override List<Model.Belrator_UpimageModel> GetDataByEmpDetail(string eTypeid, string dateType, string pagetype, string DbName)
        {
            // The steps match the customer method, but eTypeid takes the place of bTypeid
            // throughout.
            string dateFormat = "date";
            if (dateType == "d")
            {
                dateFormat = "date";
            }
            else
            {
                dateFormat = "datetime";
            }
            // eTypeid is matched against User_OrderMain.BusinessType_Id, the same column the
            // customer method filters on, and the same grouping and left join apply.
            string sql = "select a.create_date, a.BusinessType_Id, BusinessName, BusinessLogo, RealName, DwellAddress, Longitude, Latitude, create_time, Telephone, Gps_time from (select cast(create_time as " + dateFormat + ") as create_date, BusinessType_Id, create_time from User_OrderMain where BusinessType_Id = '" + SqlEscape(eTypeid) + "' GROUP BY BusinessType_Id, create_time, Telephone) as a left join User_BusinessInfo as b on a.BusinessType_Id = b.BusinessType_Id";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];

            StringBuilder strSql = new StringBuilder();
            StringBuilder strSqlToName = new StringBuilder();
            string ToastUserIDs = "";
            string haveFieldSql = "select * from SysColumns where id=object_id('Sys_Workday') and name='IsUnOrder'";
            // The check on the IsUnOrder column and the early CreateType update work as they do in
            // the customer method.
            ToastUserIDs = SQLDBManger.getDbHelper(DbName).sqltoname(haveFieldSql, 0);
            if (ToastUserIDs == "0")
            {
                strSqlToName = new StringBuilder();
                strSqlToName.Append(" Update Sys_WorkNotice set CreateType=1 WHERE CreateType IS NULL ;");
                bool _isSql = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSqlToName.ToString()) > 0;
            }


            strSqlToName = new StringBuilder();


            // This fills Sys_Workday for today and the prior days, skipping dates it already
            // holds, just like the customer method's statement.
            strSqlToName.Append(" insert into Sys_Workday ");
            strSqlToName.Append("  SELECT CAST(GETDATE() as date) as Date,");
            strSqlToName.Append("CONVERT(varchar(7),GETDATE(),120) as Month, Day(GETDATE()) as Day ,1  as IsUnOrder ");
            strSqlToName.Append("where not EXISTS(SELECT Date from Sys_Workday where Date = CAST(GETDATE()as date)) ");
            strSqlToName.Append("UNION all   ");
            strSqlToName.Append("select CAST(DATEADD(day,-number,getdate()) as date) as Date,");
            strSqlToName.Append("CONVERT(varchar(7),DATEADD(day,-number,getdate()),120)as Month,");
            strSqlToName.Append("Day(DATEADD(day,-number,getdate())) as Day,1 as IsUnOrder ");
            strSqlToName.Append("from master..spt_values ");
            strSqlToName.Append("where type='p' and number>0 ");
            strSqlToName.Append("and DATEADD(day,-number,getdate())<=getdate() and DATEADD(day,-number,getdate())>getdate()-30 ");
            strSqlToName.Append(" and not EXISTS(SELECT Date from Sys_Workday where Date =CAST(DATEADD(day,-number,getdate()) as date) ) ");
            int _ii = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSqlToName.ToString());



            strSqlToName = new StringBuilder();


            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    // eTypeid is written into InputUser, and the other columns come from the order
                    // row as in the customer method.
                    strSqlToName.Append(" insert into Sys_WorkNotice(WorkDate,CreateDate,CustId,RealName,Address,Longitude,Latitude,CreateTime,Telephone,InputUser) ");
                    strSqlToName.Append("values('" + SqlEscape(dt.Rows[i]["create_date"].ToString()) + "','" + SqlEscape(dt.Rows[i]["create_date"].ToString()) + "','"
                        + SqlEscape(dt.Rows[i]["BusinessType_Id"].ToString()) + "','" + SqlEscape(dt.Rows[i]["RealName"].ToString()) + "','"
                        + SqlEscape(dt.Rows[i]["DwellAddress"].ToString()) + "','" + SqlEscape(dt.Rows[i]["Longitude"].ToString()) + "','"
                        + SqlEscape(dt.Rows[i]["Latitude"].ToString()) + "','" + SqlEscape(dt.Rows[i]["create_time"].ToString()) + "','"
                        + SqlEscape(dt.Rows[i]["Telephone"].ToString()) + "','" + SqlEscape(eTypeid) + "');");
                }
                // This runs only when orders were found, as one batched statement.
                bool _is = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSqlToName.ToString()) > 0;
            }

            strSqlToName = new StringBuilder();



            /*更新操作*/
            strSqlToName.Append("update Sys_WorkNotice set  IsSysDeal=1 where IsSysDeal=0 and isnull(Error,'')='' ");
            // This statement has no trailing semicolon, but since it runs alone it acts like the
            // customer method's update.
            bool _isup = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSqlToName.ToString()) > 0;


            strSqlToName = new StringBuilder();



            // Only notices with a null CreateType are read, oldest first.
            strSqlToName.Append("SELECT * FROM Sys_WorkNotice WHERE CreateType is null ORDER BY CreateTime ASC");
            DataTable dt1 = SQLDBManger.getDbHelper(DbName).Query(strSqlToName.ToString()).Tables[0];

            List<Model.Belrator_UpimageModel> listUpimage = new List<Model.Belrator_UpimageModel>();
            if (dt1 != null && dt1.Rows.Count > 0)
            {
                Model.Belrator_UpimageModel mod = new Belrator_UpimageModel();
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    // A null CreateType reads as "", so this test lets every selected row through.
                    if (dt1.Rows[i]["CreateType"].ToString() != "0")
                    {
                        mod = new Belrator_UpimageModel();
                        mod.viewId = dt1.Rows[i]["WorkId"].ToString();
                        mod.viewName = dt1.Rows[i]["RealName"].ToString() + " 下单客户：" + dt1.Rows[i]["CreateTime"].ToString();

                        string sqlDetail = "select * from Sys_Work WHERE WorkDate ='";
                        // The detail lookup is the same as in the customer method, matching
                        // WorkDate to CreateTime and leaving out WorkType 7.
                        sqlDetail += SqlEscape(dt1.Rows[i]["CreateTime"].ToString()) + "' AND WorkType!=7";
                        DataTable data = SQLDBManger.getDbHelper(DbName).Query(sqlDetail).Tables[0];
                        List<Model.Belrator_UpimageDetaModel> listDetail = new List<Belrator_UpimageDetaModel>();
                        if (data != null && data.Rows.Count > 0)
                        {
                            Model.Belrator_UpimageDetaModel mod1 = new Belrator_UpimageDetaModel();
                            for (int j = 0; j < data.Rows.Count; j++)
                            {
                                mod1 = new Belrator_UpimageDetaModel();

                                mod1.ImgIn = data.Rows[j]["WorkId"].ToString();
                                mod1.typename = data.Rows[j]["WorkTypeName"].ToString();
                                mod1.loginname = data.Rows[j]["EmpName"].ToString();
                                mod1.times = data.Rows[j]["WorkDate"].ToString();
                                mod1.address = data.Rows[j]["Address"].ToString();

                                // billdate is set only when at least one work row exists for this
                                // notice.
                                mod.billdate = dt1.Rows[i]["CreateTime"].ToString();
                                mod1.publicId = eTypeid;
                                mod1.pageType = pagetype;

                                listDetail.Add(mod1);
                            }
                        }
                        // An empty detail list is still attached, so Lupimage is never left
                        // unassigned.
                        mod.Lupimage = listDetail;
                        listUpimage.Add(mod);
                    }
                }
            }

            strSqlToName = new StringBuilder();


            // Marking CreateType = 1 after the read keeps these notices out of later calls of
            // either method, since both read the same table.
            strSqlToName.Append(" Update Sys_WorkNotice set CreateType=1 WHERE CreateType IS NULL ;");
            bool _j = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSqlToName.ToString()) > 0;

            // Each element stands for one notice with its matching Sys_Work rows, in CreateTime
            // order.
            return listUpimage;


        }
    }
}
