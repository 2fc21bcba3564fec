/*
 * Handles the phone interface's product and member-card writes against the database named by
 * DbName. Each override takes that name plus either a JSON string or a model object. It builds SQL
 * from StringTable fragments and request values, and runs it through the helper returned by
 * SQLDBManger.getDbHelper(DbName). InsertPtype writes the main product record, then looks it up
 * again by code and name to get its key; that key drives the follow-up color, size, price and
 * image writes. UpdatePtypeFZ repeats that chain for an existing product keyed by PTypeID_, while
 * UpdatePtype only changes code, name, barcode and unit.
 * Belrator_PriceType_BasicInfoData_FillSqlite runs a fixed chain of statements and, for one
 * typeid, copies query results through SQLiteFill, and InsertVipCard saves a member card and
 * returns its key. Many steps sit inside empty catch blocks, so a failed step is skipped and the
 * method carries on or returns a StringTable reply text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using Model;
using DBUtility.DBManager;
using Newtonsoft.Json;
using System.IO;
using System.Drawing;
using Model.JsonClass;
using Support;
namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 基础资料  商品下载
    /// </summary>
    class PriceTypeService : ReportPhoneInterface
    {
        public PriceTypeService()
        {

        }

        /// <summary>
        /// Turns any value into text that can go between single quotes in the SQL strings below.
        /// Null becomes an empty string; otherwise ToString() is taken and each ' is doubled, so
        /// 10'5 becomes 10''5 and stays one literal. Values read back from query results, such as
        /// the product key in cha_dt, are concatenated without it.
        /// </summary>
        private static string EscapeSqlText(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Deserializes BelratorValue into an InsertP and runs the create chain against DbName:
        /// duplicate checks, unit and color/size-type derivation, the main insert, and a lookup of
        /// the new key by UserCode plus FullName. It then writes follow-up, color, size, price and
        /// image rows keyed by that key. Returns the key text on success, a StringTable reply when
        /// a duplicate is found, the first key when the lookup matches several rows, or an empty
        /// string when it matches none.
        /// </summary>
        public override string InsertPtype(string DbName, string BelratorValue)
        {
            Dictionary<string, object> sqlDic = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            // This call sits outside every try, so malformed JSON throws from here straight to the
            // caller before anything is queried.
            InsertP insert = (InsertP)JsonConvert.DeserializeObject(BelratorValue, typeof(InsertP));


            Dictionary<string, object> image = new Dictionary<string, object>();
            // Both duplicate checks share one try with an empty catch. If either query or the
            // int.Parse of its count throws, for example with a NullReferenceException when
            // UserCode or Barcode is null, the method goes on to insert as though no duplicate had
            // been found.
            try
            {
                // An empty UserCode skips the code check entirely; only a non-empty code is
                // counted against stored records.
                if (insert.UserCode.ToString() != "")
                {
                    // The query is expected to return one count in the first cell of the first
                    // row. A count of 1 or more returns the key 2107201 text at once, before
                    // anything is written.
                    string cha_py_sql = StringTable.GetString2(2107094) + EscapeSqlText(insert.UserCode) + StringTable.GetString2(4510);
                    DataTable cha_py_dt = SQLDBManger.getDbHelper(DbName).Query(cha_py_sql).Tables[0];
                    if (int.Parse(cha_py_dt.Rows[0][0].ToString()) > 0)
                    {
                        return StringTable.GetString2(2107201); //货号已存在
                    }
                }
                // Same pattern for Barcode, with its own query and the key 2107311 reply. The code
                // check runs first, so a request that clashes on both code and barcode gets the
                // code reply.
                if (insert.Barcode.ToString() != "")
                {
                    string cha_py_sql = StringTable.GetString2(2107216) + EscapeSqlText(insert.Barcode) + StringTable.GetString2(151433);
                    DataTable cha_py_dt = SQLDBManger.getDbHelper(DbName).Query(cha_py_sql).Tables[0];
                    if (int.Parse(cha_py_dt.Rows[0][0].ToString()) > 0)
                    {
                        return StringTable.GetString2(2107311);//条码已存在
                    }
                }
            }
            catch
            {

            }
            // Unit1FullName ends up as the first cell of the unit lookup below, or the 13187 text
            // when that lookup gives no row or an empty cell.
            string Unit1FullName = "";
            string Unit1_Value = "";

            #region 单位
            // BarPlan picks one of three lookup fragments by comparing against the 13187, 14213
            // and 14402 texts. A BarPlan that matches none leaves Unit1_Value empty, and the query
            // then runs with nothing between its two fragments.
            if (insert.BarPlan == StringTable.GetString2(13187))
            {
                Unit1_Value = StringTable.GetString2(2107338);
            }
            else if (insert.BarPlan == StringTable.GetString2(14213))
            {
                Unit1_Value = StringTable.GetString2(2107343);
            }
            else if (insert.BarPlan == StringTable.GetString2(14402))
            {
                Unit1_Value = StringTable.GetString2(2107360);
            }
            // Unit1_Value always comes from StringTable rather than the request, so it is spliced
            // in as is. This query is outside any try, so a failure here propagates to the caller
            // before the main insert.
            DataTable Unit1_dt = SQLDBManger.getDbHelper(DbName).Query(StringTable.GetString2(2107377) + Unit1_Value + StringTable.GetString2(75)).Tables[0];
            // Two fallbacks give the 13187 text: no row at all, or a row whose first cell is
            // empty. A DBNull cell also turns into an empty string through ToString().
            if (Unit1_dt.Rows.Count > 0)
            {
                if (Unit1_dt.Rows[0][0].ToString() != "")
                {
                    Unit1FullName = Unit1_dt.Rows[0][0].ToString();
                }
                else
                {
                    Unit1FullName = StringTable.GetString2(13187);
                }
            }
            else
            {
                Unit1FullName = StringTable.GetString2(13187);
            }

            #endregion 单位

            #region 判断尺码(0:两个默认0 1:有1个1 2:两个都为1)

            ///默认是两个都没有
            string PType = StringTable.GetString2(2997);

            // Blank or whitespace-only color and size lists are replaced by the 13187 text before
            // the type is chosen, and these replaced values are what later get stored and split. A
            // null list throws here, outside any try, and reaches the caller.
            if (insert.ColorIdList.ToString().Trim() == "")
            {
                insert.ColorIdList = StringTable.GetString2(13187);
            }
            if (insert.SizeIdList.ToString().Trim() == "")
            {
                insert.SizeIdList = StringTable.GetString2(13187);
            }

            // Truth table, where "default" means the list equals the 13187 text: both default
            // gives 14402; color default with size set gives 14213; color set with size default
            // gives 13187; both set keeps the initial 2997. For example, ColorIdList "  " with a
            // non-default SizeIdList becomes default plus set and gives 14213.
            if (insert.ColorIdList == StringTable.GetString2(13187))
            {
                ///颜色没填写
                if (insert.SizeIdList == StringTable.GetString2(13187))
                {
                    ///尺码没填写
                    PType = StringTable.GetString2(14402);
                }
                else
                {
                    ///尺码填写了
                    PType = StringTable.GetString2(14213);
                }
            }
            else
            {
                ///颜色填写了
                if (insert.SizeIdList == StringTable.GetString2(13187))
                {
                    ///尺码没填写
                    PType = StringTable.GetString2(13187);
                }
            }


            #endregion 判断尺码(0:两个默认0 1:有1个1 2:两个都为1)

            #region 商品基本信息数据

            // Builds the main record as key-to-value pairs. Keys are StringTable texts, and
            // request fields are stored unchanged, without EscapeSqlText; the helper called at the
            // insert decides how they are used.
            sqlDic[StringTable.GetString2(1299615)] = insert.Parid;
            sqlDic[StringTable.GetString2(1290810)] = StringTable.GetString2(2107476);
            sqlDic[StringTable.GetString2(29313)] = insert.FullName;
            sqlDic[StringTable.GetString2(1290847)] = insert.NamePy;
            sqlDic[StringTable.GetString2(249565)] = insert.UserCode;
            sqlDic[StringTable.GetString2(1290856)] = insert.Standard;
            sqlDic[StringTable.GetString2(1290873)] = insert.Type;
            sqlDic[StringTable.GetString2(1290882)] = insert.Area;
            sqlDic[StringTable.GetString2(1617680)] = insert.Unit1;
            sqlDic[StringTable.GetString2(1617691)] = insert.Unit2;
            sqlDic[StringTable.GetString2(1290910)] = StringTable.GetString2(13187);
            sqlDic[StringTable.GetString2(1290929)] = insert.UnitRate3;
            sqlDic[StringTable.GetString2(1617702)] = insert.SalePrice1;
            sqlDic[StringTable.GetString2(1617721)] = insert.SalePrice2;
            sqlDic[StringTable.GetString2(1617740)] = insert.SalePrice3;
            sqlDic[StringTable.GetString2(1617759)] = insert.SalePrice4;
            // An empty RetailPrice or LowSalePrice is stored as the 2997 text instead of an empty
            // string. SalePrice1 to SalePrice4 have no such fallback and pass through exactly as
            // sent.
            sqlDic[StringTable.GetString2(2107487)] = insert.RetailPrice == "" ? StringTable.GetString2(2997) : insert.RetailPrice;
            sqlDic[StringTable.GetString2(2107510)] = insert.LowSalePrice == "" ? StringTable.GetString2(2997) : insert.LowSalePrice;
            sqlDic[StringTable.GetString2(1617778)] = StringTable.GetString2(13187);
            sqlDic[StringTable.GetString2(1617797)] = StringTable.GetString2(13187);
            sqlDic[StringTable.GetString2(1617812)] = StringTable.GetString2(2997);
            sqlDic[StringTable.GetString2(29576)] = insert.Comment;
            // NamePy is stored under two keys, 1290847 and 1617829, so both hold the same value
            // after an insert.
            sqlDic[StringTable.GetString2(1617829)] = insert.NamePy;
            sqlDic[StringTable.GetString2(2107527)] = insert.Barcode;
            sqlDic[StringTable.GetString2(2107542)] = insert.Sizegroupid;
            sqlDic[StringTable.GetString2(2107565)] = StringTable.GetString2(13187);
            sqlDic[StringTable.GetString2(2107590)] = StringTable.GetString2(2997);
            // Unit1FullName and PType, worked out above, are stored here. The same two keys are
            // written again in the follow-up record that is saved after the key lookup.
            sqlDic[StringTable.GetString2(2107609)] = Unit1FullName;
            sqlDic[StringTable.GetString2(2107626)] = PType;

            // These keys get empty strings, and the ones that follow get fixed StringTable texts
            // (13187 or 2997), so every insert carries the same defaults regardless of the
            // request.
            sqlDic[StringTable.GetString2(2107635)] = "";
            sqlDic[StringTable.GetString2(2107650)] = "";
            sqlDic[StringTable.GetString2(2107667)] = "";
            sqlDic[StringTable.GetString2(2107680)] = "";
            sqlDic[StringTable.GetString2(2107697)] = "";
            sqlDic[StringTable.GetString2(2107706)] = "";
            sqlDic[StringTable.GetString2(2107717)] = "";
            sqlDic[StringTable.GetString2(2107726)] = StringTable.GetString2(13187);
            sqlDic[StringTable.GetString2(2107743)] = StringTable.GetString2(13187);
            sqlDic[StringTable.GetString2(2107762)] = StringTable.GetString2(13187);
            sqlDic[StringTable.GetString2(2107781)] = StringTable.GetString2(13187);

            sqlDic[StringTable.GetString2(3831)] = "";

            sqlDic[StringTable.GetString2(2107800)] = StringTable.GetString2(2107817);

            #endregion 商品基本信息数据


            sqlDic[StringTable.GetString2(2107838)] = insert.ColorIdList;//商品基本信息表中的颜色组,尺码组
            sqlDic[StringTable.GetString2(2107861)] = insert.SizeIdList;//商品基本信息表中的颜色组,尺码组
            sqlDic[StringTable.GetString2(2107882)] = StringTable.GetString2(2997);
            sqlDic[StringTable.GetString2(2107891)] = StringTable.GetString2(2997);
            sqlDic[StringTable.GetString2(2107900)] = StringTable.GetString2(2997);
            sqlDic[StringTable.GetString2(2107909)] = StringTable.GetString2(2997);
            // The timestamp is taken at the moment of the call from the server's local clock and
            // formatted with the StringTable 95115 pattern.
            sqlDic[StringTable.GetString2(2107918)] = DateTime.Now.ToString(StringTable.GetString2(95115));

            //新增货号的商品类型是什么
            sqlDic[StringTable.GetString2(96681)] = insert.BTypeID;
            // Constants are written here; UpdatePtypeFZ writes the number 3 to this same key and
            // ints to many of the default keys below.
            sqlDic[StringTable.GetString2(2107937)] = StringTable.GetString2(14402);

            //多属性以及扩展#区
            sqlDic[StringTable.GetString2(1618107)] = "";
            sqlDic[StringTable.GetString2(1618122)] = "";
            sqlDic[StringTable.GetString2(1618137)] = "";
            sqlDic[StringTable.GetString2(1618152)] = "";
            sqlDic[StringTable.GetString2(1618167)] = "";

            //单件折扣的下限
            sqlDic[StringTable.GetString2(2107958)] = StringTable.GetString2(2997);
            ///价格和扣点是否可编辑
            sqlDic[StringTable.GetString2(2107979)] = StringTable.GetString2(13187);//可编辑
            sqlDic[StringTable.GetString2(2107994)] = StringTable.GetString2(13187);//可编辑
            sqlDic[StringTable.GetString2(2108011)] = StringTable.GetString2(13187);//可编辑
            sqlDic[StringTable.GetString2(2108024)] = StringTable.GetString2(13187);//可编辑

            sqlDic[StringTable.GetString2(2108043)] = "";
            sqlDic[StringTable.GetString2(2108068)] = "";
            sqlDic[StringTable.GetString2(2108093)] = "";
            sqlDic[StringTable.GetString2(2108118)] = "";
            sqlDic[StringTable.GetString2(2108143)] = "";
            sqlDic[StringTable.GetString2(2108168)] = "";
            sqlDic[StringTable.GetString2(2108193)] = "";
            sqlDic[StringTable.GetString2(2108218)] = "";
            sqlDic[StringTable.GetString2(2108243)] = StringTable.GetString2(2997);
            sqlDic[StringTable.GetString2(2108258)] = StringTable.GetString2(2997);

            #region 向表中插入数据
            // sql_table_fzban receives table key 2108275, an empty DataTable and the dictionary,
            // and its returned table is copied. The call is not wrapped in a try, so an exception
            // here reaches the caller and none of the follow-up writes run.
            dt = SQLDBManger.getDbHelper(DbName).sql_table_fzban(StringTable.GetString2(2108275), dt, sqlDic).Copy();
            #endregion
            string mess = "";

            #region 尺码和颜色写入自建颜色组和自建尺码组
            // The new record's key is not taken from the insert result. Instead it is fetched
            // again by UserCode plus FullName, both escaped; the first cell of the match is that
            // key and feeds every later statement in this method.
            string cha_sql = StringTable.GetString2(1292084) + EscapeSqlText(insert.UserCode) + StringTable.GetString2(1292167) + EscapeSqlText(insert.FullName) + StringTable.GetString2(3548);

            DataTable cha_dt = SQLDBManger.getDbHelper(DbName).Query(cha_sql).Tables[0];

            // Only an exact single match continues the chain. With zero matches nothing more is
            // written and an empty string is returned. With two or more, for example an older
            // record sharing the same code and name, the first row's key is returned and no color,
            // size, price or image rows are written.
            if (cha_dt.Rows.Count == 1)
            {
                ///如果两个为1
                cha_sql = StringTable.GetString2(2107216) + cha_dt.Rows[0][0].ToString() + StringTable.GetString2(2108294) + cha_dt.Rows[0][0].ToString() + StringTable.GetString2(4510);
                //存在货号资料的颜色组数量
                DataTable dtProNoCount = SQLDBManger.getDbHelper(DbName).Query(cha_sql).Tables[0];
                // The count query reuses the 2107216 fragment with the found key in both slots. A
                // positive count returns the key 2108325 text, leaving the main record in place
                // without any of its follow-up rows.
                if (int.Parse(dtProNoCount.Rows[0][0].ToString()) > 0)
                {
                    mess = StringTable.GetString2(2108325);//货号已经存在
                    return mess;
                }
                else
                {
                    ///表中不存在此货号资料
                    try
                    {
                        // A fresh dictionary for the follow-up record: Unit1FullName, the found
                        // key, PType, Barcode, the two normalized lists and fixed defaults. A
                        // failure here is dropped by the empty catch, and the color and size
                        // writes below still run.
                        sqlDic = new Dictionary<string, object>();
                        sqlDic[StringTable.GetString2(2107609)] = Unit1FullName;
                        sqlDic[StringTable.GetString2(2108354)] = cha_dt.Rows[0][0].ToString();
                        sqlDic[StringTable.GetString2(2107626)] = PType;
                        sqlDic[StringTable.GetString2(2107527)] = insert.Barcode;
                        sqlDic[StringTable.GetString2(2107838)] = insert.ColorIdList.ToString() == "" ? StringTable.GetString2(13187) : insert.ColorIdList.ToString();
                        sqlDic[StringTable.GetString2(2107861)] = insert.SizeIdList == "" ? StringTable.GetString2(13187) : insert.SizeIdList.ToString();
                        sqlDic[StringTable.GetString2(2108043)] = StringTable.GetString2(2997);
                        sqlDic[StringTable.GetString2(2108068)] = StringTable.GetString2(2997);
                        sqlDic[StringTable.GetString2(2108093)] = StringTable.GetString2(2997);
                        sqlDic[StringTable.GetString2(2108118)] = StringTable.GetString2(2997);
                        sqlDic[StringTable.GetString2(2108143)] = StringTable.GetString2(2997);
                        sqlDic[StringTable.GetString2(2108168)] = StringTable.GetString2(2997);
                        sqlDic[StringTable.GetString2(2108193)] = StringTable.GetString2(2997);
                        sqlDic[StringTable.GetString2(2108218)] = StringTable.GetString2(2997);


                        sqlDic[StringTable.GetString2(1617606)] = "";
                        sqlDic[StringTable.GetString2(7214)] = "";
                        sqlDic[StringTable.GetString2(1290856)] = "";
                        sqlDic[StringTable.GetString2(3529)] = "";

                        // sql_table_runfz is given table key 2108369 and the dictionary; its bool
                        // result is not looked at.
                        SQLDBManger.getDbHelper(DbName).sql_table_runfz(StringTable.GetString2(2108369), sqlDic);
                    }
                    catch
                    {

                    }
                }

                #region 写入表
                //只有在输入货号的时候，颜色和尺码不为空的时候才会写入货号资料管理
                try
                {
                    // Each color id gets its own statement. If the list contains the StringTable
                    // 64 text, it is split on commas, and in that branch "c1,c2" runs the
                    // statement twice, once per piece, with the key spliced before it. Otherwise
                    // the whole list goes in as one value. Pieces are escaped but not trimmed, so
                    // "c1, c2" yields " c2" with its leading space.
                    if (insert.ColorIdList.Trim().Length > 0)
                    {
                        if (insert.ColorIdList.Contains(StringTable.GetString2(64)))
                        {
                            string[] strColor = insert.ColorIdList.Split(new char[1] { ',' });
                            for (int i = 0; i < strColor.Length; i++)
                            {
                                // The returned row count is not checked. A throw on one piece ends
                                // the loop through the catch, so the earlier pieces stay written
                                // and the later ones are skipped.
                                int RColor = SQLDBManger.getDbHelper(DbName).ExecuteSql(StringTable.GetString2(2108402) + cha_dt.Rows[0][0].ToString() + StringTable.GetString2(13943) + EscapeSqlText(strColor[i]) + StringTable.GetString2(2108552));
                            }
                        }
                        else
                        {
                            int RColor = SQLDBManger.getDbHelper(DbName).ExecuteSql(StringTable.GetString2(2108402) + cha_dt.Rows[0][0].ToString() + StringTable.GetString2(13943) + EscapeSqlText(insert.ColorIdList) + StringTable.GetString2(2108552));
                        }
                    }
                }
                catch
                {

                }
                // Size ids follow the same per-piece pattern with fragment 2108571 instead of
                // 2108402. They sit in their own try, so a color failure does not stop them.
                try
                {
                    if (insert.SizeIdList.Trim().Length > 0)
                    {
                        if (insert.SizeIdList.Contains(StringTable.GetString2(64)))
                        {
                            string[] strColor = insert.SizeIdList.Split(new char[1] { ',' });
                            for (int i = 0; i < strColor.Length; i++)
                            {
                                int RColor = SQLDBManger.getDbHelper(DbName).ExecuteSql(StringTable.GetString2(2108571) + cha_dt.Rows[0][0].ToString() + StringTable.GetString2(13943) + EscapeSqlText(strColor[i]) + StringTable.GetString2(2108552));
                            }
                        }
                        else
                        {
                            int RColor = SQLDBManger.getDbHelper(DbName).ExecuteSql(StringTable.GetString2(2108571) + cha_dt.Rows[0][0].ToString() + StringTable.GetString2(13943) + EscapeSqlText(insert.SizeIdList) + StringTable.GetString2(2108552));
                        }
                    }
                }
                catch
                {

                }
                #endregion 写入表 

                #region 写入对应的零售价格,销售价4,销售价4

                // Before any price row is written, sql_table_runfz is called once with table key
                // 2108717 and only the product key. This block and the price writes have no try,
                // so an exception here reaches the caller after the color and size rows are
                // already written.
                sqlDic = new Dictionary<string, object>();
                sqlDic[StringTable.GetString2(17865)] = cha_dt.Rows[0][0].ToString();
                bool AltabexPTypeHasFZInfo = SQLDBManger.getDbHelper(DbName).sql_table_runfz(StringTable.GetString2(2108717), sqlDic);

                // Writes one price row per non-empty price field. Each row is a dictionary of a
                // StringTable type label, the product key and the value as sent, passed to
                // sql_table_runfzz with table key 2108773. Empty fields get no row, and values are
                // not parsed, so non-numeric text is handed on unchanged.
                if (insert.RetailPrice != "")
                {
                    sqlDic = new Dictionary<string, object>();
                    sqlDic[StringTable.GetString2(2108750)] = StringTable.GetString2(1232660);//零售价
                    sqlDic[StringTable.GetString2(279859)] = cha_dt.Rows[0][0].ToString();
                    sqlDic[StringTable.GetString2(3622)] = insert.RetailPrice;
                    bool AltabexPTypeHasFZInfo1 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), sqlDic);
                }
                if (insert.SalePrice1 != "")
                {
                    sqlDic = new Dictionary<string, object>();
                    sqlDic[StringTable.GetString2(2108750)] = StringTable.GetString2(2108806);//销售价1
                    sqlDic[StringTable.GetString2(279859)] = cha_dt.Rows[0][0].ToString();
                    sqlDic[StringTable.GetString2(3622)] = insert.SalePrice1;
                    bool AltabexPTypeHasFZInfo1 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), sqlDic);
                }
                if (insert.SalePrice2 != "")
                {
                    sqlDic = new Dictionary<string, object>();
                    sqlDic[StringTable.GetString2(2108750)] = StringTable.GetString2(2108817);//销售价2
                    sqlDic[StringTable.GetString2(279859)] = cha_dt.Rows[0][0].ToString();
                    sqlDic[StringTable.GetString2(3622)] = insert.SalePrice2;
                    bool AltabexPTypeHasFZInfo1 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), sqlDic);
                }
                if (insert.SalePrice3 != "")
                {
                    sqlDic = new Dictionary<string, object>();
                    sqlDic[StringTable.GetString2(2108750)] = StringTable.GetString2(2108828);//销售价3
                    sqlDic[StringTable.GetString2(279859)] = cha_dt.Rows[0][0].ToString();
                    sqlDic[StringTable.GetString2(3622)] = insert.SalePrice3;
                    bool AltabexPTypeHasFZInfo1 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), sqlDic);
                }
                if (insert.SalePrice4 != "")
                {
                    sqlDic = new Dictionary<string, object>();
                    sqlDic[StringTable.GetString2(2108750)] = StringTable.GetString2(2108839);//销售价4
                    sqlDic[StringTable.GetString2(279859)] = cha_dt.Rows[0][0].ToString();
                    sqlDic[StringTable.GetString2(3622)] = insert.SalePrice4;
                    bool AltabexPTypeHasFZInfo1 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), sqlDic);
                }
                if (insert.SalePrice5 != "")
                {
                    sqlDic = new Dictionary<string, object>();
                    sqlDic[StringTable.GetString2(2108750)] = StringTable.GetString2(2108850);//销售价5
                    sqlDic[StringTable.GetString2(279859)] = cha_dt.Rows[0][0].ToString();
                    sqlDic[StringTable.GetString2(3622)] = insert.SalePrice5;
                    bool AltabexPTypeHasFZInfo1 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), sqlDic);
                }
                // This method covers RetailPrice, SalePrice1 to SalePrice5 and BuyPrice1;
                // SalePrice6 is only written by UpdatePtypeFZ.
                if (insert.BuyPrice1 != "")
                {
                    sqlDic = new Dictionary<string, object>();
                    sqlDic[StringTable.GetString2(2108750)] = StringTable.GetString2(2108861);
                    sqlDic[StringTable.GetString2(279859)] = cha_dt.Rows[0][0].ToString();
                    sqlDic[StringTable.GetString2(3622)] = insert.BuyPrice1;
                    bool AltabexPTypeHasFZInfo1 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), sqlDic);
                }
                #endregion

                #region 写货号的图片
                // First of two passes over the same base64 Img. This pass binds the decoded bytes
                // as a SqlParameter named by key 3180. It runs the key-built 2108874 statement
                // without that parameter, then the 2108961 statement, which splices the key twice,
                // with it. Invalid base64 throws FormatException at the decode, and the catch
                // skips both statements.
                if (insert.Img != "")
                {
                    try
                    {
                        byte[] aa = Convert.FromBase64String(insert.Img);
                        SqlParameter[] p = { new SqlParameter(StringTable.GetString2(3180), aa) };
                        //往数据里存图片
                        cha_sql = StringTable.GetString2(2108874) + cha_dt.Rows[0][0].ToString() + StringTable.GetString2(97386);
                        int k = SQLDBManger.getDbHelper(DbName).ExecuteSql(cha_sql);


                        //插入新的图片信息
                        cha_sql = StringTable.GetString2(2108961);
                        cha_sql = cha_sql + cha_dt.Rows[0][0].ToString() + StringTable.GetString2(2109034);
                        cha_sql = cha_sql + cha_dt.Rows[0][0].ToString() + StringTable.GetString2(75);
                        int j = SQLDBManger.getDbHelper(DbName).ExecuteSql(cha_sql.ToString(), p);
                    }
                    catch
                    {

                    }
                }
                // The second pass decodes Img again, loads it as a Bitmap and saves it to disk,
                // then stores the bytes read back from that file rather than the decoded payload.
                // A payload that is not an image makes Image.FromStream throw, and the outer catch
                // skips the whole pass.
                if (insert.Img != "")
                {
                    #region 写图片
                    try
                    {
                        byte[] bytes = Convert.FromBase64String(insert.Img);
                        MemoryStream ms = new MemoryStream(bytes);
                        System.Drawing.Bitmap img = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(ms);
                        // The directory is created on demand under the application root;
                        // CreateDirectory also creates any missing parent folders.
                        string directory = System.Web.HttpRuntime.AppDomainAppPath + StringTable.GetString2(1288312);
                        if (!System.IO.Directory.Exists(directory))
                        {
                            System.IO.DirectoryInfo root = System.IO.Directory.CreateDirectory(directory);
                        }
                        // The file name is FullName followed by UserCode, passed through
                        // Path.GetFileName, so only the part after the last slash or backslash
                        // remains. For example, FullName "Coat/Red" with UserCode "07" gives
                        // "Red07". Products whose names reduce to the same text share one file and
                        // overwrite it.
                        string path = System.Web.HttpRuntime.AppDomainAppPath + StringTable.GetString2(1288341) + Path.GetFileName(insert.FullName + insert.UserCode) + StringTable.GetString2(1288393);
                        string Str = StringTable.GetString2(1288402) + Path.GetFileName(insert.FullName + insert.UserCode) + StringTable.GetString2(1288393);
                        // The save goes to Server.MapPath of the virtual path Str, while the read
                        // below opens path, which is built from AppDomainAppPath. Fragments
                        // 1288402 and 1288341 must therefore lead to the same file. Server.MapPath
                        // needs HttpContext.Current, so outside a web request this throws and the
                        // catch skips the pass.
                        img.Save(System.Web.HttpContext.Current.Server.MapPath(Str));
                        img.Dispose();//释放资源
                        // FileMode.Open requires the file just saved to exist. Convert.ToInt32
                        // throws for a file longer than int.MaxValue bytes, and closing the
                        // BinaryReader also closes the FileStream.
                        FileStream fs = new FileStream(path, FileMode.Open);
                        Byte[] picData = new byte[fs.Length];
                        BinaryReader binReader = new BinaryReader(fs);
                        picData = binReader.ReadBytes(Convert.ToInt32(fs.Length));
                        binReader.Close();
                        try
                        {
                            // Looks for an existing picture row for the key, with the literal 1
                            // spliced in. If one is found, the 1288569 update statement is used;
                            // otherwise the 1288731 format is filled through string.Format with
                            // the key, 1 and DateTime.Now.ToString().
                            string sqlIn = StringTable.GetString2(1288433) + cha_dt.Rows[0][0].ToString() + StringTable.GetString2(1288534) + 1 + StringTable.GetString2(4510);
                            DataTable dt1 = SQLDBManger.getDbHelper(DbName).Query(sqlIn).Tables[0];
                            if (dt1.Rows.Count > 0)
                            {
                                ///数据库里有图片更新图片
                                sqlIn = StringTable.GetString2(1288569) + cha_dt.Rows[0][0].ToString() + StringTable.GetString2(1288696) + 1 + StringTable.GetString2(4510);
                            }
                            else
                            {
                                //数据库里没有图片添加图片
                                sqlIn = string.Format(StringTable.GetString2(1288731), cha_dt.Rows[0][0].ToString(), 1, DateTime.Now.ToString());
                            }
                            // Writre runs the chosen statement with the file bytes. Its result is
                            // not checked, and any failure is dropped by the inner catch.
                            int rowIn = SQLDBManger.getDbHelper(DbName).Writre(sqlIn, picData);
                        }
                        catch
                        {

                        }
                    }
                    catch (Exception ex)
                    {

                    }
                    #endregion
                }
                #endregion 写货号的图片
                // Success path: returns the key found by the lookup whether or not the follow-up,
                // color, size or image writes worked, since their failures are swallowed.
                mess = cha_dt.Rows[0][0].ToString();
                return mess;
            }
            else
            {
                // Zero matches return an empty string. With several matches the caller gets a key
                // text just like the success path and cannot tell the two apart by the reply
                // alone.
                mess = cha_dt.Rows.Count > 0 ? cha_dt.Rows[0][0].ToString() : "";
                return mess;
            }
            #endregion 尺码和颜色写入自建颜色组和自建尺码组
        }




        /// <summary>
        /// 更新商品资料信息货号
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="BelratorValue"></param>
        /// <returns></returns>
        public override string UpdatePtypeFZ(string DbName, string BelratorValue)
        {


            // Value collects the outcome. Guarded steps set it to the 1238430 text when they fail,
            // and the end of the method maps anything else to the 1238423 text. The two early
            // returns for duplicates bypass that mapping.
            string Value = "";
            Dictionary<string, object> sqlDic = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            // Deserialization sits outside the outer try, so malformed JSON throws to the caller
            // instead of producing the 1238430 text.
            UpdatePFZ updatePTypeInfo = (UpdatePFZ)JsonConvert.DeserializeObject(BelratorValue, typeof(UpdatePFZ));
            Dictionary<string, object> image = new Dictionary<string, object>();
            // Everything after deserializing runs in one outer try. An unguarded throw anywhere in
            // it, such as a null list or an empty count result, jumps straight to the final
            // mapping with Value set to the 1238430 text.
            try
            {
                // Counts records sharing UserCode, with PTypeID_ in the second slot, and a
                // positive count returns the key 2107201 text before any write. Unlike
                // InsertPtype, this check runs even when UserCode is empty.
                string selectNo = StringTable.GetString2(2109099) + EscapeSqlText(updatePTypeInfo.UserCode) + StringTable.GetString2(2108294) + EscapeSqlText(updatePTypeInfo.PTypeID_) + StringTable.GetString2(3548);
                DataTable selectDt = SQLDBManger.getDbHelper(DbName).Query(selectNo).Tables[0];
                if (int.Parse(selectDt.Rows[0][0].ToString()) > 0)
                {
                    return StringTable.GetString2(2107201); //货号已存在
                }
                string PassVlue = "";
                string FsysTypeID = "";
                ///修改货号时,提前查询货号类型所对应的单位
                selectNo = StringTable.GetString2(2109198) + EscapeSqlText(updatePTypeInfo.PTypeID_) + StringTable.GetString2(3548);

                // Reads the stored record for PTypeID_ before it is rewritten. No matching row
                // leaves PassVlue and FsysTypeID empty.
                selectDt = SQLDBManger.getDbHelper(DbName).Query(selectNo).Tables[0];
                if (selectDt.Rows.Count > 0)
                {
                    // PassVlue keeps the column named by key 2109269, so the full update below
                    // writes that column back with its stored value.
                    PassVlue = selectDt.Rows[0][StringTable.GetString2(2109269)].ToString();
                    
                    FsysTypeID = selectDt.Rows[0][StringTable.GetString2(2107800)].ToString();

                }
                //先判断条码是否存在
                selectNo = StringTable.GetString2(2107216) + EscapeSqlText(updatePTypeInfo.PTypeID_) + StringTable.GetString2(2108294) + EscapeSqlText(updatePTypeInfo.PTypeID_) + StringTable.GetString2(4510);

                // This count uses the 2107216 fragment with PTypeID_ in both slots, and a positive
                // count returns the key 2109288 text.
                selectDt = SQLDBManger.getDbHelper(DbName).Query(selectNo).Tables[0];
                if (int.Parse(selectDt.Rows[0][0].ToString()) > 0)
                {
                    return StringTable.GetString2(2109288); //条码已存在
                }
                //修改货号表中的数据,这些字段可以修改可以修改的字段是资料的货号,拼音,条码,品名
                if (updatePTypeInfo.UserCode.ToString() != "")
                {
                    // Code, name and barcode are each updated by a separate statement, only when
                    // non-empty, and before the full update below. A later failure therefore
                    // leaves these three already changed.
                    string PtypeIDUpdatePysql = StringTable.GetString2(2109303) + EscapeSqlText(updatePTypeInfo.UserCode) + StringTable.GetString2(2109360) + EscapeSqlText(updatePTypeInfo.PTypeID_) + StringTable.GetString2(3548);
                    int k = SQLDBManger.getDbHelper(DbName).ExecuteSql(PtypeIDUpdatePysql);
                }
                if (updatePTypeInfo.FullName.ToString() != "")
                {
                    string FullNamePysql = StringTable.GetString2(2109397) + EscapeSqlText(updatePTypeInfo.FullName) + StringTable.GetString2(2109360) + EscapeSqlText(updatePTypeInfo.PTypeID_) + StringTable.GetString2(3548);
                    int k = SQLDBManger.getDbHelper(DbName).ExecuteSql(FullNamePysql);
                }
                if (updatePTypeInfo.Barcode.ToString() != "")
                {
                    string BarcodePysql = StringTable.GetString2(2109454) + EscapeSqlText(updatePTypeInfo.Barcode) + StringTable.GetString2(2109360) + EscapeSqlText(updatePTypeInfo.PTypeID_) + StringTable.GetString2(3548);
                    int k = SQLDBManger.getDbHelper(DbName).ExecuteSql(BarcodePysql);
                }


                try
                {
                    #region 单位
                    ///修改货号时,传过来的单位是汉字,所以对单位进行一个转化
                    sqlDic = new Dictionary<string, object>();
                    // Unit step: sql_table_updatebtype with table key 1233601 and two fixed
                    // entries returns a table whose first cell is spliced into statement 2109509
                    // for this product. An empty result makes Rows[0] throw, which the empty catch
                    // ignores, leaving the unit as it was.
                    sqlDic[StringTable.GetString2(1233554)] = StringTable.GetString2(1290823);
                    sqlDic[StringTable.GetString2(1233582)] = "";

                    DataTable dt1 = new DataTable();

                    dt1 = SQLDBManger.getDbHelper(DbName).sql_table_updatebtype(StringTable.GetString2(1233601), dt1, sqlDic).Copy();

                    string sql_updateUnit_sql = StringTable.GetString2(2109509) + dt1.Rows[0][0].ToString() + StringTable.GetString2(1233695) + EscapeSqlText(updatePTypeInfo.PTypeID_) + StringTable.GetString2(1233201);

                    int updateUnit = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql_updateUnit_sql);
                    #endregion 单位
                }
                catch
                {

                }

                string txtAName = "";
                string txtAName_Value = "";
                // Same BarPlan-to-unit lookup as InsertPtype, with the same 13187 fallback. Here
                // it sits inside the outer try, so a query failure ends the method with the error
                // text.
                if (updatePTypeInfo.BarPlan == StringTable.GetString2(13187))
                {
                    txtAName_Value = StringTable.GetString2(2107338);
                }
                else if (updatePTypeInfo.BarPlan == StringTable.GetString2(14213))
                {
                    txtAName_Value = StringTable.GetString2(2107343);
                }
                else if (updatePTypeInfo.BarPlan == StringTable.GetString2(14402))
                {
                    txtAName_Value = StringTable.GetString2(2107360);

                }

                DataTable dtunitid = SQLDBManger.getDbHelper(DbName).Query(StringTable.GetString2(2107377) + txtAName_Value + StringTable.GetString2(75)).Tables[0];
                if (dtunitid.Rows.Count > 0)
                {
                    if (dtunitid.Rows[0][0].ToString() != "")
                    {
                        txtAName = dtunitid.Rows[0][0].ToString();
                    }
                    else
                    {
                        txtAName = StringTable.GetString2(13187);
                    }
                }
                else
                {
                    txtAName = StringTable.GetString2(13187);
                }

                string PType = StringTable.GetString2(2997);

                string txtColorSize_Radionice = StringTable.GetString2(14213);
                string txtPTypeName_Text = StringTable.GetString2(13187);
                // These branches test Length without trimming and run before the lists are
                // normalized, so a whitespace-only list counts as filled here but as default for
                // PType. txtPTypeName_Text comes out as the 13187 text on every branch.
                // txtColorSize_Radionice is the 13187 text only when color is set and size is
                // empty, and the 14213 text otherwise. A null list throws at this Length test.
                if (updatePTypeInfo.ColorIdList.Length == 0)
                {
                    ///颜色组没填
                    if (updatePTypeInfo.SizeIdList.Length == 0)
                    {
                        //尺码组也没填
                        txtPTypeName_Text = StringTable.GetString2(13187);
                        txtColorSize_Radionice = StringTable.GetString2(14213);
                    }
                    else
                    {
                        //尺码组填了
                        txtPTypeName_Text = StringTable.GetString2(13187);
                        txtColorSize_Radionice = StringTable.GetString2(14213);
                    }
                }
                else
                {
                    ///颜色组填了
                    if (updatePTypeInfo.SizeIdList.Length == 0)
                    {
                        //尺码组没填
                        txtPTypeName_Text = StringTable.GetString2(13187);
                        txtColorSize_Radionice = StringTable.GetString2(13187);
                    }
                    else
                    {
                        //尺码组填了
                        txtPTypeName_Text = StringTable.GetString2(13187);
                        txtColorSize_Radionice = StringTable.GetString2(14213);
                    }
                }

                // Same normalization as InsertPtype: blank lists become the 13187 text, and these
                // values are the ones stored and split below.
                if (updatePTypeInfo.ColorIdList.ToString().Trim() == "")
                {
                    updatePTypeInfo.ColorIdList = StringTable.GetString2(13187);
                }
                if (updatePTypeInfo.SizeIdList.ToString().Trim() == "")
                {
                    updatePTypeInfo.SizeIdList = StringTable.GetString2(13187);
                }

                // Same PType truth table as InsertPtype, built from the normalized lists.
                if (updatePTypeInfo.ColorIdList == StringTable.GetString2(13187))
                {
                    ///颜色没填写
                    if (updatePTypeInfo.SizeIdList == StringTable.GetString2(13187))
                    {
                        ///尺码没填写
                        PType = StringTable.GetString2(14402);
                    }
                    else
                    {
                        ///尺码填写了
                        PType = StringTable.GetString2(14213);
                    }
                }
                else
                {
                    ///颜色填写了
                    if (updatePTypeInfo.SizeIdList == StringTable.GetString2(13187))
                    {
                        ///尺码没填写
                        PType = StringTable.GetString2(13187);
                    }
                }


                #region 修改货号资料

                try
                {
                    // Full update through sql_table_fzBanUpdate with table key 2109644, keyed by
                    // PTypeID_ under key 29300. Unlike InsertPtype, many defaults are the ints 0,
                    // 1 and 3 rather than StringTable texts. A failure sets Value to the error
                    // text but lets the later steps run.
                    sqlDic = new Dictionary<string, object>();
                    sqlDic[StringTable.GetString2(29300)] = updatePTypeInfo.PTypeID_;
                    sqlDic[StringTable.GetString2(1290810)] = StringTable.GetString2(2107476);
                    sqlDic[StringTable.GetString2(29313)] = updatePTypeInfo.FullName;
                    sqlDic[StringTable.GetString2(1290847)] = updatePTypeInfo.NamePy;
                    sqlDic[StringTable.GetString2(249565)] = updatePTypeInfo.UserCode;
                    sqlDic[StringTable.GetString2(1290856)] = updatePTypeInfo.Standard;
                    sqlDic[StringTable.GetString2(1290873)] = updatePTypeInfo.Type;
                    sqlDic[StringTable.GetString2(1290882)] = updatePTypeInfo.Area;
                    sqlDic[StringTable.GetString2(1617680)] = updatePTypeInfo.Unit1;
                    sqlDic[StringTable.GetString2(1617691)] = updatePTypeInfo.Unit2;
                    sqlDic[StringTable.GetString2(1290910)] = StringTable.GetString2(13187);
                    sqlDic[StringTable.GetString2(1290929)] = updatePTypeInfo.UnitRate2;
                    sqlDic[StringTable.GetString2(1617702)] = updatePTypeInfo.SalePrice1;
                    sqlDic[StringTable.GetString2(1617721)] = updatePTypeInfo.SalePrice2;
                    sqlDic[StringTable.GetString2(1617740)] = updatePTypeInfo.SalePrice3;
                    sqlDic[StringTable.GetString2(1617759)] = updatePTypeInfo.SalePrice4;
                    sqlDic[StringTable.GetString2(2107487)] = updatePTypeInfo.RetailPrice == "" ? StringTable.GetString2(2997) : updatePTypeInfo.RetailPrice;
                    sqlDic[StringTable.GetString2(2107510)] = updatePTypeInfo.LowSalePrice == "" ? StringTable.GetString2(2997) : updatePTypeInfo.LowSalePrice;
                    sqlDic[StringTable.GetString2(1617778)] = 1;
                    sqlDic[StringTable.GetString2(1617797)] = 1;
                    sqlDic[StringTable.GetString2(1617812)] = 0;
                    sqlDic[StringTable.GetString2(29576)] = updatePTypeInfo.Comment;
                    sqlDic[StringTable.GetString2(1617829)] = updatePTypeInfo.NamePy;
                    sqlDic[StringTable.GetString2(2107527)] = updatePTypeInfo.Barcode;
                    sqlDic[StringTable.GetString2(2107542)] = updatePTypeInfo.Sizegroupid;
                    sqlDic[StringTable.GetString2(2107565)] = txtPTypeName_Text;
                    sqlDic[StringTable.GetString2(2107590)] = 0;
                    sqlDic[StringTable.GetString2(2107626)] = PType;
                    sqlDic[StringTable.GetString2(2107650)] = 0;
                    sqlDic[StringTable.GetString2(2107667)] = 0;
                    sqlDic[StringTable.GetString2(2107680)] = 0;
                    sqlDic[StringTable.GetString2(2107697)] = 0;
                    // txtAName, the looked-up unit name, goes under key 2109572 here, while the
                    // follow-up record stores it under 2107609.
                    sqlDic[StringTable.GetString2(2109572)] = txtAName;
                    sqlDic[StringTable.GetString2(2107706)] = 1;
                    sqlDic[StringTable.GetString2(2107717)] = 0;
                    sqlDic[StringTable.GetString2(2107726)] = 0;
                    sqlDic[StringTable.GetString2(2107743)] = 0;
                    sqlDic[StringTable.GetString2(2107762)] = 0;
                    sqlDic[StringTable.GetString2(2107781)] = 0;
                    sqlDic[StringTable.GetString2(2109589)] = 0;
                    sqlDic[StringTable.GetString2(2107800)] = StringTable.GetString2(2107817);
                    sqlDic[StringTable.GetString2(2107838)] = updatePTypeInfo.ColorIdList;
                    sqlDic[StringTable.GetString2(2107861)] = updatePTypeInfo.SizeIdList;

                    sqlDic[StringTable.GetString2(2107882)] = 0;
                    sqlDic[StringTable.GetString2(2107891)] = 0;
                    sqlDic[StringTable.GetString2(2107900)] = 0;
                    sqlDic[StringTable.GetString2(2107909)] = 0;
                    // PassVlue from the earlier read is written back, so this column keeps its
                    // stored value, or becomes empty when no row was read.
                    sqlDic[StringTable.GetString2(2109269)] = PassVlue;
                    sqlDic[StringTable.GetString2(1618107)] = "";
                    sqlDic[StringTable.GetString2(1618122)] = "";
                    sqlDic[StringTable.GetString2(1618137)] = "";
                    sqlDic[StringTable.GetString2(1618152)] = "";
                    sqlDic[StringTable.GetString2(1618167)] = "";
                    sqlDic[StringTable.GetString2(96681)] = updatePTypeInfo.BTypeID_;
                    sqlDic[StringTable.GetString2(2107937)] = 3;

                    sqlDic[StringTable.GetString2(2107958)] = 0;

                    sqlDic[StringTable.GetString2(2107979)] = 1;//可编辑
                    sqlDic[StringTable.GetString2(2107994)] = 1;//可编辑
                    sqlDic[StringTable.GetString2(2108011)] = 1;//可编辑
                    sqlDic[StringTable.GetString2(2108024)] = 1;//可编辑

                    sqlDic[StringTable.GetString2(2108043)] = 0;
                    sqlDic[StringTable.GetString2(2108068)] = 0;
                    sqlDic[StringTable.GetString2(2108093)] = 0;
                    sqlDic[StringTable.GetString2(2108118)] = 0;
                    sqlDic[StringTable.GetString2(2108143)] = 0;
                    sqlDic[StringTable.GetString2(2108168)] = 0;
                    sqlDic[StringTable.GetString2(2108193)] = 0;
                    sqlDic[StringTable.GetString2(2108218)] = 0;

                    sqlDic[StringTable.GetString2(2109612)] = 0;
                    ///修改的时候保证货号状态为启用状态
                    sqlDic[StringTable.GetString2(2108243)] = StringTable.GetString2(2997);
                    sqlDic[StringTable.GetString2(2108258)] = StringTable.GetString2(2997);
                    sqlDic[StringTable.GetString2(2109637)] = StringTable.GetString2(2997);
                    dt = SQLDBManger.getDbHelper(DbName).sql_table_fzBanUpdate(StringTable.GetString2(2109644), dt, sqlDic).Copy();


                }
                catch
                {
                    Value = StringTable.GetString2(1238430);
                }
                #endregion 修改货号资料
                #region 还要向表中添加数据，货号颜色组的添加
                //先更新对应是无尺码还是无颜色还是无尺码无颜色的数据
                string upBasicdata_sql = StringTable.GetString2(2109663) + EscapeSqlText(updatePTypeInfo.BTypeID_) + StringTable.GetString2(2109718) + EscapeSqlText(updatePTypeInfo.PTypeID_) + StringTable.GetString2(75);
                // Runs statement 2109663 with BTypeID_ and PTypeID_ through ExcueNoQuery. This
                // call is outside the inner trys, so its failure goes to the outer catch and skips
                // everything after it, including the image.
                int upBasicdata = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(upBasicdata_sql);


                //查询出出该条码和品名
                string cha_sql = StringTable.GetString2(1292084) + EscapeSqlText(updatePTypeInfo.UserCode) + StringTable.GetString2(1292167) + EscapeSqlText(updatePTypeInfo.FullName) + StringTable.GetString2(3548);

                // Same code-plus-name lookup as InsertPtype. It runs after the updates above, so
                // it matches the UserCode and FullName just written when they were non-empty.
                DataTable cha_dt = SQLDBManger.getDbHelper(DbName).Query(cha_sql).Tables[0];
                // Follow-up, color, size and price rows are only written on an exact single match.
                // With zero or several matches the method goes straight to the image section.
                if (cha_dt.Rows.Count == 1)
                {
                    ///如果两个为1
                    cha_sql = StringTable.GetString2(2107216) + cha_dt.Rows[0][0].ToString() + StringTable.GetString2(2108294) + EscapeSqlText(updatePTypeInfo.PTypeID_) + StringTable.GetString2(4510);
                    //存在货号资料的颜色组数量
                    DataTable dtProNoCount = SQLDBManger.getDbHelper(DbName).Query(cha_sql).Tables[0];
                    // This count takes the found key and PTypeID_, and a positive count sets Value
                    // to the key 2107311 text. The final mapping replaces any Value other than the
                    // 1238430 text, so the caller receives the 1238423 text in that case.
                    if (int.Parse(dtProNoCount.Rows[0][0].ToString()) > 0)
                    {
                        Value = StringTable.GetString2(2107311);//货号已经存在
                    }
                    else
                    {
                        ///表中不存在此货号资料
                        try
                        {

                            // Follow-up record as in InsertPtype, built from txtAName, PType and
                            // the normalized lists. A failure here sets the error text.
                            sqlDic = new Dictionary<string, object>();
                            sqlDic[StringTable.GetString2(2107609)] = txtAName;
                            sqlDic[StringTable.GetString2(2108354)] = cha_dt.Rows[0][0].ToString();
                            sqlDic[StringTable.GetString2(2107626)] = PType;
                            sqlDic[StringTable.GetString2(2107527)] = updatePTypeInfo.Barcode;
                            sqlDic[StringTable.GetString2(2107838)] = updatePTypeInfo.ColorIdList.ToString() == "" ? StringTable.GetString2(13187) : updatePTypeInfo.ColorIdList.ToString();
                            sqlDic[StringTable.GetString2(2107861)] = updatePTypeInfo.SizeIdList == "" ? StringTable.GetString2(13187) : updatePTypeInfo.SizeIdList.ToString();
                            sqlDic[StringTable.GetString2(2108043)] = StringTable.GetString2(2997);
                            sqlDic[StringTable.GetString2(2108068)] = StringTable.GetString2(2997);
                            sqlDic[StringTable.GetString2(2108093)] = StringTable.GetString2(2997);
                            sqlDic[StringTable.GetString2(2108118)] = StringTable.GetString2(2997);
                            sqlDic[StringTable.GetString2(2108143)] = StringTable.GetString2(2997);
                            sqlDic[StringTable.GetString2(2108168)] = StringTable.GetString2(2997);
                            sqlDic[StringTable.GetString2(2108193)] = StringTable.GetString2(2997);
                            sqlDic[StringTable.GetString2(2108218)] = StringTable.GetString2(2997);
                            sqlDic[StringTable.GetString2(1617606)] = "";
                            sqlDic[StringTable.GetString2(7214)] = "";
                            sqlDic[StringTable.GetString2(1290856)] = "";
                            sqlDic[StringTable.GetString2(3529)] = "";

                            bool AltabexPTypeHasFZInfo = SQLDBManger.getDbHelper(DbName).sql_table_runfz(StringTable.GetString2(2108369), sqlDic);

                        }
                        catch
                        {
                            Value = StringTable.GetString2(1238430);
                        }
                    }

                    #region 写入表
                    //只有在输入货号的时候，颜色和尺码不为空的时候才会写入货号资料管理
                    try
                    {
                        if (updatePTypeInfo.ColorIdList.Trim().Length > 0)
                        {
                            if (updatePTypeInfo.ColorIdList.Contains(StringTable.GetString2(64)))
                            {
                                string[] strColor = updatePTypeInfo.ColorIdList.Split(new char[1] { ',' });
                                for (int i = 0; i < strColor.Length; i++)
                                {
                                    // Per piece, the splice order is PTypeID_, the piece, the
                                    // found key, then the piece again, using fragments 2109751,
                                    // 2109828, 2109859 and 13943.
                                    int RColor = SQLDBManger.getDbHelper(DbName).ExecuteSql(StringTable.GetString2(2109751) + EscapeSqlText(updatePTypeInfo.PTypeID_) + StringTable.GetString2(2109828) + EscapeSqlText(strColor[i]) + StringTable.GetString2(2109859) + cha_dt.Rows[0][0].ToString() + StringTable.GetString2(13943) + EscapeSqlText(strColor[i]) + StringTable.GetString2(2108552));
                                }
                            }
                            else
                            {
                                // The single-value branch uses fragment 2110009. ColorIdList fills
                                // the first value slot and SizeIdList fills the last.
                                int RColor = SQLDBManger.getDbHelper(DbName).ExecuteSql(StringTable.GetString2(2110009) + EscapeSqlText(updatePTypeInfo.PTypeID_) + StringTable.GetString2(2109828) + EscapeSqlText(updatePTypeInfo.ColorIdList) + StringTable.GetString2(2109859) + cha_dt.Rows[0][0].ToString() + StringTable.GetString2(13943) + EscapeSqlText(updatePTypeInfo.SizeIdList) + StringTable.GetString2(2108552));
                            }
                        }
                    }
                    catch
                    {
                        Value = StringTable.GetString2(1238430);
                    }
                    try
                    {
                        // Size writes match InsertPtype, keyed by the found key; a failure in them
                        // sets the error text.
                        if (updatePTypeInfo.SizeIdList.Trim().Length > 0)
                        {
                            if (updatePTypeInfo.SizeIdList.Contains(StringTable.GetString2(64)))
                            {
                                string[] strColor = updatePTypeInfo.SizeIdList.Split(new char[1] { ',' });
                                for (int i = 0; i < strColor.Length; i++)
                                {
                                    int RColor = SQLDBManger.getDbHelper(DbName).ExecuteSql(StringTable.GetString2(2108571) + cha_dt.Rows[0][0].ToString() + StringTable.GetString2(13943) + EscapeSqlText(strColor[i]) + StringTable.GetString2(2108552));
                                }
                            }
                            else
                            {
                                int RColor = SQLDBManger.getDbHelper(DbName).ExecuteSql(StringTable.GetString2(2108571) + cha_dt.Rows[0][0].ToString() + StringTable.GetString2(13943) + EscapeSqlText(updatePTypeInfo.SizeIdList) + StringTable.GetString2(2108552));
                            }
                        }
                    }
                    catch
                    {
                        Value = StringTable.GetString2(1238430);
                    }
                    #endregion 写入表 


                    #region 写入对应的零售价格,销售价4,销售价4
                    try
                    {
                        // Price rows here are keyed by PTypeID_ rather than the looked-up key. The
                        // whole block shares one try, so the first failing write skips the
                        // remaining prices without setting the error text.
                        sqlDic = new Dictionary<string, object>();
                        sqlDic[StringTable.GetString2(17865)] = updatePTypeInfo.PTypeID_;
                        bool AltabexPTypeHasFZInfo2 = SQLDBManger.getDbHelper(DbName).sql_table_runfz(StringTable.GetString2(2108717), sqlDic);
                        if (updatePTypeInfo.RetailPrice != "")
                        {
                            sqlDic = new Dictionary<string, object>();
                            sqlDic[StringTable.GetString2(2108750)] = StringTable.GetString2(1232660);//零售价
                            sqlDic[StringTable.GetString2(279859)] = updatePTypeInfo.PTypeID_;
                            sqlDic[StringTable.GetString2(3622)] = updatePTypeInfo.RetailPrice;
                            bool AltabexPTypeHasFZInfo = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), sqlDic);
                        }
                        if (updatePTypeInfo.SalePrice1 != "")
                        {
                            sqlDic = new Dictionary<string, object>();
                            sqlDic[StringTable.GetString2(2108750)] = StringTable.GetString2(2108806);//销售价1
                            sqlDic[StringTable.GetString2(279859)] = updatePTypeInfo.PTypeID_;
                            sqlDic[StringTable.GetString2(3622)] = updatePTypeInfo.SalePrice1;
                            bool AltabexPTypeHasFZInfo1 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), sqlDic);
                        }
                        if (updatePTypeInfo.SalePrice2 != "")
                        {
                            sqlDic = new Dictionary<string, object>();
                            sqlDic[StringTable.GetString2(2108750)] = StringTable.GetString2(2108817);//销售价2
                            sqlDic[StringTable.GetString2(279859)] = updatePTypeInfo.PTypeID_;
                            sqlDic[StringTable.GetString2(3622)] = updatePTypeInfo.SalePrice2;
                            bool AltabexPTypeHasFZInfo1 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), sqlDic);
                        }
                        if (updatePTypeInfo.SalePrice3 != "")
                        {
                            sqlDic = new Dictionary<string, object>();
                            sqlDic[StringTable.GetString2(2108750)] = StringTable.GetString2(2108828);//销售价3
                            sqlDic[StringTable.GetString2(279859)] = updatePTypeInfo.PTypeID_;
                            sqlDic[StringTable.GetString2(3622)] = updatePTypeInfo.SalePrice3;
                            bool AltabexPTypeHasFZInfo1 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), sqlDic);
                        }
                        if (updatePTypeInfo.SalePrice4 != "")
                        {
                            sqlDic = new Dictionary<string, object>();
                            sqlDic[StringTable.GetString2(2108750)] = StringTable.GetString2(2108839);//销售价4
                            sqlDic[StringTable.GetString2(279859)] = updatePTypeInfo.PTypeID_;
                            sqlDic[StringTable.GetString2(3622)] = updatePTypeInfo.SalePrice4;
                            bool AltabexPTypeHasFZInfo1 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), sqlDic);
                        }
                        if (updatePTypeInfo.SalePrice5 != "")
                        {
                            sqlDic = new Dictionary<string, object>();
                            sqlDic[StringTable.GetString2(2108750)] = StringTable.GetString2(2108850);//销售价5
                            sqlDic[StringTable.GetString2(279859)] = updatePTypeInfo.PTypeID_;
                            sqlDic[StringTable.GetString2(3622)] = updatePTypeInfo.SalePrice5;
                            bool AltabexPTypeHasFZInfo1 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), sqlDic);
                        }
                        // SalePrice6 uses label key 2110088; InsertPtype has no step for it.
                        if (updatePTypeInfo.SalePrice6 != "")
                        {
                            sqlDic = new Dictionary<string, object>();
                            sqlDic[StringTable.GetString2(2108750)] = StringTable.GetString2(2110088);//销售价6
                            sqlDic[StringTable.GetString2(279859)] = updatePTypeInfo.PTypeID_;
                            sqlDic[StringTable.GetString2(3622)] = updatePTypeInfo.SalePrice6;
                            bool AltabexPTypeHasFZInfo1 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), sqlDic);
                        }
                        if (updatePTypeInfo.BuyPrice1 != "")
                        {
                            sqlDic = new Dictionary<string, object>();
                            sqlDic[StringTable.GetString2(2108750)] = StringTable.GetString2(2108861);
                            sqlDic[StringTable.GetString2(279859)] = updatePTypeInfo.PTypeID_;
                            sqlDic[StringTable.GetString2(3622)] = updatePTypeInfo.BuyPrice1;
                            bool AltabexPTypeHasFZInfo1 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), sqlDic);
                        }
                    }
                    catch
                    {

                    }
                    #endregion
                }

                #region 写货号的图片
                // The image section runs even when the lookup did not find exactly one row. With
                // zero matches, the first pass still saves the file to disk, then fails at the key
                // access and skips the database write; the second pass fails before running any
                // statement.
                if (updatePTypeInfo.Img != "")
                {
                    #region 写图片
                    // The order is reversed from InsertPtype: here the file save and Writre come
                    // first, then the parameterized statement pair.
                    try
                    {
                        byte[] bytes = Convert.FromBase64String(updatePTypeInfo.Img);
                        MemoryStream ms = new MemoryStream(bytes);
                        System.Drawing.Bitmap img = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(ms);
                        string directory = System.Web.HttpRuntime.AppDomainAppPath + StringTable.GetString2(1288312);
                        if (!System.IO.Directory.Exists(directory))
                        {
                            System.IO.DirectoryInfo root = System.IO.Directory.CreateDirectory(directory);
                        }
                        // Same file-name rule as InsertPtype, rebuilt from the updated FullName
                        // and UserCode. A renamed product therefore gets a new file name, and the
                        // earlier file is left where it was.
                        string path = System.Web.HttpRuntime.AppDomainAppPath + StringTable.GetString2(1288341) + Path.GetFileName(updatePTypeInfo.FullName + updatePTypeInfo.UserCode) + StringTable.GetString2(1288393);
                        string Str = StringTable.GetString2(1288402) + Path.GetFileName(updatePTypeInfo.FullName + updatePTypeInfo.UserCode) + StringTable.GetString2(1288393);
                        img.Save(System.Web.HttpContext.Current.Server.MapPath(Str));
                        img.Dispose();//释放资源
                        FileStream fs = new FileStream(path, FileMode.Open);
                        Byte[] picData = new byte[fs.Length];
                        BinaryReader binReader = new BinaryReader(fs);
                        picData = binReader.ReadBytes(Convert.ToInt32(fs.Length));
                        binReader.Close();
                        try
                        {
                            string sqlIn = StringTable.GetString2(1288433) + cha_dt.Rows[0][0].ToString() + StringTable.GetString2(1288534) + 1 + StringTable.GetString2(4510);
                            DataTable dt1 = SQLDBManger.getDbHelper(DbName).Query(sqlIn).Tables[0];
                            if (dt1.Rows.Count > 0)
                            {
                                ///数据库里有图片更新图片
                                sqlIn = StringTable.GetString2(1288569) + cha_dt.Rows[0][0].ToString() + StringTable.GetString2(1288696) + 1 + StringTable.GetString2(4510);
                            }
                            else
                            {
                                //数据库里没有图片添加图片
                                sqlIn = string.Format(StringTable.GetString2(1288731), cha_dt.Rows[0][0].ToString(), 1, DateTime.Now.ToString());
                            }
                            int rowIn = SQLDBManger.getDbHelper(DbName).Writre(sqlIn, picData);
                        }
                        catch
                        {

                        }

                    }
                    catch (Exception ex)
                    {

                    }
                    #endregion

                    // Second pass, as in InsertPtype's first pass: the key-built 2108874 statement
                    // runs without parameters, then the 2108961 statement runs with the bytes
                    // bound under key 3180.
                    try
                    {
                        byte[] aa = Convert.FromBase64String(updatePTypeInfo.Img);
                        SqlParameter[] p = { new SqlParameter(StringTable.GetString2(3180), aa) };
                        //往数据里存图片
                        selectNo = StringTable.GetString2(2108874) + cha_dt.Rows[0][0].ToString() + StringTable.GetString2(97386);
                        int k = SQLDBManger.getDbHelper(DbName).ExecuteSql(selectNo);


                        //插入新的图片信息
                        string delImg_sql = StringTable.GetString2(2108961);
                        delImg_sql = delImg_sql + cha_dt.Rows[0][0].ToString() + StringTable.GetString2(2109034);
                        delImg_sql = delImg_sql + cha_dt.Rows[0][0].ToString() + StringTable.GetString2(75);
                        selectNo = delImg_sql;
                        int j = SQLDBManger.getDbHelper(DbName).ExecuteSql(selectNo.ToString(), p);
                    }
                    catch
                    {

                    }
                }
                #endregion 写货号的图片
                #endregion 尺码和颜色写入自建颜色组和自建尺码组
            }
            catch
            {
                // Outer catch: any unguarded failure, including the early lookups and the count
                // parses, sets the error text.
                Value = StringTable.GetString2(1238430);

            }
            // Final mapping: unless Value equals the 1238430 text, it becomes the 1238423 text. So
            // a run that left Value empty, or that set it at the follow-up count, returns 1238423.
            if (Value != StringTable.GetString2(1238430))
            {
                Value = StringTable.GetString2(1238423);
            }
            return Value;
        }

        /// <summary>
        /// 更新商品资料信息
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="BelratorValue"></param>
        /// <returns></returns>
        public override string UpdatePtype(string DbName, string BelratorValue)
        {
            // Value starts empty and stays empty unless the unit step completes (1238423 text) or
            // the outer catch runs (1238430 text). A failing unit step is swallowed and the method
            // returns an empty string, even though the code, name and barcode updates may already
            // be applied.
            string Value = "";
            Dictionary<string, object> sqlDic = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            // UpdateP deserialization is outside the try, so malformed JSON throws to the caller.
            UpdateP updatePTypeInfo = (UpdateP)JsonConvert.DeserializeObject(BelratorValue, typeof(UpdateP));
            Dictionary<string, object> image = new Dictionary<string, object>();
            try
            {

                // Same pre-checks as UpdatePtypeFZ, keyed by PtypeID. A positive code count
                // returns the 2107201 text, and the 2107216 count with PtypeID in both slots
                // returns the 2109288 text.
                string selectNo = StringTable.GetString2(2109099) + EscapeSqlText(updatePTypeInfo.UserCode) + StringTable.GetString2(2108294) + EscapeSqlText(updatePTypeInfo.PtypeID) + StringTable.GetString2(3548);

                DataTable selectDt = SQLDBManger.getDbHelper(DbName).Query(selectNo).Tables[0];
                if (int.Parse(selectDt.Rows[0][0].ToString()) > 0)
                {
                    return StringTable.GetString2(2107201); //货号已存在
                }
                //先判断条码是否存在
                selectNo = StringTable.GetString2(2107216) + EscapeSqlText(updatePTypeInfo.PtypeID) + StringTable.GetString2(2108294) + EscapeSqlText(updatePTypeInfo.PtypeID) + StringTable.GetString2(4510);

                selectDt = SQLDBManger.getDbHelper(DbName).Query(selectNo).Tables[0];
                if (int.Parse(selectDt.Rows[0][0].ToString()) > 0)
                {
                    return StringTable.GetString2(2109288); //条码已存在
                }
                //修改货号表中的数据,这些字段可以修改可以修改的字段是资料的货号,拼音,条码,品名
                if (updatePTypeInfo.UserCode.ToString() != "")
                {
                    // Non-empty UserCode, FullName and Barcode are each written by their own
                    // statement. Their row counts are not checked, so a statement that matches no
                    // row still counts as done.
                    string PtypeIDUpdatePysql = StringTable.GetString2(2109303) + EscapeSqlText(updatePTypeInfo.UserCode) + StringTable.GetString2(2109360) + EscapeSqlText(updatePTypeInfo.PtypeID) + StringTable.GetString2(3548);
                    int k = SQLDBManger.getDbHelper(DbName).ExecuteSql(PtypeIDUpdatePysql);
                }
                if (updatePTypeInfo.FullName.ToString() != "")
                {
                    string FullNamePysql = StringTable.GetString2(2109397) + EscapeSqlText(updatePTypeInfo.FullName) + StringTable.GetString2(2109360) + EscapeSqlText(updatePTypeInfo.PtypeID) + StringTable.GetString2(3548);
                    int k = SQLDBManger.getDbHelper(DbName).ExecuteSql(FullNamePysql);
                }
                if (updatePTypeInfo.Barcode.ToString() != "")
                {
                    string BarcodePysql = StringTable.GetString2(2109454) + EscapeSqlText(updatePTypeInfo.Barcode) + StringTable.GetString2(2109360) + EscapeSqlText(updatePTypeInfo.PtypeID) + StringTable.GetString2(3548);
                    int k = SQLDBManger.getDbHelper(DbName).ExecuteSql(BarcodePysql);
                }

                try
                {
                    #region 单位
                    ///修改货号时,传过来的单位是汉字,所以对单位进行一个转化
                    sqlDic = new Dictionary<string, object>();
                    sqlDic[StringTable.GetString2(1233554)] = StringTable.GetString2(1290823);
                    sqlDic[StringTable.GetString2(1233582)] = "";

                    DataTable dt1 = new DataTable();

                    // Same table key 1233601 lookup as in UpdatePtypeFZ; its first cell,
                    // unescaped, becomes part of statement 2109509.
                    dt1 = SQLDBManger.getDbHelper(DbName).sql_table_updatebtype(StringTable.GetString2(1233601), dt1, sqlDic).Copy();

                    string sql_updateUnit_sql = StringTable.GetString2(2109509) + dt1.Rows[0][0].ToString() + StringTable.GetString2(1233695) + EscapeSqlText(updatePTypeInfo.PtypeID) + StringTable.GetString2(1233201);

                    int updateUnit = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql_updateUnit_sql);
                    // The success text is assigned only after the unit statement runs, so a throw
                    // anywhere in this block leaves Value empty.
                    Value = StringTable.GetString2(1238423);
                    #endregion 单位
                }
                catch
                {

                }
            }
            catch
            {
                Value = StringTable.GetString2(1238430);
            }
            return Value;
        }




        /// <summary>
        /// 向销售小票PrintSet表添加价格类型字段信息
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="connectstr"></param>
        /// <param name="typeid"></param>
        /// <param name="EditionName"></param>
        /// <returns></returns>
        public override bool Belrator_PriceType_BasicInfoData_FillSqlite(string DbName, string connectstr, string typeid, string EditionName)
        {
            // retult holds each step's ExecuteSql return, and a negative value stops the method
            // with false. RtunVlue starts false and is only reassigned by the SQLiteFill calls.
            int retult = -1;
            bool RtunVlue = false;
            // Statements are assembled only from StringTable fragments and the current time.
            // typeid, connectstr and EditionName only choose and feed the SQLite copy step.
            StringBuilder strb = new StringBuilder();
            #region ExistedTable
            //判断表中是否存在价格类型表
            strb.Append(StringTable.GetString2(1324147));
            // The first five fragments form one batch, executed as a single ExecuteSql call.
            strb.Append(StringTable.GetString2(2110099));
            strb.Append(StringTable.GetString2(2110273));
            strb.Append(StringTable.GetString2(2110617));
            strb.Append(StringTable.GetString2(2110797));
            retult = SQLDBManger.getDbHelper(DbName).ExecuteSql(strb.ToString());
            if (retult < 0)
            {
                return RtunVlue;
            }
            // Setting Length to 0 empties the builder for the next batch; later blocks sometimes
            // create a new StringBuilder instead, which has the same effect.
            strb.Length = 0;
            ///上传资料的时候确保基础表里没有这个字段
            strb.Append(StringTable.GetString2(1325110));
            strb.Append(StringTable.GetString2(2110894));
            retult = SQLDBManger.getDbHelper(DbName).ExecuteSql(strb.ToString());
            if (retult < 0)
            {
                return RtunVlue;
            }
            strb.Length = 0;
            //判断表中是否存在OrderPrice表
            strb.Append(StringTable.GetString2(2111058));
            retult = SQLDBManger.getDbHelper(DbName).ExecuteSql(strb.ToString());
            if (retult < 0)
            {
                return RtunVlue;
            }
            ///创建销售小票对应的价格类型表
            strb = new StringBuilder();
            strb.Append(StringTable.GetString2(2111338));
            strb.Append(StringTable.GetString2(1325588));
            strb.Append(StringTable.GetString2(2111461));
            // The result of this batch goes into ok and is not tested, so a negative result here
            // does not stop the chain, unlike the batches around it.
            int ok = SQLDBManger.getDbHelper(DbName).ExecuteSql(strb.ToString());
            strb.Length = 0;
            strb.Append(StringTable.GetString2(2111641));
            strb.Append(StringTable.GetString2(2111833));
            strb.Append(StringTable.GetString2(2112283));
            strb.Append(StringTable.GetString2(2112475));
            retult = SQLDBManger.getDbHelper(DbName).ExecuteSql(strb.ToString());
            if (retult < 0)
            {
                return RtunVlue;
            }
            strb.Length = 0;
            strb.Append(StringTable.GetString2(2112921));
            strb.Append(StringTable.GetString2(2113279));
            retult = SQLDBManger.getDbHelper(DbName).ExecuteSql(strb.ToString());
            if (retult < 0)
            {
                return RtunVlue;
            }
            strb = new StringBuilder();
            strb.Append(StringTable.GetString2(2113939));
            // The current local time, formatted with the StringTable 21939 pattern, is spliced
            // between fragments 2114073 and 1648719. The next batch does the same between 2114225
            // and 1648719.
            strb.Append(StringTable.GetString2(2114073) + DateTime.Now.ToString(StringTable.GetString2(21939)) + StringTable.GetString2(1648719));
            strb.Append(StringTable.GetString2(1648744));
            strb.Append(StringTable.GetString2(1648855));
            strb.Append(StringTable.GetString2(1648950));
            retult = SQLDBManger.getDbHelper(DbName).ExecuteSql(strb.ToString());
            if (retult < 0)
            {
                return RtunVlue;
            }
            strb.Length = 0;
            strb.Append(StringTable.GetString2(2113939));
            strb.Append(StringTable.GetString2(2114225) + DateTime.Now.ToString(StringTable.GetString2(21939)) + StringTable.GetString2(1648719));
            strb.Append(StringTable.GetString2(1649169));
            strb.Append(StringTable.GetString2(1648855));
            strb.Append(StringTable.GetString2(1649280));
            retult = SQLDBManger.getDbHelper(DbName).ExecuteSql(strb.ToString());
            if (retult < 0)
            {
                return RtunVlue;
            }
            strb.Length = 0;
            strb.Append(StringTable.GetString2(2114377) + DateTime.Now.ToString(StringTable.GetString2(21939)) + StringTable.GetString2(2114460));
            // Same timestamp splice; the result in flag is not tested, so the method moves on to
            // the table check whatever it returns.
            int flag = SQLDBManger.getDbHelper(DbName).ExecuteSql(strb.ToString());
            #endregion

            #region 判断数据库中是否存在PriceType表
            bool exist = false;
            Dictionary<string, object> sqlDic = new Dictionary<string, object>();
            // sql_table_run with key 1326936 must return true; false returns false before any
            // SQLite copy.
            exist = SQLDBManger.getDbHelper(DbName).sql_table_run(StringTable.GetString2(1326936));
            if (!exist)
            {
                return RtunVlue;
            }

            //门店版本:
            if (typeid == StringTable.GetString2(14213))
            {
                ///将价格类型表中应该有的数据插入到相对应的表中
                string Sql_B = "";//创建销售小票对应的价格类型表
                // Query results are copied only when typeid equals the 14213 text. Each
                // SQLiteDataFill call gets the helper, a source query, a target name, connectstr
                // and EditionName. Any other typeid skips the copy and returns true.
                Sql_B = StringTable.GetString2(2114509);//向销售小票对应的价格类型表里面添加数据 
                RtunVlue = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), Sql_B, StringTable.GetString2(1328826), connectstr, EditionName);

                // Each fill is followed by this check, so the first false ends the chain and none
                // of the later fills run.
                if (RtunVlue == false) { return RtunVlue; }
                Sql_B = StringTable.GetString2(2115461);//向销售小票对应的价格类型表里面添加数据  
                RtunVlue = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), Sql_B, StringTable.GetString2(1327765), connectstr, EditionName);
                if (RtunVlue == false) { return RtunVlue; }

                #region 单据类型为门店的：销售出货开单、销售订做开单、零售退货开单、销售换货开单
                Sql_B = StringTable.GetString2(2116013);//向销售价格类型表中添加数据--销售出货开单
                Sql_B = StringTable.GetString2(2117129);//向销售价格类型表中添加数据--零售退货开单
                RtunVlue = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), Sql_B, StringTable.GetString2(1334353), connectstr, EditionName);
                if (RtunVlue == false) { return RtunVlue; }

                Sql_B = StringTable.GetString2(2118341);//向销售价格类型表中添加数据--销售订做开单
                RtunVlue = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), Sql_B, StringTable.GetString2(2118559), connectstr, EditionName);
                if (RtunVlue == false) { return RtunVlue; }

                Sql_B = StringTable.GetString2(2118568);//向销售价格类型表中添加数据--销售换货开单
                RtunVlue = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), Sql_B, StringTable.GetString2(2118732), connectstr, EditionName);
                if (RtunVlue == false) { return RtunVlue; }

                #endregion 单据类型为门店的：销售出货开单、销售订做开单、零售退货开单、销售换货开单

                #region 单据类型为门店的：零售退货(取消)开单、零售换货开单、销售出货退货开单、【销售出货换货开单】、销售订做退货开单
                Sql_B = StringTable.GetString2(2118751);//向销售价格类型表中添加数据--零售退货(取消)开单
                RtunVlue = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), Sql_B, StringTable.GetString2(2118860), connectstr, EditionName);
                if (RtunVlue == false) { return RtunVlue; }

                Sql_B = StringTable.GetString2(2118895);//向销售价格类型表中添加数据--零售换货开单
                RtunVlue = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), Sql_B, StringTable.GetString2(2119115), connectstr, EditionName);
                if (RtunVlue == false) { return RtunVlue; }

                Sql_B = StringTable.GetString2(2119126);//向销售价格类型表中添加数据--销售出货退货开单
                RtunVlue = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), Sql_B, StringTable.GetString2(1338582), connectstr, EditionName);
                if (RtunVlue == false) { return RtunVlue; }

                Sql_B = StringTable.GetString2(2119948);//向销售价格类型表中添加数据--销售出货换货 
                RtunVlue = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), Sql_B, StringTable.GetString2(2120098), connectstr, EditionName);
                if (RtunVlue == false) { return RtunVlue; }

                Sql_B = StringTable.GetString2(2120119);//向销售价格类型表中添加数据--销售订做退货
                RtunVlue = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), Sql_B, StringTable.GetString2(1343663), connectstr, EditionName);
                if (RtunVlue == false) { return RtunVlue; }
                #endregion

                #region 单据类型为门店的：派货管理开单、销售调拨出货开单、销售调拨订做开单、销售调拨退货开单
                Sql_B = StringTable.GetString2(2122297);//向销售价格类型表中添加数据--派货管理开单
                RtunVlue = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), Sql_B, StringTable.GetString2(1344982), connectstr, EditionName);
                if (RtunVlue == false) { return RtunVlue; }

                Sql_B = StringTable.GetString2(2122873);//向销售价格类型表中添加数据--销售调拨出货开单
                RtunVlue = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), Sql_B, StringTable.GetString2(1345775), connectstr, EditionName);
                if (RtunVlue == false) { return RtunVlue; }

                Sql_B = StringTable.GetString2(2123297);//向销售价格类型表中添加数据--销售调拨订做开单
                RtunVlue = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), Sql_B, StringTable.GetString2(1346586), connectstr, EditionName);
                if (RtunVlue == false) { return RtunVlue; }

                Sql_B = StringTable.GetString2(2123693);//向销售价格类型表中添加数据--销售调拨退货开单
                RtunVlue = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), Sql_B, StringTable.GetString2(1348266), connectstr, EditionName);
                if (RtunVlue == false) { return RtunVlue; }
                #endregion

                #region 单据类型为门店的：要货协议、销售出货订做、销售订做订做、零售退货订做
                Sql_B = StringTable.GetString2(2124213);//向销售价格类型表中添加数据--要货协议
                RtunVlue = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), Sql_B, StringTable.GetString2(1335857), connectstr, EditionName);
                if (RtunVlue == false) { return RtunVlue; }

                Sql_B = StringTable.GetString2(2124439);//向销售价格类型表中添加数据--销售出货订做
                RtunVlue = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), Sql_B, StringTable.GetString2(1333152), connectstr, EditionName);
                if (RtunVlue == false) { return RtunVlue; }

                Sql_B = StringTable.GetString2(2124925);//向销售价格类型表中添加数据--零售退货订做
                RtunVlue = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), Sql_B, StringTable.GetString2(1348289), connectstr, EditionName);
                if (RtunVlue == false) { return RtunVlue; }

                Sql_B = StringTable.GetString2(2125259);//向销售价格类型表中添加数据--销售订做订做
                RtunVlue = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), Sql_B, StringTable.GetString2(1348330), connectstr, EditionName);
                if (RtunVlue == false) { return RtunVlue; }
                #endregion
            }
            #endregion
            // Reached only after every tested step passed; the untested results above do not
            // affect this true.
            return true;
        }


        #region 会员中心下载会员卡
        /// <summary>
        /// 会员中心下载会员卡
        /// </summary>
        /// <returns>保存下载会员卡的返回值</returns>
        public override string InsertVipCard(string DbName, InsertVip back)
        {
            // The whole save sits in one try; any exception that no inner catch handles returns
            // the StringTable 3441 text instead of a key.
            try
            {
                Dictionary<string, object> sqlDic = new Dictionary<string, object>(), sqlDic1 = new Dictionary<string, object>();
                DataTable dt = new DataTable();
                ///向保存销售资料管理里面插入基础资料
                sqlDic[StringTable.GetString2(2126453)] = StringTable.GetString2(2997);
                sqlDic[StringTable.GetString2(2126466)] = back.Person;
                sqlDic[StringTable.GetString2(2126487)] = back.Mobile;
                sqlDic[StringTable.GetString2(2126506)] = back.Birthday;
                sqlDic[StringTable.GetString2(2126523)] = back.IDCard;
                sqlDic[StringTable.GetString2(2126540)] = DateTime.Now.ToString(StringTable.GetString2(95115));
                sqlDic[StringTable.GetString2(1299867)] = back.Email;
                sqlDic[StringTable.GetString2(2126563)] = back.SexType;
                sqlDic[StringTable.GetString2(2126570)] = back.Address;
                sqlDic[StringTable.GetString2(2126589)] = back.Company;
                sqlDic[StringTable.GetString2(29576)] = back.Comment;
                sqlDic[StringTable.GetString2(2126610)] = StringTable.GetString2(2997);
                sqlDic[StringTable.GetString2(2126631)] = StringTable.GetString2(2997);
                sqlDic[StringTable.GetString2(2126654)] = StringTable.GetString2(2997);
                sqlDic[StringTable.GetString2(2126671)] = StringTable.GetString2(2997);
                // The stored value is SysPassWord(back.PWD, 1); back.PWD itself is not put into
                // the dictionary under any key.
                sqlDic[StringTable.GetString2(1245339)] = SysPassWord(back.PWD, 1);//密码,加密
                sqlDic[StringTable.GetString2(1618107)] = "";
                sqlDic[StringTable.GetString2(1618122)] = "";
                sqlDic[StringTable.GetString2(1618137)] = "";
                sqlDic[StringTable.GetString2(1618152)] = "";
                sqlDic[StringTable.GetString2(1618167)] = "";
                sqlDic[StringTable.GetString2(2126684)] = back.STypeID;//会员等级
                sqlDic[StringTable.GetString2(2126701)] = back.CardNO;//卡号
                sqlDic[StringTable.GetString2(2126714)] = back.CardTypeID;//卡类型
                sqlDic[StringTable.GetString2(2126727)] = DateTime.Now.ToString(StringTable.GetString2(95115));
                sqlDic[StringTable.GetString2(2126744)] = StringTable.GetString2(13187);//使用的是卡类型对应的启用方式
                sqlDic[StringTable.GetString2(2126755)] = StringTable.GetString2(2126774);
                // The spelling entry is derived from Person through GetChineseSpell.Convert, so it
                // always follows the name sent.
                sqlDic[StringTable.GetString2(2126795)] = GetChineseSpell.Convert(back.Person);
                sqlDic[StringTable.GetString2(2126812)] = StringTable.GetString2(2997);
                sqlDic[StringTable.GetString2(2126837)] = StringTable.GetString2(2997);
                sqlDic[StringTable.GetString2(97233)] = "";
                sqlDic[StringTable.GetString2(2126856)] = "";
                sqlDic[StringTable.GetString2(2126871)] = "";
                sqlDic[StringTable.GetString2(2126898)] = "";
                sqlDic[StringTable.GetString2(2126915)] = "";
                sqlDic[StringTable.GetString2(2126940)] = StringTable.GetString2(14213);
                // SexType is stored under two keys, 2126563 and 2126967.
                sqlDic[StringTable.GetString2(2126967)] = back.SexType;
                sqlDic[StringTable.GetString2(2126982)] = "";
                sqlDic[StringTable.GetString2(2127005)] = "";

                //卡等级的卡类型，有折扣
                sqlDic[StringTable.GetString2(2127028)] = "";
                sqlDic[StringTable.GetString2(2127051)] = "";
                sqlDic[StringTable.GetString2(2127074)] = "";
                // A failing insert is swallowed and leaves dt empty. The code then falls through
                // to the lookup branch below, which can still find a record already stored under
                // the same card number and person.
                try
                {
                    dt = SQLDBManger.getDbHelper(DbName).sql_table_erp(StringTable.GetString2(2127097), dt, sqlDic).Copy();
                }
                catch
                { }
                ///保存成功，返回主键ID
                string flag = "";
                // When the insert returns rows, the trimmed first cell is taken as the member key.
                if (dt.Rows.Count > 0)
                {
                    flag = dt.Rows[0][0].ToString().Trim();
                    // The picture is written only when Graph is non-empty; null or an empty string
                    // skips it.
                    if (!string.IsNullOrEmpty(back.Graph))
                    {
                        // An invalid base64 Graph throws here and lands in the outer catch, so the
                        // caller gets the 3441 text even though the member row was already saved.
                        byte[] bytes = Convert.FromBase64String(back.Graph);
                        string Sql_I = StringTable.GetString2(2127254) + flag + StringTable.GetString2(2127345);
                        int K = SQLDBManger.getDbHelper(DbName).Writre(Sql_I, bytes);
                    }
                }
                else
                {
                    // Fallback: looks the member up by the escaped CardNO and Person. The first
                    // match's key is used, and no match leaves flag empty.
                    string cha_sql = StringTable.GetString2(2127128) + EscapeSqlText(back.CardNO) + StringTable.GetString2(2127217) + EscapeSqlText(back.Person) + StringTable.GetString2(3548);
                    DataTable cha_dt = SQLDBManger.getDbHelper(DbName).Query(cha_sql).Tables[0];
                    if (cha_dt.Rows.Count > 0)
                    {
                        ///主键ID
                        flag = cha_dt.Rows[0][0].ToString();
                        if (!string.IsNullOrEmpty(back.Graph))
                        {
                            byte[] bytes = Convert.FromBase64String(back.Graph);
                            // The MemoryStream and BinaryReader read the decoded bytes back in
                            // full, so Writre receives the same data that Convert.FromBase64String
                            // produced.
                            MemoryStream ms = new MemoryStream(bytes);
                            BinaryReader images = new BinaryReader(ms);
                            bytes = images.ReadBytes(Convert.ToInt32(ms.Length));
                            // Both branches splice the key between fragments 2127254 and 2127345
                            // and pass the bytes to Writre; the returned count is not checked.
                            string Sql_I = StringTable.GetString2(2127254) + flag + StringTable.GetString2(2127345);
                            int K = SQLDBManger.getDbHelper(DbName).Writre(Sql_I, bytes);
                        }
                    }
                    else
                    {
                        flag = "";
                    }
                }
                //保存失败
                if (string.IsNullOrWhiteSpace(flag.Trim()))
                {
                    // A blank key from either path returns the 1506658 text. This return skips the
                    // dt.Dispose below, which only runs on the success path.
                    return StringTable.GetString2(1506658);
                }
                dt.Dispose();
                // Returns the member key as text: the trimmed insert result, or the first lookup
                // match.
                return flag;
            }
            catch
            {
                return StringTable.GetString2(3441);
            }
        }
        #endregion
    }
}
