/*
 * Builds grouped image listings from Belrator_Upimage, using TB_TOPIMAGE as a scratch table.
 * Source rows are selected, six stored procedures run, the rows are written into TB_TOPIMAGE, rows
 * marked as missing images are flagged, and the rest are grouped by MONTH with one detail query
 * per group. The two listing methods follow the same order of steps and differ only in how source
 * rows are chosen and which values go into the insert. Both delete every TB_TOPIMAGE row before
 * returning, so the table holds data only during one call, and calls on the same database share
 * it. A third method lists the bill types linked to a customer in the current year, with every
 * query sent to the database named by DbName through SQLDBManger.
 */
using System;
using System.Text;
using Model;
using System.Data;
using System.Collections.Generic;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {
        /// <summary>
        /// 根据单据类型和日期类型获取单据
        /// </summary>
        public override List<Model.Belrator_UpimageModel> GetDataByTypeDetail(string imgType, string dateType, string pagetype, string DbName)
        {
            // Style 20 renders BILLDATE as yyyy-mm-dd hh:mi:ss, so varchar(10) keeps the day
            // (yyyy-mm-dd) and varchar(7) keeps the month (yyyy-mm); any dateType other than "1",
            // including null, picks the month form.
            string strDateType = "";
            if (dateType == "1")
            {
                strDateType = "CONVERT(varchar(10),BILLDATE,20)";
            }
            else
            {
                strDateType = "CONVERT(varchar(7),BILLDATE,20)";
            }
            // The date expression is only tested for null, so either truncation yields the same
            // rows here: those with a BILLDATE, the given IN_TYPE and IMGUSEDID '0', newest first.
            string sql = string.Format("select * from Belrator_Upimage where {0} is not null and IN_TYPE='{1}' and IMGUSEDID='0' order by BILLDATE desc", strDateType, EscapeSqlValue(imgType));
            // Tables[0] of this result feeds the insert loop further down; it is read before the
            // procedures below run.
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            StringBuilder sb = new StringBuilder();
            StringBuilder sql2 = new StringBuilder();
            string orc = "ORC";
            // Reads the server's EditionID converted to varchar(5); when the returned value equals
            // the literal below, TB_TOPIMAGE is emptied before the procedures run.
            string dataBaseType = "select convert(varchar(5),SERVERPROPERTY('EditionID')) as v";
            orc = SQLDBManger.getDbHelper(DbName).sqltoname(dataBaseType,0);
            if (orc == "1804890536")
            {
                sql2 = new StringBuilder();
                sql2.Append("DELETE FROM TB_TOPIMAGE");
                bool ress = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql2.ToString()) > 0;
            }
            // The six procedures run as one batch in this fixed order, each with an empty
            // @P_IMGTOPTYPE, whether or not the select above found rows.
            sql2 = new StringBuilder();
            sql2.Append("EXEC inserttb_TopByType ");
            sql2.Append("@P_IMGTOPTYPE='';");
            sql2.Append("EXEC syncTopupimage ");
            sql2.Append("@P_IMGTOPTYPE='';");
            sql2.Append("EXEC inserttb_BigImage ");
            sql2.Append("@P_IMGTOPTYPE='';");
            sql2.Append("EXEC inserttb_TopImage ");
            sql2.Append("@P_IMGTOPTYPE='';");
            sql2.Append("EXEC inserttb_PlanTopImage ");
            sql2.Append("@P_IMGTOPTYPE='';");
            sql2.Append("EXEC updateTbUpimage ");
            sql2.Append("@P_IMGTOPTYPE='';");
            int flag = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql2.ToString());
            // One insert statement per source row is appended to a single batch, which is sent
            // only when at least one row was found; with no rows nothing is executed.
            sql2 = new StringBuilder();
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sql2.Append("insert into tb_TopImage(ImgPath,IMAGEUI,IMAGENAME,SRCSITE,SRCSITETYPE,ADDTIME,LOGINNAME,IMGUSEDID,IMG_IN,TYPENAME,MONTH,PUBLICID");
                    // The placeholders take ImgIn, FileName, BILLDATE, BillType, TYPENAME,
                    // LOGINNAME, TIMES, ADDRESS, TYPENAME again and the imgType argument, in that
                    // order, each passed through EscapeSqlValue.
                    sql2.AppendFormat(" values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}')", EscapeSqlValue(dt.Rows[i]["ImgIn"].ToString()),
                                   EscapeSqlValue(dt.Rows[i]["FileName"].ToString()), EscapeSqlValue(dt.Rows[i]["BILLDATE"].ToString()), EscapeSqlValue(dt.Rows[i]["BillType"].ToString()),
                                   EscapeSqlValue(dt.Rows[i]["TYPENAME"].ToString()), EscapeSqlValue(dt.Rows[i]["LOGINNAME"].ToString()), EscapeSqlValue(dt.Rows[i]["TIMES"].ToString()),
                                   EscapeSqlValue(dt.Rows[i]["ADDRESS"].ToString()), EscapeSqlValue(dt.Rows[i]["TYPENAME"].ToString()), EscapeSqlValue(imgType));
                }

                bool res2 = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql2.ToString()) > 0;
            }

            // Rows whose IMGPATH contains the text 图片不存在 get IMGPATH '1=1', the marker that the
            // grouping query below filters out.
            sql2 = new StringBuilder();
            sql2.Append("UPDATE TB_TOPIMAGE SET IMGPATH='1=1' WHERE IMGPATH LIKE '%图片不存在%'");
            bool res4 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql2.ToString()) > 0;
            sql2 = new StringBuilder();
            // Returns one row per VIEWID, VIEWNAME and MONTH, newest MONTH first; BillType is '0'
            // when MONTH is '1天', '1' for any other value except '0', and NULL when MONTH is '0'.
            // Rows with a NULL IMGPATH also drop out, since IMGPATH!='1=1' is not true for NULL.
            sql2.Append("SELECT VIEWID,VIEWNAME,MONTH AS VIEWTYPE,MONTH AS BILLDATE,(CASE WHEN MONTH='1天' THEN '0' when MONTH !='0' THEN '1' END) BillType FROM TB_TOPIMAGE WHERE IMGPATH!='1=1' GROUP BY VIEWID,VIEWNAME,MONTH ORDER BY MONTH desc");
            DataTable dtbTopSQL = SQLDBManger.getDbHelper(DbName).Query(sql2.ToString()).Tables[0];
            List<Belrator_UpimageModel> lstUpimageModel = new List<Belrator_UpimageModel>();
            if (dtbTopSQL != null && dtbTopSQL.Rows.Count > 0)
            {
                Belrator_UpimageModel modelUpimage = new Belrator_UpimageModel();
                for (int i = 0; i < dtbTopSQL.Rows.Count; i++)
                {
                    // BillType can only be '0', '1' or DBNull, which ToString turns into an empty
                    // string, so this test admits every group row.
                    if (dtbTopSQL.Rows[i]["BillType"].ToString() != "1804890536")
                    {
                        modelUpimage = new Belrator_UpimageModel();
                        modelUpimage.viewId = dtbTopSQL.Rows[i]["VIEWID"].ToString();
                        // The literal text yyyy年 is placed between VIEWNAME and the MONTH value;
                        // it is not a format pattern.
                        modelUpimage.viewName = dtbTopSQL.Rows[i]["VIEWNAME"].ToString() + "yyyy年" + dtbTopSQL.Rows[i]["BILLDATE"].ToString();
                        // Picks TB_TOPIMAGE rows whose BILLDATE falls in the current month or the
                        // month before it within the current year, and whose MONTH matches this
                        // group. AndColumn '1' sorts current-month rows ahead of previous-month
                        // rows, and UNION drops exact duplicates. In January the previous month
                        // computes to 0, which no month matches, so only current-month rows come
                        // back.
                        string deataLisSql = @"SELECT ImgIn,TYPENAME,LOGINNAME,MONTH AS YEARLY,BILLDATE AS TIMES,IMGPATH AS ADDRESS FROM (
																				SELECT ImgIn,TYPENAME,LOGINNAME,MONTH,BILLDATE,IMGPATH,MONTH as moth1,'1' AndColumn FROM TB_TOPIMAGE where DATEPART(MONTH,BILLDATE)=DATEPART(MONTH,GETDATE()) AND DATEPART(YEAR,BILLDATE)=DATEPART(YEAR,GETDATE())
																				UNION SELECT ImgIn,TYPENAME,LOGINNAME,MONTH,BILLDATE,IMGPATH,MONTH as moth1,'2' AndColumn FROM TB_TOPIMAGE where DATEPART(MONTH,BILLDATE)=DATEPART(MONTH,GETDATE())-1 AND DATEPART(YEAR,BILLDATE)=DATEPART(YEAR,GETDATE()) 
                                                                            ) A
																			where A.moth1='" + EscapeSqlValue(dtbTopSQL.Rows[i]["BILLDATE"].ToString()) + "' ORDER BY AndColumn";
                        DataTable dtbSqlDetail = SQLDBManger.getDbHelper(DbName).Query(deataLisSql).Tables[0];
                        List<Model.Belrator_UpimageDetaModel> lstUpimageDetaModel = new List<Model.Belrator_UpimageDetaModel>();
                        Model.Belrator_UpimageDetaModel modelDetail = new Model.Belrator_UpimageDetaModel();
                        if (dtbSqlDetail != null && dtbSqlDetail.Rows.Count > 0)
                        {
                            for (int j = 0; j < dtbSqlDetail.Rows.Count; j++)
                            {
                                modelDetail = new Model.Belrator_UpimageDetaModel();
                                modelDetail.ImgIn = dtbSqlDetail.Rows[j]["ImgIn"].ToString();
                                modelDetail.typename = dtbSqlDetail.Rows[j]["TYPENAME"].ToString();
                                modelDetail.loginname = dtbSqlDetail.Rows[j]["LOGINNAME"].ToString();
                                modelDetail.times = dtbSqlDetail.Rows[j]["TIMES"].ToString();
                                modelDetail.address = dtbSqlDetail.Rows[j]["ADDRESS"].ToString();
                                // billdate is set only inside this loop, so a group with no detail
                                // rows is still added but keeps billdate unset.
                                modelUpimage.billdate = dtbTopSQL.Rows[i]["BILLDATE"].ToString();
                                // publicId carries the imgType argument, not a database column.
                                modelDetail.publicId = imgType;
                                modelDetail.pageType = pagetype;
                                lstUpimageDetaModel.Add(modelDetail);
                            }
                        }
                        // Groups are added even when their detail list is empty.
                        modelUpimage.Lupimage = lstUpimageDetaModel;
                        lstUpimageModel.Add(modelUpimage);
                    }
                }
            }
            // Emptying the scratch table after the result list is built in memory leaves it empty
            // for the next call; if an earlier step throws, this delete does not run.
            sql2 = new StringBuilder();
            sql2.Append("DELETE FROM TB_TOPIMAGE");
            bool res10 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql2.ToString()) > 0;
            return lstUpimageModel;
        }
        /// <summary>
        /// 根据单据类型和日期查询
        /// </summary>
        /// <param name="Date">单据日期</param>
        /// <param name="dateType">日期类型</param>
        public override List<Model.Belrator_UpimageModel> GetDataByDateDetail(string Date, string dateType, string pagetype, string DbName)
        {
            // Same day or month truncation as in GetDataByTypeDetail, but here it is compared with
            // Date, so Date must match the chosen form: yyyy-mm-dd when dateType is "1", yyyy-mm
            // otherwise.
            string strDateType = "";
            if (dateType == "1")
            {
                strDateType = "CONVERT(varchar(10),BILLDATE,20)";
            }
            else
            {
                strDateType = "CONVERT(varchar(7),BILLDATE,20)";
            }
            // Unlike GetDataByTypeDetail, rows are filtered only by date, with no IN_TYPE or
            // IMGUSEDID condition.
            string sql = string.Format("select * from Belrator_Upimage where {0}='{1}' order by BILLDATE desc", strDateType, EscapeSqlValue(Date));
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            StringBuilder sb = new StringBuilder();
            StringBuilder sql2 = new StringBuilder();
            string orc = "ORC";
            // Same EditionID check as in GetDataByTypeDetail; a match empties TB_TOPIMAGE first.
            string dataBaseType = "select convert(varchar(5),SERVERPROPERTY('EditionID')) as v";
            orc = SQLDBManger.getDbHelper(DbName).sqltoname(dataBaseType,0);
            if (orc == "1804890536")
            {
                sql2 = new StringBuilder();
                sql2.Append("DELETE FROM TB_TOPIMAGE");
                bool ress = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql2.ToString()) > 0;
            }
            // Same procedure batch, in the same order, with the same empty @P_IMGTOPTYPE.
            sql2 = new StringBuilder();
            sql2.Append("EXEC inserttb_TopByType ");
            sql2.Append("@P_IMGTOPTYPE='';");
            sql2.Append("EXEC syncTopupimage ");
            sql2.Append("@P_IMGTOPTYPE='';");
            sql2.Append("EXEC inserttb_BigImage ");
            sql2.Append("@P_IMGTOPTYPE='';");
            sql2.Append("EXEC inserttb_TopImage ");
            sql2.Append("@P_IMGTOPTYPE='';");
            sql2.Append("EXEC inserttb_PlanTopImage ");
            sql2.Append("@P_IMGTOPTYPE='';");
            sql2.Append("EXEC updateTbUpimage ");
            sql2.Append("@P_IMGTOPTYPE='';");
            int flag = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql2.ToString());
            sql2 = new StringBuilder();

            // As above, the insert batch is sent only when the date filter matched at least one
            // row.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sql2.Append("insert into tb_TopImage(ImgPath,IMAGEUI,IMAGENAME,SRCSITE,SRCSITETYPE,ADDTIME,LOGINNAME,IMGUSEDID,IMG_IN,TYPENAME,MONTH,PUBLICID");
                    // Here the placeholders take ImgIn, FileName, the Date argument, BILLDATE,
                    // BillType, TYPENAME, LOGINNAME, TIMES, then BILLDATE twice, each passed
                    // through EscapeSqlValue.
                    sql2.AppendFormat(" values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}')", EscapeSqlValue(dt.Rows[i]["ImgIn"].ToString()),
                                   EscapeSqlValue(dt.Rows[i]["FileName"].ToString()), EscapeSqlValue(Date), EscapeSqlValue(dt.Rows[i]["BILLDATE"].ToString()),
                                   EscapeSqlValue(dt.Rows[i]["BillType"].ToString()), EscapeSqlValue(dt.Rows[i]["TYPENAME"].ToString()), EscapeSqlValue(dt.Rows[i]["LOGINNAME"].ToString()),
                                   EscapeSqlValue(dt.Rows[i]["TIMES"].ToString()), EscapeSqlValue(dt.Rows[i]["BILLDATE"].ToString()), EscapeSqlValue(dt.Rows[i]["BILLDATE"].ToString()));
                }
                bool res2 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql2.ToString()) > 0;
            }

            // Same flagging and grouping steps as GetDataByTypeDetail, including the filter on the
            // IMGPATH marker '1=1'.
            sql2 = new StringBuilder();
            sql2.Append("UPDATE TB_TOPIMAGE SET IMGPATH='1=1' WHERE IMGPATH LIKE '%图片不存在%'");
            bool res4 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql2.ToString()) > 0;		

            sql2 = new StringBuilder();
            sql2.Append("SELECT VIEWID,VIEWNAME,MONTH AS VIEWTYPE,MONTH AS BILLDATE,(CASE WHEN MONTH='1天' THEN '0' when MONTH !='0' THEN '1' END) BillType FROM TB_TOPIMAGE WHERE IMGPATH!='1=1' GROUP BY VIEWID,VIEWNAME,MONTH ORDER BY MONTH desc");
            DataTable dtbTopSQL = SQLDBManger.getDbHelper(DbName).Query(sql2.ToString()).Tables[0];
            List<Belrator_UpimageModel> lstUpimageModel = new List<Belrator_UpimageModel>();
            if (dtbTopSQL != null && dtbTopSQL.Rows.Count > 0)
            {
                Belrator_UpimageModel modelUpimage = new Belrator_UpimageModel();
                for (int i = 0; i < dtbTopSQL.Rows.Count; i++)
                {
                    if (dtbTopSQL.Rows[i]["BillType"].ToString() != "1804890536")
                    {
                        modelUpimage = new Belrator_UpimageModel();
                        modelUpimage.viewId = dtbTopSQL.Rows[i]["VIEWID"].ToString();
                        modelUpimage.viewName = dtbTopSQL.Rows[i]["VIEWNAME"].ToString() + "yyyy年" + dtbTopSQL.Rows[i]["BILLDATE"].ToString();
                        string deataLisSql = @"SELECT ImgIn,TYPENAME,LOGINNAME,MONTH AS YEARLY,BILLDATE AS TIMES,IMGPATH AS ADDRESS FROM (
																				SELECT ImgIn,TYPENAME,LOGINNAME,MONTH,BILLDATE,IMGPATH,MONTH as moth1,'1' AndColumn FROM TB_TOPIMAGE where DATEPART(MONTH,BILLDATE)=DATEPART(MONTH,GETDATE()) AND DATEPART(YEAR,BILLDATE)=DATEPART(YEAR,GETDATE())
																				UNION SELECT ImgIn,TYPENAME,LOGINNAME,MONTH,BILLDATE,IMGPATH,MONTH as moth1,'2' AndColumn FROM TB_TOPIMAGE where DATEPART(MONTH,BILLDATE)=DATEPART(MONTH,GETDATE())-1 AND DATEPART(YEAR,BILLDATE)=DATEPART(YEAR,GETDATE()) 
                                                                            ) A
																			where A.moth1='" + EscapeSqlValue(dtbTopSQL.Rows[i]["BILLDATE"].ToString()) + "' ORDER BY AndColumn";
                        DataTable dtbSqlDetail = SQLDBManger.getDbHelper(DbName).Query(deataLisSql).Tables[0];
                        List<Model.Belrator_UpimageDetaModel> lstUpimageDetaModel = new List<Model.Belrator_UpimageDetaModel>();
                        Model.Belrator_UpimageDetaModel modelDetail = new Model.Belrator_UpimageDetaModel();
                        if (dtbSqlDetail != null && dtbSqlDetail.Rows.Count > 0)
                        {
                            for (int j = 0; j < dtbSqlDetail.Rows.Count; j++)
                            {
                                modelDetail = new Model.Belrator_UpimageDetaModel();
                                modelDetail.ImgIn = dtbSqlDetail.Rows[j]["ImgIn"].ToString();
                                modelDetail.typename = dtbSqlDetail.Rows[j]["TYPENAME"].ToString();
                                modelDetail.loginname = dtbSqlDetail.Rows[j]["LOGINNAME"].ToString();
                                modelDetail.times = dtbSqlDetail.Rows[j]["TIMES"].ToString();
                                modelDetail.address = dtbSqlDetail.Rows[j]["ADDRESS"].ToString();
                                modelUpimage.billdate = dtbTopSQL.Rows[i]["BILLDATE"].ToString();
                                // publicId carries the Date argument in this method.
                                modelDetail.publicId = Date;
                                modelDetail.pageType = pagetype;
                                lstUpimageDetaModel.Add(modelDetail);
                            }
                        }
                        modelUpimage.Lupimage = lstUpimageDetaModel;
                        lstUpimageModel.Add(modelUpimage);
                    }
                }
            }
            // Clears the scratch table once the result list is complete, as GetDataByTypeDetail
            // does.
            sql2 = new StringBuilder();
            sql2.Append("DELETE FROM TB_TOPIMAGE");
            bool res10 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql2.ToString()) > 0;
            return lstUpimageModel;
        }
        /// <summary>
        /// 获取关联单据(Detail查找) v6.0以上
        /// </summary>
        public override DataTable GetImageByCusDETAIL(string BTYPEID, string choosetype, string DbName)
        {
            // Returns one row per bill type that Belrator_Upimage links to the given CUSID with
            // PAGETYPE 'BD' in the current year, with TYPENAME as value and TYPECODE as key;
            // choosetype "1" gives the day form of BILLDATE, anything else the month form.
            string strDateType = "";
            if (choosetype == "1")
            {
                strDateType = "CONVERT(varchar(10),BILLDATE,20)";
            }
            else
            {
                strDateType = "CONVERT(varchar(7),BILLDATE,20)";
            }
            // The INNER JOIN drops uploads whose IN_TYPE has no BASE_BILLTYPE code, and grouping
            // on IN_TYPE and the joined columns collapses repeats to a single row per type.
            string sql = string.Format(@"SELECT D.TYPENAME AS value,D.TYPECODE AS [key] FROM Belrator_Upimage A
INNER JOIN BASE_BILLTYPE D ON A.IN_TYPE=D.TYPECODE
WHERE YEAR({0})=YEAR(GETDATE()) AND CUSID='{1}' AND PAGETYPE='BD' GROUP BY A.IN_TYPE,D.TYPENAME,D.TYPECODE", strDateType, EscapeSqlValue(BTYPEID));
            // An empty table is returned when nothing matches.
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

    }
}
