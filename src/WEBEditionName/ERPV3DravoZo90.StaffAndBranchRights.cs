/*
 * Builds SQL text for staff, branch, copy and limit-group rights, runs it through the helper that
 * SQLDBManger.getDbHelper returns for the given DBName, and hands back the first result table, a
 * 0/1 flag or the helper's count. No state is shared between calls: each method builds its SQL
 * from its arguments and the BaseConData fragments. The two list readers choose their query shape
 * in two steps. First they compare UserId with BaseConData.TestWhere; otherwise they ask the
 * database, through sqltoname, for a string and branch on "0", "1" or anything else.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Security.Cryptography;

using System.Net.Sockets;
using DBUtility.DBManager;
using System.Data.SQLite;









using Model;
using DBUtility.WEBEditionName;
using System.Web;
using System.Data.OleDb;


using System.Timers;

using System.Net.Mail;



namespace DBUtility.WEBEditionName
{
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {

        /// <summary>
        /// Returns a union of two differently shaped sources, projected as UserID, UserRealName and
        /// UserName and wrapped in derived table a, and takes only the first table of the returned
        /// DataSet.
        /// </summary>
        public override DataTable GetRALMEVELStaffMemberRights(string ParId, string UserId, string DBName)
        {
            string sqlstr = "";

            string sqlstr1 = "";
            string sqlstr2 = "";
            string tablename = BaseConData.t_Users;
            string temptablename = "";

            string strwhere3 = string.Empty;
            // IsNullOrEmpty sends both null and "" to the TestWhere fragment. A non-empty ParId is
            // escaped and closed with a trailing quote after the t_TempColumns prefix.
            if (!string.IsNullOrEmpty(ParId))
            {
                strwhere3 = BaseConData.t_TempColumns + EscapeSqlValue(ParId) + "'";
            }
            else
            {
                strwhere3 = BaseConData.TestWhere;
            }
            sqlstr1 = "select UserID,UserRealName, UserName ";
            // The aliases line these columns up with sqlstr1 so the union lines up by position.
            // UserName is always the empty literal for rows from the temporary table.
            sqlstr2 = "select note as UserID, login as UserRealName,  '' as UserName ";
            tablename = BaseConData.t_Users;
            temptablename = BaseConData.tmp_TableName;

            // The match here is on exact string equality with the BaseConData.TestWhere constant.
            // Only this branch and the final else put the escaped UserId into the query.
            if (UserId == BaseConData.TestWhere)
            {
                sqlstr = "Select * From (" +
                     sqlstr2 +
                     "FROM " + temptablename +
                     " union " + sqlstr1 +
                     " From " + tablename +
                     BaseConData.TestWhere + sqlstr1 +
                     BaseConData.TestWhere + EscapeSqlValue(UserId) +
                     BaseConData.TestWhere + strwhere3 +
                     ") a    " + temptablename;

            }
            else
            {
                string sqlW = "UserName" + EscapeSqlValue(UserId) + BaseConData.t_Users;

                // sqltoname is called with index 0 and its result is compared as a string. A null
                // result equals neither "0" nor "1" and so falls to the else branch.
                string cnt = SQLDBManger.getDbHelper(DBName).sqltoname(sqlW, 0);
                // The "0" and "1" branches produce identical text: both filter only by strwhere3
                // and leave UserId out.
                if (cnt == "0")
                {
                    sqlstr = "Select * From (" +
                        sqlstr2 +
                        "FROM " + temptablename +
                        " union " + sqlstr1 +
                        " From " + tablename +
                        BaseConData.TestWhere + strwhere3 +
                        ") a    " + temptablename;

                }
                else if (cnt == "1")
                {
                    sqlstr = "Select * From (" +
                        sqlstr2 +
                        "FROM " + temptablename +
                        " union " + sqlstr1 +
                        " From " + tablename +
                        BaseConData.TestWhere + strwhere3 +
                        ") a    " + temptablename;

                }
                else
                {
                    sqlstr = "Select * From (" +
                        sqlstr2 +
                        "FROM " + temptablename +
                        " union " + sqlstr1 +
                        " From " + tablename +
                        BaseConData.TestWhere + sqlstr1 +
                        BaseConData.TestWhere + EscapeSqlValue(UserId) +
                        BaseConData.TestWhere + strwhere3 +
                        ") a    " + temptablename;

                }

            }

            return SQLDBManger.getDbHelper(DBName).Query(sqlstr).Tables[0];
        }

        public override int UpdateRALMEVELStaffMemberRights(string EditionName, string AtypeId, string PZT, string UserId, string DBName)
        {

            string sqlstr = "Update pz_atype set pztypeid=@pztypeid,usids=@usids where id=@id and EditionName=@EditionName";
            IDataParameter[] parameters = new IDataParameter[] {
                     new SqlParameter("@usids", sqlstr),
                     new SqlParameter("@id", UserId),
                     new SqlParameter("@pztypeid", AtypeId),
                     new SqlParameter("@flws", PZT),
                    new SqlParameter("@EditionName", EditionName)};
            // Returns 1 only when IsRunProcedure reports success for proc_UpdateStaffMemberRights.
            // UserId is bound to @id, AtypeId to @pztypeid, PZT to @flws and EditionName to
            // @EditionName.
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure("proc_UpdateStaffMemberRights", parameters))
                return 1;
            else
                return 0;


        }

        public override DataTable GetRALMEVELBranchList(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {

            string sqlstr = "";
            string strwhere3 = "";

            // These are two separate tests, not if/else. A null ParId is not equal to "", so it
            // takes the first branch and is escaped into the "p1" fragment. This differs from
            // GetRALMEVELStaffMemberRights, where null gets the TestWhere fragment.
            if (ParId != "")
            {
                strwhere3 = "p1" + EscapeSqlValue(ParId) + "'";
            }
            if (ParId == "")
            {
                strwhere3 = BaseConData.TestWhere;
            }

            string stable = BaseConData.t_Branchs;
            string sfield = BaseConData.t_BranchsColumns;
            string tablename = BaseConData.t_Branchs;
            string temptablename = BaseConData.tmp_TableName;


            // Mirrors the staff query's branching: the TestWhere match and the final else add the
            // escaped UserId; the "0" and "1" cases do not.
            if (UserId == BaseConData.TestWhere)
            {
                sqlstr = string.Format("Select * From(" +
                    sfield +
                    "FROM " + temptablename +
                    " union " + stable +
                    " From " + stable +
                    "Select CODE,TBMC from " + tablename +
                    ") a ORDER BY CODE" + stable +
                    BaseConData.TestWhere + EscapeSqlValue(UserId) +
                    BaseConData.TestWhere + strwhere3);
            }
            else
            {
                // The lookup text starts with "StationID" rather than the "UserName" used by the
                // staff list. Its sqltoname result at index 0 picks the query shape below.
                string sqLw = "StationID" + EscapeSqlValue(UserId) + BaseConData.t_Users;
                string cnt = SQLDBManger.getDbHelper(DBName).sqltoname(sqLw, 0);
                // As with the staff list, the "0" and "1" branches build the same SQL, and only
                // the fallback adds the UserId filter.
                if (cnt == "0")
                {
                    sqlstr = string.Format("Select * From(" +
                        stable +
                        "Select CODE,TBMC from " + sfield +
                        "FROM " + temptablename +
                        " union " + stable +
                        " From " + tablename +
                        ") a ORDER BY CODE" + strwhere3);
                }
                else if (cnt == "1")
                {
                    sqlstr = string.Format("Select * From(" +
                        stable +
                        "Select CODE,TBMC from " + sfield +
                        "FROM " + temptablename +
                        " union " + stable +
                        " From " + tablename +
                        ") a ORDER BY CODE" + strwhere3);
                }
                else
                {
                    sqlstr = string.Format("Select * From(" +
                        stable +
                        "Select CODE,TBMC from " + sfield +
                        "FROM " + temptablename +
                        " union " + stable +
                        " From " + tablename +
                        ") a ORDER BY CODE" + stable +
                        BaseConData.TestWhere + EscapeSqlValue(UserId) +
                        BaseConData.TestWhere + strwhere3);
                }
            }
            return SQLDBManger.getDbHelper(DBName).Query(sqlstr).Tables[0];
        }

        /// 
        /// 修改机构权限
        /// 
        public override int UpdateRALMEVELBranchRights(string EditionName, string PCode, string PZT, string UserId, string DBName)
        {
            // All three values are bound as SqlParameters. PZT goes into pubvar of the dw_org row
            // matching both PCode and EditionName.
            string sqlstr = "Update dw_org set  pubvar=@pubvar  where code=@code and EditionName=@EditionName ";

            // Returns 1 for any positive result from ExecuteSql and 0 otherwise, so callers cannot
            // tell how many rows changed.
            if (SQLDBManger.getDbHelper(DBName).ExecuteSql(sqlstr, new SqlParameter("@pubvar", PZT), new SqlParameter("@code", PCode), new SqlParameter("@EditionName", EditionName)) > 0)
                return 1;
            else
                return 0;
        }

        public override DataTable GetRALMEVELCopyRightsList(string where, string DBName)
        {
            StringBuilder sqlstr = new StringBuilder();
            // The caller's where text is appended verbatim after "USERNAME IS NOT NULL", so it
            // must begin with a connective such as AND. Distinct removes duplicate
            // LoginId/USERNAME pairs before the result is sorted by LoginId.
            sqlstr.Append("select distinct LoginId as loginID,USERNAME as Name from" + BaseConData.t_Users + " WHERE USERNAME IS NOT NULL " + where + " order by LoginId");
            return SQLDBManger.getDbHelper(DBName).Query(sqlstr.ToString()).Tables[0];
        }

        public override int DeleteRALMEVELRights(string _LoginID, string FromID, string DBName)
        {
            // Both ids are escaped once, up front, and the parameters are reassigned, so every
            // later concatenation uses the escaped text.
            _LoginID = EscapeSqlValue(_LoginID);
            FromID = EscapeSqlValue(FromID);
            StringBuilder sqlstr = new StringBuilder();
            // Both DELETE statements are appended with no separator and sent as one batch. The
            // first uses LIKE without added wildcards, so it matches usids against the login id as
            // a whole pattern. The second requires usids to equal login id, TestWhere and FromID
            // joined together.
            sqlstr.Append("DELETE FROM " + BaseConData.t_pz_atype + " where usids like '" + _LoginID + "'");
            sqlstr.Append("DELETE FROM " + BaseConData.t_pz_atype + " where USIDS='" + _LoginID + BaseConData.TestWhere + FromID + "'");
            // Whatever ExcueNoQuery returns for the batch is passed back unchanged.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr.ToString());
        }

        public override int CopyRALMEVELBasicRights(string _LoginID, string FromID, string DBName)
        {
            _LoginID = EscapeSqlValue(_LoginID);
            FromID = EscapeSqlValue(FromID);
            StringBuilder sqlstr = new StringBuilder();
            //更新基本权限表
            sqlstr.Append("UPDATE [dw_org] SET var1='" + _LoginID + "' WHERE var1 LIKE '" + FromID +
                "' UPDATE [dw_org] SET var2='" + _LoginID + "' WHERE var2 LIKE '" + FromID +
                "' UPDATE [dw_org] SET var3='" + _LoginID + "' WHERE var3 LIKE '" + FromID +
                "' UPDATE [dw_org] SET var4='" + _LoginID + "' WHERE var4 LIKE '" + FromID +
                "' UPDATE [dw_org] SET usids2='" + _LoginID + "' WHERE usids2 LIKE '" + FromID +
                "' UPDATE [dw_org] SET usids3='" + _LoginID + "' WHERE usids3 LIKE '" + FromID +
                "' UPDATE [dw_org] SET usids4='" + _LoginID + "' WHERE usids4 LIKE '" + FromID +
                "' UPDATE [dw_org] SET usids5='" + _LoginID + "' WHERE usids5 LIKE '" + FromID +
                "' UPDATE [dw_org] SET usids6='" + _LoginID + "' WHERE usids6 LIKE '" + FromID + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr.ToString());
        }

        public override int UpdateRALMEVELPriceRights(string _LoginID, string FromID, string DBName)
        {
            _LoginID = EscapeSqlValue(_LoginID);
            FromID = EscapeSqlValue(FromID);
            StringBuilder sqlstr = new StringBuilder();
            //更新权限价格表
            sqlstr.Append("update dw_org set pubvar2='" + _LoginID + "'" +
                ", jgjf_usercode='" + _LoginID + "'" +
                " where pubvar2 like '" + FromID + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr.ToString());
        }

        public override DataTable GetLimitGroupSet(int pagesize, int page, string LimitId, ref int count, string DBName)
        {
            string sqlCount = string.Format(@"select count(*) from " + BaseConData.t_dw_Limit + @"", LimitId);
            // The total row count is read first and returned through the ref parameter, separately
            // from the page query.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCount);
            // page works as a row offset, not a page index. With page=0 and pagesize=20 the rows
            // numbered 1..20 are returned, and with page=20 rows 21..40. Numbering follows the
            // table's Id order.
            string sqlstr = string.Format(@"select a.* from (select row_number()over(order by" + BaseConData.t_dw_Limit + @".Id) as rownum,* FROM  " + BaseConData.t_dw_Limit + @"  ) as a where  rownum between {1} AND {2} ", LimitId, (page + 1), (page + pagesize));
            return SQLDBManger.getDbHelper(DBName).Query(sqlstr).Tables[0];
        }

        public override DataTable GetTreeTabel(string DBName,string sql)
        {
            // Runs the caller-supplied SQL unchanged against the chosen database and returns its
            // first table.
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

    }
}
