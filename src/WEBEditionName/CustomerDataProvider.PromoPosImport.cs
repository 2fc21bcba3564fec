/*
 * Copies promotion ("ways of giving") records from qn_ tables into pos_ tables, and also marks
 * promo use records, decrements rule locks, clears the POS promo tables, looks up POS users,
 * updates user ids and snapshots address rows. ImportWaysOfGivingData drives the import: for each
 * qualifying qn_waysOfGiving row it inserts a pos_promo row. When that insert affects rows it
 * calls InsertPtype, and only when InsertPtype also affects rows does it call InsertGift,
 * InsertBtype, InsertStock and InsertEtype with the same bill id. Every statement is built by
 * string formatting and sent through DBManager.SQLDBManger.getDbHelper(DBName), so each call picks
 * its database by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

namespace DBUtility.WEBEditionName
{
    public partial class CustomerDataProvider : BaseWEBEditionName
    {
        /// <summary>
        /// 保存来使用优惠券记录
        /// </summary>
        public bool SavePromoEmploee(string billNumberID, string DBName)
        {
            // Only rows still at iSuccess=0 are updated, so a second call for the same bill leaves
            // the first dUseDate unchanged; DateTime.Now is written in the current culture's
            // default format.
            string strSQL = string.Format("update qn_promo_use set iSuccess=1,dUseDate='{1}' where iSuccess=0 and sBillNumberID='{0}'", EscapeSqlLiteral(billNumberID), DateTime.Now);

            int iResult = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSQL);

            // The result is true whatever the affected row count, so the caller learns nothing
            // about whether a row matched.
            return true;
        }

        public bool SavePromoRule_list(string billNumberID, string DBName)
        {
            // Lowers lockStatus by one on every qn_promoRule_list row of the bill; the statement
            // sets no floor, so each further call lowers it again.
            string strSQL = string.Format("update qn_promoRule_list set lockStatus =lockStatus-1,modifyDate='{0}' where billNumberId='{1}'", DateTime.Now, EscapeSqlLiteral(billNumberID));

            int iLockStatus = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSQL);

            // When the first run reports no affected rows, the identical update is sent once more;
            // true is returned either way.
            if (iLockStatus <= 0)
            {
                int iResult = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSQL);
            }
            return true;
        }
        /// <summary>
        /// 清除pos送券的数据
        /// </summary>
        public override bool ClearPromo(string DBName)
        {
            // Five tables from PubConstant are emptied in this order: rule list, rule, MagBet,
            // promo, promo use. Each truncate is sent on its own, and their results are not
            // checked.
            string strSQL = string.Format("truncate table " + PubConstant.ClearPromo_pos_promoRule_list);
            int iResult = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSQL);

            strSQL = string.Format("truncate table " + PubConstant.ClearPromo_pos_promoRule);
            int iResult1 = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSQL);

            strSQL = string.Format("truncate table " + PubConstant.ClearPromo_pos_promoMagBet);
            int iResult2 = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSQL);

            strSQL = string.Format("truncate table " + PubConstant.ClearPromo_pos_promo);
            int iResult3 = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSQL);

            strSQL = string.Format("truncate table " + PubConstant.ClearPromo_pos_promoUse);
            int iResult4 = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSQL);

            return true;

        }

        /// <summary>
        /// Each non-empty filter adds " and Column='value'" after trimming and escaping, and empty
        /// filters are dropped; the type argument is matched against SystemPassword. Example: name
        /// " abc " and tel "138" give " and Name='abc' and mobile='138'". With every filter empty,
        /// all active rows with a non-empty uptid come back.
        /// </summary>
        public override DataTable GetLoginData(string imie, string name, string type, string tel, string virual, string DbName)
        {
            string sqlWhere = "";
            string sqlMoid = "";

            if (!string.IsNullOrEmpty(name))
            {
                sqlWhere = string.Format("{0}{1}{2}", sqlWhere, " and Name='", EscapeSqlLiteral(name.Trim()));

                sqlWhere = string.Format("{0}{1}", sqlWhere, "'");
            }
            if (!string.IsNullOrEmpty(type))
            {
                sqlWhere = string.Format("{0}{1}{2}", sqlWhere, " and SystemPassword='", EscapeSqlLiteral(type.Trim()));

                sqlWhere = string.Format("{0}{1}", sqlWhere, "'");
            }
            if (!string.IsNullOrEmpty(tel))
            {
                sqlWhere = string.Format("{0}{1}{2}", sqlWhere, " and mobile='", EscapeSqlLiteral(tel.Trim()));

                sqlWhere = string.Format("{0}{1}", sqlWhere, "'");
            }

            if (!string.IsNullOrEmpty(imie))
            {
                sqlWhere = string.Format("{0}{1}{2}", sqlWhere, " and imie='", EscapeSqlLiteral(imie.Trim()));

                sqlWhere = string.Format("{0}{1}", sqlWhere, "'");
            }


            // These status conditions apply to every lookup, whatever filters were given.
            sqlMoid = " and status=0 and powerstatus=1 ";


            // The pieces join in this order: rows not marked deleted with '-1', the fixed status
            // filter, a non-empty uptid, the optional filters, then newest id first.
            string[] strtemp = { "Select * from posUser where (isdelete is null or isdelete <> '-1') ", sqlMoid, " and uptid<>'' ", sqlWhere, " order by id desc" };
            string strSQL = string.Concat(strtemp);

            DataSet ds = DBManager.SQLDBManger.getDbHelper(DbName).Query(strSQL);

            // Only the first result table is returned, even when it has no rows.
            return ds.Tables[0];
        }

        public override bool UpdateUserUpID(string Guid, string upid, string VirualName, string DbName)
        {
            // Guid is a comma-separated list: each piece is trimmed, loses surrounding single
            // quotes, is escaped and re-quoted. Example: "a, 'b'" becomes "'a','b'". A null Guid
            // yields "''", which matches only an empty productId.
            string ids = string.Join(",", (Guid ?? string.Empty).Split(',').Select(s => "'" + EscapeSqlLiteral(s.Trim().Trim('\'')) + "'"));
            string strSQL = " UPDATE posUser SET uptid='" + EscapeSqlLiteral(upid) + "' where  productId in (" + ids + ")";

            // Only a negative count gives false, so updating zero rows still returns true.
            if (DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSQL) < 0)
            {
                return false;
            }

            return true;
        }

        public override bool UpdateOne(string imie, string VirualName, string DbName)
        {
            // Escaped once here and reused in both statements of the batch.
            imie = EscapeSqlLiteral(imie);

            // The batch first deletes the backup rows for this imie, then copies the current
            // tunUseAddress rows with getDate() appended as dUpdateTime. The backup table
            // therefore keeps one snapshot per imie, and its columns must be tunUseAddress's
            // columns followed by that time column.
            string strSQL1 = string.Concat("delete from " + PubConstant.WebStudyDataBaseBakName + ".dbo.tunUseAddress_bak_tbl  WHERE  imie='", imie, "'");

            strSQL1 = string.Concat(strSQL1, " insert into " + PubConstant.WebStudyDataBaseBakName + ".dbo.tunUseAddress_bak_tbl select *,getDate() as dUpdateTime from tunUseAddress  WHERE  imie='" + imie + "'");


            if (DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(strSQL1) < 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 将筛选数据导入POS的接口
        /// </summary>
        /// <param name="LoginId">导入人</param>
        /// <param name="staDate">开始时间</param>
        /// <param name="endDate1">结束时间</param>
        public override bool ImportWaysOfGivingData(string LoginId, string staDate, string endDate1, string DBName)
        {
            // The begin date is inclusive and the end date exclusive; sHandlingStaus must be 1,
            // and uploadStatus is compared with the current time formatted by PubConstant.hhmmss.
            string strSQL = "select * from qn_waysOfGiving where dBeginDate>='{0}' and dEndDate<'{1}' and isnull(sHandlingStaus,0)=1 and  uploadStatus='{2}'";
            strSQL = string.Format(strSQL, EscapeSqlLiteral(staDate), EscapeSqlLiteral(endDate1), DateTime.Now.ToString(PubConstant.hhmmss));
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(strSQL).Tables[0];
            string staDate1 = string.Empty;
            string endDate = string.Empty;
            string Cycle = string.Empty;
            string WOGID = string.Empty;
            // With no qualifying rows, nothing is written and false is returned. Otherwise the
            // result is true whatever each row's inserts did.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    WOGID = dt.Rows[i]["sID"].ToString();
                    // The begin and end dates are read back as DateTime and re-formatted with
                    // PubConstant.hhmmss before being written into pos_promo.
                    staDate1 = Convert.ToDateTime(dt.Rows[i]["dBeginDate"].ToString()).ToString(PubConstant.hhmmss);
                    endDate = Convert.ToDateTime(dt.Rows[i]["dEndDate"].ToString()).ToString(PubConstant.hhmmss);
                    // The raw iCycle text becomes a sorted comma list of days 1 to 7; see
                    // GetPromoCycle.
                    Cycle = GetPromoCycle(dt.Rows[i]["iCycle"].ToString());
                    //添加主表数据
                    strSQL = string.Format(@"insert into pos_promo(billNumberID,bornBrandID,bornShopID,loginId,entryDate,staDate,endDate,juli,
                    Cycle,viseSaleProcess,promoScope,uploadStatus,remark,modifyDate) 
                    values('{0}','{1}','{2}','{3}','{4}','{5}','{6}',{7},'{8}','{9}','{10}',{11},'{12}','{13}')",
                        WOGID, dt.Rows[i]["sBornBrandID"].ToString(), dt.Rows[i]["sBornShopID"].ToString(), EscapeSqlLiteral(LoginId), DateTime.Now.ToShortDateString().Replace(",", "-"),
                        staDate1, endDate,
                        Cycle.Split(',').Count(), Cycle
                        , dt.Rows[i]["iValidProcess"].ToString(), dt.Rows[i]["sPromoScope"].ToString(), 1, dt.Rows[i]["sRemark"].ToString(),
                        DateTime.Now
                        );
                    // juli gets the number of comma parts in Cycle: "1,3,5" gives 3, and an empty
                    // Cycle still gives 1 because splitting "" yields one element. uploadStatus is
                    // written as 1, and entryDate is the short date with commas turned into
                    // dashes.
                    int iReuslt = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSQL);
                    if (iReuslt > 0)
                    {
                        // The four remaining inserts run only when InsertPtype affects rows. A
                        // bill with no use rows gets its uploadStatus reset there, and the other
                        // inserts are skipped.
                        int iResult = InsertPtype(WOGID, DBName);

                        if (iResult > 0)
                        {
                            // The results of these four inserts are not checked; the loop moves on
                            // to the next bill regardless.
                            int iResGift = InsertGift(WOGID, DBName);
                            int iResBtype = InsertBtype(WOGID, DBName);
                            int iResStock = InsertStock(WOGID, DBName);
                            int iResEtype = InsertEtype(WOGID, DBName);
                        }
                    }


                }

                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Each digit 1 to 7 found anywhere in the input is emitted once, in ascending order and
        /// comma-separated. Example: "731" gives "1,3,7", "12,2" gives "1,2", and text without
        /// those digits gives "". A null input throws on Contains.
        /// </summary>
        private string GetPromoCycle(string cycle)
        {
            string strCycle = string.Empty;
            if (cycle.Contains('1'))
            {
                strCycle = "1,";
            }
            if (cycle.Contains('2'))
            {
                strCycle += "2,";
            }
            if (cycle.Contains('3'))
            {
                strCycle += "3,";
            }
            if (cycle.Contains('4'))
            {
                strCycle += "4,";
            }
            if (cycle.Contains('5'))
            {
                strCycle += "5,";
            }
            if (cycle.Contains('6'))
            {
                strCycle += "6,";
            }
            if (cycle.Contains('7'))
            {
                strCycle += "7,";
            }
            // Removes the trailing comma; the guard keeps an empty result from calling Remove at
            // index -1.
            if (!string.IsNullOrEmpty(strCycle))
                strCycle = strCycle.Remove(strCycle.Length - 1, 1);
            return strCycle;
        }
        /// <summary>
        /// For each use row of the bill, the promo's brand and shop are looked up (blank if there
        /// is no promo row), along with the first qn_promo_Limit row. Rows without a limit are
        /// skipped, and the remaining inserts are joined into one batch sent once. sLimitAmount and
        /// sLimitAlready are written unquoted, so Limit and sAmount must hold numeric text.
        /// </summary>
        private int InsertGift(string BillNumberID, string DBName)
        {
            string strSQL = @"select * from qn_waysOfGiving_use where isnull(sWaysOfGivingID,'')='{0}'";
            strSQL = string.Format(strSQL, BillNumberID);
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(strSQL).Tables[0];
            string strID = string.Empty;
            string Brand = string.Empty;
            string Shop = string.Empty;
            if (dt.Rows.Count > 0)
            {
                strSQL = string.Empty;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    //拿到赠品信息
                    strID = dt.Rows[i]["sPromoId"].ToString();
                    string strpromo = string.Format("select * from qn_promo where sWOGID='{0}'", strID);
                    DataTable promoData = DBManager.SQLDBManger.getDbHelper(DBName).Query(strpromo).Tables[0];
                    // Reset on each pass so a use row with no promo row does not inherit the
                    // previous row's brand and shop.
                    Brand = Shop = string.Empty;
                    if (promoData.Rows.Count > 0)
                    {
                        Brand = promoData.Rows[0]["sBornBrandID"].ToString();
                        Shop = promoData.Rows[0]["sBornShopID"].ToString();
                    }
                    //组织赠品使用表数据
                    string strLimit = string.Format("select * from qn_promo_Limit where sWogID='{0}'", strID);
                    DataTable dtLimit = DBManager.SQLDBManger.getDbHelper(DBName).Query(strLimit).Tables[0];
                    if (dtLimit.Rows.Count == 0)
                        continue;
                    strSQL += string.Format(@"insert into pos_promo_Gift(billNumberID,sPromoId,sLimitID,sLimitAmount,sLimitAlready,bornBrandID,bornShopID,modifyDate,remark)
                                            values('{0}','{1}','{2}',{3},{4},'{5}','{6}','{7}','{8}') ",
                        BillNumberID, strID, dtLimit.Rows[0]["sLimitID"].ToString(), dtLimit.Rows[0]["Limit"].ToString(),
                        dt.Rows[i]["sAmount"].ToString(), Brand, Shop, DateTime.Now, "");

                }
            }

            // Returns 0 without touching the database when there were no use rows or every row was
            // skipped.
            if (string.IsNullOrEmpty(strSQL))
                return 0;
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSQL);
        }
        /// <summary>
        /// Returns the affected count for the pos_promo_Ptype inserts, or 0 when the bill has no
        /// use rows. ImportWaysOfGivingData uses that result to decide whether the other child
        /// inserts run.
        /// </summary>
        public int InsertPtype(string BillNumberID, string DBName)
        {
            BillNumberID = EscapeSqlLiteral(BillNumberID);
            string strPtpyeID = string.Empty;
            string BrandID = string.Empty;
            string ShopID = string.Empty;
            string strSQL1 = @"select * from qn_waysOfGiving_Use where isnull(sWaysOfGivingID,'')='{0}'";
            // strSQL1 keeps this select text, and the inserts below are appended to it, so the
            // batch sent later starts with this query.
            strSQL1 = string.Format(strSQL1, BillNumberID);
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(strSQL1).Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    strPtpyeID = dt.Rows[i]["sPromoId"].ToString();
                    string strSQL2 = string.Format("select * from qn_promo where sWOGID='{0}'", strPtpyeID);
                    DataTable dt2 = DBManager.SQLDBManger.getDbHelper(DBName).Query(strSQL2).Tables[0];
                    // Cleared on each pass so a use row with no matching promo writes blank brand
                    // and shop values.
                    BrandID = ShopID = string.Empty;

                    if (dt2.Rows.Count > 0)
                    {
                        BrandID = dt2.Rows[0]["sBornBrandID"].ToString();
                        ShopID = dt2.Rows[0]["sBornShopID"].ToString();
                    }
                    // cardDType and cardMType are written empty, and scope receives the use row's
                    // sPromoId. The bill id was escaped at the top of the method.
                    strSQL1 = string.Concat(strSQL1, string.Format(@"insert into pos_promo_Ptype(billnumberId,cardDType,
cardMType,bornBrandId,bornShopId,scope,remark,
modifyDate)values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')",
BillNumberID, "", "", BrandID, ShopID, dt.Rows[i]["sPromoId"].ToString(), dt.Rows[i]["sRemark"].ToString(), DateTime.Now.ToString()));
                }



                return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSQL1);
            }
            else
            {
                // With no use rows, a select plus an update resetting the bill's uploadStatus to
                // '0' is sent. Returning 0 then stops the caller's remaining inserts for this
                // bill.
                strSQL1 = string.Format(@"select * from qn_waysOfGiving where sID='{0}'", BillNumberID);
                strSQL1 = string.Concat(strSQL1, @" update qn_waysOfGiving set uploadStatus='0' where sID='", BillNumberID, "'");
                int cResult = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSQL1);

                return 0;
            }
        }

        /// <summary>
        /// Reads policyConst for the bill, then copies one pos_promo_btype row for each qn_promo
        /// row whose sWOGID equals the bill, with colorType '0'. classId is 1 when policyConst is
        /// missing, empty or "0"; otherwise it is the policyConst text, e.g. "5" gives classId '5'.
        /// </summary>
        public int InsertBtype(string billNumberID, string DBName)
        {
            billNumberID = EscapeSqlLiteral(billNumberID);
            string strpoly = string.Empty;
            string strsql = @"select policyConst from qn_waysOfGiving where isnull(sID,'')='{0}'";

            strsql = string.Format(strsql, billNumberID);

            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];

            strsql = "";

            // Only the first matching row's policyConst is used; a DBNull value turns into an
            // empty string here.
            if (dt.Rows.Count > 0)
            {
                strpoly = dt.Rows[0]["policyConst"].ToString();
            }
            // The condition amounts to "empty or exactly '0'", which selects the default id of 1.
            if (string.IsNullOrEmpty(strpoly) || (!string.IsNullOrEmpty(strpoly) && strpoly.Equals("0")))
            {
                strsql = string.Format(@"insert into pos_promo_btype(billNumberId,classId,colorType,recordDate)
    select billNumberID,1,'{1}','{2}' from qn_promo where isnull(sWOGID,'')='{0}'", billNumberID, "0", DateTime.Now.ToString());

                return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql);
            }
            else
            {
                strsql = string.Format(@"insert into pos_promo_btype(billNumberId,classId,colorType,recordDate)
    select billNumberID,'{1}','{2}','{3}' from qn_promo where isnull(sWOGID,'')='{0}'", billNumberID, strpoly, "0", DateTime.Now.ToString());
                return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql);
            }
        }

        /// <summary>
        /// Same steps as InsertBtype, but for pos_promo_Stock, with policyConst or the default 1
        /// written as StockID.
        /// </summary>
        public int InsertStock(string billNumberID, string DBName)
        {
            billNumberID = EscapeSqlLiteral(billNumberID);
            string strpoly = string.Empty;
            string strsql = @"select policyConst from qn_waysOfGiving where isnull(sID,'')='{0}'";

            strsql = string.Format(strsql, billNumberID);

            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];

            strsql = "";

            if (dt.Rows.Count > 0)
            {
                strpoly = dt.Rows[0]["policyConst"].ToString();
            }
            if (string.IsNullOrEmpty(strpoly) || (!string.IsNullOrEmpty(strpoly) && strpoly.Equals("0")))
            {
                strsql = string.Format(@"insert into pos_promo_Stock(billNumberId,StockID,colorType,recordDate)
    select billNumberID,1,'{1}','{2}' from qn_promo where isnull(sWOGID,'')='{0}'", billNumberID, "0", DateTime.Now.ToString());

                return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql);
            }
            else
            {


                strsql = string.Format(@"insert into pos_promo_Stock(billNumberId,StockID,colorType,recordDate)
    select billNumberID,'{1}','{2}','{3}' from qn_promo where isnull(sWOGID,'')='{0}'", billNumberID, strpoly, "0", DateTime.Now.ToString());

                return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql);
            }
        }

        /// <summary>
        /// Same steps as InsertBtype, but for pos_promo_Etype, with policyConst or the default 1
        /// written as empID.
        /// </summary>
        public int InsertEtype(string billNumberID, string DBName)
        {
            billNumberID = EscapeSqlLiteral(billNumberID);
            string strpoly = string.Empty;
            string strsql = @"select policyConst from qn_waysOfGiving where isnull(sID,'')='{0}'";

            strsql = string.Format(strsql, billNumberID);

            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];

            strsql = "";

            if (dt.Rows.Count > 0)
            {
                strpoly = dt.Rows[0]["policyConst"].ToString();
            }
            // Empty or "0" falls back to empID 1; any other policyConst text is written as the
            // quoted empID.
            if (string.IsNullOrEmpty(strpoly) || (!string.IsNullOrEmpty(strpoly) && strpoly.Equals("0")))
            {
                strsql = string.Format(@"insert into pos_promo_Etype(billNumberId,empID,colorType,
	recordDate)
select billNumberID,1,'{1}','{2}' from qn_promo where isnull(sWOGID,'')='{0}'", billNumberID, "0", DateTime.Now.ToString());

                return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql);
            }
            else
            {
                strsql = string.Format(@"insert into pos_promo_Etype(billNumberId,empID,colorType,
	recordDate)
select billNumberID,'{1}','{2}','{3}' from qn_promo where isnull(sWOGID,'')='{0}'", billNumberID, strpoly, "0", DateTime.Now.ToString());
                return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql);
            }
        }
    }
}
