/*
 * Builds SQL text by string concatenation and runs it through the helper returned by
 * SQLDBManger.getDbHelper(DbName), so every method works against the database named by its last
 * argument. The dealer methods read or update UserRegisterInfo rows limited to a webID literal
 * built from the virtual name. The photo-archive readers return whole tables for a caller-supplied
 * condition. GetDataByCusDetail runs as a fixed sequence: it snapshots matching Web_IMG_DateTime
 * rows, prunes and repopulates that table, rebuilds image names, reads everything back into models
 * and finally deletes the table's rows, so the table serves as scratch space between steps.
 */
using DBUtility.DBManager;
using Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace DBUtility.WEBEditionName
{
    public partial class LanriRix : BaseWEBEditionName
    {
        /// <summary>
        /// 获取 代理商信息
        /// </summary>
        public override DataTable GetUserRegisterInfo(string imie, string name, string type, string tel, string order, string virualname, string DbName)
        {

            // Each non-empty filter appends an "and ... like" clause that matches the trimmed
            // value anywhere in its column. Null or empty filters add nothing, so with all four
            // empty every row for the webID is returned.
            string where = "";
            if (!string.IsNullOrEmpty(name))
            {
                where = where + " and LoginName like '%" + EscapeSqlLiteral(name.Trim()) + "%'";
            }
            if (!string.IsNullOrEmpty(type))
            {
                where = where + " and USR_Type like '%" + EscapeSqlLiteral(type.Trim()) + "%'";
            }
            if (!string.IsNullOrEmpty(tel))
            {
                where = where + " and Telephone like '%" + EscapeSqlLiteral(tel.Trim()) + "%'";
            }
            if (!string.IsNullOrEmpty(imie))
            {
                where = where + " and IMIE like '%" + EscapeSqlLiteral(imie.Trim()) + "%'";
            }
            if (!string.IsNullOrEmpty(virualname))
            {
                // The webID literal is the text Virual followed by the escaped, untrimmed name,
                // already quoted; for example, abc becomes 'Virualabc'. It is placed unquoted into
                // the query as {1}.
                virualname = "'Virual" + EscapeSqlLiteral(virualname) + "'";
            }
            else
            {
                // With no name the literal is '', so only rows whose webID equals the empty string
                // match.
                virualname = "'" + "" + "'";
            }
            // The Deleted column is chosen by a case chain checked in order: a PartnerInfo Deleted
            // of -1 or 0 wins, otherwise wType picks a label, otherwise the deleted label applies.
            // The left join keeps registrations with no partner, leaving the partner columns null.
            // upid turns a non-'0' UpID into the first matching partner's LoginName, or an empty
            // string. ChangeTime uses style 20, yyyy-mm-dd hh:mi:ss.
            string strSql = string.Format(@"select UserRegisterInfo.*,PartnerInfo.LoginName,PartnerInfo.RealName,PartnerInfo.LinkMan,
                                                                Deleted=( case 
                                                                   when PartnerInfo.Deleted='-1'
                                                                   then '账户删除' 
                                                                   when PartnerInfo.Deleted='0'
                                                                   then '账户可用'
                                                                   when wType='Virual'
                                                                   then '超级管理员'
                                                                   when wType='Dealers'
                                                                   then '代理商'
                                                                   when wType='NoDaiLiShang'
                                                                   then '非代理商'
                                                                   else '账户删除'
                                                                   end )
                                                                ,0 link,UserType='Nova技术'
                                                                ,ChangeTime=CONVERT(varchar(100), changetime, 20)
                                                                 ,upid=(case when UserRegisterInfo.UpID!='0' then (SELECT TOP 1 LoginName FROM PartnerInfo AS pi WHERE pi.PartnerInfoGuid=UserRegisterInfo.UpID) else '' end)
                                                                from UserRegisterInfo left join PartnerInfo on PartnerInfo.PartnerInfoGuid=UserRegisterInfo.PartnerInfoGuid   where webID={1} {0} ", where, virualname);

            // Only the first result table is returned.
            DataSet ds = SQLDBManger.getDbHelper(DbName).Query(strSql);
            return ds.Tables[0];

        }

        /// <summary>
        /// Sets UpID on the registration with the given partner GUID under the same webID literal
        /// as GetUserRegisterInfo. Returns true when at least one row changed and false when none
        /// matched.
        /// </summary>
        public override bool UpdateDealersUserUpID(string Guid, string upid, string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = "'Virual" + EscapeSqlLiteral(VirualName) + "'";
            }
            else
            {
                VirualName = "'" + "" + "'";
            }

            string strSql = string.Format("update UserRegisterInfo set UpID='{0}' where PartnerInfoGuid='{1}' and  webID={2}", EscapeSqlLiteral(upid), EscapeSqlLiteral(Guid), VirualName);
            int b = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql);
            return b > 0 ? true : false;
        }

        /// <summary>
        /// Sets Dealers to 'True' on every registration with the given IMIE under that webID.
        /// Returns true if any row was updated.
        /// </summary>
        public override bool UpdateDealersOne(string imie, string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = "'Virual" + EscapeSqlLiteral(VirualName) + "'";
            }
            else
            {
                VirualName = "'" + "" + "'";
            }

            string strSql = string.Format("update UserRegisterInfo set Dealers='True' where IMIE='{0}' and  webID={1}", EscapeSqlLiteral(imie), VirualName);
            int b = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql);
            return b > 0 ? true : false;
        }

        /// <summary>
        /// Writes the caller's deleted value into the matching registration's Deleted column
        /// without checking it. Returns true when any row was affected.
        /// </summary>
        public override bool DealersLeavingorRestore(string Guid, string deleted, string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = "'Virual" + EscapeSqlLiteral(VirualName) + "'";
            }
            else
            {
                VirualName = "'" + "" + "'";
            }

            string strSql = string.Format("update UserRegisterInfo set Deleted='{0}' where PartnerInfoGuid='{1}' and  webID={2}", EscapeSqlLiteral(deleted), EscapeSqlLiteral(Guid), VirualName);
            int b = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql);
            return b > 0 ? true : false;
        }

        #region 自定义拍照存档

        /// <summary>
        /// contion is appended after "where" as raw SQL, so the caller supplies the whole condition
        /// text. An empty value leaves a bare "where" and the query fails.
        /// </summary>
        public override DataTable GetDataByCus(string contion, string DbName)
        {
            string sqlStr = "select * from Fast where " + contion;
            DataSet ds = SQLDBManger.getDbHelper(DbName).Query(sqlStr);
            return ds.Tables[0];
        }

        /// <summary>
        /// Same pattern as GetDataByCus, against Web_USR_HHPT.
        /// </summary>
        public override DataTable GetDataByEmp(string contion, string DbName)
        {
            string sqlStr = "select * from Web_USR_HHPT where " + contion;
            DataSet ds = SQLDBManger.getDbHelper(DbName).Query(sqlStr);
            return ds.Tables[0];
        }

        /// <summary>
        /// Same pattern, against Web_IMG_Type.
        /// </summary>
        public override DataTable GetDataByImgType(string contion, string DbName)
        {
            string sqlStr = "select * from Web_IMG_Type where " + contion;
            DataSet ds = SQLDBManger.getDbHelper(DbName).Query(sqlStr);
            return ds.Tables[0];
        }

        /// <summary>
        /// Same pattern, against Web_IMG_DateTime.
        /// </summary>
        public override DataTable GetDataByDate(string contion, string DbName)
        {
            string sqlStr = "select * from Web_IMG_DateTime where " + contion;
            DataSet ds = SQLDBManger.getDbHelper(DbName).Query(sqlStr);
            return ds.Tables[0];
        }

        /// <summary>
        /// Reads every image type row without a filter.
        /// </summary>
        public override DataTable GetImgType(string DbName)
        {
            string sqlStr = "SELECT * FROM Web_IMG_Type";
            DataSet ds = SQLDBManger.getDbHelper(DbName).Query(sqlStr);
            return ds.Tables[0];
        }


        /// <summary>
        /// 获取自定义拍照数据
        /// </summary>
        public override List<Model.Belrator_UpimageModel> GetDataByCusDetail(string bTypeid, string dateType, string pagetype, string DbName)
        {
            string strday = null;
            // dateType "1" keeps only rows whose billdate equals today's date as yyyy-mm-dd, which
            // is style 120 cut to 10 characters. Any other value, including null, applies no date
            // filter.
            if (dateType == "1")
            {
                strday = " billdate=convert(varchar(10),getdate(),120) ";
            }
            else
            {
                strday = " 1=1 ";
            }
            string sqlStr = " select * from Web_IMG_DateTime where " + strday + " and Web_BTypeGUID='" + EscapeSqlLiteral(bTypeid) + "' ";

            // This snapshot of the business type's rows is taken before the table is cleared
            // below, and it is what gets reinserted later.
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sqlStr).Tables[0];
            StringBuilder sbsql = new StringBuilder();


            string objstr = null;
            string sqls = "  top 30 * ";
            // sqltoname is called with a top 30 fragment. When it returns an empty string, every
            // Web_IMG_DateTime row is deleted.
            objstr = SQLDBManger.getDbHelper(DbName).sqltoname(sqls, 0);
            if (objstr == "")
            {
                sbsql = new StringBuilder();
                sbsql.Append("delete Web_IMG_DateTime ");
                bool cleared = SQLDBManger.getDbHelper(DbName).ExecuteSql(sbsql.ToString()) > 0;
            }


            // The batch below is sent as one command. First it deletes rows dated before this time
            // yesterday, or rows with content whose billdate is more than ten minutes old, unless
            // their Web_BTypeGUID also has a row older than a day. Next it sets upimageModle to
            // '1' on Web_IMG rows whose joined Web_TypeGuid is null, which includes images with no
            // matching date row. Last it inserts one row taken from a cross join of the types plus
            // one fixed extra type, the images and Web_USR_HHPT.
            sbsql = new StringBuilder();
            sbsql.Append(" declare @refMax datetime  \r\n ");
            sbsql.Append(" set @refMax=dateadd(mi,-10,getdate()) \r\n ");
            sbsql.Append(" delete Web_IMG_DateTime where (billdate<convert(varchar(20),dateadd(day,-1,getdate()),120) or  \r\n  ");
            sbsql.Append(" (ImgContent is not null and DateDiff(mi,cast(billdate as datetime),@refMax)>0))  and \r\n  ");
            sbsql.Append(" Web_BTypeGUID not in (select Web_BTypeGUID from Web_IMG_DateTime  where billdate<convert(varchar(20),dateadd(day,-1,getdate()),120)) \r\n  ");
            sbsql.Append("  \r\n ");
            sbsql.Append(" update  Web_IMG  set upimageModle='1'  where Zpath in (SELECT Web_IMG.Zpath \r\n  ");
            sbsql.Append("  FROM         Web_IMG LEFT OUTER JOIN  \r\n  ");
            sbsql.Append("  Web_IMG_DateTime ON Web_IMG.Web_IMG_DateTimeGuid = Web_IMG_DateTime.active AND Web_IMG.Web_GUID = Web_IMG_DateTime.Web_GUID \r\n  ");
            sbsql.Append(" where Web_IMG_DateTime.Web_TypeGuid is null); ");
            sbsql.Append(@"insert into Web_IMG_DateTime(active,Web_TypeGuid,Web_GUID)  select top 1 Web_IMG_DateTimeGuid,Web_TypeGuid,Web_GUID 
                                   FROM (SELECT Web_TypeGuid, Web_TypeName FROM Web_IMG_Type UNION
                                       SELECT 'ffb24bfb-d793-4d8b-88d9-ce03eee6d7d7' AS Web_TypeGuid, '其他拍照存档' AS Web_TypeName) AS Web_IMG_Type_2, Web_IMG CROSS JOIN
                                        Web_USR_HHPT ");
            // The affected-row count is ignored.
            SQLDBManger.getDbHelper(DbName).ExecuteSql(sbsql.ToString());

            sbsql = new StringBuilder();
            // Each snapshot row is reinserted and tagged with bTypeid. ImgContent fills both
            // ImgContent and ImgAddress, and Web_TypeGuid fills ImgTypeName. All inserts go out as
            // one batch through ExcueNoQuery, and nothing is sent when the snapshot is empty.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sbsql.Append(" \r\ninsert into Web_IMG_DateTime(active,ImgName,billdate,ImgContent,Web_TypeGuid,Web_GUID,ImgTime,ImgAddress,ImgTypeName,Web_BTypeGUID)  \r\n  ");
                    sbsql.Append("  values('" + EscapeSqlLiteral(dt.Rows[i]["active"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["ImgName"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["billdate"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["ImgContent"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["Web_TypeGuid"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["Web_GUID"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["ImgTime"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["ImgContent"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["Web_TypeGuid"].ToString()) + "','" + EscapeSqlLiteral(bTypeid) + "')  \r\n  ");
                }
                bool inserted = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sbsql.ToString()) > 0;
            }

            sbsql = new StringBuilder();
            // Rebuilds ImgName on every row by joining InOut, times and ZPath from the Web_IMG row
            // that matches on Web_GUID and active. Rows with no match get null, and a row with
            // several matches makes the subquery raise an error.
            sbsql.Append("update Web_IMG_DateTime set ImgName=(select InOut+times+ZPath from Web_IMG where Web_IMG_DateTime.Web_GUID=Web_IMG.Web_GUID  and Web_IMG_DateTime.active=Web_IMG.Web_IMG_DateTimeGuid )");
            bool updated = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sbsql.ToString()) > 0;



            sbsql = new StringBuilder();
            sbsql.Append(" select *  \r\n  ");
            sbsql.Append(" from Web_IMG_DateTime   \r\n  ");
            sbsql.Append(" order by Web_TypeGuid  \r\n  ");


            // Ordering by Web_TypeGuid makes the models come out grouped by type.
            DataTable dtMian = SQLDBManger.getDbHelper(DbName).Query(sbsql.ToString()).Tables[0];
            List<Model.Belrator_UpimageModel> a_us = new List<Model.Belrator_UpimageModel>();
            if (dtMian != null && dtMian.Rows.Count != 0)
            {
                Model.Belrator_UpimageModel model = new Model.Belrator_UpimageModel();
                for (int i = 0; i < dtMian.Rows.Count; i++)
                {
                    // Rows with null or empty ImgContent are skipped. Each row kept becomes one
                    // model with its own image list.
                    if (dtMian.Rows[i]["ImgContent"].ToString() != "")
                    {
                        model = new Model.Belrator_UpimageModel();
                        model.viewId = dtMian.Rows[i]["active"].ToString();
                        model.viewName = dtMian.Rows[i]["Web_TypeGuid"].ToString() + " " + dtMian.Rows[i]["billdate"].ToString();

                        //获取图片
                        string b_us = " select * from Web_IMG where active='" + EscapeSqlLiteral(dtMian.Rows[i]["billdate"].ToString()) + "'";
                        // The image lookup matches Web_IMG.active against this row's billdate
                        // text. If nothing is found, the model is still added, with an empty list.
                        DataTable b_usdt = SQLDBManger.getDbHelper(DbName).Query(b_us).Tables[0];
                        List<Model.Belrator_UpimageDetaModel> c_us = new List<Model.Belrator_UpimageDetaModel>();
                        Model.Belrator_UpimageDetaModel d_us = new Model.Belrator_UpimageDetaModel();


                        if (b_usdt != null && b_usdt.Rows.Count != 0)
                        {
                            for (int j = 0; j < b_usdt.Rows.Count; j++)
                            {
                                d_us = new Model.Belrator_UpimageDetaModel();
                                d_us.ImgIn = b_usdt.Rows[j]["active"].ToString();
                                d_us.typename = b_usdt.Rows[j]["Web_TypeGuid"].ToString();   //类型
                                d_us.loginname = b_usdt.Rows[j]["Web_GUID"].ToString();
                                d_us.times = b_usdt.Rows[j]["ImgTime"].ToString();
                                d_us.address = b_usdt.Rows[j]["ImgContent"].ToString();
                                // billdate is assigned once for each image found, so a model with
                                // no images gets no billdate here.
                                model.billdate = dtMian.Rows[i]["billdate"].ToString();

                                // Every detail carries the caller's bTypeid and pagetype
                                // unchanged.
                                d_us.publicId = bTypeid;
                                d_us.pageType = pagetype;
                                c_us.Add(d_us);
                            }
                        }
                        model.Lupimage = c_us;
                        a_us.Add(model);
                    }
                }
            }

            sbsql = new StringBuilder();
            // The table is emptied after reading, so the rows built during this call do not carry
            // over to the next one. The returned list may be empty but is never null.
            sbsql.Append("delete Web_IMG_DateTime ");
            bool removed = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sbsql.ToString()) > 0;
            return a_us;
        }

        #endregion

    }
}
