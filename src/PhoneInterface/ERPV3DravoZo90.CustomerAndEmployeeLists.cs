/*
 * Builds and runs list queries for a phone client against the database named by DBName, and
 * returns the first table of each result. Three of the methods share one pattern: three lookup
 * queries set the flags str, str2 and str3 to string table entry 13187 or 2997, a filter fragment
 * is built from parid, and the flags then pick either a plain query or one that also embeds
 * loginid. GetDepartmentList skips the flags and runs one query filtered by Parid. No state is
 * kept between calls, and every query gets its helper from SQLDBManger.getDbHelper(DBName).
 */
namespace DBUtility.PhoneInterface
{
    using DBUtility.DBManager;
    using System;
    using System.Data;
    using Support;

    public partial class ERPV3DravoZo90 : BasePhoneInterface
    {
        /// <summary>
        /// Returns customer rows. A non-empty usercode switches the filter from parent-based
        /// browsing to a search on usercode, fullname, tel and py.
        /// </summary>
        public override DataTable GetCustomerList(string DBName, string loginid, string parid, string usercode, string fullname, string tel, string py)
        {
            // str and str3 stay empty when their lookup returns no rows. An empty str sends the
            // method to the plain query at the end, while an empty str3 does not block the
            // restricted branch.
            string str = "";
            string str2 = "";
            string str3 = "";
            // str becomes 13187 only when column 356128 of the first returned row equals entry
            // 356149, and 2997 otherwise.
            string strSQL = StringTable.GetString2(1551212);
            DataTable table = SQLDBManger.getDbHelper(DBName).Query(strSQL).Tables[0];
            if ((table != null) && (table.Rows.Count != 0))
            {
                if (string.Equals(table.Rows[0][StringTable.GetString2(356128)].ToString(), StringTable.GetString2(356149)))
                {
                    str = StringTable.GetString2(13187);
                }
                else
                {
                    str = StringTable.GetString2(2997);
                }
            }
            // str2 depends only on whether any row comes back for this loginid, not on the row's
            // values.
            strSQL = string.Concat(StringTable.GetString2(1553339), SqlEscape(loginid), StringTable.GetString2(1552682));
            table = SQLDBManger.getDbHelper(DBName).Query(strSQL).Tables[0];
            if ((table != null) && (table.Rows.Count != 0))
            {
                str2 = StringTable.GetString2(13187);
            }
            else
            {
                str2 = StringTable.GetString2(2997);
            }
            // str3 becomes 13187 only when column 1551582 of the first row equals 13187 itself.
            strSQL = string.Concat(StringTable.GetString2(1551495), SqlEscape(loginid), StringTable.GetString2(16329));
            table = SQLDBManger.getDbHelper(DBName).Query(strSQL).Tables[0];
            if ((table != null) && (table.Rows.Count != 0))
            {
                if (string.Equals(table.Rows[0][StringTable.GetString2(1551582)].ToString(), StringTable.GetString2(13187)))
                {
                    str3 = StringTable.GetString2(13187);
                }
                else
                {
                    str3 = StringTable.GetString2(2997);
                }
            }
            string editionSQL = "";
            // left always starts as base fragment 274388 and ends either as that base alone or as
            // the base plus one filter.
            string left = StringTable.GetString2(274388);
            if (!string.IsNullOrEmpty(parid))
            {
                // parid is inserted twice, between entries 1551597, 1551630 and 1553430. An empty
                // parid skips this step and leaves the bare base.
                left = string.Concat(left, StringTable.GetString2(1551597), SqlEscape(parid), StringTable.GetString2(1551630), SqlEscape(parid), StringTable.GetString2(1553430));
                // A parid equal to entry 1551706 discards the filter just built, so that value
                // lists without a parent restriction.
                if (string.Equals(parid, StringTable.GetString2(1551706)))
                {
                    left = StringTable.GetString2(274388);
                }
            }
            // usercode, fullname, tel and py must be non-null, because Trim is called on each one.
            // usercode is trimmed even before this check.
            if (!string.IsNullOrEmpty(usercode.Trim()))
            {
                // Resetting left drops any parid filter, so a search never combines with parent
                // browsing.
                left = StringTable.GetString2(274388);
                left = string.Concat(new string[] { left, StringTable.GetString2(1553475), SqlEscape(usercode.Trim()), StringTable.GetString2(1551760), SqlEscape(fullname.Trim()), StringTable.GetString2(1553526), SqlEscape(tel.Trim()), StringTable.GetString2(1553567), SqlEscape(py.Trim()), StringTable.GetString2(846297) });
            }
            // Example: if str is 13187, str3 is 2997 and str2 is 2997, the restricted form is
            // used, with loginid placed between entries 1552483 and 1554159. If the first lookup
            // returned no rows, str is empty and the plain form at the else branch is used.
            if (string.Equals(str, StringTable.GetString2(13187)) && !string.Equals(str3, StringTable.GetString2(13187)))
            {
                if (string.Equals(str2, StringTable.GetString2(13187)))
                {
                    // This text is identical to the else branch, so when str2 is 13187 the result
                    // matches the unrestricted case.
                    editionSQL = string.Concat(StringTable.GetString2(1553612), left, StringTable.GetString2(1553818));
                }
                else
                {
                    editionSQL = string.Concat(new string[] { StringTable.GetString2(1553865), left, StringTable.GetString2(1552483), SqlEscape(loginid), StringTable.GetString2(1554159) });
                }
            }
            else
            {
                editionSQL = string.Concat(StringTable.GetString2(1553612), left, StringTable.GetString2(1553818));
            }
            return SQLDBManger.getDbHelper(DBName).Query(editionSQL).Tables[0];
        }

        /// <summary>
        /// Same flag logic as GetCustomerList, but str2 comes from a different lookup, and there
        /// are no search fields.
        /// </summary>
        public override DataTable GetEmployeeList(string DBName, string loginid, string parid)
        {
            string str = "";
            string str2 = "";
            string str3 = "";
            string strSQL = StringTable.GetString2(1551212);
            DataTable table = SQLDBManger.getDbHelper(DBName).Query(strSQL).Tables[0];
            if ((table != null) && (table.Rows.Count != 0))
            {
                if (string.Equals(table.Rows[0][StringTable.GetString2(356128)].ToString(), StringTable.GetString2(356149)))
                {
                    str = StringTable.GetString2(13187);
                }
                else
                {
                    str = StringTable.GetString2(2997);
                }
            }
            // Only the row count of this lookup matters. Entries 1554278 and 1551418 differ from
            // the customer lookup.
            strSQL = string.Concat(StringTable.GetString2(1554278), SqlEscape(loginid), StringTable.GetString2(1551418));
            table = SQLDBManger.getDbHelper(DBName).Query(strSQL).Tables[0];
            if ((table != null) && (table.Rows.Count != 0))
            {
                str2 = StringTable.GetString2(13187);
            }
            else
            {
                str2 = StringTable.GetString2(2997);
            }
            strSQL = string.Concat(StringTable.GetString2(1551495), SqlEscape(loginid), StringTable.GetString2(16329));
            table = SQLDBManger.getDbHelper(DBName).Query(strSQL).Tables[0];
            if ((table != null) && (table.Rows.Count != 0))
            {
                if (string.Equals(table.Rows[0][StringTable.GetString2(1551582)].ToString(), StringTable.GetString2(13187)))
                {
                    str3 = StringTable.GetString2(13187);
                }
                else
                {
                    str3 = StringTable.GetString2(2997);
                }
            }
            string editionSQL = StringTable.GetString2(274388);
            string empString = "";
            // Unlike GetCustomerList, parid is not checked for emptiness, so an empty parid is
            // still placed into the filter twice.
            editionSQL = string.Concat(editionSQL, StringTable.GetString2(1554369), SqlEscape(parid), StringTable.GetString2(1552786), SqlEscape(parid), StringTable.GetString2(1554430));
            // parid equal to entry 1551706 resets to the bare base 274388.
            if (string.Equals(parid, StringTable.GetString2(1551706)))
            {
                editionSQL = StringTable.GetString2(274388);
            }
            if (string.Equals(str, StringTable.GetString2(13187)) && !string.Equals(str3, StringTable.GetString2(13187)))
            {
                if (string.Equals(str2, StringTable.GetString2(13187)))
                {
                    // The plain form is prefix 1554469 followed by the filter, with no closing
                    // entry, unlike the customer query.
                    empString = string.Concat(StringTable.GetString2(1554469), editionSQL);
                }
                else
                {
                    // The restricted form wraps the filter and loginid with entries 1554641,
                    // 1552483 and 1552516. It shares the 1552516 ending with GetSTypeList.
                    empString = string.Concat(new string[] { StringTable.GetString2(1554641), editionSQL, StringTable.GetString2(1552483), SqlEscape(loginid), StringTable.GetString2(1552516) });
                }
            }
            else
            {
                empString = string.Concat(StringTable.GetString2(1554469), editionSQL);
            }
            return SQLDBManger.getDbHelper(DBName).Query(empString).Tables[0];
        }

        /// <summary>
        /// Runs a single query with no flag lookups. loginid is not used, and Parid is inserted
        /// twice between entries 1554905, 1552786 and 1555075.
        /// </summary>
        public override DataTable GetDepartmentList(string DBName, string loginid, string Parid)
        {
            string editionSQL = string.Concat(new string[] { StringTable.GetString2(1554905), SqlEscape(Parid), StringTable.GetString2(1552786), SqlEscape(Parid), StringTable.GetString2(1555075) });
            return SQLDBManger.getDbHelper(DBName).Query(editionSQL).Tables[0];
        }

        /// <summary>
        /// Same structure as GetEmployeeList, with its own lookup text for str2 (1555144 plus
        /// 1552682) and its own query prefixes.
        /// </summary>
        public override DataTable GetSTypeList(string DBName, string loginid, string parid)
        {
            string str = "";
            string str2 = "";
            string str3 = "";
            string strSQL = StringTable.GetString2(1551212);
            DataTable table = SQLDBManger.getDbHelper(DBName).Query(strSQL).Tables[0];
            if ((table != null) && (table.Rows.Count != 0))
            {
                if (string.Equals(table.Rows[0][StringTable.GetString2(356128)].ToString(), StringTable.GetString2(356149)))
                {
                    str = StringTable.GetString2(13187);
                }
                else
                {
                    str = StringTable.GetString2(2997);
                }
            }
            // str2 is 13187 whenever this lookup for loginid returns at least one row.
            strSQL = string.Concat(StringTable.GetString2(1555144), SqlEscape(loginid), StringTable.GetString2(1552682));
            table = SQLDBManger.getDbHelper(DBName).Query(strSQL).Tables[0];
            if ((table != null) && (table.Rows.Count != 0))
            {
                str2 = StringTable.GetString2(13187);
            }
            else
            {
                str2 = StringTable.GetString2(2997);
            }
            strSQL = string.Concat(StringTable.GetString2(1551495), SqlEscape(loginid), StringTable.GetString2(16329));
            table = SQLDBManger.getDbHelper(DBName).Query(strSQL).Tables[0];
            if ((table != null) && (table.Rows.Count != 0))
            {
                if (string.Equals(table.Rows[0][StringTable.GetString2(1551582)].ToString(), StringTable.GetString2(13187)))
                {
                    str3 = StringTable.GetString2(13187);
                }
                else
                {
                    str3 = StringTable.GetString2(2997);
                }
            }
            string editionSQL = "";
            string left = StringTable.GetString2(274388);
            // parid always enters the filter, closed by entry 1555235. The only exception is the
            // 1551706 case below, which drops it.
            left = string.Concat(left, StringTable.GetString2(1551597), SqlEscape(parid), StringTable.GetString2(1551630), SqlEscape(parid), StringTable.GetString2(1555235));
            if (string.Equals(parid, StringTable.GetString2(1551706)))
            {
                left = StringTable.GetString2(274388);
            }
            if (string.Equals(str, StringTable.GetString2(13187)) && !string.Equals(str3, StringTable.GetString2(13187)))
            {
                if (string.Equals(str2, StringTable.GetString2(13187)))
                {
                    // The plain form here is prefix 1555314 followed by left, with no trailing
                    // entry. It is used both here and in the else branch.
                    editionSQL = string.Concat(StringTable.GetString2(1555314), left);
                }
                else
                {
                    // The restricted form embeds loginid after the filter, between entries 1552483
                    // and 1552516.
                    editionSQL = string.Concat(new string[] { StringTable.GetString2(1555476), left, StringTable.GetString2(1552483), SqlEscape(loginid), StringTable.GetString2(1552516) });
                }
            }
            else
            {
                editionSQL = string.Concat(StringTable.GetString2(1555314), left);
            }
            return SQLDBManger.getDbHelper(DBName).Query(editionSQL).Tables[0];
        }
    }
}
