/*
 * Runs SQL Server queries for several report screens, each against the database helper returned by
 * getDbHelper(DBName): a paged list of trial customers with its total, a filtered and paged
 * sign-in detail report, and lookup and delete of collection records. SQL text is built by string
 * concatenation, with inputs passed through EscapeSqlValue or the two private helpers at the end.
 * ToSqlNumber re-emits a value as an invariant-culture decimal, and ToSqlText re-emits it as a
 * quoted literal. The sign-in report runs two queries, one unpaged to get the total and one paged,
 * then adds a computed SignTime column in memory.
 */
using System;
using System.Globalization;

namespace DBUtility.WEBEditionName
{
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {
        #region 试用版适用客户列表
        /// <summary>
        /// 新版获取试用版适用客户列表
        /// </summary>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <param name="parid"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetBackcustomerSelect(int pagesize, int page, string parid, string DBName)
        {
            // An empty parid is treated as "0". The page argument is a zero-based row offset
            // rather than a page index, so page=20 and pagesize=10 return rows 21 to 30 in SortNum
            // order.
            if (string.IsNullOrEmpty(parid)) parid = @"0";
            string sql = "select * from ( select ROW_NUMBER() OVER ( ORDER BY SortNum ) AS RowNumber , *  from t_BackCustomer where parid='" + EscapeSqlValue(parid) + "') t1 where RowNumber Between " + (page + 1) + " and " + (page + pagesize) + "";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 获取试用客户总数量
        /// </summary>
        /// <returns></returns>
        public override int GetBackcustomerSelect(string parid, string DBName)
        {
            // Uses the same parid filter as the paged list, so the total matches its pages. As in
            // the list, an empty parid is replaced with "0" here.
            if (string.IsNullOrEmpty(parid)) parid = @"0";
            string sqlwhere = " select COUNT(*) from t_BackCustomer  where parid='" + EscapeSqlValue(parid) + "'";
            // GetFirstCell yields the COUNT(*) cell, and Convert.ToInt32 turns it into the
            // returned total.
            return Convert.ToInt32(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlwhere));
        }
        #endregion

        #region 账号签到明细表
        /// <summary>
        /// 账号签到明细表
        /// </summary>
        /// <param name="loginid">登陆账号</param>
        /// <param name="EtypeId">业务员</param>
        /// <param name="BtypeId">客户</param>
        /// <param name="BeginTime">开始时间</param>
        /// <param name="EndTime">结束时间</param>
        /// <param name="page">页码</param>
        /// <param name="pagesize">行数</param>
        /// <param name="count">总计</param>
        /// <param name="DBName">数据库</param>
        /// <returns></returns>
        public override System.Data.DataTable GetBtypeSignList(string loginid, string EtypeId, string BtypeId, string BeginTime, string EndTime, int page, int pagesize, ref int count, string DBName,string maxAccuracy,string minAccuracy)
        {
            System.Data.DataTable ds = new System.Data.DataTable();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            string swhere = "";
            // EtypeId_ stays empty when no salesperson is given, so the T_Login subquery in the
            // no-salesperson branch has no SignerID restriction.
            string EtypeId_ = "";

           
            // Only a non-empty loginid makes swhere start with a visibility clause. Without it,
            // every later filter begins with " and ", which the step before the query removes.
            if (!string.IsNullOrEmpty(loginid))
            {
                if (!string.IsNullOrEmpty(EtypeId))//业务员不为空
                {
                    // When the user is the salesperson, the broad
                    // Allagencies/SH_Signin_BTypeControl clause is used, with the SignerID
                    // condition inside the T_Login subquery. For any other salesperson, only that
                    // subquery is used.
                    if (loginid == EtypeId) //如果用户本身是业务员
                    {
                        EtypeId_ = "and SignerID=" + ToSqlNumber(EtypeId) + "";
                        swhere = @"((SELECT CAST(Allagencies AS CHAR) AS CHAR(4000)='ALL' AND pid=(SELECT BTypeID FROM T_Login WHERE UserBTypeID>1 and UserId= " + ToSqlNumber(loginid) + " ))  OR ((SELECT CAST(Allagencies AS CHAR) AS CHAR(4000)='ALL' FROM T_Login WHERE UserId= " + ToSqlNumber(loginid) + "" + EtypeId_ + " ) OR EXISTS(SELECT ssbbc.BTypeId FROM SH_Signin_BTypeControl as ssbbc WHERE ssbbc.BTypeId=SignerID)))";
                    }
                    else //指定业务员
                    {
                        EtypeId_ = "and SignerID=" + ToSqlNumber(EtypeId) + "";
                        swhere = @"((SELECT CAST(Allagencies AS CHAR) AS CHAR(4000)='ALL' FROM T_Login WHERE UserId= " + ToSqlNumber(loginid) + "" + EtypeId_ + " ))";
                    }
                }
                else //业务员为空
                {
                    swhere = @"((SELECT CAST(Allagencies AS CHAR) AS CHAR(4000)='ALL' AND pid=(SELECT BTypeID FROM T_Login WHERE UserBTypeID>1 and UserId= " + ToSqlNumber(loginid) + " )) OR ((SELECT CAST(Allagencies AS CHAR) AS CHAR(4000)='ALL' FROM T_Login WHERE UserId= " + ToSqlNumber(loginid) + "" + EtypeId_ + " ) OR EXISTS(SELECT ssbbc.BTypeId FROM SH_Signin_BTypeControl as ssbbc WHERE ssbbc.BTypeId=BTypeId)))";
                }
            }

            if (!string.IsNullOrEmpty(BtypeId))
            {
                swhere += " and BTypeId =" + ToSqlNumber(BtypeId) + "";
            }
            if (!string.IsNullOrEmpty(BeginTime))
            {
                // SignDate is formatted with style 120 (yyyy-mm-dd hh:mi:ss), so the bounds are
                // compared as strings, not as dates.
                swhere += " and  CONVERT(varchar(30),SignDate,120)>=" + ToSqlText(BeginTime) + "";
            }
            if (!string.IsNullOrEmpty(EndTime))
            {
                // Only the first LEN(EndTime) characters of the formatted SignDate are compared. A
                // 10-character day value therefore keeps every sign-in on that day, whatever its
                // time.
                swhere += " and  LEFT(CONVERT(varchar(30),SignDate,120),LEN(" + ToSqlText(EndTime) + "))<=" + ToSqlText(EndTime) + "";
            }
            if (!string.IsNullOrEmpty(minAccuracy))
            {
                // Together with the next filter, Accuracy is limited to the half-open range
                // (minAccuracy, maxAccuracy]. Either bound may be left empty.
                swhere += " and Accuracy > " + ToSqlNumber(minAccuracy) + "";
            }
            if (!string.IsNullOrEmpty(maxAccuracy))
            {
                swhere += " and Accuracy <= " + ToSqlNumber(maxAccuracy) + "";
            }
            // Removes the leading " and " when no visibility clause was written. For example, a
            // BtypeId of 5 alone gives " and BTypeId =5", which becomes " where BTypeId =5".
            if (swhere != "") swhere = " where " + (swhere.StartsWith(" and ") ? swhere.Substring(5) : swhere);
            strSql.Append(@"select Accuracy,ISNULL(ContactName,ContactTel) as ContactName, InOutType,[BTypeName],[DeptName],[ETypeName],[Address],[SignDate],id,BTypeId ,ETypeId,DeptId,SignerID,SignAddress from");
            strSql.Append(@" (select Accuracy, isnull((case when BTypeID>0 then  (select top 1 cast(FullName as Varchar(100)) from t_Organization where t_Organization.ID=BTypeID)  else  SuspectName end),'非直接客户') as BTypeName,ContactTel,ContactName,ContactID,InOutType,");
            strSql.Append(@"ISNULL((SELECT TOP 1 Addr FROM t_CustomerAddr WHERE ContactID=ContactID),'无') as ContactAddr,isnull((select FullName from t_Organization where ID = DeptID),'无') as DeptName,");
            strSql.Append(@" (select top 1  ISNULL(( SELECT TOP 1 p.FullName  FROM   t_Position p WHERE  p.ID =(SELECT TOP 1 PositionID FROM t_Personnel_Position WHERE PersonnelID = ETypeID and IsLeader<>1)), ''))  as ETypeName,Address,SignDate,id,BTypeId ,ETypeId,DeptId,SignerID,SignAddress");
            strSql.Append(" from SH_Signin " + swhere + "  ");
            strSql.Append(") t1");
            // This first query is unpaged and runs only so that count can be set to its row count.
            // The caller gets that total through the ref parameter.
            ds = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            count = ds.Rows.Count;

            strSql = new System.Text.StringBuilder();
            strSql.Append(@"select Accuracy,ISNULL(ContactName,ContactTel) as ContactName, InOutType,[BTypeName],[DeptName],[ETypeName],[Address],[SignDate],id,BTypeId ,ETypeId,DeptId,SignerID,SignAddress,RetrackTime from");
            // Rows are numbered oldest first (SignDate ASC), so row i+1 in the loop below is the
            // sign-in after row i.
            strSql.Append(@" (select ROW_NUMBER() OVER ( ORDER BY SignDate ASC) AS RowNumber ,Accuracy, isnull((case when BTypeID>0 then  (select top 1 cast(FullName as Varchar(100)) from t_Organization where t_Organization.ID=BTypeID)  else  SuspectName end),'非直接客户') as BTypeName,");
            strSql.Append(@"ContactTel,ContactName,ContactID,InOutType,ISNULL((SELECT TOP 1 Addr FROM t_CustomerAddr WHERE ContactID=ContactID),'无') as ContactAddr,");
            strSql.Append(@"isnull((select FullName from t_Organization where ID = DeptID),'无') as DeptName, (select top 1  ISNULL(( SELECT TOP 1 p.FullName  FROM   t_Position p WHERE  p.ID =(SELECT TOP 1 PositionID FROM t_Personnel_Position WHERE PersonnelID = ETypeID and IsLeader<>1)), ''))  as ETypeName,");
            strSql.Append(@"Address,SignDate,id,BTypeId ,ETypeId,DeptId,SignerID,SignAddress,RetrackTime");
            // The paging has the same shape as the trial-customer list: rows page+1 to
            // page+pagesize, numbered across all matching sign-ins.
            strSql.Append(" from SH_Signin " + swhere + "  ) t1 where RowNumber Between " + (page + 1) + " and " + (page + pagesize) + "");

            ds = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            // SignTime holds minutes as text with two decimals. Rows whose RetrackTime is empty
            // keep a null SignTime unless the previous row fills it.
            ds.Columns.Add("SignTime", typeof(string));
            for (int i = 0; i < ds.Rows.Count; i++)
            {
                // SignTime is the stay length, from SignDate to RetrackTime. For a sign-in at
                // 09:00 with a retrack at 09:45, it is "45.00".
                if (ds.Rows[i]["RetrackTime"].ToString() != "")
                {
                    TimeSpan sp;
                    System.DateTime d = Convert.ToDateTime(ds.Rows[i]["RetrackTime"]);
                     sp = d.Subtract(Convert.ToDateTime(ds.Rows[i]["SignDate"]));
                    ds.Rows[i]["SignTime"] = (double.Parse(sp.TotalMinutes.ToString())).ToString("0.00");
                    // When the next row is by the same signer, at a different customer, on the
                    // same calendar day, its SignTime becomes the gap from this row's RetrackTime
                    // to its SignDate. For a retrack at 09:45 and a next sign-in at 10:15, that is
                    // "30.00". The next iteration overwrites this value if that row has its own
                    // RetrackTime. The last row of a page is never compared with the next page.
                    if (i != ds.Rows.Count - 1)
                    {
                        if (ds.Rows[i]["SignerID"].ToString() == ds.Rows[i + 1]["SignerID"].ToString() && ds.Rows[i]["BtypeId"].ToString() != ds.Rows[i + 1]["BtypeId"].ToString() && Convert.ToDateTime(ds.Rows[i]["SignDate"].ToString()).ToString("yyyy-MM-dd").Equals(Convert.ToDateTime(ds.Rows[i + 1]["SignDate"].ToString()).ToString("yyyy-MM-dd")))
                        {
                            d = Convert.ToDateTime(ds.Rows[i+1]["SignDate"]);
                            sp = d.Subtract(Convert.ToDateTime(ds.Rows[i]["RetrackTime"]));
                            ds.Rows[i + 1]["SignTime"] = (double.Parse(sp.TotalMinutes.ToString())).ToString("0.00");
                        }
                    }
                  
                }
            }
            return ds;
        }
        #endregion

        #region 客户回款信息Demo版本
        /// <summary>
        /// 获取客户回款信息Demo版本
        /// </summary>
        /// <param name="fullname"></param>
        /// <param name="loginname"></param>
        /// <param name="usercode"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetCollectionInfoList(string fullname, string loginname, string usercode, string DBName)
        {
            // Each non-empty argument adds an exact-match condition after the "where 1=1" prefix.
            // When all are empty, every CollectionInfo row is returned.
            string where = string.Empty;
            if (!string.IsNullOrEmpty(fullname))
            {
                where = where += (" and FullName='" + EscapeSqlValue(fullname) + "'");
            }
            if (!string.IsNullOrEmpty(loginname))
            {
                where = where += (" and LoginName='" + EscapeSqlValue(loginname) + "'");
            }
            if (!string.IsNullOrEmpty(usercode))
            {
                where = where += (" and UserCode='" + EscapeSqlValue(usercode) + "'");
            }
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.Append(@" select * from CollectionInfo ");
            strSql.Append("where 1=1 " + where);
            return  DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 删除客户回款信息Demo
        /// </summary>
        /// <param name="nub"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DeleteCollectionInfo(string nub, string DBName)
        {
            // Deletes all CollectionInfo rows whose Nub equals the escaped value and returns the
            // helper's ExcueNoQuery result.
            string strSql = string.Format(@"delete from CollectionInfo where Nub='{0}'", EscapeSqlValue(nub));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
        }
        #endregion


        /// <summary>
        /// Parses with NumberStyles.Float in the invariant culture and formats the decimal back, so
        /// only numeric text reaches the SQL. For example, "1e3" becomes "1000". Text that is not a
        /// number throws FormatException, and null throws ArgumentNullException. The callers in
        /// this class call it only after an IsNullOrEmpty check.
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            return decimal.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Trims the value, removes one pair of surrounding single quotes if present, escapes the
        /// rest and wraps it in new quotes. Input of 'abc' and abc therefore give the same literal.
        /// A lone "'" is shorter than 2 characters, so it is not stripped. A null value throws on
        /// Trim.
        /// </summary>
        private static string ToSqlText(string value)
        {
            string text = value.Trim();
            if (text.Length >= 2 && text.StartsWith("'") && text.EndsWith("'"))
            {
                text = text.Substring(1, text.Length - 2);
            }
            return "'" + EscapeSqlValue(text) + "'";
        }
    }
}
