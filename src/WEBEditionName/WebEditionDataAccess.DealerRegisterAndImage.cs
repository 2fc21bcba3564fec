/*
 * Data access for dealer registration records and uploaded-image listings, built on a partial
 * class that overrides members of BaseWEBEditionName. Each working method builds SQL text by
 * concatenation, passes caller values through SqlText, and runs it on the helper returned by
 * SQLDBManger.getDbHelper(DbName). Dealer methods narrow updates and deletes with a dbname filter
 * taken from VirualName. GetDataByEmpDetail copies view rows into a fixed-name scratch table,
 * normalises them, groups them by bill date, reads back the details for each date and finally
 * drops the table. Several overrides return an empty table or list without touching the database.
 */
using Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess : BaseWEBEditionName
    {
        #region 客戶端基础方法

        #region //步骤1、删除远程库中该登录用户信息
        /// <summary>
        /// Removes every Belrator_Dealers_registerUser row whose DBNAME equals VirualName; the
        /// result is true only when at least one row was deleted.
        /// </summary>
        public override bool DelDealersRegisterUser(string VirualName, string DbName)
        {
            // A null or empty VirualName becomes DBNAME='', which in SQL matches empty strings but
            // not NULL values, so the delete never runs without a filter.
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = "DBNAME='" + SqlText(VirualName) + "'";
            }
            else
            {
                VirualName = "DBNAME=''";
            }

            bool issuc = false;

            string sql = "delete from " + "Belrator_" + "Dealers_registerUser where " + VirualName + " ";
            issuc = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql) > 0;

            return issuc;
        }

        #endregion

        #region//步骤2、远程库中获取当前用户在库中的注册信息
        /// <summary>
        /// Returns a new, column-less DataTable without querying, so callers always receive zero
        /// rows whatever arguments they pass.
        /// </summary>
        public override DataTable GetUserRegisterInfo(string imie, string name, string type, string tel, string order, string virualname, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }
        #endregion

        #region//步骤3、初始化更新 Dealers****
        /// <summary>
        /// Sets UPIMES on the single registration row with ID equal to Guid inside the given
        /// dbname, and reports whether any row changed.
        /// </summary>
        public override bool UpdateDealersUserUpID(string Guid, string upid, string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = " and dbname='" + SqlText(VirualName) + "'";
            }
            else
            {
                VirualName = " and dbname=''";
            }

            // The six pieces join in order, e.g. upid "5", Guid "abc", VirualName "x" give "
            // update Belrator_Dealers_registerUser set UPIMES='5' WHERE ID='abc' and dbname='x'".
            string[] up = new string[] { "", "", "", "", "", "" };

            up[0] = " update " + "Belrator_" + "Dealers_registerUser set UPIMES='";
            up[1] = SqlText(upid);
            up[2] = "' WHERE ID='";
            up[3] = SqlText(Guid);
            up[4] = "'";
            up[5] = VirualName;
            string strSql = string.Concat(up);


            int flag = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql);
            return flag > 0 ? true : false;
        }
        #endregion

        #region//后续：更新一个客户Dealers
        /// <summary>
        /// Increments the numeric UPIMES counter on Belrator_Dealers, not the registration table,
        /// for rows whose LOGIN_NAME equals imie in the given dbname; for example, 3 becomes 4.
        /// </summary>
        public override bool UpdateDealersOne(string imie, string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = " and dbname='" + SqlText(VirualName) + "'";
            }
            else
            {
                VirualName = " and dbname=''";
            }

            string strSql = " update " + "Belrator_" + "Dealers set UPIMES=UPIMES+1 WHERE LOGIN_NAME='" + SqlText(imie) + "'" + VirualName;
            int flag = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql);
            return flag > 0 ? true : false;
        }
        #endregion

        #region//前方法二：离职、恢复离职 类型{0:正常：1：离职}
        /// <summary>
        /// 离职或者恢复
        /// </summary>
        public override bool DealersLeavingorRestore(string Guid, string deleted, string VirualName, string DbName)
        {
            // Same dbname rule as the other dealer methods: an empty or null name restricts the
            // update to rows with dbname equal to the empty string.
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = " and dbname='" + SqlText(VirualName) + "'";
            }
            else
            {
                VirualName = " and dbname=''";
            }

            string[] up = new string[] { "", "", "", "", "", "" };

            // The deleted value is written as quoted text without any range check, so a value
            // outside 0 and 1 is stored as given.
            up[0] = " update " + "Belrator_" + "Dealers_registerUser set DELETED='";
            up[1] = SqlText(deleted);
            up[2] = "' WHERE ID='";
            up[3] = SqlText(Guid);
            up[4] = "'";
            up[5] = VirualName;
            string strSql = string.Concat(up);

            int flag = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql);
            return flag > 0 ? true : false;
        }
        #endregion

        #endregion

        #region//产品图片基础方法

        #region//1按客户存储的图片
        /// <summary>
        /// Like the other image lookups below, this returns an empty result without querying
        /// DbName.
        /// </summary>
        public override DataTable GetDataByCus(string contion, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }
        #endregion

        #region//2按人存储的图片
        public override DataTable GetDataByEmp(string contion, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }
        #endregion

        #region//3获取图片类型
        public override DataTable GetDataByImgType(string contion, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }
        #endregion


        #region//4按表记获取单据类型
        public override DataTable GetDataByDate(string contion, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }
        #endregion

        #region//5获取图片类型
        public override DataTable GetImgType(string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }
        #endregion

        #region//6按客户存储的图片的具体信息
        public override List<Model.Belrator_UpimageModel> GetDataByCusDetail(string bTypeid, string dateType, string pagetype, string DbName)
        {
            List<Belrator_UpimageModel> info = new List<Belrator_UpimageModel>();
            return info;
        }
        #endregion

        #region//7获取按人存储的图片的具体信息
        /// <summary>
        /// Builds the per-date image groups for one eTypeid. Each group is a Belrator_UpimageModel
        /// whose Lupimage holds one Belrator_UpimageDetaModel per scratch-table row sharing that
        /// bill date.
        /// </summary>
        public override List<Model.Belrator_UpimageModel> GetDataByEmpDetail(string eTypeid, string dateType, string pagetype, string DbName)
        {
            string DateNow = "";

            // With dateType "0", CONVERT style 120 turns today into 'yyyy-mm-dd', so the string
            // comparison keeps bill dates from today onward. Any other value, null included,
            // applies no date filter.
            if (dateType == "0")
            {
                DateNow = " BILLDATEID >= CONVERT( VARCHAR(10), getdate(), 120 )";
            }
            else
            {
                DateNow = "1=1";
            }
            string sql = @"select * from view_imageEmpBill where " + DateNow + " and DATATYPE='" + SqlText(eTypeid) + "'";
            DataTable dtAll = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];

            StringBuilder strSql = new StringBuilder();

            string sqltype = "0";
            // Counts user tables with the scratch name. The scratch table is dropped first if it
            // remains from an earlier call, for example one that threw before the drop at the end,
            // so the create below does not fail.
            string dataSqltype = @"   select  count([name]) as [type]  from sysobjects where xtype='u' and  [name] ='tv_Temp_2012_GuanLi1';";
            sqltype = SQLDBManger.getDbHelper(DbName).sqltoname(dataSqltype, 0);

            if (sqltype == "1")
            {
                strSql = new StringBuilder();
                strSql.Append(@" drop table tv_Temp_2012_GuanLi1 ");
                bool isDrop = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString()) > 0;
            }

            strSql = new StringBuilder();
            strSql.Append(@" create table tv_Temp_2012_GuanLi1 ( ");
            strSql.Append(@" ImgIn varchar(500), ");
            strSql.Append(@" FMan varchar(100), ");
            strSql.Append(@" billdateID varchar(20), ");
            strSql.Append(@" pagetype varchar(10), ");
            strSql.Append(@" typename varchar(100), ");
            strSql.Append(@" loginname varchar(100), ");
            strSql.Append(@" times varchar(50), ");
            strSql.Append(@" address varchar(500), ");
            strSql.Append(@" viewName varchar(100), ");
            strSql.Append(@" viewId varchar(50) ");
            strSql.Append(@" ) ");
            // The new table stores every column as varchar, so all later comparisons and ordering
            // on billdateID are text comparisons.
            int created = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());//返回受影响行数

            strSql = new StringBuilder();
            // With no view rows, nothing is inserted, the table stays empty and the method returns
            // an empty list.
            if (dtAll != null && dtAll.Rows.Count > 0)
            {
                for (int r = 0; r < dtAll.Rows.Count; r++)
                {
                    strSql.Append(@" insert into tv_Temp_2012_GuanLi1 (ImgIn, FMan, billdateID, pagetype, typename, loginname, times, address, viewName, viewId) ");
                    // DBNull values become "" through ToString. viewName is filled from the row's
                    // loginname, and viewId is filled from eTypeid.
                    strSql.Append(" values ('" + SqlText(dtAll.Rows[r]["ImgIn"].ToString())
                        + "','" + SqlText(dtAll.Rows[r]["FMan"].ToString())
                        + "','" + SqlText(dtAll.Rows[r]["billdateID"].ToString())
                        + "','" + SqlText(dtAll.Rows[r]["pagetype"].ToString())
                        + "','" + SqlText(dtAll.Rows[r]["typename"].ToString())
                        + "','" + SqlText(dtAll.Rows[r]["loginname"].ToString())
                        + "','" + SqlText(dtAll.Rows[r]["times"].ToString())
                        + "','" + SqlText(dtAll.Rows[r]["address"].ToString())
                        + "','" + SqlText(dtAll.Rows[r]["loginname"].ToString())
                        + "','" + SqlText(eTypeid) + "') ");
                }
                // All the insert statements go to the database as one batch in a single call.
                bool isSuc = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSql.ToString()) > 0;
            }

            strSql = new StringBuilder();
            // isnull covers both NULL and empty strings, so every row ends up with a non-empty
            // pagetype, '0' by default.
            strSql.Append(@" update tv_Temp_2012_GuanLi1 set pagetype='0' where isnull(pagetype,'')='' ");
            bool isUpd = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSql.ToString()) > 0;

            strSql = new StringBuilder();
            // Rows with the same date but a different pagetype or viewName produce separate
            // distinct rows. The newest date comes first in string order.
            strSql.Append(@" select distinct viewId, viewName, billdateID, pagetype from tv_Temp_2012_GuanLi1 order by billdateID desc ");
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];

            List<Belrator_UpimageModel> info = new List<Belrator_UpimageModel>();

            if (dt != null && dt.Rows.Count > 0)
            {
                Belrator_UpimageModel once = new Belrator_UpimageModel();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Groups with pagetype "1" are skipped entirely; every other value, including
                    // the defaulted '0', is returned.
                    if (dt.Rows[i]["pagetype"].ToString() != "1")
                    {
                        once = new Belrator_UpimageModel();
                        once.viewId = dt.Rows[i]["viewId"].ToString();
                        once.viewName = dt.Rows[i]["viewName"].ToString() + " " + dt.Rows[i]["billdateID"].ToString();
                        // The detail query filters only by billdateID, so two groups that share a
                        // date both receive all rows for that date.
                        string sqlDeta = @" select ImgIn, typename, loginname, times, address from tv_Temp_2012_GuanLi1 where billdateID='" + SqlText(dt.Rows[i]["billdateID"].ToString()) + "' order by loginname, typename, ImgIn ";
                        DataTable dt1 = SQLDBManger.getDbHelper(DbName).Query(sqlDeta).Tables[0];
                        List<Belrator_UpimageDetaModel> listDeta = new List<Belrator_UpimageDetaModel>();
                        Belrator_UpimageDetaModel onceInfo = new Belrator_UpimageDetaModel();
                        if (dt1 != null && dt1.Rows.Count > 0)
                        {
                            for (int k = 0; k < dt1.Rows.Count; k++)
                            {
                                onceInfo = new Belrator_UpimageDetaModel();
                                onceInfo.ImgIn = dt1.Rows[k]["ImgIn"].ToString();
                                onceInfo.typename = dt1.Rows[k]["typename"].ToString();
                                onceInfo.loginname = dt1.Rows[k]["loginname"].ToString();
                                onceInfo.times = dt1.Rows[k]["times"].ToString();
                                onceInfo.address = dt1.Rows[k]["address"].ToString();
                                // once.billdate is assigned only inside this loop, so a group with
                                // no detail rows keeps its default billdate.
                                once.billdate = dt.Rows[i]["billdateID"].ToString();
                                onceInfo.publicId = eTypeid;
                                // pageType comes from the method argument, not from the row's
                                // stored pagetype.
                                onceInfo.pageType = pagetype;
                                listDeta.Add(onceInfo);
                            }
                        }

                        once.Lupimage = listDeta;


                        info.Add(once);
                    }
                }
            }

            // The scratch table is dropped after reading, so the next call recreates it from
            // scratch.
            strSql = new StringBuilder();
            strSql.Append(@" drop table tv_Temp_2012_GuanLi1 ");
            bool hEmpImg = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSql.ToString()) > 0;

            return info;
        }
        #endregion

        #endregion
    }
}
