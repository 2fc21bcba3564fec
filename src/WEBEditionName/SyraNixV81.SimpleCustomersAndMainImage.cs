/*
 * Builds SQL text for a SQL Server database selected per call by DBName and runs it through the
 * helper returned by SQLDBManger.getDbHelper. It covers customer lookups for a bill, a
 * stored-procedure call for simple sales, user settings in HSYS3, image paths in HSYS2, the
 * QH_ITEMS_1 rows, and a product list. Free-text values go through EscapeSql before being placed
 * inside quotes. Numeric ids go through SqlDecimal, so a non-numeric id throws before any query
 * runs. Methods that return bool report true only when the helper returns a count above zero.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using DBUtility.DBManager;
using System.Linq.Expressions;

namespace DBUtility.WEBEditionName {
    public partial class SyraNixV81 : BaseWEBEditionName {
        public override DataTable GetSelectCustomersToSimple(string customerid, string billid, string DBName) {
            string[] arr = new string[0];
            string strCustomerId = string.Empty;
            if (!string.IsNullOrEmpty(customerid)) {
                arr = customerid.Split(';');
            } else {
                strCustomerId = "SELECT TOP 1 HXTTYPE.PTID , HXTTYPE.PTNAME FROM HXTTYPE ";
            }
            StringBuilder strsql = new StringBuilder();
            for (int i = 0; i < arr.Length; i++) {
                string[] arrItem = arr[i].Split(',');
                if (arrItem[1] == "TEXT") {
                    strCustomerId += " SELECT '" + EscapeSql(arrItem[0]) + "' AS A, '<none>' AS B UNION ";
                } else if (arrItem[0] == "STX") {
                    strCustomerId += " SELECT HPTYPE.PINYIN AS A, '<none>' AS B  FROM HXTTYPE LEFT JOIN HPTYPE ON HXTTYPE.PTID=HPTYPE.PTID UNION ";
                } else {
                    strCustomerId += " SELECT '" + EscapeSql(arrItem[0]) + "' AS A,'' AS B UNION ";
                }
            }
            // Drops the last six characters, which in the loop case is the trailing "UNION " that
            // every branch appends after its fragment.
            strCustomerId = strCustomerId.Remove(strCustomerId.Length - 6, 6);
            // Limits the detail rows to the bill whose FID equals the normalized billid. It also
            // keeps only rows whose ctmcid2 is neither NULL nor blank, through COALESCE.
            strsql.Append("SELECT CSTMTMP.* FROM (SELECT ohpdetail.pid 商品编码,hpdetmemo.ctmcid2 客户编码,hpdetmemo.prntid1 单据编码,  " + strCustomerId + " FROM ohpdetail LEFT JOIN hpdetmemo ON ohpdetail.orgbid=hpdetmemo.orgbid and ohpdetail.odid=hpdetmemo.memoid  WHERE ohpdetail.FID=" + SqlDecimal(billid) + " AND COALESCE(hpdetmemo.ctmcid2,'') <> '') CSTMTMP ");
            return SQLDBManger.getDbHelper(DBName).Query(strsql.ToString()).Tables[0];
        }
        public override int DelNoSaveSimpleCallPlanning(string count, string issave, string DBName) {
            StringBuilder strsql = new StringBuilder();
            // Only the exact, case-sensitive string "true" passes 1 to the procedure; any other
            // value, null included, passes 0.
            if (issave == "true") {
                strsql.Append("   EXEC APP_P_SIMPLESALE '" + EscapeSql(count) + "',1");
            } else {
                strsql.Append("   EXEC APP_P_SIMPLESALE '" + EscapeSql(count) + "',0");
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql.ToString());
        }
        /// <summary>
        /// Parses customerid into union fragments the same way as GetSelectCustomersToSimple. It
        /// then returns just those unioned rows, wrapped as the derived table PTYPE, without the
        /// bill join.
        /// </summary>
        public override DataTable GetSimpleCustomeres(string customerid, string DBName) {
            string[] arr = new string[0];
            string strCustomerId = string.Empty;
            if (!string.IsNullOrEmpty(customerid)) {
                arr = customerid.Split(';');
            } else {
                strCustomerId = "SELECT TOP 1 HXTTYPE.PTID , HXTTYPE.PTNAME FROM HXTTYPE ";
            }
            StringBuilder strsql = new StringBuilder();
            for (int i = 0; i < arr.Length; i++) {
                string[] arrItem = arr[i].Split(',');
                if (arrItem[1] == "TEXT") {
                    strCustomerId += " SELECT '" + EscapeSql(arrItem[0]) + "' AS A, '<none>' AS B UNION ";
                } else if (arrItem[0] == "STX") {
                    strCustomerId += " SELECT HPTYPE.PINYIN AS A, '<none>' AS B  FROM HXTTYPE LEFT JOIN HPTYPE ON HXTTYPE.PTID=HPTYPE.PTID UNION ";
                } else {
                    strCustomerId += " SELECT '" + EscapeSql(arrItem[0]) + "' AS A,'' AS B UNION ";
                }
            }
            strCustomerId = strCustomerId.Remove(strCustomerId.Length - 6, 6);
            strsql.Append("SELECT PTYPE.* FROM (" + strCustomerId + ")PTYPE ");
            return SQLDBManger.getDbHelper(DBName).Query(strsql.ToString()).Tables[0];
        }
        public override DataTable GetDealersSysdata(string DBName) {
            StringBuilder strsql = new StringBuilder("SELECT SYSNAME,HEALTHTIME,BELONG,CUSINT,SYSSET,SYSINT FROM SYSTABLE");
            return SQLDBManger.getDbHelper(DBName).Query(strsql.ToString()).Tables[0];
        }
        public override bool SaveUserConfiguration(string DefaultStock, string UsePriceTrack, string IfNewDataUpdate, string DefaultPriceWay, string Defaultpriceset, string UserPower, string StockStandards, string IsDefaultPrice, string DBName) {
            string strsql = "";
            if (!string.IsNullOrEmpty(DefaultStock)) {
                strsql += string.Format(@"UPDATE HSYS3 SET {0} = @{0} WHERE (SCODE='00007') ", GetVarName((m) => DefaultStock));
            }
            if (!string.IsNullOrEmpty(UsePriceTrack)) {
                strsql += string.Format(@"UPDATE HSYS3 SET {0} = @{0} WHERE (SCODE='00007') ", GetVarName((m) => UsePriceTrack));
            }
            if (!string.IsNullOrEmpty(IfNewDataUpdate)) {
                strsql += string.Format(@"UPDATE HSYS3 SET {0} = @{0} WHERE (SCODE='00007') ", GetVarName((m) => IfNewDataUpdate));
            }
            if (!string.IsNullOrEmpty(DefaultPriceWay)) {
                strsql += string.Format(@"UPDATE HSYS3 SET {0} = @{0} WHERE (SCODE='00007') ", GetVarName((m) => DefaultPriceWay));
            }
            if (!string.IsNullOrEmpty(Defaultpriceset)) {
                strsql += string.Format(@"UPDATE HSYS3 SET {0} = @{0} WHERE (SCODE='00007') ", GetVarName((m) => Defaultpriceset));
            }
            if (!string.IsNullOrEmpty(UserPower)) {
                strsql += string.Format(@"UPDATE HSYS3 SET {0} = @{0} WHERE (SCODE='00007') ", GetVarName((m) => UserPower));
            }
            if (!string.IsNullOrEmpty(StockStandards)) {
                strsql += string.Format(@"UPDATE HSYS3 SET {0} = @{0} WHERE (SCODE='00007') ", GetVarName((m) => StockStandards));
            }
            if (!string.IsNullOrEmpty(IsDefaultPrice)) {
                strsql += string.Format(@"UPDATE HSYS3 SET {0} = @{0} WHERE (SCODE='00007') ", GetVarName((m) => IsDefaultPrice));
            }
            // All eight parameters are always supplied, even those whose statement was skipped, so
            // the parameter list never has to match the chosen subset.
            return SQLDBManger.getDbHelper(DBName).ExecuteSql(strsql, new SqlParameter("@DefaultStock", DefaultStock), new SqlParameter("@UsePriceTrack", UsePriceTrack), new SqlParameter("@IfNewDataUpdate", IfNewDataUpdate), new SqlParameter("@DefaultPriceWay", DefaultPriceWay), new SqlParameter("@Defaultpriceset", Defaultpriceset), new SqlParameter("@UserPower", UserPower), new SqlParameter("@StockStandards", StockStandards), new SqlParameter("@IsDefaultPrice", IsDefaultPrice)) > 0 ? true : false;
        }
        /// <summary>
        /// Works only when the lambda body is a member access. Capturing a local or parameter, as
        /// in (m) =&gt; DefaultStock, yields that variable's name. Any other body, such as a
        /// constant, makes the cast throw InvalidCastException.
        /// </summary>
        public override string GetVarName(Expression<Func<string, string>> exp) {
            MemberExpression mem = (MemberExpression)exp.Body;
            return mem.Member.Name;
        }
        /// <summary>
        /// Writes to the same mimgurl column as UpdateMainLog but on the HSYS2 row with scode
        /// '00002'. seleceMainImage reads back that row.
        /// </summary>
        public override bool UpdateMainImage(string DBName, string path) {
            string sql = string.Format("Update HSYS2 set mimgurl='{0}' where scode='00002'", EscapeSql(path));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;
        }
        /// <summary>
        /// Targets the HSYS2 row with scode '00004', keeping it separate from the image row read by
        /// seleceMainImage.
        /// </summary>
        public override bool UpdateMainLog(string DBName, string path) {
            string sql = string.Format("Update HSYS2 set mimgurl='{0}' where scode='00004'", EscapeSql(path));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;
        }
        public override DataTable seleceMainImage(string DBName) {
            string sql = string.Format("select mimgurl from HSYS2 WHERE SCODE='00002'");
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// For intfile 1 to 3, inserts that many QH_ITEMS_1 rows in a single statement. Each
        /// TABLE_NAME is DBName with the row index appended by string concatenation, so DBName
        /// "shop" and intfile 2 give "shop1" and "shop2". Values outside 0 to 3 return false
        /// without touching the database.
        /// </summary>
        public override bool LoadMainImage(string DBName, int intfile) {
            if (intfile == 1) {
                string str = "insert into QH_ITEMS_1 select '" + EscapeSql(DBName) + 1 + "' as TABLE_NAME, 1 AS INTFILE,'' as DES,'0' as USING";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0 ? true : false;
            } else if (intfile == 2) {
                string str = "insert into QH_ITEMS_1 select '" + EscapeSql(DBName) + 1 + "' as TABLE_NAME,1 AS INTFILE,'' as DES,'0' as USING";
                str += " union all select '" + EscapeSql(DBName) + 2 + "' as TABLE_NAME, 2 AS INTFILE,'' as DES,'0' as USING";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0 ? true : false;
            } else if (intfile == 3) {
                string str = "insert into QH_ITEMS_1 select '" + EscapeSql(DBName) + 1 + "' as TABLE_NAME,1 AS INTFILE,'' as DES,'0' as USING";
                str += " union all select '" + EscapeSql(DBName) + 2 + "' as TABLE_NAME, 2 AS INTFILE,'' as DES,'0' as USING";
                str += " union all select '" + EscapeSql(DBName) + 3 + "' as TABLE_NAME, 3 AS INTFILE,'' as DES,'0' as USING";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0 ? true : false;
            } else if (intfile == 0) {
                string str = "insert into QH_ITEMS_1 select ";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0 ? true : false;
            }
            return false;
        }
        /// <summary>
        /// Clears every QH_ITEMS_1 row. When the table is already empty, the helper's count is not
        /// above zero, so the result is false.
        /// </summary>
        public override bool DelUplodaLogoImg(string DBName) {
            string strsql = "DELETE FROM QH_ITEMS_1";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql) > 0 ? true : false;
        }
        /// <summary>
        /// Builds one extra WHERE clause, strid, for the hpsort/hfmemo join. By default it filters
        /// on ptid: the parsed parid when given, else the first HXTTYPE PTID by MINDEX.
        /// </summary>
        public override DataTable GetPtypeList(string aSel, string aCondition, string parid, string DBName) {
            string strid = string.Empty;
            if (!string.IsNullOrEmpty(parid)) {
                if (parid.Length > 0) {
                    strid = "  and ptid = " + SqlDecimal(parid) + " ";
                }
            } else
                strid = " and ptid = (SELECT TOP 1 HXTTYPE.PTID FROM HXTTYPE ORDER BY HXTTYPE.MINDEX) ";
            // When both aSel and aCondition are set and aSel is TEXT, SNA or SID, this search
            // filter replaces the ptid filter rather than adding to it. Any other aSel keeps the
            // ptid filter.
            if (!string.IsNullOrEmpty(aSel) && !string.IsNullOrEmpty(aCondition)) {
                if (aSel == "TEXT") {
                    // aCondition is trimmed but not wrapped in '%', so LIKE matches a whole value
                    // unless the caller includes wildcards.
                    strid = " AND (pyname like '" + EscapeSql(aCondition.Trim()) + "') ";
                } else if (aSel == "SNA") {
                    strid = " AND (pname like '" + EscapeSql(aCondition.Trim()) + "') ";
                } else if (aSel == "SID") {
                    strid = " AND (pid = '" + EscapeSql(aCondition.Trim()) + "') ";
                }
            }
            string strsql = string.Format(@"SELECT pid as 编码,pname as 名称,cunit as 单位,cprice as 单价,cqty as 数量,HFMEMO.sb as 上级,cusp as 规格,BARCODE as 条码,
                                            HPSORT.SORT as 分类,HPSORT.SID as 分类id FROM hpsort,hfmemo WHERE HPsort.SID = HFMEMO.SBID {0} 
                                            ORDER BY HFMEMO.threeid,HPSORT.SORT,pu,pecol1", strid);
            return SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
        }
        /// <summary>
        /// Parses with invariant culture and NumberStyles.Number, which allows thousands
        /// separators, then prints without them: "1,234.50" becomes "1234.50". Null or non-numeric
        /// input throws, so no unparsed text reaches the SQL.
        /// </summary>
        private static string SqlDecimal(string value) {
            return decimal.Parse(value, NumberStyles.Number, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
    }
}
