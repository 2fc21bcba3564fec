/*
 * Builds report queries for a phone client and returns their results as DataTables through the
 * database helper selected by DbName. The sale-detail report and the brand/handler list compose
 * SQL text, putting caller strings inside quoted literals after EscapeSqlText. The receivable and
 * payable methods instead call two named helper routines with fixed parameter dictionaries,
 * returning a balance table through dtTotal and a detail table as the result. No state is shared
 * between calls except the permission fields that getUserPower writes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DBUtility.DBManager;
using System.Text;

namespace DBUtility.PhoneInterface
{
    internal partial class PhoneDataSyncer : ReportPhoneInterface
    {
        /// <summary>
        /// Returns checked sale lines within a date range that match one brand, customer, warehouse
        /// and employee, ordered by nature flag and then by line index.
        /// </summary>
        public override DataTable GetSaleDetaillxReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum)
        {
            // PNum, BNum and ENum are overwritten by ref together with the KNum, ANum and SNum
            // fields, so the "ALL" checks below test the permission values returned here rather
            // than the values the caller passed.
            this.getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);

            DataTable dt = new DataTable();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            string PTypeWhere, BTypeWhere, NatureWhere, BTypeOrder;
            // "ALL" removes the product restriction, and any other value keeps only items listed
            // for this user in tK_PTypeUser; NatureWhere becomes a condition that holds for every
            // row in both branches.
            if ("ALL".Equals(PNum))
            {
                PTypeWhere = "and 1 = 1";
                NatureWhere = "and 3>=0";
            }
            else
            {
                PTypeWhere = " and tRK_SaleList.InvID in (SELECT InvID FROM tK_PTypeUser WHERE OperatorID = '" + EscapeSqlText(UserId) + "')";
                NatureWhere = "and 3>=0";

            }
            // Unless BNum is "ALL", rows must have a tK_ETypeUser match with this operator;
            // because that table is LEFT JOINed, sales whose employee has no such row are dropped
            // once this filter is added.
            if ("ALL".Equals(BNum))
            {
                BTypeWhere = "";
                BTypeOrder = "";
            }
            else
            {
                BTypeWhere = " AND tK_ETypeUser.OperatorID = '" + EscapeSqlText(UserId) + "'";
                BTypeOrder = "";

            }
            strSql.Append("  SELECT tK_Dept.FullName KName, tP_Unit.FullName UnitName, tRK_Sale.DirectorID, tInv.BrandTypes, tRK_SaleList.Qty, ");
            strSql.Append("  tB_Dict.Name PropertyName, tRK_Sale.BTypeID, tRK_Sale.ETypeID, tRK_Sale.KTypeID, tRK_SaleList.BarCode, ");
            strSql.Append("  tRK_Sale.BillID BillNo, tRK_SaleList.InvID, tK_KType.Name KName_Type, tB_Employee.Name EName, tRK_Sale.CurrencyID, ");
            strSql.Append(" tB_Nature.Flag PropertyFlag,tRK_SaleList.ContractID, tP_Contract.BillID ContractBillNo, ");
            strSql.Append(" Invp.Name CinvName,  ");
            strSql.Append(" tB_Employee.Phone Phone_Employee,");
            strSql.Append("  tP_Unit.LinkTel Phone_Unit, tP_Unit.Mobile MobilePhUnit, tK_ETypeUser.Remark Remark_ETypeUser, ");
            strSql.Append("  tB_Employee.Mobile MobilePh_Employee,  tK_ETypeUser.Remark Remark_ETypeUser, tB_Employee.Tel_Card Tel_Card_Employee,");
            strSql.Append("  tRK_Sale.Handler FROM tRK_Sale  " +
                " INNER JOIN (tRK_SaleList " +
                " INNER JOIN tRK_SaleBatch " +
                " ON tRK_SaleList.BillID = tRK_SaleBatch.BillID AND tRK_SaleList.IndexID = tRK_SaleBatch.IndexID)  " +
                " ON tRK_Sale.BillID = tRK_SaleList.BillID " +
                " LEFT OUTER JOIN tK_ETypeUser  " +
                " ON tRK_Sale.ETypeID = tK_ETypeUser.ItemID ");
            strSql.Append(" LEFT OUTER JOIN View_InvForPrice1 tInv ON tRK_SaleList.InvID=tInv.InvID  " +
                " LEFT OUTER JOIN tB_Employee  " +
                " ON tRK_Sale.ETypeID = tB_Employee.ItemID  " +
                " LEFT OUTER JOIN tK_KType  " +
                " ON tRK_Sale.KTypeID = tK_KType.ItemID  " +
                " LEFT OUTER JOIN tB_Nature  " +
                " ON tRK_Sale.PropertyID = tB_Nature.ItemID  " +
                " LEFT OUTER JOIN tK_dept  " +
                " ON tRK_Sale.ETypeID=tK_Dept.ItemID  " +
                " LEFT OUTER JOIN tB_Contract tP_Contract  " +
                " ON tRK_SaleList.ContractID = tP_Contract.ItemID  " +
                " LEFT OUTER JOIN tP_Unit  " +
                " ON tRK_Sale.BTypeID = tP_Unit.ItemID  " +
                "  LEFT OUTER JOIN tP_Unit_LinkMan  " +
                "  ON tRK_Sale.BillerID = tP_Unit_LinkMan.Pos AND tP_Unit_LinkMan.PID = tP_Unit_LinkMan.LID  " +
                " LEFT OUTER JOIN (SELECT DictID, Description Name  " +
                " FROM tB_Dict WHERE (Property = N'BillProperty')) tB_Dict " +
                " ON tRK_Sale.PropertyID = tB_Dict.DictID  ");
            // The fragments each begin with "and", so they can follow the CheckDate test directly;
            // BTypeOrder is empty in both branches and adds only spaces.
            strSql.Append(" where  tRK_Sale.CheckDate is not null " + NatureWhere + " " + PTypeWhere + BTypeWhere + " ");
            strSql.Append(" " + BTypeOrder + " ");
            // Both date bounds are inclusive and are compared as quoted text, so the database
            // converts them to the Date column's type.
            strSql.Append(" and tRK_Sale.Date>= '" + EscapeSqlText(BeginDate) + "' AND tRK_Sale.Date<= '" + EscapeSqlText(EndDate) + "'");
            // Each ID filter is an exact equality, so an empty argument matches only rows whose
            // column holds an empty string, not every row.
            strSql.Append(" AND (tRK_Sale.BrandID = '" + EscapeSqlText(PTypeID_) + "') AND (tRK_Sale.BTypeID = '" + EscapeSqlText(BTypeID_) + "')");
            strSql.Append(" AND (tRK_Sale.KTypeID = '" + EscapeSqlText(KTypeID_) + "') AND (tRK_Sale.ETypeID = '" + EscapeSqlText(ETypeID) + "')");
            strSql.Append(" ORDER BY tB_Nature.Flag,");
            strSql.Append(" tRK_SaleList.DataIndex ");
            // sql_table fills the new table passed in, and that result is returned directly.
            dt = SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
            return dt;
        }

        /// <summary>
        /// Returns receivable detail rows, and replaces dtTotal with the balance table; the only
        /// difference from GetPayableListfz is the v2 value in both dictionaries.
        /// </summary>
        public override DataTable GetReceivableListfz(string DbName, string STypeID_, string starttime, string endtime, string BTypeID_, ref DataTable dtTotal)
        {
            // Copy() gives the caller a table with its own rows and schema, separate from the one
            // the helper returned.
            dtTotal = SQLDBManger.getDbHelper(DbName).sql_table_fzye("v15311", dtTotal, new Dictionary<string, object>()
            {
                {"v1", "1233571"},
                {"v2", "1053400"},
                {"v3", ""},
                {"v4", BTypeID_},
                {"v5", ""},
                {"v6", ""},
                {"v7", starttime},
                {"v8", ""},
                {"v9", ""},
                {"v10", STypeID_},
                {"v11", "P"},
                {"v12", 0},
                {"v13", 0},
                {"v14", 0},
                {"v15", 0}

            }).Copy();
            DataTable dt = new DataTable();
            // The dictionary keys are not in numeric order; each value is passed under its named
            // key, so the order of the entries here has no effect.
            dt = SQLDBManger.getDbHelper(DbName).sql_table_erpfz("v11300", dt, new Dictionary<string, object>()
            {
                {"v1", "1288076"},
                {"v2", "1053400"},
                {"v3", ""},
                {"v4", BTypeID_},
                {"v5", ""},
                {"v6", ""},
                {"v7", ""},
                {"v8", starttime},
                {"v9", endtime},
                {"v10", "2300"},
                {"v18", ""},
                {"v12", ""},
                {"v13", ""},
                {"v14", ""},
                {"v25", ""},
                {"v16", ""},
                {"v17", STypeID_},
                {"v11", "P"},
                {"v19", "ALL"},
                {"v20", "606"},
                {"v21", "606"},
                {"v22", "2300"},
                {"v23", ""},
                {"v24", ""},
                {"v15", "0"}
            });
            // If the first cell of the first row equals "App_Egis4", an empty table is returned
            // instead of the helper's rows; an empty result is returned as it is.
            if (dt.Rows.Count > 0)
            {
                if ("App_Egis4".Equals(dt.Rows[0][0].ToString()))
                {
                    dt = new DataTable();
                }
            }
            return dt;
        }

        /// <summary>
        /// Same flow as GetReceivableListfz with a different v2 value, so any change to one is
        /// likely needed in the other.
        /// </summary>
        public override DataTable GetPayableListfz(string DbName, string STypeID_, string starttime, string endtime, string BTypeID_, ref DataTable dtTotal)
        {
            dtTotal = SQLDBManger.getDbHelper(DbName).sql_table_fzye("v15311", dtTotal, new Dictionary<string, object>()
            {
                {"v1", "1233571"},
                {"v2", "1054923"},
                {"v3", ""},
                {"v4", BTypeID_},
                {"v5", ""},
                {"v6", ""},
                {"v7", starttime},
                {"v8", ""},
                {"v9", ""},
                {"v10", STypeID_},
                {"v11", "P"},
                {"v12", 0},
                {"v13", 0},
                {"v14", 0},
                {"v15", 0}

            }).Copy();
            DataTable dt = new DataTable();
            dt = SQLDBManger.getDbHelper(DbName).sql_table_erpfz("v11300", dt, new Dictionary<string, object>()
            {
                {"v1", "1288076"},
                {"v2", "1054923"},
                {"v3", ""},
                {"v4", BTypeID_},
                {"v5", ""},
                {"v6", ""},
                {"v7", ""},
                {"v8", starttime},
                {"v9", endtime},
                {"v10", "2300"},
                {"v18", ""},
                {"v12", ""},
                {"v13", ""},
                {"v14", ""},
                {"v25", ""},
                {"v16", ""},
                {"v17", STypeID_},
                {"v11", "P"},
                {"v19", "ALL"},
                {"v20", "606"},
                {"v21", "606"},
                {"v22", "2300"},
                {"v23", ""},
                {"v24", ""},
                {"v15", "0"}
            });
            if (dt.Rows.Count > 0)
            {
                // Same first-cell check as the receivable method; dtTotal has already been set
                // even when the detail table is replaced with an empty one.
                if ("App_Egis4".Equals(dt.Rows[0][0].ToString()))
                {
                    dt = new DataTable();
                }
            }
            return dt;
        }

        /// <summary>
        /// Lists distinct brand and handler-name pairs for VIP customers whose POS sales or
        /// clothing sales fall strictly after edate, with an optional filter on employee name.
        /// </summary>
        public override DataTable GetRalvetix(string ename, string edate, string DbName)
        {
            DataTable dt = new DataTable();
            string sql = "";
            string pos = "";
            string cloth = "";
            // Trim makes a whitespace-only name count as no filter; a null ename throws
            // NullReferenceException here.
            if (!"".Equals(ename.Trim()))
            {
                // The POS part matches Handler against the IDs of employees with that name, while
                // the clothing part matches the employee's Name column.
                pos = string.Format(" and tRK_PosSale.Handler in (SELECT ItemID FROM tB_Employee WHERE Name = '{0}')", EscapeSqlText(ename));
                cloth = string.Format(" and tB_Employee.Name = '{0}'", EscapeSqlText(ename));
            }
            // The nine pieces are joined without separators, so every fragment carries its own
            // leading space or quote.
            string[] sb = new string[9];
            // The first half reads POS sales that have a VipID and maps the contact mobile through
            // the VIP relation and card tables to a brand.
            sb[0] = "SELECT distinct tB_Brand.Name BrandName,Employee.Name HandlerName , tB_Brand.BrandID from (SELECT tRK_PosSale.Mobile,tRK_PosSale.Handler,tRK_PosSale.ContactMobile FROM tRK_PosSale where tRK_PosSale.VipID!='' and tRK_PosSale.Date>'";
            sb[1] = EscapeSqlText(edate);
            sb[2] = "'";
            sb[3] = pos;
            // The UNION ALL keeps rows that appear in both halves, so DISTINCT removes duplicates
            // only inside each half.
            sb[4] = ") tRK_PosSale left join tB_Employee Employee on tRK_PosSale.Handler = Employee.ItemID left join tCM_VipRelation on tRK_PosSale.ContactMobile = tCM_VipRelation.ContactMobile left join tCM_VipCard on tCM_VipRelation.VipCardNo = tCM_VipCard.VipCardNo left join tB_Brand on tCM_VipCard.BrandID = tB_Brand.BrandID  " +
                     " left join tCLOTH_SaleList on tRK_PosSale.Mobile = tCLOTH_SaleList.Mobile left join tCLOTH_Sale on tCLOTH_Sale.BillID = tCLOTH_SaleList.BillID left join tB_Employee on tCLOTH_Sale.DirectorID=tB_Employee.ItemID where tRK_PosSale.Mobile is not null and tRK_PosSale.ContactMobile is not null and tB_Brand.Name is not null union all " +
                     "SELECT distinct tB_Brand.Name BrandName, tB_Employee.Name HandlerName, tB_Brand.BrandID FROM tCLOTH_SaleList left join tCLOTH_Sale on tCLOTH_Sale.BillID = tCLOTH_SaleList.BillID left join tB_Employee on tCLOTH_Sale.DirectorID=tB_Employee.ItemID left join tCM_VipRelation on tCLOTH_SaleList.Mobile = tCM_VipRelation.ContactMobile left join tCM_VipCard on tCM_VipRelation.VipCardNo = tCM_VipCard.VipCardNo left join tB_Brand on tCM_VipCard.BrandID = tB_Brand.BrandID left join tRK_PosSale on tCLOTH_SaleList.Mobile = tRK_PosSale.Mobile where tCLOTH_Sale.CheckDate > '";
            sb[5] = EscapeSqlText(edate);
            sb[6] = "'";
            sb[7] = cloth;
            // The second half drops clothing lines whose mobile appears in any POS sale,
            // regardless of date, and the final ORDER BY sorts the combined result by BrandName.
            sb[8] = " and tCLOTH_SaleList.Mobile is not null and tB_Brand.Name is not null and tRK_PosSale.Mobile is null order by BrandName";

            sql = string.Concat(sb);

            return SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside the surrounding quoted literal; for
        /// example a'b becomes a''b. A null input returns null, which string concatenation then
        /// treats as an empty string.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
