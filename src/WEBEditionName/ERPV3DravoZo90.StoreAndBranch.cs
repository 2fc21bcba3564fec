/*
 * Builds and runs SQL lookups for basic reference data: categories, single stores, branches,
 * employees, handlers and system users. Each method passes its string inputs through
 * EscapeSqlLiteral, joins fixed SQL fragments from the shared _tableEntity with LIKE patterns into
 * a WHERE clause, and runs the text on the database helper that DBManager.SQLDBManger.getDbHelper
 * returns for DBName. List methods return the first result table, and count methods convert the
 * first cell to Int32. The paged store and branch lists have count companions built from the same
 * parent and keyword fragments. The Back variants filter on a parent ID through the
 * StoreASParentID fragment instead of a LIKE.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DBUtility.WEBEditionName
{
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {

        #region "基础资料"

        #region "品类"
        /// <summary>
        /// Returns category rows, optionally narrowed by parent and by one keyword. A keyword is
        /// applied only when aSel and aCondition are both non-empty and aSel is exactly code, name
        /// or otherName, compared case-sensitively. Any other aSel keeps the parent or null-parent
        /// filter built first.
        /// </summary>
        public override DataTable GetPtypeList(string aSel, string aCondition, string parid, string DBName)
        {
            string strWhere = string.Empty;
            parid = EscapeSqlLiteral(parid);
            aCondition = EscapeSqlLiteral(aCondition);

            // A non-empty parid becomes a prefix match, so parid 0001 gives LIKE '0001%' and
            // matches every parid starting with 0001. A null or empty parid falls back to the
            // PTNullLorlania fragment alone.
            if (!string.IsNullOrEmpty(parid) && !parid.Equals(""))
            {
                strWhere = string.Format("{0} And parid Like '{1}%' ", _tableEntity.PTLorlania, parid);
            }
            else
            {
                strWhere = _tableEntity.PTNullLorlania;
            }

            //查询条件
            if (!string.IsNullOrEmpty(aSel) && !string.IsNullOrEmpty(aCondition))
            {
                // Each keyword branch replaces strWhere entirely, so the parent filter above is
                // dropped. The escaped keyword is trimmed and wrapped in % on both sides, so " ab
                // " becomes LIKE '%ab%'. code matches code, name matches fullname and otherName
                // matches jp. Each uses its own leading fragment and is followed by PTAnd.
                if (aSel.Equals("code"))
                {
                    //code
                    strWhere = string.Format("{0} And code Like '%{1}%' {2}", _tableEntity.PTOr, aCondition.Trim(), _tableEntity.PTAnd);
                }
                else if (aSel.Equals("name"))
                {
                    //name
                    strWhere = string.Format("{0} And fullname Like '%{1}%' {2}", _tableEntity.PTName, aCondition.Trim(), _tableEntity.PTAnd);
                }
                else if (aSel.Equals("otherName"))
                {
                    //拼音
                    strWhere = string.Format("{0} And jp Like '%{1}%' {2}", _tableEntity.PTOtherName, aCondition.Trim(), _tableEntity.PTAnd);
                }
            }

            DataTable data = new DataTable();
            // The statement is the select fragment, the filter and the group-by fragment joined by
            // single spaces, so the fragments must form valid SQL around the filter.
            string strSql = string.Format("{0} {1} {2}", _tableEntity.PTSqlLorlania, strWhere, _tableEntity.PTSqlGroupBy);
            // Only the first table of the query result is kept.
            data = DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];

            return data;
        }
        #endregion

        #region "单个门店"
        /// <summary>
        /// 得到 门店信息 tree
        /// </summary>
        /// <param name="selType">关键字类型（code、name、otherName）</param>
        /// <param name="nameORcode">关键字</param>
        /// <param name="pagesize">page size</param>
        /// <param name="page">page no</param>
        /// <param name="parid">className</param>
        /// <returns></returns>
        public override DataTable GetStore(string selType, string nameORcode, int pagesize, int page, string parid, string DBName)
        {
            string strWhere = "";
            parid = EscapeSqlLiteral(parid);
            nameORcode = EscapeSqlLiteral(nameORcode);

            //父类名称
            if (string.IsNullOrEmpty(parid))
            {
                // With no parent, the StoreNullLorlania fragment is the whole filter.
                strWhere = _tableEntity.StoreNullLorlania;
            }
            else
            {
                // The parent filter is a prefix LIKE on the parid column after StoreLorlania.
                strWhere = string.Format("{0} And {1} Like '{2}%' ", _tableEntity.StoreLorlania, "parid", parid);
            }
            //查询条件
            if (!string.IsNullOrEmpty(nameORcode))
            {
                // A keyword replaces the parent filter instead of adding to it. selType name
                // searches FullName, and every other value, otherName included, searches code as a
                // contains-match. For example, 12 gives LIKE '%12%'.
                if (selType == "name")
                {
                    //name
                    strWhere = string.Format("{0} And {1} Like '%{2}%' ", _tableEntity.StoreLorlania, "FullName", nameORcode);
                }
                else
                {
                    //code
                    strWhere = string.Format("{0} And {1} Like '%{2}%' ", _tableEntity.StoreLorlania, "code", nameORcode);
                }
            }
            // page works as a zero-based row offset here: the range runs from page + 1 to page +
            // pagesize, so page 20 with pagesize 10 requests rows 21 through 30. The RowNumber, To
            // and RowNumberEnd fragments wrap these two numbers. StoreSqlCondition sits between
            // the filter and the range.
            string strSql = string.Format("{0} {1} {2} {3}{4} {5}{6} {7}", _tableEntity.StoreSqlLorlania,strWhere, _tableEntity.StoreSqlCondition,_tableEntity.RowNumber, (page + 1), _tableEntity.To, (page + pagesize), _tableEntity.RowNumberEnd);

            DataTable data = new DataTable();
            data = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            return data;
        }

        /// <summary>
        /// 得到 门店 Count 
        /// </summary>
        /// <param name="selType">关键字类型（name、otherName）</param>
        /// <param name="nameORcode">关键字</param>
        /// <param name="parid">className</param>
        /// <returns></returns>
        public override Int32 GetStoreCount(string selType, string nameORcode, string parid, string DBName)
        {
            string strSql = string.Empty;
            string strWhere = "";
            parid = EscapeSqlLiteral(parid);
            nameORcode = EscapeSqlLiteral(nameORcode);

            //父类名称
            if (string.IsNullOrEmpty(parid))
            {
                // The same null-parent and prefix-parent choice as GetStore.
                strWhere = _tableEntity.StoreNullLorlania;
            }
            else
            {
                strWhere = string.Format("{0} And {1} Like '{2}%' ", _tableEntity.StoreLorlania, "parid", parid);
            }

            //查询条件
            if (!string.IsNullOrEmpty(nameORcode))
            {
                // Three keyword targets apply here: name searches FullName, otherName searches jp,
                // and any other selType searches code. Each replaces the parent filter.
                if (selType == "name")
                {
                    //name
                    strWhere = string.Format("{0} And {1} Like '%{2}%' ", _tableEntity.StoreLorlania, "FullName", nameORcode);
                }
                else if (selType == "otherName")
                {
                    //拼音
                    strWhere = string.Format("{0} And {1} Like '%{2}%' ", _tableEntity.StoreLorlania, "jp", nameORcode);
                }
                else
                {
                    //code
                    strWhere = string.Format("{0} And {1} Like '%{2}%' ", _tableEntity.StoreLorlania, "code", nameORcode);
                }
            }

            // strSql is still empty when it is formatted in, so it contributes only spacing
            // between CountSqlLorlania and the filter. AsCount ends the statement.
            strSql = string.Format("{0} {1} {2}{3}", _tableEntity.CountSqlLorlania, strSql, strWhere, _tableEntity.AsCount);
            // The first cell of the result, expected to be the count, is converted to Int32.
            return Convert.ToInt32(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql));

        }

        /// <summary>
        /// 得到 门店信息 回退
        /// </summary>
        /// <param name="pagesize">page size</param>
        /// <param name="page">page no</param>
        /// <param name="parid">className</param>
        /// <returns></returns>
        public override DataTable GetStoreBack(int pagesize, int page, string parid, string DBName)
        {
            parid = EscapeSqlLiteral(parid);
            // parid is placed directly between StoreBackLorlania and StoreASParentID, with no
            // quotes or spaces added, so those fragments must supply them. The row range uses the
            // same offset rule as GetStore: page 0 with pagesize 10 requests rows 1 through 10.
            string strSql = string.Format("{0}{1}{2}{3} {4}{5} {6}",
                _tableEntity.StoreBackLorlania, parid, _tableEntity.StoreASParentID, (page + 1), _tableEntity.To, (page + pagesize), _tableEntity.RowNumberEnd);
            DataTable data = new DataTable();
            data = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            return data;
        }

        /// <summary>
        /// 得到 门店 Count 回退
        /// </summary>
        /// <param name="parid">className</param>
        /// <returns></returns>
        public override Int32 GetStoreCountBack(string parid, string DBName)
        {
            string strSql = string.Empty;
            parid = EscapeSqlLiteral(parid);

            // parid sits directly after StoreASParentID and before AsCount with no separator. The
            // empty strSql again adds only spacing after CountSqlLorlania.
            strSql = string.Format("{0} {1} {2}{3}{4}", _tableEntity.CountSqlLorlania, strSql, _tableEntity.StoreASParentID, parid, _tableEntity.AsCount);
            return Convert.ToInt32(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql));

        }
        #endregion

        #region "多个门店"

        /// <summary>
        /// The parent and keyword logic matches GetStore and reuses the Store filter fragments.
        /// Only the select fragment, BranchSqlLorlania, differs, and any selType other than name
        /// searches code.
        /// </summary>
        public override DataTable GetBranch(string selType, string nameORcode, int pagesize, int page, string parid, string DBName)
        {
            string strWhere = "";
            parid = EscapeSqlLiteral(parid);
            nameORcode = EscapeSqlLiteral(nameORcode);

            //父类名称
            if (string.IsNullOrEmpty(parid))
            {
                strWhere = _tableEntity.StoreNullLorlania;
            }
            else
            {
                strWhere = string.Format("{0} And {1} Like '{2}%' ", _tableEntity.StoreLorlania, "parid", parid);
            }
            //查询条件
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType == "name")
                {
                    //name
                    strWhere = string.Format("{0} And {1} Like '%{2}%' ", _tableEntity.StoreLorlania, "FullName", nameORcode);
                }
                else
                {
                    //code
                    strWhere = string.Format("{0} And {1} Like '%{2}%' ", _tableEntity.StoreLorlania, "code", nameORcode);
                }
            }
            // The row range is built as in GetStore, from page + 1 to page + pagesize. page 0 with
            // pagesize 15 requests rows 1 through 15.
            string strSql = string.Format("{0} {1} {2} {3}{4} {5}{6} {7}", _tableEntity.BranchSqlLorlania, strWhere, _tableEntity.StoreSqlCondition, _tableEntity.RowNumber, (page + 1), _tableEntity.To, (page + pagesize), _tableEntity.RowNumberEnd);

            DataTable data = new DataTable();
            data = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            return data;
        }

        /// <summary>
        /// Mirrors GetStoreCount's parent filter and its three keyword targets. The count statement
        /// starts from CBranchLorlania instead of CountSqlLorlania.
        /// </summary>
        public override Int32 GetBranchCount(string selType, string nameORcode, string parid, string DBName)
        {
            string strSql = string.Empty;
            string strWhere = "";
            parid = EscapeSqlLiteral(parid);
            nameORcode = EscapeSqlLiteral(nameORcode);

            //父类名称
            if (string.IsNullOrEmpty(parid))
            {
                strWhere = _tableEntity.StoreNullLorlania;
            }
            else
            {
                strWhere = string.Format("{0} And {1} Like '{2}%' ", _tableEntity.StoreLorlania, "parid", parid);
            }

            //查询条件
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType == "name")
                {
                    //name
                    strWhere = string.Format("{0} And {1} Like '%{2}%' ", _tableEntity.StoreLorlania, "FullName", nameORcode);
                }
                else if (selType == "otherName")
                {
                    //拼音
                    strWhere = string.Format("{0} And {1} Like '%{2}%' ", _tableEntity.StoreLorlania, "jp", nameORcode);
                }
                else
                {
                    //code
                    strWhere = string.Format("{0} And {1} Like '%{2}%' ", _tableEntity.StoreLorlania, "code", nameORcode);
                }
            }

            // The empty strSql adds only spacing, and AsCount closes the statement as in the store
            // count.
            strSql = string.Format("{0} {1} {2}{3}", _tableEntity.CBranchLorlania, strSql, strWhere, _tableEntity.AsCount);
            return Convert.ToInt32(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql));

        }

        public override DataTable GetBranchBack(int pagesize, int page, string parid, string DBName)
        {
            parid = EscapeSqlLiteral(parid);
            // Laid out like GetStoreBack but starting from BranchBackLorlania. parid sits between
            // that fragment and StoreASParentID with no separator, followed by the same
            // offset-based row range.
            string strSql = string.Format("{0}{1}{2}{3} {4}{5} {6}",
                _tableEntity.BranchBackLorlania, parid, _tableEntity.StoreASParentID, (page + 1), _tableEntity.To, (page + pagesize), _tableEntity.RowNumberEnd);
            DataTable data = new DataTable();
            data = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            return data;
        }

        public override Int32 GetBranchCountBack(string parid, string DBName)
        {
            string strSql = string.Empty;
            parid = EscapeSqlLiteral(parid);

            // The same parent-ID layout as GetStoreCountBack, headed by CBranchLorlania.
            strSql = string.Format("{0} {1} {2}{3}{4}", _tableEntity.CBranchLorlania, strSql, _tableEntity.StoreASParentID, parid, _tableEntity.AsCount);
            return Convert.ToInt32(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql));

        }
        #endregion

        #region "人员"
        /// <summary>
        /// 員工
        /// </summary>
        /// <param name="aSel"></param>
        /// <param name="aCondition"></param>
        /// <param name="parid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetEmployeeList(string aSel, string aCondition, string parid, string DBName)
        {
            string strWhere = string.Empty;
            parid = EscapeSqlLiteral(parid);
            aCondition = EscapeSqlLiteral(aCondition);

            // A non-empty parid becomes a prefix LIKE after PersonnelParam, and otherwise only
            // PersonnelParamNull filters. The second test cannot change the outcome once
            // IsNullOrEmpty has passed.
            if (!string.IsNullOrEmpty(parid) && !parid.Equals(""))
            {
                strWhere = string.Format("{0} And parid Like '{1}%' ", _tableEntity.PersonnelParam, parid);
            }
            else
            {
                strWhere = _tableEntity.PersonnelParamNull;
            }

            //查询条件
            if (aSel == "code" && aCondition != "")
            {
                //code
                strWhere = string.Format("{0} And code Like '%{1}%'  {2}", _tableEntity.PersonnelParam, aCondition, _tableEntity.PersonnelParamAnd);
            }
            else if (aSel == "name" && aCondition != "")
            {
                //name
                strWhere = string.Format("{0} And FullName Like '%{1}%' {2}", _tableEntity.PersonnelParam, aCondition, _tableEntity.PersonnelParamAnd);
            }

            // strWhere is now either the parent filter or, when aSel is code or name and
            // aCondition is not empty, a contains-match on code or FullName after PersonnelParam
            // plus PersonnelParamAnd. That keyword form discards the parent prefix. The condition
            // is not trimmed here, so surrounding spaces stay inside the pattern.
            string strSql = string.Format("{0} {1}", _tableEntity.PersonnelSql, strWhere);
            DataTable data = new DataTable();
            data = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            return data;
        }

        /// <summary>
        /// 经手人
        /// </summary>
        /// <param name="aSel"></param>
        /// <param name="aCondition"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetOriginatorSList(string aSel, string aCondition, string DBName)
        {
            string strWhere = string.Empty;
            // There is no parent filter here, only the keyword.
            aCondition = EscapeSqlLiteral(aCondition);

            //查询条件
            if (aSel == "code")
            {
                //code
                strWhere = string.Format("{0} And code Like '%{1}%'  {2}", _tableEntity.OriginatorExists, aCondition, _tableEntity.OriginatorAND);
            }
            else if (aSel == "name")
            {
                //name
                strWhere = string.Format("{0} And fullname Like '%{1}%' {2}", _tableEntity.OriginatorExists, aCondition, _tableEntity.OriginatorAND);
            }

            // Only aSel code or name adds a filter, built from OriginatorExists and OriginatorAND
            // around a contains-match. Any other aSel, null included, runs OriginatorSql with
            // nothing after it. An empty aCondition with code or name still yields LIKE '%%',
            // which matches every non-null value in that column.
            string strSql = string.Format("{0} {1}", _tableEntity.OriginatorSql, strWhere);
            DataTable data = new DataTable();
            data = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            return data;
        }

        /// <summary>
        /// 系统用户表
        /// </summary>
        /// <param name="aSel"></param>
        /// <param name="aCondition"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetUserListMore(string aSel, string aCondition, string strWhere, string DBName)
        {
            string whStr = string.Empty;
            // Only aCondition goes through EscapeSqlLiteral. The strWhere parameter is used as
            // given.
            aCondition = EscapeSqlLiteral(aCondition);
            //查询条件
            if (aSel == "code")
            {
                //code
                whStr = string.Format("{0} And code Like '%{1}%'  {2}", _tableEntity.UserExists, aCondition, _tableEntity.UserAND);
            }
            else if (aSel == "name")
            {
                //name
                whStr = string.Format("{0} And FullName Like '%{1}%' {2}", _tableEntity.UserExists, aCondition, _tableEntity.UserAND);
            }

            // The keyword filter follows GetOriginatorSList but uses UserExists and UserAND,
            // matching code or FullName. Any other aSel leaves whStr empty, so UserSql stands
            // alone before the optional extra text.
            string strSql = string.Format("{0} {1}", _tableEntity.UserSql, whStr);
            if (!string.IsNullOrEmpty(strWhere))
            {
                // The caller's strWhere is appended verbatim after a space, so it must already be
                // SQL text that fits after UserAND, or directly after UserSql when no keyword was
                // set.
                strSql = string.Format("{0} {1}", strSql, strWhere ?? "");
            }
            DataTable data = new DataTable();
            data = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            return data;
        }
        #endregion
        #endregion
    }
}
