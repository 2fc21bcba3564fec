/*
 * Builds one SQL query for a dealer/bank selector and returns the first table of its result. The
 * query is put together from text fragments that StringTable.GetString2 returns by numeric key,
 * with the escaped typeId and UserId placed between them. One UserId value that matches a fragment
 * gets a fixed query shape. Any other user first runs a lookup query, and the string it returns
 * picks one of three query families. Within each family, typeId picks the variant: empty, equal to
 * a fragment, five characters long, a special value, or anything else.
 */
using DBUtility.DBManager;
using Support;
using System;
using System.Data;
namespace DBUtility.WEBEditionName
{
    public partial class CustomerDataProvider : BaseWEBEditionName
    {
        /// <summary>
        /// Returns the rows for the selector; typeId both filters the rows and picks the query
        /// variant, and DBName picks the database helper for the lookup and for the final query.
        /// </summary>
        public override DataTable GetDealerBankSelector(string typeId, string UserId, string aparidd, string DBName)
        {
            // Every branch below assigns sql before it is run, so the empty start value never
            // reaches Query.
            string sql = "";
            string typeFilter = "";
            string sk = "";
            string text3 = "";
            string text4 = "";
            string text6 = "";
            // The escaped copies are the only ones put into SQL text; the raw UserId and typeId
            // are still used for comparisons and length checks.
            string userIdSql = EscapeSqlText(UserId);
            string typeIdSql = EscapeSqlText(typeId);
            // typeFilter is a condition on typeId built for the branches that use it; a non-empty
            // typeId is wrapped between two fixed fragments.
            if (typeId != "")
            {
                typeFilter = string.Concat(StringTable.GetString2(42375), typeIdSql, StringTable.GetString2(75));
            }
            // An empty typeId gets a fixed fragment that does not contain the type value at all.
            if (typeId == "")
            {
                typeFilter = StringTable.GetString2(42404);
            }
            if (typeId != "")
            {
                typeFilter = string.Concat(StringTable.GetString2(42375), typeIdSql, StringTable.GetString2(75));
            }
            // sk, text3, text4 and text6 are reused, in different orders, by several of the query
            // shapes below, so they are fetched once here.
            sk = StringTable.GetString2(403379);
            text3 = StringTable.GetString2(42495);
            text4 = StringTable.GetString2(42514);
            text6 = StringTable.GetString2(39022);
            // queryTail is appended only in the branch for the matching UserId; the other query
            // families ignore it even when it is cleared below.
            string queryTail = StringTable.GetString2(1223026);
            // typeId's length decides what typeFilter gets extended with; for example a
            // seven-character typeId falls in the 5 to 9 range and gets two extra fragments after
            // the wrapped value, while queryTail keeps its default.
            if (typeId == StringTable.GetString2(28461))
            {
                typeFilter = string.Concat(typeFilter, StringTable.GetString2(401745));
            }
            else if (typeId.Length >= 5 && typeId.Length < 10)
            {
                // Both fragments are appended, in this order, to the filter that already holds the
                // wrapped typeId.
                typeFilter = string.Concat(typeFilter, StringTable.GetString2(1223164));
                typeFilter = string.Concat(typeFilter, StringTable.GetString2(1223312));
            }
            else if (typeId.Length >= 10)
            {
                // A typeId of ten or more characters always clears queryTail; when it equals this
                // one fragment, the filter built above is thrown away and replaced.
                if (typeId == StringTable.GetString2(43034))
                {
                    queryTail = "";
                    typeFilter = StringTable.GetString2(1223452);
                }
                else
                {
                    // Any other long typeId, say twelve characters, keeps the wrapped filter and
                    // gets one more fragment with no tail.
                    queryTail = "";
                    typeFilter = string.Concat(typeFilter, StringTable.GetString2(1223841));
                }
            }
            // The UserId that matches this fragment skips the user lookup and gets a single query
            // shape that uses typeFilter and queryTail.
            if (UserId == StringTable.GetString2(39039))
            {
                // The fragments are concatenated in array order, so their order in the array is
                // the order of the SQL text.
                string[] sqlParts = new string[]{
                    StringTable.GetString2(901165),
                    sk,
                    StringTable.GetString2(45181),
                    text3,
                    StringTable.GetString2(45200),
                    text6,
                    StringTable.GetString2(45219),
                    text4,
                    StringTable.GetString2(45242),
                    sk,
                    StringTable.GetString2(41672),
                    userIdSql,
                    StringTable.GetString2(45414),
                    typeFilter,
                    StringTable.GetString2(45463),
                    queryTail
                };
                sql = string.Concat(sqlParts);
            }
            else
            {
                // For any other user, a lookup query built around the escaped UserId is run first,
                // and its result picks the query family.
                string userLookupSql = string.Concat(StringTable.GetString2(45466), userIdSql, StringTable.GetString2(39533));
                // sqltoname is called with 0 as its second argument and returns a string; if that
                // string matches neither fragment below, the third family is used.
                string userLookup = SQLDBManger.getDbHelper(DBName).sqltoname(userLookupSql, 0);
                // In each family the typeId tests run in order, so a five-character typeId takes
                // the length branch even if it also equals the special value tested after it.
                if (userLookup == StringTable.GetString2(14213))
                {
                    // With an empty typeId this family uses the base shape and the typeFilter
                    // built for an empty typeId.
                    if (typeId.Length == 0)
                    {
                        string[] sqlParts = new string[]{
                            StringTable.GetString2(1224209),
                            text3,
                            StringTable.GetString2(45200),
                            text6,
                            StringTable.GetString2(45219),
                            sk,
                            StringTable.GetString2(45181),
                            text4,
                            StringTable.GetString2(1224276),
                            sk,
                            StringTable.GetString2(45796),
                            userIdSql,
                            StringTable.GetString2(45414),
                            typeFilter
                        };
                        sql = string.Concat(sqlParts);
                    }
                    else if (typeId == StringTable.GetString2(28461))
                    {
                        // Same shape as the empty case, with one more trailing fragment after
                        // typeFilter.
                        string[] sqlParts = new string[]{
                            StringTable.GetString2(1224209),
                            text3,
                            StringTable.GetString2(45200),
                            text6,
                            StringTable.GetString2(45219),
                            sk,
                            StringTable.GetString2(45181),
                            text4,
                            StringTable.GetString2(1224276),
                            sk,
                            StringTable.GetString2(45796),
                            userIdSql,
                            StringTable.GetString2(45414),
                            typeFilter,
                            StringTable.GetString2(1224428)
                        };
                        sql = string.Concat(sqlParts);
                    }
                    else if (typeId != StringTable.GetString2(28461) && typeId.Length == 5)
                    {
                        // For a five-character typeId this family ignores typeFilter and UserId
                        // and puts only the escaped typeId into a fixed query.
                        sql = string.Concat(StringTable.GetString2(1224642), typeIdSql, StringTable.GetString2(1225258));
                    }
                    else if (typeId == StringTable.GetString2(46915))
                    {
                        // The matching special typeId uses a query that embeds both the escaped
                        // UserId and typeId directly rather than typeFilter.
                        string[] sqlParts = new string[]{
                            StringTable.GetString2(1225440),
                            userIdSql,
                            StringTable.GetString2(1225804),
                            typeIdSql,
                            StringTable.GetString2(1225893)
                        };
                        sql = string.Concat(sqlParts);
                    }
                    else
                    {
                        // All other typeIds use the same opening and middle fragments as the
                        // special case, but a different closing fragment.
                        sql = string.Concat(new string[]{
                            StringTable.GetString2(1225440),
                            userIdSql,
                            StringTable.GetString2(1225804),
                            typeIdSql,
                            StringTable.GetString2(1226095)
                        });
                    }
                }
                else if (userLookup == StringTable.GetString2(2997))
                {
                    // This family has the same shapes as the first one, but with its own fragment
                    // between text4 and sk.
                    if (typeId.Length == 0)
                    {
                        string[] sqlParts = new string[]{
                            StringTable.GetString2(1224209),
                            text3,
                            StringTable.GetString2(45200),
                            text6,
                            StringTable.GetString2(45219),
                            sk,
                            StringTable.GetString2(45181),
                            text4,
                            StringTable.GetString2(1226237),
                            sk,
                            StringTable.GetString2(45796),
                            userIdSql,
                            StringTable.GetString2(45414),
                            typeFilter
                        };
                        sql = string.Concat(sqlParts);
                    }
                    else if (typeId == StringTable.GetString2(28461))
                    {
                        // As in the first family, the typeId equal to this fragment gets one extra
                        // trailing fragment; here it is the family's own.
                        string[] sqlParts = new string[]{
                            StringTable.GetString2(1224209),
                            text3,
                            StringTable.GetString2(45200),
                            text6,
                            StringTable.GetString2(45219),
                            sk,
                            StringTable.GetString2(45181),
                            text4,
                            StringTable.GetString2(1226237),
                            sk,
                            StringTable.GetString2(45796),
                            userIdSql,
                            StringTable.GetString2(45414),
                            typeFilter,
                            StringTable.GetString2(1226387)
                        };
                        sql = string.Concat(sqlParts);
                    }
                    else if (typeId != StringTable.GetString2(28461) && typeId.Length == 5)
                    {
                        // Five-character typeIds get this family's own fixed query around the
                        // escaped typeId alone.
                        sql = string.Concat(StringTable.GetString2(1226595), typeIdSql, StringTable.GetString2(1227181));
                    }
                    else if (typeId == StringTable.GetString2(48853))
                    {
                        // The special typeId here is matched against a different fragment than the
                        // one the other two families test.
                        string[] sqlParts = new string[]{
                            StringTable.GetString2(1227361),
                            userIdSql,
                            StringTable.GetString2(1225804),
                            typeIdSql,
                            StringTable.GetString2(1225893)
                        };
                        sql = string.Concat(sqlParts);
                    }
                    else
                    {
                        // The fallback in this family changes both the middle and the closing
                        // fragment, not just the ending.
                        sql = string.Concat(new string[]{
                            StringTable.GetString2(1227361),
                            userIdSql,
                            StringTable.GetString2(1227725),
                            typeIdSql,
                            StringTable.GetString2(1227814)
                        });
                    }
                }
                else
                {
                    // The third family covers any lookup result not matched above, including an
                    // empty one.
                    if (typeId.Length == 0)
                    {
                        // Unlike the other two families, the empty-typeId query here ends with an
                        // extra trailing fragment after typeFilter.
                        string[] sqlParts = new string[]{
                            StringTable.GetString2(1224209),
                            text3,
                            StringTable.GetString2(45200),
                            text6,
                            StringTable.GetString2(45219),
                            sk,
                            StringTable.GetString2(45181),
                            text4,
                            StringTable.GetString2(1227970),
                            sk,
                            StringTable.GetString2(41672),
                            userIdSql,
                            StringTable.GetString2(45414),
                            typeFilter,
                            StringTable.GetString2(3522)
                        };
                        sql = string.Concat(sqlParts);
                    }
                    else if (typeId == StringTable.GetString2(28461))
                    {
                        // This variant uses its own fragment between text4 and sk and its own
                        // closing fragment.
                        string[] sqlParts = new string[]{
                            StringTable.GetString2(1224209),
                            text3,
                            StringTable.GetString2(45200),
                            text6,
                            StringTable.GetString2(45219),
                            sk,
                            StringTable.GetString2(45181),
                            text4,
                            StringTable.GetString2(1228120),
                            sk,
                            StringTable.GetString2(41672),
                            userIdSql,
                            StringTable.GetString2(45414),
                            typeFilter,
                            StringTable.GetString2(1228282)
                        };
                        sql = string.Concat(sqlParts);
                    }
                    else if (typeId != StringTable.GetString2(28461) && typeId.Length == 5)
                    {
                        // Five-character typeIds again get a fixed query that holds only the
                        // escaped typeId.
                        sql = string.Concat(StringTable.GetString2(1228476), typeIdSql, StringTable.GetString2(1229122));
                    }
                    else if (typeId == StringTable.GetString2(46915))
                    {
                        // The special typeId uses this family's own opening fragment with the
                        // shared middle and closing fragments.
                        string[] sqlParts = new string[]{
                            StringTable.GetString2(1229298),
                            userIdSql,
                            StringTable.GetString2(1225804),
                            typeIdSql,
                            StringTable.GetString2(1225893)
                        };
                        sql = string.Concat(sqlParts);
                    }
                    else
                    {
                        // The fallback shares the opening and middle fragments with the special
                        // case and changes only the closing fragment.
                        sql = string.Concat(new string[]{
                            StringTable.GetString2(1229298),
                            userIdSql,
                            StringTable.GetString2(1225804),
                            typeIdSql,
                            StringTable.GetString2(1229696)
                        });
                    }
                }
            }
            // A fresh helper is fetched for DBName and the assembled query is run; only the first
            // table of the result is returned, so any later tables are dropped.
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
    }
}
