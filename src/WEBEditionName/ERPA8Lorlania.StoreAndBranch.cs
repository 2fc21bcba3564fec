/*
 * Builds SQL text for lookup lists, paged store and branch listings and their row counts, and runs
 * each statement against the helper that SQLDBManger.getDbHelper returns for DBName. Each
 * statement is put together from fragments fetched by number from StringTable.GetString2, with
 * caller values passed through SqlText before they are spliced in. List methods return the first
 * table of the result, and count methods convert the first cell to an int. Most methods start from
 * a filter chosen by whether parid is empty, and a non-empty search value with a matching selector
 * replaces that filter outright rather than narrowing it.
 */
using System;
using System.Data;
using DBUtility.DBManager;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {

        /// <summary>
        /// Starts from a parid-scoped filter when parid is set, or a default one otherwise. Then,
        /// when aSel matches one of three selector strings, a filter built from the condition takes
        /// its place. An unmatched aSel keeps the parid filter. The chosen filter is wrapped
        /// between a fixed head and tail.
        /// </summary>
        public override DataTable GetPtypeList(string aSel, string aCondition, string parid, string DBName)
        {
            string aCountStr = string.Empty;
            if (!string.IsNullOrEmpty(parid))
            {
                aCountStr = StringTable.GetString2(164251) + SqlText(parid) + StringTable.GetString2(3548);
            }
            else
            {
                aCountStr = StringTable.GetString2(164276);
            }
            // Both values must be non-empty before any selector is tried. aCondition is trimmed
            // before SqlText here, while GetEmployeeList passes it untrimmed.
            if (!string.IsNullOrEmpty(aSel) && !string.IsNullOrEmpty(aCondition))
            {
                if (aSel.Equals(StringTable.GetString2(2997)))
                {
                    aCountStr = string.Format("{0}{1}{2}", StringTable.GetString2(164315), SqlText(aCondition.Trim()), StringTable.GetString2(164360));
                }
                else if (aSel.Equals(StringTable.GetString2(13187)))
                {
                    aCountStr = string.Format("{0}{1}{2}", StringTable.GetString2(164401), SqlText(aCondition.Trim()), StringTable.GetString2(164444));
                }
                else if (aSel.Equals(StringTable.GetString2(14213)))
                {
                    aCountStr = string.Format("{0}{1}{2}", StringTable.GetString2(164487), SqlText(aCondition.Trim()), StringTable.GetString2(164526));
                }
            }

            string selSqlWhere = string.Format("{0}{1}{2}", StringTable.GetString2(164569), aCountStr, StringTable.GetString2(164781));
            // Only Tables[0] is returned, so any further result sets the statement yields are
            // dropped.
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(selSqlWhere).Tables[0];
            return dt;
        }

        /// <summary>
        /// Row bounds are page + 1 and page + pagesize, so page acts as a row offset rather than a
        /// page index. For example, page 20 with pagesize 10 gives bounds 21 and 30, and page 0
        /// gives 1 and 10.
        /// </summary>
        public override DataTable GetStore(string selType, string nameORcode, int pagesize, int page, string parid, string DBName)
        {
            string aSqlwhere = "";
            if (string.IsNullOrEmpty(parid))
            {
                aSqlwhere = StringTable.GetString2(98557);

            }
            else
            {
                aSqlwhere = string.Format("{0}{1}{2}", StringTable.GetString2(98596), SqlText(parid), StringTable.GetString2(75));

            }
            // When a search value is given, the 13187 selector uses one template and any other
            // selType, empty included, uses the second. In both cases the parid filter is
            // discarded. GetStoreCount instead matches a second selector explicitly and keeps the
            // parid filter for other values.
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType == StringTable.GetString2(13187))
                {
                    // The fetched string is itself the format template, and the quoted search
                    // value fills its placeholder.
                    aSqlwhere = string.Format(StringTable.GetString2(164824), SqlText(nameORcode));

                }
                else
                {
                    aSqlwhere = string.Format(StringTable.GetString2(164911), SqlText(nameORcode));

                }
            }
            // Formatting "{0}" with a single string yields that string unchanged, so the
            // concatenation is the whole statement.
            string selSqlWhere = string.Format("{0}",
                StringTable.GetString2(164998)
                + aSqlwhere
                + StringTable.GetString2(165502)
                + (page + 1)
                + StringTable.GetString2(98515)
                + (page + pagesize)
                + StringTable.GetString2(165549));
            return SQLDBManger.getDbHelper(DBName).Query(selSqlWhere).Tables[0];
        }

        /// <summary>
        /// Builds its filter the same way as GetStore, starting from the same parid branch. Both
        /// search cases, however, use prefix and suffix fragments rather than GetStore's templates.
        /// </summary>
        public override int GetStoreCount(string selType, string nameORcode, string parid, string DBName)
        {
            string aStrWhere = "";
            string aSqlwhere = "";
            if (string.IsNullOrEmpty(parid))
            {
                aSqlwhere = StringTable.GetString2(98557);

            }
            else
            {
                aSqlwhere = string.Format("{0}{1}{2}", StringTable.GetString2(98596), SqlText(parid), StringTable.GetString2(75));

            }
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType == StringTable.GetString2(13187))
                {
                    // The name search here uses fragment 98625 as its prefix, the same prefix
                    // GetEmployeeList uses for its 2997 selector.
                    aSqlwhere = string.Format("{0}{1}{2}", StringTable.GetString2(98625), SqlText(nameORcode), StringTable.GetString2(165580));

                }
                else if (selType == StringTable.GetString2(14213))
                {
                    aSqlwhere = string.Format("{0}{1}{2}", StringTable.GetString2(98701), SqlText(nameORcode), StringTable.GetString2(165617));

                }
            }
            // The filter sits between a counting head and a closing fragment. GetFirstCell takes
            // the single value, which Convert.ToInt32 turns into the count.
            aStrWhere = string.Format("{0}{1}{2}", StringTable.GetString2(165650), aSqlwhere, StringTable.GetString2(45463));
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(aStrWhere));
        }
        /// <summary>
        /// parid is applied unconditionally, with no empty check as in GetStore. It uses the same
        /// page + 1 and page + pagesize bounds, but a different tail fragment.
        /// </summary>
        public override DataTable GetStoreBack(int pagesize, int page, string parid, string DBName)
        {
            string selSqlWhere = StringTable.GetString2(165761)
                + SqlText(parid)
                + StringTable.GetString2(166113)
                + (page + 1)
                + StringTable.GetString2(98515)
                + (page + pagesize)
                + StringTable.GetString2(98526);
            return SQLDBManger.getDbHelper(DBName).Query(selSqlWhere).Tables[0];
        }

        /// <summary>
        /// Count counterpart of GetStoreBack, filtered only by the quoted parid.
        /// </summary>
        public override int GetStoreCountBack(string parid, string DBName)
        {
            string aStrWhere = "";
            aStrWhere = string.Format("{0}{1}{2}", StringTable.GetString2(166170), SqlText(parid), StringTable.GetString2(97386));
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(aStrWhere));
        }
        /// <summary>
        /// Same flow as GetStore with a different head fragment and name template. The fallback
        /// code template 164911 is shared with GetStore.
        /// </summary>
        public override DataTable GetBranch(string selType, string nameORcode, int pagesize, int page, string parid, string DBName)
        {
            string aSqlwhere = "";
            if (string.IsNullOrEmpty(parid))
            {
                aSqlwhere = StringTable.GetString2(98557);

            }
            else
            {
                aSqlwhere = string.Format("{0}{1}{2}", StringTable.GetString2(98596), SqlText(parid), StringTable.GetString2(75));

            }
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType == StringTable.GetString2(13187))
                {
                    aSqlwhere = string.Format(StringTable.GetString2(166340), SqlText(nameORcode));

                }
                else
                {
                    aSqlwhere = string.Format(StringTable.GetString2(164911), SqlText(nameORcode));

                }
            }
            string selSqlWhere = string.Format("{0}",
                StringTable.GetString2(166427)
                + aSqlwhere
                + StringTable.GetString2(165502)
                + (page + 1)
                + StringTable.GetString2(98515)
                + (page + pagesize)
                + StringTable.GetString2(165549));
            return SQLDBManger.getDbHelper(DBName).Query(selSqlWhere).Tables[0];
        }

        /// <summary>
        /// Mirrors GetStoreCount with branch-specific head and suffix fragments. It uses the same
        /// two explicit selectors, and any other selType leaves the parid filter in place.
        /// </summary>
        public override int GetBranchCount(string selType, string nameORcode, string parid, string DBName)
        {
            string aStrWhere = "";
            string aSqlwhere = "";
            if (string.IsNullOrEmpty(parid))
            {
                aSqlwhere = StringTable.GetString2(98557);

            }
            else
            {
                aSqlwhere = string.Format("{0}{1}{2}", StringTable.GetString2(98596), SqlText(parid), StringTable.GetString2(75));

            }
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType == StringTable.GetString2(13187))
                {
                    aSqlwhere = string.Format("{0}{1}{2}", StringTable.GetString2(98625), SqlText(nameORcode), StringTable.GetString2(166931));

                }
                else if (selType == StringTable.GetString2(14213))
                {
                    // The code search closes with fragment 75, the same one that closes the parid
                    // filter above.
                    aSqlwhere = string.Format("{0}{1}{2}", StringTable.GetString2(98701), SqlText(nameORcode), StringTable.GetString2(75));

                }
            }
            aStrWhere = string.Format("{0}{1}{2}", StringTable.GetString2(166936), aSqlwhere, StringTable.GetString2(45463));
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(aStrWhere));
        }
        /// <summary>
        /// Paged counterpart that is always scoped by parid. It shares the middle and tail
        /// fragments and the page arithmetic with GetStoreBack.
        /// </summary>
        public override DataTable GetBranchBack(int pagesize, int page, string parid, string DBName)
        {
            string selSqlWhere = StringTable.GetString2(167047)
                + SqlText(parid)
                + StringTable.GetString2(166113)
                + (page + 1)
                + StringTable.GetString2(98515)
                + (page + pagesize)
                + StringTable.GetString2(98526);
            return SQLDBManger.getDbHelper(DBName).Query(selSqlWhere).Tables[0];
        }

        /// <summary>
        /// Count counterpart of GetBranchBack, built like GetStoreCountBack but with a different
        /// head fragment.
        /// </summary>
        public override int GetBranchCountBack(string parid, string DBName)
        {
            string aStrWhere = "";
            aStrWhere = string.Format("{0}{1}{2}", StringTable.GetString2(167399), SqlText(parid), StringTable.GetString2(97386));
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(aStrWhere));
        }

        /// <summary>
        /// Reuses GetPtypeList's parid and default fragments, but only two selectors can replace
        /// them. The condition is compared to "" rather than checked with IsNullOrEmpty, so a null
        /// condition is not screened here and is handed to SqlText.
        /// </summary>
        public override DataTable GetEmployeeList(string aSel, string aCondition, string parid, string DBName)
        {
            string aCountStr = string.Empty;
            if (!string.IsNullOrEmpty(parid))
            {
                aCountStr = StringTable.GetString2(164251) + SqlText(parid) + StringTable.GetString2(3548);
            }
            else
            {
                aCountStr = StringTable.GetString2(164276);
            }
            if (aSel == StringTable.GetString2(2997) && aCondition != "")
            {
                aCountStr = string.Format("{0}{1}{2}", StringTable.GetString2(98625), SqlText(aCondition), StringTable.GetString2(167569));
            }
            else if (aSel == StringTable.GetString2(13187) && aCondition != "")
            {
                aCountStr = string.Format("{0}{1}{2}", StringTable.GetString2(167606), SqlText(aCondition), StringTable.GetString2(165580));
            }

            // No tail is appended: the chosen filter ends the statement.
            string selSqlWhere = StringTable.GetString2(167651) + aCountStr;
            return SQLDBManger.getDbHelper(DBName).Query(selSqlWhere).Tables[0];
        }
        /// <summary>
        /// 获取业务单据开单人列表
        /// </summary>
        public override DataTable GetOriginatorSList(string aSel, string aCondition, string DBName)
        {
            // strwhere stays empty when aSel matches neither selector, so the base query runs
            // alone. The condition has no emptiness check, so an empty value is still quoted and
            // spliced in.
            string strwhere = string.Empty;
            if (aSel == StringTable.GetString2(2997))
            {
                strwhere = string.Format("{0}{1}{2}", StringTable.GetString2(167843), SqlText(aCondition), StringTable.GetString2(165580));
            }
            else if (aSel == StringTable.GetString2(13187))
            {
                strwhere = string.Format("{0}{1}{2}", StringTable.GetString2(167888), SqlText(aCondition), StringTable.GetString2(165580));
            }

            string selSqlWhere = StringTable.GetString2(167933) + strwhere;
            return SQLDBManger.getDbHelper(DBName).Query(selSqlWhere).Tables[0];
        }

        /// <summary>
        /// Adds an optional strWhere after the selector filter. When aSel matches neither selector,
        /// strWhere follows the base query directly.
        /// </summary>
        public override DataTable GetUserListMore(string aSel, string aCondition, string strWhere, string DBName)
        {
            string strTemp = string.Empty;
            if (aSel == StringTable.GetString2(2997))
            {
                strTemp = string.Format("{0}{1}{2}", StringTable.GetString2(168187), SqlText(aCondition), StringTable.GetString2(103335));
            }
            else if (aSel == StringTable.GetString2(13187))
            {
                strTemp = string.Format("{0}{1}{2}", StringTable.GetString2(168230), SqlText(aCondition), StringTable.GetString2(103335));
            }

            string selSqlWhere = StringTable.GetString2(168277) + strTemp;
            // A non-empty strWhere is appended as given, without passing through SqlText.
            if (!string.IsNullOrEmpty(strWhere))
            {
                selSqlWhere = string.Format("{0}{1}", selSqlWhere, strWhere == null ? "" : strWhere);
            }
            return SQLDBManger.getDbHelper(DBName).Query(selSqlWhere).Tables[0];
        }
    }
}
