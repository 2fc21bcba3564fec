/*
 * Reads and changes per-page user rights for staff and branch screens, copies or clears rights
 * between logins, and pages through limit-group cost items. Every public method gets a database
 * helper by name through SQLDBManger.getDbHelper(DBName), hands it SQL text or procedure
 * parameters, and returns the first result table or an int status. Most string values that are
 * placed inside quoted SQL literals go through SqlEscape first. The two read methods share one
 * path: resolve a single page code, look up the user's role name, then pick one of three join
 * shapes. The two update methods both write back through the same procedure.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Data.SqlClient;
using System.Security.Cryptography;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class CustomerDataProvider : BaseWEBEditionName
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a T-SQL string literal; for
        /// example O'Neil becomes O''Neil. Null stays null, and concatenating null into the SQL
        /// text produces an empty literal ''.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region 职员权限

        /// <summary>
        /// 职员权限
        /// </summary>
        /// <param name="ParId"></param>
        /// <param name="UserId"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetRALMEVELStaffMemberRights(string ParId, string UserId, string DBName)
        {
            string sql = "";
            string ChildTB = "";
            string PrefixedColumns = "";
            string PrefixedMTB = "B";
            string where = "";
            string Priv = string.Empty;
            // Priv is a subquery that yields at most one page code. It is the given ParId if that
            // page exists with a nonzero FatherID, otherwise the first child page by px. The final
            // IN therefore limits the result to that one page, or to no rows when ParId matches
            // nothing. A null ParId falls to the default branch here.
            if (!string.IsNullOrEmpty(ParId))
            {
                Priv = "(SELECT top 1 PCode FROM ins_loginpage WHERE PCode='" + SqlEscape(ParId) + "' AND  FatherID!=0 ORDER BY px ASC)";
            }
            else
            {
                Priv = "(SELECT top 1 PCode FROM ins_loginpage WHERE FatherID!=0 ORDER BY px ASC)";
            }
            ChildTB = "ins_TB_AccountProPresalePrice";
            // The Rights column falls back to 'F' whenever F_GetRight returns NULL.
            PrefixedColumns = " B.PCode,B.PZT, ISNULL((dbo.F_GetRight(PZT,'User',B.PCode)),'F') AS Rights";
            PrefixedMTB = "B";
            where = " ";
            // User 00000 skips the role lookup and goes straight to the account-filtered join; its
            // SQL is the same as the ordinary-role branch below.
            if (UserId == "00000")
            {
                string[] StrArray = new string[16];
                // TOP is sized to the number of rows in ins_loginpage rather than to a fixed
                // number.
                StrArray[0] = "SELECT TOP (SELECT COUNT(PCode) AS VID FROM ins_loginpage ) ";
                StrArray[1] = PrefixedColumns;
                StrArray[2] = " FROM";
                // where is a single space, so here it only separates FROM from the table name; at
                // the end of the array it only adds trailing whitespace.
                StrArray[3] = where;
                StrArray[4] = "ins_loginpage AS B LEFT JOIN ";
                StrArray[5] = ChildTB;
                StrArray[6] = " ON ";
                StrArray[7] = PrefixedMTB;
                // Because PZT and AtypeId are tested in the ON clause rather than in WHERE, the
                // page row is kept even when this user has no matching rights row; the right-side
                // columns then come back NULL.
                StrArray[8] = ".PCode=ins_TB_AccountProPresalePrice.PCode AND ";
                StrArray[9] = ChildTB;
                StrArray[10] = ".PZT='User' AND ins_TB_AccountProPresalePrice.AtypeId='";
                StrArray[11] = SqlEscape(UserId);
                StrArray[12] = "' WHERE B.PCode IN ";
                StrArray[13] = Priv;
                StrArray[14] = " ";
                StrArray[15] = where;

                sql = string.Concat(StrArray);
            }
            else
            {

                // Fetches the user's role name from the first column. ISNULL turns a null name
                // into '', which the next check treats the same as an empty name.
                string sql1 = "select ISNULL(C.RoleName,'') FROM ins_RoleList C JOIN ins_TB_Account_Member_Role D ON C.ID=D.RoleId WHERE D.UserId='" + SqlEscape(UserId) + "'";
                string str=DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(sql1, 0);
                // With an empty role name, the join keeps PZT='User' but drops the AtypeId filter,
                // so rights rows of any account for the page can join.
                if (str == "")
                {
                    string[] StrArray = new string[12];
                    StrArray[0] = "SELECT TOP (SELECT COUNT(PCode) AS VID FROM ins_loginpage ) ";
                    StrArray[1] = PrefixedColumns;
                    StrArray[2] = " FROM";
                    StrArray[3] = where;
                    StrArray[4] = "ins_loginpage AS B LEFT JOIN ";
                    StrArray[5] = ChildTB;
                    StrArray[6] = " ON ";
                    StrArray[7] = PrefixedMTB;
                    StrArray[8] = ".PCode=ins_TB_AccountProPresalePrice.PCode AND ins_TB_AccountProPresalePrice.PZT='User' WHERE B.PCode IN ";
                    StrArray[9] = Priv;
                    StrArray[10] = " ";
                    StrArray[11] = where;
                    sql = string.Concat(StrArray);
                }
                else if (str == "系统管理员")
                {
                    // For this role-name literal, the join matches on PCode alone, so every rights
                    // row for the page joins regardless of PZT or account.
                    string[] StrArray = new string[12];
                    StrArray[0] = "SELECT TOP (SELECT COUNT(PCode) AS VID FROM ins_loginpage ) ";
                    StrArray[1] = PrefixedColumns;
                    StrArray[2] = " FROM";
                    StrArray[3] = where;
                    StrArray[4] = "ins_loginpage AS B LEFT JOIN ";
                    StrArray[5] = ChildTB;
                    StrArray[6] = " ON ";
                    StrArray[7] = PrefixedMTB;
                    StrArray[8] = ".PCode=ins_TB_AccountProPresalePrice.PCode WHERE B.PCode IN ";
                    StrArray[9] = Priv;
                    StrArray[10] = " ";
                    StrArray[11] = where;
                    sql = string.Concat(StrArray);
                }
                else
                {
                    // Any other role name gets the same account-filtered join as user 00000.
                    string[] StrArray = new string[16];
                    StrArray[0] = "SELECT TOP (SELECT COUNT(PCode) AS VID FROM ins_loginpage ) ";
                    StrArray[1] = PrefixedColumns;
                    StrArray[2] = " FROM";
                    StrArray[3] = where;
                    StrArray[4] = "ins_loginpage AS B LEFT JOIN ";
                    StrArray[5] = ChildTB;
                    StrArray[6] = " ON ";
                    StrArray[7] = PrefixedMTB;
                    StrArray[8] = ".PCode=ins_TB_AccountProPresalePrice.PCode and ";
                    StrArray[9] = ChildTB;
                    StrArray[10] = ".PZT='User' AND ins_TB_AccountProPresalePrice.AtypeId='";
                    StrArray[11] = SqlEscape(UserId);
                    StrArray[12] = "' WHERE B.PCode IN ";
                    StrArray[13] = Priv;
                    StrArray[14] = " ";
                    StrArray[15] = where;
                    sql = string.Concat(StrArray);
                }
            }
            // Only the first table of the returned DataSet is used.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        public override int UpdateRALMEVELStaffMemberRights(string EditionName, string AtypeId, string PZT, string UserId, string DBName)
        {
            string storeProcedureName = "YD_SP_UpdateUserPriv";
            IDataParameter[] parameters = new IDataParameter[]{ 
					new SqlParameter("@UserProc",storeProcedureName),
					new SqlParameter("@UserId",UserId),
					new SqlParameter("@AtypeId",AtypeId),
					new SqlParameter("@PZT",PZT),
					new SqlParameter("@UserName",EditionName)				
					};
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure("YD_SP_UpdateRights", parameters))
                return 1;
            else
                return 0;


        }


        #endregion


        #region 分公司权限

        /// <summary>
        /// 分公司权限
        /// </summary>
        /// <param name="sqlWhere"></param>
        /// <param name="order"></param>
        /// <param name="ParId"></param>
        /// <param name="UserId"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetRALMEVELBranchList(string sqlWhere, string order, string ParId,string UserId, string DBName)
        {
            string sql = "";

            string Priv = "";

            string ChildTB = "";

            string PrefixedColumns = "";

            string PrefixedMTB = "";

            string where = "";

            // Unlike the staff method, a null ParId takes this first branch, because
            // string.Equals(null, "") is false. SqlEscape then returns null, so the subquery looks
            // for PCode=''. Only an exact empty string selects the default page below.
            if (!string.Equals(ParId, ""))
            {
                Priv = "(SELECT top 1 PCode FROM ins_loginpage WHERE PCode='" + SqlEscape(ParId) + "' AND  FatherID!=0 ORDER BY px ASC)";
            }
            if (string.Equals(ParId, ""))
            {
                Priv = "(SELECT top 1 PCode FROM ins_loginpage WHERE FatherID!=0 ORDER BY px ASC)";//配置成最上级栏目
            }
            ChildTB = "ins_TB_AccountProPresalePrice";

            PrefixedColumns = " B.PCode,B.PZT, ISNULL((dbo.F_GetRight(PZT,'User',B.PCode)),'F') AS Rights";

            PrefixedMTB = "B";

            where = " ";

            // This branch selects no AtypeId column, while the other three prepend one, so the
            // shape of the returned table depends on the user id.
            if (UserId == "00000")
            {
                string[] StrArray = new string[16];
                StrArray[0] = "SELECT TOP (SELECT COUNT(PCode) AS VID FROM ins_loginpage) ";
                StrArray[1] = PrefixedColumns;
                StrArray[2] = " FROM";

                StrArray[3] = where;

                StrArray[4] = "ins_loginpage AS B LEFT JOIN ";

                StrArray[5] = ChildTB;

                StrArray[6] = " ON ";

                // The join condition is written as rights-table PCode = B.PCode, the same test as
                // in the other branches with its sides swapped.
                StrArray[7] = ChildTB;

                StrArray[8] = ".PCode=";

                StrArray[9] = PrefixedMTB;

                StrArray[10] = ".PCode AND ";

                StrArray[11] = ChildTB;

                StrArray[12] = ".PZT='User' AND ins_TB_AccountProPresalePrice.AtypeId='";

                StrArray[13] = SqlEscape(UserId);

                StrArray[14] = "' WHERE B.PCode IN ";

                // Here the statement ends at Priv, with no trailing where text.
                StrArray[15] = Priv;

                sql = string.Concat(StrArray);
                sql = string.Format(sql, new object[0]);

            }
            else
            {
                // Same role-name lookup as in the staff method. An empty result and this literal
                // pick the two special joins below.
                string sql1 = "select ISNULL(C.RoleName,'') FROM ins_RoleList C JOIN ins_TB_Account_Member_Role D ON C.ID=D.RoleId WHERE D.UserId='" + SqlEscape(UserId) + "'";
                string str = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(sql1, 0);
                if (str == "")
                {
                    string[] StrArray = new string[12];
                    StrArray[0] = "SELECT TOP (SELECT COUNT(PCode) AS VID FROM ins_loginpage) ";
                    // The rights table's AtypeId leads the column list; for pages with no joined
                    // row it comes back NULL.
                    StrArray[1] = ChildTB;
                    StrArray[2] = ".AtypeId,";

                    StrArray[3] = PrefixedColumns;

                    StrArray[4] = " FROM";

                    StrArray[5] = where;

                    StrArray[6] = "ins_loginpage AS B LEFT JOIN ";

                    StrArray[7] = ChildTB;

                    StrArray[8] = " ON ";

                    StrArray[9] = PrefixedMTB;

                    // With an empty role name, only PZT='User' restricts the join, so rows of
                    // every account for the page can appear.
                    StrArray[10] = ".PCode=ins_TB_AccountProPresalePrice.PCode AND ins_TB_AccountProPresalePrice.PZT='User' WHERE B.PCode IN ";

                    StrArray[11] = Priv;
                    sql = string.Concat(StrArray);
                    sql = string.Format(sql, new object[0]);
                }
                else if (str == "系统管理员")
                {
                    string[] StrArray = new string[12];
                    StrArray[0] = "SELECT TOP (SELECT COUNT(PCode) AS VID FROM ins_loginpage) ";
                    StrArray[1] = ChildTB;
                    StrArray[2] = ".AtypeId,";

                    StrArray[3] = PrefixedColumns;

                    StrArray[4] = " FROM";

                    StrArray[5] = where;

                    StrArray[6] = "ins_loginpage AS B LEFT JOIN ";

                    StrArray[7] = ChildTB;

                    StrArray[8] = " ON ";

                    StrArray[9] = PrefixedMTB;

                    // For this role-name literal, the join uses PCode alone, with no PZT or
                    // account filter.
                    StrArray[10] = ".PCode=ins_TB_AccountProPresalePrice.PCode WHERE B.PCode IN ";

                    StrArray[11] = Priv;
                    sql = string.Concat(StrArray);
                    sql = string.Format(sql, new object[0]);

                }
                else
                {


                    string[] StrArray = new string[16];
                    StrArray[0] = "SELECT TOP (SELECT COUNT(PCode) AS VID FROM ins_loginpage) ";
                    StrArray[1] = ChildTB;
                    StrArray[2] = ".AtypeId,";

                    StrArray[3] = PrefixedColumns;

                    StrArray[4] = " FROM";

                    StrArray[5] = where;

                    StrArray[6] = "ins_loginpage AS B LEFT JOIN ";

                    StrArray[7] = ChildTB;

                    StrArray[8] = " ON ";

                    StrArray[9] = PrefixedMTB;

                    // Other role names see only rights rows with PZT='User' and their own AtypeId.
                    StrArray[10] = ".PCode=ins_TB_AccountProPresalePrice.PCode AND ";

                    StrArray[11] = ChildTB;

                    StrArray[12] = ".PZT='User' AND ins_TB_AccountProPresalePrice.AtypeId='";

                    StrArray[13] = SqlEscape(UserId);

                    StrArray[14] = "' WHERE B.PCode IN ";
                    StrArray[15] = Priv;

                    sql = string.Concat(StrArray);
                    sql = string.Format(sql, new object[0]);
                }
            }
            // Returns the first table of the DataSet built by the chosen query.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        public override int UpdateRALMEVELBranchRights(string EditionName, string PCode, string PZT, string UserId, string DBName)
        {
            string storeProcedureName = "YD_SP_UpdateBranchRights";
            IDataParameter[] parameters = new IDataParameter[]{ 
					new SqlParameter("@UserProc",storeProcedureName),
					new SqlParameter("@UserId",UserId),
					new SqlParameter("@AtypeId",PCode),
					new SqlParameter("@PZT",PZT),
					new SqlParameter("@UserName",EditionName)				
					};
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure("YD_SP_UpdateRights", parameters))
                return 1;
            else
                return 0;

        }


        #endregion



        //复制单据权限
        public override DataTable GetRALMEVELCopyRightsList(string where, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The where text is appended right after PCode= with no quoting or escaping, so the
            // caller must pass a complete SQL value; for a text code that means including its
            // quotes, as in '1001'.
            strSql.Append("select PCode,ISNULL((dbo.F_GetRight(PZT,'User',PCode)),'F')  as Rights from ins_loginpage where PCode=" + where + "");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }


        /// <summary>
        /// Sends two PD_Rights 'Del' calls in one batch: the first passes only the login id, the
        /// second passes 0, FromID and an empty string. The int comes straight from ExcueNoQuery.
        /// </summary>
        public override int DeleteRALMEVELRights(string _LoginID, string FromID, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("EXEC dbo.PD_Rights 'Del', '" + SqlEscape(_LoginID) + "' ");
            strSql.Append(" EXEC dbo.PD_Rights 'Del', '" + SqlEscape(_LoginID) + "', 0,'" + SqlEscape(FromID) + "',''");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// In one batch, deletes categories 1, 6, 5, 11, 16 and 17 for _LoginID, then adds the same
        /// six from FromID. All deletes come before any add, so the freshly copied rows are not
        /// removed again within the batch.
        /// </summary>
        public override int CopyRALMEVELBasicRights(string _LoginID, string FromID, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("EXEC dbo.PD_Rights 'Del', '" + SqlEscape(_LoginID)
                + "', 1 EXEC dbo.PD_Rights 'Del', '" + SqlEscape(_LoginID)
                + "', 6 EXEC dbo.PD_Rights 'Del', '" + SqlEscape(_LoginID)
                + "', 5 EXEC dbo.PD_Rights 'Del', '" + SqlEscape(_LoginID)
                + "', 11 EXEC dbo.PD_Rights 'Del', '" + SqlEscape(_LoginID)
                + "', 16 EXEC dbo.PD_Rights 'Del', '" + SqlEscape(_LoginID)
                + "', 17 EXEC dbo.PD_Rights 'Add', '" + SqlEscape(_LoginID)
                + "', 1, '" + SqlEscape(FromID)
                + "' EXEC dbo.PD_Rights 'Add', '" + SqlEscape(_LoginID)
                + "', 6, '" + SqlEscape(FromID)
                + "' EXEC dbo.PD_Rights 'Add', '" + SqlEscape(_LoginID)
                + "', 5, '" + SqlEscape(FromID)
                + "' EXEC dbo.PD_Rights 'Add', '" + SqlEscape(_LoginID)
                + "', 11, '" + SqlEscape(FromID)
                + "' EXEC dbo.PD_Rights 'Add', '" + SqlEscape(_LoginID)
                + "', 16, '" + SqlEscape(FromID)
                + "' EXEC dbo.PD_Rights 'Add', '" + SqlEscape(_LoginID)
                + "', 17, '" + SqlEscape(FromID)
                + "' ");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// Deletes categories 32 and 17 for _LoginID, but adds back only 17 from FromID, so after
        /// this batch the login holds no category 32 rows from this call.
        /// </summary>
        public override int UpdateRALMEVELPriceRights(string _LoginID, string FromID, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("EXEC dbo.PD_Rights 'Del', '" + SqlEscape(_LoginID)
                + "', 32 EXEC dbo.PD_Rights 'Del', '" + SqlEscape(_LoginID)
                + "', 17 EXEC dbo.PD_Rights 'Add', '" + SqlEscape(_LoginID)
                + "', 17, '" + SqlEscape(FromID)
                + "' ");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// Returns one slice of a limit group's cost items and reports, through count, how many
        /// casting rows carry that LimitGroup.
        /// </summary>
        public override DataTable GetLimitGroupSet(int pagesize, int page, string LimitId, ref int count, string DBName)
        {
            // Both queries put LimitId inside quotes after escaping it.
            string sql = string.Format("select COUNT(ID) from YD_TB_RightstCastingsForCostManage where LimitGroup='{0}'", SqlEscape(LimitId));
            // The first cell is unboxed straight to int, which matches the int that COUNT returns.
            count = (int)(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName)).GetFirstCell(sql);
            // OFFSET receives page itself, so page counts rows to skip, not pages: page=20 and
            // pagesize=10 return rows 21 to 30 in Bid order. Sources is 1 when the parent plan's
            // Nid is 0 and 2 otherwise. The ORDER BY is required for OFFSET and FETCH.
            string sql2 = string.Format("select distinct c.Name,c.BID,(case when d.Nid=0 then 1 else 2 end)as Sources,b.DetailsEntry from YD_TB_RightstCastingsForCostManage  as a join YD_TB_SpendProject as b on a.Projectid=b.Bid join Plan_List as c on b.BaseBid=c.BID join Plan_List as d on d.BID=b.ParentId where LimitGroup='{0}'  ORDER BY Bid offset {1} ROW  fetch next {2} rows only", SqlEscape(LimitId), page, pagesize);
            return (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName)).Query(sql2).Tables[0];
        }

        /// <summary>
        /// Runs the caller's SQL text unchanged against the named database and returns its first
        /// result table.
        /// </summary>
        public override DataTable GetTreeTabel(string DBName, string sql)
        {
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return dt;  
            
        }

    }
}
