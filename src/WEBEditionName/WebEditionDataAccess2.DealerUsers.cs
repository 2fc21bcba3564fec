/*
 * Builds SQL text for dealer-user, customer, rights and commodity queries by joining literal
 * fragments with caller values, then runs it on the database chosen by DBName through
 * SQLDBManger.getDbHelper. Reads return the first table of the Query result, and writes return
 * whatever ExcueNoQuery returns. Free-text values pass through SqlText before being quoted. ID
 * lists pass through SqlValueList, which only checks that the text is a comma-separated list of
 * numbers or single-quoted literals and throws ArgumentException otherwise. The methods share no
 * state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using DBUtility.DBManager;
using Model;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess2 : BaseWEBEditionName
    {
        /// <summary>
        /// Builds an OR of LIKE tests on the upper-cased Comment column from customerid, a
        /// ';'-separated list of "text,mode" pairs. Mode "2" matches the text anywhere in Comment,
        /// and any other mode matches only a Comment that ends with the text. Example: "AB,2;CD,1"
        /// gives " (UPPER(Comment) like '%AB%') or (UPPER(Comment) like '%CD') " once the trailing
        /// "or" is cut.
        /// </summary>
        public override DataTable GetCustomerById(string customerid, string DBName)
        {

            StringBuilder strSql = new StringBuilder();

            string strwhere = string.Empty;
            // With an empty customerid this array has length zero, so the loop and the
            // trailing-"or" trim are both skipped and only the fixed ParID condition is used.
            string[] arrwhere = new string[customerid.Length];

            if (!string.IsNullOrEmpty(customerid))
            {

                arrwhere = customerid.Split(';');
            }
            else
            {
                strwhere = " (ParID=-331322) ";
            }


            for (int i = 0; i < arrwhere.Length; i++)
            {

                string _strwhere = arrwhere[i];
                // Every pair must contain a comma; an entry without one, including the empty entry
                // left by a trailing ';', has no str[1] and throws IndexOutOfRangeException.
                string[] str = _strwhere.Split(',');

                if (str[1].Equals("2"))
                {

                    strwhere = strwhere + " (UPPER(Comment) like '%" + SqlText(str[0]) + "%') or";
                }
                else
                {
                    strwhere = strwhere + " (UPPER(Comment) like '%" + SqlText(str[0]) + "') or";
                }

            }
            if (arrwhere.Length > 0)
            {
                // Removes the two characters of the final "or" left by the loop; the space before
                // it stays, which the surrounding parentheses tolerate.
                strwhere = strwhere.Remove(strwhere.Length - 2, 2);
            }

            // The correlated subqueries replace the TypeID, CustomerSort and SalesID values with
            // names from t_BType, t_Dept and t_HRDept but keep the original column names, so
            // callers find names under those headers.
            strSql.Append("select ID,SearchKey,FullName,"
                                   + "(select TypeName from t_BType where t_BType.ID= t_Customer.TypeID) TypeID ,"
                                   + "(select FullName from t_Dept where t_Dept.ID= t_Customer.CustomerSort) CustomerSort,"
                                   + "(select FullName from t_HRDept where t_HRDept.ID= t_Customer.SalesID) SalesID,HRManagerID,"
                                   + "Tel,Mobile,TaxID,BankName,AccountNo,Address ,EcommerceUrl,Email  "
                                   + " from t_Customer where (" + strwhere + ") ");


            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];


        }
        /// <summary>
        /// For each row of dt, which must have Code, orgID and ID columns, copies every t_Emp row
        /// with AccountState=500 into t_PDA_DealerUsers with the row's Code as login, so one dt row
        /// can add several users or none. Comment is stored as "ID,orgID" and CreateTime as today's
        /// date in yyyy-MM-dd form. All statements go into one batch that runs in a single
        /// ExcueNoQuery call.
        /// </summary>
        public override int InsertDealerUsers(DataTable dt, string DBName)
        {
            StringBuilder strSql = new StringBuilder();

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    strSql.Append("Insert into t_PDA_DealerUsers (LoginName,PW,Name,ClientID,CreateTime,[Enable],EmpID,Comment) "
                    + "Select '" + SqlText(dt.Rows[i]["Code"].ToString()) + "',PassWord,FullName,'" + SqlText(dt.Rows[i]["orgID"].ToString()) + "',"
                    + "'" + DateTime.Now.ToString("yyyy-MM-dd") + "',1,EmpID,'" + SqlText(dt.Rows[i]["ID"].ToString()) + ","
                    + SqlText(dt.Rows[i]["orgID"].ToString()) + "'"
                    + " from t_Emp where AccountState=500;");

                    // Deleting the login's rights before inserting replaces them instead of adding
                    // duplicates; the new set has one row per Model_Rights_UserType row, each with
                    // Node 'minus' and SysType 'sys', and 'minus' is one of the Node values
                    // GetRightsTableLists reads.
                    strSql.Append("Delete from t_PDA_DealerRights where LoginName = '" + SqlText(dt.Rows[i]["Code"].ToString()) + "';"
                    + "insert into t_PDA_DealerRights (LoginName,DlrFuncRight,Node,SysType) "
                    + " Select '" + SqlText(dt.Rows[i]["Code"].ToString()) + "',FunctionRights,'minus','sys' from Model_Rights_UserType; ");
                }
            }



            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());



        }


        /// <summary>
        /// Runs two updates for users whose Name matches: ClientID becomes the lowest AreaID linked
        /// to id in t_NextUpAndDown, and NextName becomes the t_Customer FullName for that same
        /// AreaID, because both subqueries use the same filter and order. If no link exists, both
        /// subqueries yield NULL and both columns are set to NULL.
        /// </summary>
        public override int SetNextDealerUsers(string id, string name, string DBName)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append(" update t_PDA_DealerUsers set ClientID = "
                                    + " (select top 1 AreaID from t_NextUpAndDown"
                                    + "  where ClientID=" + SqlValueList(id) + " order by AreaID) where Name = '" + SqlText(name) + "';"
                                    + " update t_PDA_DealerUsers set NextName = "
                                    + " (select top 1 (select FullName from t_Customer where ID=t_NextUpAndDown.AreaID) from t_NextUpAndDown"
                                    + " where ClientID=" + SqlValueList(id) + " order by AreaID) where Name = '" + SqlText(name) + "'; ");


            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// Fills Producer only on commodities whose Producer is the empty string; NULL Producer
        /// values do not match '=' and are left alone. The subquery yields fullname itself when a
        /// t_Commodity row with that TypeID and FullName exists, and NULL otherwise.
        /// </summary>
        public override int SetDealerProducer(string btypeid, string fullname, string DBName)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append(" Update t_PDA_DealerCommodities set Producer =  "
                                    + " (Select FullName from t_Commodity where TypeID = " + SqlValueList(btypeid) + " and FullName = '" + SqlText(fullname) + "') "
                                    + " where Producer = '' ");


            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 更新客户小助手人员权限
        /// </summary>
        public override int UpdateDealerUserRights(string LoginName, string empid, string empname,
                                                                 string salid, string salname,
                                                                 string clientid, string clientname,
                                                                 string password, string comment, string DBName)
        {
            StringBuilder strSql = new StringBuilder();

            // salid and salname are written to DeptID and DeptName, and every value, IDs included,
            // is quoted as a string literal.
            strSql.Append(string.Format("update t_PDA_DealerUsers set ClientID = '{0}',ClientName = '{1}',EmpID = '{2}',EmpName = '{3}',"
                                                + "DeptID = '{4}',DeptName = '{5}',PW = '{6}',Comment = '{7}' where LoginName = '{8}'", SqlText(clientid), SqlText(clientname), SqlText(empid), SqlText(empname), SqlText(salid), SqlText(salname), SqlText(password), SqlText(comment), SqlText(LoginName)));




            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// Returns a flat list that describes a tree: ParID '4' marks business-type rows from
        /// t_BType (CoType '1000', enabled), and ParID '3' marks user rows. UNION ALL pairs columns
        /// by position and takes their names from the first select, so every branch must keep the
        /// same 13 columns in the same order.
        /// </summary>
        public override DataTable GetRightsTableLists(string SetUserTypeID, string parid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            StringBuilder strWhere = new StringBuilder();

            StringBuilder strSql1 = new StringBuilder();


            // Limits both branches to rights whose Node is minus, add or server.
            strSql1.Append(" and (t_PDA_DealerRights.Node = 'minus' or t_PDA_DealerRights.Node ='add' or t_PDA_DealerRights.Node = 'server') ");


            if (parid.Trim() != "")
            {
                // parid is wrapped in quotes and checked as a single literal; a parid containing
                // an undoubled single quote fails the check with ArgumentException.
                strWhere.Append(" and LoginName in (" + SqlValueList("'" + parid + "'") + ")");
            }

            if (SetUserTypeID.Trim() != "")
            {

                // In this branch the result also includes rights rows whose LoginName has no
                // dealer user; these are grouped to drop duplicates and carry a fixed EmpName. The
                // parid filter applies only to those rows, while user rows are limited to the
                // listed ClientIDs instead.
                string strUserWhere = " and t_PDA_DealerUsers.ClientID in (" + SqlValueList(SetUserTypeID) + ")";
                strSql.Append(" select '' as EmpID ,'未授权用户' as EmpName, '' as DeptID,'' as DeptName ,'' as ClientID ,'' as ClientName"
                                         + ",LoginName ,'4' as ParID"
                                         + ",[ID],[LoginName],[DlrFuncRight] as FunctionRights,[Node],[SysType]"
                                         + " from t_PDA_DealerRights where t_PDA_DealerRights.LoginName not in(select LoginName from t_PDA_DealerUsers) "
                                         + " " + strWhere.ToString() + strSql1.ToString() + " group by ID,LoginName ,DlrFuncRight,Node,SysType "
                                         + " union all "
                                         + " select '' as EmpID,BTypeName as EmpName,'' as DeptID,'' as DeptName,'' as ClientID,'' as ClientName "
                                         + " ,'4' as LoginName ,'3' as ParID "
                                         + " ,'' as ID ,FullName as LoginName,'','','' from t_BType where CoType = '1000' and Enabled = 1 "
                                         + "  union all "
                                         + "  select EmpID,EmpName,DeptID,DeptName,ClientID,ClientName,LoginName,'3' as ParID "
                                         + "  ,'' as ID,(select top 1 FullName from t_BType where ID= (select TypeID from t_Customer where ID = ClientID)) as LoginName,'' as DlrFuncRight,'' as Node,'' as SysType "
                                         + " from t_PDA_DealerUsers where Enable = 1 " + strUserWhere);



            }
            else
            {

                // Without SetUserTypeID, user rows are filtered by parid and kept only if the
                // login has at least one right with one of the listed Node values; unassigned
                // rights are not returned.
                strSql.Append(" select '' as EmpID,BTypeName as EmpName,'' as DeptID,'' as DeptName,'' as ClientID,'' as ClientName,FullName as LoginName "
                                         + " ,'4' as ParID  "
                                         + " ,'' as ID ,FullName as LoginName,'','','' from t_BType where CoType = '1000' and Enabled = 1"
                                         + " union all "
                                         + " select EmpID,EmpName,DeptID,DeptName,ClientID,ClientName,LoginName,'3' as ParID"
                                         + " ,'' as ID,(select top 1 FullName from t_BType where ID=( select TypeID from t_Customer where ID = ClientID) ) as LoginName ,'' as DlrFuncRight,'' as Node,'' as SysType"
                                         + " from t_PDA_DealerUsers where Enable = 1 " + strWhere.ToString() + " and LoginName in (select LoginName from t_PDA_DealerRights where 1=1" + strSql1.ToString() + ") ");



            }

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];


        }

        /// <summary>
        /// Picks one of four SQL shapes for commodity selection from userid and a lookup. It adds a
        /// ClientID filter from parid and a join to each commodity's default barcode (IsDefBarcode
        /// 'Y'), then returns the first result table.
        /// </summary>
        public override DataTable GetDealerCommoditiesSelector(string sqlWhere, string order, string parid, string userid, string DBName)
        {
            string strSqlWhere = "";
            string TSortID = "";
            string strWhere = "";
            string strLeftJoin = "";
            string strTable = "";
            string strSelect = "";
            if (parid != "" || ReferenceEquals(parid, StringHolder.EmptyMarker))
            {
                TSortID = " and ClientID in(" + SqlValueList(parid) + ")";
            }
            // The two checks run in order, so the filter survives only when parid is non-empty and
            // is not the StringHolder.EmptyMarker instance; the marker sets the filter in the
            // first check and clears it here.
            if (parid == "" || ReferenceEquals(parid, StringHolder.EmptyMarker))
            {
                TSortID = "";
            }
            strWhere = "   WHERE Enabled = 1 ";
            // strLeftJoin opens a subselect of enabled t_Commodity rows that exposes UDTS_Field5
            // and UDTS_Field15 as MinTradeQTY and MinSaleQTY, and strTable is a bare closing
            // parenthesis. The order in which these fragments are joined below is the exact SQL
            // text that runs.
            strLeftJoin = " left join "
                                 + " (select ID,Number,FullName, UDTS_Field5 as MinTradeQTY,UDTS_Field15 as MinSaleQTY,BTypeID,AssistID,UnitGroupID,CommodityClassID,BillTime"
                                 + " from t_Commodity where Enabled = 1 ";

            strTable = " ) ";
            strSelect = " select * ";

            // The literal "DBLP" selects a branch that places userid into the hrid list without
            // SqlValueList and runs no lookup.
            if (userid == "DBLP")
            {
                strSqlWhere = string.Format(" select * from ( "
                                                            + strLeftJoin + " ) as a "
                                                            + strSelect + " from t_MeasureUnitClass "
                                                            + strWhere + " ) as b on b.CommodityClassID = a.CommodityClassID"
                                                            + strWhere + " left join  (select ID as BTypeID,FullName as FullBType from t_BType "
                                                            + strTable + " left join (select ID as UnitGroupID, FullName as FullUnitGroup from t_MeasureUnitGroup "
                                                            + strWhere + "  where hrid in(" + userid + ") "
                                                            + TSortID + " left join  (select ID as CommodityID,Barcode from t_CommodityBarcode WHERE IsDefBarcode = 'Y' ) as e  on e.CommodityID = a.ID "
                                                            + strSelect);
            }
            else
            {
                System.Text.StringBuilder SBempid = new System.Text.StringBuilder();
                // isnull turns a NULL result of the function into '-1', so that case reaches the
                // first branch below.
                SBempid.Append(@"select isnull(Model_DBOA.dbo.fun_GetFullChildByHrID((select empid from t_emp where deptid in (Select deptid from t_eb_user where empid in ( "
                        + " select hrid from t_LoginPermissions where userid =" + SqlValueList(userid) + ")))),'-1')  ");

                // This is a separate database call made before the main query, and its result
                // chooses the branch that follows.
                string strEmp = SQLDBManger.getDbHelper(DBName).sqltoname(SBempid.ToString(), 0);

                // A result of '-1' reads from t_PDA_DealerCommodities. A result of '2' reads
                // t_Commodity and joins t_CommMUnitBarcodeDimension for Length, Width and Height.
                // Any other value reads t_Commodity limited to hrid values in userid.
                if (strEmp == "-1")

                {
                    strSqlWhere = string.Format(" select * from t_PDA_DealerCommodities "
                                                            + strWhere + " left join  (select ID as BTypeID,FullName as FullBType from t_BType "
                                                            + strLeftJoin + " ) as a "
                                                            + strSelect + " from t_MeasureUnitClass "
                                                            + strWhere + " ) as b on b.CommodityClassID = a.CommodityClassID"
                                                            + strTable + " ) as c on c.UnitGroupID = a.UnitGroupID "
                                                            + TSortID + " left join  (select ID as CommodityID,Barcode from t_CommodityBarcode WHERE IsDefBarcode = 'Y' ) as e  on e.CommodityID = a.ID "
                                                            + strSelect);
                }
                else if (strEmp == "2")
                {
                    strSqlWhere = string.Format(" select * from t_Commodity "
                                                            + strWhere + " left join  (select ID as BTypeID,FullName as FullBType from t_BType "
                                                            + strLeftJoin + " ) as a "
                                                            + strSelect + " from t_MeasureUnitClass "
                                                            + strWhere + " ) as b on b.CommodityClassID = a.CommodityClassID"
                                                            + strTable + " left join  (select ID as CBarcodeID,Length,[Width],[Height] from t_CommMUnitBarcodeDimension) as f  on f.CBarcodeID = a.ID "
                                                            + TSortID + " left join  (select ID as CommodityID,Barcode from t_CommodityBarcode WHERE IsDefBarcode = 'Y' ) as e  on e.CommodityID = a.ID "
                                                            + strSelect);

                }

                else
                {
                    strSqlWhere = string.Format(" select * from t_Commodity "
                                                            + strWhere + " left join  (select ID as BTypeID,FullName as FullBType from t_BType "
                                                            + strLeftJoin + " ) as a "
                                                            + strSelect + " from t_MeasureUnitClass "
                                                            + strWhere + " ) as b on b.CommodityClassID = a.CommodityClassID"
                                                            + strTable + " ) as f on f.CBarcodeID = a.ID "
                                                            + strWhere + "  where hrid in(" + SqlValueList(userid) + ") "
                                                            + TSortID + " left join  (select ID as CommodityID,Barcode from t_CommodityBarcode WHERE IsDefBarcode = 'Y' ) as e  on e.CommodityID = a.ID "
                                                            + strSelect);

                }


            }



            return SQLDBManger.getDbHelper(DBName).Query(strSqlWhere).Tables[0];


        }

        /// <summary>
        /// Checks that value is a comma-separated list in which each item is either a single-quoted
        /// literal, with '' for an embedded quote, or an optional + or - followed by a run of
        /// digits and dots; spaces around items are skipped. Returns value unchanged when valid and
        /// throws ArgumentException otherwise, while null, empty and all-space input is returned as
        /// is. Example: " 12, 'a''b' , -3.5" passes, but "1," and "1,,2" fail because the item
        /// after a comma has no digits.
        /// </summary>
        private static string SqlValueList(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return value;
            }
            int i = 0, n = value.Length;
            while (true)
            {
                while (i < n && value[i] == ' ') i++;
                if (i < n && value[i] == '\'')
                {
                    i++;
                    while (true)
                    {
                        if (i >= n) throw new ArgumentException("Invalid value list.");
                        if (value[i] == '\'')
                        {
                            // A doubled quote is an escaped quote, so the scan stays inside the
                            // literal; a single quote closes it. Reaching the end of the string
                            // before the closing quote throws.
                            if (i + 1 < n && value[i + 1] == '\'') { i += 2; }
                            else { i++; break; }
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
                else
                {
                    if (i < n && (value[i] == '-' || value[i] == '+')) i++;
                    int start = i;
                    while (i < n && ((value[i] >= '0' && value[i] <= '9') || value[i] == '.')) i++;
                    // A sign with no digits after it, or any other character such as a letter or a
                    // tab, leaves i at start and fails.
                    if (i == start) throw new ArgumentException("Invalid value list.");
                }
                while (i < n && value[i] == ' ') i++;
                // Success comes only after a complete item followed by optional spaces at the end
                // of the string; any other next character must be a comma that starts another
                // item.
                if (i == n) return value;
                if (value[i] != ',') throw new ArgumentException("Invalid value list.");
                i++;
            }
        }
    }
}
