/*
 * Builds and fills a local database for one product edition, and also produces a per-account
 * summary report. The first override creates the order-type, printer and change tables through the
 * helper that SQLDBManger.getDbHelper returns for DbName, with columns that depend on EditionName.
 * It then picks source queries from a stored type row and copies a fixed list of tables through
 * SQLiteFill.SQLiteDataFill, stopping at the first failure. The second override loads the user's
 * rights with getUserPower, picks filter fragments from UserId and BNum, and runs one assembled
 * query whose result table it returns. Both methods look up the helper by DbName on every call
 * rather than holding it.
 */
using DBUtility.DBManager;
using Model;
using Support;
using System;
using System.Data;
using System.Text;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// Variant of BillAuditPhoneInterface that overrides only the table setup and the account
    /// report shown here; everything else comes from the base class.
    /// </summary>
    internal class CMNET148 : BillAuditPhoneInterface
    {
        public CMNET148()
        {
        }

        /// <summary>
        /// Returns true only if every create, alter, insert and fill step succeeds; any failure
        /// returns false at once. Tables created before the failing step are left in place, so a
        /// retry against the same DbName can meet tables that already exist.
        /// </summary>
        public override bool Belrator_PriceType_BasicInfoData_FillSqlite(string DbName, string connectstr, string typeid, string EditionName)
        {
            // ExecuteSql reports failure with a negative count, so -1 stands for "not yet run" and
            // every check below tests for a value below zero.
            int excutecount = -1;
            bool flag = false;
            StringBuilder strsql = new StringBuilder();
            strsql.Append("create table BSYS_SPOrderTranTypeInfo(F_TypeID	int PRIMARY KEY, F_Name   nvarchar(50),	F_ColorIndex int,	F_Enabled   bit,	F_SortID	int,	F_ParentID   int,F_ExpendOrder  int,F_InnerRemark   nvarchar(200),F_BlueCardTypeID int) ");
            // Six editions get the shorter order-type schema without the custom list columns and
            // F_IsDistributions; any other edition name gets the longer one.
            if (EditionName == "H7000" || EditionName == "H8000" || EditionName == "H9000" || EditionName == "H8000a" || EditionName == "H9000c" || EditionName == StringTable.GetString2(520))
            {
                strsql.Append("create table BSYS_SPSysOrderType(F_TypeID int PRIMARY KEY,F_Name nvarchar(50), F_IOType smallint,F_StorageState smallint,F_CreditSet nvarchar(50),F_IOTypeGroup smallint,F_Remark nvarchar(100),F_Color  nvarchar(100), F_BColor nvarchar(100),F_SysPrinter  nvarchar(80),F_SysPrinterCount int, F_ConvertType int, F_UsePackUnit smallint, F_SubTotalUnit varchar(4), F_MaxColumn int, ConvertList varchar(56),	F_IsOpen smallint,F_UseUnitWeight	smallint,F_UseCompositeUnitQty int )");
            }
            else
            {
                strsql.Append("create table BSYS_SPSysOrderType(F_TypeID int PRIMARY KEY, F_Name nvarchar(50),F_IOType smallint,F_StorageState smallint,F_CreditSet nvarchar(50),F_IOTypeGroup smallint,F_Remark nvarchar(100),F_Color  nvarchar(100),F_BColor nvarchar(100),F_SysPrinter  nvarchar(80),F_SysPrinterCount int, F_ConvertType int, F_UsePackUnit smallint, F_SubTotalUnit varchar(4), F_MaxColumn int,	F_CustomListHead	nvarchar(200),	F_CustomListValue	varchar(200),	F_CustomListPrint	varchar(200), F_IsOpen smallint ,F_UseUnitWeight	smallint,F_UseCompositeUnitQty int,F_IsDistributions  smallint )");
            }
            // Both create statements built above are sent together in one ExecuteSql call, so a
            // single negative count covers the pair.
            excutecount = SQLDBManger.getDbHelper(DbName).ExecuteSql(strsql.ToString());
            if (excutecount < 0)
            {
                return flag;
            }
            // Setting Length to 0 empties the builder so it can be reused for the next statement.
            strsql.Length = 0;
            strsql.Append("create table BSYS_SPSysOrderTypePrinter(F_TypeID int, F_PrintName nvarchar(100), F_FormType nvarchar(20),PRIMARY KEY (F_TypeID  ASC,F_PrintName ASC, F_FormType ASC))");
            excutecount = SQLDBManger.getDbHelper(DbName).ExecuteSql(strsql.ToString());
            if (excutecount < 0)
            {
                return flag;
            }
            else
            {
                bool flag1 = false;
                // This edition list is narrower than the schema check above. For example, "H9000c"
                // gets the shorter order-type schema but no F_Remark column on the printer table,
                // while "H8000a" gets both.
                if (EditionName != "H7000" && EditionName != "H8000" && EditionName != "H9000")
                {
                    flag1 = EditionName == "H8000a";
                }
                else
                {
                    flag1 = true;
                }
                if (flag1)
                {
                    strsql.Length = 0;
                    strsql.Append("alter table bsys_spsysordertypeprinter add F_Remark nvarchar(200) ");
                    excutecount = SQLDBManger.getDbHelper(DbName).ExecuteSql(strsql.ToString());
                    if (excutecount < 0)
                    {
                        return flag;
                    }
                }
                // Three table fragments are joined into one statement and executed. Unlike the
                // other steps, its count is not tested before moving on.
                strsql = new StringBuilder();
                strsql.Append(StringTable.GetString2(1648302));
                strsql.Append(StringTable.GetString2(1325588));
                strsql.Append(StringTable.GetString2(1325726));
                SQLDBManger.getDbHelper(DbName).ExecuteSql(strsql.ToString());
                strsql = new StringBuilder();
                strsql.Append(StringTable.GetString2(1325906));
                // The current local time is read once, formatted with a table-supplied pattern,
                // and placed between two fragments of the statement.
                DateTime now = DateTime.Now;
                strsql.Append(string.Concat(StringTable.GetString2(1766131), now.ToString(StringTable.GetString2(21939)), StringTable.GetString2(1766291)));
                strsql.Append(StringTable.GetString2(1766340));
                strsql.Append(StringTable.GetString2(1326531));
                strsql.Append(StringTable.GetString2(1766465));
                excutecount = SQLDBManger.getDbHelper(DbName).ExecuteSql(strsql.ToString());
                if (excutecount < 0)
                {
                    return flag;
                }
                // sql_table_run reports success as a bool rather than a count, so its result goes
                // straight into flag.
                flag = SQLDBManger.getDbHelper(DbName).sql_table_run("CREATE TABLE BBSP_Change (F_BillCode nvarchar(100)  ,F_PrivateKey numeric ,F_KeyId int, F_Oper int , F_Date  datetime ,F_Remark  nvarchar(200) ,PRIMARY KEY  (F_BillCode ASC, F_PrivateKey ASC,F_KeyId ASC )) ");
                if (!flag)
                {
                    return flag;
                }
                string str = "";
                string str1 = "";
                // The F_BlueCardTypeID of type 4720 decides which pair of source queries fills the
                // two order tables below. One pair is used for each of these cases: an empty
                // value, three specific values, any other value, and no row at all.
                string str2 = "SELECT F_BlueCardTypeID FROM BSYS_SPOrderTranTypeInfo WHERE F_TypeID = 4720";
                DataTable orderTranTypeInfo = SQLDBManger.getDbHelper(DbName).Query(str2).Tables[0];
                if (orderTranTypeInfo.Rows.Count > 0)
                {
                    // A database NULL also lands here, because DBNull.ToString() yields an empty
                    // string.
                    if (orderTranTypeInfo.Rows[0][0].ToString() == "")
                    {
                        str = StringTable.GetString2(1842275);
                        str1 = StringTable.GetString2(1650333);
                    }
                    else if (orderTranTypeInfo.Rows[0][0].ToString() == StringTable.GetString2(401732))
                    {
                        str = StringTable.GetString2(1651100);
                        str1 = StringTable.GetString2(1652080);
                    }
                    else if (orderTranTypeInfo.Rows[0][0].ToString() == StringTable.GetString2(402204))
                    {
                        str = StringTable.GetString2(1843201);
                        str1 = StringTable.GetString2(1844253);
                    }
                    else if (orderTranTypeInfo.Rows[0][0].ToString() == StringTable.GetString2(1651091))
                    {
                        str = StringTable.GetString2(1845055);
                        str1 = StringTable.GetString2(1846081);
                    }
                    else
                    {
                        str = StringTable.GetString2(1657755);
                        str1 = StringTable.GetString2(1658751);
                    }
                }
                else
                {
                    // Without a row for type 4720, a separate pair of queries is used rather than
                    // the empty-value pair.
                    str = StringTable.GetString2(1847009);
                    str1 = StringTable.GetString2(1847933);
                }
                // Each SQLiteDataFill call takes the helper, a source query, a target table name,
                // connectstr and EditionName, and reports success as a bool. The two order tables
                // are filled first, using the pair chosen above.
                flag = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), str, "BBSP_SPOrder", connectstr, EditionName);
                if (!flag)
                {
                    return false;
                }
                flag = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), str1, "BBSPBSaleMode_SPOrder", connectstr, EditionName);
                if (!flag)
                {
                    return false;
                }
                // The remaining fills use fixed query and table pairs and run in this order. The
                // first one that returns false ends the method, so later tables stay empty.
                str = StringTable.GetString2(1767660);
                flag = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), str, StringTable.GetString2(1334353), connectstr, EditionName);
                if (!flag)
                {
                    return false;
                }
                str = StringTable.GetString2(1662313);
                flag = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), str, StringTable.GetString2(1335857), connectstr, EditionName);
                if (!flag)
                {
                    return false;
                }
                str = StringTable.GetString2(1768796);
                flag = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), str, StringTable.GetString2(1338582), connectstr, EditionName);
                if (!flag)
                {
                    return false;
                }
                str = StringTable.GetString2(1769394);
                flag = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), str, StringTable.GetString2(1343663), connectstr, EditionName);
                if (!flag)
                {
                    return false;
                }
                str = StringTable.GetString2(1664491);
                flag = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), str, StringTable.GetString2(1344982), connectstr, EditionName);
                if (!flag)
                {
                    return false;
                }
                str = StringTable.GetString2(1664983);
                flag = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), str, StringTable.GetString2(1345775), connectstr, EditionName);
                if (!flag)
                {
                    return false;
                }
                str = StringTable.GetString2(1665335);
                flag = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), str, StringTable.GetString2(1346586), connectstr, EditionName);
                if (!flag)
                {
                    return false;
                }
                str = StringTable.GetString2(1665697);
                flag = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), str, StringTable.GetString2(1666041), connectstr, EditionName);
                if (!flag)
                {
                    return false;
                }
                str = StringTable.GetString2(1771382);
                flag = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), str, StringTable.GetString2(1348266), connectstr, EditionName);
                if (!flag)
                {
                    return false;
                }
                str = StringTable.GetString2(1666910);
                flag = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), str, StringTable.GetString2(1348695), connectstr, EditionName);
                if (!flag)
                {
                    return false;
                }
                // Reached only after all twelve fills have succeeded.
                return true;
            }
        }

        /// <summary>
        /// Assembles one report query for the account BTypeID_ with period index j and returns the
        /// table that sql_table fills from dt. The user's rights decide how wide the supplier
        /// filter is.
        /// </summary>
        public override DataTable GetBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string CountNub, string UserId, string BNum)
        {
            // BNum is passed by reference, so getUserPower can replace the caller's value before
            // it is compared below. The other rights values are written back into the names passed
            // alongside it.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder strsql = new StringBuilder();
            string showSupplierTradeCenter = "";
            string returnSupplierTradeCenter = "";
            // A specific UserId, or a specific BNum after the rights lookup, takes the same
            // unrestricted pair of fragments. Any other user gets fragments built around their own
            // UserId.
            if (UserId == StringTable.GetString2(28461))
            {
                showSupplierTradeCenter = StringTable.GetString2(1389580);
                returnSupplierTradeCenter = StringTable.GetString2(392340);
            }
            else if (BNum == StringTable.GetString2(13187))
            {
                showSupplierTradeCenter = StringTable.GetString2(1389580);
                returnSupplierTradeCenter = StringTable.GetString2(392340);
            }
            else
            {
                // UserId is joined straight into the query text, so its characters become part of
                // the statement.
                showSupplierTradeCenter = string.Concat(StringTable.GetString2(1389599), UserId, StringTable.GetString2(3548));
                returnSupplierTradeCenter = string.Concat(StringTable.GetString2(1567993), UserId, StringTable.GetString2(1389901));
            }
            // The fixed opening fragments come first, then the supplier filter, and then the parts
            // that depend on the account and period.
            strsql.Append(StringTable.GetString2(1568125));
            strsql.Append(StringTable.GetString2(1568311));
            strsql.Append(StringTable.GetString2(1568695));
            strsql.Append(StringTable.GetString2(1569033));
            strsql.Append(StringTable.GetString2(1569417));
            strsql.Append(string.Concat(StringTable.GetString2(1394530), showSupplierTradeCenter, StringTable.GetString2(1569753)));
            // BTypeID_ and j are concatenated into the text, and the return filter is inserted
            // between them and the closing fragment.
            strsql.Append(string.Concat(new object[] { StringTable.GetString2(1569782), BTypeID_, StringTable.GetString2(1352015), j, StringTable.GetString2(1569849), returnSupplierTradeCenter, StringTable.GetString2(1570109) }));
            strsql.Append(string.Concat(new object[] { StringTable.GetString2(1570178), BTypeID_, StringTable.GetString2(1352015), j, StringTable.GetString2(1570249) }));
            // BTypeID_ appears twice in this last fragment, which makes four places in all where
            // it enters the query.
            strsql.Append(string.Concat(new string[] { StringTable.GetString2(1392386), BTypeID_, StringTable.GetString2(1570316), BTypeID_, StringTable.GetString2(1570349) }));
            // The assembled text runs against the helper for DbName, and the table from sql_table
            // is returned to the caller as is.
            return SQLDBManger.getDbHelper(DbName).sql_table(strsql.ToString(), dt);
        }
    }
}
