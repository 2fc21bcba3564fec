/*
 * Reads and writes per-customer stock alarm settings in t_SetCusMinUnitQty, builds a daily
 * stock-alarm report from t_NF_RecordTime, and keeps both the shift staff list and the single
 * attendance settings record in jcKaoqin. Each method builds a SQL string, passes caller strings
 * through EscapeSql, and runs it against the database picked by DBName through
 * SQLDBManger.getDbHelper. Reads go through Query and writes through ExcueNoQuery.
 * GetCusPtypeAlarmSet reads the same header row that CheckCusPtypeAlarmSet reads and creates it
 * when it is absent. The billnumberid held there is the key that UpdatePtypeAlarmSetValue and
 * DelCusPtypeAlarmSet take. No state is kept between calls.
 */
using System;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Data;
using System.Data.SqlClient;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 基础版
    /// </summary>
    public partial class CustomerDataProvider : BaseWEBEditionName
    {
        /// <summary>
        /// 查询商品报警设置
        /// </summary>
        /// <param name="btypeid"></param>
        /// <param name="ptypeid"></param>
        /// <returns></returns>
        public override DataTable GetCusPtypeAlarmSet(string btypeid, string ptypeid, string DBName)
        {
            // Looks up the customer's header rows. The first row's billnumberid becomes the key
            // that every later insert in this call uses.
            string strSql = string.Format("SELECT * FROM t_SetCusMinUnitQty WHERE BTypeId='{0}'", EscapeSql(btypeid));
            DataTable dtcount = SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            string billnumberid = string.Empty;
            if (dtcount.Rows.Count > 0)
            {
                billnumberid = dtcount.Rows[0]["billnumberid"].ToString();
            }
            else
            {
                //添加
                billnumberid = GenerateId();
                // With no header yet, a new one is inserted with the generated id and two zeros,
                // so a later call for the same customer finds it and reuses its billnumberid
                // instead of creating another.
                strSql = string.Format("INSERT INTO {0} VALUES ('{1}','{2}',0,0)", "t_SetCusMinUnitQty", billnumberid, EscapeSql(btypeid));
                int result = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
            }
            // ptype stays empty when btypeid is empty. It is the only filter of the final SELECTs,
            // which return every view row for the customer.
            string ptype = "";
            if (!string.IsNullOrEmpty(btypeid))
            {
                ptype = string.Format(" btypeid='{0}' ", EscapeSql(btypeid));
                
            }
            string sql21 = string.Empty;
            string sql31 = string.Empty;
            DataTable dt31 = new DataTable();
            // An empty ptypeid skips the matching and inserting and just returns the customer's
            // rows from v_IT_CusMadeProductNumber.
            if (string.IsNullOrEmpty(ptypeid))
            {
                sql31 = string.Format("SELECT ptypeid,billnumberid,stamount2,stamount3,pTypeFullName,stamount,ztorqty,bilnumber,billdate,remarks, BTypeId,CONVERT(int, stamount3) uptAmount, " +
                                       "ISNULL(Total, 0)Total ,UNITName, convert(BIt,0) as Choose,1 as uptAmountCopy,Name,LonLatitude,TaskStatus,ptypename,UNITBarCode from v_IT_CusMadeProductNumber WHERE  {0}", 
                                       ptype);
                dt31 = SQLDBManger.getDbHelper(DBName).Query(sql31).Tables[0];
                return dt31;
            }
            else
            {
                // ptypeid is a ';'-separated list whose entries look like 'code,rest', and only
                // the text before the first comma is used. Every entry, including an empty one
                // after a trailing ';', must contain a comma, or Substring gets a length of -1 and
                // throws ArgumentOutOfRangeException.
                string[] aillnumberList = ptypeid.Split(';');
                for (int i = 0; i < aillnumberList.Length; i++)
                {
                    // For ptypeid '0,a;12,b' the loop builds ' stamount2=0 OR '12' LIKE
                    // '%'+CAST(stamount2 as VARCHAR)'. The LIKE term is true when the text '12'
                    // ends with stamount2's text, so a stamount2 of 2 or 12 matches, but 21 does
                    // not.
                    string astr = aillnumberList[i].Substring(0, aillnumberList[i].IndexOf(','));
                    if (astr.Equals("0"))
                    {
                        // An entry starting with "0" adds a term on stamount2 = 0 instead of a LIKE
                        // term, joined with OR unless it is the first term.
                        sql21 += string.Format("{0}stamount2={1}", sql21.Length == 0 ? " " : " OR ", 0);
                    }
                    else
                    {
                        if (i == 0)
                        {
                            // Only the non-zero entry at index 0 is written without a leading OR,
                            // and later entries append " OR ...".
                            sql21 += string.Format(" '{0}' LIKE '%'+CAST(stamount2 as VARCHAR)", EscapeSql(astr));
                        }
                        else
                        {
                            sql21 += string.Format(" OR '{0}' LIKE '%'+CAST(stamount2 as VARCHAR)", EscapeSql(astr));
                        }
                    }
                }

                // This only matches rows whose Total minus stamount, cast to FLOAT, lands
                // strictly between 0.9 and 1. The filter built above is joined in with AND, which
                // places the customer's own condition inside the parentheses.
                sql31 = string.Format("SELECT  ptypeid,billnumberid,stamount2,stamount3,pTypeFullName,stamount,ztorqty,bilnumber,billdate,remarks," +
                                       "BTypeId,CONVERT(int, stamount3) uptAmount,ISNULL(Total, 0)Total ,UNITName, convert(BIt,0) as Choose,1 as uptAmountCopy,Name,LonLatitude,TaskStatus,ptypename,UNITBarCode" +
                                       " FROM v_IT_CusMadeProductNumber " +
                                       "WHERE (({0}) AND CONVERT(FLOAT,Total-stamount) >0.9 and CONVERT(FLOAT,Total-stamount) < 1) AND btypeid='{1}'", sql21, EscapeSql(btypeid));
                // dt3 holds the view rows that pass the filter, and each one's ptypeid is added
                // under the customer's billnumberid.
                DataTable dt3 = SQLDBManger.getDbHelper(DBName).Query(sql31).Tables[0];
                if (dt3.Rows.Count > 0)
                {
                    string str = string.Empty;
                    for (int i = 0; i < dt3.Rows.Count; i++)
                    {
                        // All INSERT statements are concatenated into one batch, which is sent in
                        // a single ExcueNoQuery call after the loop.
                        str += string.Format("insert into {0} values ('{1}','{2}','{3}',getdate(),'{4}', null) ", "t_SetCusMinUnitQty", billnumberid, EscapeSql(dt3.Rows[i]["ptypeid"].ToString()), 0, 0);
                    }
                    int result = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str);
                }
                // The rows are read again after the inserts so the returned table includes them,
                // with the same column list as the empty-ptypeid branch.
                sql31 = string.Format("SELECT  ptypeid,billnumberid,stamount2,stamount3,pTypeFullName,stamount,ztorqty,bilnumber,billdate,remarks, BTypeId,CONVERT(int, stamount3) uptAmount, " +
                                       "ISNULL(Total, 0)Total ,UNITName, convert(BIt,0) as Choose,1 as uptAmountCopy,Name,LonLatitude,TaskStatus,ptypename,UNITBarCode" +
                                       " FROM v_IT_CusMadeProductNumber WHERE  {0}", ptype);
                dt31 = SQLDBManger.getDbHelper(DBName).Query(sql31).Tables[0];
                return dt31;
            }
        }

        /// <summary>
        /// 获取日库存报警报表
        /// </summary>
        /// <returns></returns>
        public override DataTable GetExcelPtypeStock(string StartTime, string EndTime, string cusid, string empid, string DBName)
        {
            StringBuilder sql = new StringBuilder();
            // Each supplied filter adds an ' AND ...' clause to sqlwhere, so it can follow the
            // fixed IsLowerCus = 1 condition directly. Null or empty arguments add nothing.
            string sqlwhere = "";
            if (!string.IsNullOrEmpty(StartTime))
            {
                // Dates are compared as text after a cast to varchar(11), so the order is
                // character order. StartTime and EndTime must be written in the format the cast
                // produces, and both bounds are inclusive.
                sqlwhere = string.Format("{0} AND cast(t_NF_RecordTime.Date as varchar(11))>='{1}' ", sqlwhere, EscapeSql(StartTime));
            }
            if (!string.IsNullOrEmpty(EndTime))
            {
                sqlwhere = string.Format("{0} AND cast(t_NF_RecordTime.Date as varchar(11))<='{1}' ", sqlwhere, EscapeSql(EndTime));
            }
            if (!string.IsNullOrEmpty(cusid))
            {
                sqlwhere = string.Format("{0} AND (t_NF_RecordTime.cusid='{1}') ", sqlwhere, EscapeSql(cusid));
            }
            if (!string.IsNullOrEmpty(empid))
            {
                sqlwhere = string.Format("{0} AND t_NF_RecordTime.EmpID='{1}' ", sqlwhere, EscapeSql(empid));
            }
            // Only customers with IsLowerCus = 1 are included, and each row gets the recorder's
            // Name from sysUser by matching empid to LoginID. The trailing ' AND (' opens a group
            // that the last ')' of the next Append closes.
            sql.Append("SELECT t_NF_RecordTime.*, sysUser.Name FROM t_NF_RecordTime INNER JOIN ClientInfo ON t_NF_RecordTime.CusId = ClientInfo.BTypeId INNER JOIN " +
                       "sysUser ON t_NF_RecordTime.empid = sysUser.LoginID WHERE (ClientInfo.IsLowerCus = 1) " + sqlwhere + " AND (");
            // A row is kept only if its employee passes a check against Sys_UserDataControlBTypeID
            // rows with Checked = -1 and against TL_U_LoadingHistory. BTypeID_IN is compared with
            // = to the ClientInfo subquery, so SQL Server needs that subquery to return at most
            // one BTypeID.
            sql.Append("exists (" +
                        "select 1 from sysUser where (t_NF_RecordTime.empid = sysUser.LoginID AND exists" +
                        "("+
                        "SELECT ItemID " +
                        " FROM [Sys_UserDataControlBTypeID]"+
                        " where Sys_UserDataControlBTypeID.Checked = -1 and " + 
                        "Sys_UserDataControlBTypeID.BTypeID_IN =" + 
                        "("+ 
                        " SELECT [BTypeID]" +
                        " FROM [ClientInfo]" +
                        " where ([FullName] is null or (([FullName] like '%[|'||]%' and CHARINDEX(',', [FullName]) = 0 and CHARINDEX(right(rtrim([FullName]),1), CHECKSUM([FullName]) % 10, 1) =0) or (DataLength(Replace(rtrim([FullName]),'A','A')) - DataLength(Replace(Replace(rtrim([FullName]),'A',''),',','')) >=1 and CHARINDEX('|', [FullName]) =0) or (DataLength(Replace(rtrim([FullName]),'A','A')) - DataLength(Replace(Replace(rtrim([FullName]),'A',''),'|','')) >=1 and CHARINDEX(',', [FullName]) =0)))" +
                        ")" +
                        " and [DataBTypeID] = Login_BTypeID" +
                        ")" +
                        "and ([LoginID] = '0'" +
                        " or [LoginID] = " +
                        "(select top 1 [LoginID]" +
                        " from [TL_U_LoadingHistory]" +
                        " where t_NF_RecordTime.date <= [TL_U_LoadingHistory].[LoadTime] ))" +
                        ")" +
                        ")" +
                        ")");
            // Rows come back sorted by t_NF_RecordTime.Date, ascending.
            sql.Append(string.Format(" ORDER BY t_NF_RecordTime.Date"));
            return SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
        }

        /// <summary>
        /// 更新送、退货福袋最小库存值
        /// </summary>
        /// <returns></returns>
        public override int UpdatePtypeAlarmSetValue(string btypeid, string fieldValue, string fieldValue2, string type, string billnumberid, string DBName)
        {
            string strSql = "";
            // type selects the columns. '1' writes fieldValue to stamount and fieldValue2 to
            // stamount3, '2' writes only stamount, and '3' writes only stamount3, so fieldValue2
            // is read only for '1'. type must not be null, since Equals is called on it, and with
            // any other value strSql stays empty.
            if (type.Equals("1"))
            {
                strSql = string.Format("Update t_SetCusMinUnitQty Set {0}='{1}',{2}='{3}' Where {4}='{5}' and {6}='{7}'", "stamount", EscapeSql(fieldValue), "stamount3", EscapeSql(fieldValue2), "BTypeId", EscapeSql(btypeid), "billnumberid", EscapeSql(billnumberid));
            }
            else if (type.Equals("2"))
            {
                strSql = string.Format("Update t_SetCusMinUnitQty Set {0}='{1}' Where {2}='{3}'  and {4}='{5}'", "stamount", EscapeSql(fieldValue), "BTypeId", EscapeSql(btypeid), "billnumberid", EscapeSql(billnumberid));
            }
            else if (type.Equals("3"))
            {
                strSql = string.Format("Update t_SetCusMinUnitQty Set {0}='{1}' Where {2}='{3}'  and {4}='{5}'", "stamount3", EscapeSql(fieldValue), "BTypeId", EscapeSql(btypeid), "billnumberid", EscapeSql(billnumberid));
            }
            // The result counts only rows that match both BTypeId and billnumberid.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
        }
        /// <summary>
        /// 删除商品警戒量
        /// </summary>
        /// <param name="btypeid"></param>
        /// <returns></returns>
        public override bool DelCusPtypeAlarmSet(string btypeid, string billnumberid, string DBName)
        {
            // Both billnumberid and btypeid must match, so a billnumberid belonging to another
            // customer deletes nothing. true means at least one row was removed.
            string strSql = string.Format("DELETE FROM t_SetCusMinUnitQty WHERE {0}='{1}' and btypeid='{2}'", "billnumberid", EscapeSql(billnumberid), EscapeSql(btypeid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }
        /// <summary>
        /// 检查商品警戒量是否已有记录
        /// </summary>
        /// <param name="btypeid"></param>
        /// <returns></returns>
        public override DataTable CheckCusPtypeAlarmSet(string btypeid, string DBName)
        {
            // Runs the same query as the first step of GetCusPtypeAlarmSet, so an empty table
            // means that method would create a new header for this customer.
            string strSql = string.Format("SELECT * FROM t_SetCusMinUnitQty WHERE BTypeId='{0}'", EscapeSql(btypeid));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            return dt;
        }
        /// <summary>
        /// 获取调度排班上下班人员名称
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetPersonList(string DBName)
        {
            string strSql = "";
            // Only sysUser rows with cLevel = 3 are listed.
            strSql = "SELECT * FROM sysUser WHERE cLevel=3";
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }
        /// <summary>
        /// 查询该员工是否已存在上下班人员列表
        /// </summary>
        /// <param name="LoginID"></param>
        /// <returns></returns>
        public override int IsHavePerson(string LoginID, string DBName)
        {
            string sql = string.Format("SELECT * FROM t_AM_TeamSchedulingEmployee WHERE LoginId='{0}'", EscapeSql(LoginID));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            // Returns the row count, so 0 means the login is not listed and any positive number
            // means it is.
            return dt.Rows.Count;
        }
        /// <summary>
        /// 保存调度排班上下班人员
        /// </summary>
        /// <param name="LoginID">上下班人员登入账号</param>
        /// <param name="LoginName">上下班人员姓名</param>
        /// <returns></returns>
        public override int SavePersonData(string[] LoginID, string[] LoginName, string DBName)
        {
            StringBuilder sql = new StringBuilder();
            // Each login is deleted before it is inserted, so saving an existing person replaces
            // the row instead of adding a duplicate. LoginName is read with the same i, so it
            // needs at least as many entries as LoginID or IndexOutOfRangeException is thrown.
            for (int i = 0; i < LoginID.Length; i++)
            {
                sql.Append(string.Format("DELETE FROM t_AM_TeamSchedulingEmployee WHERE LoginID='{0}'", EscapeSql(LoginID[i])));
                // The time is stored twice: getdate() from the server and a text value formatted
                // on this machine, where '/' becomes the current culture's date separator.
                sql.Append(string.Format(" INSERT INTO t_AM_TeamSchedulingEmployee VALUES ('{0}','{1}','{2}',getdate(),'') ", EscapeSql(LoginID[i]), EscapeSql(LoginName[i]), DateTime.Now.ToString("yyyy/MM/dd HH:mm")));
            }
            // All delete and insert pairs go in one batch, sent by a single ExcueNoQuery call.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString());
        }
        /// <summary>
        /// 删除上下班指定人员
        /// </summary>
        /// <param name="LoginID">指定人员登入账号</param>
        /// <returns></returns>
        public override int DelPersonData(string LoginID, string DBName)
        {
            string sql = string.Format("DELETE FROM t_AM_TeamSchedulingEmployee WHERE LoginId='{0}' ", EscapeSql(LoginID));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }
        /// <summary>
        /// 系统上下班设置
        /// </summary>
        /// <param name="KaoqinWeeks"></param>
        /// <param name="Kaoqinrange"></param>
        /// <param name="ifPhoto"></param>
        /// <returns></returns>
        public override bool SaveAttendanceData(string KaoqinWeeks, string KaoqinBeginTime, string KaoqinEndTime, string KaoqinLAteTime, string KaoqinLAteTime2, string KaoqinoverTime, string KaoqinoverTime2, string Kaoqincompanyaddress, string kaoqincompanylat, string Kaoqinrange, string ifPhoto, string DBName)
        {
            bool bol = false;
            // jcKaoqin is handled as a single settings record. A count of 0 leads to an insert,
            // and otherwise the existing rows are updated.
            string sql = "SELECT count(*) from jcKaoqin";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            string str = "";
            if (dt.Rows[0][0].ToString().Equals("0"))
            {
                // The insert gives its values by position, not by column name, so their order must
                // match the column order of jcKaoqin. That order differs from the parameter order:
                // KaoqinEndTime is second and KaoqinBeginTime is ninth.
                str = string.Format("insert into jcKaoqin values ('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}')", EscapeSql(KaoqinWeeks), EscapeSql(KaoqinEndTime), EscapeSql(KaoqinLAteTime), EscapeSql(KaoqinLAteTime2), EscapeSql(KaoqinoverTime), EscapeSql(KaoqinoverTime2), EscapeSql(Kaoqincompanyaddress), EscapeSql(kaoqincompanylat), EscapeSql(KaoqinBeginTime), DateTime.Now.ToString("yyyy/MM/dd HH:mm"), EscapeSql(Kaoqinrange), EscapeSql(ifPhoto));
                bol = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0;
            }
            else
            {
                // The update has no WHERE clause, so every row in jcKaoqin gets the same settings,
                // and billdate is reset to the current time.
                str = string.Format("update jcKaoqin set kaoqinWeeks='{0}',KaoqinBeginTime='{1}',KaoqinEndTime='{2}', KaoqinLAteTime='{3}', KaoqinLAteTime2='{4}' ,KaoqinoverTime='{5}', KaoqinoverTime2='{6}', Kaoqincompanyaddress='{7}', kaoqincompanylat='{8}',billdate='{9}',kaoqinrange='{10}',ifphoto='{11}' ", EscapeSql(KaoqinWeeks), EscapeSql(KaoqinBeginTime), EscapeSql(KaoqinEndTime), EscapeSql(KaoqinLAteTime), EscapeSql(KaoqinLAteTime2), EscapeSql(KaoqinoverTime), EscapeSql(KaoqinoverTime2), EscapeSql(Kaoqincompanyaddress), EscapeSql(kaoqincompanylat), DateTime.Now.ToString("yyyy/MM/dd HH:mm"), EscapeSql(Kaoqinrange), EscapeSql(ifPhoto));
                bol = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0;
            }
            // true only when the statement that ran affected at least one row.
            return bol;
        }
        /// <summary>
        /// 更新开工和收工坐标年经纬度
        /// </summary>
        public override bool UpdateLatitudeLongitude(string DBName,string lonLat)
        {
            string sqlCount = "SELECT count(*) from jcKaoqin";
            string strSql = string.Empty;
            if ((int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCount) > 0)
            {
                // This follows the same single-record rule as SaveAttendanceData. When any row
                // exists, only kaoqincompanylat is changed, in every row.
                strSql = string.Format("UPDATE jcKaoqin SET kaoqincompanylat= '{0}'", EscapeSql(lonLat));
            }
            else
            {
                // A first record gets only kaoqincompanylat and billdate, and its other columns
                // take their defaults or NULL until SaveAttendanceData fills them.
                strSql = string.Format("insert into jcKaoqin(kaoqincompanylat,billdate) values('{0}','{1}')",EscapeSql(lonLat),DateTime.Now.ToString("yyyy/MM/dd HH:mm"));
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }
    }
}
