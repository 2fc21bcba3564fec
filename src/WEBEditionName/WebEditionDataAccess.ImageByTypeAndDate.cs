using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 标识挂图展示
    /// </summary>
   

    public partial class WebEditionDataAccess : BaseWEBEditionName
    {
        /// <summary>
        /// Returns one Belrator_UpimageModel per fixed page row that has a nonzero pageid. It first
        /// loads the images of type imgType within the chosen period. It then fills the session
        /// temp table #tempPagename with ten fixed rows and sends one batch built from the image
        /// rows. It reads the temp table back, attaches detail rows from belrator_pages to each
        /// model, and drops the temp table before returning.
        /// </summary>
        public override List<Model.Belrator_UpimageModel> GetDataByTypeDetail(string imgType, string dateType, string pagetype, string DbName)
        {
            string filter = "";

            // The comparison is exact and case-sensitive, so any other value, including null or
            // "Year", falls through to the month filter.
            if (dateType == ("year"))
            {
                // Matches images whose calendar year equals the database server's current year,
                // whatever the month.
                filter = ("year(I.times)=year(getdate())");
            }
            else
            {
                // datediff counts month boundaries crossed, so 0 keeps only images from the
                // server's current calendar month and year, regardless of the day.
                filter = ("datediff(mm,I.times,getdate())=0");
            }
            // Both joins are left joins, so an image with no matching page or word type still
            // appears, with DB null in pageName or name. imgType is passed through EscapeSql
            // before being quoted into the statement. Rows come out by ordersid, then newest times
            // first.
            string cmdText = string.Concat(new string[] { "select I.publicId ,I.ImgIn,W.name,I.loginname,I.times,I.address,C.name as pageName,I.cusName as cusno from Belrator_Upimage I left join belrator_pages C on i.PageType=C.publicId  LEFT JOIN ", "BelratorWordType W ON I.PublicId =W.PublicId WHERE ", filter, " AND I.publicId ='", EscapeSql(imgType), "' order by I.ordersid ,times desc " });
            // Tables[0] is the first result set; the rows loaded here drive the batch built
            // further down.
            DataTable MyQueryDataTableSuperTest= DBManager.SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
            StringBuilder SpBuilter = new StringBuilder();
            StringBuilder strB = new StringBuilder();
            string strResult = "";
            // sqltoname is given this query and 0, and the string it returns decides whether the
            // backfill below runs.
            string SqlStr = "select DataBaseName from dbo.belrator_databaselist where Working = 1";
            strResult = DBManager.SQLDBManger.getDbHelper(DbName).sqltoname(SqlStr, 0);
           
            // The backfill only changes rows where times is null. It runs after the image query
            // above, so it does not change the rows already loaded by this call.
            if (strResult == "TOPNT")
            {
                strB = new StringBuilder();
                strB.Append("update Belrator_Upimage set times='20140601' where times is null");
                DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strB.ToString());

            }
            //临时表
            strB = new StringBuilder();
            // The temp table starts with pageid and num defaulting to 0. All of these statements
            // are concatenated into one batch and sent in a single ExecuteSql call.
            strB.Append("create table #tempPagename(pagename nchar(20),pageid int default(0),num int default(0))");
            // Widens pagename from fixed-width nchar to nullable NVARCHAR(20), so the stored names
            // are not padded with trailing spaces.
            strB.Append("ALTER TABLE #tempPagename ALTER COLUMN pagename NVARCHAR(20) NULL");
            // This row gets no pageid, so it keeps the default 0 and is skipped when the result
            // list is built.
            strB.Append(" insert into #tempPagename(pagename) values('凭证-消耗')");
            // The nine remaining rows take pageid 1 to 9, and these ids later select the
            // belrator_pages rows for each model.
            strB.Append(" insert into #tempPagename(pagename,pageid) values('凭证-初加工',1)");
            strB.Append(" insert into #tempPagename(pagename,pageid) values('凭证-粗纺',2)");
            strB.Append(" insert into #tempPagename(pagename,pageid) values('凭证-精纺',3)");
            strB.Append(" insert into #tempPagename(pagename,pageid) values('凭证-摇粒',4)");
            strB.Append(" insert into #tempPagename(pagename,pageid) values('凭证-水洗',5)");
            strB.Append(" insert into #tempPagename(pagename,pageid) values('凭证-染色',6)");
            strB.Append(" insert into #tempPagename(pagename,pageid) values('凭证-物管',7)");
            strB.Append(" insert into #tempPagename(pagename,pageid) values('凭证-裁缝',8)");
            strB.Append(" insert into #tempPagename(pagename,pageid) values('凭证-采购',9)");
            int ret = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strB.ToString());
       
            strB = new StringBuilder();
            // With no image rows, no batch is sent, and every num in the temp table stays at its
            // default 0.
            if (MyQueryDataTableSuperTest.Rows.Count > 0)
            {
                for (int i = 0; i < MyQueryDataTableSuperTest.Rows.Count; i++)
                {
                    // One statement is appended per image row without any separator. Its field
                    // values, and imgType, each pass through EscapeSql, and the whole batch is
                    // sent once after the loop.
                    strB.Append("UPDATE dbo.#tempPagename SET num=num+1 WHERE pagename = ( SELECT pagename FROM dbo.belrator_pages");
                    strB.Append(string.Concat(new string[] {
                        " WHERE  belrator_pages.publicId = '", EscapeSql(MyQueryDataTableSuperTest.Rows[i]["pageName"].ToString()),
                        "','", EscapeSql(MyQueryDataTableSuperTest.Rows[i]["publicId"].ToString()),
                        "','", EscapeSql(MyQueryDataTableSuperTest.Rows[i]["cusno"].ToString()),
                        "','", EscapeSql(MyQueryDataTableSuperTest.Rows[i]["ImgIn"].ToString()),
                        "','", EscapeSql(MyQueryDataTableSuperTest.Rows[i]["name"].ToString()),
                        "','", EscapeSql(MyQueryDataTableSuperTest.Rows[i]["loginname"].ToString()),
                        "','", EscapeSql(MyQueryDataTableSuperTest.Rows[i]["times"].ToString()),
                        "','", EscapeSql(MyQueryDataTableSuperTest.Rows[i]["address"].ToString()),
                        "','", EscapeSql(MyQueryDataTableSuperTest.Rows[i]["name"].ToString()),
                        "','", EscapeSql(imgType), "')" }));
                }
                // The batch goes through ExecuteSql, and only whether its result is above zero is
                // kept.
                bool ret2 = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strB.ToString())> 0;
            }
            strB = new StringBuilder();
            // Selects every row except the pageid 0 one through ExcueNoQuery, keeping only whether
            // its result is above zero.
            strB.Append("SELECT * FROM #tempPagename WHERE pagename !='凭证-消耗'");
            bool ret4 = DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strB.ToString())>0;
            strB = new StringBuilder();
            // The rows returned here are the only source of models. Each row becomes one model
            // unless its pageid is 0.
            strB.Append("SELECT * FROM #tempPagename WHERE pageid=  @publicid");
            DataTable ret5 = DBManager.SQLDBManger.getDbHelper(DbName).Query(strB.ToString()).Tables[0];
            List<Model.Belrator_UpimageModel> list = new List<Model.Belrator_UpimageModel>();
            // A null or empty table leaves the list empty, and the temp table is still dropped
            // before the list is returned.
            if (ret5 != null && ret5.Rows.Count != 0)
            {
                Model.Belrator_UpimageModel UpimageModel = null;
                for (int i = 0; i < ret5.Rows.Count; i++)
                {
                    // pageid comes back as text, so the default row is recognised by the string
                    // "0".
                    if (ret5.Rows[i]["pageid"].ToString() != "0")
                    {
                        UpimageModel = new Model.Belrator_UpimageModel();
                        UpimageModel.viewId = ret5.Rows[i]["pageid"].ToString();
                        // viewName joins pagename, the literal 凭证 and the counter. For example,
                        // the row '凭证-粗纺' with num 3 gives '凭证-粗纺凭证3'.
                        UpimageModel.viewName = string.Concat(ret5.Rows[i]["pagename"].ToString(), "凭证", ret5.Rows[i]["num"].ToString());
                        // The pageid value is escaped and quoted as text. The selected pageid
                        // column holds the last two characters of pageId in upper case, and num
                        // and cusno are constant 0.
                        string ImgSQl = string.Concat("select pagename,UPPER(RIGHT(pageId,2)) as pageid,0 num,0 cusno from  belrator_pages WHERE pageId='", EscapeSql(ret5.Rows[i]["pageid"].ToString()), "' order by ordersid ");
                        DataTable ImgTable = DBManager.SQLDBManger.getDbHelper(DbName).Query(ImgSQl).Tables[0];
                        List<Model.Belrator_UpimageDetaModel> ImgList = new List<Model.Belrator_UpimageDetaModel>();
                        Model.Belrator_UpimageDetaModel ImageModel = null;
                        if (ImgTable != null && ImgTable.Rows.Count != 0)
                        {
                            for (int j = 0; j < ImgTable.Rows.Count; j++)
                            {

                                ImageModel = new Model.Belrator_UpimageDetaModel();
                                // ImgIn takes the page name from belrator_pages rather than an
                                // image path from Belrator_Upimage.
                                ImageModel.ImgIn = ImgTable.Rows[j]["pagename"].ToString();
                                ImageModel.typename = ImgTable.Rows[j]["name"].ToString();
                                ImageModel.loginname = ImgTable.Rows[j]["loginname"].ToString();
                                ImageModel.times = ImgTable.Rows[j]["times"].ToString();
                                ImageModel.address = ImgTable.Rows[j]["address"].ToString();
                                // billdate is set on the parent model once per detail row, to the
                                // same temp-table page name each time, so it stays unset when
                                // there are no detail rows.
                                UpimageModel.billdate = ret5.Rows[i]["pagename"].ToString();
                                // Each detail row carries the requested imgType as publicId and
                                // the pagetype argument as pageType.
                                ImageModel.publicId = imgType;
                                ImageModel.pageType = pagetype;
                                ImgList.Add(ImageModel);
                            }
                        }
                        // The model is added even when ImgList is empty, so a page with no
                        // belrator_pages rows still appears with an empty Lupimage.
                        UpimageModel.Lupimage = ImgList;
                        list.Add(UpimageModel);
                    }

                }
            }
            strB = new StringBuilder();
            // The drop is only reached if no earlier call throws. Otherwise #tempPagename stays in
            // that session, and a later create of the same name there would fail.
            strB.Append("drop table #tempPagename");
            bool ret6 = DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strB.ToString())>0;
            return list;
        }
        /// <summary>
        /// Same flow as GetDataByTypeDetail, but the images are picked by an exact match on
        /// datetimes instead of by image type. The type names come from BelratorOfficeType, and
        /// sorting is by that table's order.
        /// </summary>
        public override List<Model.Belrator_UpimageModel> GetDataByDateDetail(string Date, string dateType, string pagetype, string DbName)
        {
            string filter = "";
            if (dateType == ("year"))
            {
                filter = ("year(I.times)=year(getdate())");
            }
            else
            {
                filter = ("datediff(mm,I.times,getdate())=0");
            }
            // cusno is the empty string here, because no customer column is read. Images must
            // match Date exactly on datetimes, Date is escaped first, and rows are sorted by
            // BelratorOfficeType's ordersid.
            string cmdText = string.Concat(new string[] { "select I.publicId ,I.ImgIn,W.name,I.loginname,I.times,I.address,C.name as pageName,'' cusno from Belrator_Upimage I left join belrator_pages C on i.PageType=C.publicId  LEFT JOIN ", "BelratorOfficeType W ON I.PublicId =W.PublicId WHERE ", filter, " AND I.datetimes ='", EscapeSql(Date), "' order by W.ordersid,times desc " });
            DataTable MyQueryDataTableSuperTest = DBManager.SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
            StringBuilder SpBuilter = new StringBuilder();
            StringBuilder strB = new StringBuilder();
            string strResult = "";
            string SqlStr = "select DataBaseName from dbo.belrator_databaselist where Working = 1";
            strResult = DBManager.SQLDBManger.getDbHelper(DbName).sqltoname(SqlStr, 0);

            // This is the same conditional backfill as in the type query. It only affects rows
            // read after this point.
            if (strResult == "TOPNT")
            {
                strB = new StringBuilder();
                strB.Append("update Belrator_Upimage set times='20140601' where times is null");
                DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strB.ToString());

            }
            //临时表
            strB = new StringBuilder();
            // This builds the same ten-row temp table as GetDataByTypeDetail, with the default row
            // at pageid 0 and pages 1 to 9.
            strB.Append("create table #tempPagename(pagename nchar(20),pageid int default(0),num int default(0))");
            strB.Append("ALTER TABLE #tempPagename ALTER COLUMN pagename NVARCHAR(20) NULL");
            strB.Append(" insert into #tempPagename(pagename) values('凭证-消耗')");
            strB.Append(" insert into #tempPagename(pagename,pageid) values('凭证-初加工',1)");
            strB.Append(" insert into #tempPagename(pagename,pageid) values('凭证-粗纺',2)");
            strB.Append(" insert into #tempPagename(pagename,pageid) values('凭证-精纺',3)");
            strB.Append(" insert into #tempPagename(pagename,pageid) values('凭证-摇粒',4)");
            strB.Append(" insert into #tempPagename(pagename,pageid) values('凭证-水洗',5)");
            strB.Append(" insert into #tempPagename(pagename,pageid) values('凭证-染色',6)");
            strB.Append(" insert into #tempPagename(pagename,pageid) values('凭证-物管',7)");
            strB.Append(" insert into #tempPagename(pagename,pageid) values('凭证-裁缝',8)");
            strB.Append(" insert into #tempPagename(pagename,pageid) values('凭证-采购',9)");
            int ret = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strB.ToString());
            strB = new StringBuilder();
            if (MyQueryDataTableSuperTest.Rows.Count > 0)
            {
                for (int i = 0; i < MyQueryDataTableSuperTest.Rows.Count; i++)
                {
                    strB.Append("UPDATE dbo.#tempPagename SET num=num+1 WHERE pagename = ( SELECT pagename FROM dbo.belrator_pages");
                    // Unlike the type query, the escaped Date argument is added after publicId,
                    // and cusno is used three times in place of address and name.
                    strB.Append(string.Concat(new string[] {
                        " WHERE  belrator_pages.publicId = '", EscapeSql(MyQueryDataTableSuperTest.Rows[i]["pageName"].ToString()),
                        "','", EscapeSql(MyQueryDataTableSuperTest.Rows[i]["publicId"].ToString()),
                        "','", EscapeSql(Date),
                        "','", EscapeSql(MyQueryDataTableSuperTest.Rows[i]["cusno"].ToString()),
                        "','", EscapeSql(MyQueryDataTableSuperTest.Rows[i]["ImgIn"].ToString()),
                        "','", EscapeSql(MyQueryDataTableSuperTest.Rows[i]["name"].ToString()),
                        "','", EscapeSql(MyQueryDataTableSuperTest.Rows[i]["loginname"].ToString()),
                        "','", EscapeSql(MyQueryDataTableSuperTest.Rows[i]["times"].ToString()),
                        "','", EscapeSql(MyQueryDataTableSuperTest.Rows[i]["cusno"].ToString()),
                        "','", EscapeSql(MyQueryDataTableSuperTest.Rows[i]["cusno"].ToString()), "')" }));
                }
                // This batch goes through ExcueNoQuery rather than ExecuteSql, and only whether
                // its result is above zero is kept.
                bool ret2 = DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strB.ToString())>0;
            }
            strB = new StringBuilder();
            strB.Append("SELECT * FROM #tempPagename WHERE pagename !='凭证-消耗'");
            bool ret4 = DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strB.ToString())>0;
            strB = new StringBuilder();
            // As in the type query, the rows read here decide which models are built, and the
            // pageid 0 row is skipped below.
            strB.Append("SELECT * FROM #tempPagename WHERE pageid=  @publicid");
            DataTable ret5 = DBManager.SQLDBManger.getDbHelper(DbName).Query(strB.ToString()).Tables[0];
            List<Model.Belrator_UpimageModel> list = new List<Model.Belrator_UpimageModel>();
            if (ret5 != null && ret5.Rows.Count != 0)
            {
                Model.Belrator_UpimageModel UpimageModel = null;
                for (int i = 0; i < ret5.Rows.Count; i++)
                {
                    if (ret5.Rows[i]["pageid"].ToString() != "0")
                    {
                        UpimageModel = new Model.Belrator_UpimageModel();
                        UpimageModel.viewId = ret5.Rows[i]["pageid"].ToString();
                        // viewName follows the same pattern of pagename, the literal 凭证, then the
                        // num counter.
                        UpimageModel.viewName = string.Concat(ret5.Rows[i]["pagename"].ToString(), "凭证", ret5.Rows[i]["num"].ToString());
                        string ImgSQl = string.Concat("select pagename,UPPER(RIGHT(pageId,2)) as pageid,0 num,0 cusno from  belrator_pages WHERE pageId='", EscapeSql(ret5.Rows[i]["pageid"].ToString()), "' order by ordersid ");
                        DataTable ImgTable = DBManager.SQLDBManger.getDbHelper(DbName).Query(ImgSQl).Tables[0];
                        List<Model.Belrator_UpimageDetaModel> ImgList = new List<Model.Belrator_UpimageDetaModel>();
                        Model.Belrator_UpimageDetaModel ImageModel = null;
                        if (ImgTable != null && ImgTable.Rows.Count != 0)
                        {
                            for (int j = 0; j < ImgTable.Rows.Count; j++)
                            {

                                ImageModel = new Model.Belrator_UpimageDetaModel();
                                ImageModel.ImgIn = ImgTable.Rows[j]["pagename"].ToString();
                                ImageModel.typename = ImgTable.Rows[j]["name"].ToString();
                                ImageModel.loginname = ImgTable.Rows[j]["loginname"].ToString();
                                ImageModel.times = ImgTable.Rows[j]["times"].ToString();
                                ImageModel.address = ImgTable.Rows[j]["address"].ToString();
                                UpimageModel.billdate = ret5.Rows[i]["pagename"].ToString();
                                // publicId carries the requested Date string rather than an image
                                // type id, while pageType still echoes the pagetype argument.
                                ImageModel.publicId = Date;
                                ImageModel.pageType = pagetype;
                                ImgList.Add(ImageModel);
                            }
                        }
                        UpimageModel.Lupimage = ImgList;
                        list.Add(UpimageModel);
                    }

                }
            }
            // The drop is skipped if anything above throws, which leaves #tempPagename in that
            // session.
            strB = new StringBuilder();
            strB.Append("drop table #tempPagename");
            bool ret6 = DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strB.ToString()) >0;
            return list;
        }
        /// <summary>
        /// Each of these four overrides ignores its arguments and returns a new DataTable with no
        /// columns and no rows.
        /// </summary>
        public override DataTable GetImageByCusDETAIL(string BTYPEID, string choosetype, string DbName)
        {
            DataTable SpBuilder = new DataTable(); //在这里将值返回
            return SpBuilder;
        }

        public override DataTable GetImageByEmpDetail(string ETYPEID, string choosetype, string DbName)
        {
            DataTable SpBuilder = new DataTable(); //在这里将值返回
            return SpBuilder;
        }

        public override DataTable GetImageByTypeDetail(string TYPEID, string choosetype, string DbName)
        {
            DataTable SpBuilder = new DataTable(); //在这里将值返回
            return SpBuilder;
        }
        public override DataTable GetImageByDateDetail(string Date, string choosetype,string DbName)
        {
            DataTable SpBuilder = new DataTable(); //在这里将值返回
            return SpBuilder;
        }
    }
}
