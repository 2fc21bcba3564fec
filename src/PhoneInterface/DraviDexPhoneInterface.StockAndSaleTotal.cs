/*
 * Answers phone-client report and lookup requests against the database named by DbName, as
 * overrides of the base phone interface. Most methods build SQL text from fragments fetched from
 * StringTable by numeric id plus caller values passed through SqlText, then run it on the helper
 * from SQLDBManger.getDbHelper(DbName). GetSplit instead calls a stored procedure with parameters.
 * GetStockARTotalReport runs three queries in a fixed order and copies single values from the
 * second and third onto every row of the first. The KNum, PNum, ANum, BNum and EditionName members
 * decide which fragments are chosen.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Support;

namespace DBUtility.PhoneInterface
{
    public partial class DraviDexPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null stays null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Appends head fragment, escaped BeginDate, middle fragment, escaped EndDate and tail
        /// fragment as one string; string.Concat treats a null date as empty, leaving the two
        /// fragments joined directly.
        /// </summary>
        private static void AppendPeriod(StringBuilder sb, int headId, string BeginDate, int middleId, string EndDate, int tailId)
        {
            sb.Append(string.Concat(StringTable.GetString2(headId), SqlText(BeginDate), StringTable.GetString2(middleId), SqlText(EndDate), StringTable.GetString2(tailId)));
        }

        #region 重写 GetSaleTotalReport
        /// <summary>
        /// Builds one SQL statement by appending fragments in a fixed order, so the append order is
        /// the statement's text order; reordering or dropping a call changes the SQL itself.
        /// </summary>
        public override DataTable GetSaleTotalReport(string DbName, string stypeid, string BeginDate, String EndDate)
        {
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            int[] header = { 1490075, 1490257, 1490401, 1490571, 1490713, 1490885, 1491075, 1491363, 1491493, 1491683, 1491979, 1492104 };
            foreach (int id in header)
            {
                sb.Append(StringTable.GetString2(id));
            }
            // The date range is repeated across several sections with different head and tail
            // fragments, so each section gets the same BeginDate and EndDate.
            AppendPeriod(sb, 1482531, BeginDate, 1476948, EndDate, 1492185);
            sb.Append(StringTable.GetString2(1492244));
            sb.Append(StringTable.GetString2(1492277));
            AppendPeriod(sb, 1492376, BeginDate, 1296809, EndDate, 151433);
            sb.Append(StringTable.GetString2(1492614));
            AppendPeriod(sb, 1492641, BeginDate, 1296809, EndDate, 4510);
            sb.Append(StringTable.GetString2(1492614));
            AppendPeriod(sb, 1492875, BeginDate, 1296809, EndDate, 151433);
            sb.Append(StringTable.GetString2(1492614));
            AppendPeriod(sb, 1493113, BeginDate, 1296809, EndDate, 151433);
            sb.Append(StringTable.GetString2(1492614));
            AppendPeriod(sb, 1493345, BeginDate, 1296809, EndDate, 4510);
            sb.Append(StringTable.GetString2(1493579));
            sb.Append(StringTable.GetString2(1493610));
            AppendPeriod(sb, 1493689, BeginDate, 1296809, EndDate, 4510);
            sb.Append(StringTable.GetString2(1493923));
            AppendPeriod(sb, 1493952, BeginDate, 1296809, EndDate, 4510);
            sb.Append(StringTable.GetString2(1493923));
            AppendPeriod(sb, 1494188, BeginDate, 1296809, EndDate, 4510);
            sb.Append(StringTable.GetString2(1494420));
            // sql_table runs the text and returns its result in dt.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), dt);
        }
        #endregion

        #region 重写 GetSerial
        public override DataTable GetSerial(string DbName, string STypeID_, string KtypeId, string Serial)
        {
            String strSql = "";
            // Matches a serial number exactly within one store; STypeID_ does not enter the query.
            strSql = "select ID,VarcharID as SerialNo,KTypeID from PBase01 where VarcharID='" + SqlText(Serial) + "' and KTypeID='" + SqlText(KtypeId) + "'";

            DataTable dt = new DataTable();
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }
        #endregion

        #region 重写 GetSerialTrackOnLine
        public override DataTable GetSerialTrackOnLine(string DbName, string STypeID_, string PTypeSerial)
        {
            // Wrapping the id in commas and searching a comma-wrapped list in strVarchar02 matches
            // whole entries only, e.g. ",12," is found in ",5,12," but ",1," is not. The STYPEID
            // filter is fixed at 1 whatever STypeID_ is passed.
            string strSql = string.Concat("select BT01.BillNumberID,BT01.BillType,BT01.BillDate,BT01.KTypeID,Ktype.KTypeName,BT01.PsTypeID, ptype.PType_ISSerialNo AS IsSerialNoManage from BT01 left join [DBO].[PBase01] on charindex(','+cast(BT01.BillNumberId as varchar(20))+',',[DBO].[PBase01].strVarchar02)>0 and charindex(','+convert(nvarchar(50),[DBO].[ptype].[PTypeID])+',',[DBO].[PBase01].strVarchar02)>0 left join Ktype on Ktype.KTypeId=BT01.KtypeId left join [DBO].[ptype] on [DBO].[PBase01].intvarchar01=[DBO].[ptype].[PTypeID] where [DBO].[PBase01].VarCharID='", SqlText(PTypeSerial), "' AND BT01.STYPEID = 1 ");
            DataTable dt = new DataTable();
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }
        #endregion

        #region 重写 GetSplit
        public override DataTable GetSplit(string DbName, string STYPEID_, string OperatorId, string BillNumberId, string BillIndexType, string jj)
        {
            // Maps the bill index type to a bill type id for the current edition; when that comes
            // back blank after trimming, the raw BillIndexType is sent instead.
            string CKTypeID = Billtype.GetBillTypeid(BillIndexType, EditionName);
            if (CKTypeID.Trim() == "")
            {
                CKTypeID = BillIndexType;
            }
            DataTable dt = new DataTable();
            // Values go to PSplit as SqlParameters, so they are not escaped through SqlText.
            SqlParameter[] p ={
                                   new SqlParameter("@OperatorId",OperatorId)
                                  ,new SqlParameter("@BillNumberId",BillNumberId)
                                  ,new SqlParameter("@BillType",CKTypeID)
                              };
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).RunProcedure("PSplit", p, dt);
            return dt;
        }

        #endregion

        #region 重写 GetStockARTotalReport
        /// <summary>
        /// Runs the main query first, because the second and third results are written into its
        /// rows; columns are added only when missing so the assignments below cannot fail on an
        /// absent column.
        /// </summary>
        public override DataTable GetStockARTotalReport(string DbName, string stypeid, string KTypeID_, string Loginid)
        {
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            string strKNum = "", strJSql = "", strHJSql = "";
            string cargoColumn = StringTable.GetString2(1495341);
            string curringQtyColumn = StringTable.GetString2(1495917);
            string curringAmountColumn = StringTable.GetString2(1495932);
            // The filter fragment depends on the login: one fixed login id, or KNum equal to "0",
            // uses the unfiltered fragment; otherwise PNum "0" inserts the login once and any
            // other PNum inserts it twice.
            if (Loginid == StringTable.GetString2(28461))
            {
                strJSql = StringTable.GetString2(1494532);
            }
            else
            {
                if (KNum == "0")
                {
                    strJSql = StringTable.GetString2(1494532);
                }
                else
                {
                    if (PNum == "0")
                    {
                        strJSql = string.Concat(StringTable.GetString2(1494591), SqlText(Loginid), StringTable.GetString2(1494777));
                    }
                    else
                    {
                        string[] strAttr ={
                        StringTable.GetString2(1494794), SqlText(Loginid),
                        StringTable.GetString2(1494982), SqlText(Loginid), StringTable.GetString2(150291)};
                        strJSql = string.Concat(strAttr);

                    }
                }
            }
            // A non-empty KTypeID_ adds a store filter; strHJSql stays empty, so it adds nothing
            // to the text.
            if (KTypeID_.ToString() != "")
            {
                strKNum = string.Concat(StringTable.GetString2(1495138), SqlText(KTypeID_), StringTable.GetString2(103335));
            }
            // Fragments are joined in order: head, login filter, middle, store filter, trailing
            // part.
            sb.Append(string.Concat(new string[] { StringTable.GetString2(1495177), strJSql, StringTable.GetString2(1495268), strKNum, strHJSql }));

            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
            // The cargo column is created before the second query so it exists even when that
            // query returns no rows.
            if (!dt.Columns.Contains(cargoColumn))
            {
                DataColumn dc = dt.Columns.Add(cargoColumn, typeof(string));
            }
            // Resets the builder and filters so text from the first query does not leak into the
            // second.
            sb = new StringBuilder(); strKNum = ""; strJSql = "";
            if (Loginid == StringTable.GetString2(28461))
            {
                strJSql = StringTable.GetString2(3015706);
            }
            else
            {
                if (ANum == "0")
                {
                    strJSql = StringTable.GetString2(3015733);
                }
                else
                {
                    strJSql = string.Concat(StringTable.GetString2(3015762), SqlText(Loginid), StringTable.GetString2(22013));
                }
            }

            sb.Append(string.Concat(StringTable.GetString2(1495588), strJSql, StringTable.GetString2(3015912)));
            DataTable dtQty = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
            // Only the first row's first column is used, and it is copied as text onto every main
            // row; with no rows the column keeps DBNull.
            if (dtQty.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    dr[cargoColumn] = dtQty.Rows[0][0].ToString();
                }
            }
            // Both current-quantity columns are ensured before the third query for the same reason
            // as the cargo column.
            if (!dt.Columns.Contains(curringQtyColumn))
            {
                DataColumn dc = dt.Columns.Add(curringQtyColumn, typeof(string));
            }
            if (!dt.Columns.Contains(curringAmountColumn))
            {
                DataColumn dc = dt.Columns.Add(curringAmountColumn, typeof(string));
            }

            sb = new StringBuilder(); strKNum = ""; strJSql = "";
            // Same login branching, keyed on BNum; only the non-zero BNum branch fills strKNum,
            // which here holds a login filter appended at the end of the statement rather than a
            // store filter.
            if (Loginid == StringTable.GetString2(28461))
            {
                strJSql = StringTable.GetString2(1495947);
            }
            else
            {
                if (BNum == "0")
                {
                    strJSql = StringTable.GetString2(1495972);
                }
                else
                {
                    strJSql = StringTable.GetString2(1495999);
                    // strKNum is empty unless this branch runs, so the last fragment stands alone
                    // otherwise.
                    strKNum = string.Concat(StringTable.GetString2(1395364), SqlText(Loginid), StringTable.GetString2(3548));
                }
            }

            sb.Append(StringTable.GetString2(1496135));
            sb.Append(StringTable.GetString2(1496403));
            sb.Append(StringTable.GetString2(1496691));
            sb.Append(string.Concat(StringTable.GetString2(1496961), strJSql, StringTable.GetString2(1497167)));
            sb.Append(StringTable.GetString2(1497204));
            sb.Append(StringTable.GetString2(1497426));
            sb.Append(string.Concat(StringTable.GetString2(1497680), strKNum));
            DataTable dtCurQty = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
            // Both values come from the first result row by column name, so the third query must
            // return columns named exactly like curringQtyColumn and curringAmountColumn.
            if (dtCurQty.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    dr[curringQtyColumn] = dtCurQty.Rows[0][curringQtyColumn].ToString();
                    dr[curringAmountColumn] = dtCurQty.Rows[0][curringAmountColumn].ToString();
                }
            }
            return dt;
        }

        #endregion

        #region 重写 GetStockCYList
        public override DataTable GetStockCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            // strWhere is appended unchanged after the fixed fragment, so it must continue that
            // text as valid SQL.
            sb.Append(string.Concat(StringTable.GetString2(3016176), strWhere));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), dt);
        }
        #endregion
    }
}
