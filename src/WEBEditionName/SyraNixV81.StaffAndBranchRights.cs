/*
 * Reads and writes permission data in SQL Server: per-staff operation rights, branch rights,
 * copying one login's rights to another, price-visibility flags, limit-group values, and product
 * type groups with their stock thresholds. Each method that touches the database resolves a helper
 * from DBManager.SQLDBManger.getDbHelper(DBName). It then either runs the stored procedure
 * WLTPRO_UpdateRALMEVELPowerRight with typed parameters, or builds SQL text in which string values
 * pass through EscapeSqlLiteral and a table name through QuoteSqlObjectName. Paged readers first
 * store a COUNT(*) in their ref count argument and then fetch one page with OFFSET/FETCH. The
 * methods share no state beyond the database named by DBName.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;

namespace DBUtility.WEBEditionName
{
    public partial class SyraNixV81 : BaseWEBEditionName
    {
        #region 员工权限管理
        /// <summary>
        /// 获取员工权限列表
        /// </summary>
        public override DataTable GetRALMEVELStaffMemberRights(string ParId, string UserId, string DBName)
        {
            string strSql = "";
            string ptabname1 = "";
            string ptabname2 = "";
            string ptabname3 = "Z_RALMEVELPower_Right";
            string pstrWhere = "";
            string porderby = "";
            // A non-empty ParId filters T_Login rows by parent; otherwise the filter is built from
            // a count subquery instead.
            if (!string.IsNullOrEmpty(ParId))
            {
                pstrWhere = " Where ParID='" + EscapeSqlLiteral(ParId) + "'";
            }
            else
            {
                // Here ParId is null or empty, so the subquery compares UPPER(ID) with empty text.
                // The condition holds only when the last digit of that count is 1: a count of 11
                // passes and 10 does not.
                pstrWhere = " Where (Right((select count(*) from T_Login where UPPER(ID)='" + ParId + "'),1)='1')";
            }
            ptabname1 = "T_Login";
            ptabname2 = "T_Login as B";
            ptabname3 = "Z_RALMEVELPower_Right as C";
            porderby = "UserId";

            // The SQL text depends on the caller. Login "2", and any login that is neither manager
            // nor fiscal, get the 16-piece text that also embeds the escaped UserId; the two role
            // cases get a 12-piece text without it.
            if (UserId == "2")
            {
                string[] pFiels = new string[16];
                pFiels[0] = "b.id as [UserId]";
                pFiels[1] = ptabname2;
                pFiels[2] = "UserId";
                pFiels[3] = porderby;
                pFiels[4] = "1=1";
                pFiels[5] = ptabname1;
                pFiels[6] = " ";
                pFiels[7] = ptabname3;
                pFiels[8] = " ";
                pFiels[9] = ptabname1;
                pFiels[10] = "UserId";
                pFiels[11] = EscapeSqlLiteral(UserId);
                pFiels[12] = "'";
                pFiels[13] = pstrWhere;
                pFiels[14] = "UserId";
                pFiels[15] = porderby;
                // string.Concat joins the pieces with no separators, so the SQL is exactly the
                // array elements in index order; changing an index or the array length changes the
                // statement.
                strSql = string.Concat(pFiels);
            }
            else
            {
                // Passes a query for T_Login rows whose ParId is this UserId to sqltoname with
                // argument 0; the string it returns is compared with "T_Manager" and "T_Fiscal"
                // below.
                string aWhere = DBManager.SQLDBManger.getDbHelper(DBName).sqltoname("SELECT * FROM T_Login WHERE 1=1" + " AND ParId='" + EscapeSqlLiteral(UserId) + "'", 0);
                // The manager and fiscal results build identical 12-piece texts that leave out the
                // UserId pieces present in the other two branches.
                if (aWhere == "T_Manager")
                {
                    string[] pFiels = new string[12];
                    pFiels[0] = "b.id as [UserId]";
                    pFiels[1] = ptabname2;
                    pFiels[2] = "UserId";
                    pFiels[3] = porderby;
                    pFiels[4] = "1=1";
                    pFiels[5] = ptabname1;
                    pFiels[6] = " ";
                    pFiels[7] = ptabname3;
                    pFiels[8] = " ";
                    pFiels[9] = pstrWhere;
                    pFiels[10] = "UserId";
                    pFiels[11] = porderby;
                    strSql = string.Concat(pFiels);
                }
                else if (aWhere == "T_Fiscal")
                {
                    string[] pFiels = new string[12];
                    pFiels[0] = "b.id as [UserId]";
                    pFiels[1] = ptabname2;
                    pFiels[2] = "UserId";
                    pFiels[3] = porderby;
                    pFiels[4] = "1=1";
                    pFiels[5] = ptabname1;
                    pFiels[6] = " ";
                    pFiels[7] = ptabname3;
                    pFiels[8] = " ";
                    pFiels[9] = pstrWhere;
                    pFiels[10] = "UserId";
                    pFiels[11] = porderby;
                    strSql = string.Concat(pFiels);
                }
                else
                {
                    // This fallback builds the same 16 pieces as the UserId == "2" branch.
                    string[] pFiels = new string[16];
                    pFiels[0] = "b.id as [UserId]";
                    pFiels[1] = ptabname2;
                    pFiels[2] = "UserId";
                    pFiels[3] = porderby;
                    pFiels[4] = "1=1";
                    pFiels[5] = ptabname1;
                    pFiels[6] = " ";
                    pFiels[7] = ptabname3;
                    pFiels[8] = " ";
                    pFiels[9] = ptabname1;
                    pFiels[10] = "UserId";
                    pFiels[11] = EscapeSqlLiteral(UserId);
                    pFiels[12] = "'";
                    pFiels[13] = pstrWhere;
                    pFiels[14] = "UserId";
                    pFiels[15] = porderby;
                    strSql = string.Concat(pFiels);
                }
            }
            // Returns the first table of the result set, using a helper resolved again for DBName.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 修改权限
        /// </summary>
        public override int UpdateRALMEVELStaffMemberRights(string EditionName, string AtypeId, string PZT, string UserId, string DBName)
        {

            // The same procedure serves UpdateRALMEVELBranchRights; the @Tablename argument
            // decides which rights table it writes, here Z_RALMEVELPower_Right.
            string StroedProcedureName = "WLTPRO_UpdateRALMEVELPowerRight";
            string tablename = "Z_RALMEVELPower_Right";

            // Values go in as SqlParameter objects, so they need no quote escaping, unlike the
            // text-built queries elsewhere in this class.
            System.Data.IDataParameter[] parameters ={				
													  new System.Data.SqlClient.SqlParameter("@Tablename",tablename),
													  new System.Data.SqlClient.SqlParameter("@_LoginID",UserId),
													  new System.Data.SqlClient.SqlParameter("@EditionID",AtypeId),
													  new System.Data.SqlClient.SqlParameter("@PZT",PZT),
													  new System.Data.SqlClient.SqlParameter("@EditionName",EditionName)};

            // Maps the helper's boolean result to 1 for success and 0 otherwise; no other value is
            // returned.
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure(StroedProcedureName, parameters))
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
        #endregion

        #region 门店权限
        /// <summary>
        /// 获取员工门店权限列表
        /// </summary>
        public override DataTable GetRALMEVELBranchList(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            // Returns a new DataTable with no columns or rows and uses none of its arguments.
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// 设定员工门店权限
        /// </summary>
        public override int UpdateRALMEVELBranchRights(string EditionName, string PCode, string PZT, string UserId, string DBName)
        {
            string StroedProcedureName = "WLTPRO_UpdateRALMEVELPowerRight";
            // Same procedure and parameter layout as staff rights, but it targets
            // Z_RALMEVELPower_Sort and passes PCode in the @EditionID slot.
            string tablename = "Z_RALMEVELPower_Sort";

            System.Data.IDataParameter[] parameters ={
													  new System.Data.SqlClient.SqlParameter("@Tablename",tablename),
													  new System.Data.SqlClient.SqlParameter("@_LoginID",UserId),
													  new System.Data.SqlClient.SqlParameter("@EditionID",PCode),
													  new System.Data.SqlClient.SqlParameter("@PZT",PZT),
													  new System.Data.SqlClient.SqlParameter("@EditionName",EditionName)};
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure(StroedProcedureName, parameters))
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
        #endregion

        #region 通用权限
        /// <summary>
        /// 权限复制
        /// </summary>
        public override DataTable GetRALMEVELCopyRightsList(string where, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The where text is inserted verbatim, so callers must pass a complete SQL condition.
            // id is returned twice, as UserId and as UserName, next to Name.
            strSql.Append("select id as UserId,Id AS UserName,Name  from T_Login where " + where + " ");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 删除指定员工权限
        /// </summary>
        public override int DeleteRALMEVELRights(string _LoginID, string FromID, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Both DELETE statements reach the server as one batch through a single ExcueNoQuery
            // call, and the helper's integer result is passed straight back.
            strSql.Append("DELETE FROM Z_RALMEVELPower_Right WHERE _LoginId='" + EscapeSqlLiteral(_LoginID) + "' ");
            // Because of the extra _LoginId<>FromID test, when _LoginID equals FromID (both 'u1',
            // say) the branch rows are kept while the operation rows above are still removed.
            strSql.Append("DELETE FROM Z_RALMEVELPower_Sort WHERE _LoginId='" + EscapeSqlLiteral(_LoginID) + "' AND _LoginId<>'" + EscapeSqlLiteral(FromID) + "'");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 复制基础权限
        /// </summary>
        public override int CopyRALMEVELBasicRights(string _LoginID, string FromID, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // All six OR terms compare against the same value, so this clears every existing row
            // of the target login. The delete must run before the insert, or the copied rows would
            // be mixed with the old ones.
            strSql.Append("DELETE FROM Z_RALMEVELPower_Right WHERE _LoginId='" + EscapeSqlLiteral(_LoginID) + "' OR _LoginId='" + EscapeSqlLiteral(_LoginID) + "' OR _LoginId='" + EscapeSqlLiteral(_LoginID) + "' OR _LoginId='" + EscapeSqlLiteral(_LoginID) + "' OR _LoginId='" + EscapeSqlLiteral(_LoginID) + "' OR _LoginId='" + EscapeSqlLiteral(_LoginID) + "' ");
            // The target login id is written as a literal first column, so each FromID row is
            // re-keyed to _LoginID with its flag columns copied as they are. No column list is
            // given, so the insert relies on the table's column order.
            strSql.Append("INSERT INTO Z_RALMEVELPower_Right SELECT '" + EscapeSqlLiteral(_LoginID) + "',EditionID,InPut,InQuery,Modify,Del,Audit,UnAudit,Cancel,Print,Pull,Explode,PriceDec,Spare01,Spare02,Spare03,Spare04,Spare05 FROM Z_RALMEVELPower_Right WHERE _LoginId='" + EscapeSqlLiteral(FromID) + "'");
            // UNION removes duplicate rows, so these identical selects insert the distinct rows of
            // FromID once each. If FromID has no rows, nothing is inserted and the target ends
            // with no rights.
            strSql.Append(" UNION SELECT '" + EscapeSqlLiteral(_LoginID) + "',EditionID,InPut,InQuery,Modify,Del,Audit,UnAudit,Cancel,Print,Pull,Explode,PriceDec,Spare01,Spare02,Spare03,Spare04,Spare05 FROM Z_RALMEVELPower_Right WHERE _LoginId='" + EscapeSqlLiteral(FromID) + "'");
            strSql.Append(" UNION SELECT '" + EscapeSqlLiteral(_LoginID) + "',EditionID,InPut,InQuery,Modify,Del,Audit,UnAudit,Cancel,Print,Pull,Explode,PriceDec,Spare01,Spare02,Spare03,Spare04,Spare05 FROM Z_RALMEVELPower_Right WHERE _LoginId='" + EscapeSqlLiteral(FromID) + "'");
            strSql.Append(" UNION SELECT '" + EscapeSqlLiteral(_LoginID) + "',EditionID,InPut,InQuery,Modify,Del,Audit,UnAudit,Cancel,Print,Pull,Explode,PriceDec,Spare01,Spare02,Spare03,Spare04,Spare05 FROM Z_RALMEVELPower_Right WHERE _LoginId='" + EscapeSqlLiteral(FromID) + "'");
            strSql.Append(" UNION SELECT '" + EscapeSqlLiteral(_LoginID) + "',EditionID,InPut,InQuery,Modify,Del,Audit,UnAudit,Cancel,Print,Pull,Explode,PriceDec,Spare01,Spare02,Spare03,Spare04,Spare05 FROM Z_RALMEVELPower_Right WHERE _LoginId='" + EscapeSqlLiteral(FromID) + "'");
            strSql.Append(" UNION SELECT '" + EscapeSqlLiteral(_LoginID) + "',EditionID,InPut,InQuery,Modify,Del,Audit,UnAudit,Cancel,Print,Pull,Explode,PriceDec,Spare01,Spare02,Spare03,Spare04,Spare05 FROM Z_RALMEVELPower_Right WHERE _LoginId='" + EscapeSqlLiteral(FromID) + "' ");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        #endregion

        #region 价格权限
        /// <summary>
        /// 权限复制
        /// </summary>
        public override int UpdateRALMEVELPriceRights(string _LoginID, string FromID, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Resets every price flag of the target login to '0' first. Running the second
            // statement before this one would let this reset wipe the flags just copied.
            strSql.Append("UPDATE  Z_RALMEVELPower_Right SET PriceDec='0' WHERE PriceDec='1' AND  _LoginId='" + EscapeSqlLiteral(_LoginID) + "' ");
            // Sets '1' only on editions where FromID has '1'. If FromID has PriceDec '1' on
            // editions A and C, the target ends with '1' on A and C and '0' on every other edition
            // it holds.
            strSql.Append("UPDATE  Z_RALMEVELPower_Right SET PriceDec='1' WHERE PriceDec='0' AND _LoginId='" + EscapeSqlLiteral(_LoginID) + "' AND EditionID in (select EditionID  FROM Z_RALMEVELPower_Right WHERE _LoginId='" + EscapeSqlLiteral(FromID) + "' AND PriceDec='1')");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        #endregion

        #region 权限分组
        /// <summary>
        /// 查看限制数据列表(分页)
        /// </summary>
        public override DataTable GetLimitGroupSet(int pagesize, int page, string LimitId, ref int count, string DBName)
        {
            // The total counts only rows of this LimitId, matching the filtered page below.
            string sqlcount = string.Format(@"SELECT COUNT(*) FROM Y_LimitGroupSet WHERE LimitId='{0}'", EscapeSqlLiteral(LimitId));
            //计算count  
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlcount);
            // Here {0} is the escaped LimitId, {1} the page size and {2} the 1-based page: page 3
            // with size 20 skips 40 rows and returns rows 41 to 60 by id. A page below 1 gives a
            // negative OFFSET, which SQL Server rejects. _LimitType exposes LimitType converted to
            // tinyint.
            string _sql = string.Format(@"SELECT *,CONVERT(tinyint,LimitType) AS _LimitType FROM Y_LimitGroupSet WHERE LimitId='{0}' order by id ASC OFFSET ({2}-1) * {1} ROWS FETCH NEXT {1} ROWS ONLY", EscapeSqlLiteral(LimitId), pagesize, page);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(_sql).Tables[0];
        }
        /// <summary>
        /// 查询限制分组树的数据
        /// </summary>
        public override DataTable GetTreeTabel(string DBName, string sql)
        {
            // Runs the caller's SQL text as given and returns its first table; nothing is escaped
            // here.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 查询当前点击树节点的信息
        /// </summary>
        public override DataTable GetBelrator_UserLimitType(string sort, string DBName, ref int count, int pagesize, int page, string LimitId)
        {
            // sort names a table, so it is bracket-quoted rather than escaped as a literal.
            string sortTable = QuoteSqlObjectName(sort);
            // This count covers every row of the sort table, regardless of LimitId.
            string sqlcount = "SELECT COUNT(*) FROM " + sortTable + " ";
            //计算count  
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlcount);
            // Each tree row joins its setting by appending '|' to its id, so id K01 matches
            // LimitType 'K01|', and ISNULL turns a null id into '|'. Rows without a setting return
            // null LimitValue, LimitId and Id. Paging works as in GetLimitGroupSet.
            string sql = string.Format(@"SELECT A.*,B.LimitValue,B.LimitId,B.Id FROM {0} AS A LEFT JOIN Y_LimitGroupSet AS B ON B.LimitType =ISNULL(A.id,'')+'|' AND B.LimitId='{3}' order by A.id ASC OFFSET ({2}-1)*{1} ROW FETCH NEXT {1} ROWS ONLY;", sortTable, pagesize, page, EscapeSqlLiteral(LimitId));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 插入数据or 修改数据
        /// </summary>
        public override bool UpdateLimitGroupSet(string LimitValue, string LimitId, string Sort, string LimitType, string DBName)
        {
            // LimitType is stored with a trailing '|' that the format string adds, so callers pass
            // the bare type. Only existing rows are updated, and the method returns false when
            // none match.
            string sql = string.Format(@"UPDATE Y_LimitGroupSet SET LimitValue='{0}' WHERE Sort='{2}' AND LimitId='{1}' AND LimitType='{3}|'", EscapeSqlLiteral(LimitValue), EscapeSqlLiteral(LimitId), EscapeSqlLiteral(Sort), EscapeSqlLiteral(LimitType));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// 当商品下或者客户多选插入
        /// </summary>
        /// <param name="DBName">数据源</param>
        public override bool UpdateLimitGroupSetList(string LimitValue, string LimitId, string LimitType, string DBName)
        {
            // Escaping runs before the comma replace, because escaping afterwards would double the
            // quotes inserted here. Input P1,P2 becomes 'P1','P2' for the IN list.
            string limitType = EscapeSqlLiteral(LimitType).Replace(",", "','");
            limitType = "'" + limitType + "'";
            string sql = string.Format("UPDATE Y_LimitGroupSet SET LimitValue='{0}' WHERE LimitId='{1}' AND LimitType IN ({2})", EscapeSqlLiteral(LimitValue), EscapeSqlLiteral(LimitId), limitType);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        #endregion

        #region 产品类型
        /// <summary>
        /// 产品类型列表
        /// </summary>
        public override DataTable GetPtypeGroup(int pagesize, int page, ref int count, string DBName)
        {
            string sqlcount = @"SELECT COUNT(*) FROM Y_PtypeGroup";
            //计算count  
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlcount);
            // Pages over all product type groups by Id, while the count above covers the whole
            // table; page n of size s skips (n-1)*s rows.
            string sql = string.Format(@"SELECT * FROM Y_PtypeGroup order by Id ASC OFFSET ({1}-1) * {0} ROWS FETCH NEXT {0} ROWS ONLY", pagesize, page);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 查看产品的安全库存
        /// </summary>
        public override DataTable GetPtypeGroupSet(string PtypeCode, int pagesize, int page, ref int count, string DBName)
        {
            // The count is taken over Y_PtypeXGroup rows for this code, while the page below lists
            // T_StoreType rows.
            string sql = string.Format(@"SELECT COUNT(*) FROM Y_PtypeXGroup WHERE PtypeCode='{0}'", EscapeSqlLiteral(PtypeCode));
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);
            // The left join keeps every store type, with {2} the code and {0}/{1} size and page.
            // PL and PH come back as decimal(18,2), or null where the code has no row for that
            // store type.
            sql = string.Format(@"SELECT A.*,CONVERT(decimal(18,2),B.PL) AS PL,CONVERT(decimal(18,2),B.PH) AS PH FROM T_StoreType AS A LEFT JOIN (SELECT * FROM Y_PtypeXGroup where PtypeCode='{2}') AS B ON A.STypeID =B.StoreType ORDER BY ID ASC OFFSET ({1}-1) * {0} ROWS FETCH NEXT {0} ROWS ONLY", pagesize, page, EscapeSqlLiteral(PtypeCode));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 插入检查产品类型编号
        /// </summary>
        public override bool InsertCheckPtypeCode(string ptypeCode, string ptypeName, string DBName)
        {
            // Returns true when either the code or the name already exists, so a new group must
            // differ in both.
            string sql = "SELECT COUNT(*) FROM Y_PtypeGroup WHERE Id='" + EscapeSqlLiteral(ptypeCode) + "' OR PtypeName='" + EscapeSqlLiteral(ptypeName) + "'";
            return (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql) > 0;
        }

        /// <summary>
        /// 添加产品类别
        /// </summary>
        public override bool AddPtypeGroup(string ptypeCode, string ptypeName, string comment, string DBName)
        {
            // PLSL starts at 0. RegTime is DateTime.Now formatted with the current culture into a
            // quoted literal, so the server must be able to parse that text as a date.
            string sql = string.Format(@"INSERT INTO Y_PtypeGroup(Id,PtypeName,PLSL,Comment,RegTime) VALUES('{0}','{1}','{2}','{3}','{4}')", EscapeSqlLiteral(ptypeCode), EscapeSqlLiteral(ptypeName), 0, EscapeSqlLiteral(comment), DateTime.Now);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// 修改检查产品类型编号
        /// </summary>
        public override bool EditCheckPtypeCode(string ptypeId, string ptypeCode, string ptypeName, string DBName)
        {
            // Same test as on insert but excluding the row being edited, so keeping its own code
            // or name is no clash. Editing 'A1' while keeping code 'A1' counts only other rows.
            string sql = "SELECT COUNT(*) FROM Y_PtypeGroup WHERE (Id='" + EscapeSqlLiteral(ptypeCode) + "' OR PtypeName='" + EscapeSqlLiteral(ptypeName) + "') AND Id!='" + EscapeSqlLiteral(ptypeId) + "'";
            return (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql) > 0;
        }

        /// <summary>
        /// 修改产品类别
        /// </summary>
        public override bool EditPtypeGroup(string ptypeId, string ptypeCode, string ptypeName, string comment, string DBName)
        {
            // Id itself can change: ptypeCode becomes the new key of the row found by ptypeId.
            string sql = string.Format(@"UPDATE Y_PtypeGroup SET Id='{0}',PtypeName='{1}',Comment='{2}' WHERE id='{3}'", EscapeSqlLiteral(ptypeCode), EscapeSqlLiteral(ptypeName), EscapeSqlLiteral(comment), EscapeSqlLiteral(ptypeId));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// 删除PtypeGroup
        /// </summary>
        public override bool DelPtypeGroup(string ptypeId, string DBName)
        {
            // Deletes the group and its stock-threshold rows in one batch; the result is true when
            // the helper reports more than zero affected rows.
            string sql = "DELETE FROM Y_PtypeGroup WHERE Id='" + EscapeSqlLiteral(ptypeId) + "' ";
            sql += "DELETE FROM Y_PtypeXGroup WHERE PtypeCode='" + EscapeSqlLiteral(ptypeId) + "' ";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so the value stays inside a '...' literal: a'b becomes a''b.
        /// Null returns null, which string concatenation turns into empty text.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Splits on dots and wraps each part in brackets after trimming spaces and any existing
        /// brackets, doubling a closing bracket inside. Both dbo.T_Sort and [dbo].[T_Sort] become
        /// [dbo].[T_Sort]. A null name throws.
        /// </summary>
        private static string QuoteSqlObjectName(string name)
        {
            return string.Join(".", name.Split('.').Select(p => "[" + p.Trim().TrimStart('[').TrimEnd(']').Replace("]", "]]") + "]"));
        }
    }
}
