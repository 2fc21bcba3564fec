/*
 * Builds SQL text by string concatenation, runs it through SQLDBManger.getDbHelper(DbName).Query
 * and returns the first table of the result. GetCostReport first loads the user's permission flags
 * through getUserPower and reads an edition name. It then assembles a product, batch and unit
 * query whose filters depend on the login and the type ids. TodayDataa assembles per-month counts
 * of CK_Bill rows for one bill type. GenerateId and ToDataTable are standalone helpers that share
 * no state with the queries.
 */
using DBUtility.DBManager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace DBUtility.PhoneInterface
{
    public partial class ERPA8Lorlania:BasePhoneInterface
    {
        /// <summary>
        /// Derives a numeric string from a fresh GUID and the clock: it multiplies (byte + 1) over
        /// every GUID byte, then subtracts the current tick count, so the result can be negative.
        /// </summary>
        public string GenerateId()
        {
            // Starts at 1 so the first factor sets the product; each factor is 1 to 256, so a zero
            // byte never zeroes it (bytes 0 and 3 give 1 * 4 = 4).
            long i = 1;
            byte[] bytes = System.Guid.NewGuid().ToByteArray();

            for (int j = 0; j < bytes.Length; j++)
            {
                byte b = bytes[j];
                i *= ((int)b + 1);
            }
            return $"{i - DateTime.Now.Ticks}";
        }
        /// <summary>
        /// 泛型IList转换成DataTable
        /// </summary>
        public static System.Data.DataTable ToDataTable(System.Collections.IList list)
        {
            // An empty list yields a table with no columns and no rows.
            DataTable result = new DataTable();
            if (list.Count > 0)
            {
                // Columns come only from the first element's runtime type, and the same
                // PropertyInfo objects read every later element, so all elements must expose those
                // properties.
                System.Reflection.PropertyInfo[] propertys = list[0].GetType().GetProperties();
                foreach (System.Reflection.PropertyInfo pi in propertys)
                {
                    // Nullable<T> properties are unwrapped to T, because DataTable columns take
                    // the underlying type; an int? property becomes an Int32 column.
                    result.Columns.Add(pi.Name, System.Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType);
                }

                for (int i = 0; i < list.Count; i++)
                {
                    System.Collections.ArrayList tempList = new System.Collections.ArrayList();
                    foreach (System.Reflection.PropertyInfo pi in propertys)
                    {
                        object obj = pi.GetValue(list[i], null);
                        tempList.Add(obj);
                    }
                    object[] array = tempList.ToArray();
                    // Row values follow the property order used for the columns; acceptChanges
                    // true leaves each loaded row in the Unchanged state.
                    DataRow row = result.LoadDataRow(array, true);
                }
            }
            return result;
        }


        public override DataTable GetCostReport(string DbName, string STypeid, string StartTime, string EndTime, string Etypeid_, string ATypeID_, string loginid)
        {
            // getUserPower fills the shared PNum, BNum, KNum, ANum, SNum and ENum fields by ref;
            // only ANum is read below.
            this.getUserPower(DbName, loginid, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            StringBuilder sb = new StringBuilder();
            string ETypeIDS = ""; string where = ""; DataTable dt = null;
            string EdituonName = "";
            string ATypeIDS = "";
            string STR = "";
            string Getstr = "";
            // Login "1" or ANum "1" leaves Getstr and STR empty; any other login puts loginid into
            // STR and a Spare1 cast into Getstr.
            if (loginid == "1")
            {
                Getstr = "";
                STR = "";
            }
            else if (ANum == "1")
            {
                Getstr = "";
                STR = "";
            }
            else
            {
                Getstr = "and Select Cast([Spare1] as int) ";
                STR = "Spare1" + loginid + "Spare1";

            }
            // An empty account type id falls back to "40002", which is then used in several places
            // in the query text.
            if (ATypeID_ == "") { ATypeID_ = "40002"; }
            string atypestr = "";
            // The condition holds only when the trimmed STypeid is empty, because an empty string
            // never contains a quote, so an empty id becomes in ('').
            if (STypeid.ToString().Trim().Equals("") && STypeid.ToString().Trim().IndexOf("'") == -1)
            {
                atypestr = "and a.Stypeid in ('" + STypeid + "')";
            }
            else
            {
                // For "A,B,C" this builds "and(a.Stypeid in (A')", then "or a.Stypeid in (B')",
                // then "or a.Stypeid in (C)) ", chaining the items with or.
                string[] strtypeid = STypeid.Split(',');
                if (strtypeid.Length == 1)
                {
                    atypestr = "and a.Stypeid in ('" + STypeid + "')";
                }
                else
                {
                    for (int i = 0; i < strtypeid.Length; i++)
                    {
                        if (i == 0)
                        {
                            atypestr += "and(a.Stypeid in (" + strtypeid[i] + "')";
                        }
                        else if (i == strtypeid.Length - 1)
                        {
                            atypestr += "or a.Stypeid in (" + strtypeid[i] + ")) ";
                        }
                        else
                        {
                            atypestr += "or a.Stypeid in (" + strtypeid[i] + "')";
                        }
                    }
                }
            }
            ETypeIDS = "";
            dt = new DataTable();
            // EdituonName stays "" when the edition table has no row of type 4; otherwise it takes
            // the first row's first column.
            ETypeIDS = "select Editionname from dbo.edition  where Editiontype='4'";

            dt = SQLDBManger.getDbHelper(DbName).Query(ETypeIDS).Tables[0];
            if (dt.Rows.Count > 0)
            {
                EdituonName = dt.Rows[0][0].ToString();
            }
            // With no employee id the filter keeps etypeid values starting with 1205; otherwise
            // the given id is quoted into an in clause.
            if (Etypeid_ == "")
            {
                where = " and a.etypeid like '1205%' ";
            }
            else
            {
                where = "and a.etypeid  in ('" + Etypeid_ + "')";
            }
            // The fragments are appended without separators, so each piece's own leading or
            // trailing spaces decide how the final text joins.
            sb.Append("select pd.PID,isnull(pu.ProUnitID,0) as ProUnitID,ISNULL(pt.ProTypeName,'') as ProTypeName,");
            sb.Append("pd.TName as ProName,pd.Model as ProModel,pt.ProTypeID,pd.BoxRate as Number,b.TypeName as Unitid,ISNULL(pb.BatchNO,'') as BatchNO,b.TypeID as BaseUnitId,");
            sb.Append("(select Str  from PT_PartUnitOptional  where PID=pd.PID and name='ZDJSBASE') as BaseUnit,ep.EPID ");
            // erpgetrec is called with the account type id and getdate()-20000, which subtracts
            // 20000 days from the current server time.
            sb.Append("from 	dbo.erpgetrec(" + ATypeID_ + " ,getdate()-20000) ep  " + ATypeID_ + "");
            sb.Append("inner join PT_A2Detail pd on ep.period=pd.PID ");
            sb.Append("left JOIN (select * from dbo.PT_PartBatchNO where Atypeid = " + ATypeID_ + ")pb ON pb.[SID] = ep.EPID AND pb.BatchNO is not null AND pb.BatchNO != '' ");
            sb.Append("left join A_PartProUnit pu on pu.PID = pd.PID and pu.Status = 1 ");
            sb.Append("" + EdituonName + "");
            sb.Append("" + StartTime + "" + EndTime + "");
            sb.Append("left join T_Type b On pd.PoUnit = b.TypeName ");
            sb.Append("left Join T_ProdType pt  ON pd.ProType = pt.ProTypeID ");
            sb.Append("left join PT_PartUnitOptional po on po.PID=pd.PID and po.Name='ZDJSBASE'  left Join T_Type bd On b.TypeName = bd.TypeName where pd.TName!='' " + Getstr);
            sb.Append("" + where + "");
            sb.Append("");
            sb.Append("" + ATypeID_ + "");
            sb.Append("");
            sb.Append("" + atypestr + "");
            sb.Append("" + STR + "" + StartTime + "" + EndTime + "" + ATypeID_ + "");
            sb.Append("");

            // Only the first result table is returned.
            dt = SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
            return dt;
        }

        public override DataTable TodayDataa(string DbName, string stypeid, string StartTime, string EndTime)
        {
            // DATEADD(month, DATEDIFF(month, 0, FDate), 0) truncates each FDate to midnight on the
            // first day of its month, so rows are counted per month.
            StringBuilder sb = new StringBuilder();
            // For each month b, the outer select takes the largest count among the months x that
            // pass the later Where test, grouped by b's month and count.
            sb.Append("select Max(x.updates) as case_count,b.updates,b.CHRdate as times from(");
            sb.Append("select count(*) as updates ,DATEADD(month, DATEDIFF(month, 0, cb.FDate), 0) as FDate, DATEADD(month, DATEDIFF(month, 0, cb.FDate), 0) as CHRdate from CK_Bill cb inner join ck_billtype ckb on cb.BillTypeID=ckb.BillTypeId where cb.BillTypeID=" + stypeid + " and cb.fdate");
            sb.Append("  between  ");
            // StartTime and EndTime are inserted verbatim, so the caller must pass them already in
            // SQL literal form.
            sb.Append("" + StartTime + "  and  " + EndTime + "");
            sb.Append(" GROUP BY DATEADD(month, DATEDIFF(month, 0, cb.FDate), 0)) x,(select count(*) as updates ,DATEADD(month, DATEDIFF(month, 0, cb.FDate), 0) as FDate,DATEADD(month, DATEDIFF(month, 0, cb.FDate), 0) as CHRdate from CK_Bill cb inner join ck_billtype ckb on cb.BillTypeID=ckb.BillTypeId   where cb.BillTypeID=" + stypeid + " and cb.fdate");
            sb.Append("  between  " + StartTime + "  and  " + EndTime + " GROUP BY DATEADD(month, DATEDIFF(month, 0, cb.FDate), 0)) b");
            sb.Append("" + stypeid + "");
            sb.Append("" + StartTime + "  and  " + EndTime + "");
            // Year and month are compared separately: x qualifies only when its year is at most
            // b's year and its month number is at most b's month number.
            sb.Append(" Where ( CAST(SUBSTRING(CONVERT(VARCHAR(7),x.fdate,120),1,4 ) AS INT)<=DATEPART(YEAR,b.FDate) AND CAST(SUBSTRING(CONVERT(VARCHAR(7),x.fdate,120),6,4 ) AS INT)<=DATEPART(MONTH,b.FDate)) ");
            sb.Append("" + stypeid + "");
            sb.Append("" + StartTime + "  and  " + EndTime + "");
            sb.Append("group by b.CHRdate,b.updates order by times asc");
            // This select follows "order by times asc" with no separator; it sums per-month counts
            // of bills whose detail rows have positive TaxSysAmount, under a literal Stypeid
            // label.
            sb.Append("select sum(aa.updates) as case_count,aa.CHRdate as times from (select count(*) as updates,DATEADD(month, DATEDIFF(month, 0, cb.FDate), 0) as FDate,DATEADD(month, DATEDIFF(month, 0, cb.FDate), 0) as CHRdate,'增值金额' as Stypeid from ( select sum(TaxSysAmount) TaxSysAmount,FDate,BillID,CompanyID from CK_BillDetail where TaxSysAmount>0 group by FDate,BillID,CompanyID)cdd inner join ck_bill cb on cd.BillID=cb.BillID ");
            sb.Append("where cb.BillTypeID=" + stypeid + " and cb.fdate  between  " + StartTime + "  and  " + EndTime + " GROUP BY DATEADD(month, DATEDIFF(month, 0, cb.FDate), 0),Stypeid");
            // A second summary of the same shape follows, built over CostStockAmount sums with its
            // own literal label.
            sb.Append("  ) as aa group by aa.CHRdate,Stypeid ORDER BY times ASC" + "select sum(aa.updates) as case_count,aa.CHRdate as times from (select count(*) as updates,DATEADD(month, DATEDIFF(month, 0, cb.FDate), 0) as FDate,DATEADD(month, DATEDIFF(month, 0, cb.FDate), 0) as CHRdate,'成本金额' as Stypeid from ( select sum(CostStockAmount) CostStockAmount,FDate,BillID,CompanyID from CK_BillDetail where TaxSysAmount>0 group by FDate,BillID,CompanyID)cdd inner join ck_bill cb on cd.BillID=cb.BillID ");
            sb.Append("where cb.BillTypeID=" + stypeid + " and cb.fdate  between  " + StartTime + "  and  " + EndTime + " GROUP BY DATEADD(month, DATEDIFF(month, 0, cb.FDate), 0),Stypeid");
            sb.Append("  ) as aa group by aa.CHRdate,Stypeid ORDER BY times ASC");
            sb.Append("" + stypeid + " and cb.fdate  between  " + StartTime + "  and  " + EndTime + "");
            // Returns only Tables[0], so result sets after the first are not passed back.
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
        }


    }
}
