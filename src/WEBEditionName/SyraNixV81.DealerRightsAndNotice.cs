/*
 * Reads and updates dealer permission and notice data in the database named by DBName, getting a
 * helper for each call from DBManager.SQLDBManger.getDbHelper. Query methods return a DataTable,
 * and command methods return the helper's integer result. SQL is built in one of two ways: named
 * parameters are passed to the helper, or caller values are spliced into the text after SqlEscape.
 * Many SQL fragments come from StringTable.GetString2 by numeric key and are joined with caller
 * values in a fixed order. No method here reads or writes fields, so calls need no particular
 * order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DBUtility.DBManager;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Text;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class SyraNixV81 : BaseWEBEditionName
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. it's
        /// becomes it''s. Null stays null, and concatenating a null string in C# adds nothing.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region 银行账户授权资料调用

        public override DataTable GetDealerBankSelector(string typeId, string UserId, string aparidd, string DBName)
        {
            string sqlselect = "";
            string strWhere = "";
            // Each code carries its own single quotes, because the whole constant is dropped into
            // an IN (...) list.
            const string accountID = "'Month:0', 'Daily:0', 'CCW:0', 'OnlinePaymentAccount:0', 'StoreAccount:0', 'ChequeAccount:0', 'PaymentAccount:0', 'PHAccount:0', 'GHAccount:0', 'PunishAccount:0', 'BankAccount:0'";
            const string commlength = "'Commodity:0', 'Brand:0', 'CommoditySerial:0', 'CommodityType:0', 'CommodityProuct:0', 'BankType:0'";
            DataTable dt = new DataTable();

            //账户授权
            if (typeId != "")
            {
                strWhere = string.Format("where 1=1 and a.Typeid in ("+accountID + ") and id <>@typeId and isa {0}", ">3");

            }
            if (typeId == "Prevending" || typeId == "AccBalance")
            {
                strWhere = "where 1=1 and Typeid='Summary:8'";
            }
            if (typeId == "Prevending" || typeId == "AccBalance")
            {
                strWhere += " and "+commlength +" not  ";
            }      
            else if (typeId.Length <= 5)
            {
                // Reached when typeId has five characters or fewer, e.g. "AB12" with length 4. A
                // null typeId throws at the Length check above, so callers must pass a string.
                strWhere = StringTable.GetString2(768177);
            }
            else
            {
                // Longer type ids use the account list, with the row whose id equals the bound
                // @typeId left out.
                strWhere = "where 1=1 and a.Typeid in (" + accountID + ") and id <>@typeId and isa > 3";
            }
            // These four fragments are spliced into every select prefix below, between the
            // branch-specific fragments.
            string IDS = StringTable.GetString2(403379);
            string CSEX = StringTable.GetString2(42495);
            string kstr = StringTable.GetString2(39003);
            string vstr = StringTable.GetString2(39022);
            // The "All" branch puts the literal text All into the prefix, so no lookup of the user
            // is needed.
            if (UserId == "All")
            {
                sqlselect = StringTable.GetString2(403400) + CSEX + StringTable.GetString2(403435) + vstr
                    + StringTable.GetString2(45219) + IDS + StringTable.GetString2(45181) + kstr
                    + StringTable.GetString2(768567) + IDS + StringTable.GetString2(41672) + UserId
                    + StringTable.GetString2(403658) + strWhere;
            }
            else
            {
                // Joins the admin row whose messageNo is UserId to its DealerLinkMan contact. That
                // contact's type then picks one of three prefixes: Dealer, a second type read from
                // StringTable, or any other value.
                string checkuserhigh = "select b.ContractTypeId from sysAdmin a left join DealerLinkMan b on a.Aparid=b.ContractId where a.messageNo=@UserId";
                string actypeid = DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(checkuserhigh, 0, new Dictionary<string, object> { { "@UserId", UserId } });
                if (actypeid == "Dealer")
                {
                    sqlselect = StringTable.GetString2(51580) + CSEX + StringTable.GetString2(403435) + vstr
                        + StringTable.GetString2(403705) + IDS + StringTable.GetString2(45181) + kstr
                        + StringTable.GetString2(657751) + strWhere;
                }
                else if (actypeid == StringTable.GetString2(2997))
                {
                    sqlselect = StringTable.GetString2(51580) + CSEX + StringTable.GetString2(403435) + vstr
                        + StringTable.GetString2(403705) + IDS + StringTable.GetString2(45181) + kstr
                        + StringTable.GetString2(657860) + strWhere;
                }
                else
                {
                    // Only this last branch splices the user id into the SQL text, so the id goes
                    // through SqlEscape first.
                    sqlselect = StringTable.GetString2(51580) + CSEX + StringTable.GetString2(403435) + vstr
                        + StringTable.GetString2(403956) + IDS + StringTable.GetString2(45181) + kstr
                        + StringTable.GetString2(768735) + IDS + StringTable.GetString2(41672) + SqlEscape(UserId)
                        + StringTable.GetString2(403658) + strWhere;
                }
            }
            // Only @typeId is bound here. The user id is either part of the prefix text or not
            // used at all.
            return DBManager.SQLDBManger.getDbHelper(DBName).sql_table_cm(sqlselect, dt, new Dictionary<string, object> { { "@typeId", typeId } });
        }
        #endregion

        #region 分行资料调用
        /// <summary>
        /// Callers get an empty DataTable with no columns, whatever arguments they pass.
        /// </summary>
        public override DataTable GetDealerBranchSelector(string strWhere, string order, string parid, string userid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }
        #endregion

        #region 货品分类权限
        public override int UpdateCommoditiesRights(string EditionName, string pcode, string zt, string userid, string DBName)
        {

            string spName = "P_DealerCommoditiesRights";
            IDataParameter[] parameters = {    
                             new SqlParameter("@spName", spName),
                            new SqlParameter("@userid", userid),
                            new SqlParameter("@pcode", pcode),
                        new SqlParameter("@zt", zt),
                        new SqlParameter("@EditionName", EditionName)
                        };

            bool result = DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure("WEB_Command", parameters);
            if (result)
                return 1;
            else
                return 1;
        }
        #endregion

        #region 银行账户权限
        public override int UpdateBankRights(string EditionName, string atypeid, string zt, string userid, string DBName)
        {
            string spName = "P_DealerBankRights";
            IDataParameter[] parameters = {    
                             new SqlParameter("@spName", spName),
                            new SqlParameter("@userid", userid),
                            new SqlParameter("@pcode", atypeid),
                        new SqlParameter("@zt", zt),
                        new SqlParameter("@EditionName", EditionName)
                        };

            bool result = DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure("WEB_Command", parameters);
            if (result)
                return 1;
            else
                return 1;
        }
        #endregion

        #region 分行账户权限
        /// <summary>
        /// Also goes through WEB_Command with the same five parameter names, naming
        /// p_DealerBranchRights as the target.
        /// </summary>
        public override int UpdateBranchRights(string EditionName, string pcode, string zt, string userid, string DBName)
        {
            string spName = "p_DealerBranchRights";
            IDataParameter[] parameters = {    
                             new SqlParameter("@spName", spName),
                            new SqlParameter("@userid", userid),
                            new SqlParameter("@pcode", pcode),
                        new SqlParameter("@zt", zt),
                        new SqlParameter("@EditionName", EditionName)
                        };

            bool result = DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure("WEB_Command", parameters);
            if (result)
                return 1;
            else
                return 1;
        }
        #endregion

        #region 权限复制
        /// <summary>
        /// strWhere is placed as raw text between two fragments, so the caller supplies the filter
        /// as valid SQL. Only the first table of the result set is returned.
        /// </summary>
        public override DataTable GetCopyDealerRightsList(string strWhere, string DBName)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append(StringTable.GetString2(322136) + strWhere + StringTable.GetString2(53672));

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        #endregion

        #region 收付款账户授权复制
        /// <summary>
        /// Replaces loginid's selectable-account rows with a copy of fromid's in one batch. The
        /// delete runs first, so if loginid equals fromid the source rows are gone before the
        /// insert and nothing is copied.
        /// </summary>
        public override int DeleteCopyRights(string loginid, string fromid, string DBName)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from 操作员交易时可选择的账户 where loginid=@loginid ");
            // The insert names no columns, so this select list must follow the table's column
            // order. @loginid fills the first column and the rest come from the source rows.
            strSql.Append("insert into 操作员交易时可选择的账户 " + "select @loginid,[TypeId] ,[ContractTypeId],[Balance] ,[Quantity] ,[MaxBalance] ,[MaxQuantity] ,[AlarmBalance] ,[AlarmQuantity],[DealerBalance],[DealerQuantity],[ServerBalance]  ,[ServerQuantity],Validated,CreatedBy,CreateTime,LastUpdatedBy,LastUpdateTime from 操作员交易时可选择的账户 where loginid=@fromid");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString(), new SqlParameter("@loginid", loginid), new SqlParameter("@fromid", fromid));
        }


        #endregion

        #region 常规资料授权复制
        /// <summary>
        /// Builds one batch from table fragments. loginid is spliced in six times and fromid three
        /// times, each escaped. The current time is formatted three times with the same format
        /// string.
        /// </summary>
        public override int CopyBasicRights(string loginid, string fromid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Concat(new string[] {
                StringTable.GetString2(323401), SqlEscape(loginid),
                StringTable.GetString2(323504), SqlEscape(loginid),
                StringTable.GetString2(323613), SqlEscape(loginid),
                StringTable.GetString2(323722), SqlEscape(loginid),
                StringTable.GetString2(323890), DateTime.Now.ToString(StringTable.GetString2(21939)),
                StringTable.GetString2(323927), SqlEscape(fromid),
                StringTable.GetString2(324018), SqlEscape(loginid),
                StringTable.GetString2(323890), DateTime.Now.ToString(StringTable.GetString2(21939)),
                StringTable.GetString2(324186), SqlEscape(fromid),
                StringTable.GetString2(324277), SqlEscape(loginid),
                StringTable.GetString2(323890), DateTime.Now.ToString(StringTable.GetString2(21939)),
                StringTable.GetString2(324445), SqlEscape(fromid),
                StringTable.GetString2(16329) }));
            // Returns whatever ExcueNoQuery reports for the whole batch.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        #endregion

        #region 经销商专属进货价权限
        /// <summary>
        /// Splices loginid twice and fromid once, each escaped. It ends with the same closing
        /// fragment that CopyBasicRights and UpdateDealerRights use.
        /// </summary>
        public override int CopyDealerPariceRights(string loginid, string fromid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(StringTable.GetString2(324536) + SqlEscape(loginid) + StringTable.GetString2(324645) + SqlEscape(loginid) + StringTable.GetString2(56688) + SqlEscape(fromid) + StringTable.GetString2(16329));

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        #endregion

        #region 经销商权限
        public override int UpdateDealerRights(string userid, string limittype, string limitvalue, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Values go in the order limitvalue, userid, limittype, each escaped and each between
            // its own fragments.
            strSql.Append(StringTable.GetString2(324801) + SqlEscape(limitvalue) + StringTable.GetString2(37522) + SqlEscape(userid) + StringTable.GetString2(37557) + SqlEscape(limittype) + StringTable.GetString2(16329));

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        #endregion

        #region 终端Tree列表
    

        /// <summary>
        /// Returns approved, validated contacts that have a CompanyNo, an Aparid and a non-empty
        /// Alias. It leaves out the contact whose messageNo equals the smallest messageNo among
        /// active admins, and any with Typeid 1800. isnull(Alias,'') treats a null Alias the same
        /// as an empty one.
        /// </summary>
        public override DataTable GetDealerMobileTree(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(@"select ContractId,ContractTypeId,Parid,Aparid from DealerLinkMan where messageNo not in (select min(messageNo) from sysAdmin where Status=1) and Approved=1 and CompanyNo is not null and Aparid is not null and isnull(Alias,'') != ''  and Validated=1 and Typeid !='1800' ");

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        #endregion
        #region SER部门Tree列表



        public override DataTable GetDealerSerTree(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Uses the GetDealerMobileTree filter plus IsA not 3 and five-character type ids.
            // Grouping by Aparid and Parid returns each pair once.
            strSql.Append(@"select Parid,Aparid from DealerLinkMan where messageNo not in (select min(messageNo) from sysAdmin where Status=1) and Approved=1 and CompanyNo is not null and Aparid is not null and isnull(Alias,'') != ''  and Validated=1 and IsA !=3  and length(Typeid)=5 group by Aparid,Parid");

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        #endregion
        #region 经销商公告
        /// <summary>
        /// Builds one filter and uses it twice: first for the total count returned through count,
        /// then for the requested page. A date bound is added only when that date is non-empty.
        /// Passing only begindate gives where Createtime&gt;='...'.
        /// </summary>
        public override System.Data.DataTable DealersNoticesList(int page, int pagesize, ref int count, string begindate, string enddate, string title, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            if (!string.IsNullOrEmpty(begindate) && string.IsNullOrEmpty(enddate))
            {
                strSql.Append("where Createtime>='" + SqlEscape(begindate) + "' ");
            }
            else if (string.IsNullOrEmpty(begindate) && !string.IsNullOrEmpty(enddate))
            {
                strSql.Append("where Createtime<='" + SqlEscape(enddate) + "' ");
            }
            else if (!string.IsNullOrEmpty(begindate) && !string.IsNullOrEmpty(enddate))
            {
                strSql.Append("where Createtime>='" + SqlEscape(begindate) + "' and Createtime<='" + SqlEscape(enddate) + "' ");
            }
            if (!string.IsNullOrEmpty(title))
            {
                // Starts with where if no date clause was written, otherwise with and. Each date
                // clause ends in a space, so the and joins cleanly.
                strSql.Append((strSql.Length == 0 ? "where " : "and ") + "Title like '%" + SqlEscape(title) + "%'");
            }
            else
            {
                strSql.Append("");
            }
            StringBuilder builder = new StringBuilder();
            builder.Append(StringTable.GetString2(325888) + strSql);
            // The first cell is cast to int, so the count fragment must yield an int value or the
            // cast throws.
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(builder.ToString());
            StringBuilder strSql1 = new StringBuilder();
            // Numbers rows by No, highest first, and keeps rows after (page-1)*pagesize up to
            // page*pagesize. For page 3 and pagesize 20 that is rows 41 to 60. Pages start at 1;
            // page 0 returns no rows.
            strSql1.Append(string.Format(@"select * from (Select Row_Number() OVER (ORDER BY No desc) RowNumber,[No] 编号 ,[Title] 标题  ,convert(nvarchar(10),[Begindate],111) as 起始时间  ,convert(nvarchar(10), [Enddate],111)  as 终止时间,convert(nvarchar(10), CreateTime,112) as 创建时间 
            from [DealerLinkNotice] {2}) t where t.RowNumber>({1}-1)*{0} and t.RowNumber<={1}*{0} order by t.RowNumber", pagesize, page, strSql));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql1.ToString()).Tables[0];
        }
        #endregion

        #region 新一轮公告
        public override int NewNotice(string noticeid, string title, string begindate, string enddate, string createtime, string content, string loginid, string imageBytes, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The insert names no columns, so the values must follow DealerLinkNotice's column
            // order. That order is noticeid, loginid, createtime, begindate, enddate, title,
            // content, imageBytes, the current time, then an empty string. Every caller value is
            // escaped.
            strSql.Append("insert into DealerLinkNotice values('" + SqlEscape(noticeid) + "','" + SqlEscape(loginid) + "','" + SqlEscape(createtime) + "','" + SqlEscape(begindate) + "','" + SqlEscape(enddate) + "','" + SqlEscape(title) + "','" + SqlEscape(content) + "','" + SqlEscape(imageBytes) + "','" + DateTime.Now.ToString(StringTable.GetString2(21939)) + "','')");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        #endregion
        
    }
}
