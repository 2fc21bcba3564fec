/*
 * Answers yes/no questions about a bill by running SQL text through
 * DBManager.SQLDBManger.getDbHelper(DbName).Query and reading the first returned table. Each value
 * taken from a parameter or a result row passes through Quote before it is spliced into the SQL.
 * ifDataTrue depends on GetBillcode: the bill code found in Sporderinf for a bill number becomes
 * the key used to find Porderinf lines, and each line's order id is then checked back against
 * Sporderinf. The other methods look up StampSale by bill code, or count Sporderinf rows by
 * voucher code, choosing the filter by comparing the bill type with entries from
 * StringTable.GetString2.
 */
using System;
using System.Text;
using System.Data;
using Support;

namespace DBUtility.PhoneInterface
{
    internal partial class SolnoRenPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Makes a value usable inside a single-quoted SQL literal by doubling each apostrophe, so
        /// O'Brien becomes O''Brien. Null comes back as null, which string.Format and string.Concat
        /// both render as an empty literal.
        /// </summary>
        private static string Quote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns true as soon as any check finds a gap: there is no bill code, there are no
        /// joined Porderinf lines, or some line's order id has no Sporderinf row. Returns false
        /// only when every joined line has a match.
        /// </summary>
        public override bool ifDataTrue(string DbName, string billnumberid, string BillTypeID)
        {
            bool b = false;
            // The variable named sql holds a bill code, not SQL text. It is empty when Sporderinf
            // has no row for the bill number or the stored code is blank.
            string sql = GetBillcode(DbName, billnumberid);
            if (string.IsNullOrEmpty(sql))
            {
                // A missing bill code ends the check here, and Porderinf is never queried.
                b = true;
                return b;
            }
            else
            {
                string sql2 = "";
                string sql3 = "";
                // The bill type picks the header table joined to Porderinf. GetString2(665)
                // selects Inreckinf, 601 or 695 selects DBcontract, and any other value, null
                // included, selects Borrowinf.
                if (BillTypeID == StringTable.GetString2(665))
                {
                    // The bill code, not the bill number, is matched against
                    // porderinf.billnumberid. Of the selected columns, only porderid is read
                    // below.
                    sql2 = string.Format("  select ptor.RKLX as billtypeid,ptor.billnumberid as billnumber,Porderinf.optime as indate,        Porderinf.specid as sporderid,Porderinf.ID as porderid,ptor.storeid, 0 as SendStoreid, Porderinf.batch,Porderinf.yxq,vch,sptypeid,SpGrade,Porderinf.slsl as sl,Porderinf.SJJ as Uprice,money as SUM          from porderinf          INNER JOIN Inreckinf as ptor ON porderinf.billnumberid=ptor.BILLNUMBERID          where porderinf.billnumberid='{0}'  ORDER BY Porderinf.ID DESC", Quote(sql), "");
                    DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql2).Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        // Each line costs one extra query, and the loop stops at the first line
                        // without a match. For example, with three lines where the second has no
                        // Sporderinf row, two lookups run and the method returns true.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // The order id is selected back as a constant column. Only whether any
                            // row returns matters, not the value.
                            string[] sqlArray = new string[5];
                            sqlArray[0] = "select  '";
                            sqlArray[1] = Quote(dt.Rows[i]["porderid"].ToString());
                            sqlArray[2] = "'  as porderid from Sporderinf where Sporderinf.porderid='";
                            sqlArray[3] = Quote(dt.Rows[i]["porderid"].ToString());
                            sqlArray[4] = "'";
                            sql3 = string.Concat(sqlArray);

                            DataTable dt1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql3).Tables[0];
                            if (dt1.Rows.Count > 0)
                            {
                                continue;
                            }
                            else
                            {
                                b = true;
                                return b;
                            }
                        }
                    }
                    else
                    {
                        // No Porderinf lines for the bill code counts the same as a missing match.
                        b = true;
                        return b;
                    }
                }
                else if (BillTypeID == StringTable.GetString2(601) || BillTypeID == StringTable.GetString2(695))
                {
                    // Same check against DBcontract. Here the header's storeid is reported as
                    // SendStoreid and storeid is fixed at 0, but neither column is read.
                    sql2 = string.Format("  select ptor.DBLX as billtypeid,ptor.billnumberid as billnumber,Porderinf.optime as indate,        Porderinf.specid as sporderid,Porderinf.ID as porderid,0 as storeid,ptor.storeid as SendStoreid, Porderinf.batch,Porderinf.yxq,vch,sptypeid,SpGrade,Porderinf.slsl as sl,Porderinf.SJJ as Uprice,money as SUM          from porderinf          INNER JOIN DBcontract as ptor ON porderinf.billnumberid=ptor.BILLNUMBERID          where porderinf.billnumberid='{0}'  ORDER BY Porderinf.ID DESC", Quote(sql), "");
                    DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql2).Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string[] sqlArray = new string[5];
                            sqlArray[0] = "select  '";
                            sqlArray[1] = Quote(dt.Rows[i]["porderid"].ToString());
                            sqlArray[2] = "'  as porderid from Sporderinf where Sporderinf.porderid='";
                            sqlArray[3] = Quote(dt.Rows[i]["porderid"].ToString());
                            sqlArray[4] = "'";
                            sql3 = string.Concat(sqlArray);

                            DataTable dt1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql3).Tables[0];
                            if (dt1.Rows.Count > 0)
                            {
                                continue;
                            }
                            else
                            {
                                b = true;
                                return b;
                            }
                        }
                    }
                    else
                    {
                        b = true;
                        return b;
                    }
                }
                else
                {
                    // Same check against Borrowinf, used for every bill type not matched above.
                    sql2 = string.Format("  select ptor.BillTypeID as billtypeid,ptor.billnumberid as billnumber,Porderinf.optime as indate,        Porderinf.specid as sporderid,Porderinf.ID as porderid,ptor.storeid,0 as SendStoreid, Porderinf.batch,Porderinf.yxq,vch,sptypeid,SpGrade,Porderinf.slsl as sl,Porderinf.SJJ as Uprice,money as SUM          from porderinf          INNER JOIN Borrowinf as ptor ON porderinf.billnumberid=ptor.BILLNUMBERID          where porderinf.billnumberid='{0}'  ORDER BY Porderinf.ID DESC", Quote(sql), "");
                    DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql2).Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string[] sqlArray = new string[5];
                            sqlArray[0] = "select  '";
                            sqlArray[1] = Quote(dt.Rows[i]["porderid"].ToString());
                            sqlArray[2] = "'  as porderid from Sporderinf where Sporderinf.porderid='";
                            sqlArray[3] = Quote(dt.Rows[i]["porderid"].ToString());
                            sqlArray[4] = "'";
                            sql3 = string.Concat(sqlArray);

                            DataTable dt1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql3).Tables[0];
                            if (dt1.Rows.Count > 0)
                            {
                                continue;
                            }
                            else
                            {
                                b = true;
                                return b;
                            }
                        }
                    }
                    else
                    {
                        b = true;
                        return b;
                    }
                }
                // Reached only after every joined line found a Sporderinf row, so b is still
                // false.
                return b;
            }
        }

        /// <summary>
        /// Returns the first billcode found for the bill number, or an empty string when there is
        /// none. With several distinct codes and no ORDER BY, which one comes back depends on the
        /// order the database returns them.
        /// </summary>
        public string GetBillcode(string DbName, string billnumberid)
        {
            string bill = "";
            string sql = "";
            sql = string.Format("select distinct billcode from Sporderinf where billnumberid='{0}'", Quote(billnumberid));
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // A DBNull bill code turns into an empty string here, which ifDataTrue treats like
                // no code at all.
                bill = dt.Rows[0][0].ToString();
            }
            return bill;
        }

        /// <summary>
        /// 标号
        /// </summary>
        public override bool IfEXistsBillcode(string DbName, string billnumberid, string billtypeid)
        {
            // Looks up the first bill code for the bill number and returns true if StampSale has
            // any row with that code as Stampcode.
            bool b = false;
            string sql = "";
            string sql2 = "";
            sql = string.Format("select billcode  from  Sporderinf where billnumberid='{0}'", Quote(billnumberid));
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Only the first Sporderinf row's code is checked. The isstamp column is selected
                // but never read, so any matching row counts.
                sql2 = string.Format("select isstamp from StampSale where Stampcode='{0}'", Quote(dt.Rows[0][0].ToString()));
            }

            // An empty sql2 means Sporderinf had no row for the bill number, so no StampSale query
            // runs.
            if (sql2 == "")
            {
                return b;
            }
            else
            {
                DataTable tabel = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql2).Tables[0];
                if (tabel.Rows.Count > 0)
                {
                    b = true;
                }
            }
            return b;
        }

        /// <summary>
        /// 订单中是否有重复防伪码信息
        /// </summary>
        public override bool ifoverExists(string DbName, string billtypeid, string vchcode)
        {
            // Only the two bill types from GetString2(2287) and GetString2(2290) produce a query.
            // Any other type leaves the builder empty and returns false without touching the
            // database.
            StringBuilder sb = new StringBuilder();

            if (billtypeid == StringTable.GetString2(2287) || billtypeid == StringTable.GetString2(2290))
            {
                // Counts Sporderinf rows with this voucher code and UsedStatus 1. The second
                // format argument is fixed filter text, not input.
                sb.Append(string.Format(@"SELECT COUNT(id) as 订单中
FROM Sporderinf
WHERE Sporderinf.vch='{0}' {1}", Quote(vchcode), " and UsedStatus= 1 "));
            }
            bool b = false;
            if (sb.Length == 0) return b;

            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // COUNT returns a single row, and its value is parsed as an integer. For example,
                // a count of 2 gives true and 0 gives false.
                if (Int32.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    b = true;
                }
            }
            return b;
        }

        /// <summary>
        /// 订单当前表的表中是否有激活过的信息
        /// </summary>
        public override bool ifusedExists(string DbName, string billtypeid, string vchcode)
        {
            // Builds the same query under the same bill-type condition as ifoverExists, so both
            // methods give the same answer for the same inputs.
            StringBuilder sb = new StringBuilder();

            if (billtypeid == StringTable.GetString2(2287) || billtypeid == StringTable.GetString2(2290))
            {
                sb.Append(string.Format(@"SELECT COUNT(id) as 订单中
FROM Sporderinf
WHERE Sporderinf.vch='{0}' {1}", Quote(vchcode), " and UsedStatus= 1 "));
            }
            bool b = false;
            if (sb.Length == 0) return b;

            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (Int32.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    b = true;
                }
            }
            return b;
        }
        
        /// <summary>
        /// 订单是否有查窜快递信息
        /// </summary>
        public override bool ifztExists(string DbName, string billtypeid, string vchcode)
        {
            // Unlike the two methods above, this one queries for every bill type. The bill type
            // only chooses which status column must equal 1.
            StringBuilder sb = new StringBuilder();

            // The types from GetString2(2287) and GetString2(2290) test UploadStatus. Every other
            // type, null included, tests UsedStatus.
            if (billtypeid == StringTable.GetString2(2287) || billtypeid == StringTable.GetString2(2290))
            {
                sb.Append(@"SELECT COUNT(id) as 订单中 ");
                sb.Append(string.Format(@"FROM Sporderinf
WHERE Sporderinf.vch='{0}' {1}", Quote(vchcode), " and UploadStatus= 1 "));
            }
            else
            {
                sb.Append(@"SELECT COUNT(id) as 订单中 ");
                sb.Append(string.Format(@"FROM Sporderinf
WHERE Sporderinf.vch='{0}' {1}", Quote(vchcode), " and UsedStatus= 1 "));
            }
            bool b = false;

            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // True when at least one Sporderinf row with the voucher code has the chosen
                // status set to 1.
                if (Int32.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    b = true;
                }
            }
            return b;
        }
    }
}
