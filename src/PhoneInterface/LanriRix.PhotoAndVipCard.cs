/*
 * Phone-facing data access for one back end: audit checks, photo lists, sale-master lookups, VIP
 * card creation, sign-off sale lists and customer message lists. Each method assembles a SQL
 * string or a parameter set from caller strings and runs it through the helper that
 * SQLDBManger.getDbHelper returns for the given DbName. Values spliced into SQL text go through
 * EscapeSqlValue first. No state is shared between calls, so the methods can be called in any
 * order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using DBUtility.DBManager;
using Model;
using System.Data.Common;
using Newtonsoft.Json;


namespace DBUtility.PhoneInterface
{
    public partial class LanriRix : BasePhoneInterface
    {

        #region
        public override bool IsAudit(string DbName, string STypeID_, string OperatorId, string BillNumberId, string BillType)
        {
            // BillTID is resolved from the bill type and EditionName, falling back to the raw
            // BillType when the lookup comes back blank.
            string BillTID = Billtype.GetBillTypeid(BillType, EditionName);
            if (BillTID.Trim() == "") { BillTID = BillType; }
            // When BillType is one of these two names, the method skips the stored procedure and
            // ends at the final return false.
            if (BillType == "采购报损单" || BillType == "零售报损单")
            {
                if (BillType == "采购报损单" || BillType == "零售报损单")
                {
                    BillType = "0";
                }
                else
                {
                    BillType = "盘点单";
                }
            }
            else
            {
                if (BillType == "采购报损单" || BillType == "零售报损单")
                {
                    BillType = "0";
                }
                else
                {
                    BillType = "盘点单";
                }
                // BillNumberId is sent twice, as @BillNumberId and as @SNumber, and @DataBase and
                // @EType are fixed at "1" and "0".
                IDataParameter[] sqlSelParam = {
            
            new SqlParameter("@STypeID_",STypeID_),
            new SqlParameter("@BillNumberId",BillNumberId),
            new SqlParameter("@OperatorId",OperatorId),
            new SqlParameter("@DataBase","1"),
            new SqlParameter("@EType","0"),
            new SqlParameter("@SNumber",BillNumberId) 
                                         };
                // The answer is whatever IsRunProcedure reports for POS_INTE_ISSels, so every bill
                // type other than the two names above is decided by the database.
                if (SQLDBManger.getDbHelper(DbName).IsRunProcedure("POS_INTE_ISSels", sqlSelParam))
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            return false;
        }

        #endregion


        #region
        public override DataTable GetPhotoList(string DbName, string bdate, string edate, string imagetype, string userid, string btypeid, string sortid)
        {
            DataTable dt = new DataTable();
            string strSqlJoin = "";
            string strSqlSortID = "";
            string strSqlImageType = "";
            string strSqlDate = "";
            // A sortid of "1" widens the filter to image types 1, 2 and 99, and "99" narrows it to
            // type 99 alone. Any other value, including blank, adds no image-type condition.
            if (sortid.Trim() == "1")
            {
                strSqlSortID = "and imagetype in (1,2,99)";
            }
            else if (sortid.Trim() == "1")
            {
                strSqlSortID = "and imagetype = '1'";
            }
            else if (sortid.Trim() == "99")
            {
                strSqlSortID = "and imagetype = '99'";
            }


            if (bdate.Trim() != "" || edate.Trim() != "")
            {
                // Each date bound is optional on its own. With only bdate set, just the lower
                // bound is added, so every later image matches.
                strSqlDate = (bdate.Trim() != "" ? string.Concat("AND BillDate >= '", EscapeSqlValue(bdate), "' ") : "") + (edate.Trim() != "" ? string.Concat("AND BillDate <= '", EscapeSqlValue(edate), "' ") : "");
            }
            if (btypeid.Trim() != "")
            {
                // The whole btypeid goes in as one quoted literal, so "A,B" is matched as the
                // single value "A,B" and not as two values.
                strSqlDate = string.Concat(strSqlDate, " and EAreaNumber in ('", EscapeSqlValue(btypeid), "')");
            }
            if (userid.Trim() != "")
            {
                // The pattern is '%' followed by the user id, a suffix match. For example, "12"
                // matches imageuser values ending in "12".
                strSqlDate = string.Concat(strSqlDate, "  AND (imageuser collate Chinese_PRC_CI_AS like '%", EscapeSqlValue(userid), "')");
            }
            if (imagetype.Trim() != "")
            {
                strSqlImageType = string.Concat(" AND imagetype in ('", EscapeSqlValue(imagetype), "')");
            }
            // WHERE 1=1 lets every optional fragment start with AND, whichever of them are
            // present. The empty BarCode and GoodsName columns keep the row shape the callers
            // read.
            string strSql1 = string.Concat("SELECT ID,billtype as etype,billcode,BillDate,Typename as btypename,'' as BarCode,'' as GoodsName,Comment,imagetype as Source,imageurl as PictureName,isnull(isOut,0) as isOnlyOut FROM HH_POS_IMAGE  WHERE 1=1  ", strSqlSortID, strSqlImageType, strSqlDate, "");
            // Only the first table of the returned DataSet is passed back.
            return SQLDBManger.getDbHelper(DbName).Query(strSql1).Tables[0];
        }
        #endregion
        #region
        public override DataSet GetListBySignType(string DbName, string strWhere, string SignType)
        {
            string BType = "";
            // SignType "0" or "1" picks one of two quoted ETypeID literals, which are spliced
            // straight into the WHERE clause.
            if (SignType == "0")
            {
                BType = "'采购'";
            }
            else if (SignType == "1")
            {
                BType = "'零售'";
            }
            else { }



            StringBuilder strSql = new StringBuilder();
            // The first branch emits literal column values for each row whose ID is '-1'. Its
            // column order must stay aligned with the second branch, because UNION ALL pairs
            // columns by position.
            strSql.Append(@"SELECT  top 1 * from (
SELECT  '' as ID, '+检查+入库' AS TName, '' AS TNumber, '' AS TID, '0' AS MSaleMoney, '' AS ETypeID, 
                      '0' AS MTotal, '1' AS TState, '' AS BillMaker, '' AS Comment, '' AS OperID, GETDATE() AS MaketDate, '' AS HXAmt, '' AS BType, 
                      '' AS ModifyDate, '' AS ModifyUser, '0' AS MHXAmt, '' AS MGratis, '' AS STypeID, '' AS MHxTotal, '' AS MNetAmt, '' AS MNetTotal, '' 
                      AS STypeID2, '' AS MHxNetAmt, '0' AS MRatio, '' AS MHxRatio, '0' AS MHxPrice, '' AS BillType, '' AS MCost, '' AS INMan, '' AS OUTMan, 
                      '' AS HandPerson, '' AS OrderNumber, '' AS BtypeID1, '' AS BtypeID2, '' AS MBtypeID2, '' AS XSphid, '' AS XSid, '0' AS MXS, '0' AS MPhPrice, 
                      '' AS MPhid, '0' AS MYSFTotal, '0' AS MFHTotal, '' AS MModel, '' AS HTID, '' AS LogUpdateDate, '0' AS MAmount, '' AS MPhStr, '0' AS 
                      MPrice, '0' AS MTaxNetPrice, '0' AS MTaxTotal, '0' AS MTaxRate, '0' AS MNetPrice, '0' AS MMoney, '0' AS MTax, '1' AS MGoodsPrice, '0' AS MConvert, 
                      '' AS BtypeName, '+检查+入库' AS BillCode, '' AS Barcode, '0' AS TTJ, '0' AS TYU, '0' AS LYU, '0' AS THJ, '0' AS TMJ, '0' AS TZK, '0' AS TZKJ, 
                      '0' AS TZKE, '' AS TMRF, '0' AS Preferential, '0' AS LYJ, '0' AS TYJ, '' AS HandPhone, '0' AS LY, '0' AS TY, '0' AS MSC, '0' AS JL, '0' AS Cash, 
                      '0' AS Card, '0' AS Alipay, '0' AS MTax1, '0' AS MFHPrice, '' AS TRID, '0' AS MFHMoney, '0' AS MSL, '0' AS MDiscRate, '0' AS MTaxNetTotal, 
                      '0' AS MFXPrice, '0' AS MFXMoney, '0' AS MFHHxMoney, '0' AS MFHHxPrice, '' AS GUID, '0' AS MTypeTotal, '0' AS MKCPrice, 
                      '0' AS MKCMoney, '0' AS MVipDiscount
FROM            HH_POS_SALEMASTER
WHERE        (ID = '-1') UNION ALL
");
            // The second branch takes at most 300 sale-master rows, and the outer TOP 1 keeps a
            // single row of the combined result.
            strSql.Append(@"select * from (SELECT        TOP (300) ID, TName, TNumber, TID, MSaleMoney, ETypeID, MTotal, TState, BillMaker, Comment, OperID, MaketDate, HXAmt, BType, ModifyDate, 
                         ModifyUser, MHXAmt, MGratis, STypeID, MHxTotal, MNetAmt, MNetTotal, STypeID2, MHxNetAmt, MRatio, MHxRatio, MHxPrice, BillType, MCost, INMan, 
                         OUTMan, HandPerson, OrderNumber, BtypeID1, BtypeID2, MBtypeID2, XSphid, XSid, MXS, MPhPrice, MPhid, MYSFTotal, MFHTotal, MModel, HTID, 
                         LogUpdateDate, MAmount, MPhStr, MPrice, MTaxNetPrice, MTaxTotal, MTaxRate, MNetPrice, MMoney, MTax, MGoodsPrice, MConvert, BtypeName, 
                         BillCode, Barcode, TTJ, TYU, LYU, THJ, TMJ, TZK, TZKJ, TZKE, TMRF, Preferential, LYJ, TYJ, HandPhone, LY, TY, MSC, JL, Cash, Card, Alipay, 
                         MTax1, MFHPrice, TRID, MFHMoney, MSL, MDiscRate, MTaxNetTotal, MFXPrice, MFXMoney, MFHHxMoney, MFHHxPrice, GUID, MTypeTotal, MKCPrice, 
                         MKCMoney, MVipDiscount
FROM            HH_POS_SALEMASTER");
            strSql.Append(@"
WHERE        (MState IN (0, 2)) AND (ETypeID = " + BType);
            // strWhere is appended inside the ETypeID parenthesis, so it has to start with a
            // connector such as AND.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" " + strWhere);
            }
            // The two closing parentheses end the ETypeID condition and the TOP (300) subquery.
            // The ordering by MaketDate DESC is what decides which row the outer TOP 1 returns.
            strSql.Append(")) as nn order by MaketDate DESC");
            strSql.Append(" )as mm");
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
        }
        #endregion


        public override string InsertVipCard(string DbName, InsertVip back)
        {
            try
            {
                Dictionary<string, object> para = new Dictionary<string, object>();
                Dictionary<string, object> cpara = new Dictionary<string, object>();
                DataTable dt3 = new DataTable();
                int sextype = 1;
                if (back.SexType == "男")
                {
                    sextype = 1;
                }
                else
                {
                    sextype = 0;
                }

                {
                    // These keys are the fields that the insert_card call reads. The secondary
                    // level, area and flag fields are fixed to "0" or blank.
                    para["NetType"] = "HHERP";
                    para["Remark"] = "";
                    para["CardNO"] = back.CardNO;
                    para["ExtendField1"] = back.BeginDate;
                    para["ExtendField2"] = back.EndDate;
                    // int.Parse runs outside the inner try. A non-numeric CardTypeID such as "abc"
                    // therefore throws FormatException, which the outer catch turns into the fixed
                    // message string.
                    para["CLevelID"] = int.Parse(back.CardTypeID);
                    para["CLevelID1"] = "0";
                    para["Contact"] = back.Person;
                    para["IDCard"] = back.IDCard;
                    para["Mobile"] = back.Mobile;
                    para["Birthday"] = back.Birthday;
                    para["Address"] = back.Address;
                    para["Comment"] = back.Comment;
                    para["BTypeID"] = back.BTypeID;
                    para["BTypeID1"] = "0";
                    para["BTypeID2"] = "0";
                    para["ETypeID"] = "";
                    para["WxGZ"] = "0";
                    para["WxGJ"] = "0";
                }
                try
                {
                    // Any failure of insert_card is swallowed here, which leaves dt3 empty and
                    // sends control to the lookup by card number below.
                    dt3 = SQLDBManger.getDbHelper(DbName).sql_table_hhcard("insert_card", dt3, para).Copy();
                }
                catch { };

                string strid = "";
                if (dt3.Rows.Count > 0)
                {

                    // The first cell of the first row is taken as the new card's ID.
                    strid = dt3.Rows[0][0].ToString().Trim();
                }
                else
                {
                    // The fallback finds an existing card by the pair of CardNO and Person. LIMIT
                    // 0,1 keeps one row when duplicates exist.
                    string strSql3 = string.Concat("select ID from cards where CardNO='", EscapeSqlValue(back.CardNO), "' and Person='", EscapeSqlValue(back.Person), "' limit 0,1;");
                    DataTable dt = SQLDBManger.getDbHelper(DbName).Query(strSql3).Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        strid = dt.Rows[0][0].ToString();
                    }
                    else
                    {
                        strid = "";
                    }

                }


                // Callers receive three kinds of result: an empty string when no ID was found, the
                // card ID, or the fixed message from the catch below.
                if (strid.Trim() == "")
                {
                   return "";
                }
                else
                {
                    dt3.Dispose();
                    return strid;
                }
            }
            catch
            {
                return "网络异常";
            }
        }

        public override DataTable GetBtypeSignData(string DbName, string BeginTime, string EndTime, string EtypeId, string BtypeId, string loginid)
        {
            DataTable dt = new DataTable();
            System.Text.StringBuilder strbSql = new System.Text.StringBuilder();
            string sqlwhere = "";
            string sqlwhere1 = "";
            string strsql = "";
            // The loginid branch restricts MServiceID. For example, loginid "7" with EtypeId "7"
            // gives MServiceID in ('7', the top OperID linked to login 7, the ZMobile of user 7).
            if (loginid != "")
            {
                if (EtypeId != "")
                {
                    if (EtypeId == loginid)
                    {
                        strsql = string.Concat(",(SELECT ZMobile FROM HHErp.dbo.sysUserInfo where operaterLogId='", EscapeSqlValue(EtypeId), "')");
                        sqlwhere1 = string.Concat(" and MServiceID in ('", EscapeSqlValue(loginid), "',(Select top 1 OperID from HH_POS_CLIENTEMPLOYEE where operaterLogId='", EscapeSqlValue(loginid), "')", strsql, ")");
                    }
                    else
                    {
                        // When EtypeId differs from loginid, the list holds loginid and the
                        // ZMobile of EtypeId, and the employee OperID lookup is left out.
                        strsql = string.Concat(",(SELECT ZMobile FROM HHErp.dbo.sysUserInfo where operaterLogId='", EscapeSqlValue(EtypeId), "')");
                        sqlwhere1 = string.Concat(" and MServiceID in (('", EscapeSqlValue(loginid), "')", strsql, ")");
                    }

                }
                else
                {
                    // strsql is still empty here, so with no EtypeId the list holds only loginid
                    // and its linked OperID.
                    sqlwhere1 = string.Concat(" and MServiceID in ('", EscapeSqlValue(loginid), "',(Select top 1 OperID from HH_POS_CLIENTEMPLOYEE where operaterLogId='", EscapeSqlValue(loginid), "')", strsql, ")");

                }
            }

            if (loginid != "")
            {
                // The mtype = 1 condition is added only when a login is given.
                sqlwhere = string.Concat(sqlwhere, " and mtype = 1");
            }
            if (BtypeId != "")
            {
                sqlwhere = string.Concat(sqlwhere, " and btypeid1 = '", EscapeSqlValue(BtypeId), "'");
            }
            // THE_TYPE labels a row by whether MTotal is below '0', and VipType by whether
            // TMemberNO is non-empty. strftime formats createdate and MaketDate as text.
            strbSql.Append("SELECT  TZK,TNumber,TID as TID2,MKhMoney,BillType,CASE when MTotal <'0' THEN '退货' ELSE '销售' END THE_TYPE,case when TMemberNO<>'' then '会员消费' else '一般消费' end VipType,TMemberNO,TName,TID,BTypeName,BtypeID1,MSaleMoney,TTJ,TYU,TMJ,ETypeID,SignUrl,strftime('%Y-%m-%d %H:%M:%S',createdate) as createdate,strftime('%Y-%m-%d %H:%M:%S',MaketDate) as MaketDate,HXAmt,sId_Name2,BTypeName2,tState  ");
            strbSql.Append(" FROM [sum_saleorder] where BillMaker like '%自动签收%'");
            // The time range is always applied, and BETWEEN includes both ends.
            strbSql.Append(string.Concat(" and ( maketdate between '", EscapeSqlValue(BeginTime), "' and '", EscapeSqlValue(EndTime), "')", sqlwhere, sqlwhere1, "  "));
            return SQLDBManger.getDbHelper(DbName).sql_table(strbSql.ToString(), dt);
        }

        public override DataTable LookBTypeNote(string DbName, string LoginID, string BTypeID, string BeginDate, string EndDate, string State, string UserID)
        {
            DataTable dt = new DataTable();
            string sqlwhere = "";
            if (BTypeID.ToString() != "")
            {
                sqlwhere = string.Concat(" and t1.BtypeID in ('", EscapeSqlValue(BTypeID), "')");
            }
            if (UserID.ToString() != "")
            {
                sqlwhere = sqlwhere + string.Concat(" and t1.ETypeID in ('", EscapeSqlValue(UserID), "')");
            }
            // Only BeginDate switches the range on. EndDate is used as given even when it is
            // blank.
            if (BeginDate.ToString() != "")
            {
                string[] strArrays = new string[] { sqlwhere, " and t1.MakeDate between '", EscapeSqlValue(BeginDate), "' and  '", EscapeSqlValue(EndDate), "'" };
                sqlwhere = string.Concat(strArrays);
            }
            if (State.ToString() != "")
            {
                sqlwhere = sqlwhere + string.Concat(" and t1.State in ('", EscapeSqlValue(State), "')");
            }
            // ifnull turns missing MakeDate or ReplyDate values into empty strings, and rows come
            // back newest first by makedate.
            string strsql = string.Concat("SELECT t1.BTypeID,t1.BTypeName,t1.ETypeID,t1.ETypeName,t1.Comment,t1.ReplyComment,t1.ReId,t1.ReName,ifnull(strftime('%Y-%m-%d %H:%M:%S',t1.MakeDate),'') as MakeDate,ifnull(strftime('%Y-%m-%d %H:%M:%S',t1.ReplyDate),'') as ReplyDate,t1.State,t1.LinkMan,t1.TelPhone,t1.FaxPhone,t1.MobilePhone FROM wt_message as t1 where 1=1 ", sqlwhere, " order by t1.makedate desc;");
            return SQLDBManger.getDbHelper(DbName).sql_table(strsql, dt);
        }

        private static string EscapeSqlValue(string value)
        {
            // Each single quote is doubled, so a'b becomes a''b and stays inside its string
            // literal. A null value is returned unchanged.
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
