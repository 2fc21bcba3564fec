/*
 * Reads and changes dealer accounts for the ERPV3DravoZo90 edition, mainly rows of
 * T_ERPV3DravoZo90User. Each override builds one SQL string and runs it on the helper that
 * SQLDBManger.getDbHelper returns for the given DBName. Queries return the first table of the
 * result. Changes return the value of ExcueNoQuery. Most text inputs pass through EscapeSql before
 * they are joined into the SQL, and fixed SQL pieces come from StringTable.GetString2. The methods
 * share no instance state, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Aspose.Cells;
using Support;
namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// ERPV3-DravoZo90版本
    /// </summary>
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {
        /// <summary>
        /// 判断是否停用
        /// </summary>
        /// <param name="EditionName"></param>
        /// <returns></returns>
        public override bool IsOrStopBranch(string EditionName)
        {
            // Stays false unless the name matches one of the cases below; a null name also falls
            // to default.
            bool bln = false;
            switch (EditionName)
            {
                // The stacked case labels share one body, so every listed view name returns true.
                // For example, "Get_BillViewTxt" gives true and "Get_Other" gives false.
                case "Get_AddBillView"://新增单据
                case "Get_AddBillDetailView"://新增单据列表
                case "Get_BillViewTxt"://单据查询
                case "Get_AddProposaleView"://新增立案管理
                case "Get_NewsmentView"://发表新闻
                case "Get_ProBasicDataView"://项目基础资料
                case "Get_ProReviewedEditView"://项目销售价审核
                case "Get_ProdmemRejectView"://样品拒收管理
                case "Get_ProControlView"://项目费用控制
                case "Get_ProProjectsView"://项目管理
                case "Get_ProjectsNewView"://样品查询
                case "Get_BillBySalIDView"://立案提货详细
                case "Get_BillBySalID_7View": //待交货查询
                case "Get_BillByUnitsIDView": //中断合约回访
                    {
                        bln = true; 
                        break;
                    }
                default: break;
            }
            return bln;
        }
        /// <summary>
        /// 根据登录人查询 标识变量
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override string IsDealerUserPower(string DBName)
        {
            // CURRENT_USER is the SQL Server user of the connection, so the row found depends on
            // who is connected, not on any argument; only rows with select_valid='1' count.
            string sqlstr = "select user_power from T_ERPV3DravoZo90User where select_login_name=CURRENT_USER AND select_valid='1'";
            return SQLDBManger.getDbHelper(DBName).sqltoname(sqlstr, 0);
        }
        /// <summary>
        /// 根据登录人查询所有版本信息
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetDealerEditionTableList(string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // The subquery takes the login names that have a valid row with customerID=-1. The
            // outer filter then returns the other valid rows of those names that have a real
            // customerID, only for EditionID 26, sorted by EditionID.
            sb = sb.Append(@"SELECT T_ERPV3DravoZo90User.EditionID, 
                        T_ERPEditionName.EditionName,T_ERPV3DravoZo90User.select_login_stop, 
                        T_ERPV3DravoZo90User.select_login,T_ERPV3DravoZo90User.update_login_date, 
                        T_ERPV3DravoZo90User.select_login_name 
                        FROM T_ERPV3DravoZo90User INNER JOIN T_ERPEditionName ON 
                        T_ERPV3DravoZo90User.EditionID = T_ERPEditionName.EditionID
                        WHERE T_ERPV3DravoZo90User.select_login_name in(SELECT select_login_name from T_ERPV3DravoZo90User where select_valid=1 and customerID=-1)
                        and T_ERPV3DravoZo90User.customerID<>-1 and T_ERPV3DravoZo90User.select_valid=1
                        and T_ERPV3DravoZo90User.EditionID=26
                        order by T_ERPV3DravoZo90User.EditionID");
            // Relies on Query returning a DataSet with at least one table.
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        /// <summary>
        /// 设置【账户登录】和【账户状态状态】
        /// </summary>
        /// <param name="loginid"></param>
        /// <param name="loginset"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DealerLoginSet(string loginid,string loginset,string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // "1" allows login (select_login=1) and "0" locks it. Any other value adds nothing, so
            // ExcueNoQuery is given an empty string.
            if ((loginset == "1"))
            {//允许登录
                sb = sb.Append("update T_ERPV3DravoZo90User set select_login=1 where select_login_name='" + EscapeSql(loginid) + "' ");
            }
            else if ((loginset == "0"))
            {//锁定，禁止登录
                sb = sb.Append("update T_ERPV3DravoZo90User set select_login=0 where select_login_name='" + EscapeSql(loginid) + "' ");
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        /// <summary>
        /// Same pattern as DealerLoginSet but for select_login_stop: "1" enables the account, "0"
        /// disables it, and any other value builds no statement.
        /// </summary>
        public override int DealerIsStop(string loginid, string isstop, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            if ((isstop == "1"))
            {//启用
                sb = sb.Append("update T_ERPV3DravoZo90User set select_login_stop=1 where select_login_name='" + EscapeSql(loginid) + "' ");
            }
            else if ((isstop == "0"))
            {//停用
                sb = sb.Append("update T_ERPV3DravoZo90User set select_login_stop=0 where select_login_name='" + EscapeSql(loginid) + "' ");
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        /// <summary>
        /// 删除当前账户公司的版本
        /// </summary>
        /// <param name="DBName">数据库名称</param>
        /// <param name="num">删除的版本编号</param>
        /// <param name="loginid">删除账户，多账户用<，>分割</param>
        /// <returns></returns>
        public override int DelDealerEditions(string num, string loginid, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // num is a comma list of EditionIDs; each part is trimmed, escaped and quoted into the
            // IN list. For example, "26, 30" becomes in ('26','30'). Rows are soft-deleted by
            // setting select_valid to 0.
            sb=sb.Append(@"UPDATE [T_ERPV3DravoZo90User]
   SET [select_valid] = 0
   WHERE [select_login_name] ='" + EscapeSql(loginid)+@"' AND [EditionID] in ('"+string.Join("','", num.Split(',').Select(s => EscapeSql(s.Trim())))+"')");
            // A second fixed statement is added after the UPDATE, ending with loginid and a
            // closing parenthesis, so both run in one ExcueNoQuery call.
            sb = sb.Append(StringTable.GetString2(313652) + loginid + ")");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        /// <summary>
        /// 根据客户ID获取账户
        /// </summary>
        /// <param name="customerid">客户ID</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetCustomerById(string customerid, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Collects one "select name, state union" row per account; these rows later form the
            // derived table a.
            string strprintstr = string.Empty;//根据账户组合sql语句
            string[] strcus = new string[customerid.Length];
            if (!string.IsNullOrEmpty(customerid))
            {
                // Expected format is entries split by ';', each written as "name,state". For
                // example, "A,0;B,1" produces rows ('A',0) and ('B',1). Every entry must contain a
                // comma, or str[1] throws.
                strcus = customerid.Split(new char[] { ';' });
            }
            else
            {
                strprintstr = "''";
            }
            for (int i = 0; i < strcus.Length; i++)
            {
                string[] str = strcus[i].Split(new char[] { ',' });
                // Only a second field of "0" gives state 0; any other value gives state 1.
                if (str[1] == "0")
                {
                    strprintstr += "select '" + EscapeSql(str[0]) + "' as 'name' ,0 as 'state' union ";
                }
                else
                {
                    // When the name is exactly "_", its last character is removed, so an empty
                    // name is selected with state 1.
                    if (str[0] == "_")
                        strprintstr += "select '" + EscapeSql(str[0].Remove(str[0].Length - 1, 1)) + "' as 'name' ,1 as 'state' union ";
                    else
                        strprintstr += "select '" + EscapeSql(str[0]) + "' as 'name' ,1 as 'state' union ";
                }
            }
            // Trims the last two characters of the collected text before the fixed StringTable
            // piece is appended to close the derived table a.
            strprintstr = strprintstr.Remove(strprintstr.Length - 2, 2);
            sb = sb.Append("select a.name,a.state FROM (" + strprintstr + StringTable.GetString2(12748));
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        /// <summary>
        /// 添加账户
        /// </summary>
        /// <param name="dt">数据集</param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int InsertDealerUsers(DataTable dt, string DBName)
        {
            // Each row adds two INSERT statements to a single batch; a table with no rows leaves
            // the batch empty.
            StringBuilder sb = new StringBuilder();

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Values come from row columns whose names are StringTable entries. The time
                    // stamp is the application's local clock, formatted as yyyy-MM-dd HH:mm:ss
                    // text inside the SQL.
                    sb = sb.Append(" insert into T_ERPV3DravoZo90User(select_login_name,select_login_stop,customerid,select_login,update_login_date,user_power,EditionID,ClientID_Invoice) select '"
                        + EscapeSql(dt.Rows[i][StringTable.GetString2(249565)].ToString()) + StringTable.GetString2(315136)
                        + EscapeSql(dt.Rows[i][StringTable.GetString2(315147)].ToString()) + StringTable.GetString2(315166)
                        + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + StringTable.GetString2(315231)
                        + EscapeSql(dt.Rows[i][StringTable.GetString2(229287)].ToString()) + StringTable.GetString2(13943)
                        + EscapeSql(dt.Rows[i][StringTable.GetString2(614872)].ToString()) + StringTable.GetString2(315240));
                    //设置账户库应用
                    sb = sb.Append(" insert into T_ERPV3DravoZo90UserDBName(select_login_name,ERPDBName) select '"
                        + EscapeSql(dt.Rows[i][StringTable.GetString2(249565)].ToString()) + StringTable.GetString2(315382)
                        + EscapeSql(dt.Rows[i][StringTable.GetString2(249565)].ToString()) + StringTable.GetString2(315606));
                }
            }
            // All inserts for all rows are sent together in one call.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        /// <summary>
        /// 修改原账户为新账户
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int SetNextDealerUsers(string id, string name, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Sets select_login_name and user_name to the new values, then adds further
            // StringTable pieces that repeat id and name in the remaining clause.
            sb = sb.Append("UPDATE [T_ERPV3DravoZo90User] SET [select_login_name] = '" + EscapeSql(id) + "', [user_name] ='" + EscapeSql(name)
                + StringTable.GetString2(315883) + EscapeSql(id) + StringTable.GetString2(315914) + EscapeSql(name) + StringTable.GetString2(315949));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        /// <summary>
        /// 设置客户编码
        /// </summary>
        /// <param name="btypeid"></param>
        /// <param name="fullname"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int SetDealerProducer(string btypeid, string fullname, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Writes btypeid into CustomerName and fullname into Address of the customer table;
            // the rest of the statement, including any filter, comes from the StringTable piece.
            sb = sb.Append("UPDATE [customer] SET [CustomerName] = '" + EscapeSql(btypeid) + "', [Address]='" + EscapeSql(fullname) + StringTable.GetString2(316089));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        /// <summary>
        /// 账户管理--修改账户权限
        /// </summary>
        /// <param name="LoginName"></param>
        /// <param name="empid"></param>
        /// <param name="empname"></param>
        /// <param name="salid"></param>
        /// <param name="comment"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateDealerUserRights(string LoginName, string empid,string empname, string salid,string salname,string clientid, string clientname, string password, string comment, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Format slots: {0} clientname goes to user_email_address, {1} clientid to
            // ClientID_Invoice, {3} empid to user_Phone and {5} salid to SalID_Invoice. {6} is the
            // password, {7} the comment and {8} the login name that picks the row. {1} and {5} are
            // written without quotes.
            sb = sb.Append(string.Format(@"UPDATE T_ERPV3DravoZo90User SET 
                    [ClientID_Invoice] ={1},user_email_address='{0}',[user_Phone]='{3}',[SalID_Invoice]={5},user_password='{6}',user_comments='{7}'
                    WHERE [select_login_name] ='{8}'", EscapeSql(clientname), clientid, empname, EscapeSql(empid), salname, salid, EscapeSql(password), EscapeSql(comment), EscapeSql(LoginName)));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        /// <summary>
        /// 账户管理--权限树
        /// </summary>
        /// <param name="SetUserTypeID"></param>
        /// <param name="parid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetRightsTableLists(string SetUserTypeID, string parid, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            StringBuilder sb1 = new StringBuilder();
            StringBuilder sb2 = new StringBuilder();
            // The list of account rights columns that sits between the row source and the closing
            // piece of the final query.
            sb2 = sb2.Append(@"[JobNoAccount],[UnitCateAccount],[DepAccount],[EmpAccount],[UnitsAccount],[ClientAccount],[ClientInvoiceAccount],[MSalesAccount],[SpecialsModel],[SpecialsAccount],[BillSalAccount] ");
            // parid and SetUserTypeID must not be null because Trim is called on them. A non-blank
            // parid starts sb1 with the parent id as an extra selected value.
            if (!"".Equals(parid.Trim()))
            {//根据parid父节点查询
                sb1 = sb1.Append("select *,'" + EscapeSql(parid) + StringTable.GetString2(3548));
            }
            if (!"".Equals(SetUserTypeID.Trim()))
            {//根据userid账户查询
                // Rights rows of one login are added to sb1. The full query is a fixed prefix,
                // then sb1, then the column list, then a fixed suffix.
                sb1 = sb1.Append("select * from T_ERPV3DravoZo90UserRights where select_login_name='" + EscapeSql(SetUserTypeID) + "'");
                sb = sb.Append(StringTable.GetString2(317246) + sb1 + sb2 + StringTable.GetString2(317480));
            }
            else
            {
                // Without a user id, a different prefix and suffix wrap sb1, which then holds only
                // the parid part or is empty.
                sb = sb.Append(StringTable.GetString2(317535) + sb1 + sb2 + StringTable.GetString2(317801));
            }
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
    }
}
