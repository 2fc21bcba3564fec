/*
 * Opens member cards and builds dealer and screen reports against the account-set database chosen
 * by DbName. InsertVipCard maps the request into a column dictionary and hands it to the ERP
 * insert helper. If that helper returns no row, it looks the member up by card number and name. It
 * then writes any base64 photo to that member's photo row. The two dealer report methods build the
 * same receivables query from escaped literals, and both read the class's BNum value along with
 * UserId to choose the employee filter. JsonGetGuihua passes its filters straight to a stored
 * procedure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Security.Cryptography;
using Model;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    partial class ReportPhoneInterface : PhoneInterface.BasePhoneInterface
    {
        #region 会员卡互动

        /// <summary>
        /// 开卡操作
        /// </summary>
        /// <param name="DbName">账套名称</param>
        /// <param name="back">传入参数</param>
        /// <returns>卡号</returns>
        public override string InsertVipCard(string DbName, Model.InsertVip back)
        {
            // The keys are column names for sql_table_erp. "Email" and "EMail" differ only in case
            // and count as separate keys only because the default comparer is case-sensitive. With
            // a case-insensitive dictionary, the second Add would throw, and the outer catch would
            // turn that into the transfer-failure message.
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            try
            {
                dictionary.Add("PersonType", "0");
                dictionary.Add("PersonName", back.Person);
                dictionary.Add("MobileNO", back.Mobile);
                dictionary.Add("Birthday", back.Birthday);
                dictionary.Add("IDCard", back.IDCard);
                // RegisterDate and TIME_STAMP are both the local date as yyyy-MM-dd text, with no
                // time part.
                dictionary.Add("RegisterDate", DateTime.Now.ToString("yyyy-MM-dd"));
                dictionary.Add("Email", back.Email);
                dictionary.Add("SexType", back.SexType);
                dictionary.Add("Address", back.Address);
                dictionary.Add("Company", back.Company);
                dictionary.Add("Comment", back.Comment);
                dictionary.Add("AuditorType", "0");
                dictionary.Add("SaleCustomerID", "0");
                dictionary.Add("CreditLine", "0");
                dictionary.Add("OfficePhone", "0");
                dictionary.Add("PassWord", SysPassWord(back.PWD, 1));
                dictionary.Add("TradePoint1", "");
                dictionary.Add("TradePoint2", "");
                dictionary.Add("TradePoint3", "");
                dictionary.Add("TradePoint4", "");
                dictionary.Add("TradePoint5", "");
                dictionary.Add("ETypeID", back.STypeID);
                dictionary.Add("MemberCardNO", back.CardNO);
                dictionary.Add("MemberCardType", back.CardTypeID);
                dictionary.Add("TIME_STAMP", DateTime.Now.ToString("yyyy-MM-dd"));
                dictionary.Add("Flag", "1");
                dictionary.Add("MemberInitOpenCard", "2");
                // PersonNameSpell is computed from the same Person value stored in PersonName, so
                // the two stay consistent.
                dictionary.Add("PersonNameSpell", GetChineseSpell.Convert(back.Person));
                dictionary.Add("Education", "0");
                dictionary.Add("MaritalStatus", "0");
                dictionary.Add("MemberCardNote", "");
                dictionary.Add("CustomerType", "");
                dictionary.Add("IndustryType", "");
                dictionary.Add("Profession", "");
                dictionary.Add("ChargeScale", "");
                dictionary.Add("MemberInitOpenCardStatus", "-1");
                dictionary.Add("Sex", back.SexType);
                dictionary.Add("EMail", "");
                dictionary.Add("FamAddress", "");
                dictionary.Add("Province", "");
                dictionary.Add("Region", "");
                dictionary.Add("City", "");
                try
                {
                    // Any failure of the insert helper is swallowed here. dt stays an empty table,
                    // so control falls into the lookup branch below instead of returning an error.
                    dt = SQLDBManger.getDbHelper(DbName).sql_table_erp("Y_Z_MemberInfo", dt, dictionary).Copy();
                }
                catch
                {
                }
                string strName = "";
                if (dt.Rows.Count > 0)
                {
                    // The first cell of the first returned row becomes the member key. It is used
                    // as WIN_PhotoData.ForeignID and is also the method's return value.
                    strName = dt.Rows[0][0].ToString().Trim();
                    if (!string.IsNullOrEmpty(back.Graph) && strName != "")
                    {//上传头像
                        // Invalid base64 throws FormatException. The outer catch then reports
                        // "传输失败" even though the member row may already have been inserted.
                        byte[] by = Convert.FromBase64String(back.Graph);
                        // This is an UPDATE, not an insert, so the photo is stored only if a
                        // WIN_PhotoData row with this ForeignID and PhotoType 3 already exists.
                        // The image bytes travel as the @Photo parameter of Writre.
                        string strUpdate = "update WIN_PhotoData set Photo=@Photo where ForeignID=" + strName + " and PhotoType=3";
                        int i = SQLDBManger.getDbHelper(DbName).Writre(strUpdate, by);
                    }
                }
                else
                {
                    // This fallback finds a member that already has this card number and name, so
                    // an insert that returned nothing can still yield an ID. Both values are
                    // escaped and placed inside quoted literals.
                    string strSql = string.Format("select ID from Z_Member where MemberCardNO='{0}' and PerName='{1}'", EscapeSqlText(back.CardNO), EscapeSqlText(back.Person));
                    DataTable dtCar = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
                    if (dtCar.Rows.Count > 0)
                    {
                        strName = dtCar.Rows[0][0].ToString();
                        if (!string.IsNullOrEmpty(back.Graph))
                        {//上传头像
                            byte[] by = Convert.FromBase64String(back.Graph);
                            MemoryStream stream = new MemoryStream(by);
                            BinaryReader reader = new BinaryReader((stream));
                            by = reader.ReadBytes(Convert.ToInt32(stream.Length));
                            string strUpdate = "update WIN_PhotoData set Photo=@Photo where ForeignID=" + strName + " and PhotoType=3";
                            int i = SQLDBManger.getDbHelper(DbName).Writre(strUpdate, by);
                        }
                    }
                    else
                    {
                        strName = "";
                    }
                }
                // Callers get either the member ID or the literal "插入失败", so they must compare
                // against the error texts to tell the two apart.
                if (strName.Trim() == "")
                {
                    return "插入失败";
                }
                else
                {
                    dt.Dispose();
                    return strName;
                }
            }
            catch
            {
                // Any exception outside the inner insert catch, including from the lookup query or
                // photo write, collapses into this single message.
                return "传输失败，请重试!";
            }
        }
        #endregion

        //-------------------报表统计领取

        /// <summary>
        /// 提取客户往来统计表 -
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="STypeID_"></param>
        /// <param name="BTypeID_"></param>
        /// <param name="j"></param>
        /// <param name="UserId"></param>
        /// <returns></returns>

        public override DataTable GetDealersBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId)
        {
            DataTable dt = new DataTable();
            StringBuilder sbSql = new StringBuilder();
            // These two fragments are appended to the gys CTE filter and the final WHERE clause.
            // An empty string adds no condition.
            string strEmpwhereor = "";
            string strEmpwhere = "";
            if (string.Equals(UserId, "-1"))
            {
                strEmpwhereor = " and Isnull(a.ETypeID_,'')<>-1";
                strEmpwhere = " and Isnull(rp.ETypeID,0)<>0";
            }
            // BNum is checked after the UserId test, so the outcomes are: UserId "-1" gives the
            // all-employee filters; BNum "1" with any UserId also gives them; any other UserId
            // with BNum not "1" restricts both queries to that user's employees via ESUser.
            if (string.Equals(BNum, "1"))
            {
                strEmpwhereor = " and Isnull(a.ETypeID_,'')<>-1";
                strEmpwhere = " and Isnull(rp.ETypeID,0)<>0";
            }
            else if (!string.Equals(UserId, "-1"))
            {
                strEmpwhereor = " and b.UserID='" + EscapeSqlText(UserId) + "'";
                strEmpwhere = " and gys.ETypeID in (select ETypeid from ESUser where UserID='" + EscapeSqlText(UserId) + "')";
            }
            // The rp2 CTE keeps only point-of-sale rows whose BTypeID is '00000'. Rows join to it
            // by employee only, not by customer.
            sbSql.Append("WITH rp2 as (select * from B_PosCustomer where B_PosCustomer.BTypeID='00000'),");
            // The gys CTE totals View_Dealers_Report per employee and type pair. Nulls become 0 or
            // '00000', so unassigned rows group under those defaults instead of being dropped.
            sbSql.Append(" gys as ( Select Isnull(a.ETypeID,0) ETypeID,Isnull(STypeID_,'00000') STypeID, Isnull(BTypeID_,'00000') BTypeID, sum(isnull(lxje,0))zq,sum(isnull(yfje,0))yfje,sum(Isnull(ye,0))ye from View_Dealers_Report a   ");
            sbSql.Append("Left Join  ESUser b on a.ETypeID_=b.ETypeid ");
            sbSql.Append(" where a.STypeID_='00000' ");
            sbSql.Append(" and (1=1" + strEmpwhereor + ") ");
            sbSql.Append(" group by a.ETypeID,STypeID_,BTypeID_) ");
            // The first UNION branch returns the requested customer BTypeID_ with Grade '1' and
            // BtnodeId taken from GrpID, defaulting to 0.
            sbSql.Append(" Select B_BasicCustomer.STypeID STypeID,STypeName STypeName ,B_BasicCustomer.BTypeID BTypeID,BName BName,Bnum BNum");
            // Receivable is Total minus privilege, cash, bank, coupon, AliPay and WxPay. For
            // example, Total 100, Cash 30 and WxPay 20 give 50, and ReceivablesMoneyMoney then
            // shows -50. A NULL in any Sum makes the whole expression NULL, which isnull turns
            // into 0.
            sbSql.Append(",isnull(Sum(rp.Total)-Sum(rp.PrivilegeAmount)-Sum(rp.CashAmount)-Sum(rp.BankAmount)-Sum(rp.CouponAmount)-Sum(rp.AliPay)-Sum(rp.WxPay),0)Receivable,isnull(Sum(rp.Total)-Sum(rp.PrivilegeAmount)-Sum(rp.CashAmount)-Sum(rp.BankAmount)-Sum(rp.CouponAmount)-Sum(rp.AliPay)-Sum(rp.WxPay),0)ReceivablesAmount");
            sbSql.Append(",0-isnull(Sum(rp.Total)-Sum(rp.PrivilegeAmount)-Sum(rp.CashAmount)-Sum(rp.BankAmount)-Sum(rp.CouponAmount)-Sum(rp.AliPay)-Sum(rp.WxPay),0)ReceivablesMoneyMoney,'1' as Grade,Isnull(GrpID,0) BtnodeId from (select STypeId STypeID,BTypeId BTypeID,Bnum Bnum,BName BName from B_BasicCustomer");
            sbSql.Append(" left join B_BasicCustomerShType on B_BasicCustomer.BTypeId=B_BasicCustomerShType.BtypeId where B_BasicCustomer.BTypeId='" + EscapeSqlText(BTypeID_) + "' ) as B_BasicCustomer");
            sbSql.Append(" left join gys on B_BasicCustomer.BTypeID=gys.BTypeID");
            sbSql.Append(" left join B_BasicCustomerShType on gys.STypeID=B_BasicCustomerShType.STypeID left join B_BasicCustomerSType on B_BasicCustomerShType.STypeID=B_BasicCustomerSType.STypeId");
            sbSql.Append(" left join rp2 rp on gys.ETypeID=rp.ETypeID");
            sbSql.Append(" where 1=1" + strEmpwhere);
            // The "is null" test keeps the requested customer even when it has no gys row, so the
            // report still returns a Grade '1' line with zero amounts.
            sbSql.Append(" and (gys.BTypeID='" + EscapeSqlText(BTypeID_) + "' or gys.BTypeID is null)");
            // The second branch lists customers from B_BasicCustomerShType with Grade '2' and the
            // fixed BtnodeId '05'.
            sbSql.Append(" group by B_BasicCustomer.STypeID,STypeName,B_BasicCustomer.BTypeId,BName,Bnum,GrpID union all Select B_BasicCustomerShType.STypeId STypeID,STypeName,B_BasicCustomerShType.BtypeId BTypeID,BName,Bnum BNum");
            sbSql.Append(",isnull(Sum(rp.Total)-Sum(rp.PrivilegeAmount)-Sum(rp.CashAmount)-Sum(rp.BankAmount)-Sum(rp.CouponAmount)-Sum(rp.AliPay)-Sum(rp.WxPay),0)Receivable,isnull(Sum(rp.Total)-Sum(rp.PrivilegeAmount)-Sum(rp.CashAmount)-Sum(rp.BankAmount)-Sum(rp.CouponAmount)-Sum(rp.AliPay)-Sum(rp.WxPay),0)ReceivablesAmount");
            sbSql.Append(",0-isnull(Sum(rp.Total)-Sum(rp.PrivilegeAmount)-Sum(rp.CashAmount)-Sum(rp.BankAmount)-Sum(rp.CouponAmount)-Sum(rp.AliPay)-Sum(rp.WxPay),0)ReceivablesMoneyMoney,'2' as Grade,'05' BtnodeId from");
            sbSql.Append(" B_BasicCustomerShType left join B_BasicCustomerSType on B_BasicCustomerShType.STypeId=B_BasicCustomerSType.STypeId");
            sbSql.Append(" left join gys on B_BasicCustomerShType.BTypeID=gys.BTypeID");
            sbSql.Append(" left join rp2 rp on gys.ETypeID=rp.ETypeID");
            sbSql.Append(" where 1=1");
            // If BTypeID_ is '00000', every customer row qualifies. Otherwise only rows whose gys
            // STypeID is '00000' qualify, excluding the requested customer so it is not repeated
            // from the first branch.
            sbSql.Append(" and ((gys.STypeID='00000' and B_BasicCustomerShType.BTypeID<>'" + EscapeSqlText(BTypeID_) + "') or ('" + EscapeSqlText(BTypeID_) + "'='00000'))");
            sbSql.Append(" group by B_BasicCustomerShType.STypeId,STypeName,B_BasicCustomerShType.BtypeId,BName,Bnum,GrpID");
            // sql_table runs the text and returns its result in the empty dt supplied here.
            return SQLDBManger.getDbHelper(DbName).sql_table(sbSql.ToString(), dt);
        }

        /// <summary>
        /// This builds the same two-branch query as GetDealersBTypeAPTotalReport, with the same
        /// filter rules. The only difference is the Grade '2' branch, where BtnodeId comes from
        /// GrpID. Keep the two methods in step when changing either one.
        /// </summary>
        public override DataTable GetDealersBTypeAPTotalLinearReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId)
        {
            DataTable dt = new DataTable();
            StringBuilder sbSql = new StringBuilder();
            string strEmpwhereor = "";
            string strEmpwhere = "";
            if (string.Equals(UserId, "-1"))
            {
                strEmpwhereor = " and Isnull(a.ETypeID_,'')<>-1";
                strEmpwhere = " and Isnull(rp.ETypeID,0)<>0";
            }
            // This uses the same precedence as the other report: BNum "1" overrides a specific
            // UserId, and only a non "-1" UserId with another BNum narrows the query to that user.
            if (string.Equals(BNum, "1"))
            {
                strEmpwhereor = " and Isnull(a.ETypeID_,'')<>-1";
                strEmpwhere = " and Isnull(rp.ETypeID,0)<>0";
            }
            else if (!string.Equals(UserId, "-1"))
            {
                strEmpwhereor = " and b.UserID='" + EscapeSqlText(UserId) + "'";
                strEmpwhere = " and gys.ETypeID in (select ETypeid from ESUser where UserID='" + EscapeSqlText(UserId) + "')";
            }

            sbSql.Append("WITH rp2 as (select * from B_PosCustomer where B_PosCustomer.BTypeID='00000'),");
            sbSql.Append(" gys as ( Select Isnull(a.ETypeID,0) ETypeID,Isnull(STypeID_,'00000') STypeID, Isnull(BTypeID_,'00000') BTypeID, sum(isnull(lxje,0))zq,sum(isnull(yfje,0))yfje,sum(Isnull(ye,0))ye from View_Dealers_Report a   ");
            sbSql.Append("Left Join  ESUser b on a.ETypeID_=b.ETypeid ");
            sbSql.Append(" where a.STypeID_='00000' ");
            sbSql.Append(" and (1=1" + strEmpwhereor + ") ");
            sbSql.Append(" group by a.ETypeID,STypeID_,BTypeID_) ");
            sbSql.Append(" Select B_BasicCustomer.STypeID STypeID,STypeName STypeName ,B_BasicCustomer.BTypeID BTypeID,BName BName,Bnum BNum");
            sbSql.Append(",isnull(Sum(rp.Total)-Sum(rp.PrivilegeAmount)-Sum(rp.CashAmount)-Sum(rp.BankAmount)-Sum(rp.CouponAmount)-Sum(rp.AliPay)-Sum(rp.WxPay),0)Receivable,isnull(Sum(rp.Total)-Sum(rp.PrivilegeAmount)-Sum(rp.CashAmount)-Sum(rp.BankAmount)-Sum(rp.CouponAmount)-Sum(rp.AliPay)-Sum(rp.WxPay),0)ReceivablesAmount");
            sbSql.Append(",0-isnull(Sum(rp.Total)-Sum(rp.PrivilegeAmount)-Sum(rp.CashAmount)-Sum(rp.BankAmount)-Sum(rp.CouponAmount)-Sum(rp.AliPay)-Sum(rp.WxPay),0)ReceivablesMoneyMoney,'1' as Grade,Isnull(GrpID,0) BtnodeId from (select STypeId STypeID,BTypeId BTypeID,Bnum Bnum,BName BName from B_BasicCustomer");
            sbSql.Append(" left join B_BasicCustomerShType on B_BasicCustomer.BTypeId=B_BasicCustomerShType.BtypeId where B_BasicCustomer.BTypeId='" + EscapeSqlText(BTypeID_) + "' ) as B_BasicCustomer");
            sbSql.Append(" left join gys on B_BasicCustomer.BTypeID=gys.BTypeID");
            sbSql.Append(" left join B_BasicCustomerShType on gys.STypeID=B_BasicCustomerShType.STypeID left join B_BasicCustomerSType on B_BasicCustomerShType.STypeID=B_BasicCustomerSType.STypeId");
            sbSql.Append(" left join rp2 rp on gys.ETypeID=rp.ETypeID");
            sbSql.Append(" where 1=1" + strEmpwhere);
            sbSql.Append(" and (gys.BTypeID='" + EscapeSqlText(BTypeID_) + "' or gys.BTypeID is null)");
            sbSql.Append(" group by B_BasicCustomer.STypeID,STypeName,B_BasicCustomer.BTypeId,BName,Bnum,GrpID union all Select B_BasicCustomerShType.STypeId STypeID,STypeName,B_BasicCustomerShType.BtypeId BTypeID,BName,Bnum BNum");
            sbSql.Append(",isnull(Sum(rp.Total)-Sum(rp.PrivilegeAmount)-Sum(rp.CashAmount)-Sum(rp.BankAmount)-Sum(rp.CouponAmount)-Sum(rp.AliPay)-Sum(rp.WxPay),0)Receivable,isnull(Sum(rp.Total)-Sum(rp.PrivilegeAmount)-Sum(rp.CashAmount)-Sum(rp.BankAmount)-Sum(rp.CouponAmount)-Sum(rp.AliPay)-Sum(rp.WxPay),0)ReceivablesAmount");
            // GrpID replaces the constant '05' used by the other report, so Grade '2' rows carry
            // their own group node, or 0 when none is set.
            sbSql.Append(",0-isnull(Sum(rp.Total)-Sum(rp.PrivilegeAmount)-Sum(rp.CashAmount)-Sum(rp.BankAmount)-Sum(rp.CouponAmount)-Sum(rp.AliPay)-Sum(rp.WxPay),0)ReceivablesMoneyMoney,'2' as Grade,Isnull(GrpID,0) BtnodeId from");
            sbSql.Append(" B_BasicCustomerShType left join B_BasicCustomerSType on B_BasicCustomerShType.STypeId=B_BasicCustomerSType.STypeId");
            sbSql.Append(" left join gys on B_BasicCustomerShType.BTypeID=gys.BTypeID");
            sbSql.Append(" left join rp2 rp on gys.ETypeID=rp.ETypeID");
            sbSql.Append(" where 1=1");
            sbSql.Append(" and ((gys.STypeID='00000' and B_BasicCustomerShType.BTypeID<>'" + EscapeSqlText(BTypeID_) + "') or ('" + EscapeSqlText(BTypeID_) + "'='00000'))");
            sbSql.Append(" group by B_BasicCustomerShType.STypeId,STypeName,B_BasicCustomerShType.BtypeId,BName,Bnum,GrpID");
            return SQLDBManger.getDbHelper(DbName).sql_table(sbSql.ToString(), dt);
        }
        /// <summary>
        /// 大屏显示--巡查拜访规划
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="ename"></param>
        /// <param name="bdate"></param>
        /// <param name="edate"></param>
        /// <returns></returns>
        public override DataTable JsonGetGuihua(string DbName,string ename, string bdate, string edate)
        {
            DataTable dt = new DataTable();
            // The procedure receives the name and date range as escaped, quoted string literals,
            // so date formatting is left to the procedure. The fourth argument is a fixed GUID
            // literal.
            string strSql = string.Format(@"exec z_ipad_BigScreen '{0}', '{1}', '{2}','00000000-0000-0000-0000-000000000000'", EscapeSqlText(ename), EscapeSqlText(bdate), EscapeSqlText(edate));
            // Only the first result set is returned. If the procedure yields no result set,
            // Tables[0] throws, and this method does not catch the exception.
            return  SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }
    }
}
