/*
 * Builds and runs SQL queries for phone-side reports: employee money totals for one account over a
 * date range, a filtered VIP card list, a card recharge, and a photo list. Each query is assembled
 * from fixed text, fragments fetched by number from StringTable.GetString2, and caller values
 * passed through SqlEscape. The text then runs through the helper that SQLDBManger.getDbHelper
 * returns for DbName. GetATypeTotalDetailList must call getUserPower before it builds its filter,
 * because the filter choice reads ANum, which that call fills.
 */
using DBUtility.DBManager;
using Support;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
namespace DBUtility.PhoneInterface
{
	internal partial class PhoneBTypeApTotalReport : ReportPhoneInterface
	{
		/// <summary>
		/// Doubles each single quote so the value can sit inside a quoted SQL literal, so O'Brien
		/// becomes O''Brien; null comes back as null.
		/// </summary>
		private static string SqlEscape(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}
		/// <summary>
		/// Runs two queries: the first fills the caller's dtTotal with detail rows, and the second
		/// returns per-employee totals grouped by ETypeID, number and name.
		/// </summary>
		public override DataTable GetATypeTotalDetailList(string DbName, string BeginDate, string EndDate, string STypeID_, string ATypeID_, string UserID, ref DataTable dtTotal)
		{
			this.getUserPower(DbName, UserID, ref this.PNum, ref this.BNum, ref this.KNum, ref this.ANum, ref this.SNum, ref this.ENum);
			StringBuilder sql = new StringBuilder();
			string defaultATypeSql = "";
			string cbTypeFilter = "";
			// User "1", or a user whose ANum is "2", gets a blank account filter. Any other user
			// gets an IN clause opened on CBTypeID, with defaultATypeSql holding a subquery that
			// reads that user's F_ATYPEID default from userset.
			if (UserID == Convert.ToString(1))
			{
				cbTypeFilter = " ";
			}
			else if (this.ANum == Convert.ToString(2))
			{
				cbTypeFilter = " ";
			}
			else
			{
				cbTypeFilter = " and CBTypeID in (";
				defaultATypeSql = "SELECT DefaultValue FROM userset WHERE Omit=0 AND ModuleNo='F_ATYPEID' AND InterID=" + SqlEscape(UserID) + StringTable.GetString2(4510);
			}
			sql.Append("    SELECT '1' ItemType,a.BTypeID,ThisMoney,DealDate,a.ETypeID,a.STypeID ");
			// Keeps rps rows whose template is 0 or 1 and whose fund mode is 1, plus fund-mode-0
			// rows only when STypeID is 2.
			sql.Append("    FROM rps a WHERE  (a.Template=0 OR a.Template=1)  AND (a.FundMode=1 OR (a.Fundmode=0 AND a.STypeID=2 ))  " + cbTypeFilter);
			sql.Append(StringTable.GetString2(2150384));
			sql.Append(StringTable.GetString2(2150439) + SqlEscape(UserID) + StringTable.GetString2(2150506));
			sql.Append(StringTable.GetString2(2150531));
			sql.Append(StringTable.GetString2(2150604) + SqlEscape(BeginDate) + StringTable.GetString2(3548) + defaultATypeSql);
			sql.Append(StringTable.GetString2(2150637) + SqlEscape(ATypeID_) + StringTable.GetString2(2150690) + SqlEscape(ATypeID_) + StringTable.GetString2(3548));
			// Fills dtTotal in place, so the caller receives the detail rows through the ref
			// argument as well as the grouped result.
			SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dtTotal);
			// Starts a new builder so the second query does not carry the first query's text.
			sql = new StringBuilder();
			sql.Append("  SELECT a.ETypeID,ETypeNumber,ETypeName,");
			sql.Append("  sum(Case WHEN a.ItemType=1 AND   a.ThisMoney>0 THEN a.ThisMoney ELSE 0 END) SaleMoney,  ");
			// ZFJEZ turns negative ItemType 5 amounts into positive sums, so a ThisMoney of -30
			// adds 30, while positive amounts add 0.
			sql.Append("  SUM(CASE WHEN a.ItemType=5  AND a.ThisMoney<0 THEN -a.ThisMoney ELSE 0  END) ZFJEZ,  ");
			sql.Append(StringTable.GetString2(2151759) + cbTypeFilter);
			sql.Append(StringTable.GetString2(2151969) + SqlEscape(EndDate) + StringTable.GetString2(2152012) + SqlEscape(BeginDate) + StringTable.GetString2(4510) + defaultATypeSql + StringTable.GetString2(2152047));
			sql.Append(StringTable.GetString2(2152162) + SqlEscape(EndDate) + StringTable.GetString2(2152012) + SqlEscape(BeginDate) + StringTable.GetString2(2152265));
			sql.Append(StringTable.GetString2(2152280));
			sql.Append(StringTable.GetString2(2152488) + SqlEscape(ATypeID_) + StringTable.GetString2(2152555) + SqlEscape(ATypeID_) + StringTable.GetString2(151433));
			sql.Append(StringTable.GetString2(2152576));
			// STypeID_ goes unquoted inside IN (...), so the caller passes a comma-separated list
			// such as "1,3".
			sql.Append("  AND a.STypeID IN (" + SqlEscape(STypeID_) + ") GROUP BY a.ETypeID,ETypeNumber,ETypeName ORDER BY  a.ETypeID,ETypeNumber,ETypeName  ");
			sql.Append(StringTable.GetString2(2443495));
			DataTable table = new DataTable();
			return SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), table);
		}
		/// <summary>
		/// Calls Trim on every filter argument, so none may be null; an empty or blank filter is
		/// skipped.
		/// </summary>
		public override DataTable GetVipCard(string DbName, string VipCardCode, string VipCardName, string VipCardPhone, string BeginDate, string EndDate, string STypeID_, string CardType, string CardZT)
		{
			DataTable table = new DataTable();
			StringBuilder sql = new StringBuilder();
			string conditions = string.Empty;
			if (VipCardCode.Trim().Length != 0)
			{
				// Text filters are quoted as literals, while CardZT, CardType and STypeID_ are
				// inserted unquoted and must be valid SQL numbers.
				conditions += string.Format("  and a.VipCardCode='{0}' ", SqlEscape(VipCardCode));
			}
			if (VipCardName.Trim().Length != 0)
			{
				conditions += string.Format(" and b.VipCardName='{0}' ", SqlEscape(VipCardName));
			}
			if (VipCardPhone.Trim().Length != 0)
			{
				conditions += string.Format(" and b.VipCardPhone1='{0}' ", SqlEscape(VipCardPhone));
			}
			if (BeginDate.Trim().Length != 0)
			{
				conditions += string.Format("  and date(a.ApproveDate)>='{0}'  ", SqlEscape(BeginDate));
			}
			if (EndDate.Trim().Length != 0)
			{
				conditions += string.Format("  and date(a.ApproveDate)<='{0}' ", SqlEscape(EndDate));
			}
			if (CardZT.Trim().Length != 0)
			{
				conditions += string.Format("  and  b.CardZT ={0}", SqlEscape(CardZT));
			}
			if (CardType.Trim().Length != 0)
			{
				conditions += string.Format("  and b.CardType={0} ", SqlEscape(CardType));
			}
			if (STypeID_.Trim().Length != 0)
			{
				conditions += string.Format("  and a.STypeID={0} ", SqlEscape(STypeID_));
			}
			sql.Append(" select a.VipCardCode,b.VipCardName,c1.TypeName CardType,d111.CardZT,b.VipCardPhone1,round(b.CardMoney,2) CardMoney ");
			sql.Append(" ,round(ifnull(e1.CZMONEY,0),2) CZMONEY,d1.STORENAME ");
			sql.Append("  from  vipcardlog as a  left join  viptype as  c1  on  b.CardType=c1.TypeCode and upper(ifnull(c1.typetype,'类型'))='类型' ");
			sql.Append(" left join basestore d1 on a.STypeID=d1.STypeID ");
			sql.Append("left join (select b.VipCardCode,ifnull(sum(b.PayMoney),0) as CZMONEY from rps a ");
			// Subquery e1 totals PayMoney per card over vipcardlog rows with BillIndexType 14 on
			// rps bills whose Prefix matches 'FCZ'; with no wildcard, this works as an exact
			// match.
			sql.Append(" inner join  vipcardlog b on a.BillNumberID=b.BillNumberID  where b.BillIndexType=14 and a.Prefix like 'FCZ'  group by b.VipCardCode	) e1 ");
			sql.Append("   on a.vipCardcode=e1.VipCardCode  ");
			sql.Append(StringTable.GetString2(2455257));
			sql.Append(StringTable.GetString2(2455403));
			sql.Append(StringTable.GetString2(2455510));
			sql.Append(StringTable.GetString2(2427328));
			// Closes the parenthesis opened by the preceding fragments and appends the collected
			// AND conditions after it.
			sql.Append(string.Format("   ){0}  ", conditions));
			DataTable result = SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), table);
			return result;
		}
		/// <summary>
		/// Sends the recharge to the stored procedure vipcard_prestore through sql_table_cz, using
		/// named parameters.
		/// </summary>
		public override string VipCardRecharge(string DbName, string CardNO, string ETypeID_, string STypeID_, string PayAtypeID_, string PayMoney, string Preferential, string Comment, string LoginID, string BillCode)
		{
			string result = "0";
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			DataTable table = new DataTable();
			// Stamps the call with the current local time in yyyy-MM-dd HH:mm:ss form.
			parameters["LoginDate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			parameters["p_cardno"] = CardNO;
			// ETypeID_ fills both p_operator and p_handle, and p_flag, p_receivedby and Userid are
			// fixed at "1".
			parameters["p_operator"] = ETypeID_;
			parameters["p_payatypeid"] = PayAtypeID_;
			parameters["p_storeid"] = STypeID_;
			parameters["p_value"] = PayMoney;
			parameters["p_flag"] = "1";
			parameters["p_comment"] = Comment;
			parameters["p_receivedby"] = "1";
			parameters["p_handle"] = ETypeID_;
			parameters["p_memo"] = BillCode;
			parameters["p_point"] = Preferential;
			parameters["Userid"] = "1";
			table = SQLDBManger.getDbHelper(DbName).sql_table_cz("vipcard_prestore", table, parameters).Copy();
			// Returns "1" once the procedure call returns; if it throws, the exception propagates
			// and no value is returned.
			result = "1";
			return result;
		}
		public override DataTable GetPhotoList(string DbName, string bdate, string edate, string imagetype, string userid, string btypeid, string sortid)
		{
			DataTable table = new DataTable();
			string sql = "";
			string imageTypeFilter = "";
			string conditions = "";
			// Each date bound is optional on its own: only bdate gives a lower bound on DealDate,
			// only edate gives an upper bound, and both give a range.
			if (bdate.Trim() != "" || edate.Trim() != "")
			{
				conditions = (bdate.Trim() != "" ? "and a.DealDate>='" + SqlEscape(bdate) + "' " : "") + (edate.Trim() != "" ? "and a.DealDate<='" + SqlEscape(edate) + "'" : "");
			}
			if (btypeid.Trim() != "")
			{
				conditions = conditions + " and BTypeID=" + SqlEscape(btypeid) + StringTable.GetString2(3548);
			}
			if (userid.Trim() != "")
			{
				conditions = conditions + " and a.LoginID=" + SqlEscape(userid) + StringTable.GetString2(3548);
			}
			if (imagetype.Trim() != "")
			{
				imageTypeFilter = "  and  imagetype =" + SqlEscape(imagetype) + StringTable.GetString2(3548);
			}
			// The image type filter is placed before the other conditions, between the two
			// numbered fragments that open and close the query.
			sql = StringTable.GetString2(2152906) + imageTypeFilter + conditions + StringTable.GetString2(2154236);
			return SQLDBManger.getDbHelper(DbName).sql_table(sql, table);
		}
	}
}
