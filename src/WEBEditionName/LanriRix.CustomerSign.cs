/*
 * Counts and pages customer rows, lists sign-in records and reads or flags collection records,
 * each in the database named by DBName through SQLDBManger.getDbHelper. Caller text is joined into
 * SQL only after passing through EscapeSqlLiteral or ToSqlStringLiteral, and DeleteCollectionInfo
 * parses its id as a number first. The paged customer list has a count overload with the same
 * ParentId and isDelete filter, so a caller can size its pages. GetBtypeSignList runs update
 * statements on WbChk before reading the page it returns, so a call also changes stored data.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Globalization;
using Model;
using DBUtility;
using DBUtility.DBManager;
using Support;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// Description of LanriRix
    /// </summary>
    public partial class LanriRix : BaseWEBEditionName
    {
        /// <summary>
        /// Turns a value into a quoted SQL literal, or the bare keyword NULL for null. A value
        /// already wrapped in single quotes, such as the default "'1'", is unwrapped and its
        /// doubled quotes are undone before escaping, so it is not quoted twice.
        /// </summary>
        private static string ToSqlStringLiteral(string value)
        {
            if (value == null)
            {
                return "NULL";
            }
            string text = value.Trim();
            // The length check keeps a lone "'" from being treated as both the opening and the
            // closing quote.
            if (text.Length >= 2 && text.StartsWith("'") && text.EndsWith("'"))
            {
                text = text.Substring(1, text.Length - 2).Replace("''", "'");
            }
            return "'" + EscapeSqlLiteral(text) + "'";
        }

        # region  客户列表
        /// <summary>
        /// 客户列表
        /// </summary>
        /// <returns></returns>
        public override int GetcustomerSelect(string selType, string nameORcode, string parid, string DBName)
        {
            string strSql = "";
            string strWhere = "";
            // With no parent id the filter is a single space, so the count covers every Customer
            // row.
            if (string.IsNullOrEmpty(parid))
            {
                strWhere = " ";
            }
            else
            {
                strWhere = " where ParentId='" + EscapeSqlLiteral(parid) + "'";
            }
            // A selType other than "0" or "1" ignores the search text and keeps the parent filter.
            if (!string.IsNullOrEmpty(nameORcode))
            {
                // A search text replaces the parent filter, as the paged list does.
                if (selType == "0")
                {
                    strWhere = " where Name like '%" + EscapeSqlLiteral(nameORcode) + "%'";
                }
                else if (selType == "1")
                {
                    strWhere = " where Code like '%" + EscapeSqlLiteral(nameORcode) + "%'";
                }
            }
            // Only counts rows; this count has no isDelete condition, unlike the paged list below.
            strSql = strSql + "select count(*) from Customer" + strWhere + "";
            Object obj = SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql);
            // GetFirstCell can return null, and that case is reported as zero rows.
            if (obj == null)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt32(obj);
            }
        }

        public override DataTable GetBackcustomerSelect(int pagesize, int page, string parid, string DBName)
        {
            // The default parent is already in quoted form; ToSqlStringLiteral unwraps it and
            // quotes it again.
            if (string.IsNullOrEmpty(parid))
                parid = "'1'";
            // Page is zero-based: RowNumber > pagesize*page with top pagesize. For example,
            // pagesize 20 and page 2 gives rows 41 to 60 in TypeCode order.
            string strSql = string.Format(@"  WITH  ztable  
AS 
(
    select ROW_NUMBER() over( order by TypeCode) as RowNumber, * FROM Customer  
   where 
 ParentId={2}  and isDelete =0 
)  

SELECT top {0} * FROM ztable 
WHERE RowNumber > {0}*{1}", pagesize, page, ToSqlStringLiteral(parid));

            // Returns only the first table of the result set.
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 根据自己的机构  
        /// </summary>
        /// <param name="parid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int GetBackcustomerSelect(string parid, string DBName)
        {
            // Uses the same default parent as the paged overload, so the count matches that list.
            if (string.IsNullOrEmpty(parid))
                parid = "'1'";
            // The isDelete value is fixed at 0, so only rows not flagged as deleted are counted.
            string strSql2 = string.Format(@"select COUNT (*) from Customer where ParentId ={0} and isDelete= {1} ", ToSqlStringLiteral(parid), 0);
            Object obj = SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql2);
            if (obj == null)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt32(obj);
            }
        }
        # endregion

        # region  入库记录
        /// <summary>
        /// 入库记录
        /// </summary>
        /// <param name="loginid"></param>
        /// <param name="EtypeId"></param>
        /// <param name="BtypeId"></param>
        /// <param name="BeginTime"></param>
        /// <param name="EndTime"></param>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <param name="DBName"></param>
        /// <param name="maxAccuracy"></param>
        /// <param name="minAccuracy"></param>
        /// <returns></returns>
        public override DataTable GetBtypeSignList(string loginid, string EtypeId, string BtypeId, string BeginTime, string EndTime, int page, int pagesize, ref int count, string DBName,
            string maxAccuracy, string minAccuracy)
        {
            DataTable tt = new DataTable();
            StringBuilder strSql = new StringBuilder();

            string loginstr = "";
            string typeid = "";

            // Builds the employee part of the filter from string-table fragments. There are three
            // cases: the employee id equals the login id, the two differ, or no employee id is
            // given. In the last case typeid stays empty.
            if (!string.IsNullOrEmpty(loginid))
            {
                if (!string.IsNullOrEmpty(EtypeId))
                {
                    if (EtypeId.Equals(loginid))
                    {
                        typeid = StringTable.GetString2(99910) + EscapeSqlLiteral(EtypeId) + StringTable.GetString2(3548);
                        loginstr = StringTable.GetString2(99941) + EscapeSqlLiteral(loginid) + StringTable.GetString2(99984) + EscapeSqlLiteral(loginid) + StringTable.GetString2(3548) + typeid + StringTable.GetString2(100152);
                    }
                    else
                    {
                        typeid = StringTable.GetString2(99910) + EscapeSqlLiteral(EtypeId) + StringTable.GetString2(3548);
                        loginstr = StringTable.GetString2(100171) + EscapeSqlLiteral(loginid) + StringTable.GetString2(3548) + typeid + StringTable.GetString2(100331);
                    }
                }
                else
                {
                    loginstr = StringTable.GetString2(99941) + EscapeSqlLiteral(loginid) + StringTable.GetString2(100348) + EscapeSqlLiteral(loginid) + StringTable.GetString2(3548) + typeid + StringTable.GetString2(100512);
                }
            }
            // Each optional filter is appended with a leading " and", so it can follow whatever
            // the login branch produced.
            if (!string.IsNullOrEmpty(BtypeId))
            {
                loginstr = loginstr + " and BTypeId='" + EscapeSqlLiteral(BtypeId) + "' ";
            }

            if (!string.IsNullOrEmpty(BeginTime))
            {
                loginstr = loginstr + " and ChkTime >='" + EscapeSqlLiteral(BeginTime) + "' ";
            }
            if (!string.IsNullOrEmpty(EndTime))
            {
                loginstr = loginstr + " and ChkTime <'" + EscapeSqlLiteral(EndTime) + "' ";
            }
            double accuracy;
            // The accuracy bounds are added only when they parse as invariant-culture numbers, so
            // text such as "abc" or "1,5" leaves the bound out.
            if (!string.IsNullOrEmpty(minAccuracy) && double.TryParse(minAccuracy, NumberStyles.Float, CultureInfo.InvariantCulture, out accuracy))
            {
                loginstr = loginstr + " and a.converge >= " + minAccuracy;
            }
            if (!string.IsNullOrEmpty(maxAccuracy) && double.TryParse(maxAccuracy, NumberStyles.Float, CultureInfo.InvariantCulture, out accuracy))
            {
                loginstr = loginstr + " and a.converge <= " + maxAccuracy;
            }
            // Rows are numbered newest first by WbChk.CreateTime, and RowId is what the later page
            // query selects on.
            strSql = strSql.Append("select a.* from (select row_number()over(order by WbChk.CreateTime desc) RowId, ");
            strSql = strSql.Append(StringTable.GetString2(936483));
            strSql = strSql.Append(StringTable.GetString2(936835));
            strSql = strSql.Append(StringTable.GetString2(101568));
            strSql = strSql.Append(StringTable.GetString2(101702) + loginstr + StringTable.GetString2(101725));
            strSql = strSql.Append(StringTable.GetString2(937083));
            tt = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            // The out count is the number of rows of the whole filtered query, taken before any
            // paging or updates.
            count = tt.Rows.Count;
            string strsql1 = "select * from epsetinfo where type='listintotype'";
            // Reads the first column of the listintotype setting row. The extra update below runs
            // only when that value is exactly "0".
            string strlistintotype = SQLDBManger.getDbHelper(DBName).sqltoname(strsql1, 0);
            StringBuilder updateSql;
            if (strlistintotype == "0")
            {
                updateSql = new StringBuilder();
                updateSql = updateSql.Append(StringTable.GetString2(302533));
                SQLDBManger.getDbHelper(DBName).ExecuteSql(updateSql.ToString());
            }
            updateSql = new StringBuilder();
            // Copies CkText from SJ_BigFitem onto WbChk rows that have a matching field, no
            // Freezelog and no CkText yet. It runs before the page is read, so the returned rows
            // already show the filled text.
            updateSql = updateSql.Append(@"update WbChk set CkText=a.CkText from WbChk inner join WbChkD on WbChk.Id=WbChkD.ChkId left join ic_mang.dbo.SJ_BigFitem as a on WbChk.FieldId=a.FItemID where a.FItemName is not null and WbChk.Freezelog is null and wbchk.CkText is null");
            int nn = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(updateSql.ToString());
            string strSqlq = StringTable.GetString2(937932) + strSql.ToString();
            DataSet dateset = SQLDBManger.getDbHelper(DBName).Query(strSqlq);

            // The page is cut from the query prepared above, using pagesize and page.
            string strsql2 = string.Concat(StringTable.GetString2(184542), pagesize, StringTable.GetString2(938290), page, StringTable.GetString2(938634));
            tt = SQLDBManger.getDbHelper(DBName).Query(strsql2).Tables[0];
            // Fills VipSkConvert, formatted with the string-table pattern and suffix, as the
            // minutes from CreateTime to SKTime. Rows with an empty SKTime are left unchanged.
            for (int i = 0; i < tt.Rows.Count; i++)
            {
                if (!string.Equals(tt.Rows[i]["SKTime"].ToString(), ""))
                {
                    TimeSpan SKALL = Convert.ToDateTime(tt.Rows[i]["SKTime"]).Subtract(Convert.ToDateTime(tt.Rows[i]["CreateTime"]));
                    // Formatting TotalMinutes and then parsing it with double.Parse both use the
                    // current culture, so the value comes back unchanged before it is formatted.
                    tt.Rows[i]["VipSkConvert"] = double.Parse(SKALL.TotalMinutes.ToString()).ToString(StringTable.GetString2(2997)) + StringTable.GetString2(103232);
                    // The last row has no next row to compare with.
                    if (i != tt.Rows.Count - 1)
                    {
                        // Two adjacent rows form a pair when they have the same BTypeId, a
                        // different FieldId and the same CreateTime under the string-table date
                        // format.
                        if (string.Equals(tt.Rows[i]["BTypeId"].ToString(), tt.Rows[i + 1]["BTypeId"].ToString()) && !string.Equals(tt.Rows[i]["FieldId"].ToString(), tt.Rows[i + 1]["FieldId"].ToString()) && string.Equals(Convert.ToDateTime(tt.Rows[i]["CreateTime"].ToString()).ToString(StringTable.GetString2(95115)), Convert.ToDateTime(tt.Rows[i + 1]["CreateTime"].ToString()).ToString(StringTable.GetString2(95115))))
                        {

                            // The next row is given the gap from this row's SKTime to its own
                            // CreateTime. If the next row has its own SKTime, the next loop pass
                            // overwrites this value. For example, SKTime 10:00 here and CreateTime
                            // 10:15 on the next row gives 15 minutes, and that value stays only
                            // when the next row's SKTime is empty.
                            TimeSpan SKALLTO = Convert.ToDateTime(tt.Rows[i + 1]["CreateTime"]).Subtract(Convert.ToDateTime(tt.Rows[i]["SKTime"]));
                            tt.Rows[i + 1]["VipSkConvert"] = double.Parse(SKALLTO.TotalMinutes.ToString()).ToString(StringTable.GetString2(2997)) + StringTable.GetString2(103232);
                        }
                    }
                }
            }
            return tt;
        }
        #endregion  入库记录

        #region collectioninfo
        /// <summary>
        /// 根据条件查询押金管理
        /// </summary>
        /// <param name="fullname"></param>
        /// <param name="loginname"></param>
        /// <param name="usercode"></param>
        /// <returns></returns>
        public override DataTable GetCollectionInfoList(string fullname, string loginname, string usercode, string DBName)
        {
            string where = string.Empty;
            if (!string.IsNullOrEmpty(fullname))
            {
                where = where + " and Fullname like '%" + EscapeSqlLiteral(fullname) + "%' ";
            }
            if (!string.IsNullOrEmpty(loginname))
            {
                where = where + " and LoginName like '%" + EscapeSqlLiteral(loginname) + "%' ";
            }
            if (!string.IsNullOrEmpty(usercode))
            {
                where = where + " and Usercode like '%" + EscapeSqlLiteral(usercode) + "%' ";
            }
            StringBuilder strSql = new StringBuilder();
            // where 1=1 lets every optional filter start with " and". Each filter is a
            // contains-match with LIKE '%...%'.
            strSql = strSql.Append(@"select CollectionInfo.*, Name from CollectionInfo left join rftype on CollectionInfo.TrulyTypId=rftype.Id where 1=1 ");
            strSql = strSql.Append("" + where);
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 删除状态
        /// </summary>
        /// <param name="nub"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DeleteCollectionInfo(string nub, string DBName)
        {
            long id;
            // Input that is not a whole number returns 0 without touching the database.
            if (!long.TryParse(nub, out id))
            {
                return 0;
            }
            // The row is not removed. Its DelFlag is set to 0, and the method returns whatever
            // ExcueNoQuery reports for this update.
            string strSql = string.Format(@" update CollectionInfo set DelFlag=0 where id={0}", id);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
        }
        #endregion
    }
}
