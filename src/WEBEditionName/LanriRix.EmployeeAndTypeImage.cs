/*
 * Builds lists of grouped image uploads from one run of database steps, filtered either by a
 * project identifier or by an image type name. Each method picks a 7-day or 30-day base query and
 * reads the matching remote upload rows. It copies new upload points into pms_projectevent, then
 * copies the remote rows into ot_upimage unless an equal row is already stored. Next it rewrites
 * stored image names so that _MED. and _LOW. variants read as _ORG., reloads ot_upimage, and turns
 * each row into a group model that holds the detail images for that day. Every statement goes
 * through the helper that SQLDBManger.getDbHelper returns for DbName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Data;
using Model;

namespace DBUtility.WEBEditionName
{
    public partial class LanriRix : BaseWEBEditionName
    {
        #region 按人员
        /// <summary>
        /// 按人员
        /// </summary>
        /// <returns></returns>
        public override List<Belrator_UpimageModel> GetDataByEmpDetail(string eTypeid, string dateType, string pagetype, string DbName)
        {
            // Returns one model for each ot_upimage row of project eTypeid whose ProjectID is not
            // "MY"; pagetype is only copied onto each detail. A null dateType throws before any
            // query runs.
            string excsql = "";


            // Only a value equal to date7 selects s7days; any other value, including an unknown
            // one, falls back to s30days.
            if (dateType.Equals(date7))
            {
                excsql = s7days;
            }
            else
            {
                excsql = s30days;
            }
            // The base query gets a ProjectID filter and a GROUP BY over parentid, ImgIn,
            // typename, loginname, IMGADDRESS and SHOOTDATE, so rows that agree on all six
            // collapse into one, newest V_DATE first.
            string sql = string.Format(@"   {0}   
and ProjectID='{1}'
GROUP BY parentid, ImgIn, typename,
 loginname,IMGADDRESS,SHOOTDATE   ORDER BY V_DATE desc", excsql, EscapeSql(eTypeid));

            // Only the first result table is used; its rows feed the batch of ot_upimage inserts
            // further down.
            DataTable dtRemote = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            StringBuilder strSqlup = new StringBuilder();
            StringBuilder strSqlInsert = new StringBuilder();
            string mydbname = "MY";

            // The lookup reads the pms_edition row flagged ISHQ=1 and yields @MY when its NAME
            // equals @EDITIONNAME, else @OTHER. No parameter values are passed here, and only a
            // result equal to "MY" triggers the flag update.
            string getdbnameSql = @"select 
  CASE WHEN  NAME  =@EDITIONNAME  THEN  @MY  
  else  @OTHER END AS  dbname from   pms_edition WHERE   ISHQ=1";

            // sqltoname reads column 0 of the lookup result, replacing the "MY" start value.
            mydbname = SQLDBManger.getDbHelper(DbName).sqltoname(getdbnameSql, 0);
            if (mydbname.Equals("MY"))
            {
                //我自己就是在本地

                strSqlup = new StringBuilder();
                // Marks pending item-type 1 events as synced; the same statement runs again at the
                // end of the method whatever the lookup returned.
                strSqlup.Append(" update pms_projectevent  set IsSysnLocalImgtFlag=1 where IsSysnLocalImgtFlag=0 and ItemType=1 ");
                bool b = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSqlup.ToString()) > 0;
            }


            strSqlup = new StringBuilder();

            // Copies each t_root_upimage_point row with ItemType 4 or 5 and PicPlace 0 or 1 into
            // pms_projectevent as item type 1, with its id kept in UPID. The NOT EXISTS on UPID
            // means repeat calls insert each point once. This copy is not limited to eTypeid or
            // the date window.
            strSqlup.Append("insert into    "
                                + " pms_projectevent (ItemType,UPImage,CreateTime,CreateMan,PID,tablename,IMGADDRESS,CurLat,CurLng,SHOOTDATE,ProjectID,PicPlace,TSource,UPID)   select "
                                + " 1,ImgIn,V_DATE,loginname,UserId,typename,IMGADDRESS,CurLat,CurLng,SHOOTDATE,ProjectID,PicPlace,POINTTYPE,uimg.id"
                                + " FROM [t_root_upimage_point] uimg WHERE   not  exists(select *  from  pms_projectevent  p where  p.UPID=uimg.id)  and  ItemType in (4,5) and PicPlace  in (0,1) ");
            int v = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSqlup.ToString());

            if (dtRemote.Rows.Count > 0)
            {
                for (int i = 0; i < dtRemote.Rows.Count; i++)
                {
                    // One guarded INSERT…SELECT is appended per remote row into a single batch
                    // string, so an empty dtRemote sends no inserts.
                    strSqlInsert.Append(" insert into   ot_upimage(ImgIn,BillId,BillDate,ProjectID,typename,loginname,times,IMGADDRESS,GroupName,GroupID) ");
                    // Skips the row when ot_upimage already holds the same BillId (the remote
                    // parentid) and GroupID (eTypeid), with an ImgIn equal to this name after
                    // _MED./_LOW. become _ORG. Because stored names are normalized right after, a
                    // remote "x_LOW.jpg" matches a stored "x_ORG.jpg" on later calls. GroupName
                    // takes loginname, and every value passes through EscapeSql before it is
                    // quoted.
                    strSqlInsert.Append(string.Format(@" select '{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}' where not exists(select 1 from ot_upimage where BillId='{1}' and GroupID='{9}' and ImgIn=REPLACE(REPLACE('{0}','_MED.','_ORG.') ,'_LOW.','_ORG.'));",
                                              EscapeSql(dtRemote.Rows[i]["ImgIn"].ToString())
                                              , EscapeSql(dtRemote.Rows[i]["parentid"].ToString())
                                              , EscapeSql(dtRemote.Rows[i]["BillDate"].ToString())
                                              , EscapeSql(dtRemote.Rows[i]["ProjectID"].ToString())
                                              , EscapeSql(dtRemote.Rows[i]["typename"].ToString())
                                              , EscapeSql(dtRemote.Rows[i]["loginname"].ToString())
                                              , EscapeSql(dtRemote.Rows[i]["times"].ToString())
                                              , EscapeSql(dtRemote.Rows[i]["IMGADDRESS"].ToString())
                                              , EscapeSql(dtRemote.Rows[i]["loginname"].ToString())
                                              , EscapeSql(eTypeid)
                                              ));

                }
                // The whole batch of statements goes to the database in one call.
                bool b1 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSqlInsert.ToString()) > 0;
            }

            strSqlup = new StringBuilder();
            // Rewrites ImgIn and ManageMobileImage for every ot_upimage row with PicPlace 0 or 1,
            // in any project. The nested REPLACE handles both suffixes in one pass; for example,
            // "p_MED.jpg" becomes "p_ORG.jpg".
            strSqlup.Append(@" update  ot_upimage set   ImgIn =REPLACE(REPLACE(ImgIn,'_MED.','_ORG.') ,'_LOW.','_ORG.'),ManageMobileImage =REPLACE(REPLACE(ManageMobileImage,'_MED.','_ORG.') ,'_LOW.','_ORG.') where PicPlace in (0,1) ");

            bool bb = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSqlup.ToString()) > 0;

            strSqlup = new StringBuilder();
            // Reloads this project's PicPlace 0 and 1 rows, newest BillDate first, including rows
            // stored by earlier calls.
            strSqlup.Append(string.Format(" select  * from   ot_upimage where PicPlace in (0,1) and ProjectID='{0}' order by  BillDate desc ", EscapeSql(eTypeid)));

            DataTable dtUpimage = SQLDBManger.getDbHelper(DbName).Query(strSqlup.ToString()).Tables[0];
            List<Belrator_UpimageModel> l = new List<Belrator_UpimageModel>();
            // A null or empty result yields an empty list, and the final flag update still runs.
            if (dtUpimage != null && dtUpimage.Rows.Count > 0)
            {
                Belrator_UpimageModel model = new Belrator_UpimageModel();
                for (int i = 0; i < dtUpimage.Rows.Count; i++)
                {
                    // Rows whose ProjectID is the literal "MY" are left out of the result.
                    if (!dtUpimage.Rows[i]["ProjectID"].ToString().Equals("MY"))
                    {
                        model = new Belrator_UpimageModel();
                        model.viewId = dtUpimage.Rows[i]["BillId"].ToString();
                        // Joins GroupName and the raw BillDate text with one space; for example,
                        // GroupName G and BillDate D give "G D".
                        model.viewName = dtUpimage.Rows[i]["GroupName"].ToString() + " " + dtUpimage.Rows[i]["BillDate"].ToString();

                        // The details are every ot_upimage row with PicPlace 0 whose BillDate lies
                        // from this row's BillDate through date(BillDate,'+1 day'). The query has
                        // no project or GroupID filter, and it is rerun for each summary row, even
                        // when several rows share a BillDate.
                        string sqlDateAndPageType = string.Format(@" select * from  ot_upimage  as u where u.BillDate   between '{0}' and  date('{0}','+1 day')
and  u.PicPlace=0

", EscapeSql(dtUpimage.Rows[i]["BillDate"].ToString()));


                        DataTable dtTable = SQLDBManger.getDbHelper(DbName).Query(sqlDateAndPageType).Tables[0];

                        List<Belrator_UpimageDetaModel> l1 = new List<Belrator_UpimageDetaModel>();

                        Belrator_UpimageDetaModel modelDetail = new Belrator_UpimageDetaModel();
                        if (dtTable != null && dtTable.Rows.Count > 0)
                        {
                            for (int j = 0; j < dtTable.Rows.Count; j++)
                            {
                                modelDetail = new Belrator_UpimageDetaModel();
                                modelDetail.ImgIn = dtTable.Rows[j]["ImgIn"].ToString();
                                modelDetail.typename = dtTable.Rows[j]["typename"].ToString();
                                modelDetail.loginname = dtTable.Rows[j]["loginname"].ToString();
                                modelDetail.times = dtTable.Rows[j]["times"].ToString();
                                modelDetail.address = dtTable.Rows[j]["IMGADDRESS"].ToString();
                                // billdate is set only inside this loop, so a summary with no
                                // detail rows keeps whatever Belrator_UpimageModel starts billdate
                                // as.
                                model.billdate = dtUpimage.Rows[i]["BillDate"].ToString();
                                // Each detail carries the filter value as publicId and the
                                // caller's pagetype as pageType, so all details from one call
                                // share that pair.
                                modelDetail.publicId = eTypeid;
                                modelDetail.pageType = pagetype;
                                l1.Add(modelDetail);
                            }

                        }


                        model.Lupimage = l1;
                        l.Add(model);
                    }
                }


            }

            // Runs on every call, so item-type 1 events with flag 0 end with
            // IsSysnLocalImgtFlag=1. This includes rows inserted above if they start at 0.
            strSqlup = new StringBuilder();
            strSqlup.Append(" update pms_projectevent  set IsSysnLocalImgtFlag=1 where IsSysnLocalImgtFlag=0 and ItemType=1 ");
            bool b2 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSqlup.ToString()) > 0;
            return l;

        }

        #endregion

        #region 按分类

        /// <summary>
        /// 按分类
        /// </summary>
        /// <returns></returns>
        public override List<Belrator_UpimageModel> GetDataByTypeDetail(string imgType, string dateType, string pagetype, string DbName)
        {
            // Follows the same steps as GetDataByEmpDetail, but filters on the image type name
            // imgType, which is matched against typename in both the remote query and the reload.
            string excsql = "";
            if (dateType.Equals(date7))
            {
                excsql = s7days;
            }
            else
            {
                excsql = s30days;
            }
            // Uses the same grouping as the per-project method, with the ProjectID filter replaced
            // by a typename filter.
            string sql = string.Format(@"   {0}   
and  typename='{1}'
GROUP BY parentid, ImgIn, typename,
 loginname,IMGADDRESS,SHOOTDATE  order by  V_DATE desc", excsql, EscapeSql(imgType));

            DataTable dtRemote = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            StringBuilder strSqlup = new StringBuilder();
            StringBuilder strSqlInsert = new StringBuilder();
            string mydbname = "MY";

            string getdbnameSql = @"select 
  CASE WHEN  NAME  =@EDITIONNAME  THEN  @MY  
  else  @OTHER END AS  dbname from   pms_edition WHERE   ISHQ=1";

            // Uses the same edition check: only a lookup result of "MY" runs the early flag
            // update.
            mydbname = SQLDBManger.getDbHelper(DbName).sqltoname(getdbnameSql, 0);
            if (mydbname.Equals("MY"))
            {
                //我自己就是在本地

                strSqlup = new StringBuilder();
                strSqlup.Append(" update pms_projectevent  set IsSysnLocalImgtFlag=1 where IsSysnLocalImgtFlag=0 and ItemType=1 ");
                bool b = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSqlup.ToString()) > 0;
            }


            strSqlup = new StringBuilder();

            // Runs the same copy into pms_projectevent as the per-project method; imgType does not
            // limit it.
            strSqlup.Append("insert into    "
                                + " pms_projectevent (ItemType,UPImage,CreateTime,CreateMan,PID,tablename,IMGADDRESS,CurLat,CurLng,SHOOTDATE,ProjectID,PicPlace,TSource,UPID)   select "
                                + " 1,ImgIn,V_DATE,loginname,UserId,typename,IMGADDRESS,CurLat,CurLng,SHOOTDATE,ProjectID,PicPlace,POINTTYPE,uimg.id"
                                + " FROM [t_root_upimage_point] uimg WHERE   not  exists(select *  from  pms_projectevent  p where  p.UPID=uimg.id)  and  ItemType in (4,5) and PicPlace  in (0,1) ");
            int v = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSqlup.ToString());



            if (dtRemote.Rows.Count > 0)
            {
                for (int i = 0; i < dtRemote.Rows.Count; i++)
                {
                    strSqlInsert.Append(" insert into   ot_upimage(ImgIn,BillId,BillDate,ProjectID,typename,loginname,times,IMGADDRESS,GroupName,GroupID) ");
                    // Here GroupName holds typename and the duplicate check's GroupID is imgType.
                    // A row stored by the per-project method blocks this insert only when its
                    // GroupID equals imgType.
                    strSqlInsert.Append(string.Format(@" select '{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}' where not exists(select 1 from ot_upimage where BillId='{1}' and GroupID='{9}' and ImgIn=REPLACE(REPLACE('{0}','_MED.','_ORG.') ,'_LOW.','_ORG.'));",
                                              EscapeSql(dtRemote.Rows[i]["ImgIn"].ToString())
                                              , EscapeSql(dtRemote.Rows[i]["parentid"].ToString())
                                              , EscapeSql(dtRemote.Rows[i]["BillDate"].ToString())
                                              , EscapeSql(dtRemote.Rows[i]["ProjectID"].ToString())
                                              , EscapeSql(dtRemote.Rows[i]["typename"].ToString())
                                              , EscapeSql(dtRemote.Rows[i]["loginname"].ToString())
                                              , EscapeSql(dtRemote.Rows[i]["times"].ToString())
                                              , EscapeSql(dtRemote.Rows[i]["IMGADDRESS"].ToString())
                                              , EscapeSql(dtRemote.Rows[i]["typename"].ToString())
                                              , EscapeSql(imgType)
                                              ));

                }
                bool b1 = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSqlInsert.ToString()) > 0;
            }
            strSqlup = new StringBuilder();
            // Applies the same _MED./_LOW. to _ORG. rewrite to all PicPlace 0 and 1 rows.
            strSqlup.Append(@" update  ot_upimage set   ImgIn =REPLACE(REPLACE(ImgIn,'_MED.','_ORG.') ,'_LOW.','_ORG.'),ManageMobileImage =REPLACE(REPLACE(ManageMobileImage,'_MED.','_ORG.') ,'_LOW.','_ORG.') where   PicPlace in (0,1) ");

            bool bb = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSqlup.ToString()) > 0;


            strSqlup = new StringBuilder();
            // Reloads rows of this type name with PicPlace 0 or 1, newest BillDate first.
            strSqlup.Append(string.Format(" select  * from   ot_upimage where PicPlace in (0,1) and typename='{0}' order by  BillDate desc ", EscapeSql(imgType)));

            DataTable dtUpimage = SQLDBManger.getDbHelper(DbName).Query(strSqlup.ToString()).Tables[0];
            List<Belrator_UpimageModel> l = new List<Belrator_UpimageModel>();
            if (dtUpimage != null && dtUpimage.Rows.Count > 0)
            {
                Belrator_UpimageModel model = new Belrator_UpimageModel();
                for (int i = 0; i < dtUpimage.Rows.Count; i++)
                {
                    // Leaves out rows whose ProjectID is "MY", as in the per-project method.
                    if (!dtUpimage.Rows[i]["ProjectID"].ToString().Equals("MY"))
                    {
                        model = new Belrator_UpimageModel();
                        model.viewId = dtUpimage.Rows[i]["BillId"].ToString();
                        model.viewName = dtUpimage.Rows[i]["GroupName"].ToString() + " " + dtUpimage.Rows[i]["BillDate"].ToString();

                        // Uses the same day window: PicPlace 0 rows of any type whose BillDate
                        // falls from this BillDate through one day later.
                        string sqlDateAndPageType = string.Format(@" select * from  ot_upimage  as u where u.BillDate   between '{0}' and  date('{0}','+1 day')
and  u.PicPlace=0

", EscapeSql(dtUpimage.Rows[i]["BillDate"].ToString()));


                        DataTable dtTable = SQLDBManger.getDbHelper(DbName).Query(sqlDateAndPageType).Tables[0];

                        List<Belrator_UpimageDetaModel> l1 = new List<Belrator_UpimageDetaModel>();

                        Belrator_UpimageDetaModel modelDetail = new Belrator_UpimageDetaModel();
                        if (dtTable != null && dtTable.Rows.Count > 0)
                        {
                            for (int j = 0; j < dtTable.Rows.Count; j++)
                            {
                                modelDetail = new Belrator_UpimageDetaModel();
                                modelDetail.ImgIn = dtTable.Rows[j]["ImgIn"].ToString();
                                modelDetail.typename = dtTable.Rows[j]["typename"].ToString();
                                modelDetail.loginname = dtTable.Rows[j]["loginname"].ToString();
                                modelDetail.times = dtTable.Rows[j]["times"].ToString();
                                modelDetail.address = dtTable.Rows[j]["IMGADDRESS"].ToString();
                                // As in the per-project method, billdate stays unset when the day
                                // has no detail rows.
                                model.billdate = dtUpimage.Rows[i]["BillDate"].ToString();
                                // publicId echoes imgType rather than a project id.
                                modelDetail.publicId = imgType;
                                modelDetail.pageType = pagetype;
                                l1.Add(modelDetail);
                            }

                        }


                        model.Lupimage = l1;
                        l.Add(model);
                    }
                }


            }

            // The final flag update runs whatever the edition lookup returned.
            strSqlup = new StringBuilder();
            strSqlup.Append(" update pms_projectevent  set IsSysnLocalImgtFlag=1 where IsSysnLocalImgtFlag=0 and ItemType=1 ");
            bool b2 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSqlup.ToString()) > 0;
            // The list holds one model for each reloaded row that was not marked "MY", in BillDate
            // order.
            return l;

        }
        #endregion
    }
}
