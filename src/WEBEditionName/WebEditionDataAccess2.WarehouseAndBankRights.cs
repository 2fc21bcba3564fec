/*
 * Reads a user's warehouse and bank permission rows from the Keys.TABLENAME_TFS_CLIENTQXDB table
 * and sends changes to those rights through a stored procedure. Both read methods first count
 * V8_USER rows for the user under a fixed condition. When that count equals Keys.USERNUMBER_VALUE,
 * they build a query limited to the user's own rows. Otherwise they fetch the user's group value
 * and choose a query variant by comparing it with Keys.GroupNumber2 or Keys.Dbtype2, falling back
 * to a variant that is again limited to the user. Each call gets its database helper from DBName
 * through SQLDBManger.getDbHelper, and every caller-supplied value pasted into SQL passes through
 * EscapeSql first.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Model;
using DBUtility;
using DBUtility.DBManager;
namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess2 : BaseWEBEditionName
    {
        /// <summary>
        /// Returns the first table of the assembled query. sqlWhere and order are accepted but
        /// never read in this body; only ParId, UserId and DBName shape the result.
        /// </summary>
        public override DataTable GetRALMEVELWarehousesRights(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            string strSql = "";//SQL语句
            string strWhere = "";//条件
            string strMDBG = "";
            string strZDBG = "";
            string strSCode = "";
            string strSZT = "";


            // The two checks are complementary, so strWhere ends up either empty or as a code
            // filter. For example, ParId "A1" gives "  and scode='A1'", which is appended after
            // the user condition and before the group by clause.
            if (ParId != "")
            {
                strWhere = "  and scode='" + EscapeSql(ParId) + "'";
            }
            if (ParId == "")
            {
                strWhere = "";
            }
            // These column expressions are shared by every branch below. strSCode and strSZT are
            // qualified with "t", so they depend on the alias "t" that each from clause gives the
            // permission table.
            strMDBG = Keys.MDBG_RALMEVEL_COM;
            strZDBG = Keys.ZDBG_RALMEVEL_COM;
            strSCode = " t.SCODE";
            strSZT = " t.SZT";
            // count(*) always returns exactly one row, so Rows[0] exists. The count is compared as
            // text, so it must match the string form of Keys.USERNUMBER_VALUE exactly.
            if (SQLDBManger.getDbHelper(DBName).Query("select count(*) as numberId from V8_USER where 89EDF5735A424F5EAB493411BF28F185 and USERID='" + EscapeSql(UserId) + "'").Tables[0].Rows[0]["numberId"].ToString() == Keys.USERNUMBER_VALUE)
            {
                // The pieces alternate between column expressions and connecting SQL text. Each
                // row needs non-null guid and bdg columns and SZT='1'. ifnull maps a null t.SCODE
                // to '10' before testing it against codes that have bankPzt='1' and SZT='1'. The
                // group by over four columns collapses duplicate rows.
                string[] strArr = new string[18];

                strArr[0] = "select " + strSCode + " as scode," + strMDBG + " as guid," + strZDBG + " as bdg," +
                                     " bankPzt,SZT from " + Keys.TABLENAME_TFS_CLIENTQXDB + " t where USERID is not null and ";
                strArr[1] = strMDBG;
                strArr[2] = " is not null and ";
                strArr[3] = strZDBG;
                strArr[4] = " is not null and ";
                strArr[5] = strSZT;
                strArr[6] = "='1' and ";
                strArr[7] = strMDBG;
                strArr[8] = " in (select B9E45313C9864B148F110C097A581891 from 0F84FB76FB844E14BC08ED3BBA6F74DA where 470099A931F547D4B5C03C46B4B08413 is not null) and ifnull(";
                strArr[9] = strSCode;
                strArr[10] = ",'10') in (select SCODE from " + Keys.TABLENAME_TFS_CLIENTQXDB + " where bankPzt='1' and SZT='1' and ";
                strArr[11] = strMDBG;
                strArr[12] = " is not null) and 0F84FB76FB844E14BC08ED3BBA6F74DA IS NOT NULL and F59912D3A9E14E8C9894221A358D0C28='";
                // The user id is escaped here as well, because it is concatenated into a quoted
                // literal inside the where clause.
                strArr[13] = EscapeSql(UserId);
                strArr[14] = "'";
                strArr[15] = strWhere;
                strArr[16] = " group by t.289C44106C944AC4A4D73DFEE74C9D59," + strMDBG + "," + strSCode + ",";
                strArr[17] = strSZT;
                // string.Format with an empty argument array returns the joined text as it is; the
                // only requirement is that the text holds no brace placeholders.
                strSql = string.Format(string.Join("", strArr), new object[0]);
            }
            else
            {
                // The user's group value is fetched separately, and the string returned from
                // sqltoname is compared with the Keys constants below to choose the query shape.
                string strUserType = "select D9DC7CEF3F174A80B3F23D00BDF7B902 from V8_USER where USERID='" + EscapeSql(UserId) + "' and 89EDF5735A424F5EAB493411BF28F185 ";
                string strUserGrou = SQLDBManger.getDbHelper(DBName).sqltoname(strUserType, 0);
                // In this branch there is no user filter, so rows for every user are returned. The
                // inner code set is restricted to rows with FF = 1.
                if (strUserGrou == Keys.GroupNumber2)
                {
                    // There are 14 pieces because the user id slots are absent. strWhere follows
                    // directly after the subquery's closing parenthesis.
                    string[] strArr = new string[14];

                    strArr[0] = "select " + strSCode + " as scode," + strMDBG + " as guid," + strZDBG + " as bdg," +
                                     " bankPzt,SZT from " + Keys.TABLENAME_TFS_CLIENTQXDB + " t where ";
                    strArr[1] = strMDBG;
                    strArr[2] = " is not null and ";
                    strArr[3] = strZDBG;
                    strArr[4] = " is not null and ";
                    strArr[5] = strSZT;
                    strArr[6] = "='1' and ";
                    strArr[7] = strMDBG;
                    strArr[8] = " in (select B9E45313C9864B148F110C097A581891 from 0F84FB76FB844E14BC08ED3BBA6F74DA where 470099A931F547D4B5C03C46B4B08413 is not null) and ifnull(";
                    strArr[9] = strSCode;
                    strArr[10] = ",'10') in (select SCODE from " + Keys.TABLENAME_TFS_CLIENTQXDB + " where FF= 1 and bankPzt='1' and SZT='1')";
                    strArr[11] = strWhere;
                    strArr[12] = " group by t.289C44106C944AC4A4D73DFEE74C9D59," + strMDBG + "," + strSCode + ",";
                    strArr[13] = strSZT;
                    strSql = string.Format(string.Join("", strArr), new object[0]);
                }
                else if (strUserGrou == Keys.Dbtype2)
                {
                    string[] strArr = new string[14];

                    strArr[0] = "select " + strSCode + " as scode," + strMDBG + " as guid," + strZDBG + " as bdg," +
                                     " bankPzt,SZT from " + Keys.TABLENAME_TFS_CLIENTQXDB + " t where ";
                    strArr[1] = strMDBG;
                    strArr[2] = " is not null and ";
                    strArr[3] = strZDBG;
                    strArr[4] = " is not null and ";
                    strArr[5] = strSZT;
                    strArr[6] = "='1' and ";
                    strArr[7] = strMDBG;
                    strArr[8] = " in (select B9E45313C9864B148F110C097A581891 from 0F84FB76FB844E14BC08ED3BBA6F74DA where 470099A931F547D4B5C03C46B4B08413 is not null) and ifnull(";
                    strArr[9] = strSCode;
                    strArr[10] = ",'10') in (select SCODE from " + Keys.TABLENAME_TFS_CLIENTQXDB + " where FF in( 1,3) and bankPzt='1' and SZT='1')";
                    strArr[11] = strWhere;
                    strArr[12] = " group by t.289C44106C944AC4A4D73DFEE74C9D59," + strMDBG + "," + strSCode + ",";
                    strArr[13] = strSZT;
                    strSql = string.Format(string.Join("", strArr), new object[0]);
                }
                else
                {
                    // This is the fallback for any other group value. It matches the first branch
                    // but drops the outer "USERID is not null" test, and its inner subquery also
                    // requires an extra non-null column.
                    string[] strArr = new string[18];

                    strArr[0] = "select " + strSCode + " as scode," + strMDBG + " as guid," + strZDBG + " as bdg," +
                                        " bankPzt,SZT from " + Keys.TABLENAME_TFS_CLIENTQXDB + " t where ";
                    strArr[1] = strMDBG;
                    strArr[2] = " is not null and ";
                    strArr[3] = strZDBG;
                    strArr[4] = " is not null and ";
                    strArr[5] = strSZT;
                    strArr[6] = "='1' and ";
                    strArr[7] = strMDBG;
                    strArr[8] = " in (select B9E45313C9864B148F110C097A581891 from 0F84FB76FB844E14BC08ED3BBA6F74DA where 470099A931F547D4B5C03C46B4B08413 is not null) and ifnull(";
                    strArr[9] = strSCode;
                    strArr[10] = ",'10') in (select SCODE from " + Keys.TABLENAME_TFS_CLIENTQXDB + " where bankPzt='1' and SZT='1' and 892E1021B97C481195EE3D729BEA88A5 is not null and ";
                    strArr[11] = strMDBG;
                    strArr[12] = " is not null) and 0F84FB76FB844E14BC08ED3BBA6F74DA IS NOT NULL and F59912D3A9E14E8C9894221A358D0C28='";
                    strArr[13] = EscapeSql(UserId);
                    strArr[14] = "'";
                    strArr[15] = strWhere;
                    strArr[16] = " group by t.289C44106C944AC4A4D73DFEE74C9D59," + strMDBG + "," + strSCode + ",";
                    strArr[17] = strSZT;
                    strSql = string.Format(string.Join("", strArr), new object[0]);
                }
            }
            // All branches reach this point with strSql set, and only the first table of the
            // result set is returned.
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// Sends the statement text as the value of the first parameter, together with the user,
        /// code, state and edition name, to the procedure named by Keys.TFS_CLIENTQXDB_UPDATE. The
        /// return value is 1 when IsRunProcedure reports true and 0 otherwise.
        /// </summary>
        public override int UpdateRALMEVELWarehousesRights(string EditionName, string SCode, string SZT, string UserId, string DBName)
        {
            string sqlupdate = " update TFS_CLIENTQXDB set SZT=0 where USERID=? and SCODE=? and  DBName=* #tfs_clientqxdb"; //更新的SQL 

            // The parameter names here are fixed strings, and UpdateRALMEVELBankRights reuses
            // exactly the same names.
            IDataParameter[] parameters = { 
                                             new SqlParameter("UPDATEtfs_clientqxdb", sqlupdate),
                                             new SqlParameter("USERID" ,UserId),
                                             new SqlParameter("SCODE",SCode),
                                             new SqlParameter("SZT",SZT),
                                             new SqlParameter("DBName",EditionName)
                                         };
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure(Keys.TFS_CLIENTQXDB_UPDATE, parameters))
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns the first table of bank permission rows. aparidd and type are accepted but never
        /// read in this body; typeId only selects the extra filter.
        /// </summary>
        public override DataTable GetRALMEVELBankRights(string typeId, string UserId, string aparidd, string type, string DBName)
        {
            string strSql = "";//SQL语句
            string strWhere = "";//条件
            string strMDBG = "";
            string strZDBG = "";
            string strSCode = "";
            string strSZT = "";


            // First, any non-empty typeId becomes an atypeId filter. For the literal "undefined",
            // the next check then clears that filter again, so "undefined" is handled the same way
            // as an empty value.
            if (typeId != "")
            {
                strWhere = "  and atypeId='" + EscapeSql(typeId) + "'";
            }
            if (typeId == "" || typeId == "undefined")
            {
                strWhere = "";
            }
            // With no usable type id the filter becomes Keys.ZDBG_RALMEVEL_COM, the same text used as a
            // column in the select list.
            if (typeId == "" || typeId == "undefined")
            {
                strWhere = strWhere + Keys.ZDBG_RALMEVEL_COM;
            }
            else if (!(typeId.Length > 5))
            {
                if (typeId == Keys.GROUPNUMBER_VALUE)
                {
                    strWhere = Keys.WDBG_RALMEVEL_COM;
                }
                else if (typeId == Keys.SELECTBILLCONDition)
                {
                    strWhere = Keys.WLTTB1;
                }
                else if (typeId == Keys.WLTTB)
                {
                    strWhere = Keys.WLTTB2;
                }
            }
            else
            {
                strWhere = "  and atypeId='" + EscapeSql(typeId) + "'  ";
            }
            // These are the same column expressions that the warehouse query uses, and they rely
            // on the table alias "t".
            strMDBG = Keys.MDBG_RALMEVEL_COM;
            strZDBG = Keys.ZDBG_RALMEVEL_COM;
            strSCode = " t.SCODE";
            strSZT = " t.SZT";

            // This is the same single-row count check as in the warehouse query, again compared as
            // text with Keys.USERNUMBER_VALUE.
            if (SQLDBManger.getDbHelper(DBName).Query("select count(*) as numberId from V8_USER where 89EDF5735A424F5EAB493411BF28F185 and USERID='" + EscapeSql(UserId) + "'").Tables[0].Rows[0]["numberId"].ToString() == Keys.USERNUMBER_VALUE)
            {
                // Unlike the warehouse query, the outer filter here requires bankPzt='1' and only
                // a non-null SZT, and there is no group by clause, so duplicate rows are kept.
                // strWhere is pasted directly after the closing quote of the user id.
                string[] arrStr = new string[14];

                arrStr[0] = "select " + strSCode + " as scode," + strMDBG + " as guid," + strZDBG + " as bdg," +
                                    "bankPzt,SZT" +
                                    "  from " + Keys.TABLENAME_TFS_CLIENTQXDB + " t where USERID is not null and ";
                arrStr[1] = strZDBG;
                arrStr[2] = " is not null and ";
                arrStr[3] = strSZT;
                arrStr[4] = " is not null and bankPzt='1' and ";
                arrStr[5] = strMDBG;
                arrStr[6] = " is not null and ifnull(";
                arrStr[7] = strSCode;
                arrStr[8] = ",'10') in (select SCODE from " + Keys.TABLENAME_TFS_CLIENTQXDB + " where bankPzt='1' and SZT='1' and ";
                arrStr[9] = strMDBG;
                arrStr[10] = " is not null) and 0F84FB76FB844E14BC08ED3BBA6F74DA IS NOT NULL and F59912D3A9E14E8C9894221A358D0C28='";
                arrStr[11] = EscapeSql(UserId);
                arrStr[12] = "'";
                arrStr[13] = strWhere;

                // A plain join is used here with no formatting step, so the pieces pass through
                // unchanged.
                strSql = string.Join("", arrStr);
            }
            else
            {
                string strUserType = "select D9DC7CEF3F174A80B3F23D00BDF7B902 from V8_USER where USERID='" + EscapeSql(UserId) + "' and 89EDF5735A424F5EAB493411BF28F185 ";
                string strUserGrou = SQLDBManger.getDbHelper(DBName).sqltoname(strUserType, 0);
                // This branch returns rows for every user, limited to codes whose permission rows
                // have FF = 1.
                if (strUserGrou == Keys.GroupNumber2)
                {
                    string[] arrStr = new string[10];

                    arrStr[0] = "select " + strSCode + " as scode," + strMDBG + " as guid," + strZDBG + " as bdg," +
                                    "bankPzt,SZT" +
                                    "  from " + Keys.TABLENAME_TFS_CLIENTQXDB + " t where ";
                    arrStr[1] = strZDBG;
                    arrStr[2] = " is not null and ";
                    arrStr[3] = strSZT;
                    arrStr[4] = " is not null and bankPzt='1' and ";
                    arrStr[5] = strMDBG;
                    arrStr[6] = " is not null and ifnull(";
                    arrStr[7] = strSCode;
                    arrStr[8] = ",'10') in (select SCODE from " + Keys.TABLENAME_TFS_CLIENTQXDB + " where FF= 1 and bankPzt='1' and SZT='1')";
                    arrStr[9] = strWhere;
                    strSql = string.Join("", arrStr);
                }
                else if (strUserGrou == Keys.Dbtype2)
                {
                    // This is the same as the group branch above, except that the inner code set
                    // accepts FF values 1 and 3.
                    string[] arrStr = new string[10];

                    arrStr[0] = "select " + strSCode + " as scode," + strMDBG + " as guid," + strZDBG + " as bdg," +
                                    "bankPzt,SZT" +
                                    "  from " + Keys.TABLENAME_TFS_CLIENTQXDB + " t where ";
                    arrStr[1] = strZDBG;
                    arrStr[2] = " is not null and ";
                    arrStr[3] = strSZT;
                    arrStr[4] = " is not null and bankPzt='1' and ";
                    arrStr[5] = strMDBG;
                    arrStr[6] = " is not null and ifnull(";
                    arrStr[7] = strSCode;
                    arrStr[8] = ",'10') in (select SCODE from " + Keys.TABLENAME_TFS_CLIENTQXDB + " where FF in( 1,3) and bankPzt='1' and SZT='1')";
                    arrStr[9] = strWhere;

                    strSql = string.Join("", arrStr);
                }
                else
                {
                    // This is the fallback for any other group value. It keeps the user filter and
                    // requires an extra non-null column in the inner code set; strWhere closes the
                    // statement.
                    string[] arrStr = new string[14];

                    arrStr[0] = "select " + strSCode + " as scode," + strMDBG + " as guid," + strZDBG + " as bdg," +
                                    "bankPzt,SZT" +
                                    "  from " + Keys.TABLENAME_TFS_CLIENTQXDB + " t where ";
                    arrStr[1] = strZDBG;
                    arrStr[2] = " is not null and ";
                    arrStr[3] = strSZT;
                    arrStr[4] = " is not null and bankPzt='1' and ";
                    arrStr[5] = strMDBG;
                    arrStr[6] = " is not null and ifnull(";
                    arrStr[7] = strSCode;
                    arrStr[8] = ",'10') in (select SCODE from " + Keys.TABLENAME_TFS_CLIENTQXDB + " where bankPzt='1' and SZT='1' and 892E1021B97C481195EE3D729BEA88A5 is not null and ";
                    arrStr[9] = strMDBG;
                    arrStr[10] = " is not null) and 0F84FB76FB844E14BC08ED3BBA6F74DA IS NOT NULL and F59912D3A9E14E8C9894221A358D0C28='";
                    arrStr[11] = EscapeSql(UserId);
                    arrStr[12] = "'";
                    arrStr[13] = strWhere;
                    strSql = string.Join("", arrStr);
                }

            }
            // Whichever branch built strSql, only the first result table is returned.
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// Follows the same procedure call as the warehouse update. AtypeId is sent under the
        /// parameter name "SCODE" and PZT under "SZT", so the procedure receives the same names
        /// from both update methods.
        /// </summary>
        public override int UpdateRALMEVELBankRights(string EditionName, string AtypeId, string PZT, string UserId, string DBName)
        {
            string sqlupdate = " update TFS_CLIENTQXDB set bankpzt=* where USERID=? and ATYPEID=? and  DBName=* #tfs_clientqxdb"; //更新的SQL 

            IDataParameter[] parameters = { 
                                              new SqlParameter("UPDATEtfs_clientqxdb", sqlupdate),
                                              new SqlParameter("USERID" ,UserId),
                                              new SqlParameter("SCODE",AtypeId),
                                              new SqlParameter("SZT",PZT),
                                              new SqlParameter("DBName",EditionName)
                                         };
            // Just as in the warehouse update, a true result from IsRunProcedure becomes 1 and
            // anything else becomes 0.
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure(Keys.TFS_CLIENTQXDB_UPDATE, parameters))
            {
                return 1;
            }
            return 0;
        }
    }
}
