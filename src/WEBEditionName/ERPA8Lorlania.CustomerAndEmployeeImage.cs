/*
 * Builds view-history lists for one customer or one employee by staging rows in the scratch table
 * Belrator_UpimageTmp and reading them back. Each method takes up to 15 top-viewed rows for the id
 * and period from Belrator_UpimageRuleV, empties the scratch table, copies in rows from
 * Belrator_UpImage_BpView, then adds the top rows. The employee method then deletes rows whose
 * publicId is not in AA10. Each method reads the table back, turns every row whose viewId is not
 * "1" into a model with a detail list of rows sharing its billdate, and truncates the table before
 * returning. Both methods use the same table in the database named by DbName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model;
using DBUtility.DBManager;
using System.Data;
using System.Data.SQLite;
using System.Web;
namespace DBUtility.WEBEditionName
{
   public partial class ERPA8Lorlania : BaseWEBEditionName
    {
        /// <summary>
        /// 客户明细,按客户客户报一段时期被看次数
        /// </summary>
        /// <param name="bTypeid">客户编号</param>
       public override List<Model.Belrator_UpimageModel> GetDataByCusDetail(string bTypeid, string dateType, string pagetype,string DbName)
        {

            // Only the exact string "month" selects monthly rows; any other dateType, null
            // included, falls back to "day", so the filter below only ever receives one of these
            // two literals.
            string dates = "";
            if ("month".Equals(dateType))
            {
                dates = "month";
            }
            else
            {
                dates = "day";

            }

            // Takes at most 15 rows for this id and period, highest ViewCount first; the id passes
            // through SqlValue before being placed in the SQL text.
            string strSql = "select top 15 * " +
                          "from [dbo].[Belrator_UpimageRuleV] where per_dates_ByPage='" + dates + "' and publicid='" + SqlValue(bTypeid) + "' order by ViewCount desc";
            System.Data.DataTable dt = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];




            StringBuilder strbB = new StringBuilder();
            StringBuilder strb = new StringBuilder();
            string ischeckTable = "";

            // Looks for a user table of this name in sysobjects; the returned name is compared
            // below to decide whether the table exists before truncating it.
            string sqlIsCheckTable = "select name from sysobjects where type='U' and name='Belrator_UpimageTmp'";

            ischeckTable = SQLDBManger.getDbHelper(DbName).sqltoname(sqlIsCheckTable, 0);

            if (ischeckTable == "Belrator_UpimageTmp")
            {
                strb = new StringBuilder();
                strb.Append("truncate table [dbo].[Belrator_UpimageTmp]");

                int countRow = SQLDBManger.getDbHelper(DbName).ExecuteSql(strb.ToString());
            }

            // One batch empties the table and copies every Belrator_UpImage_BpView row with a
            // non-empty ipaddress. Copied rows get viewId '' (so they are not skipped later),
            // publicId and loginname from loginName, address from ipaddress, phone and typename
            // from mobiletype, Total 0, and times as the last eight characters of the current
            // date-time as text.
            strb = new StringBuilder();
            strb.Append("truncate table [dbo].[Belrator_UpimageTmp]");
            strb.Append(@" INSERT INTO [dbo].[Belrator_UpimageTmp]
           ([Id]
           ,[ImgIn]
           ,[Total]
           ,[dates]
           ,[address]
           ,[publicId]
           ,[viewId]
           ,[phone]
           ,[isDel]
           ,[typename]
           ,[loginname]
           ,[times])
     SELECT newid(),viewname,0,getdate(),ipaddress,loginName,'',mobiletype,'0',mobiletype,loginName,right(getdate(),8) " +
      "FROM dbo.[Belrator_UpImage_BpView]  BY WITH (NOLOCK)  where 1=1 and ipaddress<>'' and ipaddress is not null ");
            int count = SQLDBManger.getDbHelper(DbName).ExecuteSql(strb.ToString());
            strb = new StringBuilder();


            // Appends one INSERT ... SELECT per top row into a single batch sent once; with no top
            // rows nothing is sent. Here phone is filled from the row's address, and publicId is
            // always the requested id.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    strb.Append(" insert into [dbo].[Belrator_UpimageTmp] ([Id],[ImgIn],[dates],[billdate],[viewId],[typename],[loginname],[times],[address],[phone],[publicId]) ");
                    strb.Append("select newid(),'" + SqlValue(dt.Rows[i]["ImgIn"].ToString()) + "','" + SqlValue(dt.Rows[i]["dates"].ToString()) + "','" + SqlValue(dt.Rows[i]["billdate"].ToString()) + "','" + SqlValue(dt.Rows[i]["viewId"].ToString()) + "','" + SqlValue(dt.Rows[i]["typename"].ToString()) + "','" + SqlValue(dt.Rows[i]["loginname"].ToString()) + "','" + SqlValue(dt.Rows[i]["times"].ToString()) + "','" + SqlValue(dt.Rows[i]["address"].ToString()) + "','" + SqlValue(dt.Rows[i]["address"].ToString()) + "','" + SqlValue(bTypeid) + "' ");
                }
                bool fcount = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strb.ToString()) > 0;
            }
            strb = new StringBuilder();
            strb.Append("");
            bool fitrt = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strb.ToString()) > 0;



            strb = new StringBuilder();
            strb.Append("SELECT * FROM [dbo].[Belrator_UpimageTmp] WITH (NOLOCK)");

            // Reads back every staged row, both those copied from Belrator_UpImage_BpView and
            // those inserted from the top rows.
            DataTable dtAll = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strb.ToString()).Tables[0];

            List<Belrator_UpimageModel> modelList = new List<Belrator_UpimageModel>();
            if (dtAll != null && dtAll.Rows.Count > 0)
            {
                Belrator_UpimageModel model = new Belrator_UpimageModel();
                for (int i = 0; i < dtAll.Rows.Count; i++)
                {
                    // Rows whose viewId is "1" produce no model; a null viewId converts to "" and
                    // is kept.
                    if (!Convert.ToString(dtAll.Rows[i]["viewId"]).Equals("1"))
                    {
                        model = new Belrator_UpimageModel();
                        model.viewId = dtAll.Rows[i]["publicId"].ToString();
                        // viewName joins address and billdate with "###", so address "A" and
                        // billdate "B" give "A###B".
                        model.viewName = dtAll.Rows[i]["address"].ToString() + "###" + dtAll.Rows[i]["billdate"].ToString();

                        // Runs one more query per kept row, so N staged rows cost N extra queries.
                        // Every kept row with the same billdate gets the same detail list, ordered
                        // by ViewID.
                        string strSqlPage = "select * from [Belrator_UpimageTmp] where 1=1 and viewId<>'1' and billdate='" + SqlValue(dtAll.Rows[i]["billdate"].ToString()) + "' order by  ViewID ASC";

                        DataTable dtPageList = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strSqlPage).Tables[0];
                        List<Belrator_UpimageDetaModel> modelListPage = new List<Belrator_UpimageDetaModel>();
                        Belrator_UpimageDetaModel modelPage = new Belrator_UpimageDetaModel();
                        if (dtPageList != null && dtPageList.Rows.Count > 0)
                        {
                            for (int j = 0; j < dtPageList.Rows.Count; j++)
                            {
                                modelPage = new Belrator_UpimageDetaModel();
                                modelPage.ImgIn = dtPageList.Rows[j]["ImgIn"].ToString();
                                modelPage.typename = dtPageList.Rows[j]["typename"].ToString();
                                modelPage.loginname = dtPageList.Rows[j]["loginname"].ToString();
                                modelPage.times = dtPageList.Rows[j]["times"].ToString();
                                modelPage.address = dtPageList.Rows[j]["address"].ToString();
                                // billdate is set only inside this loop, so a model whose billdate
                                // query returns no rows keeps the model's default billdate.
                                model.billdate = dtAll.Rows[i]["billdate"].ToString();
                                // Each detail carries the requested id and page type, not values
                                // from its row.
                                modelPage.publicId = bTypeid;
                                modelPage.pageType = pagetype;
                                modelListPage.Add(modelPage);
                            }

                        }
                        model.Lupimage = modelListPage;
                        modelList.Add(model);
                    }


                }
            }



            // Truncating at the end lets the next call start from an empty table; an exception
            // thrown earlier skips this step and leaves the staged rows in place.
            strb = new StringBuilder();
            strb.Append("truncate table [dbo].[Belrator_UpimageTmp]");
            bool fit = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strb.ToString()) > 0;
            return modelList;

        }


        /// <summary>
        /// 业务员明细,按业务员报一段时期被看次数
        /// </summary>
        /// <param name="eTypeid">业务员编号</param>
        public override List<Model.Belrator_UpimageModel> GetDataByEmpDetail(string eTypeid, string dateType, string pagetype, string DbName)
        {

            string dates = "";
            if ("month".Equals(dateType))
            {
                dates = "month";
            }
            else
            {
                dates = "day";

            }

            string strSql = "select top 15 * " +
                          "from [dbo].[Belrator_UpimageRuleV] where per_dates_ByPage='" + dates + "' and publicid='" + SqlValue(eTypeid) + "' order by ViewCount desc";
            System.Data.DataTable dt = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];




            StringBuilder strbB = new StringBuilder();
            StringBuilder strb = new StringBuilder();
            string ischeckTable = "";

            string sqlIsCheckTable = "select name from sysobjects where type='U' and name='Belrator_UpimageTmp'";

            ischeckTable = SQLDBManger.getDbHelper(DbName).sqltoname(sqlIsCheckTable, 0);

            if (ischeckTable == "Belrator_UpimageTmp")
            {
                strb = new StringBuilder();
                strb.Append("truncate table [dbo].[Belrator_UpimageTmp]");

                int countRow = SQLDBManger.getDbHelper(DbName).ExecuteSql(strb.ToString());
            }

            strb = new StringBuilder();
            strb.Append("truncate table [dbo].[Belrator_UpimageTmp]");
            strb.Append(@" INSERT INTO [dbo].[Belrator_UpimageTmp]
           ([Id]
           ,[ImgIn]
           ,[Total]
           ,[dates]
           ,[address]
           ,[publicId]
           ,[viewId]
           ,[phone]
           ,[isDel]
           ,[typename]
           ,[loginname]
           ,[times])
     SELECT   newid(),viewname,0,getdate(),ipaddress,loginName,'',mobiletype,'0',mobiletype,loginName,right(getdate(),8) " +
      "FROM dbo.[Belrator_UpImage_BpView]  BY WITH (NOLOCK)  where 1=1 and ipaddress<>'' and ipaddress is not null ");
            int count = SQLDBManger.getDbHelper(DbName).ExecuteSql(strb.ToString());
            strb = new StringBuilder();


            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    strb.Append(" insert into [dbo].[Belrator_UpimageTmp] ([Id],[ImgIn],[dates],[billdate],[viewId],[typename],[loginname],[times],[address],[phone],[publicId]) ");
                    // Matches the customer method except that phone is filled from loginname
                    // instead of address.
                    strb.Append("select newid(),'" + SqlValue(dt.Rows[i]["ImgIn"].ToString()) + "','" + SqlValue(dt.Rows[i]["dates"].ToString()) + "','" + SqlValue(dt.Rows[i]["billdate"].ToString()) + "','" + SqlValue(dt.Rows[i]["viewId"].ToString()) + "','" + SqlValue(dt.Rows[i]["typename"].ToString()) + "','" + SqlValue(dt.Rows[i]["loginname"].ToString()) + "','" + SqlValue(dt.Rows[i]["times"].ToString()) + "','" + SqlValue(dt.Rows[i]["address"].ToString()) + "','" + SqlValue(dt.Rows[i]["loginname"].ToString()) + "','" + SqlValue(eTypeid) + "' ");
                }
                bool fcount = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strb.ToString()) > 0;
            }
            strb = new StringBuilder();
            // Deletes every row whose publicId is among the non-"1" rows but not among
            // AA10.cVenCode. Rows copied from Belrator_UpImage_BpView have viewId '' and publicId
            // set to loginName, so they survive only when loginName equals some cVenCode. Rows for
            // eTypeid are dropped when eTypeid is not a cVenCode.
            strb.Append("delete from [dbo].[Belrator_UpimageTmp] where publicId in (SELECT publicId from [Belrator_UpimageTmp] where viewId<>'1' except (select   [cVenCode] from dbo.AA10 with(nolock)))  ");
            bool fitrt = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strb.ToString()) > 0;


            strb = new StringBuilder();
            strb.Append("SELECT * FROM [dbo].[Belrator_UpimageTmp] WITH (NOLOCK)");

            DataTable dtAll = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strb.ToString()).Tables[0];

            List<Belrator_UpimageModel> modelList = new List<Belrator_UpimageModel>();
            if (dtAll != null && dtAll.Rows.Count > 0)
            {
                Belrator_UpimageModel model = new Belrator_UpimageModel();
                for (int i = 0; i < dtAll.Rows.Count; i++)
                {
                    // As in the customer method, rows with viewId "1" are skipped, and each kept
                    // row becomes one model.
                    if (!Convert.ToString(dtAll.Rows[i]["viewId"]).Equals("1"))
                    {
                        model = new Belrator_UpimageModel();
                        model.viewId = dtAll.Rows[i]["publicId"].ToString();
                        model.viewName = dtAll.Rows[i]["address"].ToString() + "###" + dtAll.Rows[i]["billdate"].ToString();

                        string strSqlPage = "select *  from [Belrator_UpimageTmp] where 1=1 and viewId<>'1' and billdate='" + SqlValue(dtAll.Rows[i]["billdate"].ToString()) + "' order by  ViewID ASC";

                        DataTable dtPageList = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strSqlPage).Tables[0];
                        List<Belrator_UpimageDetaModel> modelListPage = new List<Belrator_UpimageDetaModel>();
                        Belrator_UpimageDetaModel modelPage = new Belrator_UpimageDetaModel();
                        if (dtPageList != null && dtPageList.Rows.Count > 0)
                        {
                            for (int j = 0; j < dtPageList.Rows.Count; j++)
                            {
                                modelPage = new Belrator_UpimageDetaModel();
                                modelPage.ImgIn = dtPageList.Rows[j]["ImgIn"].ToString();
                                modelPage.typename = dtPageList.Rows[j]["typename"].ToString();
                                modelPage.loginname = dtPageList.Rows[j]["loginname"].ToString();
                                modelPage.times = dtPageList.Rows[j]["times"].ToString();
                                modelPage.address = dtPageList.Rows[j]["address"].ToString();
                                model.billdate = dtAll.Rows[i]["billdate"].ToString();
                                // Detail publicId is the requested employee id, whatever the row's
                                // own publicId.
                                modelPage.publicId = eTypeid;
                                modelPage.pageType = pagetype;


                                modelListPage.Add(modelPage);
                            }


                        }
                        model.Lupimage = modelListPage;
                        modelList.Add(model);
                    }


                }
            }

            // Clears the table that both methods share, as the customer method does at its end.
            strb = new StringBuilder();
            strb.Append("truncate table [dbo].[Belrator_UpimageTmp]");
            bool fit = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strb.ToString()) > 0;
            return modelList;
        }

    }
}
