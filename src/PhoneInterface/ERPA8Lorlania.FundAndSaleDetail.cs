/*
 * Builds and runs SQL Server queries for three reports: a cash-flow list from PubCashFlow, a sales
 * bill detail from SaleMaster, and an attachment lookup for one bill. The two report methods first
 * call getUserPower so the permission values are filled before any check reads them. They then
 * turn comma-separated id lists into WHERE fragments, either as named parameters gathered in one
 * dictionary or as literal text with quotes doubled by SqlEscape. The pieces are appended in order
 * to a StringBuilder, and the SQL goes with the dictionary to the database helper chosen by
 * DbName.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Model;

namespace DBUtility.PhoneInterface
{
    public partial class ERPA8Lorlania : BasePhoneInterface
    {
        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL literal, so a'b
        /// becomes a''b. Null comes back as null, which string concatenation then adds as empty
        /// text.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region 资金统计表
        /// <summary>
        /// 资金统计表
        /// </summary>
        /// <param name="BeginDate">开始时间</param>
        /// <param name="EndDate">结束时间</param>
        /// <param name="STypeID_">单据类型 多个参数用“,”隔开</param>
        /// <param name="ATypeID_">账户类型</param>
        /// <param name="UserID">操作员</param>
        public override DataTable GetATypeTotalDetailList(string DbName, string BeginDate, string EndDate, string STypeID_, string ATypeID_, string UserID, ref DataTable dtTotal)
        {
            StringBuilder sb = new StringBuilder();
            int Scale = 5;
            // With no parameters of these names in this method, the refs fill the class fields;
            // ANum is read further down to decide on the manager filter.
            getUserPower(DbName, UserID, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            string WhereSTypeID = "";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            if (STypeID_.ToString().Trim().Equals("") && !STypeID_.ToString().Trim().Contains("'"))
                WhereSTypeID = ("and a.STypeID in (" + STypeID_ + ")");
            else
            {
                // Each comma-separated item becomes its own named parameter with surrounding
                // spaces and single quotes trimmed. For "'12'" the single-item branch binds
                // @STypeID = "12".
                string[] STypeID_s = STypeID_.Split(char.Parse(","));
                if (STypeID_s.Length == 1)
                {
                    WhereSTypeID = ("and a.STypeID in (@STypeID)");
                    parameters.Add("@STypeID", STypeID_.Trim().Trim('\''));
                }
                else
                {
                    // For "12,34" this yields @STypeID0 = "12" and @STypeID1 = "34" and the text
                    // "and (a.STypeID in (@STypeID0) or a.STypeID in (@STypeID1)) ". The first
                    // item opens the bracket and the last closes it, so there are always at least
                    // two items here.
                    for (int i = 0; i < STypeID_s.Length; i++)
                    {
                        parameters.Add("@STypeID" + i, STypeID_s[i].Trim().Trim('\''));
                        if (i == 0)
                            WhereSTypeID = (WhereSTypeID + "and (a.STypeID in (@STypeID" + i + ")");
                        else if (i == STypeID_s.Length - 1)
                            WhereSTypeID = (WhereSTypeID + " or a.STypeID in (@STypeID" + i + ")) ");
                        else
                            WhereSTypeID = (WhereSTypeID + " or a.STypeID in (@STypeID" + i + ")");
                    }
                }
            }
            string Users = "";
            string Where_SearchUserID = "";
            string Cash_Select = "";
            string Cash_From = "";
            // Operator "1", or any operator whose ANum equals 13187, sees every manager's rows;
            // everyone else is limited to rows where they are the ManagerID.
            if (UserID.Equals("1"))
                Users = "";
            else
            {
                if (ANum.Equals("13187"))
                    Users = "";
                else
                    Users = ("and A.ManagerID='" + SqlEscape(UserID) + "'");
            }
            sb.Append(" select ");
            sb.Append(" a.BillNumberID, ");
            sb.Append(" A.STypeID AS STypeID, ");
            sb.Append(" C.STypeName AS STypeName, ");
            sb.Append(" 0.0 AS ATypeBegAmount, ");
            sb.Append(" 0.0 AS ATypeAmount, ");
            sb.Append(" 0.0 AS ATypeEndAmount, ");
            sb.Append(" A.ATypeID AS ATypeID, ");
            sb.Append(" B.ATypeName AS AtypeName, ");
            sb.Append(" A.BTypeID AS BTypeID, ");
            sb.Append(" E.BTypeName AS BtypeName, ");
            sb.Append(" D.Name AS ManagerName, ");
            sb.Append(" A.ManagerID AS ManagerID, ");
            sb.Append(" A.Memo, ");
            sb.Append(" convert(varchar(10),A.VchDate,120) AS VchDate, ");
            sb.Append(" A.VchCode, ");
            sb.Append(" A.ETypeID, ");
            // Scale is passed to the function as a quoted string literal, '5'.
            sb.Append(" dbo.f_Get_PaymentDesc(A.EtypeID,'" + Scale.ToString() + "') AS EtypeName, ");
            sb.Append(" A.EmpowerID,");
            sb.Append(" A.Amount,");
            sb.Append(" A.SaveTime ");
            sb.Append(" from ");
            // WITH(NOLOCK) reads without taking shared locks, so rows from uncommitted
            // transactions can appear.
            sb.Append(" PubCashFlow A WITH(NOLOCK) ");
            // Inner joins drop any cash-flow row that lacks a matching account, type, manager or
            // unit record.
            sb.Append(" inner join ATYPE B on A.ATypeID = B.ATypeID ");
            sb.Append(" inner join STYPE C on A.STypeID = C.STypeID ");
            sb.Append(" inner join EMPLTYPE D on A.ManagerID = D.ETypeID ");
            sb.Append(" inner join BTYPE E on A.BTypeID = E.BTypeID ");
            sb.Append(" where ");
            // Style 120 cut to 10 characters gives yyyy-mm-dd text, so BeginDate and EndDate must
            // use that form for the string BETWEEN to work; both ends are included.
            sb.Append(" convert(varchar(10),A.VchDate,120) between '" + SqlEscape(BeginDate) + "' and '" + SqlEscape(EndDate) + "'");
            sb.Append(" " + WhereSTypeID + "");
            // BuildInList gets the same parameters dictionary that already holds the STypeID
            // entries, and its result fills the IN list.
            sb.Append(" and A.ATypeID in (" + BuildInList(ATypeID_, "ATypeID", parameters) + ") ");
            sb.Append(" " + Users + "");
            // Rows come out by day, then voucher code, save time and bill number, so entries of
            // one voucher stay together.
            sb.Append(" order by convert(varchar(10),A.VchDate,120),A.VchCode,A.SaveTime,A.BillNumberID ");
            DataTable tempDt = new DataTable();
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm(sb.ToString(), tempDt, parameters);

        }
        #endregion

        #region 单据统计明细表
        /// <summary>
        /// 单据统计明细表
        /// </summary>
        public override DataTable GetSaleDetaillxReport(string DbName, string SortID, string STypeID_, string BeginDate,
            string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum)
        {
            // PNum, BNum and ENum are this method's own parameters, so the refreshed values go
            // into those locals, which the permission checks below then read.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable tempdt = new DataTable();
            StringBuilder sb = new StringBuilder();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            string Where_SearchUserID = string.Empty;

            string Where_SearchPTypeID = "";
            string Where_STypeID = "";
            string sWhere_DTypeID = "";   //单据状态
            // When KTypeID_ is blank, STypeID_ goes into the IN clause unsplit and without
            // escaping; a blank STypeID_ adds no type condition.
            if (KTypeID_.ToString().Trim().Equals(""))
            {
                Where_SearchPTypeID = "";
                Where_STypeID = STypeID_.Trim().Equals("") ? "" : ("and A.STypeID in (" + STypeID_ + ")");
            }
            else
            {
                // Each KTypeID item becomes a substring match. For "01,02" the text is "and
                // (A.KTypeID like '%01%' or A.KTypeID like '%02%') "; one item alone gives "and
                // (A.KTypeID like '%01%') ".
                string[] PTypeID_s = KTypeID_.Split(char.Parse(","));
                for (int i = 0; i < PTypeID_s.Length; i++)
                {
                    if (i == 0)
                    {
                        Where_SearchPTypeID = (Where_SearchPTypeID + "and (A.KTypeID like '%" + SqlEscape(PTypeID_s[i]) + "%'" + (PTypeID_s.Length == 1 ? ") " : ""));
                    }
                    else if (i == PTypeID_s.Length - 1)
                    {
                        Where_SearchPTypeID = (Where_SearchPTypeID + " or A.KTypeID like '%" + SqlEscape(PTypeID_s[i]) + "%') ");
                    }

                    else
                    {
                        Where_SearchPTypeID = (Where_SearchPTypeID + " or A.KTypeID like '%" + SqlEscape(PTypeID_s[i]) + "%'");
                    }

                }
                // The STypeID list is turned into OR'd equality tests here, bracketed the same way
                // as the KTypeID matches above.
                string[] STypeID_s = STypeID_.Split(char.Parse(","));
                for (int i = 0; i < STypeID_s.Length; i++)
                {
                    if (i == 0)
                        Where_STypeID = (Where_STypeID + "and (A.STypeID  = '" + SqlEscape(STypeID_s[i]) + "'" + (STypeID_s.Length == 1 ? ") " : ""));
                    else if (i == STypeID_s.Length - 1)
                        Where_STypeID = (Where_STypeID + " or A.STypeID  = '" + SqlEscape(STypeID_s[i]) + "') ");
                    else
                        Where_STypeID = (Where_STypeID + " or A.STypeID  = '" + SqlEscape(STypeID_s[i]) + "'");
                }
            }


            //按销售人员的工号权限
            if (PNum.Equals("13187"))
            {
                // A PNum of 13187 adds no user filter and takes every DTypeID below 300; otherwise
                // GetOpePower supplies the user condition and only DTypeID 301 rows are kept.
                Where_SearchUserID = "";
                sWhere_DTypeID = "and A.DTypeID < 300 ";
            }
            else
            {
                Where_SearchUserID = GetOpePower(DbName, UserId, "But32");
                sWhere_DTypeID = "and A.DTypeID = 301";
            }

            //按客户的工号权限
            string Where_SearchBNum = "";
            string Where_BNum = string.Empty;
            // With a BNum other than 13187, the text from GetOpePower becomes the contents of an
            // IN list on BTYPE.BNum.
            if (BNum.Equals("13187"))
            {
                Where_BNum = ("");
            }
            else
            {
                Where_SearchBNum = GetOpePower(DbName, UserId, "But34");
                Where_BNum = ("AND BNum in (" + Where_SearchBNum + ")");
            }

            sb.Append("      select ");
            // The caller's STypeID_ text is returned unchanged on every row as a constant column.
            sb.Append(" '" + SqlEscape(STypeID_) + "' AS STypeID ");
            sb.Append(" ,be.BillNumberID ");
            sb.Append(" ,VchCode ");
            sb.Append(" ,Vchdate ");
            sb.Append(" ,Class ");
            // Bills with a PosNum get "POS" appended to their type name.
            sb.Append(" ,(CASE WHEN be.PosNum is null or be.PosNum = '' THEN STypeName ELSE STypeName+'POS' END) AS STypeName ");
            sb.Append(" ,CONVERT(NVARCHAR(10),be.BTypeID) + '-' + dbo.F_BTypeName(be.BTypeID,B.Num) As layername ");
            sb.Append(" ,KTypeID ");
            sb.Append(" ,KTypeName ");
            sb.Append(" ,AMount ");
            sb.Append(" ,ManagerName ");
            sb.Append(" ,EtypeName ");
            sb.Append(" ,EtypeName2 ");
            sb.Append(" ,ETypeID ");
            sb.Append(" ,ETypeID2 ");
            sb.Append(" ,Y1 ");
            sb.Append(" ,Y2 ");
            sb.Append(" ,Y3 ");
            sb.Append(" ,Y4 ");
            sb.Append(" ,Y5 ");
            sb.Append(" ,Y6 ");
            sb.Append(" ,Y7 ");
            sb.Append(" ,Y8 ");
            sb.Append(" ,Y9 ");
            sb.Append(" ,Y10 ");
            sb.Append(" ,P1 ");
            sb.Append(" ,be.VchType ");
            sb.Append(" ,dbo.F_ATypeName(C.ATypeID) As ATypeName ");
            sb.Append(" ,C.ATypeAmount,Num ");
            sb.Append(" ,Name FROM ( ");
            sb.Append(" Select ");
            sb.Append(" A.KTypeID ");
            sb.Append(" ,A.BillNumberID ");
            sb.Append(" ,A.VchCode ");
            sb.Append(" ,A.Vchdate ");
            sb.Append(" ,A.Amount ");
            sb.Append(" ,A.Class ");
            sb.Append(" ,A.BTypeID ");
            sb.Append(" ,A.STypeID ");
            sb.Append(" ,A.DTypeID ");
            sb.Append(" ,A.BeginTime,A.EndTime,B.Name As ManagerName, ");
            sb.Append(" dbo.F_Get_PaymentDesc(A.ETypeID," + 5 + ") EtypeName, ");
            sb.Append(" C.STypeName ");
            sb.Append(" ,C.Num AS STypeNum ");
            sb.Append(" ,KN.KTypeName ");
            sb.Append(" ,A.PosNum ");
            sb.Append(" ,dbo.F_Get_PaymentDesc(A.ETypeID2," + 5 + ") EtypeName2 ");
            sb.Append(" ,A.ETypeID ,A.ETypeID2,A.Y1,A.Y2 ,A.Y3,A.Y4,A.Y5,A.Y6,A.Y7,A.Y8,A.Y9,A.Y10,A.P1,A.VchType FROM SaleMaster A WITH(NOLOCK) ");
            // The ET join is added only with an ETypeID filter, and the matching condition below
            // depends on it, so both checks must stay in step.
            if (!ETypeID.Trim().Equals(""))
                sb.Append("INNER JOIN EMPLTYPE ET ON ET.ETypeID = A.ETypeID ");
            sb.Append("INNER JOIN KTYPE KN ON A.KTypeID = KN.KTypeID ");
            sb.Append("INNER JOIN STYPE C ON A.STypeID = C.STypeID ");
            sb.Append("INNER JOIN EMPLTYPE B ON A.ManagerID = B.ETypeID ");
            sb.Append("WHERE convert(varchar(10),A.Vchdate,120)  between '" + SqlEscape(BeginDate) + "'  AND '" + SqlEscape(EndDate) + "' ");
            sb.Append("" + Where_SearchUserID + " ");
            if (!ETypeID.Trim().Equals(""))
                sb.Append("AND ET.Num IN (" + BuildInList(ETypeID.Trim().Trim('(', ')'), "ETypeID", parameters) + ") ");
            sb.Append("" + Where_SearchPTypeID + Where_STypeID + " ");
            // The inner select ends here as derived table be; all permission, date, type and
            // status filters apply inside it.
            sb.Append("" + sWhere_DTypeID + ") be ");
            sb.Append(" LEFT OUTER JOIN ( ");
            // Because this is a left join, rows of be whose BTypeID falls outside the customer
            // filter stay in the result with null Num and Name.
            sb.Append("      SELECT Num,BNum,BName,BTypeID FROM BTYPE WHERE 1=1 and  BNum !='' ");
            sb.Append("" + Where_BNum + "");
            sb.Append(" ) B ON be.BTypeID = B.BTypeID ");
            sb.Append(" LEFT OUTER JOIN ( ");
            // Cash amounts are summed per bill and account, so a bill paid through two accounts
            // shows up as two rows, and a bill with no cash flow has null account columns.
            sb.Append("      SELECT SUM(ATypeAmount) AS ATypeAmount,BillNumberID,ATypeID FROM PubCashFlow WITH(NOLOCK) GROUP BY BillNumberID,ATypeID ");
            sb.Append(" ) C ON be.BillNumberID = C.BillNumberID ");
            tempdt = DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm(sb.ToString(), tempdt, parameters);
            return tempdt;
        }
        #endregion

        #region 附件查看功能
        /// <summary>
        /// 附件查看功能
        /// </summary>
        /// <param name="DbName">数据库名称</param>
        /// <param name="BillNumberID">单据单号</param>
        public override DataTable GetBillLookFujin(string DbName, string BillNumberID)
        {
            // Reads from the AppBaseStream database, not the one DbName picks, and returns
            // PhotoPath twice, once aliased as Body. sql_table gets no parameter list, so the bill
            // number goes in as an escaped literal.
            string sql = ("     Select PhotoPath as Body,Top_Title,PhotoTopUrl,PhotoPath from AppBaseStream.dbo.PhotoStreamA with(nolock) Where BillNumberID='" + SqlEscape(BillNumberID) + "'");
            DataTable tempdt = new DataTable();
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sql, tempdt);
        }
        #endregion
    }
}
