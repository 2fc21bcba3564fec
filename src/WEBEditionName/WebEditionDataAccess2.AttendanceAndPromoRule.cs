/*
 * Provides database access for stock alarm settings, the attendance roster and settings, promotion
 * plans, bill numbers and client setup. Each method builds T-SQL text, passes every
 * caller-supplied value through EscapeSqlLiteral before splicing it into a quoted literal, and
 * runs it on the helper that SQLDBManger.getDbHelper returns for the DBName argument. The class
 * holds no state of its own, so all shared state lives in the tables. The attendance-setting
 * methods read and write one row keyed by the same constant F_Id. That lets SaveAttendanceData,
 * UpdateLatitudeLongitude and GetAttendanceSetting act on one shared record.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using DBUtility.DBManager;
using Model;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess2 : BaseWEBEditionName
    {
        #region 修改对应商品的报警设置数据
        /// <summary>
        /// 修改对应商品的报警设置数据
        /// </summary>
        /// <param name="btypeid">商品B类</param>
        /// <param name="fieldValue">报警设置</param>
        /// <param name="fieldValue2">报警设置</param>
        /// <param name="type">type类型,判断修改哪个仓库</param>
        /// <param name="billnumberid">主编头ID</param>
        public override int UpdatePtypeAlarmSetValue(string btypeid, string fieldValue, string fieldValue2, string type, string billnumberid, string DBName)
        {
            string str_sql = "";
            // The type string picks which floor column changes. Only the first branch writes
            // kcTop, so fieldValue2 is used only there. The other two branches set a single floor
            // column each.
            if (type.Equals("进销存_总仓"))
            {
                str_sql = "update ptype_alarmset set kcFloor='" + EscapeSqlLiteral(fieldValue) + "',kcTop='" + EscapeSqlLiteral(fieldValue2) + "' where btypeid='" + EscapeSqlLiteral(btypeid) + "' and billnumberid='" + EscapeSqlLiteral(billnumberid) + "'";
            }
            else if (type.Equals("进销存_母婴仓"))
            {
                str_sql = "update ptype_alarmset set kcFloor2='" + EscapeSqlLiteral(fieldValue) + "' where btypeid='" + EscapeSqlLiteral(btypeid) + "' and billnumberid='" + EscapeSqlLiteral(billnumberid) + "'";
            }
            else if (type.Equals("进销存_收银仓"))
            {
                str_sql = "update ptype_alarmset set kcFloor3='" + EscapeSqlLiteral(fieldValue) + "' where btypeid='" + EscapeSqlLiteral(btypeid) + "' and billnumberid='" + EscapeSqlLiteral(billnumberid) + "'";
            }
            // A type matching none of the three branches leaves str_sql empty, and that empty text
            // is still sent to the helper.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str_sql);
        }
        #endregion

        #region 删除商品报警设置的数据
        /// <summary>
        /// 删除商品报警设置的数据
        /// </summary>
        /// <param name="btypeid">商品B类ID</param>
        /// <param name="billnumberid">主编头ID</param>
        public override bool DelCusPtypeAlarmSet(string btypeid, string billnumberid,string DBName)
        {
            string str_sql = "delete from ptype_alarmset where billnumberID = '" + EscapeSqlLiteral(billnumberid) + "' and btypeids='" + EscapeSqlLiteral(btypeid) + "'";
            // Returns true when at least one row was deleted, so a missing pair of ids yields
            // false.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str_sql) >0?true:false;
        }
        #endregion

        #region 检查商品报警设置是否存在
        /// <summary>
        /// 检查商品报警设置是否存在
        /// </summary>
        /// <param name="btypeid">商品B类ID</param>
        public override System.Data.DataTable CheckCusPtypeAlarmSet(string btypeid, string DBName)
        { 
            //检查报警设置是否存在
            string str_sql = string.Format("select top 1 * from ptype_alarmset where btypeids = '{0}'", EscapeSqlLiteral(btypeid));
            // Because of top 1, the table holds zero or one row, so callers can test Rows.Count to
            // learn whether a setting exists.
            System.Data.DataTable da = SQLDBManger.getDbHelper(DBName).Query(str_sql).Tables[0];
            return da;
        }
        #endregion

        #region 获取考勤人员列表
        /// <summary>
        /// 获取考勤人员列表
        /// </summary>
        /// <returns></returns>
        public override System.Data.DataTable GetPersonList(string DBName)
        {
            string strSql = "select F_LoginId as ID,F_UserName as Name from ixledex_attendance";
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }
        #endregion

        #region 判断是否有该人员
        /// <summary>
        /// 判断是否有该人员
        /// </summary>
        /// <param name="LoginID">登录ID</param>
        /// <returns></returns>
        public override int IsHavePerson(string LoginID, string DBName)
        {
            string str = string.Format("select F_LoginId from ixledex_attendance where F_LoginId = '{0}'", EscapeSqlLiteral(LoginID));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(str).Tables[0];
            // Returns the number of matching rows rather than a bool, so 0 means absent. A count
            // above 1 means the login is stored more than once.
            return dt.Rows.Count;
        }
        #endregion

        #region 保存考勤人员数据
        /// <summary>
        /// 保存考勤人员数据
        /// </summary>
        /// <param name="LoginID">登录ID</param>
        /// <param name="LoginName">登录人名称</param>
        /// <returns></returns>
        public override int SavePersonData(string[] LoginID, string[] LoginName, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // LoginName is indexed with the same i, so it must be at least as long as LoginID. The
            // paired delete then insert makes a re-saved login replace its old row instead of
            // adding a duplicate. All pairs run as one batch.
            for (int i = 0; i < LoginID.Length; i++)
            {
                strSql.Append(string.Format("delete from ixledex_attendance where F_LoginId = '{0}';", EscapeSqlLiteral(LoginID[i])));
                strSql.Append("insert into ixledex_attendance (F_LoginId,F_UserName,F_CreateDate) values ('" + EscapeSqlLiteral(LoginID[i]) + "','" + EscapeSqlLiteral(LoginName[i]) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "');");
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        #endregion

        #region 去掉考勤人员
        /// <summary>
        /// 去掉考勤人员
        /// </summary>
        /// <param name="LoginID">登录ID</param>
        /// <returns></returns>
        public override int DelPersonData(string LoginID, string DBName)
        {
            string strSql = string.Format("delete from ixledex_attendance where F_LoginId = '{0}'", EscapeSqlLiteral(LoginID));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
        }
        #endregion

        #region 保存考勤参数信息
        /// <summary>
        /// 保存考勤参数信息
        /// </summary>
        /// <returns></returns>
        public override bool SaveAttendanceData(string KaoqinWeeks, string KaoqinBeginTime, string KaoqinEndTime, string KaoqinLAteTime, string KaoqinLAteTime2, string KaoqinoverTime, string KaoqinoverTime2, string Kaoqincompanyaddress, string kaoqincompanylat, string Kaoqinrange, string ifPhoto, string DBName)
        {
            bool ok = false;
            string strSql = "select COUNT(*) from attendance";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            // COUNT(*) always returns exactly one row, so Rows[0][0] is safe to read. Any existing
            // row sends control to the update, which targets only the constant F_Id. If rows exist
            // but none carries that id, nothing changes and the method returns false.
            if (dt.Rows[0][0].ToString() != "0")
            {
                // Placeholders are out of argument order: {8} is the begin time, {9} the current
                // timestamp, {10} the range and {11} the photo flag. Keep indices and arguments in
                // step when adding a field.
                string s = string.Format("update attendance set F_Weeks = '{0}',F_BeginTime='{8}',F_EndTime='{1}',F_LaterTime='{2}',F_LaterTime2='{3}',F_OverTime='{4}',F_OverTime2='{5}',F_CompanyAddress='{6}',F_CompanyLat='{7}',F_Range='{10}',F_LastModifyTime = '{9}',F_If_photo='{11}' where F_Id = 'NPC78f8e21d784849c59f8eb600147d41d5'", EscapeSqlLiteral(KaoqinWeeks), EscapeSqlLiteral(KaoqinEndTime), EscapeSqlLiteral(KaoqinLAteTime), EscapeSqlLiteral(KaoqinLAteTime2), EscapeSqlLiteral(KaoqinoverTime), EscapeSqlLiteral(KaoqinoverTime2), EscapeSqlLiteral(Kaoqincompanyaddress), EscapeSqlLiteral(kaoqincompanylat), EscapeSqlLiteral(KaoqinBeginTime), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), EscapeSqlLiteral(Kaoqinrange), EscapeSqlLiteral(ifPhoto));
                ok = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(s) > 0 ? true : false;
            }
            else
            {
                string s = string.Format("insert into attendance(F_Id,F_Weeks,F_BeginTime,F_EndTime,F_LaterTime,F_LaterTime2,F_OverTime,F_OverTime2,F_CompanyAddress,F_CompanyLat,F_Range,F_LastModifyTime,F_If_photo)values('NPC78f8e21d784849c59f8eb600147d41d5','{0}','{8}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{10}','{9}','{11}')", EscapeSqlLiteral(KaoqinWeeks), EscapeSqlLiteral(KaoqinEndTime), EscapeSqlLiteral(KaoqinLAteTime), EscapeSqlLiteral(KaoqinLAteTime2), EscapeSqlLiteral(KaoqinoverTime), EscapeSqlLiteral(KaoqinoverTime2), EscapeSqlLiteral(Kaoqincompanyaddress), EscapeSqlLiteral(kaoqincompanylat), EscapeSqlLiteral(KaoqinBeginTime), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), EscapeSqlLiteral(Kaoqinrange), EscapeSqlLiteral(ifPhoto));
                ok = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(s) > 0 ? true : false;
            }
            return ok;
        }
        #endregion

        #region 修改公司经纬度
        /// <summary>
        /// 修改公司经纬度
        /// </summary>
        /// <returns></returns>
        public override bool UpdateLatitudeLongitude(string DBName,String lonLat)
        {
            string strSql = "select COUNT(*) from attendance";
            string str = string.Empty;
            // The cast works because COUNT returns a SQL int. The insert branch fills only the id,
            // the coordinates and the timestamp, leaving the other settings columns for
            // SaveAttendanceData to fill.
            if ((int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql) > 0)
            {
                str = string.Format("update attendance set F_CompanyLat = '{0}' where F_Id = 'NPC78f8e21d784849c59f8eb600147d41d5'", EscapeSqlLiteral(lonLat));
            }
            else
            { 
                str=string.Format("insert into attendance(F_Id,F_CompanyLat,F_LastModifyTime)values('NPC78f8e21d784849c59f8eb600147d41d5','{0}','{1}')", EscapeSqlLiteral(lonLat), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0 ? true : false;

        }
        #endregion

        #region 获取考勤参数信息
        /// <summary>
        /// 获取考勤参数信息
        /// </summary>
        /// <returns></returns>
        public override DataTable GetAttendanceSetting(string DBName)
        {
            // Reads only the constant-id row, so the table is empty until one of the two save
            // methods has created it.
            string strSql = "select F_Weeks,F_BeginTime,F_EndTime,F_LaterTime,F_LaterTime2,F_OverTime,F_OverTime2,F_CompanyAddress,F_CompanyLat,F_Range,F_If_photo from attendance where F_Id = 'NPC78f8e21d784849c59f8eb600147d41d5'";
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }
        #endregion

        public bool CreatePromoBtype(string DBName)
        {
            //判断字段是否存在，不存在添加字段。
            StringBuilder strSql = new StringBuilder();
            string flag = "0";
            // Only XstJSBs is tested on the user table branch_promo_master. When it is found, the
            // other four columns are assumed present and nothing is altered.
            string temp = @"SELECT COUNT(1)  FROM sys.all_columns
             where object_id in  (select object_id from sys.all_objects where type='U' and name='branch_promo_master') AND name='XstJSBs' ";
            flag = SQLDBManger.getDbHelper(DBName).GetFirstCell(temp).ToString();
            if (flag.Equals("0"))
            {

                strSql = new StringBuilder("");
                // All five columns are added in one batch, so later runs see XstJSBs and skip the
                // whole block. The method returns true whether or not anything was added.
                strSql.Append(" ALTER TABLE branch_promo_master ADD XstJSBs varchar(20);");
                strSql.Append(" ALTER TABLE branch_promo_master ADD XstRychecknums int;");
                strSql.Append(" ALTER TABLE branch_promo_master ADD XstRyrnums int;");
                strSql.Append(" ALTER TABLE branch_promo_master ADD XstRysnums int;");
                strSql.Append(" ALTER TABLE branch_promo_master ADD XstPeriodTime int;");
                int countdef = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());
            }
            return true;
        }

        #region 获取线上促销方案数据
        /// <summary>
        /// 获取线上促销方案数据
        /// </summary>
        /// <param name="ptypeId"></param>
        /// <param name="strDateLD"></param>
        /// <param name="endDateLD"></param>
        /// <param name="strDateCX"></param>
        /// <param name="endDateCX"></param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <param name="counts"></param>
        /// <returns></returns>
        public override DataTable GetPromoRule(string ptypeId, string strDateLD, string endDateLD, string strDateCX, string endDateCX, int pageSize, int page, ref int counts, string DBName)
        {
            // Each non-empty filter appends an "and" clause that follows the fixed "where 1=1".
            // Empty arguments add nothing, so with no filters every row matches.
            string strWhere = string.Empty;
            if (!string.IsNullOrEmpty(ptypeId))
            {
                strWhere = strWhere + string.Format(" and ptypeId = '{0}' ", EscapeSqlLiteral(ptypeId));
            }
            if (!string.IsNullOrEmpty(strDateLD))
            {
                strWhere = strWhere + string.Format(" and strDateLD >='{0}'", EscapeSqlLiteral(strDateLD));
            }
            if (!string.IsNullOrEmpty(endDateLD))
            {
                strWhere = strWhere + string.Format(" and endDateLD <='{0}'", EscapeSqlLiteral(endDateLD));
            }
            if (!string.IsNullOrEmpty(strDateCX))
            {
                strWhere = strWhere + string.Format(" and strDateCX >='{0}'", EscapeSqlLiteral(strDateCX));
            }
            if (!string.IsNullOrEmpty(endDateCX))
            {
                strWhere = strWhere + string.Format(" and endDateCX <='{0}' ", EscapeSqlLiteral(endDateCX));
            }
            // page is a row offset, not a page index. For example, page=20 and pageSize=10 select
            // numbers 21 through 30. Rows are numbered by isAct ascending, and the four date
            // columns come back as yyyy-mm-dd text under the filter names.
            string strSql = string.Format("SELECT T.* FROM (SELECT ROW_NUMBER() OVER(order by isAct asc) AS number,[ID],[OnlineType],[sort],convert(varchar(10),OnlineSTime,21) as strDateLD,convert(varchar(10),OnlineETime,21) as endDateLD,convert(varchar(10),ActSTime,21) as strDateCX,convert(varchar(10),ActETime,21) as endDateCX,[ptypeName],[ptypeId],isnull([lsprice],0) as lsprice,isnull([Fs],0) as Fs,[ifFs] FROM [branch_promo_master] where 1=1 {0})T WHERE number BETWEEN {1} and {2} ", strWhere, page + 1, page + pageSize);
            string sqlCounts = string.Format("SELECT COUNT(ID) AS Number FROM [branch_promo_master] where 1=1 {0}", strWhere);
            // The total uses the same strWhere as the page query, so counts reflects the filtered
            // set, not only the returned page.
            counts = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCounts);
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }
        #endregion

        public override bool ImportPeriodPromotionData(string billCode, string staDate, string endDate1, string btypeids, string LoginId,string DBName)
        {
            return false;
        }

        #region 删除促销方案显示主表的数据
        /// <summary>
        /// 删除促销方案显示主表的数据
        /// </summary>
        /// <param name="Id">Id</param>
        /// <returns></returns>

        public override bool DelPrmnotionData(string Id, string DBName)
        {
            string safeId = EscapeSqlLiteral(Id);
            // Every child delete finds its rows through a subquery on the master row. The batch
            // therefore removes erp_ptype and the detail, ltschema, sales and stockcode rows
            // first, and the master row last. Deleting the master first would leave those
            // subqueries matching nothing.
            string strSql = "DELETE QQ FROM erp_ptype QQ where QQ.date ='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' and QQ.ID in (select ptypeId from [branch_promo_detail] Where [promoId]=(select ptypeid from branch_promo_master where id='" + safeId + "')) ";
            string strMasterpromo = "";
            strMasterpromo = strSql + (" DELETE FROM [branch_promo_detail] Where [promoId]=(select ptypeid from branch_promo_master where id='" + safeId + "') ") + (" DELETE FROM [branch_promo_ltschema] Where [promoId]=(select ptypeid from branch_promo_master where id='" + safeId + "') ") + (" DELETE FROM [branch_promo_sales] Where [promoId]=(select ptypeid from branch_promo_master where id='" + safeId + "') ") + (" DELETE FROM [branch_promo_stockcode] Where [promoId]=(select ptypeid from branch_promo_master where id='" + safeId + "') ") + (" DELETE FROM [branch_promo_master] Where id='" + safeId + "' ");
            // The result is true when the batch reports any affected rows. It does not show that
            // every table had matching rows.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strMasterpromo) > 0 ? true : false;
        }
        #endregion

        #region 得到最大单据号码
        /// <summary>
        /// 得到最大单据号码
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override DataTable GetMaxBIllcode(string type, string DBName)
        {
            // Returns every billNumber row for the escaped type whose len column equals '6'. The
            // caller picks the maximum from the table.
            string strsql = string.Format("select billNumber from billcodes where billType = '{0}' and len='6'", EscapeSqlLiteral(type));
            return SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
        }
        #endregion

        public bool GetNoClient(string btypeid, string billNid, string DBName)
        {
            try
            {
                // Each ';'-separated entry must contain a comma, and the text before the first
                // comma is its flag. An entry with no comma, including an empty one from a
                // trailing ';', makes Substring throw, and the catch returns false.
                string[] strBtypeid = btypeid.Split(';');
                string strSql = "select ptypeSet.btypeid from ptypeSet,ptype where pt. ='0' ";
                for (int i = 0; i < strBtypeid.Length; i++)
                {
                    string kFlag = strBtypeid[i].Substring(0, strBtypeid[i].IndexOf(','));
                    if (kFlag.Equals("true"))
                    {
                        // A "true" entry adds a fixed not-equal-to-0 condition and does not use
                        // its own text.
                        strSql = strSql + string.Format("and ptypeSet.btypeid<>'{0}'", 0);
                    }
                    else
                    {
                        if (strSql.IndexOf('(') < 0)
                        {
                            // The first non-true entry opens the parenthesis, and later ones join
                            // it with OR. The closing parenthesis is appended below when one was opened.
                            strSql = strSql + string.Format("and (ptypeSet.btypeid='{0}'", EscapeSqlLiteral(kFlag)); 
                        }
                        else
                        {
                            strSql = strSql + string.Format("or ptypeSet.btypeid = '{0}' ", EscapeSqlLiteral(kFlag)); 
                        }
                    }
                }
               
                // Example: "true,a;12,b;15,c" appends the <>'0' test, then "and
                // (ptypeSet.btypeid='12'", then an "or" clause for 15, and the parenthesis is
                // closed here. The not-in clause skips ptypeSet rows whose billNumberid already
                // appears in Clientset under billNid.
                strSql = strSql + (strSql.IndexOf('(') < 0 ? "" : " )") + " and ptypeSet.billNumberid not in (select billNumberid from Clientset where billNumberid='" + EscapeSqlLiteral(billNid) + "')";
                DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
                // No matching rows counts as success, because there is nothing to insert.
                if (dt==null||dt.Rows.Count<1)
                {
                    return true;
                }
                string Str = string.Empty;
                // One Clientset insert is built per result row, all tied to billNid, and the
                // inserts run as a single batch.
                for (int i = 0; i < dt.Rows.Count; i++)
                    Str += string.Format(@"insert Clientset (billNumberid,rowNumbers,rowCounts,btypeid)values('{0}',{1},{2},'{3}')", EscapeSqlLiteral(billNid), dt.Rows[i]["SortTrun"], dt.Rows[i]["rowCounts"], dt.Rows[i]["btypeid"]);
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(Str)>0;
            }
            catch
            {
                // Any exception from parsing, the query or the inserts is swallowed and reported
                // only as false.
                return false;
            }
        }
    }
}
