/*
 * Builds one SQL text from fragments looked up by number in StringTable, inserting escaped copies
 * of the caller's typeId and UserId, then runs it against the database named by DBName and returns
 * the resulting table. The query shape depends first on typeId, through its exact value and its
 * length, and then on UserId. Unless UserId equals the lookup value 28461, a preliminary query
 * fetches a value for the user, and that value picks one of three families of query templates.
 */
using System;
using System.Data;
using System.Linq;
using DBUtility.DBManager;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {
        public override DataTable GetDealerBankSelector(string typeId, string UserId, string aparidd, string DBName)
        {
            string sSql = "";
            string _user = "";
            string _OtherAPType = "";
            string apapType = "";
            string itemName = "";
            string supplierId = "";
            // The escaped copies are used only inside the SQL text. Every comparison and length
            // test below uses the raw typeId and UserId, so which branch is taken depends on the
            // unescaped input.
            string safeUserId = EscapeSqlLiteral(UserId);
            string safeTypeId = EscapeSqlLiteral(typeId);
            DataTable datatable = new DataTable();
            datatable.Clear();
            if (typeId != "")
            {
                apapType = StringTable.GetString2(42375) + safeTypeId + StringTable.GetString2(75);
            }
            if (typeId == "")
            {
                apapType = StringTable.GetString2(42404);
            }
            // For a non-empty typeId this second assignment replaces the fragment set two steps
            // above, so the 42441-based filter is the one carried forward into the length tests.
            if (typeId != "")
            {
                apapType = StringTable.GetString2(42441) + safeTypeId + StringTable.GetString2(75);
            }
            // These fixed fragments are reused as interchangeable pieces of several templates
            // below, so changing one affects more than one query shape.
            _user = StringTable.GetString2(42472);
            itemName = StringTable.GetString2(42495);
            _OtherAPType = StringTable.GetString2(42514);
            supplierId = StringTable.GetString2(39022);
            string OtherAPTyp = StringTable.GetString2(42537);
            // The first matching test wins. A typeId equal to lookup 28461 gets only its own
            // suffix, whatever its length. A 7-character typeId gets two appended fragments. A
            // 3-character typeId that matches nothing keeps apapType unchanged.
            if (typeId == StringTable.GetString2(28461))
            {
                apapType = apapType + StringTable.GetString2(42679);
            }
            else if ((typeId.Length >= 5) && (typeId.Length < 10))
            {
                apapType = apapType + StringTable.GetString2(42738);
                apapType = apapType + StringTable.GetString2(42890);
            }
            else if ((typeId.Length >= 10))
            {
                // For typeIds of 10 or more characters, OtherAPTyp is emptied, so the trailing
                // slot of the first query template adds nothing. The specific lookup 43055 value
                // rebuilds apapType from scratch, while any other long typeId extends it.
                if (typeId == StringTable.GetString2(43034))
                {
                    OtherAPTyp = "";
                    apapType = StringTable.GetString2(43055) + safeTypeId + StringTable.GetString2(43895);
                }
                else
                {
                    OtherAPTyp = "";
                    apapType = apapType + StringTable.GetString2(44106) + safeTypeId + StringTable.GetString2(44974);
                }
            }
            // A UserId equal to lookup 28461 selects a single combined query with no preliminary
            // database call. Any other UserId triggers the lookup in the else branch.
            if (UserId == StringTable.GetString2(28461))
            {
                string[] strArray = new string[] { StringTable.GetString2(318334), _user, StringTable.GetString2(45181), itemName, StringTable.GetString2(45200), supplierId, StringTable.GetString2(45219), _OtherAPType, StringTable.GetString2(318367), _user, StringTable.GetString2(41672), safeUserId, StringTable.GetString2(45414), apapType, StringTable.GetString2(45463), OtherAPTyp };
                sSql = string.Concat(strArray);
            }
            else
            {
                string supplierType;
                supplierType = StringTable.GetString2(318553) + safeUserId + StringTable.GetString2(39533);
                string aptype;
                // This is the first of the two database calls: sqltoname with column index 0 runs
                // the per-user query. Its result is compared against two lookup values, and
                // anything matching neither falls through to the last template family.
                aptype = SQLDBManger.getDbHelper(DBName).sqltoname(supplierType, 0);
                if (aptype == StringTable.GetString2(14213))
                {
                    // Each family tests four cases in this order. First, typeId is empty or equals
                    // lookup 28461. Next, its length is exactly 5. Then it equals one specific
                    // lookup value. Finally, everything else, so a typeId of length 7 or 12 ends
                    // in the final case.
                    if (typeId == StringTable.GetString2(28461) || typeId.Length == 0)
                    {
                        string[] strArray1 = new string[] { StringTable.GetString2(45567), itemName, StringTable.GetString2(45200), supplierId, StringTable.GetString2(45219), _user, StringTable.GetString2(45181), _OtherAPType, StringTable.GetString2(318668), _user, StringTable.GetString2(45796), safeUserId, StringTable.GetString2(45414), apapType };
                        sSql = string.Concat(strArray1);
                    }
                    else if (typeId != StringTable.GetString2(28461) && typeId.Length == 5)
                    {
                        // A 5-character typeId produces a query that embeds only the escaped
                        // typeId and not the user.
                        sSql = StringTable.GetString2(318840) + safeTypeId + StringTable.GetString2(319282);
                    }
                    else if (typeId == StringTable.GetString2(46915))
                    {
                        string[] strArray2 = new string[] { StringTable.GetString2(319466), safeUserId, StringTable.GetString2(47312), safeTypeId, StringTable.GetString2(47403) };
                        sSql = string.Concat(strArray2);
                    }
                    else
                    {
                        string[] strArray3 = new string[] { StringTable.GetString2(319466), safeUserId, StringTable.GetString2(47312), safeTypeId, StringTable.GetString2(47611) };
                        sSql = string.Concat(strArray3);
                    }
                }
                else if (aptype == StringTable.GetString2(2997))
                {
                    // This family mirrors the previous one with different fragments. Its third
                    // case compares against lookup 48853 rather than 46915.
                    if (typeId == StringTable.GetString2(28461) || typeId.Length == 0)
                    {
                        string[] strArray4 = new string[] { StringTable.GetString2(45567), itemName, StringTable.GetString2(45200), supplierId, StringTable.GetString2(45219), _user, StringTable.GetString2(45181), _OtherAPType, StringTable.GetString2(319856), _user, StringTable.GetString2(45796), safeUserId, StringTable.GetString2(45414), apapType };
                        sSql = string.Concat(strArray4);
                    }
                    else if (typeId != StringTable.GetString2(28461) && typeId.Length == 5)
                    {
                        sSql = StringTable.GetString2(320026) + safeTypeId + StringTable.GetString2(48553);
                    }
                    else if (typeId == StringTable.GetString2(48853))
                    {
                        string[] strArray5 = new string[] { StringTable.GetString2(320644), safeUserId, StringTable.GetString2(47312), safeTypeId, StringTable.GetString2(47403) };
                        sSql = string.Concat(strArray5);
                    }
                    else
                    {
                        string[] strArray6 = new string[] { StringTable.GetString2(320644), safeUserId, StringTable.GetString2(49250), safeTypeId, StringTable.GetString2(49341) };
                        sSql = string.Concat(strArray6);
                    }
                }
                else
                {
                    // This is the fallback family for any preliminary result outside the two
                    // recognised values. Its 5-character case reuses the same template as the
                    // second family.
                    if (typeId == StringTable.GetString2(28461) || typeId.Length == 0)
                    {
                        string[] strArray7 = new string[] { StringTable.GetString2(45567), itemName, StringTable.GetString2(45200), supplierId, StringTable.GetString2(45219), _user, StringTable.GetString2(45181), _OtherAPType, StringTable.GetString2(321034), _user, StringTable.GetString2(41672), safeUserId, StringTable.GetString2(45414), apapType };
                        sSql = string.Concat(strArray7);
                    }
                    else if (typeId != StringTable.GetString2(28461) && typeId.Length == 5)
                    {
                        sSql = StringTable.GetString2(320026) + safeTypeId + StringTable.GetString2(48553);
                    }
                    else if (typeId == StringTable.GetString2(46915))
                    {
                        string[] strArray8 = new string[] { StringTable.GetString2(321204), safeUserId, StringTable.GetString2(47312), safeTypeId, StringTable.GetString2(47403) };
                        sSql = string.Concat(strArray8);
                    }
                    else
                    {
                        string[] strArray9 = new string[] { StringTable.GetString2(320644), safeUserId, StringTable.GetString2(49250), safeTypeId, StringTable.GetString2(49341) };
                        sSql = string.Concat(strArray9);
                    }
                }
            }

            // Every path above assigns sSql, so one query always runs here against the helper for
            // DBName. Its rows are placed in datatable and the table is returned.
            return SQLDBManger.getDbHelper(DBName).sql_table(sSql, datatable);
        }

    }
}
