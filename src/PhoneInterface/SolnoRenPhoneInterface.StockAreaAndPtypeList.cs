/*
 * Builds SQL text by string concatenation and runs it through the helper returned by
 * SQLDBManger.getDbHelper for the named database, returning each result's first table.
 * GetFZStockAreaReportList first calls getUserPower to fill the shared permission fields, then
 * turns its arguments into filter fragments (inFlag, classId, kwhere, pwhere) that are appended to
 * all three of its queries. Its results come back through the ref tables dts and kdt and the
 * return value. GetPtypeList reads three permission settings into flags, builds a product query,
 * then wraps it in an outer filter chosen by those flags.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Text;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    internal partial class SolnoRenPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Runs three queries that share one set of filters: a top-ten check-record summary into
        /// dts, monthly stock-gear aggregates into kdt, and a narrower version of the same
        /// aggregates as the return value. j is the month matched against DataMonth; PTypeID_ is
        /// the product code.
        /// </summary>
        public override DataTable GetFZStockAreaReportList(string DbName, string LoginID, string STypeID_, string KTypeID_, string PTypeID_, int j, ref DataTable kdt, ref DataTable dts)
        {
            // Fills the shared fields PNum, KNum and the others by ref; the comparisons below read
            // PNum and KNum, so this call must come first.
            getUserPower(DbName, LoginID, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder stb = new StringBuilder();
            string inFlag = "";
            string classId = "";
            string pwhere = "";
            string kwhere = "";
            // classId holds the escaped code already quoted, so it can be appended as an SQL
            // literal; an empty PTypeID_ leaves classId empty and the code equality filters below
            // are skipped.
            if (!string.IsNullOrEmpty(PTypeID_))
            {
                classId = ("'" + EscapeSql(PTypeID_) + "'");
            }
            if (PNum.Equals("16394"))
            {
                inFlag = "=";
            }
            else
            {
                // inFlag is appended directly after "stock.Department_Code" in every query, so its
                // text continues that comparison.
                inFlag = ("select Out_Class_ID from T_Org_E_Class where USER_ID='" + EscapeSql(LoginID) + "' ");
            }
            // " and 1=2 " is joined to each WHERE by AND, so every query then matches no rows.
            if (KNum.Equals("16394"))
            {
                kwhere = (kwhere + " and 1=2 ");
            }
            else
            {
                inFlag = (inFlag + " select Out_Class_ID from T_Org_E_Class where USER_ID='" + EscapeSql(LoginID) + "' ");
            }
            // KTypeID_ must not be null, since ToString and Trim are called on it. A single code
            // without a comma gets an exact match.
            if (!String.IsNullOrEmpty(KTypeID_.ToString().Trim()) && !KTypeID_.Contains(","))
            {
                kwhere = (kwhere + " And Contribute_ClassID = '" + EscapeSql(KTypeID_) + "'");
            }
            else if (!String.IsNullOrEmpty(KTypeID_.ToString().Trim()))
            {
                // For "A,B,C" this yields " And (Contribute_ClassID like 'A' or Contribute_ClassID
                // like 'B' or Contribute_ClassID like 'C')": the first piece opens the parenthesis
                // and the last closes it.
                string[] narr = KTypeID_.Split(',');
                for (int i = 0; i < narr.Length; i++)
                {
                    if (i == 0)
                    {
                        kwhere = ((kwhere + " And (Contribute_ClassID like '") + EscapeSql(narr[i]) + "'");
                    }
                    else if (i == (narr.Length - 1))
                    {
                        kwhere = ((kwhere + " or Contribute_ClassID like '") + EscapeSql(narr[i]) + "')");
                    }
                    else
                    {
                        kwhere = ((kwhere + " or Contribute_ClassID like '") + EscapeSql(narr[i]) + "'");
                    }
                }
                // A one-element split opens the parenthesis at index 0 without reaching the
                // closing branch, so it is closed here.
                if(narr.Length==1)
                    kwhere= kwhere+ ")";
            }
            // Same pattern as the KTypeID_ filter, but a single value uses Like instead of
            // equality, and pwhere is assigned rather than appended to.
            if (!String.IsNullOrEmpty(STypeID_.ToString().Trim()) && !STypeID_.Contains(","))
            {
                pwhere = (" And Parameter_Class_ID Like '" + EscapeSql(STypeID_) + "'");
            }
            else if (!String.IsNullOrEmpty(STypeID_.ToString().Trim()))
            {
                if (!STypeID_.Contains(","))
                {
                    pwhere = (" And Parameter_Class_ID Like '" + EscapeSql(STypeID_) + "'");
                }
                else
                {
                    // For "X,Y" this gives " And (Parameter_Class_ID Like 'X' or
                    // Parameter_Class_ID Like 'Y')".
                    string[] narr = STypeID_.Split(',');
                    for (int i = 0; i < narr.Length; i++)
                    {
                        if (i == 0)
                        {

                            pwhere = ((pwhere + " And (Parameter_Class_ID Like '") + EscapeSql(narr[i]) + "'");
                        }
                        else if (i == (narr.Length - 1))
                        {
                            pwhere = ((pwhere + " or Parameter_Class_ID Like '") + EscapeSql(narr[i]) + "')");
                        }
                        else
                        {
                            pwhere = ((pwhere + " or Parameter_Class_ID Like '") + EscapeSql(narr[i]) + "'");
                        }
                    }
                    if (narr.Length == 1)
                        pwhere = pwhere + ")";
                }
            }


            // Each inner row carries 1 as abnormal_Num, so the outer SUM counts matching check
            // records; MIN and MAX of OccurTime give the date span, and the average year is
            // returned under the name abnormal_Count.
            stb.Append(" select top 10 Stock_Name, AVG(DataYear)  AS abnormal_Count, SUM(abnormal_Num) as abnormal_Num, MIN(OccurTime) as MinDataDate, MAX(OccurTime) as MaxDataDate from (select stock.Stock_Code, stock.Stock_Name, Year(OccurTime) as DataYear, Month(OccurTime) as DataMonth, OccurTime, 1 as abnormal_Num ");
            stb.Append(" from T_Arc_CZB_Check_Record as tac inner join T_Pan_FPJL as tpf on tpf.PTMFPJLID=tac.FileID left join T_BAS_Stock_Info as stock on stock.Stock_ID=tpf.STORAGEID where OpFlag=2 and Del_Flag=0 and DXYKB=0 and stock.Department_Code" + inFlag);
            stb.Append(" and stock.STATUS=0 ");
            // Filters are appended in a fixed order: stock code, then kwhere, then pwhere; each
            // begins with its own " and"/" And".
            stb.Append((string.IsNullOrEmpty(classId) ? "" : " and stock.Stock_Code = " + classId) + kwhere + pwhere);
            // The ref parameter is replaced, so the caller's dts now holds this result.
            dts = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(stb.ToString()).Tables[0];
            // A fresh builder keeps the first query's text out of the second.
            stb = new StringBuilder();
            stb.Append(" select sum(Num) as Num, sum(CShNum) as CShNum,Department_Code,Stock_Name,sum(TB_Sum) as TB_Sum,sum(HB_Sum) as HB_Sum,sum(DX_Sum) as DX_Sum,sum(DYH_Sum) as DYH_Sum,Stock_Code,readGroupID,Stock_Kind,STYPE,KTypeID,FQSJ from  (");
            // Subquery a picks the T_StockGearSet rows for this product in month j, numbered by
            // DataMonth as f_yl. j is an int, so it is concatenated without quotes.
            stb.Append(" select f_yl,a.DataDate,a.PTypeID,K.YL,K.YL AS TB_Sum,K.LC,K.HC,K.XCKC,K.C_UserID readGroupID,K.Department_Code,a.DataMonth,a.DataYear,a.R as R from (select row_number() over(order by(DataMonth)) as f_yl,DataYear,DataMonth,DataDate,DataProductCode as PTypeID,R from T_StockGearSet where DataProductCode='" + EscapeSql(PTypeID_) + "' and DataMonth = " + j + ") as a");
            // K sums movements per department, year, month, product and user: TxnTypeID 1 or 13
            // count positive, all others negative. For example, a type-1 row of 100 and a type-2
            // row of 30 give YL 70. HC and LC sum only the ThisFlag 1 and 2 rows.
            stb.Append(" inner join (select Sum(case when TxnTypeID in(1,13) then FYCKBDjTaxJinJia  else -1*FYCKBDjTaxJinJia end) as YL,Sum(case when TxnTypeID in(1,13) then SKZCZBChgQty else -1*SKZCZBChgQty end) as XCKC,YEAR(BJC_Date) as Ly,month(BJC_Date) as Lm,PTypeID,Department_Code,sum(case when ThisFlag=1 then FYCKBDjTaxJinJia else 0 end) as HC,Sum(case when ThisFlag=2 then FYCKBDjTaxJinJia else 0 end) as LC,C_UserID from F_SK_IOWorkRecord group by Department_Code,YEAR(BJC_Date),month(BJC_Date),PTypeID,C_UserID) as K on K.PTypeId= a.PTypeID and a.DataYear=K.Ly and a.DataMonth=K.Lm");
            stb.Append(" left join T_BAS_Stock_Info as stock on stock.Stock_Code = a.PTypeID");
            stb.Append(" where 1=1 and stock.Department_Code" + inFlag);
            stb.Append((string.IsNullOrEmpty(classId) ? "" : " and a.PTypeID = " + classId) + kwhere + pwhere);
            // The outer query sums per department and stock and sorts by department ascending.
            stb.Append(" and a.PTypeID in (select DataProductCode from T_StockGearSet where DataProductCode='" + EscapeSql(PTypeID_) + "' and DataMonth = " + j + ")) as t group by Department_Code,Stock_Name,Stock_Code,readGroupID,Stock_Kind,STYPE,KTypeID,FQSJ order by Department_Code");
            kdt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(stb.ToString()).Tables[0];
            stb = new StringBuilder();
            // Same shape as the kdt query, with extra alias columns (TKTYPEID, TDepartment_Code,
            // TreadGroupID) for the caller.
            stb.Append(" select sum(Num) as Num, sum(CShNum) as CShNum,Department_Code,Stock_Name,sum(TB_Sum) as TB_Sum,sum(HB_Sum) as HB_Sum,sum(DX_Sum) as DX_Sum,sum(DYH_Sum) as DYH_Sum,Stock_Code,readGroupID,Stock_Kind,STYPE,KTypeID,FQSJ,KTypeID TKTYPEID,Department_Code TDepartment_Code,readGroupID TreadGroupID from (");
            stb.Append(" select f_yl,a.DataDate,a.PTypeID,K.YL,K.YL AS TB_Sum,K.LC,K.HC,K.XCKC,K.C_UserID readGroupID,K.Department_Code,a.DataMonth,a.DataYear,a.R as R, ROW_NUMBER() over(order by K.C_UserID) as num from (select row_number() over(order by(DataMonth)) as f_yl,DataYear,DataMonth,DataDate,DataProductCode as PTypeID,R from T_StockGearSet where DataProductCode='" + EscapeSql(PTypeID_) + "' and DataMonth = " + j + ") as a");
            // Unlike the kdt query, K keeps only FYCKBosType 10, TxnTypeID 1, 2, 13 or 14, and
            // KTypeID values that start with 'BJC040001' (LEFT by the literal's own length is a
            // prefix test).
            stb.Append(" inner join (select Sum(case when TxnTypeID in(1,13) then FYCKBDjTaxJinJia  else -1*FYCKBDjTaxJinJia end) as YL,Sum(case when TxnTypeID in(1,13) then SKZCZBChgQty else -1*SKZCZBChgQty end) as XCKC,YEAR(BJC_Date) as Ly,month(BJC_Date) as Lm,PTypeID,Department_Code,sum(case when ThisFlag=1 then FYCKBDjTaxJinJia else 0 end) as HC,Sum(case when ThisFlag=2 then FYCKBDjTaxJinJia else 0 end) as LC,C_UserID from F_SK_IOWorkRecord where FYCKBosType=10 and TxnTypeID IN(1,2,13,14) and LEFT(KTypeID,LEN('BJC040001'))= 'BJC040001' group by Department_Code,YEAR(BJC_Date),month(BJC_Date),PTypeID,C_UserID) as K on K.PTypeId= a.PTypeID and a.DataYear=K.Ly and a.DataMonth=K.Lm");
            stb.Append(" left join T_BAS_Stock_Info as stock on stock.Stock_Code = a.PTypeID");
            stb.Append(" where 1=1 and stock.Department_Code" + inFlag);
            // Active-stock filter, which the kdt query does not have.
            stb.Append(" and stock.STATUS=0 ");
            stb.Append((string.IsNullOrEmpty(classId) ? "" : " and a.PTypeID = " + classId) + kwhere + pwhere);
            stb.Append(" and a.PTypeID in (select DataProductCode from T_StockGearSet where DataProductCode='" + EscapeSql(PTypeID_) + "' and DataMonth = " + j + ")");
            // Sorted by department descending, the reverse of the kdt query.
            stb.Append(") as t group by Department_Code,Stock_Name,Stock_Code,readGroupID,Stock_Kind,STYPE,KTypeID,FQSJ order by Department_Code desc");
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(stb.ToString()).Tables[0];
            return dt;
        }

        /// <summary>
        /// Derives three permission flags for the user, builds a product query from the parent id
        /// or the search fields, then filters out deleted and UseState 10 rows, optionally
        /// restricting to the user's own products.
        /// </summary>
        public override DataTable GetPtypeList(string DBName, string loginid, string Parid, string UserCode, string FullName, string PY, string Stand, string Type)
        {
            string Pitung = "";
            string Piren = "";
            string Perm = "";
            // This lookup is not per user. Pitung comes from FMAdd_Flag on the first returned row;
            // no row leaves it empty, which later counts as not "1".
            string sql1 = "Select * From T_Sys_Power_Setting Where Power_ID=15005 and Power_Set=1 ";
            DataTable powerTable = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql1).Tables[0];
            if (powerTable != null && powerTable.Rows.Count != 0)
            {
                if (powerTable.Rows[0]["FMAdd_Flag"].ToString().Equals("1"))
                {
                    Pitung = "1";
                }
                else
                {
                    Pitung = "0";
                }
            }
            // Piren is "1" when the user has either of the two settings 2998 or 2999 enabled.
            sql1 = string.Concat(new string[]
            {
                "Select * From T_Sys_Power_Setting Where (Power_ID=2998 or Power_ID=2999) and User_Id='",
                EscapeSql(loginid),
                "' and Power_Set=1 "
            });
            powerTable = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql1).Tables[0];
            if (powerTable == null || powerTable.Rows.Count == 0)
            {
                Piren = "0";
            }
            else
            {
                Piren = "1";
            }
            // Perm checks settings 12169 or 16329 for this user; with no row it stays empty and
            // counts as not "1".
            sql1 = string.Concat(new string[]
            {
                "Select * From T_Sys_Power_Setting Where (Power_ID=12169 or Power_ID=16329) and User_Id='",
                EscapeSql(loginid),
                "' and Power_Set=1 "
            });
            powerTable = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql1).Tables[0];
            if (powerTable != null && powerTable.Rows.Count != 0)
            {
                if (powerTable.Rows[0]["Power_Set"].ToString().Equals("1"))
                {
                    Perm = "1";
                }
                else
                {
                    Perm = "0";
                }
            }
            // With a Parid, both child products (by parent id) and the product itself match; Parid
            // "2997" resets the query to all products.
            string strsql = "Select *  From T_BAS_Stock_Product_Info";
            if (!string.IsNullOrEmpty(Parid))
            {
                strsql = string.Concat(new string[]
                {
                    strsql,
                    " Where PTypeParentID Like '",
                    EscapeSql(Parid),
                    "' or PTypeID Like '",
                    EscapeSql(Parid),
                    "'"
                });
                if (Parid.Equals("2997"))
                {
                    strsql = "Select *  From T_BAS_Stock_Product_Info";
                }
            }
            // A non-empty UserCode discards any Parid filter. Any one match suffices: PY, UserCode
            // and Stand are prefix matches, while Type gets no trailing %. An empty PY makes
            // "PYCode Like '%'", which matches every non-null PYCode. UserCode must not be null.
            if (!string.IsNullOrEmpty(UserCode.Trim()))
            {
                strsql = "Select *  From T_BAS_Stock_Product_Info";
                strsql = string.Concat(new string[]
                {
                    strsql,
                    " Where PYCode Like '",
                    EscapeSql(PY),
                    "%' or cast(PTypeCode as varchar) Like '",
                    EscapeSql(UserCode),
                    "%' or PTypeModel Like '",
                    EscapeSql(Stand),
                    "%' or PTypeName Like '",
                    EscapeSql(Type),
                    "'"
                });
            }
            // Restriction applies only when setting 15005 has FMAdd_Flag 1 and the user lacks
            // 12169/16329.
            bool limitByUser = Pitung.Equals("1") && !Perm.Equals("1");
            string strSql1;
            if (limitByUser)
            {
                // With Piren set, the limited path gives the same filter as the unlimited one.
                if (Piren.Equals("1"))
                {
                    strSql1 = string.Concat(new object[]
                    {
                        "Select * from ( ",
                        strsql,
                        " ) as a Where IsDeleted=0 and UseState!=10"
                    });
                }
                else
                {
                    // Otherwise rows are limited to this user's products and exclude the two
                    // parent codes ZZ98 and ZJ01.
                    strSql1 = string.Concat(new object[]
                    {
                        "Select * from ( ",
                        strsql,
                        ") as a Where IsDeleted=0  and UseState!=10 and PTypeParentCode!='ZZ98' and PTypeParentCode!='ZJ01' and User_Id='",
                        EscapeSql(loginid),
                        "' "
                    });
                }
            }
            else
            {
                // Wrapping strsql as a subquery keeps its OR conditions separate from the AND
                // filters applied here.
                strSql1 = string.Concat(new object[]
                {
                    "Select * from ( ",
                    strsql,
                    " ) as a Where IsDeleted=0 and UseState!=10"
                });
            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql1).Tables[0];
        }
    }
}
