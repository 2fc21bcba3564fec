/*
 * Builds and runs SQL Server commands for one database, picked by name through SQLDBManger, for
 * the server edition's group settings, quick dishes, user rights and user status. Each method
 * assembles its statement text, routes every string argument through SqlLiteral before placing it
 * inside a quoted literal, and runs it in a single call. No state is kept between calls, so the
 * methods can be called in any order.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility.DBManager;
using System.Data.SqlClient;
using Support;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 美味Top 食客服务器版
    /// </summary>
    public partial class SyraNixV81 : BaseWEBEditionName
    {

        #region Set_11/29
        /// <summary>
        /// 属性菜品关联
        /// </summary>
        /// <param name="ptypeid"></param>
        /// <param name="CommodityBtypeid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool AddPtypeGroupSet(string ptypeid, string commodityBtypeid, string DBName)
        {
            // Each entry separated by ';' carries its value before the first comma.
            // RemoveEmptyEntries drops blank entries, so "3,x;;5,y" yields two entries.
            string[] aList = commodityBtypeid.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            // Both statements grow in step inside the loop: the UPDATE gains one [P_zucount]
            // assignment per entry, and the INSERT gains one value per entry after the leading
            // ptypeid.
            string sqldel = "UPDATE PType_Group_Set SET";
            string sqlINSRR = string.Format("INSERT INTO PType_Group_Set(p_Zu_ID,P_id,p_type_id,P_zucount,p_Zu_P_id,P_GroupId,p_Zu_LAstOperationDate)  VALUES('{0}',", SqlLiteral(ptypeid), System.DateTime.Now);
            for (int i = 0; i < aList.Length; i++)
            {
                string s = aList[i].Split(',')[0];
                // An entry with nothing before its comma is written as the bare number 0 rather
                // than as a quoted string.
                if (string.IsNullOrEmpty(s) == true)
                {
                    sqldel += string.Format(" [P_zucount] = {0}", 0);
                    sqlINSRR += i == 0 ? " 0" : " ,0";
                }
                else
                {
                    // The first item gets no leading comma, so the lists stay well formed. For
                    // "3,x;5,y" this gives SET [P_zucount] = '3' ,[P_zucount] = '5' and
                    // VALUES('p', '3' ,'5', 'p', GETDATE()).
                    if (i == 0)
                    {
                        sqldel += string.Format(" [P_zucount] = '{0}'", SqlLiteral(s));
                        sqlINSRR += string.Format(" '{0}'", SqlLiteral(s));
                    }
                    else
                    {
                        sqldel += string.Format(" ,[P_zucount] = '{0}'", SqlLiteral(s));
                        sqlINSRR += string.Format(" ,'{0}'", SqlLiteral(s));
                    }
                }
            }
            // The values close with ptypeid again and the server time. With four entries, the
            // seven listed columns are filled in order.
            sqlINSRR += string.Format(", '{0}', GETDATE())", SqlLiteral(ptypeid));
            string DELSQL = string.Format("{0} WHERE p_Zu_ID ='{1}'", sqldel, SqlLiteral(ptypeid));
            string INSQL = string.Format("{0}", sqlINSRR);
            // The UPDATE runs first and its row count is ignored. Only the INSERT decides the
            // result.
            int o = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(DELSQL);
            int o2 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(INSQL);
            return o2 > 0;
        }
        #endregion
        #region waiter_11/24

        /// <summary>
        /// 获取快捷菜品
        /// </summary>
        /// <returns></returns>
        public override DataTable GetFastCommodities(string DBName)
        {
            System.Text.StringBuilder strSql = new StringBuilder();
            // Only rows flagged isFast=1 are returned, as the first table of the query result.
            strSql.Append("SELECT t1.* FROM dbo.cey_bt_ptype as t1 where t1.isFast=1");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        public override bool DelPtypeGroupSet(string ptypeId, string typeid, string DBName)
        {
            // A row is removed only when both ids match. The method returns true if at least one
            // row went.
            string strsql = string.Format(@"DELETE from PType_Group_Set where p_Zu_P_id ='" + SqlLiteral(ptypeId) + "'and p_type_id='" + SqlLiteral(typeid) + "'");
            int o = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql);
            return o > 0;
        }

        #endregion

        #region Right_11/25

        public override int DelCollection(string nub, string DBName)
        {
            System.Text.StringBuilder strSql = new StringBuilder();
            // The argument is treated as a table name. OBJECT_ID resolves it, and an unknown name
            // raises a severity 16 error instead of running a delete.
            strSql.Append("DECLARE @name nvarchar(776), @sql nvarchar(max); ");
            strSql.Append("SET @name = N'" + SqlLiteral(nub) + "'; ");
            strSql.Append("IF OBJECT_ID(@name) IS NULL RAISERROR(N'Invalid object name.', 16, 1) ");
            strSql.Append("ELSE BEGIN ");
            // QUOTENAME wraps the resolved schema and table names, so the dynamic DELETE acts on
            // exactly the object found. All of its rows are removed.
            strSql.Append("SET @sql = N'Delete from ' + QUOTENAME(OBJECT_SCHEMA_NAME(OBJECT_ID(@name))) + N'.' + QUOTENAME(OBJECT_NAME(OBJECT_ID(@name))); ");
            strSql.Append("EXEC (@sql); END");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        public override int DeleteUserRights(string LoginID, int Num, string DBName)
        {
            System.Text.StringBuilder strSql = new StringBuilder();
            // The statements are appended back to back as one batch, which SQL Server accepts
            // without separators. Only this first delete also filters on Num through ActionID.
            strSql.Append("Delete from UserActions where LoginID= '" + SqlLiteral(LoginID) + "' and ActionID=" + Num + "  ");
            strSql.Append("Delete  from UserFunctions where LoginID='" + SqlLiteral(LoginID) + "'");
            strSql.Append("Delete from roleFuc where RoleId='" + SqlLiteral(LoginID) + "'");
            strSql.Append("Delete from roleFuc where FId='" + SqlLiteral(LoginID) + "'");
            strSql.Append("Delete from cey_sys_function where Fguid='" + SqlLiteral(LoginID) + "'");
            // These lines place the escaped id between text fragments taken from StringTable, each
            // adding a further statement to the same batch.
            strSql.Append(StringTable.GetString2(63370) + SqlLiteral(LoginID) + StringTable.GetString2(16180));
            strSql.Append(StringTable.GetString2(63578) + SqlLiteral(LoginID) + "'");
            strSql.Append(StringTable.GetString2(63677) + SqlLiteral(LoginID) + StringTable.GetString2(16180));
            strSql.Append(StringTable.GetString2(63907) + SqlLiteral(LoginID) + "'");
            strSql.Append(StringTable.GetString2(64012) + SqlLiteral(LoginID) + "'");
            strSql.Append(StringTable.GetString2(64101) + SqlLiteral(LoginID) + "'");
            strSql.Append(StringTable.GetString2(64190) + SqlLiteral(LoginID) + "'");
            strSql.Append(StringTable.GetString2(64279) + SqlLiteral(LoginID) + "'");
            strSql.Append(StringTable.GetString2(64368) + SqlLiteral(LoginID) + "'");
            strSql.Append(StringTable.GetString2(64457) + SqlLiteral(LoginID) + "'");
            strSql.Append(StringTable.GetString2(64546) + SqlLiteral(LoginID) + "'");
            strSql.Append(StringTable.GetString2(64663) + SqlLiteral(LoginID) + "'");
            strSql.Append("Delete from cey_u_limit where LimitActionCode='" + SqlLiteral(LoginID) + "'and limitcode='" + SqlLiteral(LoginID) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        #endregion

        #region Set_11_29

        public override int RepeatLoginID(string LoginID, string DBName)
        {
            System.Text.StringBuilder strSql = new StringBuilder();
            // Returns the number of matching users, so any value above zero means the id already
            // exists.
            strSql.Append("SELECT UserID from users where UserID = '" + SqlLiteral(LoginID) + StringTable.GetString2(64977));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0].Rows.Count;
        }

        public override int OnlineVerificationAndRevOrStop(string loginsetOrIsStop, string LoginID, string OperationType, string DBName)
        {
            System.Text.StringBuilder strSql = new StringBuilder();
            // OperationType "1" sets loginSet to the opposite of the flag: "True" writes '0',
            // anything else writes '1'.
            if (!string.IsNullOrEmpty(OperationType) && OperationType.Equals("1"))
            {
                if (loginsetOrIsStop == "True")
                {
                    strSql.Append("UPDATE UserConfig SET loginSet='0' where UserId='" + SqlLiteral(LoginID) + "'");
                }
                else
                {
                    strSql.Append("UPDATE UserConfig SET loginSet='1' where UserId='" + SqlLiteral(LoginID) + "'");
                }
            }
            // OperationType "2" sets istop to match the flag. The comparison with "True" is
            // case-sensitive, so "true" takes the else branch.
            if (!string.IsNullOrEmpty(OperationType) && OperationType.Equals("2"))
            {
                if (loginsetOrIsStop == "True")
                {
                    strSql.Append("UPDATE UserConfig SET istop='1' where UserId='" + SqlLiteral(LoginID) + "'");
                }
                else
                {
                    strSql.Append("UPDATE UserConfig SET istop='0' where UserId='" + SqlLiteral(LoginID) + "'");
                }
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, for example
        /// a'b becomes a''b. Null is returned unchanged.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
