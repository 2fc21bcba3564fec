/*
 * Loads image records for one customer (GetDataByCusDetail) or one employee (GetDataByEmpDetail)
 * into a list of Belrator_UpimageModel groups, each holding its Belrator_UpimageDetaModel entries.
 * Both methods run the same fixed sequence against the database named by DbName. They fetch source
 * rows for the id and period, run an optional and then a fixed preparatory statement, write every
 * source row back in one batch, run a grouping statement, read grouped rows, query details per
 * group, and end with a closing statement. All calls go through getDbHelper(DbName), so each step
 * acts on database state left by the earlier ones. Apart from the id they carry, the methods
 * differ only in source query fragments, grouping statement, and one column in the written rows.
 */
namespace DBUtility.WEBEditionName
{
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {
        /// <summary>
        /// Returns one Belrator_UpimageModel for each grouped row whose column 283694 differs from
        /// table string 13187, or an empty list when the group query gives no rows. bTypeid is
        /// escaped wherever it enters SQL text and is copied unchanged into each detail's publicId.
        /// pagetype goes into each detail's pageType.
        /// </summary>
        public override System.Collections.Generic.List<Model.Belrator_UpimageModel> GetDataByCusDetail(string bTypeid, string dateType, string pagetype, string DbName)
        {
            string periodFilter = "";
            // A dateType equal to table string 346124 selects filter fragment 346135; any other
            // value selects 346210.
            if (Support.StringEquality.AreEqual(dateType, Support.StringTable.GetString2(346124)))
            {
                periodFilter = Support.StringTable.GetString2(346135);
            }
            else
            {
                periodFilter = Support.StringTable.GetString2(346210);
            }
            // The source query is five pieces joined in order: prefix 346285, the chosen period
            // filter, fragment 346419, the escaped bTypeid, then suffix 495816.
            string[] cmdText = Support.StringArrayFactory.CreateStringArray(5);
            cmdText[0] = Support.StringTable.GetString2(346285);
            cmdText[1] = periodFilter;
            cmdText[2] = Support.StringTable.GetString2(346419);
            cmdText[3] = EscapeSqlLiteral(bTypeid);
            cmdText[4] = Support.StringTable.GetString2(495816);
            string sql = Support.StringArrayConcat.Concatenate(cmdText);
            // Tables[0] is the first table of the returned data set. Its rows feed the batched
            // statement below, read by the column keys used there.
            System.Data.DataTable sourceTable = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            string lookupResult = Support.StringTable.GetString2(3441);
            string lookupSql = Support.StringTable.GetString2(347251);
            // The result of sqltoname on lookup query 347251 (column index 0) is compared with
            // table string 13187. On a match, statement 347356, the same one that ends the method,
            // runs first, so this run starts after it.
            lookupResult = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sqltoname(lookupSql, 0);
            if (Support.StringEquality.AreEqual(lookupResult, Support.StringTable.GetString2(13187)))
            {
                builder = new System.Text.StringBuilder();
                builder.Append(Support.StringTable.GetString2(347356));
                // The affected-row count only sets a local flag; the method continues down the
                // same path either way.
                if (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(builder.ToString()) > 0)
                {
                    bool leftoverCleared = true;
                }
                else
                {
                    bool leftoverCleared = false;
                }
            }
            // Twelve fixed fragments are appended in order and sent as one statement through
            // ExecuteSql before any row is written. The text does not depend on any argument, and
            // the returned count is not read.
            builder = new System.Text.StringBuilder();
            builder.Append(Support.StringTable.GetString2(347397));
            builder.Append(Support.StringTable.GetString2(179277));
            builder.Append(Support.StringTable.GetString2(347444));
            builder.Append(Support.StringTable.GetString2(347495));
            builder.Append(Support.StringTable.GetString2(129193));
            builder.Append(Support.StringTable.GetString2(347544));
            builder.Append(Support.StringTable.GetString2(347599));
            builder.Append(Support.StringTable.GetString2(224524));
            builder.Append(Support.StringTable.GetString2(347656));
            builder.Append(Support.StringTable.GetString2(129529));
            builder.Append(Support.StringTable.GetString2(347707));
            builder.Append(Support.StringTable.GetString2(347762));
            DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(builder.ToString());
            // A fresh builder gathers every row's text so all source rows reach the database in
            // one ExcueNoQuery call. With zero source rows nothing is sent here, but the grouping
            // statement and group query below still run.
            builder = new System.Text.StringBuilder();
            if (sourceTable.Rows.Count > 0)
            {
                for (int i = 0; i < sourceTable.Rows.Count; i++)
                {
                    // Each row adds fragment 347815, then a 21-part piece: fragment 348011, nine
                    // escaped column values, and the escaped bTypeid, each pair separated by
                    // fragment 13943 and closed by fragment 97386. For two source rows the batch
                    // reads: 347815, piece for row 0, 347815, piece for row 1.
                    builder.Append(Support.StringTable.GetString2(347815));
                    // insertBatch refers to the same StringBuilder as builder, so appending
                    // through it grows the shared batch.
                    System.Text.StringBuilder insertBatch = builder;
                    string[] insertParts = Support.StringArrayFactory.CreateStringArray(21);
                    insertParts[0] = Support.StringTable.GetString2(348011);
                    // Column keys in slot order are 348034, 348045, 149126, 283694, 348054,
                    // 348071, 179055, 348090, 348105. Several of the same keys are read back later
                    // from grouped and detail rows; for example, 348034 becomes ImgIn.
                    insertParts[1] = EscapeSqlLiteral(sourceTable.Rows[i][Support.StringTable.GetString2(348034)].ToString());
                    insertParts[2] = Support.StringTable.GetString2(13943);
                    insertParts[3] = EscapeSqlLiteral(sourceTable.Rows[i][Support.StringTable.GetString2(348045)].ToString());
                    insertParts[4] = Support.StringTable.GetString2(13943);
                    insertParts[5] = EscapeSqlLiteral(sourceTable.Rows[i][Support.StringTable.GetString2(149126)].ToString());
                    insertParts[6] = Support.StringTable.GetString2(13943);
                    insertParts[7] = EscapeSqlLiteral(sourceTable.Rows[i][Support.StringTable.GetString2(283694)].ToString());
                    insertParts[8] = Support.StringTable.GetString2(13943);
                    insertParts[9] = EscapeSqlLiteral(sourceTable.Rows[i][Support.StringTable.GetString2(348054)].ToString());
                    insertParts[10] = Support.StringTable.GetString2(13943);
                    insertParts[11] = EscapeSqlLiteral(sourceTable.Rows[i][Support.StringTable.GetString2(348071)].ToString());
                    insertParts[12] = Support.StringTable.GetString2(13943);
                    insertParts[13] = EscapeSqlLiteral(sourceTable.Rows[i][Support.StringTable.GetString2(179055)].ToString());
                    insertParts[14] = Support.StringTable.GetString2(13943);
                    insertParts[15] = EscapeSqlLiteral(sourceTable.Rows[i][Support.StringTable.GetString2(348090)].ToString());
                    insertParts[16] = Support.StringTable.GetString2(13943);
                    insertParts[17] = EscapeSqlLiteral(sourceTable.Rows[i][Support.StringTable.GetString2(348105)].ToString());
                    insertParts[18] = Support.StringTable.GetString2(13943);
                    // The last value slot takes the method's id rather than a row column, so every
                    // written row carries the bTypeid of this call.
                    insertParts[19] = EscapeSqlLiteral(bTypeid);
                    insertParts[20] = Support.StringTable.GetString2(97386);
                    insertBatch.Append(Support.StringArrayConcat.Concatenate(insertParts));
                }
                // The whole batch takes one round trip. A count of zero does not stop the method.
                if (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(builder.ToString()) > 0)
                {
                    bool staged = true;
                }
                else
                {
                    bool staged = false;
                }
            }
            builder = new System.Text.StringBuilder();
            // Grouping statement 348120 runs after the batch and before the group query. It is the
            // customer-specific step; the employee method uses 349520 instead.
            builder.Append(Support.StringTable.GetString2(348120));
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(builder.ToString()) > 0)
            {
                bool grouped = true;
            }
            else
            {
                bool grouped = false;
            }
            builder = new System.Text.StringBuilder();
            builder.Append(Support.StringTable.GetString2(348450));
            // Group query 348450 is fixed text with no argument spliced in, so its rows reflect
            // whatever state the preceding statements left in DbName.
            System.Data.DataTable groupTable = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(builder.ToString()).Tables[0];
            System.Collections.Generic.List<Model.Belrator_UpimageModel> list = new System.Collections.Generic.List<Model.Belrator_UpimageModel>();
            // A null or empty group table leaves the list empty, and the method goes straight to
            // the closing statement.
            if (groupTable != null && groupTable.Rows.Count != 0)
            {
                Model.Belrator_UpimageModel item = Support.UpimageHolder.Upimage;
                for (int j = 0; j < groupTable.Rows.Count; j++)
                {
                    // Rows whose column 283694 equals table string 13187 are skipped; this is the
                    // same string that triggers the up-front statement. Each remaining row gets a
                    // fresh model, so no two list entries share an instance.
                    if (Support.StringInequality.NotEquals(groupTable.Rows[j][Support.StringTable.GetString2(283694)].ToString(), Support.StringTable.GetString2(13187)))
                    {
                        item = new Model.Belrator_UpimageModel();
                        item.viewId = groupTable.Rows[j][Support.StringTable.GetString2(348523)].ToString();
                        // viewName joins column 348105, separator 348534, and column 149126 in
                        // that order. For values "X" and "Y", it is "X", then the separator, then
                        // "Y".
                        item.viewName = Support.StringConcat3.Concatenate(groupTable.Rows[j][Support.StringTable.GetString2(348105)].ToString(), Support.StringTable.GetString2(348534), groupTable.Rows[j][Support.StringTable.GetString2(149126)].ToString());
                        // The detail query is fragment 348553, the escaped column 149126 value,
                        // then fragment 348630. Each kept group costs one extra query, so N kept
                        // groups mean N detail queries.
                        string detailSql = Support.StringConcat3.Concatenate(Support.StringTable.GetString2(348553), EscapeSqlLiteral(groupTable.Rows[j][Support.StringTable.GetString2(149126)].ToString()), Support.StringTable.GetString2(348630));
                        System.Data.DataTable detailTable = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(detailSql).Tables[0];
                        System.Collections.Generic.List<Model.Belrator_UpimageDetaModel> details = new System.Collections.Generic.List<Model.Belrator_UpimageDetaModel>();
                        Model.Belrator_UpimageDetaModel detail = Support.UpimageDetaHolder.UpimageDeta;
                        // When the detail table is null or empty, the item still gets an empty
                        // Lupimage list and is added. Its billdate keeps the model's default,
                        // because billdate is only assigned inside the loop.
                        if (detailTable != null && detailTable.Rows.Count != 0)
                        {
                            for (int k = 0; k < detailTable.Rows.Count; k++)
                            {
                                detail = new Model.Belrator_UpimageDetaModel();
                                detail.ImgIn = detailTable.Rows[k][Support.StringTable.GetString2(348034)].ToString();
                                detail.typename = detailTable.Rows[k][Support.StringTable.GetString2(348054)].ToString();
                                detail.loginname = detailTable.Rows[k][Support.StringTable.GetString2(348071)].ToString();
                                detail.times = detailTable.Rows[k][Support.StringTable.GetString2(179055)].ToString();
                                detail.address = detailTable.Rows[k][Support.StringTable.GetString2(348090)].ToString();
                                // billdate takes the group's column 149126 value, the same value
                                // used to select these detail rows. It is rewritten with that
                                // identical value for every detail row.
                                item.billdate = groupTable.Rows[j][Support.StringTable.GetString2(149126)].ToString();
                                detail.publicId = bTypeid;
                                detail.pageType = pagetype;
                                details.Add(detail);
                            }
                        }
                        item.Lupimage = details;
                        list.Add(item);
                    }
                }
            }
            // Closing statement 347356 runs after all reads, so the returned models are already
            // built from fetched rows. Its count does not affect the result.
            builder = new System.Text.StringBuilder();
            builder.Append(Support.StringTable.GetString2(347356));
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(builder.ToString()) > 0)
            {
                bool cleared = true;
            }
            else
            {
                bool cleared = false;
            }
            // The list keeps the group query's row order, minus skipped rows.
            return list;
        }

        /// <summary>
        /// Follows the same sequence as GetDataByCusDetail with eTypeid in place of bTypeid. The
        /// source query fragments are 348661, 348817 and 349397, the grouping statement is 349520,
        /// and slot 17 of each written row differs.
        /// </summary>
        public override System.Collections.Generic.List<Model.Belrator_UpimageModel> GetDataByEmpDetail(string eTypeid, string dateType, string pagetype, string DbName)
        {
            string periodFilter = "";
            // The period choice is identical to the customer method: table string 346124 selects
            // 346135, otherwise 346210.
            if (Support.StringEquality.AreEqual(dateType, Support.StringTable.GetString2(346124)))
            {
                periodFilter = Support.StringTable.GetString2(346135);
            }
            else
            {
                periodFilter = Support.StringTable.GetString2(346210);
            }
            // eTypeid sits between fragments 348817 and 349397; the chosen period filter follows
            // prefix 348661.
            string[] cmdText = Support.StringArrayFactory.CreateStringArray(5);
            cmdText[0] = Support.StringTable.GetString2(348661);
            cmdText[1] = periodFilter;
            cmdText[2] = Support.StringTable.GetString2(348817);
            cmdText[3] = EscapeSqlLiteral(eTypeid);
            cmdText[4] = Support.StringTable.GetString2(349397);
            string sql = Support.StringArrayConcat.Concatenate(cmdText);
            System.Data.DataTable sourceTable = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            string lookupResult = Support.StringTable.GetString2(3441);
            string lookupSql = Support.StringTable.GetString2(347251);
            // The same lookup 347251 and comparison with 13187 decide whether statement 347356
            // runs before anything is written.
            lookupResult = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sqltoname(lookupSql, 0);
            if (Support.StringEquality.AreEqual(lookupResult, Support.StringTable.GetString2(13187)))
            {
                builder = new System.Text.StringBuilder();
                builder.Append(Support.StringTable.GetString2(347356));
                if (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(builder.ToString()) > 0)
                {
                    bool leftoverCleared = true;
                }
                else
                {
                    bool leftoverCleared = false;
                }
            }
            // The twelve-fragment preparatory statement is identical to the one in the customer
            // method.
            builder = new System.Text.StringBuilder();
            builder.Append(Support.StringTable.GetString2(347397));
            builder.Append(Support.StringTable.GetString2(179277));
            builder.Append(Support.StringTable.GetString2(347444));
            builder.Append(Support.StringTable.GetString2(347495));
            builder.Append(Support.StringTable.GetString2(129193));
            builder.Append(Support.StringTable.GetString2(347544));
            builder.Append(Support.StringTable.GetString2(347599));
            builder.Append(Support.StringTable.GetString2(224524));
            builder.Append(Support.StringTable.GetString2(347656));
            builder.Append(Support.StringTable.GetString2(129529));
            builder.Append(Support.StringTable.GetString2(347707));
            builder.Append(Support.StringTable.GetString2(347762));
            DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(builder.ToString());
            builder = new System.Text.StringBuilder();
            // When there are no source rows, no batch is sent, and the grouping statement and
            // group query still run.
            if (sourceTable.Rows.Count > 0)
            {
                for (int i = 0; i < sourceTable.Rows.Count; i++)
                {
                    // Each row again adds prefix 347815 and a 21-part piece separated by fragment
                    // 13943.
                    builder.Append(Support.StringTable.GetString2(347815));
                    System.Text.StringBuilder insertBatch = builder;
                    string[] insertParts = Support.StringArrayFactory.CreateStringArray(21);
                    insertParts[0] = Support.StringTable.GetString2(348011);
                    insertParts[1] = EscapeSqlLiteral(sourceTable.Rows[i][Support.StringTable.GetString2(348034)].ToString());
                    insertParts[2] = Support.StringTable.GetString2(13943);
                    insertParts[3] = EscapeSqlLiteral(sourceTable.Rows[i][Support.StringTable.GetString2(348045)].ToString());
                    insertParts[4] = Support.StringTable.GetString2(13943);
                    insertParts[5] = EscapeSqlLiteral(sourceTable.Rows[i][Support.StringTable.GetString2(149126)].ToString());
                    insertParts[6] = Support.StringTable.GetString2(13943);
                    insertParts[7] = EscapeSqlLiteral(sourceTable.Rows[i][Support.StringTable.GetString2(283694)].ToString());
                    insertParts[8] = Support.StringTable.GetString2(13943);
                    insertParts[9] = EscapeSqlLiteral(sourceTable.Rows[i][Support.StringTable.GetString2(348054)].ToString());
                    insertParts[10] = Support.StringTable.GetString2(13943);
                    insertParts[11] = EscapeSqlLiteral(sourceTable.Rows[i][Support.StringTable.GetString2(348071)].ToString());
                    insertParts[12] = Support.StringTable.GetString2(13943);
                    insertParts[13] = EscapeSqlLiteral(sourceTable.Rows[i][Support.StringTable.GetString2(179055)].ToString());
                    insertParts[14] = Support.StringTable.GetString2(13943);
                    insertParts[15] = EscapeSqlLiteral(sourceTable.Rows[i][Support.StringTable.GetString2(348090)].ToString());
                    insertParts[16] = Support.StringTable.GetString2(13943);
                    // Slot 17 repeats column key 348071, already used in slot 11, whereas the
                    // customer method puts column 348105 here.
                    insertParts[17] = EscapeSqlLiteral(sourceTable.Rows[i][Support.StringTable.GetString2(348071)].ToString());
                    insertParts[18] = Support.StringTable.GetString2(13943);
                    // Every written row carries this call's eTypeid in the last value slot.
                    insertParts[19] = EscapeSqlLiteral(eTypeid);
                    insertParts[20] = Support.StringTable.GetString2(97386);
                    insertBatch.Append(Support.StringArrayConcat.Concatenate(insertParts));
                }
                if (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(builder.ToString()) > 0)
                {
                    bool staged = true;
                }
                else
                {
                    bool staged = false;
                }
            }
            builder = new System.Text.StringBuilder();
            // Grouping statement 349520 is the employee counterpart of 348120 and runs between the
            // batch and the group query.
            builder.Append(Support.StringTable.GetString2(349520));
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(builder.ToString()) > 0)
            {
                bool grouped = true;
            }
            else
            {
                bool grouped = false;
            }
            builder = new System.Text.StringBuilder();
            builder.Append(Support.StringTable.GetString2(348450));
            // The group query 348450 and everything after it are shared unchanged with the
            // customer method.
            System.Data.DataTable groupTable = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(builder.ToString()).Tables[0];
            System.Collections.Generic.List<Model.Belrator_UpimageModel> list = new System.Collections.Generic.List<Model.Belrator_UpimageModel>();
            if (groupTable != null && groupTable.Rows.Count != 0)
            {
                Model.Belrator_UpimageModel item = Support.UpimageHolder.Upimage;
                for (int j = 0; j < groupTable.Rows.Count; j++)
                {
                    // The skip rule on column 283694 against 13187 matches the customer method.
                    if (Support.StringInequality.NotEquals(groupTable.Rows[j][Support.StringTable.GetString2(283694)].ToString(), Support.StringTable.GetString2(13187)))
                    {
                        item = new Model.Belrator_UpimageModel();
                        item.viewId = groupTable.Rows[j][Support.StringTable.GetString2(348523)].ToString();
                        item.viewName = Support.StringConcat3.Concatenate(groupTable.Rows[j][Support.StringTable.GetString2(348105)].ToString(), Support.StringTable.GetString2(348534), groupTable.Rows[j][Support.StringTable.GetString2(149126)].ToString());
                        // One detail query runs per kept group, keyed by the escaped column 149126
                        // value.
                        string detailSql = Support.StringConcat3.Concatenate(Support.StringTable.GetString2(348553), EscapeSqlLiteral(groupTable.Rows[j][Support.StringTable.GetString2(149126)].ToString()), Support.StringTable.GetString2(348630));
                        System.Data.DataTable detailTable = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(detailSql).Tables[0];
                        System.Collections.Generic.List<Model.Belrator_UpimageDetaModel> details = new System.Collections.Generic.List<Model.Belrator_UpimageDetaModel>();
                        Model.Belrator_UpimageDetaModel detail = Support.UpimageDetaHolder.UpimageDeta;
                        if (detailTable != null && detailTable.Rows.Count != 0)
                        {
                            for (int k = 0; k < detailTable.Rows.Count; k++)
                            {
                                detail = new Model.Belrator_UpimageDetaModel();
                                detail.ImgIn = detailTable.Rows[k][Support.StringTable.GetString2(348034)].ToString();
                                detail.typename = detailTable.Rows[k][Support.StringTable.GetString2(348054)].ToString();
                                detail.loginname = detailTable.Rows[k][Support.StringTable.GetString2(348071)].ToString();
                                detail.times = detailTable.Rows[k][Support.StringTable.GetString2(179055)].ToString();
                                detail.address = detailTable.Rows[k][Support.StringTable.GetString2(348090)].ToString();
                                item.billdate = groupTable.Rows[j][Support.StringTable.GetString2(149126)].ToString();
                                // publicId takes eTypeid, and pageType takes pagetype, straight
                                // from the arguments rather than from the database.
                                detail.publicId = eTypeid;
                                detail.pageType = pagetype;
                                details.Add(detail);
                            }
                        }
                        item.Lupimage = details;
                        list.Add(item);
                    }
                }
            }
            // The same closing statement 347356 ends the employee path after all models are built.
            builder = new System.Text.StringBuilder();
            builder.Append(Support.StringTable.GetString2(347356));
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(builder.ToString()) > 0)
            {
                bool cleared = true;
            }
            else
            {
                bool cleared = false;
            }
            // The list is empty when the group query gave no rows or every row was skipped.
            return list;
        }

    }
}
