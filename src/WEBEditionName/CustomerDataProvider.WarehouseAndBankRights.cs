/*
 * Builds and runs SQL text that reads a user's rights over warehouses and over banks, and writes
 * changes to those rights through one stored procedure. Each read method assembles its query from
 * fragments fetched by number from StringTable, embeds the caller's ids as quoted literals, and
 * returns the first table of the result. When the user id equals a fixed table string, the query
 * is built directly. Otherwise a preliminary lookup returns a value that picks one of three query
 * shapes. Both update methods send the same five named parameters to the same procedure and differ
 * only in the first parameter's value.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DBUtility.DBManager;
using System.Web;
using Newtonsoft.Json;
using Support;


namespace DBUtility.WEBEditionName
{
    public partial class CustomerDataProvider : BaseWEBEditionName
    {
        /// <summary>
        /// Returns warehouse rights for UserId, filtered by ParId, using DBName to pick the
        /// database helper for both the preliminary lookup and the final query.
        /// </summary>
        public override DataTable GetRALMEVELWarehousesRights(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            string m_strSQL = "";
            string m_crm2016 = "";
            string t1 = "";
            string t2 = "";
            string t3 = "";
            string t4 = "";
            // Doubling single quotes keeps the user id inside its quoted SQL literal, and a null
            // id becomes an empty string instead of throwing.
            string safeUserId = (UserId ?? "").Replace("'", "''");


            // A null ParId also passes this test, and the ?? turns it into an empty value inside
            // the filter, so only an exact empty string gets the fragment set just below.
            if (ParId != "")
            {
                m_crm2016 = StringTable.GetString2(41325) + (ParId ?? "").Replace("'", "''") + StringTable.GetString2(75);
            }
            if (ParId == "")
            {
                m_crm2016 = StringTable.GetString2(41354);
            }
            // t3 and t4 come from the same table entries that the bank query uses, so both queries
            // share those pieces.
            t1 = StringTable.GetString2(41391);
            t2 = StringTable.GetString2(41412);
            t3 = StringTable.GetString2(39003);
            t4 = StringTable.GetString2(39022);
            // Only this exact user id skips the preliminary lookup.
            if (UserId == StringTable.GetString2(39039))
            {
                // With no arguments, string.Format returns the text unchanged except that braces
                // are parsed as format items, so any brace inside a fragment would have to be
                // doubled.
                m_strSQL = string.Format(StringTable.GetString2(41431) + t1 + StringTable.GetString2(41482) + t2 + StringTable.GetString2(41501) + t4 +
                    StringTable.GetString2(39120) + t1 + StringTable.GetString2(39143) + t3 + StringTable.GetString2(41520) + t1 +
                    StringTable.GetString2(41672) + safeUserId + StringTable.GetString2(41709) + m_crm2016 + StringTable.GetString2(39411) + t4, new object[0]);
            }
            else
            {
                string m_strTL = StringTable.GetString2(41756) + safeUserId + StringTable.GetString2(39533);
                // sqltoname runs the lookup and returns a single value as a string, and that value
                // alone decides which query shape follows; a value matching neither fixed string
                // falls to the last branch.
                string m_strSZT = SQLDBManger.getDbHelper(DBName).sqltoname(m_strTL, 0);
                if (m_strSZT == StringTable.GetString2(14213))
                {

                    // This shape and the next do not embed the user id; only the final branch
                    // restricts the query by it again.
                    m_strSQL = string.Format(StringTable.GetString2(41857) + t1 + StringTable.GetString2(41482) + t2 + StringTable.GetString2(41501) + t4 +
                        StringTable.GetString2(39120) + t1 + StringTable.GetString2(39143) + t3 + StringTable.GetString2(41904) +
                        m_crm2016 + StringTable.GetString2(39411) + t4, new object[0]);

                }
                else if (m_strSZT == StringTable.GetString2(2997))
                {
                    m_strSQL = string.Format(StringTable.GetString2(42011) + t1 + StringTable.GetString2(41482) + t2 + StringTable.GetString2(41501) + t4 +
                        StringTable.GetString2(39120) + t1 + StringTable.GetString2(39143) + t3 + StringTable.GetString2(42058) +
                        m_crm2016 + StringTable.GetString2(39411) + t4, new object[0]);
                }
                else
                {
                    m_strSQL = string.Format(StringTable.GetString2(42163) + t1 + StringTable.GetString2(41482) + t2 + StringTable.GetString2(41501) + t4 +
                        StringTable.GetString2(39120) + t1 + StringTable.GetString2(39143) + t3 + StringTable.GetString2(42212) + t1 +
                        StringTable.GetString2(41672) + safeUserId + StringTable.GetString2(41709) + m_crm2016 + StringTable.GetString2(39411) + t4, new object[0]);
                }
            }

            // Only the first table of the returned DataSet is used.
            return SQLDBManger.getDbHelper(DBName).Query(m_strSQL).Tables[0];
        }

        /// <summary>
        /// Sends the rights change as five named parameters to a stored procedure, with SCode and
        /// SZT in the slots that the bank update fills with AtypeId and PZT.
        /// </summary>
        public override int UpdateRALMEVELWarehousesRights(string EditionName, string SCode, string SZT, string UserId, string DBName)
        {
            string sqlWhere = StringTable.GetString2(42372);
            IDataParameter[] parameters = new IDataParameter[] {
                new SqlParameter(StringTable.GetString2(40203), sqlWhere),
                new SqlParameter(StringTable.GetString2(40224), UserId),
                new SqlParameter(StringTable.GetString2(40241), SCode),
                new SqlParameter(StringTable.GetString2(40260), SZT),
                new SqlParameter(StringTable.GetString2(40275), EditionName)
                };
            // The boolean from IsRunProcedure maps to 1 or 0, so callers get success or failure,
            // not a row count.
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure(StringTable.GetString2(40300), parameters)) return 1; else return 0;
        }

        /// <summary>
        /// Returns bank rights for UserId, filtered by a fragment derived from typeId through
        /// several overriding cases.
        /// </summary>
        public override DataTable GetRALMEVELBankRights(string typeId, string UserId, string aparidd, string type, string DBName)
        {
            string m_strSQL = "";
            string m_cmp2016 = "";
            string t1 = "";
            string t2 = "";
            string t3 = "";
            string t4 = "";
            string safeUserId = (UserId ?? "").Replace("'", "''");
            if (typeId != "")
            {
                // This fragment survives only for a non-empty typeId of at most five characters
                // that matches none of the three fixed ids below. For example, a three-character
                // id that matches none of them keeps it, while a six-character id is rebuilt with
                // a different closing fragment.
                m_cmp2016 = StringTable.GetString2(42375) + (typeId ?? "").Replace("'", "''") + StringTable.GetString2(75);
            }
            // An empty typeId or the fixed id gets this base fragment here, plus the fragment
            // appended by the identical test that follows.
            if (typeId == "" || typeId == StringTable.GetString2(28461))
            {
                m_cmp2016 = StringTable.GetString2(656952);

            }
            if (typeId == "" || typeId == StringTable.GetString2(28461))
            {
                m_cmp2016 = m_cmp2016 + StringTable.GetString2(656991);
            }
            else
            {
                // Ids of five characters or fewer are compared with three fixed ids, and each
                // match replaces the quoted fragment with its own whole filter fragment.
                if (typeId.Length <= 5)
                {
                    if (typeId == StringTable.GetString2(39039))
                    {
                        m_cmp2016 = StringTable.GetString2(657159);
                    }
                    else if (typeId == StringTable.GetString2(657345))
                    {
                        m_cmp2016 = StringTable.GetString2(657356);
                    }
                    else if (typeId == StringTable.GetString2(657469))
                    {
                        m_cmp2016 = StringTable.GetString2(657480);
                    }

                }
                else
                {
                    m_cmp2016 = StringTable.GetString2(42375) + typeId.Replace("'", "''") + StringTable.GetString2(3548);
                }

            }

            t1 = StringTable.GetString2(403379);
            t2 = StringTable.GetString2(42495);
            t3 = StringTable.GetString2(39003);
            t4 = StringTable.GetString2(39022);

            // Unlike the warehouse query, this shortcut compares UserId with the same fixed string
            // that the typeId test uses.
            if (UserId == StringTable.GetString2(28461))
            {
                m_strSQL = StringTable.GetString2(403400) + t2 + StringTable.GetString2(403435) + t4 + StringTable.GetString2(45219) + t1 +
                    StringTable.GetString2(45181) + t3 + StringTable.GetString2(657597) + t1 +
                    StringTable.GetString2(41672) + safeUserId + StringTable.GetString2(403658) + m_cmp2016;
            }
            else
            {
                string m_strTL = StringTable.GetString2(45466) + safeUserId + StringTable.GetString2(39533);
                // As in the warehouse method, the looked-up value picks one of three shapes. Here
                // m_cmp2016 is appended last with no closing fragment, and the text is not passed
                // through string.Format.
                string m_strSZT = SQLDBManger.getDbHelper(DBName).sqltoname(m_strTL, 0);

                if (m_strSZT == StringTable.GetString2(14213))
                {
                    m_strSQL = StringTable.GetString2(51580) + t2 + StringTable.GetString2(403435) + t4 + StringTable.GetString2(403705) + t1 +
                    StringTable.GetString2(45181) + t3 + StringTable.GetString2(657751) + m_cmp2016;
                }
                else if (m_strSZT == StringTable.GetString2(2997))
                {
                    m_strSQL = StringTable.GetString2(51580) + t2 + StringTable.GetString2(403435) + t4 + StringTable.GetString2(403705) + t1 +
                    StringTable.GetString2(45181) + t3 + StringTable.GetString2(657860) + m_cmp2016;
                }
                else
                {
                    m_strSQL = StringTable.GetString2(51580) + t2 + StringTable.GetString2(403435) + t4 + StringTable.GetString2(403956) + t1 +
                     StringTable.GetString2(45181) + t3 + StringTable.GetString2(657969) + t1 +
                     StringTable.GetString2(41672) + safeUserId + StringTable.GetString2(403658) + m_cmp2016;
                }
            }
            return SQLDBManger.getDbHelper(DBName).Query(m_strSQL).Tables[0];
        }
        /// <summary>
        /// Uses the same procedure and parameter names as the warehouse update; only the first
        /// parameter's value differs.
        /// </summary>
        public override int UpdateRALMEVELBankRights(string EditionName, string AtypeId, string PZT, string UserId, string DBName)
        {
            string sqlWhere = StringTable.GetString2(8147);

            IDataParameter[] parameters = new IDataParameter[] {
                 new SqlParameter(StringTable.GetString2(40203), sqlWhere),
                 new SqlParameter(StringTable.GetString2(40224), UserId),
                 new SqlParameter(StringTable.GetString2(40241), AtypeId),
                 new SqlParameter(StringTable.GetString2(40260), PZT) ,
                 new SqlParameter(StringTable.GetString2(40275), EditionName)
            };
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure(StringTable.GetString2(40300), parameters)) return 1; else return 0;
        }
    }
}
