/*
 * Builds page image lists by staging rows in one fixed-name table, Belrator_IMGTEMP, in the
 * database chosen by DbName, plus a plain view lookup by customer type. The two detail methods run
 * the same sequence: read a view picked by a type flag, drop the staging table if it exists,
 * recreate it from Belrator_upImage, append rows from the view, append big-picture body text to
 * summary, read the table back, build one model per row whose sortid is not "1" with promotion
 * details queried per row, then drop the table. Because the table name is fixed, every call
 * against the same database works on the same table. GetImageByCusDETAIL skips staging and returns
 * the view rows directly.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using System.Collections.Generic;
using DBUtility.DBManager;
namespace DBUtility.WEBEditionName
{
    public partial class CustomerDataProvider:BaseWEBEditionName
    {
        /// <summary>
        /// 获取图片
        /// </summary>
        public override List<Model.Belrator_UpimageModel> GetDataByTypeDetail(string imgType, string dateType, string pagetype, string DbName)
        {
            // 从视图取数据。
            string viewType = "";
            // Only the exact text "1" selects v_BelratorImg_norm; any other value, including an
            // empty string, selects v_BelratorImg_fast, and a null dateType throws on Equals.
            if (dateType.Equals("1"))
            {
                viewType = "v_BelratorImg_norm";
            }
            else
            {
                viewType = "v_BelratorImg_fast";
            }
            // The view is read before any staging, so its rows are held in memory in previewitem
            // order while the table is rebuilt; imgType is compared as quoted text after
            // EscapeSql.
            string strupim = "SELECT  t.*   FROM    " + viewType + " t  WHERE   t.typeId = '" + EscapeSql(imgType) + "' order by  t.previewitem ";
            // Tables[0] takes the first result set of the query; each step here asks
            // getDbHelper(DbName) for a helper again rather than keeping one.
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(strupim).Tables[0];
            StringBuilder strSql = new StringBuilder();

            StringBuilder strSql2 = new StringBuilder();
            string strtablename = "Belrator_IMGTEMP";
            // object_id returns NULL when no object has that name, so this query yields 'none' for
            // a missing table and an empty string otherwise.
            string str2 = "select case when object_id('" + strtablename + "') is null then 'none' else '' end";
            // sqltoname reads the first column of a check on whether the shared table exists. An
            // empty result means it exists and leads to the drop below, so the SELECT INTO that
            // follows can recreate the table.
            strtablename = SQLDBManger.getDbHelper(DbName).sqltoname(str2, 0);
            if (strtablename == "")
            {
                strSql2 = new StringBuilder();
                strSql2.Append("drop table Belrator_IMGTEMP");
                bool res1 = (SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql2.ToString()) > 0);
            }

            strSql2 = new StringBuilder();
            // SELECT INTO builds Belrator_IMGTEMP from every row of Belrator_upImage. It fails if
            // the table already exists, so the drop above has to run first. The column order set
            // here is the order that the positional inserts below fill.
            strSql.Append("SELECT  UpimageID[billId] ,   viewid[publicId],title[headline],url[url],UpImgTyId[typeId],case DateID  when 1  then ImgDate end [billdate] ,case WhetherReview when '0' then '1' else '0' end [accept] ,CustomID [customId],UpImgTyId [typeId ],");
            strSql.Append("	pagename ,title [title],[Summary] [summary],[previewimg] [pagepic],previewitem[sortid],replace(convert(nvarchar(10), UpAddTime, 120),'-','') [datatime],UpimageID[id]   INTO Belrator_IMGTEMP");
            strSql.Append(" FROM   Belrator_upImage");


            bool res = (SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString()) > 0);
            // strSql is reset so the insert batch below does not include the SELECT INTO text just
            // executed.
            strSql = new StringBuilder();

            // With no view rows, no insert batch runs and the table holds only the rows copied
            // from Belrator_upImage.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Each view row adds one insert ... select statement to a single batch that is
                    // sent in one call after the loop; three view rows give three statements in
                    // one command. Values go into the table's columns by position, with viewName
                    // given twice and imgType last.
                    strSql.Append("insert into Belrator_IMGTEMP ");
                    strSql.Append(" select  '" + EscapeSql(dt.Rows[i]["actionid"].ToString()) + "','" + EscapeSql(dt.Rows[i]["title"].ToString()) + "','" + EscapeSql(dt.Rows[i]["billdate"].ToString()) + "','" + EscapeSql(dt.Rows[i]["sortid"].ToString()) + "','" + EscapeSql(dt.Rows[i]["viewName"].ToString()) + "','" + EscapeSql(dt.Rows[i]["urltype"].ToString()) + "','" + EscapeSql(dt.Rows[i]["imgurl"].ToString()) + "','" + EscapeSql(dt.Rows[i]["publicId"].ToString()) + "','" + EscapeSql(dt.Rows[i]["viewName"].ToString()) + "','" + EscapeSql(imgType) + "' ");
                }

                bool res4 = (SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString()) > 0);
            }
            //获取临时表的数据。
            strSql2 = new StringBuilder();
            // Belrator_UpImageBigPic.body is appended to summary for rows whose billId matches. If
            // summary or body is NULL, string concatenation in SQL Server gives NULL.
            strSql2.Append(" update Belrator_IMGTEMP set summary=summary+a.body  from   Belrator_UpImageBigPic a  where    a.UpimageID=Belrator_IMGTEMP.billId       ");

            bool res3 = (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSql2.ToString()) > 0);

            strSql2 = new StringBuilder();
            // The whole table is read back, both the rows copied from Belrator_upImage with no
            // filter and the rows inserted from the view.
            strSql2.Append(" select  *  from   Belrator_IMGTEMP ");
            DataTable dt2 = SQLDBManger.getDbHelper(DbName).Query(strSql2.ToString()).Tables[0];
            List<Model.Belrator_UpimageModel> list = new List<Model.Belrator_UpimageModel>();
            // When no rows come back, the list stays empty but execution still reaches the drop at
            // the end.
            if (dt2 != null && dt2.Rows.Count > 0)
            {
                Model.Belrator_UpimageModel v = new Model.Belrator_UpimageModel();
                for (int i = 0; i < dt2.Rows.Count; i++)
                {
                    // Only a sortid whose text is exactly "1" is skipped: 1 is skipped, 10 or 2
                    // are kept, and a NULL sortid becomes "" and is kept.
                    if (!dt2.Rows[i]["sortid"].ToString().Equals("1"))
                    {
                        // A fresh model per kept row keeps the list entries as separate objects,
                        // so the instance created before the loop is never added.
                        v = new Model.Belrator_UpimageModel();
                        v.viewId = dt2.Rows[i]["publicId"].ToString();
                        // Title and billdate are joined with no separator, so title "Sale" with
                        // billdate "5" gives "Sale5". For copied rows billdate is NULL unless
                        // DateID was 1, and then viewName is just the title.
                        v.viewName = dt2.Rows[i]["title"].ToString() + "" + dt2.Rows[i]["billdate"].ToString();
                        // The detail rows are promotions whose Belrator_upImage.ImgDate equals
                        // this row's billdate. The current date has to come on or after Fromdate and
                        // before Todate, compared as "yyyy-mm-dd" text, which sorts the same way
                        // as the dates do.
                        string str = "SELECT  Belrator_upImage.viewid[publicId],Belrator_upImage.id[billId],Demogourp_NewAction.actionid,Demogourp_NewAction.actname [viewName],Demogourp_NewAction.urlpress [urltype],belrator_Wap_Introduction.imgurl [imgurl],Belrator_upImage.ImgDate[billdate]  FROM         Demogourp_NewAction LEFT JOIN   belrator_Wap_Introduction ON Demogourp_NewAction.actionid=belrator_Wap_Introduction.proid		Left Join Belrator_upImage ON Demogourp_NewAction.actcode=Belrator_upImage.actioncurrency where Belrator_upImage.ImgDate='" + EscapeSql(dt2.Rows[i]["billdate"].ToString()) + "' and convert(varchar(10),getdate(),120)>=convert(varchar(10),Belrator_upImage.Fromdate,120) and convert(varchar(10),Belrator_upImage.Todate,120)>convert(varchar(10),getdate(),120)  order by  showsort asc";
                        // One query runs for each kept row, so N kept rows cost N round trips on
                        // top of the staging steps.
                        DataTable dt3 = SQLDBManger.getDbHelper(DbName).Query(str).Tables[0];
                        List<Model.Belrator_UpimageDetaModel> listdata1 = new List<Model.Belrator_UpimageDetaModel>();
                        Model.Belrator_UpimageDetaModel pagedeta;
                        if (dt3 != null && dt3.Rows.Count > 0)
                        {
                            for (int j = 0; j < dt3.Rows.Count; j++)
                            {
                                pagedeta = new Model.Belrator_UpimageDetaModel();
                                pagedeta.ImgIn = dt3.Rows[j]["actionid"].ToString();
                                pagedeta.typename = dt3.Rows[j]["viewName"].ToString();
                                pagedeta.loginname = dt3.Rows[j]["urltype"].ToString();
                                pagedeta.times = dt3.Rows[j]["imgurl"].ToString();
                                pagedeta.address = dt3.Rows[j]["publicId"].ToString(); ;
                                // billdate is set only while detail rows exist, so a model with no
                                // matching promotions keeps its default billdate.
                                v.billdate = dt2.Rows[i]["billdate"].ToString();
                                // Each detail records the requested imgType and pagetype, copied
                                // from the arguments and not from the database.
                                pagedeta.publicId = imgType;
                                pagedeta.pageType = pagetype;

                                listdata1.Add(pagedeta);
                            }
                        }
                        // Lupimage is assigned even when empty, so every kept row appears in the
                        // result with a list, possibly of zero items.
                        v.Lupimage = listdata1;
                        list.Add(v);
                    }
                }
            }
            strSql2 = new StringBuilder();
            strSql2.Append("drop table Belrator_IMGTEMP");
            // If any earlier step throws, this drop is not reached and the table stays until the
            // next call's existence check drops it.
            bool res2 = (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSql2.ToString()) > 0);

            return list;
        }

        /// <summary>
        /// 获取图片
        /// </summary>
        public override List<Model.Belrator_UpimageModel> GetDataByDateDetail(string Date, string dateType, string pagetype, string DbName)
        {
            string viewType = "";
            // The dateType flag maps to a view exactly as in GetDataByTypeDetail.
            if (dateType.Equals("1"))
            {
                viewType = "v_BelratorImg_norm";
            }
            else
            {
                viewType = "v_BelratorImg_fast";
            }
            // Date is matched as quoted text against ImgDate after EscapeSql, so it must be in the
            // form the column compares equal to.
            string strupim = "SELECT  t.* FROM    " + viewType + " t  WHERE   t.ImgDate = '" + EscapeSql(Date) + "'  order by  previewitem";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(strupim).Tables[0];
            StringBuilder strSql = new StringBuilder();

            StringBuilder strSql2 = new StringBuilder();
            string strtablename = "Belrator_IMGTEMP";
            string str2 = "select case when object_id('" + strtablename + "') is null then 'none' else '' end";
            // sqltoname returns an empty string when the table exists, which triggers the drop so
            // the SELECT INTO below can succeed.
            strtablename = SQLDBManger.getDbHelper(DbName).sqltoname(str2, 0);
            if (strtablename == "")
            {
                strSql2 = new StringBuilder();
                strSql2.Append("drop table Belrator_IMGTEMP");
                bool res1 = (SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql2.ToString()) > 0);
            }

            strSql2 = new StringBuilder();
            // The staging table is rebuilt with the same column layout as in GetDataByTypeDetail,
            // which fixes the order the positional inserts fill.
            strSql.Append("SELECT  UpimageID[billId] ,   viewid[publicId],title[headline],url[url],UpImgTyId[typeId],case DateID  when 1  then ImgDate end [billdate] ,case WhetherReview when '0' then '1' else '0' end [accept] ,CustomID [customId],UpImgTyId [typeId ],");
            strSql.Append("	pagename ,title [title],[Summary] [summary],[previewimg] [pagepic],previewitem[sortid],replace(convert(nvarchar(10), UpAddTime, 120),'-','') [datatime],UpimageID[id]   INTO Belrator_IMGTEMP");
            strSql.Append(" FROM   Belrator_upImage");

            bool res = (SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString()) > 0);
            strSql = new StringBuilder();
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    strSql.Append("insert into Belrator_IMGTEMP ");
                    // Ten values per row, in order: actionid, title, Date, billdate, sortid,
                    // viewName, urltype, imgurl, billdate, billdate. The order differs from the
                    // batch in GetDataByTypeDetail.
                    strSql.Append(" select  '" + EscapeSql(dt.Rows[i]["actionid"].ToString()) + "','" + EscapeSql(dt.Rows[i]["title"].ToString()) + "','" + EscapeSql(Date) + "','" + EscapeSql(dt.Rows[i]["billdate"].ToString()) + "','" + EscapeSql(dt.Rows[i]["sortid"].ToString()) + "','" + EscapeSql(dt.Rows[i]["viewName"].ToString()) + "','" + EscapeSql(dt.Rows[i]["urltype"].ToString()) + "','" + EscapeSql(dt.Rows[i]["imgurl"].ToString()) + "','" + EscapeSql(dt.Rows[i]["billdate"].ToString()) + "','" + EscapeSql(dt.Rows[i]["billdate"].ToString()) + "' ");
                }

                bool res2 = (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSql.ToString()) > 0);
            }


            strSql2 = new StringBuilder();
            // Same summary append as in GetDataByTypeDetail; rows with no matching UpimageID in
            // Belrator_UpImageBigPic are left unchanged.
            strSql2.Append(" update Belrator_IMGTEMP set summary=summary+a.body  from   Belrator_UpImageBigPic a  where    a.UpimageID=Belrator_IMGTEMP.billId       ");

            bool res3 = (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSql2.ToString()) > 0);
            strSql2 = new StringBuilder();
            strSql2.Append(" select  *  from   Belrator_IMGTEMP ");
            DataTable dt2 = SQLDBManger.getDbHelper(DbName).Query(strSql2.ToString()).Tables[0];
            List<Model.Belrator_UpimageModel> list = new List<Model.Belrator_UpimageModel>();
            if (dt2 != null && dt2.Rows.Count > 0)
            {
                Model.Belrator_UpimageModel v = new Model.Belrator_UpimageModel();
                for (int i = 0; i < dt2.Rows.Count; i++)
                {
                    // The same sortid rule applies: only text exactly equal to "1" is skipped.
                    if (!dt2.Rows[i]["sortid"].ToString().Equals("1"))
                    {
                        v = new Model.Belrator_UpimageModel();
                        v.viewId = dt2.Rows[i]["publicId"].ToString();
                        v.viewName = dt2.Rows[i]["title"].ToString() + "" + dt2.Rows[i]["billdate"].ToString();
                        // The promotion query is the same as in GetDataByTypeDetail, keyed on each
                        // kept row's billdate and limited to promotions whose date range contains
                        // today.
                        string str = "SELECT  Belrator_upImage.viewid[publicId],Belrator_upImage.id[billId],Demogourp_NewAction.actionid,Demogourp_NewAction.actname [viewName],Demogourp_NewAction.urlpress [urltype],belrator_Wap_Introduction.imgurl [imgurl],Belrator_upImage.ImgDate[billdate]  FROM         Demogourp_NewAction LEFT JOIN   belrator_Wap_Introduction ON Demogourp_NewAction.actionid=belrator_Wap_Introduction.proid		Left Join Belrator_upImage ON Demogourp_NewAction.actcode=Belrator_upImage.actioncurrency where Belrator_upImage.ImgDate='" + EscapeSql(dt2.Rows[i]["billdate"].ToString()) + "' and convert(varchar(10),getdate(),120)>=convert(varchar(10),Belrator_upImage.Fromdate,120) and convert(varchar(10),Belrator_upImage.Todate,120)>convert(varchar(10),getdate(),120)  order by  showsort asc";
                        DataTable dt3 = SQLDBManger.getDbHelper(DbName).Query(str).Tables[0];
                        List<Model.Belrator_UpimageDetaModel> listdata1 = new List<Model.Belrator_UpimageDetaModel>();
                        Model.Belrator_UpimageDetaModel pagedeta;
                        if (dt3 != null && dt3.Rows.Count > 0)
                        {
                            for (int j = 0; j < dt3.Rows.Count; j++)
                            {
                                pagedeta = new Model.Belrator_UpimageDetaModel();
                                pagedeta.ImgIn = dt3.Rows[j]["actionid"].ToString();
                                pagedeta.typename = dt3.Rows[j]["viewName"].ToString();
                                pagedeta.loginname = dt3.Rows[j]["urltype"].ToString();
                                pagedeta.times = dt3.Rows[j]["imgurl"].ToString();
                                pagedeta.address = dt3.Rows[j]["publicId"].ToString(); ;
                                v.billdate = dt2.Rows[i]["billdate"].ToString();
                                // Details here carry the Date argument as publicId, where
                                // GetDataByTypeDetail stores imgType.
                                pagedeta.publicId = Date;
                                pagedeta.pageType = pagetype;

                                listdata1.Add(pagedeta);
                            }
                        }
                        v.Lupimage = listdata1;
                        list.Add(v);
                    }
                }
            }

            strSql2 = new StringBuilder();
            strSql2.Append("drop table Belrator_IMGTEMP");
            // The staging table is removed before returning, so the next call starts without it.
            bool res4 = (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSql2.ToString()) > 0);
return list;
        }

        /// <summary>
        /// 按客户类型获取图片
        /// </summary>
        public override DataTable GetImageByCusDETAIL(string BTYPEID, string choosetype, string DbName)
        {

            string viewType = "";
            // As in the other methods, only "1" picks v_BelratorImg_norm; any other value picks
            // v_BelratorImg_fast.
            if (choosetype.Equals("1"))
            {
                viewType = "v_BelratorImg_norm";
            }
            else
            {
                viewType = "v_BelratorImg_fast";
            }

            // The first two characters of BTYPEID pick a token: "01" gives "[01]", "02" gives
            // "[02]", anything else gives "[03]". The token, wrapped in commas, must appear in
            // t.BTYPEID. For BTYPEID "0205" the search text is ",[02],", which matches
            // ",[01],[02]," but not "[02]" stored without surrounding commas.
            string strupim = "SELECT  t.* FROM    " + viewType + " t  WHERE   CHARINDEX(','+(CASE left('" + EscapeSql(BTYPEID) + "',2) WHEN '01' THEN '[01]'  WHEN '02' THEN '[02]' ELSE '[03]' END)+',',t.BTYPEID)>0   order by  previewitem";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(strupim).Tables[0];
            // The raw view rows are returned unmapped, in previewitem order, and no staging table
            // is used.
            return dt;
        }


    } 
}
