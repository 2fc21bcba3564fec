/*
 * Each method builds its own SQL text, runs it against the database named by DBName, and returns
 * rows or the result of ExcueNoQuery. The statements read and change login records, release lists,
 * customer rows and permission lists. Every string value put inside quotes first goes through
 * EscapeSql. Some methods put several statements into one string so that a single call runs them
 * all. The methods share no state apart from the helper that SQLDBManger.getDbHelper returns for
 * each call.
 */
using DBUtility.DBManager;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionRepository : BaseWEBEditionName
    {
        /// <summary>
        /// Returns true only for an exact, case-sensitive match with one of the listed edition
        /// names. Any other value, including null, matches no case and so returns false.
        /// </summary>
        public override bool IsOrStopBranch(string EditionName)
        {
            bool blflag = false;
            switch (EditionName)
            {
                case "IMP_long":
                case "IMP_long_en":
                case "IMP_long_en2":
                case "IMP_short":
                case "IMP_short_en":
                case "IMP_shortcurrency":

                case "IMP_longCats":
                case "IMP_longCats_en":
                case "IMP_longFans":
                case "IMP_longFans_en":
                case "IMP_shortCats":
                case "IMP_shortCats_en":
                case "IMP_shortFans":

                case "IMP_longFans_Sales_Prj_units":
                case "IMP_longFans_Sales_Prj_units_wrap":
					blflag = true;
                    break;
            }

            return blflag;
        }
        
        public override string IsDealerUserPower(string DBName)
        {
            // The query is sent exactly as written, with the bracketed token still inside the
            // text.
            string sql = "select loginset from ly_login where loginid='[loginid]'";
            return SQLDBManger.getDbHelper(DBName).sqltoname(sql, 0);
        }
        public override DataTable GetDealerEditionTableList(string DBName)
        {
            StringBuilder sql = new StringBuilder();
            // Newest first: rows are ordered by releaset, and rows that share a releaset are
            // ordered by releaseno, both descending.
            sql.Append("select * from ly_release order by releaset desc,releaseno desc");
            return SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
        }
        public override int DealerLoginSet(string loginid, string loginset, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // A loginset that matches neither literal leaves strSql empty, and that empty string
            // is still passed to ExcueNoQuery.
            if (loginset == "群发权限组")
            {
                strSql.Append(string.Format("update ly_login set loginset = '群发权限组' where loginname = '{0}'", EscapeSql(loginid)));
            }
            else if (loginset == "整体监督组")
            {
                strSql.Append(string.Format("update ly_login set loginset = '整体监督组' where loginname = '{0}'", EscapeSql(loginid)));
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        public override int DealerIsStop(string loginid, string isstop, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The first group literal sets the account to the enabled value and the second sets it
            // to the stopped value. Any other input runs an empty command.
            if (isstop == "群发权限组")
            {
                strSql.Append(string.Format("update ly_login set isstop = '启用账户' where loginname = '{0}'", EscapeSql(loginid)));
            }
            else if (isstop == "整体监督组")
            {
                strSql.Append(string.Format("update ly_login set isstop = '停用账户' where loginname = '{0}'", EscapeSql(loginid)));
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        public override int DelDealerEditions(string num, string loginid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // There is no separator between the delete and the timestamp update, so the two form
            // one batch in a single call, and the count returned covers the whole batch.
            strSql.Append("delete from ly_log where loginname='" + EscapeSql(loginid) + "' and upgradeversion='" + EscapeSql(num) + "'");
            strSql.Append("update ly_login set updatetime = getdate() where loginname = '" + EscapeSql(loginid) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        public override DataTable GetCustomerById(string customerid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            string temp = string.Empty;
            string[] customerids = new string[customerid.Length];
            if (!string.IsNullOrEmpty(customerid))
            {
                // Each entry separated by ';' must have the form id,group. An entry with no comma,
                // such as the empty entry after a trailing ';', makes k[1] throw.
                customerids = customerid.Split(';');
                temp = "update ly_userdata set area = '租赁' where ";
            }
            else {
                temp = "update ly_userdata set area = '租赁' where ";
            }
            // For "C1,群发权限组;C2,x", C1 gets a clause that matches the two area names and C2 gets a
            // clause that matches the single one. Every clause ends in " or ".
            for (int i = 0; i < customerids.Length; i++)
            {
                string[] k = customerids[i].Split(',');
                if (k[1] == "群发权限组")
                {
                    temp += "(customerid = '" + EscapeSql(k[0]) + "' and (areaname = 'sql' or areaname = '财务系统')) or ";
                }
                else
                {
                    temp += "(customerid = '" + EscapeSql(k[0]) + "' and areaname = '租赁系统') or ";
                }
            }
            // Removing the last three characters takes off the final "or ". For an empty
            // customerid the array is empty, the loop never runs, and only the select below is
            // executed.
            temp = customerids.Length > 0 ? temp.Remove(temp.Length - 3, 3) : string.Empty;
            strSql.Append(" " + temp + " ");
            // The update returns no result set, so Tables[0] holds the rows of this select.
            strSql.Append("select * from ly_userdata where isdelete = 0 and type = 'A' order by disorder");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        public override int InsertDealerUsers(DataTable dt, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The loginname, title and customerid columns must exist in every row. Every
                    // login gets the same fixed password and group, and createtime comes from the
                    // local clock.
                    strSql.Append("insert into ly_login(loginname,loginpass,loginset,createname,comment,createtime,customerid,callname) values('" + EscapeSql(dt.Rows[i]["loginname"].ToString()) + "','12345','租赁权限组','" + EscapeSql(dt.Rows[i]["title"].ToString()) + "','','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "','" + EscapeSql(dt.Rows[i]["customerid"].ToString()) + "','" + EscapeSql(dt.Rows[i]["title"].ToString()) + "');");

                    // Each login gets a matching rg_defineu row, with its loginname used as the
                    // userid.
                    strSql.Append("insert into rg_defineu(userid,keepqty0,strlisttop,loginname,flag,comment) values('" + EscapeSql(dt.Rows[i]["loginname"].ToString()) + "','30','水静朝宗的TOP条数','" + EscapeSql(dt.Rows[i]["loginname"].ToString()) + "','修改TOP','直降天枢我心空。');");
                }
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        public override int SetNextDealerUsers(string id, string name, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Only rows whose salid or toplid is an empty string are filled. In SQL a NULL never
            // equals '', so rows that hold NULL are left as they are.
            strSql.Append(string.Format("update ly_login set salid = '{0}',salname = '{1}' where salid = ''", EscapeSql(id), EscapeSql(name)));
            strSql.Append(string.Format("update ly_login set toplid = '{0}',toplname = '{1}' where toplid = ''", EscapeSql(id), EscapeSql(name)));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        public override int SetDealerProducer(string btypeid, string fullname, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Every row with this flag gets the same value. For btypeid "B01" and fullname "Paint"
            // it becomes "B01|Paint|" followed by the fixed suffix.
            strSql.Append("update rg_defineu set strlistcm = '" + EscapeSql(btypeid) + "|" + EscapeSql(fullname) + "|入库' where flag = '颜料供应商组'");
           
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        public override int UpdateDealerUserRights(string LoginName, string empid, string empname, string salid, string salname, string clientid, string clientname, string password, string comment, string DBName)
        {
            StringBuilder strsql = new StringBuilder();
            // The placeholders are out of order but match the arguments: {4} is salname and {5} is
            // salid. The password is stored as passed.
            strsql.Append(string.Format("update ly_login set clientname='{0}', clientid='{1}', empname='{2}', empid='{3}', salid='{5}', salname='{4}', loginpass='{6}', comment='{7}' where loginname = '{8}'", EscapeSql(clientname), EscapeSql(clientid), EscapeSql(empname), EscapeSql(empid), EscapeSql(salname), EscapeSql(salid), EscapeSql(password), EscapeSql(comment), EscapeSql(LoginName)));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql.ToString());
        }
        public override DataTable GetRightsTableLists(string SetUserTypeID, string parid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            StringBuilder strwhere = new StringBuilder();
            StringBuilder strtangx = new StringBuilder();
            strtangx.Append(" union select * from RG_PERMISSIONU where 1=1 ");
            // Passing "" leaves the parid filter off. Because of the Trim calls, both parid and
            // SetUserTypeID must not be null.
            if (!"".Equals(parid.Trim()))
            {
                strwhere.Append(" and parid = '" + EscapeSql(parid) + "' ");
            }
            if (!"".Equals(SetUserTypeID.Trim()))
            {
                // The LIKE runs the opposite way round: a permission qualifies when its FLAG is a
                // substring of SetUserTypeID. For example, "AB" matches the flags "A" and "B".
                strwhere.Append(" and permissionid in (select permissionid from RG_USERPOWER where '" + EscapeSql(SetUserTypeID) + "' like '%'+FLAG+'%') ");
                // The filters apply only to the RG_PERMISSION00U part. The union adds every row of
                // RG_PERMISSIONU and drops duplicates, so both tables must have the same column
                // shape.
                strSql.Append("select * from(select * from RG_PERMISSION00U where 1=1 " + strwhere + strtangx + ") t order by permissionid");
            }
            else
            {
                strSql.Append("select * from(select * from RG_PERMISSION00U where ismem=1 and 1=1 " + strwhere + strtangx + "  ) t order by permissionid");
            }
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

    }
}
