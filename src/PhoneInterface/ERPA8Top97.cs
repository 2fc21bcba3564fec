/*
 * Overrides the base class price-tracking query with one SQL statement. It joins sales bill lines
 * and sales-outbound stock bill lines into a CTE named Report through UNION ALL, and both branches
 * return the same column list. Each branch gets its own item-code and note filter, built the same
 * way from PTypeID and BTypeID. The caller's STYPEID text is appended raw to both WHERE clauses.
 * The finished SQL goes to sql_table together with a new empty DataTable, and the method returns
 * that call's result.
 */
using System;
using System.Data;
using System.Text;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
	/// <summary>
	/// 数据访问类。
	/// </summary>
	public class ERPA8Top97:ERPA8Top96
	{
        public override DataTable GetPriceTrackOnLine(string DbName, string PTypeID,string BTypeID,string STYPEID)
        {
            StringBuilder strSql = new StringBuilder();
            DataTable dt = new DataTable();

            //产品编号
            string PTypeIDSTR = "";
            // PTypeID and BTypeID must be non-null, or Trim throws. An empty or blank PTypeID adds
            // no item filter.
            if (PTypeID.Trim().ToString() != "")
            {
                try
                {

                    string[] sNames = PTypeID.Split(',');

                    // A single code is matched with equality. A comma list is matched with
                    // Charindex, which wraps both the list and the trimmed item code in commas.
                    // For "A1,B2", ",A1,B2," contains ",A1,", but item "A" does not match because
                    // ",A," is not found.
                    if (sNames.Length == 1)
                    {
                        PTypeIDSTR = string.Format(" and d.Itemcode ='{0}'", PTypeID.Replace("'", "''"));
                    }
                    else
                    {
                        PTypeIDSTR = string.Format(" and Charindex( ','+RTRIM(d.Itemcode)+',' ,',{0},')>0", PTypeID.Replace("'", "''"));
                    }

                }
                catch
                {
                    // If splitting fails, the whole PTypeID is used as one exact code.
                    PTypeIDSTR = string.Format(" and d.Itemcode ='{0}'", PTypeID.Replace("'", "''"));
                }


            }

            //备注
            if (BTypeID.Trim().ToString() != "")
            {
                // The leading % makes this match notes that end with BTypeID. For example, "abc"
                // matches "xx abc".
                PTypeIDSTR = PTypeIDSTR + string.Format(" and d.NoteText like '%{0}'", BTypeID.Replace("'", "''"));
            }


            // The second branch gets its own copy of the same filter text.
            string PTypeIDSTR2 = "";
            if (PTypeID.Trim().ToString() != "")
            {
                

                try
                {

                    string[] sNames = PTypeID.Split(',');

                    if (sNames.Length == 1)
                    {
                        PTypeIDSTR2 = string.Format(" and d.Itemcode ='{0}'", PTypeID.Replace("'", "''"));
                    }
                    else
                    {
                        PTypeIDSTR2 = string.Format(" and Charindex( ','+RTRIM(d.Itemcode)+',' ,',{0},')>0", PTypeID.Replace("'", "''"));
                    }


                }
                catch
                {
                    PTypeIDSTR2 = string.Format(" and d.Itemcode ='{0}'", PTypeID.Replace("'", "''"));
                }
               

            }
            //备注
            if (BTypeID.Trim().ToString() != "")
            {
                PTypeIDSTR2 = PTypeIDSTR2 + string.Format(" and d.NoteText like '%{0}'", BTypeID.Replace("'", "''"));
            }



            #region 价格跟进
            // NoteText is cast to ntext in both branches, so the Remarks column has the same type
            // on each side of the UNION ALL.
            strSql.Append("WITH Report AS \r\n( \r\n SELECT \r\n h.Billdate AS  SumDate, \r\n h.InterID AS  SumID, \r\n isnull(d.qty,0) AS SQty ,  \r\n CAST(   d.NoteText AS ntext )  AS  Remarks ,  \r\n '销售' AS [Type] ,  \r\n d.ItemCode AS ItemCode , \r\n con.FullNumber AS ContractNo ,  \r\n con.Prefaceinfo AS ContractSignNo , \r\n a.FName AS Customer, \r\n b.Fname AS ItemName, \r\n h.Date4 AS HopeDate , \r\n h.Date1 AS Payting ,  \r\n");
            // CState is 'Y' only when no row in the fully qualified icsale table has compactno
            // equal to this line's SourceBillNo with billnobill=0, ContractBillTypeID is above
            // zero, and ContractBillNo is not empty.
            strSql.Append("    ( CASE WHEN ( SELECT COUNT(*) FROM AIS20130120141630.dbo.icsale ss WHERE  ss.compactno = d.SourceBillNo AND ss.billnobill=0 ) = 0   AND  ContractBillTypeID > 0  AND  ContractBillNo <>'' THEN 'Y' ELSE 'N' END )  AS CState ,    \r\n d.SourceBillNo AS ContractID,  \r\n CONVERT(int,d.SourceBillTypeID) AS TypeID , \r\n h.Billdate AS  Path , \r\n 'http://www.baidu.com/' AS Image  \r\n");
            strSql.Append("FROM    dbo.icsale h \r\nLEFT JOIN dbo.t_Group gg ON gg.FItemID=h.FPOStyle \r\nLEFT JOIN    dbo.ICSaleEntry d ON h.InterID = d.InterID \r\nLEFT JOIN    dbo.t_ICItem b ON d.ItemID = b.FItemID \r\nLEFT JOIN    dbo.t_Organization a ON h.CustID = a.FItemID \r\nLEFT JOIN    dbo.t_CompactContent con ON d.SourceBillTypeID=con.ftranstype AND d.SourceBillNo=con.fnumber AND d.SourceTranType=con.ftype AND d.SourceInterID = con.InterID \r\n");
            // isnull turns a null veritytype into -1, so unverified-type rows are kept and only 0
            // and 4 are excluded.
            strSql.Append(" WHERE    h.BillerID >= 16394" + PTypeIDSTR + " and (   isnull( veritytype,-1)  not in ( 0,4)  AND  h.Date4>'2014-01-01'  ) \r\n");        //  生效
            // STYPEID must be empty or a complete SQL condition starting with AND, because it is
            // placed directly after the status filter.
            strSql.Append("  AND d.Status NOT IN ( 3, 4, 5, 6, 7, 8, 9 )  \r\n" + STYPEID + " \r\n UNION ALL  \r\n");
            //销售出库
            strSql.Append(" SELECT \r\n h.Billdate AS SumDate,  \r\n h.InterID AS  SumID, \r\n isnull(d.qty,0) AS  SQty , \r\n  CAST( d.NoteText AS ntext )  AS Remarks,  '销售出库' AS [Type] , \r\n d.ItemCode AS ItemCode ,  \r\n con.FullNumber AS ContractNo, \r\n");
            strSql.Append(" con.Prefaceinfo AS ContractSignNo , \r\n a.FName AS Customer, \r\n b.Fname AS ItemName, \r\n h.Date4 AS HopeDate ,  \r\n h.Date1 AS Payting ,  \r\n");
            strSql.Append("    ( CASE WHEN ( SELECT COUNT(*) FROM AIS20130120141630.dbo.icsale ss WHERE  ss.compactno = d.SourceBillNo AND ss.billnobill=0 ) = 0   AND  ContractBillTypeID > 0  AND  ContractBillNo <>'' THEN 'Y' ELSE 'N' END )  AS CState ,    \r\n");
            strSql.Append(" d.SourceBillNo AS ContractID , \r\nCONVERT(int,d.SourceBillTypeID) AS TypeID , \r\n h.Billdate AS Path , \r\n 'http://www.baidu.com/' AS Image  \r\nFROM   dbo.ICStockBill h  \r\n");
            strSql.Append("LEFT JOIN  dbo.t_Group gg ON gg.FItemID=h.FPOStyle \r\nLEFT JOIN  dbo.ICStockBillEntry d ON h.InterID = d.InterID \r\nLEFT JOIN  dbo.t_ICItem b ON d.ItemID = b.FItemID   \r\nLEFT JOIN dbo.t_Organization a ON h.CompanyID = a.FItemID    \r\nLEFT JOIN   dbo.t_CompactContent con ON d.SourceBillTypeID=con.ftranstype AND d.SourceBillNo=con.fnumber AND d.SourceTranType=con.ftype AND d.SourceInterID = con.InterID    \r\n");
            // The outbound branch also requires a status of 1 and keeps only rows with the fixed
            // ABillTypeID and Billtype values and an empty abillno.
            strSql.Append(" WHERE    h.BillerID >= 16394" + PTypeIDSTR2 + "  and ( isnull(h.status,0) = 1 and  h.Date4>'2014-01-01' and isnull( h.veritytype,-1)  not in ( 0,4) ) \r\n"); //  生效
            strSql.Append("AND h.ABillTypeID = 2601 AND h.Billtype = 10 \r\n  and  ISNULL(abillno,'')='' \r\n" + STYPEID + " \r\n");
            strSql.Append(") \r\nSELECT * FROM Report \r\n");
            #endregion
            // The query text is sent as built, with no parameters.
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }
    }
}
