/*
 * Builds SQL text from numbered string-table fragments and runs it against the database named by
 * DBName, returning the first result table. Both methods follow the same pattern: aSel picks one
 * of two fragment pairs, which wraps the escaped aCondition. The user query can also take an extra
 * strWhere suffix.
 */
using System.Data;
using Model;
using DBUtility.DBManager;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class LanriRix : BaseWEBEditionName
    {
        /// <summary>
        /// 获取组织列表
        /// </summary>
        public override DataTable GetOriginatorSList(string aSel, string aCondition, string DBName)
        {
            string cs = string.Empty;
            // The condition goes through EscapeSqlLiteral before it is spliced between the fixed
            // fragments.
            aCondition = EscapeSqlLiteral(aCondition);
            // If aSel matches neither key, cs stays empty and only the base query runs.
            if (aSel == StringTable.GetString2(2997))
            {
                cs += (StringTable.GetString2(979985) + aCondition + StringTable.GetString2(103335));
            }
            else if (aSel == StringTable.GetString2(13187))
            {
                cs += (StringTable.GetString2(980032) + aCondition + StringTable.GetString2(103335));
            }
            // The base query always comes first, followed by the optional condition clause.
            string fsqlstr = StringTable.GetString2(980079) + cs;
            // Only Tables[0] is returned, so any further result sets are dropped.
            return SQLDBManger.getDbHelper(DBName).Query(fsqlstr).Tables[0];
        }

        /// <summary>
        /// 获取用户列表
        /// </summary>
        public override DataTable GetUserListMore(string aSel, string aCondition, string strWhere, string DBName)
        {
            string cs = string.Empty;
            aCondition = EscapeSqlLiteral(aCondition);
            if (aSel == StringTable.GetString2(2997))
            {
                cs += (StringTable.GetString2(168187) + aCondition + StringTable.GetString2(103335));
            }
            else if (aSel == StringTable.GetString2(13187))
            {
                cs += (StringTable.GetString2(168230) + aCondition + StringTable.GetString2(103335));
            }
            string fsqlstr = StringTable.GetString2(168277) + cs;
            // A null or empty strWhere is skipped. Otherwise it is appended as given, after the
            // condition clause.
            if (!string.IsNullOrEmpty(strWhere))
            {
                fsqlstr += (strWhere);
            }
            return SQLDBManger.getDbHelper(DBName).Query(fsqlstr).Tables[0];
        }

    }
}
