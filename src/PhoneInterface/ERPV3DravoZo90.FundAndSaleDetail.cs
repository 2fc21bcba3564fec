/*
 * Builds T-SQL text for phone-side reports and runs it against the database picked by DbName,
 * returning the DataTable the helper fills. The reports are a bill snapshot, a receivable and
 * payable summary per knowledge type, a sales detail list and a sales analysis by expense type.
 * The three report methods first call getUserPower, then splice extra JOIN and WHERE fragments
 * into the query when the permission strings it leaves are non-empty. All caller text goes through
 * EscapeSqlValue before being quoted into SQL. Comma-separated ID lists go through BuildSqlInList.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Globalization;
using System.Text;

namespace DBUtility.PhoneInterface
{
    public partial class ERPV3DravoZo90 : BasePhoneInterface
    {
        /// <summary>
        /// 获取单据信息快照数据
        /// </summary>
        /// <param name="DbName">数据库名</param>
        /// <param name="BillNumberID">单据编号ID</param>
        /// <returns></returns>
        public override DataTable GetBillLookFujin(string DbName, string BillNumberID)
        {
            // The approval join can repeat a bill once per approval row, so the outer GROUP BY
            // folds them back to one row per bill. The bill type comes from the first two
            // characters of Number, so Number "XS0001" looks up BillTypeID "XS".
            string sql = string.Format(@"select a.BillNumberID,a.Number,a.Checked,il.Description from( " +
                    "select BillNumberID, Number, BillID, NULL Remark, Checked_ AS Checked, ISNULL((select max(iscountersigned) from pub_Assistant_Approval where billid=base_billnumber.BillID and remark like '%会签%'),0) iscountersigned, 0 waiguan, Approval.State, 0 pishu, Approval.ID Approval_ID from Base_BillNumber " +
                    " left join Pub_Assistant_Approval Approval on Approval.IParentID = Base_BillNumber.BillID where 1 = 1) a " +
                    " LEFT JOIN Base_BillType il on il.BillTypeID=left(a.Number,2) "
                +" where a.BillNumberID='{0}'  group by a.BillNumberID,a.Number,a.Checked,a.Remark,il.Description ", EscapeSqlValue(BillNumberID)); 
            DataTable dt = new DataTable();
            // The result is whatever sql_table returns for the helper bound to DbName; dt is only
            // the table handed to it.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);
        }
        /// <summary>
        /// 获取往来单位应收应付报表
        /// </summary>
        /// <param name="DbName">数据库名</param>
        /// <param name="STypeID_">单据类型 2105和2106</param>
        /// <param name="BTypeID_">往来单位ID</param>
        /// <param name="j">1往来单位核算 2 往来卡片核算</param>
        /// <param name="CountNub">挂账原币</param>
        /// <param name="UserId">用户号</param>
        /// <param name="BNum">往来单位权限</param>
        /// <returns></returns>
        public override DataTable GetBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string CountNub, string UserId, string BNum)
        {
            // BNum is passed by ref, so the emptiness test below uses the value getUserPower
            // leaves, not the caller's argument.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            string str12 = "";
            string limitBTypeorETypeStr = "";
            if (UserId == "88")
            {
                str12 = "";
                limitBTypeorETypeStr = " ";
            }
            // This branch runs after the UserId check and sets both fragments again, so only BNum
            // decides whether the relation join is added.
            if (BNum == "")
            {
                str12 = "";
                limitBTypeorETypeStr = " ";
            }
            else
            {
                // str12 joins the employee relation table inside the inner query, and
                // limitBTypeorETypeStr repeats its conditions in WHERE. That keeps only knowledge
                // types whose balance rows belong to units assigned to this user.
                str12 = string.Format(" LEFT JOIN base_employeerelation em WITH(NOLOCK) ON a.btypeid = em.EIDetailID AND a.iparentid = em.EIParentID" +
                " AND em.UserID='{0}' and em.EmployeeType=0 and EIType=1", EscapeSqlValue(UserId));
                limitBTypeorETypeStr = string.Format(" AND em.UserID='{0}' and em.EmployeeType=0 and EIType=1", EscapeSqlValue(UserId));
            }
            strSql.Append("select min(ordernumber) as ordernumber,KTypeID,min(ItemType) as viewtype ,KTypeName,");
            strSql.Append(" sum(CAST(CAmount AS decimal(24,2))) as CAmount," + "sum(CAST(PreDiscountAmount AS decimal(24,2)))PreDiscountAmount," + "sum(CAST(DiscountAmount AS decimal(24,2))) AS DiscountAmount," + "sum(CAST(DebtAmount AS decimal(24,2))) AS DebtAmount,");
            strSql.Append(" sum(CAST(RecAmount AS decimal(24,2))) RecAmount");
            // The inner distinct list collects knowledge types. Each one is then joined back to
            // ICBalance to sum DAmount minus RecAmount, with nulls as 0, so DAmount 100 and
            // RecAmount 30 give a DebtAmount of 70. A missing ordernumber becomes 'zzzzzz', and
            // only its first three characters are kept.
            strSql.Append(@" from ( select isnull(k.ordernumber,'zzzzzz') ordernumber,0 as ItemType,k.KTypeID,k.KTypeName,0 as CAmount,0 as PreDiscountAmount,0 AS DiscountAmount,0 CDebtAmount ,0 as RecAmount  ,0 AS RecDebtAmount,sum(isnull(cast(l.damount as decimal(24,2)),0)-isnull(cast(l.recamount as decimal(24,2)),0)) AS DebtAmount from( " +
                "select distinct KTypeID,KTypeName,ordernumber from (select a.KTypeID,t.KTypeName,left(t.ordernumber,3) ordernumber, a.DAmount, a.RecAmount from ICBalance a left join Base_KnozledgeType t on a.KTypeID=t.KTypeID ");
            strSql.Append(" " + str12 + " ");
            // Rows whose BCashFlow equals j are excluded, both here and again in the outer join
            // condition.
            strSql.Append(" where STypeID='" + EscapeSqlValue(STypeID_) + "' and BCashFlow!=" + j + " " + limitBTypeorETypeStr + " ) k0 ) k");
            strSql.Append(" left join ICBalance l on k.KTypeID=l.KTypeID  where l.STypeID='" + EscapeSqlValue(STypeID_) + "' and BCashFlow!=" + j + " ");
            // A row matches when BTypeID_ equals either the unit column or the type column. The
            // result is sorted by ordernumber prefix, then by largest debt first.
            strSql.Append(" and (l.BTypeID='" + EscapeSqlValue(BTypeID_) + "' or l.STypeID='" + EscapeSqlValue(BTypeID_) + "')" +
                "  GROUP BY k.ordernumber,k.KTypeID,k.KTypeName  ) tab where 1=1 GROUP BY KTypeID,KTypeName,ordernumber ORDER BY case when isnull(ordernumber,'') = '' then '' else ordernumber end,DebtAmount desc");

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }
        /// <summary>
        /// 销售明细报表
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="SortID"></param>
        /// <param name="STypeID_"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="KTypeID_"></param>
        /// <param name="PTypeID_"></param>
        /// <param name="ETypeID"></param>
        /// <param name="BTypeID_"></param>
        /// <param name="UserId"></param>
        /// <param name="PNum"></param>
        /// <param name="BNum"></param>
        /// <param name="ENum"></param>
        /// <returns></returns>
        public override DataTable GetSaleDetaillxReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum)
        {
            // PNum, BNum and ENum are parameters passed by ref here, so getUserPower may replace
            // the values the caller supplied.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            string jointstr, str7, str8, str10;
            string limitBTypeorETypeStr = string.Empty;
            if (PNum == "")
            {
                str7 = " ";
                str8 = " ";
                limitBTypeorETypeStr = "";
            }
            else
            {
                // When product permissions apply, str7 joins the relation table for product rows
                // (EIType=2). str8 and limitBTypeorETypeStr add their conditions to WHERE.
                str7 = " LEFT JOIN base_employeerelation WITH(NOLOCK) ON b.ptypeid = base_employeerelation.EIDetailID  AND b.PGroupID = base_employeerelation.EIParentID  AND base_employeerelation.UserID='" + EscapeSqlValue(UserId) + "' and base_employeerelation.EmployeeType=0 and EIType=2";
                str8 = " AND base_employeerelation.EmployeeType=0";
                limitBTypeorETypeStr = " AND base_employeerelation.EIType=2";
            }
            if (BNum == "")
            {
                jointstr = " ";
                str10 = " ";
            }
            else
            {
                // jointstr opens an IN subquery on units assigned to the user. str10 holds its
                // closing conditions and parenthesis, so the two are appended together at the end
                // of the WHERE clause.
                jointstr = " AND b.btypeid in (select BR.EIDetailID from base_employeerelation BR where BR.UserID='" + EscapeSqlValue(UserId) + "'";
                str10 = " and BR.EmployeeType=0 and BR.EIType=1)";
            }

            strSql.Append(
           @"SELECT b.VchDate,b.vchcode,b.billcode,b.ptypeid,b.Standard,b.UnitID,b.alias,b.Qty,
                        b.UCostPrice,b.UCostMoney,b.StockUnitCost,b.StockCost,b.UPrice,b.UnTaxAmount, 
                        b.Tax,b.UTaxAmount,b.UDiscounteRate,b.UDiscounteAmount,b.BDiscounteAmount,
                        b.UDiscounteTaxAmount,b.UDiscounteTax,b.BDebtAmount,b.UDebtAmount,b.BDebtTax,
                        b.UDebtTax,b.Seq,b.Remark,b.Deleted,b.XPrice,(select btypename from base_btype where btypeid = b.btypeid) btypename,
                        p.PTypeName,(select KTypeName from Base_KnozledgeType where KTypeID = b.KTypeID) ktypename,b.WarehouseID,
                        (select DTypeName from DepartmentApp where DTypeID = b.DTypeID) dtypename,b.DTypeID,
                        (select ETypeName from EmployeeApp where ETypeID = b.ETypeID) etypename,b.ETypeID,b.SortNumber,
                        csd1.Description salesman,csd2.Description salesmanman,csd3.Description salesmanman2," +
           " (replace(replace(replace(replace(replace(replace(replace (b.UCostMoney,'a',''),'A',''),'I',''),'O',''),'B',''),'N',''),'l','')) ccostmoney" +
           " FROM ICStockD_HJSum b WITH (NOLOCK)  left join base_propertydata p WITH (NOLOCK)  on  p.PTypeid=b.PTypeId");
            strSql.Append(" " + str7 + " ");
            strSql.Append("  left join base_employeedata csd1 on  csd1.EID=b.salesmanid   left join base_employeedata csd2 on  csd2.EID=b.salesmanman"
                + " left join base_employeedata csd3 on  csd3.EID=b.salesmanman2     WHERE 1=1 ");
            // Dates are compared as quoted literals, with both ends inclusive.
            strSql.Append("  and b.vchdate>='" + EscapeSqlValue(BeginDate) + "' and b.vchdate<='" + EscapeSqlValue(EndDate) + "'");
            // Each filter list is normalised by BuildSqlInList, so numeric IDs stay bare and any
            // other item is quoted.
            strSql.Append(" and b.PTypeid in (" + BuildSqlInList(PTypeID_) + ") and b.BTypeid in (" + BuildSqlInList(BTypeID_) + ")");
            strSql.Append(" and b.KTypeid in (" + BuildSqlInList(KTypeID_) + ") and b.ETypeid in (" + BuildSqlInList(ETypeID) + ")");
            strSql.Append(" " + str8 + " " + jointstr + " ");
            strSql.Append(" " + limitBTypeorETypeStr + " " + str10 + " ");
            // SortNumber is converted to int so that, for example, "10" sorts after "9" rather
            // than before it.
            strSql.Append(" ORDER BY b.vchdate,convert(int,b.SortNumber),b.vchcode,b.seq ");
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
            return dt;
        }

        /// <summary>
        /// 销售分析表
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="STypeID_"></param>
        /// <param name="ATypeID_"></param>
        /// <param name="UserID"></param>
        /// <param name="dtTotal"></param>
        /// <returns></returns>
        public override DataTable GetATypeTotalDetailList(string DbName, string BeginDate, string EndDate, string STypeID_, string ATypeID_, string UserID, ref DataTable dtTotal)
        {
            getUserPower(DbName, UserID, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);


            StringBuilder strSql = new StringBuilder();
            string str = "";

            //查询费用对应的类别
            string strSTypeIDindex = string.Format("select isnull(AppTypeMap,'') AppTypeMap from Base_AppTypeMap where AppType='{0}'", EscapeSqlValue(ATypeID_));
            DataTable dt = new DataTable();
            // The expense type is looked up in Base_AppTypeMap first. Only the first row is used,
            // and if no row matches, ATypeID_ keeps the caller's value.
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSTypeIDindex, dt);
            if (dt.Rows.Count > 0)
            {
                ATypeID_ = dt.Rows[0][0].ToString();

            }

            if (UserID == "88")
            {
                str = " ";
            }
            // str ends up blank on both branches and is spliced into the property-data subquery
            // filter.
            if (ANum == "")
            {
                str = " ";
            }
            else
            {
                str = "";
            }


            strSql.Append(@"SELECT v.STypeAppID ATypeID,v.AccountTypeName,v.SortGradeName,
v.BTypeName,v.PTypeName,v.PCategoryName,v.TypeName,
sum(v.Amount) AS Amount
FROM ( ");
            strSql.Append(@"SELECT a.STypeAppID,df.TypeName+e.EName AccountTypeName,base_sortgrade.SortGradeName,
bt.BTypeName,pt.PTypeName,s.PCategoryName, ef.TypeName+e.EName AS TypeName,
sum(a.Amount) AS Amount
FROM ( ");
            // Three sources are stacked: balance expense amounts, sales amounts and negated return
            // amounts. A sale of 500 with a return of 80 therefore nets to 420 for the same keys.
            strSql.Append("select * from (select STypeID AS STypeAppID,0 SortGradeID,BTypeID,PTypeID,PCategoryID,ETypeID,EXAmount Amount from ICBalance");
            strSql.Append(" union all select SExpenseID AS STypeAppID,0 SortGradeID,BTypeID,PTypeID,PCategoryID,ETypeID,SalesAmount as Amount from ICSale");
            strSql.Append(" UNION ALL SELECT SExpenseID AS STypeAppID,0 SortGradeID,BTypeID,PTypeID,PCategoryID,ETypeID,-ReturnAmount Amount from ICSaleD");
            strSql.Append(") u where u.STypeAppID='" + EscapeSqlValue(ATypeID_) + "'");
            // SortGradeID is the constant 0 in every union branch, so only the sort-grade row with
            // ID 0 can join.
            strSql.Append(")a LEFT JOIN base_sortgrade ON a.SortGradeID=base_sortgrade.SortGradeID ");
            strSql.Append(@" LEFT JOIN Base_TypeData df ON df.TypeID=9 and df.ID=base_sortgrade.AccountTypeID
			LEFT JOIN Base_TypeData ef ON ef.TypeID=3 and ef.ID=base_sortgrade.ETypeID" +
            " left join(select teid,ename,etypeid from base_employee where 1=1 AND deleted=0)e on e.teid=base_sortgrade.EID ");
            strSql.Append("LEFT JOIN (select ptypeid,ptypename from base_propertydata where 1=1 " + str + ")pt" + " on pt.ptypeid=a.ptypeid ");
            // The union adds a pseudo unit for each parent group, keyed by the negated iparentid.
            // A balance row with btypeid -5 therefore matches the group with iparentid 5.
            strSql.Append("left join (select BTypeID,BTypeName from base_btype WHERE 1=1 " +
            "UNION ALL select convert(numeric,-iparentid) as BTypeID,'公司级往来单位' as BTypeName from Base_BTypeParent  where isnull(Deleted,0)=0 GROUP BY iparentid)bt " +
            "on bt.btypeid=a.btypeid ");
            strSql.Append(" LEFT JOIN Base_PropertyType s ON a.PCategoryID = s.PCategoryID ");
            strSql.Append("GROUP BY a.STypeAppID,df.TypeName+e.EName ,base_sortgrade.SortGradeName,     " +
            "  bt.BTypeName   ,    " +
            "  pt.PTypeName ," +
            "  s.PCategoryName   , " +
            "ef.TypeName+e.EName" +
            ") v  ");
            // BeginDate and EndDate restrict only this profit subquery. The summed amounts in v
            // come from the union above with no date filter.
            strSql.Append(" LEFT JOIN ( select PCategoryName,PTypeName,BTypeName,SortGradeName,sum(sqty*UprofitPrice) as ProfitPrice,sum(SQty) as SQty FROM " +
            "ICStockD_HJSum WHERE VchDate between '" + EscapeSqlValue(BeginDate) + "' and '" + EscapeSqlValue(EndDate) + "' " + "  GROUP BY PCategoryName,PTypeName,BTypeName,SortGradeName ) w");
            strSql.Append(" ON v.BTypeName=w.BTypeName" +
            " AND v.PCategoryName=w.PCategoryName AND v.PTypeName=w.PTypeName AND v.SortGradeName=w.SortGradeName ");
            // w contributes no output columns. Its profit and quantity sums only keep a group in
            // HAVING when the amount nets to zero but stock activity exists.
            strSql.Append("GROUP BY v.STypeAppID,v.AccountTypeName,v.SortGradeName,v.BTypeName,v.PTypeName,v.PCategoryName,v.TypeName HAVING sum(v.Amount) != 0 or SUM(w.ProfitPrice)!=0 or SUM(w.SQty)!=0 ");
            strSql.Append(" order BY TypeName,BTypeName,PTypeName,PCategoryName,Amount desc");
            DataTable dtResult = new DataTable();
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dtResult);
        }

        private static string EscapeSqlValue(string value)
        {
            // A null input is returned as null. Otherwise single quotes are doubled, so O'Neil
            // becomes O''Neil for use inside a quoted literal.
            return value == null ? null : value.Replace("'", "''");
        }

        private static string BuildSqlInList(string ids)
        {
            // A null or empty list is returned as given, so the caller's IN clause receives it
            // unchanged.
            if (string.IsNullOrEmpty(ids))
            {
                return ids;
            }
            // Splitting on commas means a comma inside a quoted item still divides it.
            string[] items = ids.Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                string item = items[i].Trim();
                decimal number;
                if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
                {
                    // An already quoted item is unquoted, its doubled quotes are collapsed, and
                    // then it is re-escaped and re-quoted. "'a''b'" comes back as "'a''b'" instead
                    // of gaining extra quotes.
                    item = "'" + EscapeSqlValue(item.Substring(1, item.Length - 2).Replace("''", "'")) + "'";
                }
                else if (!decimal.TryParse(item, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
                {
                    item = "'" + EscapeSqlValue(item) + "'";
                }
                items[i] = item;
            }
            return string.Join(",", items);
        }
    }
}
