/*
 * Runs two database operations against the database named by DbName: a detail report filtered by a
 * type, the caller's permission and a date range, and the creation of a product from a JSON
 * payload, followed by its units and pictures. Every statement is built by concatenating
 * StringTable.GetString2 fragments with caller values passed through EscapeSql, and each step gets
 * its helper from SQLDBManger.getDbHelper(DbName). InsertPtype works in a fixed order: insert the
 * product, look it up again to learn its id, attach units, then store pictures. The picture step
 * writes each image to disk and reads the file back as bytes before saving it.
 */
namespace DBUtility.PhoneInterface
{
    using DBUtility.DBManager;
    using Model.JsonClass;
    using Newtonsoft.Json;
    using Support;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Web;

    /// <summary>
    /// Overrides two members of ERPV3DravoZo981. The only instance state it touches is the PNum,
    /// BNum, KNum, ANum, SNum and ENum fields, which getUserPower fills through ref arguments.
    /// </summary>
    internal class ErpPhoneService : ERPV3DravoZo981
    {
        /// <summary>
        /// Returns the rows of one report query for the type ATypeID_ between BeginDate and
        /// EndDate, widened or narrowed by the user's permission. ATypeID_ is first resolved
        /// through a lookup query. BeginDate and EndDate are inserted as text with quotes doubled,
        /// so their format is whatever the caller sends.
        /// </summary>
        public override DataTable GetATypeTotalDetailList(string DbName, string BeginDate, string EndDate, string STypeID_, string ATypeID_, string UserID, ref DataTable dtTotal)
        {
            // Must run first, because the permission branch below reads this.ANum and only this
            // call sets it for the given UserID. The six fields are overwritten on every call.
            base.getUserPower(DbName, UserID, ref this.PNum, ref this.BNum, ref this.KNum, ref this.ANum, ref this.SNum, ref this.ENum);
            StringBuilder builder = new StringBuilder();
            string powerCondition = "";
            // Looks ATypeID_ up in its own query. The value is escaped before it is placed in the
            // SQL text.
            string aTypeSql = StringTable.GetString2(1972954) + EscapeSql(ATypeID_) + StringTable.GetString2(3548);
            DataTable table = new DataTable();
            table = SQLDBManger.getDbHelper(DbName).sql_table(aTypeSql, table);
            // If the lookup finds a row, its first column replaces ATypeID_, and the report uses
            // that value. If nothing matches, the caller's value is used unchanged.
            if (table.Rows.Count > 0)
            {
                ATypeID_ = table.Rows[0][0].ToString();
            }
            if (UserID == StringTable.GetString2(39039))
            {
                powerCondition = StringTable.GetString2(3522);
            }
            // Picks the text that is spliced into the query at the powerCondition slot. It depends
            // only on whether ANum equals the fragment 13187; any other ANum value, including an
            // empty one, takes the else branch.
            if (this.ANum == StringTable.GetString2(13187))
            {
                powerCondition = StringTable.GetString2(3522);
            }
            else
            {
                powerCondition = StringTable.GetString2(1973061);
            }
            // The report SQL is assembled in order from fixed fragments. Only three places take
            // runtime values: the resolved type, the permission condition and the two dates.
            // Reordering these Append calls changes the statement text.
            builder.Append(StringTable.GetString2(1973419));
            builder.Append(StringTable.GetString2(1379926));
            builder.Append(StringTable.GetString2(1380120));
            builder.Append(StringTable.GetString2(1380352));
            builder.Append(StringTable.GetString2(1973637));
            builder.Append(StringTable.GetString2(1973857));
            builder.Append(StringTable.GetString2(1380962));
            builder.Append(StringTable.GetString2(1381140));
            builder.Append(StringTable.GetString2(1381384));
            builder.Append(StringTable.GetString2(1381598));
            builder.Append(StringTable.GetString2(1974207));
            // The resolved ATypeID_ is escaped again here, since it may have come back from the
            // database rather than from the caller.
            builder.Append(StringTable.GetString2(1974589) + EscapeSql(ATypeID_) + StringTable.GetString2(1382172));
            builder.Append(StringTable.GetString2(1382215));
            builder.Append(StringTable.GetString2(1382342));
            // powerCondition is inserted without escaping. It only ever holds one of two fixed
            // fragments chosen above.
            builder.Append(StringTable.GetString2(1382486) + powerCondition + StringTable.GetString2(1382573));
            builder.Append(StringTable.GetString2(1974741));
            builder.Append(StringTable.GetString2(1382870));
            builder.Append(StringTable.GetString2(1382961));
            // Both dates have their single quotes doubled and are then placed between fixed
            // fragments to form the date range.
            builder.Append(string.Concat(new string[] { StringTable.GetString2(1383004), EscapeSql(BeginDate), StringTable.GetString2(1383087), EscapeSql(EndDate), StringTable.GetString2(1383126) }));
            builder.Append(StringTable.GetString2(1383153));
            builder.Append(StringTable.GetString2(1383361));
            builder.Append(StringTable.GetString2(1383589));
            // Runs the assembled statement on a fresh DataTable and returns it. An empty result
            // comes back as a table with no rows, not as null.
            return SQLDBManger.getDbHelper(DbName).sql_table(builder.ToString(), new DataTable());
        }

        /// <summary>
        /// Creates a product from the JSON in BelratorValue and returns its id as text. The id is
        /// the first column of the lookup that follows the insert. The method returns an empty
        /// string when that lookup does not find exactly one row. Units and pictures are attached
        /// only after the id is known.
        /// </summary>
        public override string InsertPtype(string DbName, string BelratorValue)
        {
            string parid = "";
            DataTable dt = new DataTable();
            // Malformed JSON makes JsonConvert throw here, before any database work. Fields
            // missing from the JSON keep their defaults in InsertP.
            InsertP p = (InsertP)JsonConvert.DeserializeObject(BelratorValue, typeof(InsertP));
            // The dictionary maps parameter names to values for the insert call at sql_table_V1.
            // Some entries come from the payload, and the rest are fixed to the fragments 2997,
            // 13187 or 14213 or to empty strings. FullName fills two separate keys, and Type fills
            // two.
            Dictionary<string, object> values = new Dictionary<string, object>();
            values[StringTable.GetString2(1290696)] = "";
            values[StringTable.GetString2(1290721)] = "";
            values[StringTable.GetString2(1290750)] = "";
            values[StringTable.GetString2(1290779)] = "";
            values[StringTable.GetString2(1290810)] = StringTable.GetString2(1290823);
            values[StringTable.GetString2(256774)] = p.Parid;
            values[StringTable.GetString2(249565)] = p.UserCode;
            values[StringTable.GetString2(29313)] = p.FullName;
            values[StringTable.GetString2(1290834)] = p.NamePy;
            values[StringTable.GetString2(1290847)] = p.FullName;
            values[StringTable.GetString2(1290856)] = p.Standard;
            values[StringTable.GetString2(1290873)] = p.Type;
            values[StringTable.GetString2(1290882)] = p.Area;
            values[StringTable.GetString2(1290891)] = StringTable.GetString2(13187);
            values[StringTable.GetString2(1290910)] = StringTable.GetString2(2997);
            values[StringTable.GetString2(1290929)] = StringTable.GetString2(2997);
            values[StringTable.GetString2(1290948)] = StringTable.GetString2(2997);
            values[StringTable.GetString2(1290979)] = StringTable.GetString2(2997);
            values[StringTable.GetString2(29576)] = p.Comment;
            values[StringTable.GetString2(1291006)] = StringTable.GetString2(2997);
            values[StringTable.GetString2(1291031)] = StringTable.GetString2(2997);
            values[StringTable.GetString2(1291054)] = p.Barcode;
            values[StringTable.GetString2(1291073)] = StringTable.GetString2(2997);
            values[StringTable.GetString2(1291090)] = StringTable.GetString2(2997);
            values[StringTable.GetString2(1291113)] = StringTable.GetString2(2997);
            values[StringTable.GetString2(1291132)] = "";
            values[StringTable.GetString2(1291143)] = p.BuyPrice1;
            values[StringTable.GetString2(1291168)] = p.BuyPrice2;
            values[StringTable.GetString2(1291193)] = p.BuyPrice3;
            values[StringTable.GetString2(1291218)] = p.BuyPrice4;
            values[StringTable.GetString2(1291243)] = p.BuyPrice5;
            values[StringTable.GetString2(1291268)] = p.TopBuyPrice;
            values[StringTable.GetString2(1291291)] = p.SalePrice1;
            values[StringTable.GetString2(1291318)] = p.SalePrice2;
            values[StringTable.GetString2(1291345)] = p.SalePrice3;
            values[StringTable.GetString2(1291372)] = p.SalePrice4;
            values[StringTable.GetString2(1291399)] = p.SalePrice5;
            values[StringTable.GetString2(1291426)] = p.SalePrice6;
            values[StringTable.GetString2(1291453)] = p.SalePrice7;
            values[StringTable.GetString2(1291480)] = p.SalePrice8;
            values[StringTable.GetString2(1291507)] = p.SalePrice9;
            values[StringTable.GetString2(1291534)] = p.SalePrice10;
            values[StringTable.GetString2(1232637)] = p.RetailPrice;
            values[StringTable.GetString2(1291563)] = p.TopSalePrice;
            values[StringTable.GetString2(1291588)] = p.LowSalePrice;
            values[StringTable.GetString2(1291613)] = "";
            values[StringTable.GetString2(1291624)] = "";
            values[StringTable.GetString2(1291637)] = "";
            values[StringTable.GetString2(1291660)] = "";
            values[StringTable.GetString2(1291685)] = "";
            values[StringTable.GetString2(1291702)] = "";
            values[StringTable.GetString2(1291723)] = StringTable.GetString2(2997);
            values[StringTable.GetString2(1291736)] = "";
            values[StringTable.GetString2(1291755)] = StringTable.GetString2(2997);
            values[StringTable.GetString2(1291770)] = p.BTypeID;
            values[StringTable.GetString2(1291785)] = "";
            values[StringTable.GetString2(1291798)] = StringTable.GetString2(2997);
            values[StringTable.GetString2(1291813)] = StringTable.GetString2(2997);
            values[StringTable.GetString2(1291830)] = p.Type;
            values[StringTable.GetString2(1291859)] = StringTable.GetString2(13187);
            values[StringTable.GetString2(1291880)] = StringTable.GetString2(13187);
            values[StringTable.GetString2(1291903)] = StringTable.GetString2(13187);
            values[StringTable.GetString2(1291922)] = StringTable.GetString2(13187);
            values[StringTable.GetString2(1291943)] = "";
            values[StringTable.GetString2(1291974)] = StringTable.GetString2(13187);
            values[StringTable.GetString2(1292001)] = StringTable.GetString2(2997);
            values[StringTable.GetString2(1292030)] = StringTable.GetString2(2997);
            values[StringTable.GetString2(1558899)] = StringTable.GetString2(2997);
            values[StringTable.GetString2(1558918)] = StringTable.GetString2(14213);
            values[StringTable.GetString2(1558931)] = StringTable.GetString2(2997);
            values[StringTable.GetString2(1558942)] = StringTable.GetString2(2997);
            values[StringTable.GetString2(1558839)] = StringTable.GetString2(13187);
            values[StringTable.GetString2(1558868)] = StringTable.GetString2(13187);
            values[StringTable.GetString2(1558957)] = StringTable.GetString2(13187);
            values[StringTable.GetString2(1558988)] = StringTable.GetString2(13187);
            values[StringTable.GetString2(1559019)] = StringTable.GetString2(2997);
            values[StringTable.GetString2(1559060)] = StringTable.GetString2(2997);
            values[StringTable.GetString2(1559087)] = StringTable.GetString2(2997);
            values[StringTable.GetString2(1559118)] = StringTable.GetString2(2997);
            values[StringTable.GetString2(1559133)] = StringTable.GetString2(2997);
            // Performs the insert. The returned table is copied into dt and is not read again, so
            // the new row's id is obtained from the following lookup instead.
            dt = SQLDBManger.getDbHelper(DbName).sql_table_V1(StringTable.GetString2(1292057), dt, values).Copy();
            // Finds the new product again by UserCode and FullName, both escaped.
            string productSql = string.Concat(new string[] { StringTable.GetString2(1292084), EscapeSql(p.UserCode), StringTable.GetString2(1292167), EscapeSql(p.FullName), StringTable.GetString2(3548) });
            DataTable productTable = SQLDBManger.getDbHelper(DbName).Query(productSql).Tables[0];
            // Only a single match continues. With no match, or with duplicates sharing code and
            // name, every unit and picture step is skipped and the method returns "".
            if (productTable.Rows.Count == 1)
            {
                parid = productTable.Rows[0][0].ToString();
                string unitId = StringTable.GetString2(13187);
                string cmdText = StringTable.GetString2(1287996) + EscapeSql(p.Unit1) + StringTable.GetString2(16329);
                DataTable unitTable = SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
                if (unitTable.Rows.Count > 0)
                {
                    unitId = unitTable.Rows[0][StringTable.GetString2(1287816)].ToString();
                }
                string unitStatements = "";
                // A null Unit1 also passes this test. EscapeSql returns null for it, and string
                // concatenation treats that null as empty.
                if (p.Unit1 != "")
                {
                    string unit1Sql = StringTable.GetString2(1287996) + EscapeSql(p.Unit1) + StringTable.GetString2(16329);
                    DataTable unit1Table = SQLDBManger.getDbHelper(DbName).Query(unit1Sql).Tables[0];
                    if (unit1Table.Rows.Count > 0)
                    {
                        // Unit1 already exists. Its id from column 1287816 is written into five
                        // places of an update that targets the product by UserCode and FullName,
                        // and that update runs immediately. The unit row statement for this
                        // product is then started in unitStatements.
                        string[] args = new string[15];
                        args[0] = StringTable.GetString2(1292200);
                        args[1] = unit1Table.Rows[0][StringTable.GetString2(1287816)].ToString();
                        args[2] = StringTable.GetString2(1292261);
                        args[3] = unit1Table.Rows[0][StringTable.GetString2(1287816)].ToString();
                        args[4] = StringTable.GetString2(1292288);
                        args[5] = unit1Table.Rows[0][StringTable.GetString2(1287816)].ToString();
                        args[6] = StringTable.GetString2(1292319);
                        args[7] = unit1Table.Rows[0][StringTable.GetString2(1287816)].ToString();
                        args[8] = StringTable.GetString2(1292346);
                        args[9] = unit1Table.Rows[0][StringTable.GetString2(1287816)].ToString();
                        args[10] = StringTable.GetString2(1559146);
                        args[11] = EscapeSql(p.UserCode);
                        args[12] = StringTable.GetString2(1292167);
                        args[13] = EscapeSql(p.FullName);
                        args[14] = StringTable.GetString2(151433);
                        // Joins the fifteen parts in order. The unit id appears at the odd
                        // positions between fixed fragments.
                        string cmd = string.Concat(args);
                        SQLDBManger.getDbHelper(DbName).ExecuteSql(cmd);
                        // Starts unitStatements with the row linking the product's id to Unit1.
                        // This row has no rate part, unlike the ones built for Unit2 and Unit3,
                        // which are appended after it.
                        string[] unitRow = new string[5];
                        unitRow[0] = StringTable.GetString2(1288089);
                        unitRow[1] = productTable.Rows[0][0].ToString();
                        unitRow[2] = StringTable.GetString2(5383);
                        unitRow[3] = unit1Table.Rows[0][StringTable.GetString2(1287816)].ToString();
                        unitRow[4] = StringTable.GetString2(1287831);
                        unitStatements = string.Concat(unitRow);
                    }
                    else
                    {
                        // Unit1 is unknown, so a new unit row is inserted first. The escaped name
                        // fills both value slots.
                        string[] newUnit = new string[5];
                        newUnit[0] = StringTable.GetString2(1287858);
                        newUnit[1] = EscapeSql(p.Unit1);
                        newUnit[2] = StringTable.GetString2(13943);
                        newUnit[3] = EscapeSql(p.Unit1);
                        newUnit[4] = StringTable.GetString2(1287983);
                        string insertUnit1Sql = string.Concat(newUnit);
                        SQLDBManger.getDbHelper(DbName).ExecuteSql(insertUnit1Sql);
                        // Reads the new unit back by name to get its id. If that read finds
                        // nothing, neither the unit statement nor the product update is produced
                        // for Unit1.
                        string newUnit1Sql = StringTable.GetString2(1287996) + EscapeSql(p.Unit1) + StringTable.GetString2(16329);
                        DataTable newUnit1Table = SQLDBManger.getDbHelper(DbName).Query(newUnit1Sql).Tables[0];
                        if (newUnit1Table.Rows.Count > 0)
                        {
                            string[] unitRow = new string[5];
                            unitRow[0] = StringTable.GetString2(1288089);
                            unitRow[1] = productTable.Rows[0][0].ToString();
                            unitRow[2] = StringTable.GetString2(5383);
                            unitRow[3] = newUnit1Table.Rows[0][StringTable.GetString2(1287816)].ToString();
                            unitRow[4] = StringTable.GetString2(1287831);
                            unitStatements = string.Concat(unitRow);
                            // This update has seventeen parts. Compared with the one for an
                            // existing unit, it writes the new id into one more place (fragment
                            // 1292416) before the UserCode and FullName match.
                            string[] unitUpdateArgs = new string[17];
                            unitUpdateArgs[0] = StringTable.GetString2(1292200);
                            unitUpdateArgs[1] = newUnit1Table.Rows[0][StringTable.GetString2(1287816)].ToString();
                            unitUpdateArgs[2] = StringTable.GetString2(1292261);
                            unitUpdateArgs[3] = newUnit1Table.Rows[0][StringTable.GetString2(1287816)].ToString();
                            unitUpdateArgs[4] = StringTable.GetString2(1292288);
                            unitUpdateArgs[5] = newUnit1Table.Rows[0][StringTable.GetString2(1287816)].ToString();
                            unitUpdateArgs[6] = StringTable.GetString2(1292319);
                            unitUpdateArgs[7] = newUnit1Table.Rows[0][StringTable.GetString2(1287816)].ToString();
                            unitUpdateArgs[8] = StringTable.GetString2(1292346);
                            unitUpdateArgs[9] = newUnit1Table.Rows[0][StringTable.GetString2(1287816)].ToString();
                            unitUpdateArgs[10] = StringTable.GetString2(1292416);
                            unitUpdateArgs[11] = newUnit1Table.Rows[0][StringTable.GetString2(1287816)].ToString();
                            unitUpdateArgs[12] = StringTable.GetString2(1292455);
                            unitUpdateArgs[13] = EscapeSql(p.UserCode);
                            unitUpdateArgs[14] = StringTable.GetString2(1292167);
                            unitUpdateArgs[15] = EscapeSql(p.FullName);
                            unitUpdateArgs[16] = StringTable.GetString2(151433);
                            string cmd = string.Concat(unitUpdateArgs);
                            SQLDBManger.getDbHelper(DbName).ExecuteSql(cmd);
                        }
                    }
                }
                // Unit2 follows the same path as Unit1, except that it adds no product update. Its
                // row is appended to unitStatements together with a rate.
                if (p.Unit2 != "")
                {
                    // An empty rate is replaced with the fragment 2997 before use. A null rate is
                    // not replaced; EscapeSql turns it into null, and concatenation turns that
                    // into an empty string.
                    if (p.UnitRate2 == "")
                    {
                        p.UnitRate2 = StringTable.GetString2(2997);
                    }
                    string unit2Sql = StringTable.GetString2(1287996) + EscapeSql(p.Unit2) + StringTable.GetString2(16329);
                    DataTable unit2Table = SQLDBManger.getDbHelper(DbName).Query(unit2Sql).Tables[0];
                    // Appends to unitStatements rather than replacing it, so the text already
                    // built for Unit1 is kept. The order of the statements is Unit1, then Unit2,
                    // then Unit3.
                    if (unit2Table.Rows.Count > 0)
                    {
                        string[] list = new string[8];
                        list[0] = unitStatements;
                        list[1] = StringTable.GetString2(1288089);
                        list[2] = productTable.Rows[0][0].ToString();
                        list[3] = StringTable.GetString2(5383);
                        list[4] = unit2Table.Rows[0][StringTable.GetString2(1287816)].ToString();
                        list[5] = StringTable.GetString2(1288275);
                        list[6] = EscapeSql(p.UnitRate2);
                        list[7] = StringTable.GetString2(1288282);
                        unitStatements = string.Concat(list);
                    }
                    else
                    {
                        // An unknown Unit2 is inserted first and then read back for its id. If the
                        // read-back finds nothing, Unit2 contributes no row.
                        string[] newUnit2 = new string[5];
                        newUnit2[0] = StringTable.GetString2(1287858);
                        newUnit2[1] = EscapeSql(p.Unit2);
                        newUnit2[2] = StringTable.GetString2(13943);
                        newUnit2[3] = EscapeSql(p.Unit2);
                        newUnit2[4] = StringTable.GetString2(1287983);
                        string insertUnit2Sql = string.Concat(newUnit2);
                        SQLDBManger.getDbHelper(DbName).ExecuteSql(insertUnit2Sql);
                        string newUnit2Sql = StringTable.GetString2(1287996) + EscapeSql(p.Unit2) + StringTable.GetString2(16329);
                        DataTable newUnit2Table = SQLDBManger.getDbHelper(DbName).Query(newUnit2Sql).Tables[0];
                        if (newUnit2Table.Rows.Count > 0)
                        {
                            string[] newUnit2Row = new string[8];
                            newUnit2Row[0] = unitStatements;
                            newUnit2Row[1] = StringTable.GetString2(1288089);
                            newUnit2Row[2] = productTable.Rows[0][0].ToString();
                            newUnit2Row[3] = StringTable.GetString2(5383);
                            newUnit2Row[4] = newUnit2Table.Rows[0][StringTable.GetString2(1287816)].ToString();
                            newUnit2Row[5] = StringTable.GetString2(1288275);
                            newUnit2Row[6] = EscapeSql(p.UnitRate2);
                            newUnit2Row[7] = StringTable.GetString2(1288282);
                            unitStatements = string.Concat(newUnit2Row);
                        }
                    }
                }
                // Same steps as Unit2, with UnitRate3 defaulted the same way.
                if (p.Unit3 != "")
                {
                    if (p.UnitRate3 == "")
                    {
                        p.UnitRate3 = StringTable.GetString2(2997);
                    }
                    string unit3Sql = StringTable.GetString2(1287996) + EscapeSql(p.Unit3) + StringTable.GetString2(16329);
                    DataTable unit3Table = SQLDBManger.getDbHelper(DbName).Query(unit3Sql).Tables[0];
                    if (unit3Table.Rows.Count > 0)
                    {
                        string[] unit3Row = new string[8];
                        unit3Row[0] = unitStatements;
                        unit3Row[1] = StringTable.GetString2(1288089);
                        unit3Row[2] = productTable.Rows[0][0].ToString();
                        unit3Row[3] = StringTable.GetString2(5383);
                        unit3Row[4] = unit3Table.Rows[0][StringTable.GetString2(1287816)].ToString();
                        unit3Row[5] = StringTable.GetString2(1288275);
                        unit3Row[6] = EscapeSql(p.UnitRate3);
                        unit3Row[7] = StringTable.GetString2(1288282);
                        unitStatements = string.Concat(unit3Row);
                    }
                    else
                    {
                        string[] newUnit3 = new string[5];
                        newUnit3[0] = StringTable.GetString2(1287858);
                        newUnit3[1] = EscapeSql(p.Unit3);
                        newUnit3[2] = StringTable.GetString2(13943);
                        newUnit3[3] = EscapeSql(p.Unit3);
                        newUnit3[4] = StringTable.GetString2(1287983);
                        string insertUnit3Sql = string.Concat(newUnit3);
                        SQLDBManger.getDbHelper(DbName).ExecuteSql(insertUnit3Sql);
                        string newUnit3Sql = StringTable.GetString2(1287996) + EscapeSql(p.Unit3) + StringTable.GetString2(16329);
                        DataTable newUnit3Table = SQLDBManger.getDbHelper(DbName).Query(newUnit3Sql).Tables[0];
                        if (newUnit3Table.Rows.Count > 0)
                        {
                            string[] newUnit3Row = new string[8];
                            newUnit3Row[0] = unitStatements;
                            newUnit3Row[1] = StringTable.GetString2(1288089);
                            newUnit3Row[2] = productTable.Rows[0][0].ToString();
                            newUnit3Row[3] = StringTable.GetString2(5383);
                            newUnit3Row[4] = newUnit3Table.Rows[0][StringTable.GetString2(1287816)].ToString();
                            newUnit3Row[5] = StringTable.GetString2(1288275);
                            newUnit3Row[6] = EscapeSql(p.UnitRate3);
                            newUnit3Row[7] = StringTable.GetString2(1288282);
                            unitStatements = string.Concat(newUnit3Row);
                        }
                    }
                }
                // Every unit row collected above is sent in this single call. None of these rows
                // reaches the database before this point, whereas the unit inserts and product
                // updates above have already run one by one.
                int unitRows = SQLDBManger.getDbHelper(DbName).ExecuteSql(unitStatements);
                DataTable imageList = new DataTable();
                // Any exception from here to the end of the loop is caught with no action. It
                // stops the remaining pictures, but parid is still returned. The inner try blocks
                // below let one picture's database failure skip only that write.
                try
                {
                    // Each row of the result is read by the columns 1288301 (base64 image data)
                    // and 1288376 (a key used to match picture rows).
                    imageList = ERPV3DravoZo90.ToDataTable(p.ImageList);
                    for (int i = 0; i < imageList.Rows.Count; i++)
                    {
                        // Rows whose image text is empty or whitespace are skipped. The index i
                        // still advances, so file numbers keep matching row positions.
                        if (!string.IsNullOrEmpty(imageList.Rows[i][StringTable.GetString2(1288301)].ToString().Trim()))
                        {
                            // Invalid base64 makes FromBase64String throw a FormatException, which
                            // ends the whole picture loop through the outer catch.
                            byte[] buffer = Convert.FromBase64String(imageList.Rows[i][StringTable.GetString2(1288301)].ToString().Trim());
                            MemoryStream stream = new MemoryStream(buffer);
                            Bitmap bitmap = (Bitmap)Image.FromStream(stream);
                            // Creates the target folder under the application root if needed.
                            // Directory.CreateDirectory also creates any missing parent folders.
                            string path = HttpRuntime.AppDomainAppPath + StringTable.GetString2(1288312);
                            if (!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                            }
                            // Builds the absolute path used for reading the file back. It is
                            // formed from the application root, a fixed segment, the cleaned
                            // FullName, the cleaned UserCode, the 1-based row number and a suffix.
                            // For example, FullName "Pen/Red", UserCode "P01" and i = 0 give
                            // "Pen_RedP011" between the segment and the suffix.
                            object[] fileNameParts = new object[6];
                            fileNameParts[0] = HttpRuntime.AppDomainAppPath;
                            fileNameParts[1] = StringTable.GetString2(1288341);
                            fileNameParts[2] = ToFileName(p.FullName);
                            fileNameParts[3] = ToFileName(p.UserCode);
                            fileNameParts[4] = i + 1;
                            fileNameParts[5] = StringTable.GetString2(1288393);
                            string filename = string.Concat(fileNameParts);
                            // Builds the path used for saving: the same name parts after a
                            // different leading fragment, resolved through MapPath. The read-back
                            // below works only if this path and filename point to the same file,
                            // so change both together.
                            object[] savePathParts = new object[5];
                            savePathParts[0] = StringTable.GetString2(1288402);
                            savePathParts[1] = ToFileName(p.FullName);
                            savePathParts[2] = ToFileName(p.UserCode);
                            savePathParts[3] = i + 1;
                            savePathParts[4] = StringTable.GetString2(1288393);
                            string savePath = string.Concat(savePathParts);
                            // Saves the decoded bitmap to disk, after which it is disposed. A
                            // later row with the same name parts and number overwrites the same
                            // file.
                            bitmap.Save(HttpContext.Current.Server.MapPath(savePath));
                            bitmap.Dispose();
                            // Opens the file just written so that its bytes can be stored in the
                            // database. Closing binaryReader below also closes this FileStream.
                            FileStream reader = new FileStream(filename, FileMode.Open);
                            // The checked cast throws an OverflowException for a file longer than
                            // int.MaxValue bytes. The array is replaced by the result of ReadBytes
                            // on the next lines.
                            byte[] blobFile = new byte[checked((int)reader.Length)];
                            BinaryReader binaryReader = new BinaryReader(reader);
                            blobFile = binaryReader.ReadBytes(Convert.ToInt32(reader.Length));
                            binaryReader.Close();
                            // Chooses an update or an insert for the picture blob, keyed by parid
                            // and the row's 1288376 value. A failure here is caught with no
                            // action, and the path record step below still runs.
                            try
                            {
                                string[] pictureSelect = new string[5];
                                pictureSelect[0] = StringTable.GetString2(1288433);
                                pictureSelect[1] = parid;
                                pictureSelect[2] = StringTable.GetString2(1288534);
                                pictureSelect[3] = EscapeSql(imageList.Rows[i][StringTable.GetString2(1288376)].ToString());
                                pictureSelect[4] = StringTable.GetString2(4510);
                                string pictureSql = string.Concat(pictureSelect);
                                DataTable pictureTable = SQLDBManger.getDbHelper(DbName).Query(pictureSql).Tables[0];
                                // A picture row already exists for this product and key, so an
                                // update statement is built in its place. The bytes are supplied
                                // with the statement, not as text.
                                if (pictureTable.Rows.Count > 0)
                                {
                                    string[] pictureUpdate = new string[5];
                                    pictureUpdate[0] = StringTable.GetString2(1288569);
                                    pictureUpdate[1] = parid;
                                    pictureUpdate[2] = StringTable.GetString2(1288696);
                                    pictureUpdate[3] = EscapeSql(imageList.Rows[i][StringTable.GetString2(1288376)].ToString());
                                    pictureUpdate[4] = StringTable.GetString2(4510);
                                    pictureSql = string.Concat(pictureUpdate);
                                }
                                else
                                {
                                    // No row exists yet, so the insert is built with
                                    // string.Format. The current time is formatted with the
                                    // culture's default DateTime text.
                                    pictureSql = string.Format(StringTable.GetString2(1288731), parid, EscapeSql(imageList.Rows[i][StringTable.GetString2(1288376)].ToString()), DateTime.Now.ToString());
                                }
                                // Writre sends the statement together with blobFile. The returned
                                // count is not checked.
                                int pictureRows = SQLDBManger.getDbHelper(DbName).Writre(pictureSql, blobFile);
                            }
                            catch
                            {
                            }
                            // A second, separate record is written for the same picture. It has
                            // its own catch, so it runs even when the blob write above has failed.
                            try
                            {
                                // Looks for an existing record for parid and the trimmed row key.
                                // parid is a value read from the database, not from the caller.
                                string picPathSql = StringTable.GetString2(1288863) + parid + StringTable.GetString2(1289119) + EscapeSql(imageList.Rows[i][StringTable.GetString2(1288376)].ToString().Trim());
                                DataTable picPathTable = SQLDBManger.getDbHelper(DbName).Query(picPathSql).Tables[0];
                                // An existing record is updated. The statement matches on its
                                // stored value in column 1289304, trimmed and escaped.
                                if (picPathTable.Rows.Count > 0)
                                {
                                    string[] picPathUpdate = new string[5];
                                    picPathUpdate[0] = StringTable.GetString2(1289164);
                                    picPathUpdate[1] = parid;
                                    picPathUpdate[2] = StringTable.GetString2(1289273);
                                    picPathUpdate[3] = EscapeSql(picPathTable.Rows[0][StringTable.GetString2(1289304)].ToString().Trim());
                                    picPathUpdate[4] = StringTable.GetString2(3548);
                                    picPathSql = string.Concat(picPathUpdate);
                                }
                                else
                                {
                                    // A new record takes four format arguments: the product id,
                                    // GenerateId() plus the suffix, the byte count of the image,
                                    // and a name made from FullName and a time stamp.
                                    object[] args = new object[4];
                                    args[0] = parid;
                                    args[1] = GenerateId() + StringTable.GetString2(1288393);
                                    args[2] = blobFile.Length;
                                    // Every '-', ':' and space in the formatted time becomes '0',
                                    // so the text "1-2 3:4" would become "1020304". FullName is
                                    // escaped here but not passed through ToFileName.
                                    args[3] = EscapeSql(p.FullName) + DateTime.Now.ToString(StringTable.GetString2(21939)).Replace('-', '0').Replace(':', '0').Replace(' ', '0') + StringTable.GetString2(1288393);
                                    picPathSql = string.Format(StringTable.GetString2(1292504), args);
                                }
                                // Sends the path record with the same image bytes. The returned
                                // count is not checked.
                                int picPathRows = SQLDBManger.getDbHelper(DbName).Writre(picPathSql, blobFile);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            // Holds the product's id only when the lookup after the insert matched exactly one
            // row. Otherwise it is the empty string set at the start, even though the insert has
            // already run.
            return parid;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, for example
        /// it's becomes it''s. Null is returned as null, which string concatenation turns into
        /// nothing.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Replaces each character that Path.GetInvalidFileNameChars lists with an underscore,
        /// keeping the length unchanged. "Pen/Red" becomes "Pen_Red". A null value gives null,
        /// which concatenation treats as empty.
        /// </summary>
        private static string ToFileName(string value)
        {
            if (value == null)
            {
                return null;
            }
            // The invalid set comes from the running platform, so the same name can be cleaned
            // differently on different systems. The '/' character is in the set on every platform.
            char[] invalid = Path.GetInvalidFileNameChars();
            StringBuilder builder = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                // Array.IndexOf does a linear search of the small invalid set for each character.
                // A hit appends '_' in its place; any other character is copied as is.
                builder.Append(Array.IndexOf(invalid, c) >= 0 ? '_' : c);
            }
            return builder.ToString();
        }
    }
}
