/*
 * Reads and writes a bill's promotion data in SQL Server tables through the DBName-selected
 * helper, building every statement as formatted text with values passed through EscapeSqlValue.
 * The Create* methods make sure the Promo_E and Promo_P_List tables exist, and the save and insert
 * paths call them, along with CreatPromoStock, CreatePromoBtype and CreatePromoPtype, before they
 * copy rows. Those copies take master rows from BType, Promo_Site, Promo_P and ImportWaysOfGiving
 * and tag them with a bill number. GetPromoEtype and SavePromoGive can first add rows, then return
 * one page of rows plus a total count through a ref parameter. The same region also looks up login
 * data and updates users.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using Model;
using System.Data.SqlClient;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionRepository : BaseWEBEditionName
    {
        #region  促销加强版
        /// <summary>
        /// Updates one or two columns of the Promo_B rows that match a BTypeID and bill number.
        /// Column names go through QuoteSqlColumnName and values through EscapeSqlValue. The result
        /// is true when the helper reports a positive count.
        /// </summary>
        public override bool SetPromoptype(string typeid, string fieldValue, string fieldName, string fieldValue2, string fieldName2, string billNumberID, string DBName)
        {
            string sqlUpdate = string.Format("UPDATE Promo_B Set {0}='{1}' WHERE BTypeID='{2}' AND BillNumberID='{3}'", QuoteSqlColumnName(fieldName), EscapeSqlValue(fieldValue), EscapeSqlValue(typeid), EscapeSqlValue(billNumberID));
            if (!string.IsNullOrEmpty(fieldValue2))
            {
                // T-SQL accepts the second UPDATE written right after the first with no separator,
                // so both run as one batch. The second column is updated only when fieldValue2 is
                // non-empty.
                sqlUpdate += string.Format("UPDATE Promo_B Set {0}='{1}' WHERE BTypeID='{2}' AND BillNumberID='{3}'", QuoteSqlColumnName(fieldName2), EscapeSqlValue(fieldValue2), EscapeSqlValue(typeid), EscapeSqlValue(billNumberID));
            }
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlUpdate) > 0;
        }
        /// <summary>
        /// 创建促销人员表
        /// </summary>
        public bool CreatePromoEtype(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            string str_count = "0";
            string sqlCheckProcedure = @"select object_id(N'Promo_E') ";
            // GetFirstCell's result is turned into text so that StringPlus.Check can compare it
            // with "0" and decide whether to stop early.
            str_count = DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCheckProcedure).ToString();
            if (StringPlus.Check(str_count, "0"))
            {
                return true;
            }
            strSql = new StringBuilder();
            // Because of the IF OBJECT_ID guard, the batch drops any Promo_E that already exists
            // before CREATE TABLE runs, so any rows in it are lost on this path.
            strSql.Append(@"IF OBJECT_ID ('Promo_E') IS NOT NULL DROP TABLE Promo_E");
            strSql.Append(@" CREATE TABLE [dbo].[Promo_E](");
            strSql.Append(@"[BillNumberID] [nvarchar](20) NOT NULL DEFAULT (''),");
            strSql.Append(@"[ETypeID] [nvarchar](10) NOT NULL DEFAULT (''),");
            strSql.Append(@"[EFullName] [nvarchar](50) NULL DEFAULT (''),");
            strSql.Append(@"[Datelastedit] [datetime] NULL DEFAULT (''),");
            strSql.Append(@"[UserID] [nvarchar](20) DEFAULT (''),");
            strSql.Append(@"[ICardNumber] [nvarchar](50) DEFAULT (''),");
            strSql.Append(@"[IsCheck] [int] DEFAULT ((0)),");
            strSql.Append(@") ON [PRIMARY]");
            int iAff = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
            // The method returns true whatever the helper reports.
            return true;
        }
        /// <summary>
        /// 根据销售类型得到员工
        /// </summary>
        public bool GetNoEmployee(string btypeid, string billNid, string DBName)
        {
            try
            {
                // btypeid holds entries split by ';', and the id is the text before the first ','
                // in each entry. For example, "A1,x;B2,y" gives "(BTypeID='A1') OR
                // (BTypeID='B2')". An entry with no ',' makes Substring throw, and the catch then
                // returns false.
                string[] arrstr = btypeid.Split(';');
                string str = string.Empty;
                for (int i = 0; i < arrstr.Length; i++)
                {
                    string str1 = arrstr[i].Substring(0, arrstr[i].IndexOf(','));
                    // An entry that StringPlus.Check matches against "10100" adds the condition
                    // BTypeID='0' in place of its own id.
                    if (StringPlus.Check(str1, "10100"))
                    {
                        str += string.Format("{0}(BTypeID='{1}')", str.Length == 0 ? "" : " OR ", 0);
                        continue;
                    }
                    if (str.Length == 0)
                    {
                        str += string.Format("(BTypeID='{0}')", EscapeSqlValue(str1));
                    }
                    else
                    {
                        str += string.Format(" OR (BTypeID='{0}')", EscapeSqlValue(str1));
                    }
                }
                string sqlQuery = string.Format(@"SELECT distinct BTypeID,BTypeFullName,DateLastEdit,UserID FROM BType WHERE {0}", str);
                DataTable dtBtype = DBManager.SQLDBManger.getDbHelper(DBName).Query(sqlQuery).Tables[0];
                string strInsert = string.Empty;
                for (int i = 0; i < dtBtype.Rows.Count; i++)
                {
                    // One INSERT is added for each distinct BType row found. The row values go
                    // into the statement as they stand, and only the bill number is escaped.
                    strInsert += string.Format("INSERT INTO Promo_E (BillNumberID,EFullName,ETypeID,DateLastEdit,UserID)VALUES('{0}','{1}','{2}','{3}','{4}');", EscapeSqlValue(billNid),
                         dtBtype.Rows[i]["BTypeFullName"], dtBtype.Rows[i]["BTypeID"], dtBtype.Rows[i]["DateLastEdit"], dtBtype.Rows[i]["UserID"]);
                }
                return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strInsert) > 0;
            }
            catch
            {
                return false;
            }
        }
        public override DataTable GetPromoEtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            // Makes sure Promo_E exists before the insert and the paged select. When btypeid is
            // given, the matching BType rows are added first, and if that step fails an empty
            // table is returned.
            bool res = CreatePromoEtype(DBName);
            if (!string.IsNullOrEmpty(btypeid))
            {
                if (!GetNoEmployee(btypeid, billNid, DBName))
                {
                    return DataTableHolder.Empty;
                }
            }
            // page works as a row offset, not a page index. For example, page=20 and pagesize=10
            // select rows 21 to 30, ordered by DateLastEdit with the newest first.
            string strLoginid = string.Format(@"SELECT PromoEmp.* FROM (SELECT ROW_NUMBER () OVER ( ORDER BY DateLastEdit DESC) rowcount,Promo_E.* FROM Promo_E WHERE BillNumberID='{2}') as PromoEmp WHERE PromoEmp.rowcount BETWEEN {0} AND {1}",
                page + 1, page + pagesize, EscapeSqlValue(billNid));
            string strSql = string.Format(@"Select  count(*) from Promo_E where  BillNumberID='{0}'", EscapeSqlValue(billNid));
            // The count covers every Promo_E row for the bill, not just the page, and the cast
            // assumes the helper returns a boxed int.
            count = (int)DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql);
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(strLoginid).Tables[0];
        }
        public override bool DelPromoEtype(string typeid, string billNumberID, string DBName)
        {
            // Removes one employee, matched by ETypeID, from the given bill. The result is true
            // only when the helper reports a positive count.
            string strSql = string.Format("DELETE FROM [Promo_E] WHERE [ETypeID]='{0}' AND [BillNumberID]='{1}'", EscapeSqlValue(typeid), EscapeSqlValue(billNumberID));
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }
        /// <summary>
        /// 促销数据插入所有促销表
        /// </summary>
        public override bool InsertIntoPromo(string billNumberID, string DBName)
        {
            // All five promo tables are made sure to exist first, so the INSERT batch below finds
            // its target tables. The results of these create calls are not checked.
            bool r_stock = CreatPromoStock(DBName);
            bool r_b = CreatePromoBtype(DBName);
            bool r_p = CreatePromoPtype(DBName);
            bool r_emp = CreatePromoEtype(DBName);
            bool r_list = CreatePromoPtype_List(DBName);
            string billId = EscapeSqlValue(billNumberID);
            // Five INSERT ... SELECT statements run as one batch. Promo_P_List and Promo_PTO_P
            // copy this bill's Promo_P goods. Promo_B copies the BType rows with IsUserr='0' that
            // are not deleted. Promo_Stock copies every Promo_Site row. Promo_ImportWaysOfGiving
            // copies ImportWaysOfGiving rows with Flag <= 2. Every copied row is stamped with the
            // bill number.
            string strCopySql = string.Format("INSERT INTO Promo_P_List(BillNumberID,PromoGoodsID,PromoGoodsUnitID) SELECT '{0}',GoodsID,UnitID FROM Promo_P  WHERE BillNumberID='{0}';", billId)
            + string.Format("INSERT INTO Promo_B (BillNumberID,BTypeID,BTypeFullName,IsAccordance,DisXCount,DisXFold,DateLastEdit,BTypeType,UserID)(SELECT '{0}',BTypeID,BTypeFullName,IsAccordance,DisXCount,DisXFold,DateLastEdit,BTypeType,UserID FROM BType WHERE IsUserr = '0' AND IsDelete=0);", billId) +
                string.Format("INSERT INTO Promo_Stock (BillNumberID,BTypeID,SiteCode,SiteFullName,DateLastEdit,Remark,UserID,IsCheck) SELECT '{0}',BTypeID,SiteCode,SiteFullName,DateLastEdit,Remark,UserID,IsCheck FROM Promo_Site;", billId) +
                string.Format("INSERT INTO Promo_ImportWaysOfGiving (BillNumberID,DetailGuid,DateLastEdit,Flag,TypeFullName,SupTypeFullName,TypeID,SupTypeID,ExecutePoliciesOfTime,PendingPoliciesOfTime,IntentionDegree,NumberofCustomers,LimitGift,DiscountRatio,Details,LimitGift2) SELECT '{0}',SDetailID,getdate (),Flag,STypeFullName,SupTypeFullName,STypeID,SupTypeID,ExecutePoliciesOfTime,PendingPoliciesOfTime,IntentionDegree,NumberofCustomers,LimitGift,DiscountRatio,Details,LimitGift2 FROM ImportWaysOfGiving WHERE Flag <= 2", billId) +
                string.Format("INSERT INTO Promo_PTO_P (BillNumberID, GoodsID, GiftNumber, GiftAmount, ConversionFactor, CheXiaoID, XiaPiID, IsCheck, GoodsPackSpec, GoodsOfState, GoodsOfType, PromoReplaceSql, PromoReplaceSqlTitle) SELECT '{0}',GoodsID, GiftNumber, GiftAmount, FigureGS, CheXiaoID, XiaPiID, IsCheck, GoodsPackSpec, GoodsOfState, GoodsOfType, PromoReplaceSql, PromoReplaceSqlTitle FROM Promo_P WHERE BillNumberID = '{0}'", billId);
            int r_list2 = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strCopySql);
            return r_list2 > 0;
        }
        /// <summary>
        /// 判断是否已经从Promo_Ptype从复制过数据
        /// </summary>
        public override bool BoolPtomoPtype(string billNumberId, string DBName)
        {
            // True when Promo_Ptype already holds at least one row for the bill.
            string sql = string.Format("SELECT COUNT(*) FROM Promo_Ptype WHERE BillNumberID='{0}'", EscapeSqlValue(billNumberId));
            return Convert.ToInt32(DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql)) > 0;
        }

        /// <summary>
        /// 插入和编辑促销承诺页面 保存操作
        /// </summary>
        /// <param name="check">已选择商品列表</param>
        /// <param name="txtbfullname">批准人全称</param>
        /// <param name="loginid">批准人ID</param>
        public override bool AddSavePeriod(string check,
            string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid,
             string billnumberId, string loginid, string DBName)
        {
            bool r_stock = CreatPromoStock(DBName);
            bool r_b = CreatePromoBtype(DBName);
            bool r_p = CreatePromoPtype(DBName);
            bool r_emp = CreatePromoEtype(DBName);
            bool r_list = CreatePromoPtype_List(DBName);
            // Stock, sales type and employee rows are copied for the bill before the PromoOthers
            // row is written.
            bool r_Stock = SavePromoStock(billnumberId, DBName);
            bool r_btype = SavePromoBtype(billnumberId, DBName);
            bool r_employee = SavePromoEmploee(billnumberId, DBName);
            // GoodsCount is the number of comma-separated entries in check. For example, "a,b,c"
            // gives 3, and an empty string still gives 1 because Split returns one empty element.
            string[] strArr = check.Split(',');
            // The Fall column gets the value returned by SavePromoPtype. That call runs while the
            // arguments are built, so the goods are copied into Promo_Ptype before this INSERT
            // executes, and Fall holds the bill's total Promo_Ptype row count. DateLastEdit is the
            // short date text with any ':' removed.
            string strSql = string.Format(@"insert PromoOthers
                                                    (BillNumberID ,
                                                      PromoID ,
                                                      FullName ,
                                                      LoginID ,
                                                      DateLastEdit ,
                                                      DateStart ,
                                                      DateEnd ,
                                                      GoodsCount ,
                                                      ChangeGoods ,
                                                      Tiem ,
                                                      Time2 ,
                                                      Fall ,
                                                      CuXiaoDesge ,
                                                      RecordTime)values('{0}','{1}','{2}','{3}','{4}','{5}','{6}',{7},'{8}','{9}','{10}','{11}','{12}','{13}')",
                    EscapeSqlValue(billnumberId), EscapeSqlValue(billNid), EscapeSqlValue(txtbfullname), EscapeSqlValue(loginid), DateTime.Now.ToShortDateString().Replace(":", ""), EscapeSqlValue(pmStartDate), EscapeSqlValue(pmEndDate), strArr.Length, EscapeSqlValue(check), EscapeSqlValue(strdatename), EscapeSqlValue(enddatename),
                    SavePromoPtype(billnumberId, DBName), EscapeSqlValue(rsRemark), DateTime.Now);
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }
        /// <summary>
        /// 编辑促销承诺页面 点保存
        /// </summary>
        public override bool EditSavePeriod(string check,
            string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid,
            string billnumberId, string LoginId, string DBName)
        {
            bool r_stock = CreatPromoStock(DBName);
            bool r_b = CreatePromoBtype(DBName);
            bool r_p = CreatePromoPtype(DBName);
            bool r_emp = CreatePromoEtype(DBName);
            bool r_list = CreatePromoPtype_List(DBName);
            // The bill's existing PromoOthers row is deleted first, so saving replaces it instead
            // of adding a second one.
            string sqlInWish = string.Format("DELETE FROM PromoOthers WHERE BillNumberID='{0}'", EscapeSqlValue(billnumberId));
            int r_IN = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlInWish);
            bool r_Stock = SavePromoStock(billnumberId, DBName);
            bool r_btype = SavePromoBtype(billnumberId, DBName);
            bool r_employee = SavePromoEmploee(billnumberId, DBName);
            string[] strArr = check.Split(',');
            // Unlike AddSavePeriod, this maps billnumberId to BillNumberID and billNid to PromoID,
            // writes GoodsCount as quoted text, and leaves FullName, DateLastEdit and RecordTime
            // unset.
            string strSql = string.Format(@"insert PromoOthers (LoginID,ChangeGoods,GoodsCount,DateStart,DateEnd,Tiem,Time2,CuXiaoDesge,Fall,BillNumberID,PromoID)
                values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}')",
                EscapeSqlValue(LoginId), EscapeSqlValue(check), strArr.Length, EscapeSqlValue(pmStartDate), EscapeSqlValue(pmEndDate), EscapeSqlValue(strdatename), EscapeSqlValue(enddatename), EscapeSqlValue(rsRemark), SavePromoPtype(billnumberId, DBName), EscapeSqlValue(billnumberId), EscapeSqlValue(billNid));
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }
        /// <summary>
        /// 保存中转表的数据到促销人员 促销商品表中
        /// </summary>
        public int SavePromoPtype(string billNumberId, string DBName)
        {
            // Copies this bill's Promo_P goods into Promo_Ptype, stamped with the current time and
            // with FigureGS stored as ConversionFactor.
            string sql = string.Format(@"INSERT INTO Promo_Ptype(BillNumberID, GoodsID, GiftNumber, GiftAmount, ConversionFactor, 
                CheXiaoID, XiaPiID, IsCheck,GoodsPackSpec,GoodsOfState,GoodsOfType,DateLastEdit, PromoReplaceSql, PromoReplaceSqlTitle)
                SELECT '{0}', GoodsID, GiftNumber, GiftAmount, FigureGS, CheXiaoID, XiaPiID, IsCheck,GoodsPackSpec,GoodsOfState,GoodsOfType,'{1}', PromoReplaceSql, PromoReplaceSqlTitle FROM Promo_P where BillNumberID='{0}'", EscapeSqlValue(billNumberId), System.DateTime.Now);
            int inserted = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            string sqlSelect = string.Format("SELECT COUNT(ID) AS ID FROM Promo_Ptype WHERE BillNumberID='{0}'", EscapeSqlValue(billNumberId));
            // The method returns the total number of Promo_Ptype rows for the bill, including rows
            // copied by earlier calls, not just the rows inserted now.
            return Convert.ToInt32(DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlSelect));
        }
        /// <summary>
        /// 保存促销仓库表
        /// </summary>
        public bool SavePromoStock(string billNumberId, string DBName)
        {
            // Copies every Promo_Site row under this bill number, with no filter, and always
            // returns true.
            string sql = string.Format(@"INSERT Promo_Stock (BillNumberID,BTypeID,SiteCode,SiteFullName,DateLastEdit,Remark,UserID,IsCheck) 
                                            SELECT '{0}',BTypeID,SiteCode,SiteFullName,'{1}',Remark,UserID,IsCheck FROM Promo_Site", EscapeSqlValue(billNumberId), System.DateTime.Now);
            int inserted = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            return true;
        }
        /// <summary>
        /// 保存促销抽取销售类型
        /// </summary>
        public bool SavePromoBtype(string billNumberID, string DBName)
        {
            // Copies the BType rows with IsUserr='0' and IsDelete=0 as the bill's sales types,
            // stamped with the current time. The method always returns true.
            string sql = string.Format("INSERT Promo_B (BillNumberID,BTypeID,BTypeFullName,IsAccordance,DisXCount,DisXFold,DateLastEdit,BTypeType,UserID)    SELECT '{0}',BTypeID,BTypeFullName,IsAccordance,DisXCount,DisXFold,'{1}',BTypeType,UserID FROM BType WHERE IsUserr ='0' AND IsDelete=0", EscapeSqlValue(billNumberID), System.DateTime.Now);
            int i = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            return true;
        }
        /// <summary>
        /// 保存促销员工表 需要销售类型表的业务员
        /// </summary>
        public bool SavePromoEmploee(string billNumberID, string DBName)
        {
            // BType rows with IsUserr='1' are treated as employees: BTypeFullName becomes
            // EFullName and BTypeID becomes ETypeID in Promo_E.
            string sql = string.Format("INSERT [Promo_E] (BillNumberID,EFullName,ETypeID,DateLastEdit,UserID) SELECT '{0}',BTypeFullName,BTypeID,'{1}',UserID FROM BType WHERE IsUserr = '1' AND IsDelete = '0'", EscapeSqlValue(billNumberID), System.DateTime.Now);
            int i = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            return true;
        }
        public bool SavePromoRule_list(string billNumberID, string DBName)
        {
            // Only {1}, the escaped bill number, appears in the text, so the time passed as {0}
            // has no effect.
            string sql = string.Format("UPDATE  Promo_RuleS SET [IsCheck]=0 where BillNumberID='{1}'", System.DateTime.Now, EscapeSqlValue(billNumberID));
            // If at least one existing rule row was reset to IsCheck=0, nothing is copied.
            // Otherwise the rules for the bill are copied from Promo_RuleS_Task. The method
            // returns true in both cases.
            if (!(DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0))
            {
                string sqlInset = string.Format("INSERT Promo_RuleS(BillNumberID,RuleID,FullName,IsCheck,DateLastEdit) SELECT '{0}',RuleID,FullName,IsCheck,'{1}' FROM Promo_RuleS_Task where BillNumberID='{0}'", EscapeSqlValue(billNumberID), System.DateTime.Now);
                int i = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlInset);
            }
            return true;
        }

        /// <summary>
        /// 清空所有促销仓库表数据
        /// </summary>
        public override bool ClearPromo(string DBName)
        {
            // Empties five promo tables for every bill, one statement at a time. Promo_PTO_P,
            // Promo_ImportWaysOfGiving and PromoOthers are left as they are. The method returns
            // true whatever the row counts are.
            string clearSql = string.Format(@"DELETE Promo_Stock WHERE 1=1");
            int stockRows = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(clearSql);
            clearSql = string.Format(@"DELETE Promo_B WHERE 1=1");
            int btypeRows = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(clearSql);
            clearSql = string.Format(@"DELETE Promo_Ptype WHERE 1=1");
            int ptypeRows = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(clearSql);
            clearSql = string.Format(@"DELETE Promo_P_List WHERE 1=1");
            int listRows = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(clearSql);
            clearSql = string.Format(@"DELETE Promo_E WHERE 1=1");
            int employeeRows = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(clearSql);
            return true;
        }
        /// <summary>
        /// 得到登录人数据
        /// </summary>
        /// <param name="name">登录名</param>
        /// <param name="type">类型</param>
        /// <param name="tel">电话</param>
        public override DataTable GetLoginData(string imie, string name, string type, string tel, string virual, string DbName)
        {
            // Each non-empty argument is trimmed and added as an AND equality filter on BType. For
            // example, name "X" with the other arguments empty gives WHERE (UpOtherUserId null or
            // '') AND BTypeFullName='X'.
            string condition = "";
            string count = "";
            if (!string.IsNullOrEmpty(name))
            {
                condition = condition + " AND BTypeFullName='" + EscapeSqlValue(name.Trim()) + "'";
            }
            if (!string.IsNullOrEmpty(type))
            {
                condition = condition + " AND BTypeType='" + EscapeSqlValue(type.Trim()) + "'";
            }
            if (!string.IsNullOrEmpty(tel))
            {
                condition = condition + " AND BTypePhone='" + EscapeSqlValue(tel.Trim()) + "'";
            }
            if (!string.IsNullOrEmpty(imie))
            {
                condition = condition + " AND BTypeIMEI='" + EscapeSqlValue(imie.Trim()) + "'";
            }
            count = " (DT_User.UpOtherUserId is null or DT_User.UpOtherUserId='' ) ";
            // TOP 1 returns at most one matching BType row. LEFT JOIN ShopSite on 1=1 pairs it
            // with a ShopSite row to fill SitesID. With no match, the table has no rows.
            string sql = @"select * from ( SELECT top 1 BType.BTypeID,BType.BTypeFullName,BType.BTypePassword,ShopSite.SiteCode AS SitesID FROM  BType WITH (nolock) 
                           LEFT JOIN ShopSite on 1=1 LEFT JOIN DT_User on DT_User.UserID=BType.UserID WHERE" + count + " " + condition + " ) as H";
            return DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 更新
        /// </summary>
        public override bool UpdateUserUpID(string Guid, string upid, string VirualName, string DbName)
        {
            // Stores upid as the user's UpOtherUserID. The method returns true whenever the
            // helper's count is zero or more, so a UserID that matches nothing also gives true.
            string sqlUpdate = "UPDATE DT_User SET UpOtherUserID='" + EscapeSqlValue(upid) + "' WHERE UserID='" + EscapeSqlValue(Guid) + "'";
            return (DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sqlUpdate) >= 0) ? true : false;
        }
        /// <summary>
        /// 更新
        /// </summary>
        public override bool UpdateOne(string imie, string VirualName, string DbName)
        {
            // The query counts BType rows with this IMEI whose user's SqlTNCode is the literal
            // text 'null'. The boolean result depends only on the helper returning zero or more,
            // not on that count.
            string str = "Select COUNT(BTypeIMEI) AS ID FROM BType inner join DT_User dt on dt.UserID=BType.UserID ";
            str += "WHERE (BType.BTypeIMEI = '" + EscapeSqlValue(imie) + "' AND  dt.SqlTNCode ='null')";
            return (DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(str) >= 0) ? true : false;
        }

        /// <summary>
        /// Does no work and returns false for every input.
        /// </summary>
        public override bool ImportWaysOfGivingData(string LoginId, string staDate, string endDate1, string DBName) { return false; }

        /// <summary>
        /// 创建促销品项表：商品促销列表[Promo_P_List]
        /// </summary>
        public bool CreatePromoPtype_List(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            string str_count = "0";
            string sqlCheckProcedure = @"select object_id(N'Promo_P_List') ";
            // The same check-then-create pattern as CreatePromoEtype applies, and if the table is
            // created, any old Promo_P_List is dropped first.
            str_count = DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCheckProcedure).ToString();
            if (StringPlus.Check(str_count, "0"))
            {
                return true;
            }
            strSql = new StringBuilder();
            strSql.Append("IF OBJECT_ID ('Promo_P_List') IS NOT NULL DROP TABLE Promo_P_List");
            strSql.Append(" CREATE TABLE [dbo].[Promo_P_List](");
            strSql.Append("[BillNumberID] [nvarchar](20) NOT NULL DEFAULT (''),");
            strSql.Append("[RuleID] [nvarchar](20) NOT NULL DEFAULT (''),");
            strSql.Append("[PromoGoodsID] [nvarchar](10) NOT NULL DEFAULT (''),");
            strSql.Append("[PromoGoodsUnitID] [nvarchar](10) NOT NULL DEFAULT (''),");
            strSql.Append("[PromoGive1] [numeric](18, 2) NULL DEFAULT ((0)),");
            strSql.Append("[PromoGive2] [numeric](18, 2) NULL DEFAULT ((0)),");
            strSql.Append("[PromoGive3] [numeric](18, 2) NULL DEFAULT ((0)),");
            // The clustered primary key on bill, goods and unit, with IGNORE_DUP_KEY off, makes
            // inserting a duplicate bill, goods and unit row fail instead of being skipped.
            strSql.Append("CONSTRAINT [PK_Promo_P_List] PRIMARY KEY CLUSTERED");
            strSql.Append("(");
            strSql.Append("[BillNumberID] ASC, [PromoGoodsID] ASC, [PromoGoodsUnitID] ASC");
            strSql.Append(")");
            strSql.Append("WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]");
            strSql.Append(") ON [PRIMARY]");
            // This table is created through ExecuteSql, not ExcueNoQuery. Its result is ignored
            // and the method returns true.
            int iAff = DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());
            return true;
        }
        public override DataTable SavePromoGive(ref int count, string btypeid, string billNid, int pagesize, int page, string DBName)
        {
            // Makes sure Promo_P_List exists. When btypeid is given, the three-argument
            // SavePromoGive runs first, and if it returns false an empty table comes back.
            bool r_list = CreatePromoPtype_List(DBName);
            if (!string.IsNullOrEmpty(btypeid))
            {
                if (!SavePromoGive(btypeid, billNid, DBName))
                {
                    return DataTableHolder.Empty;
                }
            }
            // Reads from Promo_P_List_Give, ordered by PromoGoodsID. Paging uses the same offset
            // rule as GetPromoEtype: page=0 and pagesize=15 give rows 1 to 15.
            string sqlstr = string.Format("SELECT * FROM (SELECT ROW_NUMBER ()"
                + " OVER (ORDER BY Promo_P_List_Give.PromoGoodsID ASC) AS rowcount,Promo_P_List_Give.RuleID,Promo_P_List_Give.PromoGoodsID,"
                + " PromoGive1,PromoGive2,PromoGive3 FROM Promo_P_List_Give WHERE Promo_P_List_Give.BillNumberID='{2}') as PromoGive WHERE PromoGive.rowcount BETWEEN {0} AND {1}", page + 1, page + pagesize, EscapeSqlValue(billNid));
            // The total count fills the ref parameter before the page is read, and the cast
            // assumes the helper returns a boxed int.
            count = (int)DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(string.Format("select count(BillNumberID) from Promo_P_List_Give where BillNumberID='{0}'", EscapeSqlValue(billNid)));

            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sqlstr).Tables[0];
        }
        /// <summary>
        /// 删除一行Promo_P_List
        /// </summary>
        public override bool delPromoPtype_List(string typeid, string billnumberid, string DBName)
        {
            // typeid is matched against PromoGoodsID, so every unit row for that goods id in the
            // bill is deleted.
            string strSql = string.Format("DELETE FROM Promo_P_List WHERE PromoGoodsID='{0}' AND BillNumberID='{1}'", EscapeSqlValue(typeid), EscapeSqlValue(billnumberid));
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }

        /// <summary>
        /// Turns a column name into one bracketed SQL identifier. Null becomes "[]". For example,
        /// "name" gives "[name]", and "[a]]b]" is unwrapped to "a]b" and then given back as
        /// "[a]]b]". Any ']' inside is doubled, so the name cannot close the bracket early.
        /// </summary>
        private static string QuoteSqlColumnName(string name)
        {
            string n = (name ?? string.Empty).Trim();
            if (n.Length >= 2 && n.StartsWith("[") && n.EndsWith("]"))
            {
                n = n.Substring(1, n.Length - 2).Replace("]]", "]");
            }
            return "[" + n.Replace("]", "]]") + "]";
        }
        #endregion
    }
}
