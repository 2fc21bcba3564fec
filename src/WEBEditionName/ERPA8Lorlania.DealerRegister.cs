/*
 * Builds SQL text for the dealer registration, designation and image tables and runs it against
 * the database chosen by DbName through SQLDBManger.getDbHelper. Most methods take an optional
 * virtual name. When it is set, it becomes an extra AND clause appended to the statement: either a
 * joined condition on a N7E_REGISTRATION_F-prefixed name, or a name3E3E_S equality. Values are
 * placed inside quotes after passing through EscapeSqlText, numbers are normalised by
 * ToSqlInteger, and name fragments are checked by ToSqlIdentifierPart. Reads return the first
 * table of the query result, and writes turn the affected-row count into a bool.
 */
namespace DBUtility.WEBEditionName
{
    #region Using
    using DBUtility.DBManager;
    using Model;
   
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.Globalization;
    using System.Linq;
    #endregion
    /// <summary>
    /// ERP标准版
    /// </summary>
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {
      
        /// <summary>
        /// Returns the NAME3E3E_S and Name3e33_s columns of designation rows whose Name3E3e_i
        /// equals the literal '用户登记'. When VirualName is set, an extra condition is added; for
        /// example "abc" appends " AND N7E_REGISTRATION_Fabc.CUSTOMER_S =
        /// N7E_DESIGNATE_F.PROXIER_S". ToSqlIdentifierPart throws ArgumentException for any
        /// character other than a letter, digit or underscore.
        /// </summary>
        public override DataTable GetDealersData(string VirualName, string DbName)
        {
            if (!String.IsNullOrEmpty(VirualName))
            {
                VirualName = " AND " + @"N7E_REGISTRATION_F" + ToSqlIdentifierPart(VirualName) + ".CUSTOMER_S = N7E_DESIGNATE_F.PROXIER_S";
               
            }
            else
            {
               VirualName = "";
            }
            // The optional condition is appended directly after the WHERE test, so it must start
            // with " AND " as built above.
            String str = "SELECT NAME3E_DESIGNATE_F.NAME3E3E_S,NAME3E_DESIGNATE_F.Name3e33_s  FROM NAME3E_DESIGNATE_F LEFT JOIN N7E_DESIGNATE_F " +
                " ON NAME3E_DESIGNATE_F.Name3e33_s=N7E_DESIGNATE_F.PROXIER_S " + "WHERE NAME3E_DESIGNATE_F.Name3E3e_i='用户登记' " + VirualName;
               
                
           DataTable dtSheet = SQLDBManger.getDbHelper(DbName).Query(str).Tables[0];
            return dtSheet;
           
        }
        /// <summary>
        /// Rewrites nine columns of the N7E_DESIGNATE_F row whose PROXIER_S equals id, with every
        /// value passed through EscapeSqlText before it is quoted.
        /// </summary>
        public override bool UpdateDealersRegisterInfo(string Cusercode, string Company, string Sheng, string Shi, string RegisterType, string Person, string Tel, string Usercount, string Payfor, string banben, string id, string virtualname, string DbName)
        {
            string ContionStr = "";
              if (!String.IsNullOrEmpty(virtualname))
            {
                ContionStr = " AND " + @"N7E_REGISTRATION_F" + EscapeSqlText(virtualname) + ".CUSTOMER_S = N7E_DESIGNATE_F.PROXIER_S";

            }
            else
            {
                ContionStr = "";
            }

            bool isExec = false;
            // The 25 slots alternate fixed SQL text with escaped values, so adding a column means
            // inserting a literal and a value pair and growing the array to match.
            string[] strValue = new string[25];
            strValue[0] = "UPDATE N7E_DESIGNATE_F SET CUSTOMER_S='";
            strValue[1] = EscapeSqlText(Cusercode);
            strValue[2] = "', COMPANYNAME_S='";
            strValue[3] = EscapeSqlText(Company);
            strValue[4] = "', PROVINCE_S='";
            strValue[5] = EscapeSqlText(Sheng);
            strValue[6] = "', CITY_S='";
            strValue[7] = EscapeSqlText(Shi);
            strValue[8] = "', USERTYPE_S='";
            strValue[9] = EscapeSqlText(RegisterType);
            strValue[10] = "', PERSON_S='";
            strValue[11] = EscapeSqlText(Person);
            strValue[12] = "', TEL_S='";
            strValue[13] = EscapeSqlText(Tel);
            strValue[14] = "', USERCOUNT_S='";
            strValue[15] = EscapeSqlText(Usercount);
            strValue[16] = "', PAYFOR_S='";
            strValue[17] = EscapeSqlText(Payfor);
            strValue[18] = "', VERSION_S='";
            strValue[19] = EscapeSqlText(banben);
            strValue[20] = "' WHERE PROXIER_S='";
            strValue[21] = EscapeSqlText(id);
            strValue[22] = "' ";
            // The optional virtual-name condition goes after the closing quote of the PROXIER_S
            // value and before the final semicolon.
            strValue[23] = ContionStr;
            strValue[24] = ";";
            string sqlStr = String.Concat(strValue);
            // The test is >= 0, so a statement that matches no row still returns true; only a
            // negative count leaves isExec false.
            if(SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sqlStr)>=0)
            isExec = true;
            return isExec;
        }
        /// <summary>
        /// Lists ISTOP_S, Code6__S and USERCOUNT_S for every registration row. The WHERE 1=1 lets
        /// the optional AND condition be appended with no special case when it is empty.
        /// </summary>
        public override DataTable GetDealerstRegisterIstop(string virtualname, string DbName)
        {
            string ContionStr = "";
            if (!String.IsNullOrEmpty(virtualname))
            {
                ContionStr = " AND " + @"N7E_REGISTRATION_F" + ToSqlIdentifierPart(virtualname) + ".CUSTOMER_S = N7E_DESIGNATE_F.PROXIER_S";

            }
            else
            {
                ContionStr = "";
            }
            String str = "SELECT N7E_REGISTRATION_F.ISTOP_S,N7E_REGISTRATION_F.Code6__S,N7E_REGISTRATION_F.USERCOUNT_S FROM N7E_REGISTRATION_F LEFT JOIN N7E_DESIGNATE_F " +
            " On N7E_REGISTRATION_F.CUSTOMER_S = N7E_DESIGNATE_F.PROXIER_S WHERE 1=1 " + ContionStr + " ";
            DataTable dataTemp = SQLDBManger.getDbHelper(DbName).Query(str).Tables[0];
            return dataTemp;
           
        }
        /// <summary>
        /// Returns only the Code6__S column of registration rows, using the same left join and
        /// optional filter as GetDealerstRegisterIstop.
        /// </summary>
        public override DataTable GetDealersUserLife(string VirualName, string DbName)
        {     

            if (!String.IsNullOrEmpty(VirualName))
            {
                VirualName = " AND " + @"N7E_REGISTRATION_F" + ToSqlIdentifierPart(VirualName) + ".CUSTOMER_S = N7E_DESIGNATE_F.PROXIER_S";
               
            }
            else
            {
                VirualName = "";
            }
            String str = "SELECT N7E_REGISTRATION_F.Code6__S FROM N7E_REGISTRATION_F LEFT JOIN N7E_DESIGNATE_F " + " ON N7E_REGISTRATION_F.CUSTOMER_S = N7E_DESIGNATE_F.PROXIER_S WHERE 1=1 " + VirualName;

            DataTable dataTemp = SQLDBManger.getDbHelper(DbName).Query(str).Tables[0];
            return dataTemp;
        }
        /// <summary>
        /// Sums USERCOUNT_S over registration rows whose ISTOP_S is '2', with the virtual-name
        /// filter appended when given.
        /// </summary>
        public override Int32 GetDealersRegisterUserCount(string VirualName, string DbName)
        {
            if (!String.IsNullOrEmpty(VirualName))
            {
                VirualName = " AND " + "N7E_REGISTRATION_F" + ToSqlIdentifierPart(VirualName) + ".CUSTOMER_S = N7E_DESIGNATE_F.PROXIER_S";
              
            }
            else
            {
                VirualName = "";
            }
            Int32 dataInteger = 0;
            String str = "SELECT SUM(N7E_REGISTRATION_F.USERCOUNT_S) AS count  FROM N7E_REGISTRATION_F LEFT JOIN N7E_DESIGNATE_F " +
                " ON  N7E_REGISTRATION_F.CUSTOMER_S = N7E_DESIGNATE_F.PROXIER_S  WHERE N7E_REGISTRATION_F.ISTOP_S = '2'" + VirualName;
            DataTable dataclient = SQLDBManger.getDbHelper(DbName).Query(str).Tables[0];
            // An aggregate without GROUP BY always yields one row, so Rows[0] exists. SUM gives
            // NULL when no row matches, which maps to 0. Otherwise the text is parsed as Int32,
            // which throws if it is not an integer in range.
            dataInteger = dataclient.Rows[0][0] == DBNull.Value ? 0 : Int32.Parse(dataclient.Rows[0][0].ToString());
            return dataInteger;
              
          
        }
        /// <summary>
        /// Deletes a registration row by Code6__S, and only when its CUSTOMER_S is among the
        /// PROXIER_S values chosen by the subquery.
        /// </summary>
        public override bool DelDealersImieInfo(string pcid, string uniqueid, string VirualName,string DbName)
        {
         
            if (!String.IsNullOrEmpty(VirualName))
            {
                VirualName = " AND " + "N7E_REGISTRATION_F" + EscapeSqlText(VirualName) + ".CUSTOMER_S = N7E_DESIGNATE_F.PROXIER_S";
              
            }
            else
            {
                VirualName = "";
            }
               bool IsOk = false;
               string[] strValue = new string[5];
               strValue[0] = "DELETE FROM N7E_REGISTRATION_F WHERE Code6__S='";
               strValue[1] = EscapeSqlText(uniqueid);
               strValue[2] = "' AND CUSTOMER_S in (SELECT N7E_DESIGNATE_F.PROXIER_S FROM N7E_DESIGNATE_F " +
                   "LEFT JOIN N7E_REGISTRATION_F On N7E_REGISTRATION_F.CUSTOMER_S = N7E_DESIGNATE_F.PROXIER_S WHERE 1=1 ";
               
               // The optional condition sits inside the subquery, before its closing parenthesis,
               // so it narrows the set of allowed PROXIER_S values.
               strValue[3] = VirualName;

                strValue[4] = " ) LIMIT 1";
               string strSQL = String.Concat(strValue);
            // Returns true only when at least one row was removed; a zero count gives false.
            IsOk = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSQL.ToString()) > 0 ? true : false;
            return IsOk;
         
        }
       
        /// <summary>
        /// Removes registration rows joined to designation rows whose USERTYPE_S is the literal
        /// '普通用户' and that pass the NOT IN subquery. Returns true only if some row was deleted.
        /// </summary>
        public override bool DelDealersRegisterUser(string VirualName, string DbName)
        {
            if (!String.IsNullOrEmpty(VirualName))
            {
                VirualName = " AND " + @"N7E_REGISTRATION_F" + EscapeSqlText(VirualName) + ".CUSTOMER_S = N7E_DESIGNATE_F.PROXIER_S";
               
            }
            else
            {
                VirualName = "";
            }
            bool IsOk = false;
            String strSQL = "DELETE N7E_REGISTRATION_F  FROM N7E_REGISTRATION_F LEFT JOIN N7E_DESIGNATE_F ON N7E_REGISTRATION_F.CUSTOMER_S = N7E_DESIGNATE_F.PROXIER_S " +
                            " WHERE N7E_DESIGNATE_F.USERTYPE_S = '普通用户'AND N7E_DESIGNATE_F.PROXIER_S NOT IN (SELECT CUSTOMER_S FROM (SELECT MAX(Fld_s) AS fld,CUSTOMER_S FROM N7E_REGISTRATION_F GROUP BY CUSTOMER_S) n ) " + VirualName;
            IsOk = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSQL) > 0 ? true : false;
            return IsOk;
           
        }
        /// <summary>
        /// Searches registration rows joined to designations. Each non-empty filter is trimmed,
        /// escaped and added in the fixed order name, type, tel, imie. For example, name " bob "
        /// adds "and N7E_REGISTRATION_F.CUSTOMER_S like '%bob%'". A whitespace-only value is not
        /// empty, so it trims to '%%' and matches any non-null value.
        /// </summary>
        public override DataTable GetUserRegisterInfo(string imie, string name, string type, string tel, string order,string virualname, string DbName)
        {

            string imietypeStr = "";
            if (String.IsNullOrEmpty(name) == false)
            {
                imietypeStr = String.Concat(imietypeStr, "and N7E_REGISTRATION_F.CUSTOMER_S like '%", EscapeSqlText(name.Trim()), "%'");
            }
            if (String.IsNullOrEmpty(type) == false)
            {
                imietypeStr = String.Concat(imietypeStr, "AND N7E_DESIGNATE_F.USERTYPE_S ='", EscapeSqlText(type.Trim()), "'");
            }
            if (String.IsNullOrEmpty(tel) == false)
            {
                imietypeStr = String.Concat(imietypeStr, "AND N7E_DESIGNATE_F.TEL_S like '%", EscapeSqlText(tel.Trim()), "%'");
            }
            if (String.IsNullOrEmpty(imie) == false)
            {
                imietypeStr = String.Concat(imietypeStr, "AND N7E_REGISTRATION_F.Code6__S like '%", EscapeSqlText(imie.Trim()), "%'");
            }
         
            if (!String.IsNullOrEmpty(virualname))
            {
                virualname = " AND " + @"N7E_REGISTRATION_F" + ToSqlIdentifierPart(virualname) + ".CUSTOMER_S = N7E_DESIGNATE_F.PROXIER_S";
             
            }
            else
            {
                virualname = "";
            }
            // The virtual-name condition comes before the search filters, and both follow WHERE
            // 1=1 so that any subset of them can be empty.
            String str = "SELECT N7E_REGISTRATION_F.Code6__S,N7E_DESIGNATE_F.CUSTOMER_S,N7E_DESIGNATE_F.TEL_S,N7E_REGISTRATION_F.BEGINDATE_S," +
                         "N7E_REGISTRATION_F.USERCOUNT_S,N7E_REGISTRATION_F.CUSTOMER_S,N7E_REGISTRATION_F.PayFor_S,N7E_DESIGNATE_F.USERTYPE_S,N7E_REGISTRATION_F.fld_i FROM N7E_REGISTRATION_F " +
                         "LEFT JOIN N7E_DESIGNATE_F ON N7E_REGISTRATION_F.CUSTOMER_S = N7E_DESIGNATE_F.PROXIER_S WHERE  1=1 " + virualname + " " + imietypeStr;
          
           
            DataTable dataTable = SQLDBManger.getDbHelper(DbName).Query(str).Tables[0];
            return dataTable;


        }
        /// <summary>
        /// Sets fromversion_i to upid after ToSqlInteger normalises it. A malformed or out-of-range
        /// upid throws before any SQL runs.
        /// </summary>
        public override bool UpdateDealersUserUpID(string Guid, string upid,string VirualName,string DbName)
        {
      
            if (!String.IsNullOrEmpty(VirualName))
            {
                // This filter compares name3E3E_S with a quoted literal made from
                // "N7E_DESIGNATE_F" followed by the escaped name, unlike the join conditions used
                // by the read methods.
                VirualName =" AND " +"name3E3E_S='N7E_DESIGNATE_F" + EscapeSqlText(VirualName) + "'";
            }
            else
            {
                VirualName = "";
            }
            String[] strValue = new string[6];
            strValue[0] = "UPDATE NAME3E_DESIGNATE_F SET fromversion_i=";
            strValue[1] = ToSqlInteger(upid);
            strValue[2] = " WHERE PROXIER_S='";
            strValue[3] = EscapeSqlText(Guid);
            strValue[4] = "' ";
            strValue[5] = VirualName;
            string strSQL = string.Concat(strValue);
            // These update methods use ExecuteSql rather than ExcueNoQuery, and return true only
            // when the count is above zero.
            int LimitInt = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSQL);
            return LimitInt > 0 ? true : false;
           
        }
        /// <summary>
        /// Increments fromversion_i by one on the row whose PROXIER_S equals imie; for example a
        /// stored 3 becomes 4. Returns false when no row matches.
        /// </summary>
        public override bool UpdateDealersOne(string imie,string VirualName, string DbName)
        {
           
            if (!String.IsNullOrEmpty(VirualName))
            {
                VirualName = " AND " + "name3E3E_S='N7E_DESIGNATE_F" + EscapeSqlText(VirualName) + "'";
                
            }
            else
            {
                VirualName = "";
            }
             string strSQL = String.Concat("UPDATE NAME3E_DESIGNATE_F SET fromversion_i=fromversion_i+1 WHERE PROXIER_S='", EscapeSqlText(imie), "'", VirualName);
            int LimitInt = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSQL);
            return LimitInt > 0 ? true : false;
          
        }
        /// <summary>
        /// Writes the parsed integer from deleted into update_i for the row whose PROXIER_S equals
        /// Guid, using the same optional name3E3E_S filter.
        /// </summary>
        public override bool DealersLeavingorRestore(string Guid, string deleted,string VirualName, string DbName)
        {
            if (!String.IsNullOrEmpty(VirualName))
            {
                VirualName = " AND " + "name3E3E_S='N7E_DESIGNATE_F" + EscapeSqlText(VirualName) + "'";
               
            }
            else
            {
                VirualName = "";
            }
            String[] strValue = new string[6];
            strValue[0] = "UPDATE NAME3E_DESIGNATE_F SET  update_i=";
            strValue[1] = ToSqlInteger(deleted);
            strValue[2] = " WHERE PROXIER_S='";
            strValue[3] = EscapeSqlText(Guid);
            strValue[4] = "'";
            strValue[5] = VirualName;
            string strSQL = string.Concat(strValue);
            int LimitInt = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSQL);
            return LimitInt > 0 ? true : false;
         
        }
        /// <summary>
        /// Selects aliased columns from svr_image, labelling every row '企业' and filtering on a
        /// fixed dataType. contion is appended as given after that test, so a caller's text must
        /// begin with a connector such as AND.
        /// </summary>
        public override DataTable GetDataByCus(string contion, string DbName)
        {
            string SqlStr = String.Concat(@"SELECT '企业' AS imgType,Fld_s AS id,Emp_s AS dataExplain,Code7_s AS name,Field_s AS path,Uuid_i AS dataType,FromVersion_i 
FROM svr_image where dataType=52694 ", contion);
            return SQLDBManger.getDbHelper(DbName).Query(SqlStr).Tables[0];
        }
        /// <summary>
        /// Mirrors GetDataByCus against svr_image1, labelling rows '个人'.
        /// </summary>
        public override DataTable GetDataByEmp(string contion, string DbName)
        {
            string SqlStr = String.Concat(@"SELECT '个人' AS imgType,Fld_s AS id,Emp_s AS dataExplain,Code7_s AS name,Field_s AS path,Uuid_i AS dataType,FromVersion_i 
FROM svr_image1 WHERE dataType =52694 ", contion);
            return SQLDBManger.getDbHelper(DbName).Query(SqlStr).Tables[0];
        }
        
        /// <summary>
        /// Unions both image tables and returns only imgType. Only the svr_image branch carries the
        /// dataType filter. contion applies to the derived table S, so it can refer to the aliases
        /// imgType, id, dataExplain, name, path, dataType and FromVersion_i.
        /// </summary>
        public override DataTable GetDataByImgType(string contion, string DbName)
        {
            string SqlStr = String.Concat(@"SELECT imgType FROM (SELECT '企业' AS imgType,Fld_s AS id,Emp_s AS dataExplain,Code7_s AS name,Field_s AS path,Uuid_i AS dataType,FromVersion_i 
FROM svr_image where dataType=52694  UNION ALL SELECT '个人' AS imgType,Fld_s AS id,Emp_s AS dataExplain,Code7_s AS name,Field_s AS path,Uuid_i AS dataType,FromVersion_i 
FROM svr_image1) S WHERE 1=1", contion);
            return SQLDBManger.getDbHelper(DbName).Query(SqlStr).Tables[0];
        }
        public override DataTable GetDataByDate(string contion, string DbName)
        {
            // DATE_FORMAT turns CREATETIME into text such as 2020-01-05 in the time column, while
            // imgDate keeps the raw value for contion to filter on.
            string SqlStr = String.Concat(@"SELECT imgDate,DATE_FORMAT(imgDate,'%Y-%m-%d') AS time FROM(SELECT '企业' AS imgType,Emp_s AS dataExplain,Name7_s AS name,Field_s AS path,Uuid_i AS dataType,FromVersion_i,CREATETIME AS imgDate
FROM svr_image where dataType=52694  UNION ALL SELECT '个人' AS imgType,Emp_s AS dataExplain,Name7_s AS name,Field_s AS path,Uuid_i AS dataType,FromVersion_i ,CREATETIME AS imgDate
FROM svr_image1) S WHERE 1=1", contion);
            return SQLDBManger.getDbHelper(DbName).Query(SqlStr).Tables[0];
        }
        /// <summary>
        /// Reads every row of temp_image_type with no filter.
        /// </summary>
        public override DataTable GetImgType(string DbName)
        {
            string SqlStr = "SELECT imgTyle,title,Apply_i FROM temp_image_type";
            return SQLDBManger.getDbHelper(DbName).Query(SqlStr).Tables[0];
        }


        /// <summary>
        /// Returns value unchanged if every character is a letter, digit or underscore; "a_1"
        /// passes and "a-b" throws ArgumentException. An empty string passes because All is true
        /// for no elements. A null value would throw from All, which is why each caller checks
        /// IsNullOrEmpty first.
        /// </summary>
        private static string ToSqlIdentifierPart(string value)
        {
            if (!value.All(c => Char.IsLetterOrDigit(c) || c == '_'))
            {
                throw new ArgumentException("Invalid name.", "value");
            }
            return value;
        }

        /// <summary>
        /// Parses with the invariant culture and NumberStyles.Integer, which allows surrounding
        /// whitespace and a leading sign, then prints the number back in canonical form. For
        /// example, " +007 " becomes "7". Non-numeric text throws FormatException, values outside
        /// Int64 throw OverflowException, and null throws ArgumentNullException.
        /// </summary>
        private static string ToSqlInteger(string value)
        {
            return Int64.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
       
    }
}
