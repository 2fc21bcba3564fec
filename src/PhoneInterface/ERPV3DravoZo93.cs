/*
 * Provides database-specific overrides of five inherited query methods: price tracking by item and
 * unit, two fixed lists, and a filtered list of unapproved bills. Each method assembles query text
 * or parameters from StringTable fragments plus caller input. It then fetches a helper for the
 * named database through SQLDBManger.getDbHelper and returns the DataTable that sql_table or
 * RunProcedure gives back. No fields are kept; the only inherited state read is EditionName.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Support;

namespace DBUtility.PhoneInterface
{
    public class ERPV3DravoZo93 : ERPV3DravoZo90
    {
        public ERPV3DravoZo93()
        {
        }

        /// <summary>
        /// When PTypeID has one entry, the fragment pair 1306526/3548 wraps it; for example, "12"
        /// splits into one element. When it has several entries, the pair 1306561/193504 wraps the
        /// whole list; for example, "12,15" splits into two elements. A BTypeID filter is appended
        /// after either form.
        /// </summary>
        public override DataTable GetPriceTrackOnLine(string DbName, string PTypeID, string BTypeID, string STYPEID)
        {
            StringBuilder stringBuilder = new StringBuilder();
            DataTable dataTable = new DataTable();
            string filterSql = "";
            // Single quotes are doubled before the ids are pasted into query text, so "a'b"
            // becomes "a''b". A null PTypeID or BTypeID throws here.
            PTypeID = PTypeID.Replace("'", "''");
            BTypeID = BTypeID.Replace("'", "''");
            if (PTypeID.Trim().ToString() != "")
            {
                try
                {
                    string idList = PTypeID;
                    char[] separators = new char[1];
                    separators[0] = ',';
                    string[] ids = idList.Split(separators);
                    if (ids.Length == 1)
                    {
                        filterSql = StringTable.GetString2(1306526) + PTypeID + StringTable.GetString2(3548);
                    }
                    else
                    {
                        filterSql = StringTable.GetString2(1306561) + PTypeID + StringTable.GetString2(193504);
                    }
                }
                catch
                {
                    // If splitting throws, the single-id form is used as a fallback.
                    filterSql = StringTable.GetString2(1306526) + PTypeID + StringTable.GetString2(3548);
                }
            }
            // A blank BTypeID adds nothing. If both ids are blank, filterSql stays empty and the
            // query runs without these filters.
            if (BTypeID.Trim().ToString() != "")
            {
                filterSql = filterSql + StringTable.GetString2(1306598) + BTypeID + StringTable.GetString2(3548);
            }
            stringBuilder.Append(StringTable.GetString2(1306631));
            stringBuilder.Append(StringTable.GetString2(1975762));
            stringBuilder.Append(StringTable.GetString2(1976024));
            stringBuilder.Append(StringTable.GetString2(1307251));
            // filterSql must come right after this fragment, because the filter text is joined to
            // it directly.
            stringBuilder.Append(StringTable.GetString2(1976204) + filterSql);
            stringBuilder.Append(StringTable.GetString2(1307412));
            stringBuilder.Append(StringTable.GetString2(1307558));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(stringBuilder.ToString(), dataTable);
        }


        /// <summary>
        /// strWhere is not used; the same fixed query text runs on every call.
        /// </summary>
        public override DataTable GetFeiYongCYList(string DbName, string strWhere)
        {
            DataTable dataTable = new DataTable();
            string sql = "";
            sql = StringTable.GetString2(1555730);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dataTable);
        }

        /// <summary>
        /// As above, strWhere is ignored and the query text is fixed.
        /// </summary>
        public override DataTable GetATypeCYList(string DbName, string strWhere)
        {
            DataTable dataTable = new DataTable();
            string sql = "";
            sql = StringTable.GetString2(1558107);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dataTable);
        }

        /// <summary>
        /// Resolves the bill type through Billtype.GetBillTypeid for the current EditionName. If
        /// the lookup comes back blank, the raw BillTypeID is used instead.
        /// </summary>
        public override DataTable GetNoApproved(string DbName, string STypeID_, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string AudState)
        {
            string billTypeid = Billtype.GetBillTypeid(BillTypeID, EditionName);
            if (billTypeid.Trim() == "")
            {
                // This compares references, not values, so only that exact string instance is
                // cleared to empty.
                if (object.ReferenceEquals(BillTypeID, StringHolder.Text))
                {
                    BillTypeID = "";
                }
                billTypeid = BillTypeID;
            }
            BillTypeID = billTypeid;

            // The remaps run in sequence against the current value, so each check sees the result
            // of the checks before it. Reordering them could change which id is finally sent.
            if (BillTypeID == StringTable.GetString2(805))
            {
                BillTypeID = StringTable.GetString2(2204);
            }
            if (BillTypeID == StringTable.GetString2(2290))
            {
                BillTypeID = StringTable.GetString2(2171);
            }
            if (BillTypeID == StringTable.GetString2(921))
            {
                BillTypeID = StringTable.GetString2(921);
            }
            if (BillTypeID == StringTable.GetString2(665))
            {
                BillTypeID = StringTable.GetString2(665);
            }
            if (BillTypeID == StringTable.GetString2(2287))
            {
                BillTypeID = StringTable.GetString2(2164);
            }
            if (BillTypeID == StringTable.GetString2(2483))
            {
                BillTypeID = StringTable.GetString2(2211);
            }
            if (BillTypeID == StringTable.GetString2(1307898))
            {
                BillTypeID = StringTable.GetString2(2218);
            }
            var parameters = new IDataParameter[8];
            // Parameters are matched by name in the procedure call. STypeID_ is not passed on.
            parameters[0] = new SqlParameter(StringTable.GetString2(1307706), OperatorId);
            parameters[1] = new SqlParameter(StringTable.GetString2(1307905), StartDate);
            parameters[2] = new SqlParameter(StringTable.GetString2(1307926), EndDate);
            parameters[3] = new SqlParameter(StringTable.GetString2(1307943), BillCode);
            parameters[4] = new SqlParameter(StringTable.GetString2(1307962), BillTypeID);
            parameters[5] = new SqlParameter(StringTable.GetString2(1308002), Comment);
            parameters[6] = new SqlParameter(StringTable.GetString2(1308019), AudState);
            var dataTable = new DataTable();
            // Runs the stored procedure named by fragment 1308038 against the chosen database and
            // returns the filled table.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).RunProcedure(StringTable.GetString2(1308038), parameters, dataTable);
        }

        public override DataTable GetPriceTrack(string DbName, string BTypeID_, string PTypeID_, string UCode, string UintRate)
        {
            StringBuilder stringBuilder = new StringBuilder();
            DataTable dataTable = new DataTable();
            // A null BTypeID_ is treated as empty. PTypeID_ has no null guard, so a null value
            // throws on the next line.
            BTypeID_ = (BTypeID_ ?? "").Replace("'", "''");
            PTypeID_ = PTypeID_.Replace(StringTable.GetString2(64), StringTable.GetString2(13943));
            // PTypeID_ gets fragment 75 on both sides after its replacement, before it is embedded
            // in the query.
            PTypeID_ = StringTable.GetString2(75) + PTypeID_ + StringTable.GetString2(75);
            stringBuilder.Append(StringTable.GetString2(1976229));
            stringBuilder.Append(StringTable.GetString2(1976663));
            stringBuilder.Append(StringTable.GetString2(1258388));
            // The same BTypeID_ and PTypeID_ values are also inserted again further down, so both
            // parts of the query filter on identical ids.
            stringBuilder.Append(StringTable.GetString2(1976935) + BTypeID_ + StringTable.GetString2(1976980) + PTypeID_ + StringTable.GetString2(1977025));
            stringBuilder.Append(StringTable.GetString2(1977038));
            stringBuilder.Append(StringTable.GetString2(1559581));
            stringBuilder.Append(StringTable.GetString2(1258939));
            stringBuilder.Append(StringTable.GetString2(1259014));
            stringBuilder.Append(StringTable.GetString2(1559731));
            stringBuilder.Append(StringTable.GetString2(1259460));
            stringBuilder.Append(StringTable.GetString2(1977190) + BTypeID_ + StringTable.GetString2(1977233) + PTypeID_ + StringTable.GetString2(1559983));
            stringBuilder.Append(StringTable.GetString2(1259629));
            stringBuilder.Append(StringTable.GetString2(1559998));
            // The whole query is built before it runs, and the table that sql_table returns is
            // passed straight to the caller.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(stringBuilder.ToString(), dataTable);
        }



    }

}
