/*
 * Two methods build lists of image models by staging rows in the scratch table
 * Belrator_Bigimage_Bigtype of the database named by DbName. Each reads grouped view rows from a
 * year or history table and empties or creates the scratch table. It then inserts one row per
 * source row, copies Img from Belrator_res_bigImage where cnName equals BIGTYPE, and reads back
 * the rows that got an image, grouping details by billdate. Both methods share the scratch table,
 * so each call clears it, fills it, reads it and truncates it again before returning. A third
 * method returns raw image rows for one faceID without staging.
 */
using System;
using System.Data;
using System.Text;
using DBUtility.DBManager;
using System.Collections.Generic;
using Model;
namespace DBUtility.WEBEditionName
{
    public partial class WebEditionRepository:BaseWEBEditionName
    {
        #region 扩展方法


        /// <summary>
        /// 根据图片类型获取图片信息
        /// </summary>
        /// <param name="imgType"></param>
        /// <param name="dateType"></param>
        /// <param name="pagetype"></param>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override List<Belrator_UpimageModel> GetDataByTypeDetail(string imgType, string dateType, string pagetype, string DbName)
        {
            #region
            string tablename = "";
            // Only the exact, case-sensitive text "year" selects the ytz table; any other value,
            // including "Year" or an empty string, selects yhis. A null dateType throws here,
            // before any SQL runs.
            if (dateType.Equals("year"))
            {
                tablename = "ytz_Belrator_res_Image";
            }
            else {
                tablename = "yhis_Belrator_res_Image";
            }
            // A null imgType becomes an empty string, and single quotes are doubled so the value
            // stays inside its literal. Grouping on VIEWID, VIEWNAME and the converted date turns
            // duplicates of one view on one date into a single row, newest date first.
            string sql = "select VIEWID,VIEWNAME,convert(datestr , date)as date from " + tablename + "  where  PUBLICID='" + (imgType ?? "").Replace("'", "''") + "' group by Viewid,VIEWNAME,convert(datestr , date)  order by  date  desc ";
            // Tables[0] is the first result set of the query; the rows drive the insert loop
            // below.
            DataTable dtinfo = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            StringBuilder strtemp = new StringBuilder();
            #region
            StringBuilder strcg = new StringBuilder();
            string typenuame = "";
            // The existence probe looks up a user table (type 'U') by name in sys.objects. The
            // truncate below runs only when the probe finds the table; the create skips it then.
            string strtype = "select name c  from sys.objects where name='Belrator_Bigimage_Bigtype' and type='U' ";
            // The probe's single value is compared with the table name, and only an exact match
            // leads to the truncate, so after this step and the create below the table is empty
            // either way.
            typenuame = SQLDBManger.getDbHelper(DbName).sqltoname(strtype, 0);
            if (typenuame.Equals("Belrator_Bigimage_Bigtype"))
            {
                strcg = new StringBuilder ();
                strcg.Append("truncate table Belrator_Bigimage_Bigtype");
                bool bisok= SQLDBManger.getDbHelper(DbName).ExecuteSql(strcg.ToString())>0?true:false ;
            }
            strcg = new StringBuilder();
            // The object_id guard makes the create a no-op when the table exists, so these two
            // steps together leave an empty table on the first call and on later calls alike.
            strcg.Append("if object_id('Belrator_Bigimage_Bigtype','U') is null create table Belrator_Bigimage_Bigtype (");
            // ID is an identity key, so it is left out of the insert column list and numbered by
            // the server.
            strcg.Append("ID int IDENTITY (1,1) PRIMARY KEY NOT NULL,");
            strcg.Append("ImgIn VARCHAR (10),");
            strcg.Append("Img varbinary (MAX),");
            strcg.Append("faceid VARCHAR (32),");
            strcg.Append("userid VARCHAR (32),");
            strcg.Append("cnName VARCHAR (32),");
            strcg.Append("billdate VARCHAR (32),");
            strcg.Append("loginname VARCHAR (32),");
            strcg.Append("times varchar(32),");
            strcg.Append("typename varchar(32) ");
            strcg.Append(")");
            int icl = SQLDBManger.getDbHelper(DbName).ExecuteSql(strcg.ToString());
            #endregion
            strtemp = new StringBuilder();
            // With no source rows nothing is inserted, the table stays empty, and the method ends
            // up returning an empty list.
            if (dtinfo.Rows.Count > 0)
            {
                for (int i = 0; i < dtinfo.Rows.Count; i++)
                {
                    // Every row's INSERT is appended to one batch, which is sent in a single call
                    // after the loop.
                    strtemp.Append(" INSERT INTO Belrator_Bigimage_Bigtype(ImgIn,faceid,userid,cnName,billdate,loginname,times,typename)values ( ");
                    // Each value is wrapped in single quotes with embedded quotes doubled, and the
                    // closing quote of one value is written together with the opening quote of the
                    // next.
                    strtemp.Append("'" + dtinfo.Rows[i]["faceid"].ToString().Replace("'", "''") + "','");
                    strtemp.Append("" + dtinfo.Rows[i]["VIEWNAME"].ToString().Replace("'", "''") + "','");
                    strtemp.Append("" + dtinfo.Rows[i]["billdate"].ToString().Replace("'", "''") + "','");
                    strtemp.Append("" + dtinfo.Rows[i]["Img"].ToString().Replace("'", "''") + "','");
                    strtemp.Append("" + dtinfo.Rows[i]["typename"].ToString().Replace("'", "''") + "','");
                    strtemp.Append("" + dtinfo.Rows[i]["loginname"].ToString().Replace("'", "''") + "','");
                    strtemp.Append("" + dtinfo.Rows[i]["times"].ToString().Replace("'", "''") + "','");
                    strtemp.Append("" + dtinfo.Rows[i]["times"].ToString().Replace("'", "''") + "','");
                    strtemp.Append("" + dtinfo.Rows[i]["typename"].ToString().Replace("'", "''") + "','");
                    // The request's imgType closes the value list of every inserted row.
                    strtemp.Append("" + (imgType ?? "").Replace("'", "''") + "')  ");
                }
                bool bcl = SQLDBManger.getDbHelper(DbName).ExecuteSql(strtemp.ToString())>0?true:false ;
            }
            strtemp = new StringBuilder();
            // Each staged row whose cnName equals a BIGTYPE in Belrator_res_bigImage receives that
            // row's Img. For example, a staged row with cnName 'A' gets the image stored under
            // BIGTYPE 'A'. Rows with no match keep a null Img.
            strtemp.Append("update  Belrator_Bigimage_Bigtype set Img=B.Img ");
            strtemp.Append("from Belrator_Bigimage_Bigtype A,Belrator_res_bigImage B ");
            strtemp.Append("where A.cnName=B.BIGTYPE ");
            bool bcup = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strtemp.ToString())>0?true:false ;
            strtemp = new StringBuilder();
            // Only rows that received an image in the update are read back; unmatched rows drop
            // out of the result here.
            strtemp.Append("select ImgIn,faceid,userid,cnName,billdate,loginname,times,typename,Img from Belrator_Bigimage_Bigtype where Img is not  null ");
            DataTable dt1 = SQLDBManger.getDbHelper(DbName).Query(strtemp.ToString()).Tables[0];
            List<Belrator_UpimageModel> ListReturn = new List<Belrator_UpimageModel>();
            if (dt1 != null && dt1.Rows.Count > 0)
            {
                Belrator_UpimageModel itm = new Belrator_UpimageModel();
                for (int i = 0; i < dt1.Rows.Count; i++) {
                    // A row whose Img converts to the text "-1" produces no model.
                    if (!dt1.Rows[i]["Img"].ToString().Equals("-1"))
                    {
                        itm = new Belrator_UpimageModel();
                        itm.viewId = dt1.Rows[i]["ImgIn"].ToString();
                        // The display name joins faceid and billdate around the literal "X图"; for
                        // faceid "F1" and billdate "B1" it reads "F1X图B1".
                        itm.viewName = dt1.Rows[i]["faceid"].ToString() + "X图" + dt1.Rows[i]["billdate"].ToString();
                        string strsql = "select faceid,userid,cnName,billdate,loginname,times,typename ";
                        // This query has no Img filter, so it returns every staged row with the
                        // same billdate, including rows without an image. Items that share a
                        // billdate therefore get equal detail lists.
                        strsql += "  from Belrator_Bigimage_Bigtype where billdate='" + dt1.Rows[i]["billdate"].ToString().Replace("'", "''") + "' ";
                        DataTable dtdetail = SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0];
                        List<Belrator_UpimageDetaModel> Lupdetail = new List<Belrator_UpimageDetaModel>();
                        Belrator_UpimageDetaModel upd = new Belrator_UpimageDetaModel();
                        if ((dtdetail != null) && (dtdetail.Rows.Count > 0))
                        {
                            for (int a = 0; a < dtdetail.Rows.Count; a++)
                            {
                                upd = new Belrator_UpimageDetaModel();
                                // ImgIn of the detail is filled from the faceid column, not from
                                // the ImgIn column.
                                upd.ImgIn = dtdetail.Rows[a]["faceid"].ToString();
                                upd.typename = dtdetail.Rows[a]["typename"].ToString();
                                upd.loginname = dtdetail.Rows[a]["loginname"].ToString();
                                upd.times = dtdetail.Rows[a]["times"].ToString();
                                // address receives the same times value, because the detail query
                                // selects no address column.
                                upd.address = dtdetail.Rows[a]["times"].ToString();
                                // billdate is set only inside this loop, so an item whose detail
                                // query returns no rows keeps the model's default billdate.
                                itm.billdate = dt1.Rows[i]["billdate"].ToString();
                                // publicId carries the image type the caller asked for, and
                                // pageType is passed through unchanged.
                                upd.publicId = imgType;
                                upd.pageType = pagetype;
                                Lupdetail.Add(upd);
                            }
                        }
                        itm.Lupimage = Lupdetail;
                        ListReturn.Add(itm);
                    }
                }
            }

            //清空表，为下次查询准备
            strcg = new StringBuilder();
            // The results are already held in memory as models, so emptying the table here loses
            // nothing and leaves it empty for the next call of either method.
            strcg.Append("truncate table Belrator_Bigimage_Bigtype");
            bool bisok2 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strcg.ToString()) > 0 ? true : false;
            #endregion
            return ListReturn;
        }


        /// <summary>
        /// 根据时间信息获取图片信息
        /// </summary>
        /// <param name="Date"></param>
        /// <param name="dateType"></param>
        /// <param name="pagetype"></param>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override List<Belrator_UpimageModel> GetDataByDateDetail(string Date, string dateType, string pagetype, string DbName)
        {
            #region 
            string tablename = "";
            // As in GetDataByTypeDetail, only the exact text "year" picks the ytz table, and a
            // null dateType throws.
            if (dateType.Equals("year"))
            {
                tablename = "ytz_Belrator_res_Image";
            }
            else
            {
                tablename = "yhis_Belrator_res_Image";
            }
            // The filter compares the converted date with the caller's Date string, so only views
            // on that one date are read. A null Date becomes an empty string, and single quotes
            // are doubled.
            string sql = "select VIEWID,VIEWNAME,convert(datestr , date)as date from " + tablename + "  where   convert(datestr , date)= '" + (Date ?? "").Replace("'", "''") + "'  group by Viewid,VIEWNAME,convert(datestr , date)  order by  date  desc ";
            DataTable dtinfo = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            StringBuilder strtemp = new StringBuilder();
            #region
            StringBuilder strcg = new StringBuilder();
            string typenuame = "";
            // The probe and create below follow the same steps as in GetDataByTypeDetail, so the
            // scratch table is empty before any insert.
            string strtype = "select name c  from sys.objects where name='Belrator_Bigimage_Bigtype' and type='U' ";
            typenuame = SQLDBManger.getDbHelper(DbName).sqltoname(strtype, 0);
            if (typenuame.Equals("Belrator_Bigimage_Bigtype"))
            {
                strcg = new StringBuilder();
                strcg.Append("truncate table Belrator_Bigimage_Bigtype");
                bool bisok = SQLDBManger.getDbHelper(DbName).ExecuteSql(strcg.ToString()) > 0 ? true : false;
            }
            strcg = new StringBuilder();
            strcg.Append("if object_id('Belrator_Bigimage_Bigtype','U') is null create table Belrator_Bigimage_Bigtype (");
            strcg.Append("ID int IDENTITY (1,1) PRIMARY KEY NOT NULL,");
            strcg.Append("ImgIn VARCHAR (10),");
            strcg.Append("Img varbinary (MAX),");
            strcg.Append("faceid VARCHAR (32),");
            strcg.Append("userid VARCHAR (32),");
            strcg.Append("cnName VARCHAR (32),");
            strcg.Append("billdate VARCHAR (32),");
            strcg.Append("loginname VARCHAR (32),");
            strcg.Append("times varchar(32),");
            strcg.Append("typename varchar(32) ");
            strcg.Append(")");
            int icl = SQLDBManger.getDbHelper(DbName).ExecuteSql(strcg.ToString());
            #endregion
            strtemp = new StringBuilder();
            // With no source rows for the date nothing is inserted, and the result is an empty
            // list.
            if (dtinfo.Rows.Count > 0)
            {
                for (int i = 0; i < dtinfo.Rows.Count; i++)
                {
                    strtemp.Append(" INSERT INTO Belrator_Bigimage_Bigtype(ImgIn,faceid,userid,cnName,billdate,loginname,times,typename)values ( ");
                    strtemp.Append("'" + dtinfo.Rows[i]["faceid"].ToString().Replace("'", "''") + "','");
                    strtemp.Append("" + dtinfo.Rows[i]["VIEWNAME"].ToString().Replace("'", "''") + "','");
                    // Unlike GetDataByTypeDetail, the caller's Date is written as the third value
                    // of each row, and the value list ends with billdate instead of the request's
                    // type.
                    strtemp.Append("" + (Date ?? "").Replace("'", "''") + "','");
                    strtemp.Append("" + dtinfo.Rows[i]["billdate"].ToString().Replace("'", "''") + "','");
                    strtemp.Append("" + dtinfo.Rows[i]["Img"].ToString().Replace("'", "''") + "','");
                    strtemp.Append("" + dtinfo.Rows[i]["typename"].ToString().Replace("'", "''") + "','");
                    strtemp.Append("" + dtinfo.Rows[i]["loginname"].ToString().Replace("'", "''") + "','");
                    strtemp.Append("" + dtinfo.Rows[i]["times"].ToString().Replace("'", "''") + "','");
                    strtemp.Append("" + dtinfo.Rows[i]["billdate"].ToString().Replace("'", "''") + "','");
                    strtemp.Append("" + dtinfo.Rows[i]["billdate"].ToString().Replace("'", "''") + "')  ");
                }
                // The whole batch of INSERT statements is sent in one call.
                bool bcl = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strtemp.ToString()) > 0 ? true : false;
            }
            strtemp = new StringBuilder();
            // The image copy joins cnName to BIGTYPE exactly as in GetDataByTypeDetail; staged
            // rows without a match keep a null Img and are filtered out by the next select.
            strtemp.Append("update  Belrator_Bigimage_Bigtype set Img=B.Img ");
            strtemp.Append("from Belrator_Bigimage_Bigtype A,Belrator_res_bigImage B ");
            strtemp.Append("where A.cnName=B.BIGTYPE ");
            bool bcup = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strtemp.ToString()) > 0 ? true : false;
            strtemp = new StringBuilder();
            strtemp.Append("select ImgIn,faceid,userid,cnName,billdate,loginname,times,typename,Img from Belrator_Bigimage_Bigtype where Img is not  null ");
            DataTable dt1 = SQLDBManger.getDbHelper(DbName).Query(strtemp.ToString()).Tables[0];
            List<Belrator_UpimageModel> ListReturn = new List<Belrator_UpimageModel>();
            if (dt1 != null && dt1.Rows.Count > 0)
            {
                Belrator_UpimageModel itm = new Belrator_UpimageModel();
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    if (!dt1.Rows[i]["Img"].ToString().Equals("-1"))
                    {
                        itm = new Belrator_UpimageModel();
                        itm.viewId = dt1.Rows[i]["ImgIn"].ToString();
                        itm.viewName = dt1.Rows[i]["faceid"].ToString() + "X图" + dt1.Rows[i]["billdate"].ToString();
                        string strsql = "select faceid,userid,cnName,billdate,loginname,times,typename ";
                        // All staged rows with the same billdate become details of this item,
                        // whether or not they received an image.
                        strsql += "  from Belrator_Bigimage_Bigtype where billdate='" + dt1.Rows[i]["billdate"].ToString().Replace("'", "''") + "' ";
                        DataTable dtdetail = SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0];
                        List<Belrator_UpimageDetaModel> Lupdetail = new List<Belrator_UpimageDetaModel>();
                        Belrator_UpimageDetaModel upd = new Belrator_UpimageDetaModel();
                        if ((dtdetail != null) && (dtdetail.Rows.Count > 0))
                        {
                            for (int a = 0; a < dtdetail.Rows.Count; a++)
                            {
                                upd = new Belrator_UpimageDetaModel();
                                upd.ImgIn = dtdetail.Rows[a]["faceid"].ToString();
                                upd.typename = dtdetail.Rows[a]["typename"].ToString();
                                upd.loginname = dtdetail.Rows[a]["loginname"].ToString();
                                upd.times = dtdetail.Rows[a]["times"].ToString();
                                upd.address = dtdetail.Rows[a]["times"].ToString();
                                itm.billdate = dt1.Rows[i]["billdate"].ToString();
                                // publicId here carries the requested date rather than an image
                                // type.
                                upd.publicId = Date;
                                upd.pageType = pagetype;
                                Lupdetail.Add(upd);
                            }
                        }
                        itm.Lupimage = Lupdetail;
                        ListReturn.Add(itm);
                    }
                }
            }
            #endregion

            //清空表，为下次查询准备
            strcg = new StringBuilder();
            // Truncating after the list is built leaves the shared scratch table empty for the
            // next call.
            strcg.Append("truncate table Belrator_Bigimage_Bigtype");
            bool bisok2 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strcg.ToString()) > 0 ? true : false;
            return ListReturn;
        }

        /// <summary>
        /// Picks the table in the same way from choosetype ("year" for ytz, anything else for yhis)
        /// and returns the raw DataTable of image rows whose faceID equals BTYPEID, newest date
        /// first. No scratch table is involved, and a null BTYPEID becomes an empty string with
        /// single quotes doubled.
        /// </summary>
        public override DataTable GetImageByCusDETAIL(string BTYPEID, string choosetype, string DbName)
        {
            string tablename = "";
            if (choosetype.Equals("year"))
            {
                tablename = "ytz_Belrator_res_Image";
            }
            else {
                tablename = "yhis_Belrator_res_Image";
            }
            string sql = "select ImgIn,FaceID,userId,cnName,loginname,times,typename,billdate,address from  "+ tablename + " where faceID='" + (BTYPEID ?? "").Replace("'", "''") + "' order by date desc";
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }
    }
}
#endregion
