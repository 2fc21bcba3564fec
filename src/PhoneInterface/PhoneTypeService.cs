/*
 * Creates and edits product records for a phone-facing sync interface by turning a JSON request
 * into a series of SQL statements against the database named by DbName. Both overrides follow the
 * same path: deserialize the request, stop when a count query finds a clash, derive two control
 * values from BarPlan and the colour and size lists, write the main product row through a helper,
 * then look the product up again by user code and full name. When that lookup finds exactly one
 * row, the code adds colour and size rows, one row per non-empty price, and the picture, both as a
 * file on disk and as database bytes. SQL fragments and dictionary keys come from
 * StringTable.GetString2 and are joined by concatenation, and request text spliced into SQL passes
 * through EscapeSqlText first. Many steps sit in empty catch blocks, so a failure in one step
 * leaves earlier writes in place and lets later steps run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Model.JsonClass;
using System.Data;
using System.Web;
using System.Drawing;
using DBUtility.DBManager;
using System.Data.SqlClient;
using Support;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// Overrides two entry points of PhoneDataSyncer and holds no fields, so each call works only
    /// from its arguments. The database helper is fetched again by DbName for every query rather
    /// than kept between steps.
    /// </summary>
    class PhoneTypeService : PhoneDataSyncer
    {
        public PhoneTypeService()
        { }

        #region 新增商品 总

        /// <summary>
        /// Adds a product from the JSON in BelratorValue and returns a string. That string is a
        /// table message when the user code or barcode already counts as taken. Otherwise it is the
        /// id found by the user-code and full-name lookup, or an empty string when that lookup
        /// finds nothing. The follow-up writes run only for exactly one match; with two or more
        /// matches the first row's id comes back and no colour, size, price or picture rows are
        /// written.
        /// </summary>
        public override string InsertPtype(string DbName, string BelratorValue)
        {
            // Collects the column values for the main product write. Both the keys and many of the
            // fixed values are string-table entries.
            Dictionary<string, object> Parameters = new Dictionary<string, object>();
            DataTable boDt = new DataTable();

            // A field missing from the JSON deserializes to null. The ToString calls inside the
            // first try then throw into its empty catch, but the Trim calls further down are
            // outside any try and let the exception leave the method.
            InsertP models = JsonConvert.DeserializeObject<InsertP>(BelratorValue);

            Dictionary<string, object> modelPlog = new Dictionary<string, object>();

            try
            {
                // First clash check. The user code, with its apostrophes doubled, is placed
                // between two string-table fragments, and the first cell of the result is parsed
                // as an integer count. Any count above zero stops the insert with the table
                // message before anything is written.
                if (models.UserCode.ToString() != "")
                {
                    string sql_cx1 = string.Concat(StringTable.GetString2(2107094), EscapeSqlText(models.UserCode.ToString()), StringTable.GetString2(4510));
                    // Query returns a DataSet. Tables[0].Rows[0] throws when no row comes back,
                    // and so does int.Parse on a non-numeric cell; the empty catch below absorbs
                    // either case.
                    DataTable dt_cx1 = SQLDBManger.getDbHelper(DbName).Query(sql_cx1).Tables[0];
                    if (int.Parse(dt_cx1.Rows[0][0].ToString()) > 0)
                    {
                        // This message is returned in place of an id, so the caller gets text of a
                        // different kind from the success result.
                        return StringTable.GetString2(2164882);
                    }
                }
                // The same check for the barcode. Both checks share one try, so a failed query or
                // a null field jumps to the empty catch and the insert continues as though no
                // clash were found. A failure in the user-code check also skips the barcode check
                // entirely.
                if (models.Barcode.ToString() != "")
                {
                    string sql_cx12 = string.Concat(StringTable.GetString2(2107216), EscapeSqlText(models.Barcode), StringTable.GetString2(151433));
                    DataTable dt_cx12 = SQLDBManger.getDbHelper(DbName).Query(sql_cx12).Tables[0];
                    if (int.Parse(dt_cx12.Rows[0][0].ToString()) > 0)
                    {
                        return StringTable.GetString2(2107311);
                    }
                }
            }
            catch
            { }

            // 表控制标题 is filled from a lookup keyed by BarPlan. It is written both to the main row
            // and to the extra follow-up row, so the two carry the same value.
            string 表控制标题 = "";
            string isnetdp = "";
            // DBNull.Equals with two arguments is the static object.Equals, so this is ordinary
            // string equality. BarPlan is compared against three table values. When it matches
            // none of them, isnetdp stays empty and the lookup below runs with an empty fragment.
            if (DBNull.Equals(models.BarPlan, StringTable.GetString2(13187))) { isnetdp = StringTable.GetString2(2107338); }
            else if (DBNull.Equals(models.BarPlan, StringTable.GetString2(14213))) { isnetdp = StringTable.GetString2(2107343); }
            else if (DBNull.Equals(models.BarPlan, StringTable.GetString2(14402))) { isnetdp = StringTable.GetString2(2107360); }
            // Only the first cell of the first row is used. An empty result and an empty cell both
            // fall back to the same table value, so both cases give 表控制标题 the same content.
            DataTable dt111 = SQLDBManger.getDbHelper(DbName).Query(string.Concat(StringTable.GetString2(2107377), isnetdp, StringTable.GetString2(75))).Tables[0];
            if (dt111.Rows.Count > 0)
            {
                if (dt111.Rows[0][0].ToString() != "")
                {
                    表控制标题 = dt111.Rows[0][0].ToString();
                }
                else
                {
                    表控制标题 = StringTable.GetString2(13187);
                }
            }
            else
            {
                表控制标题 = StringTable.GetString2(13187);
            }
            // ScanGun starts at one table value and is overwritten in three of the four
            // combinations of colour and size lists. It keeps its starting value only when both
            // lists differ from the default value.
            string ScanGun = StringTable.GetString2(2997);
            // Blank or whitespace-only lists are replaced by the default table value first, so the
            // comparisons below treat blank and default alike. These calls are not inside a try,
            // so a null list ends the method with an exception before anything is written.
            if (DBNull.Equals(models.ColorIdList.ToString().Trim(), "")) { models.ColorIdList = StringTable.GetString2(13187); }
            if (DBNull.Equals(models.SizeIdList.ToString().Trim(), "")) { models.SizeIdList = StringTable.GetString2(13187); }
            // Worked example: both lists blank selects the single-item value. Blank colours with
            // sizes "2,4" selects the no-colour-with-size value. Colours "1" with blank sizes
            // selects the colour-without-size value. When both lists are set, ScanGun keeps its
            // starting value.
            if (DBNull.Equals(models.ColorIdList, StringTable.GetString2(13187)))
            {
                if (DBNull.Equals(models.SizeIdList, StringTable.GetString2(13187)))
                {
                    ScanGun = StringTable.GetString2(14402);  //一个商品
                }
                else
                {
                    ScanGun = StringTable.GetString2(14213);  //无颜色有尺码
                }
            }
            else
            {
                if (DBNull.Equals(models.SizeIdList, StringTable.GetString2(13187)))
                {
                    ScanGun = StringTable.GetString2(13187);  //有颜色无尺码
                }
            }

            #region 商品

            // The main product row is described as name/value pairs. Request fields fill the
            // descriptive and price columns, and the rest are fixed table values or empty strings.
            // NamePy is written under two different keys.
            Parameters[StringTable.GetString2(1299615)] = models.Parid;
            Parameters[StringTable.GetString2(1290810)] = StringTable.GetString2(2107476);
            Parameters[StringTable.GetString2(29313)] = models.FullName;
            Parameters[StringTable.GetString2(1290847)] = models.NamePy;
            Parameters[StringTable.GetString2(249565)] = models.UserCode;
            Parameters[StringTable.GetString2(1290856)] = models.Standard;
            Parameters[StringTable.GetString2(1290873)] = models.Type;
            Parameters[StringTable.GetString2(1290882)] = models.Area;
            Parameters[StringTable.GetString2(1617680)] = models.Unit1;
            Parameters[StringTable.GetString2(1617691)] = models.Unit2;
            Parameters[StringTable.GetString2(1290910)] = StringTable.GetString2(13187);
            Parameters[StringTable.GetString2(1290929)] = models.UnitRate3;
            Parameters[StringTable.GetString2(1617702)] = models.SalePrice1;
            Parameters[StringTable.GetString2(1617721)] = models.SalePrice2;
            Parameters[StringTable.GetString2(1617740)] = models.SalePrice3;
            Parameters[StringTable.GetString2(1617759)] = models.SalePrice4;
            // An empty RetailPrice sends a table value instead. The next key repeats the same
            // RetailPrice test. When RetailPrice is set, that key carries LowSalePrice; when
            // RetailPrice is empty, it carries the table value whatever LowSalePrice holds.
            Parameters[StringTable.GetString2(2107487)] = (models.RetailPrice == "" ? StringTable.GetString2(2997) : models.RetailPrice);
            Parameters[StringTable.GetString2(2107510)] = (models.RetailPrice == "" ? StringTable.GetString2(2997) : models.LowSalePrice);
            Parameters[StringTable.GetString2(1617778)] = StringTable.GetString2(13187);
            Parameters[StringTable.GetString2(1617797)] = StringTable.GetString2(13187);
            Parameters[StringTable.GetString2(1617812)] = StringTable.GetString2(2997);
            Parameters[StringTable.GetString2(29576)] = models.Comment;
            Parameters[StringTable.GetString2(1617829)] = models.NamePy;
            Parameters[StringTable.GetString2(2107527)] = models.Barcode;
            Parameters[StringTable.GetString2(2107542)] = models.Sizegroupid;
            Parameters[StringTable.GetString2(2107565)] = StringTable.GetString2(13187);
            Parameters[StringTable.GetString2(2107590)] = StringTable.GetString2(2997);
            Parameters[StringTable.GetString2(2107609)] = 表控制标题;
            Parameters[StringTable.GetString2(2107626)] = ScanGun;
            Parameters[StringTable.GetString2(2107635)] = "";
            Parameters[StringTable.GetString2(2107650)] = "";
            Parameters[StringTable.GetString2(2107667)] = "";
            Parameters[StringTable.GetString2(2107680)] = "";
            Parameters[StringTable.GetString2(2107697)] = "";
            Parameters[StringTable.GetString2(2107706)] = "";
            Parameters[StringTable.GetString2(2107717)] = "";
            Parameters[StringTable.GetString2(2107726)] = StringTable.GetString2(13187);
            Parameters[StringTable.GetString2(2107743)] = StringTable.GetString2(13187);
            Parameters[StringTable.GetString2(2107762)] = StringTable.GetString2(13187);
            Parameters[StringTable.GetString2(2107781)] = StringTable.GetString2(13187);
            Parameters[StringTable.GetString2(3831)] = "";
            Parameters[StringTable.GetString2(2107800)] = StringTable.GetString2(2107817);
            Parameters[StringTable.GetString2(2107838)] = models.ColorIdList;
            Parameters[StringTable.GetString2(2107861)] = models.SizeIdList;
            Parameters[StringTable.GetString2(2107882)] = StringTable.GetString2(2997);
            Parameters[StringTable.GetString2(2107891)] = StringTable.GetString2(2997);
            Parameters[StringTable.GetString2(2107900)] = StringTable.GetString2(2997);
            Parameters[StringTable.GetString2(2107909)] = StringTable.GetString2(2997);
            // The timestamp is formatted with a format string taken from the table, so the stored
            // text depends on that entry and on the server clock.
            Parameters[StringTable.GetString2(2107918)] = DateTime.Now.ToString(StringTable.GetString2(95115));
            Parameters[StringTable.GetString2(96681)] = models.BTypeID;
            Parameters[StringTable.GetString2(2107937)] = StringTable.GetString2(14402);
            Parameters[StringTable.GetString2(1618107)] = "";
            Parameters[StringTable.GetString2(1618122)] = "";
            Parameters[StringTable.GetString2(1618137)] = "";
            Parameters[StringTable.GetString2(1618152)] = "";
            Parameters[StringTable.GetString2(1618167)] = "";
            Parameters[StringTable.GetString2(2107958)] = StringTable.GetString2(2997);
            Parameters[StringTable.GetString2(2107979)] = StringTable.GetString2(13187);
            Parameters[StringTable.GetString2(2107994)] = StringTable.GetString2(13187);
            Parameters[StringTable.GetString2(2108011)] = StringTable.GetString2(13187);
            Parameters[StringTable.GetString2(2108024)] = StringTable.GetString2(13187);
            Parameters[StringTable.GetString2(2108043)] = "";
            Parameters[StringTable.GetString2(2108068)] = "";
            Parameters[StringTable.GetString2(2108093)] = "";
            Parameters[StringTable.GetString2(2108118)] = "";
            Parameters[StringTable.GetString2(2108143)] = "";
            Parameters[StringTable.GetString2(2108168)] = "";
            Parameters[StringTable.GetString2(2108193)] = "";
            Parameters[StringTable.GetString2(2108218)] = "";
            Parameters[StringTable.GetString2(2108243)] = StringTable.GetString2(2997);
            Parameters[StringTable.GetString2(2108258)] = StringTable.GetString2(2997);
            Parameters[StringTable.GetString2(2109637)] = StringTable.GetString2(2997);

            // The helper receives a name from the table, an empty DataTable and the collected
            // values, and a copy of the table it returns is kept in boDt. The new product's id is
            // not taken from this result; it is looked up by user code and full name below.
            boDt = SQLDBManger.getDbHelper(DbName).sql_table_fzpj(StringTable.GetString2(2108275), boDt, Parameters).Copy();
            #endregion 商品

            // isnetbd carries the id that the method returns on the lookup path.
            string isnetbd = "";
            // mn builds the lookup from two escaped request values placed between three fragments.
            // EscapeSqlText returns null for null input, and string.Concat turns that null into an
            // empty string.
            string[] mn = new string[5];
            mn[0] = StringTable.GetString2(1292084);
            mn[1] = EscapeSqlText(models.UserCode);
            mn[2] = StringTable.GetString2(1292167);
            mn[3] = EscapeSqlText(models.FullName);
            mn[4] = StringTable.GetString2(3548);
            string sql_cx = string.Concat(mn);
            // The first cell of the first row is used as the product id by every later step in
            // this branch.
            DataTable dt_cx = SQLDBManger.getDbHelper(DbName).Query(sql_cx).Tables[0];
            // Everything that depends on the new id runs only for a single match. If two products
            // share this user code and full name, the else branch returns the first one's id
            // without writing colours, sizes, prices or pictures. If none match, it returns an
            // empty string.
            if (dt_cx.Rows.Count == 1)
            {
                string[] mo = new string[5];
                mo[0] = StringTable.GetString2(2107216);
                // The looked-up id fills both slots of the same count query the update path uses.
                // A count of zero or less triggers one extra helper write for this id.
                mo[1] = dt_cx.Rows[0][0].ToString();
                mo[2] = StringTable.GetString2(2108294);
                mo[3] = dt_cx.Rows[0][0].ToString();
                mo[4] = StringTable.GetString2(4510);
                sql_cx = string.Concat(mo);
                DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql_cx).Tables[0];
                if (int.Parse(dt.Rows[0][0].ToString()) <= 0)
                {
                    try
                    {
                        // This row reuses 表控制标题, the barcode and the colour and size lists. Under
                        // the ScanGun key it writes the fixed starting value, whereas the update
                        // path writes the derived ScanGun there.
                        modelPlog = new Dictionary<string, object>();
                        modelPlog[StringTable.GetString2(2107609)] = 表控制标题;
                        modelPlog[StringTable.GetString2(2108354)] = dt_cx.Rows[0][0].ToString();
                        modelPlog[StringTable.GetString2(2107626)] = StringTable.GetString2(2997);
                        modelPlog[StringTable.GetString2(2107527)] = models.Barcode;
                        modelPlog[StringTable.GetString2(2107838)] = (models.ColorIdList.ToString() == "" ? StringTable.GetString2(13187) : models.ColorIdList.ToString());
                        modelPlog[StringTable.GetString2(2107861)] = (models.SizeIdList == "" ? StringTable.GetString2(13187) : models.SizeIdList.ToString());
                        modelPlog[StringTable.GetString2(2108043)] = StringTable.GetString2(2997);
                        modelPlog[StringTable.GetString2(2108068)] = StringTable.GetString2(2997);
                        modelPlog[StringTable.GetString2(2108093)] = StringTable.GetString2(2997);
                        modelPlog[StringTable.GetString2(2108118)] = StringTable.GetString2(2997);
                        modelPlog[StringTable.GetString2(2108143)] = StringTable.GetString2(2997);
                        modelPlog[StringTable.GetString2(2108168)] = StringTable.GetString2(2997);
                        modelPlog[StringTable.GetString2(2108193)] = StringTable.GetString2(2997);
                        modelPlog[StringTable.GetString2(2108218)] = StringTable.GetString2(2997);
                        modelPlog[StringTable.GetString2(2162284)] = StringTable.GetString2(2997);
                        modelPlog[StringTable.GetString2(2162309)] = StringTable.GetString2(2997);
                        modelPlog[StringTable.GetString2(2162336)] = StringTable.GetString2(2997);
                        modelPlog[StringTable.GetString2(2162363)] = StringTable.GetString2(2997);
                        modelPlog[StringTable.GetString2(2162390)] = StringTable.GetString2(2997);
                        modelPlog[StringTable.GetString2(2162417)] = StringTable.GetString2(2997);
                        modelPlog[StringTable.GetString2(2162444)] = StringTable.GetString2(2997);
                        modelPlog[StringTable.GetString2(2162471)] = StringTable.GetString2(2997);
                        modelPlog[StringTable.GetString2(1617606)] = "";
                        modelPlog[StringTable.GetString2(7214)] = "";
                        modelPlog[StringTable.GetString2(2163134)] = StringTable.GetString2(2997);
                        // Whether this write succeeds or throws, the steps below still run,
                        // because the result is only stored and the catch is empty.
                        Boolean SqlB = SQLDBManger.getDbHelper(DbName).sql_table_runfz(StringTable.GetString2(2108369), modelPlog);
                    }
                    catch { }
                }

                try
                {
                    // Colour rows. When the list passes the separator test, it is split on commas
                    // and one statement runs per piece, each piece escaped on its own. For
                    // example, pieces "3" and "5" send two statements. Otherwise the whole list
                    // goes into a single statement.
                    if (models.ColorIdList.Trim().Length > 0)
                    {
                        if (models.ColorIdList.Contains(StringTable.GetString2(64)))
                        {
                            // The pieces are not trimmed, so "3, 5" sends " 5" with its leading
                            // space, and an empty piece between two commas sends an empty value.
                            string[] ColorLis = models.ColorIdList.Split(',');
                            // A failure on any piece ends the loop through the empty catch. Rows
                            // for earlier pieces stay written and later pieces are skipped.
                            for (int i = 0; i < ColorLis.Length; i++)
                            {
                                int SqlInert = SQLDBManger.getDbHelper(DbName).ExecuteSql(string.Concat(StringTable.GetString2(2108402), dt_cx.Rows[0][0].ToString(), StringTable.GetString2(13943), EscapeSqlText(ColorLis[i]), StringTable.GetString2(2108552)));
                            }
                        }
                        else
                        {
                            int SqlInert = SQLDBManger.getDbHelper(DbName).ExecuteSql(string.Concat(StringTable.GetString2(2108402), dt_cx.Rows[0][0].ToString(), StringTable.GetString2(13943), EscapeSqlText(models.ColorIdList), StringTable.GetString2(2108552)));
                        }
                    }
                }
                catch
                { }

                try
                {
                    // Size rows follow the same pattern as colours with a different leading
                    // fragment. The id position and the trailing fragment are shared with the
                    // colour statements.
                    if (models.SizeIdList.Trim().Length > 0)
                    {
                        if (models.SizeIdList.Contains(StringTable.GetString2(64)))
                        {
                            string[] SizeLis = models.SizeIdList.Split(',');
                            for (int i = 0; i < SizeLis.Length; i++)
                            {
                                int SqlInert = SQLDBManger.getDbHelper(DbName).ExecuteSql(string.Concat(StringTable.GetString2(2108571), dt_cx.Rows[0][0].ToString(), StringTable.GetString2(13943), EscapeSqlText(SizeLis[i]), StringTable.GetString2(2108552)));
                            }
                        }
                        else
                        {
                            int SqlInert = SQLDBManger.getDbHelper(DbName).ExecuteSql(string.Concat(StringTable.GetString2(2108571), dt_cx.Rows[0][0].ToString(), StringTable.GetString2(13943), EscapeSqlText(models.SizeIdList), StringTable.GetString2(2108552)));
                        }
                    }
                }
                catch
                { }

                // A fresh dictionary holding only the product id goes to one more helper write
                // before the prices. Unlike the earlier extra write, this call is outside any try.
                // An exception here therefore leaves the method with the product row already
                // written and no prices or picture saved.
                modelPlog = new Dictionary<string, object>();
                modelPlog[StringTable.GetString2(17865)] = dt_cx.Rows[0][0].ToString();

                Boolean SqlB1 = SQLDBManger.getDbHelper(DbName).sql_table_runfz(StringTable.GetString2(2108717), modelPlog);

                // Each non-empty price becomes its own call with three values: a table key naming
                // the price kind, the product id, and the price text as sent. Empty prices are
                // skipped, so a request with only RetailPrice and BuyPrice1 set makes two calls.
                if (models.RetailPrice != "")
                {
                    modelPlog = new Dictionary<string, object>();
                    modelPlog[StringTable.GetString2(2108750)] = StringTable.GetString2(1232660);
                    modelPlog[StringTable.GetString2(279859)] = dt_cx.Rows[0][0].ToString();
                    modelPlog[StringTable.GetString2(3622)] = models.RetailPrice;

                    // These calls are outside any try as well. A failure on one price stops the
                    // remaining prices and the picture steps, and the exception leaves the method.
                    Boolean SqlB = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), modelPlog);
                }
                if (models.SalePrice1 != "")
                {
                    modelPlog = new Dictionary<string, object>();
                    modelPlog[StringTable.GetString2(2108750)] = StringTable.GetString2(2108806);
                    modelPlog[StringTable.GetString2(279859)] = dt_cx.Rows[0][0].ToString();
                    modelPlog[StringTable.GetString2(3622)] = models.SalePrice1;

                    Boolean SqlB = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), modelPlog);
                }
                if (models.SalePrice2 != "")
                {
                    modelPlog = new Dictionary<string, object>();
                    modelPlog[StringTable.GetString2(2108750)] = StringTable.GetString2(2108817);
                    modelPlog[StringTable.GetString2(279859)] = dt_cx.Rows[0][0].ToString();
                    modelPlog[StringTable.GetString2(3622)] = models.SalePrice2;

                    Boolean SqlB = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), modelPlog);
                }
                if (models.SalePrice3 != "")
                {
                    modelPlog = new Dictionary<string, object>();
                    modelPlog[StringTable.GetString2(2108750)] = StringTable.GetString2(2108828);
                    modelPlog[StringTable.GetString2(279859)] = dt_cx.Rows[0][0].ToString();
                    modelPlog[StringTable.GetString2(3622)] = models.SalePrice3;

                    Boolean SqlB = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), modelPlog);
                }
                if (models.SalePrice4 != "")
                {
                    modelPlog = new Dictionary<string, object>();
                    modelPlog[StringTable.GetString2(2108750)] = StringTable.GetString2(2108839);
                    modelPlog[StringTable.GetString2(279859)] = dt_cx.Rows[0][0].ToString();
                    modelPlog[StringTable.GetString2(3622)] = models.SalePrice4;

                    Boolean SqlB = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), modelPlog);
                }
                // SalePrice5 and BuyPrice1 each use their own kind key. The calls run in the order
                // of these if blocks.
                if (models.SalePrice5 != "")
                {
                    modelPlog = new Dictionary<string, object>();
                    modelPlog[StringTable.GetString2(2108750)] = StringTable.GetString2(2108850);
                    modelPlog[StringTable.GetString2(279859)] = dt_cx.Rows[0][0].ToString();
                    modelPlog[StringTable.GetString2(3622)] = models.SalePrice5;

                    Boolean SqlB = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), modelPlog);
                }
                if (models.BuyPrice1 != "")
                {
                    modelPlog = new Dictionary<string, object>();
                    modelPlog[StringTable.GetString2(2108750)] = StringTable.GetString2(2108861);
                    modelPlog[StringTable.GetString2(279859)] = dt_cx.Rows[0][0].ToString();
                    modelPlog[StringTable.GetString2(3622)] = models.BuyPrice1;

                    Boolean SqlB = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), modelPlog);
                }

                #region 图片表

                // The picture arrives as Base64 text in Img and is stored twice. First it is saved
                // as a file whose bytes are then written through the helper; second, the decoded
                // bytes are bound to a SQL parameter. Each half has its own catch, so a failure in
                // the first does not stop the second.
                if (models.Img != "")
                {
                    #region 商品档案
                    try
                    {
                        //Base64 转 文件
                        byte[] MfieldFiles1 = Convert.FromBase64String(models.Img);

                        System.IO.MemoryStream mStream = new System.IO.MemoryStream(MfieldFiles1);
                        // FromBase64String throws on text that is not valid Base64, and
                        // Image.FromStream throws when the bytes are not an image GDI+ can read.
                        // Either error skips the file half through the outer catch.
                        Bitmap bitmap = (Bitmap)Image.FromStream(mStream);
                        // The folder is created on demand under the application root.
                        // CreateDirectory also creates any missing parent folders.
                        string imgPath = System.Web.HttpRuntime.AppDomainAppPath + StringTable.GetString2(1288312);

                        if (!System.IO.Directory.Exists(imgPath))
                        {
                            System.IO.DirectoryInfo dyr = System.IO.Directory.CreateDirectory(imgPath);
                        }
                        // The file name is FullName followed by UserCode. Path.GetFileName keeps
                        // only the part after the last directory separator, so FullName "a/b" with
                        // UserCode "7" gives "b7". This physical path and the virtual path built
                        // next must name the same file, because the bitmap is saved through
                        // MapPath and read back through pathName2.
                        string pathName2 = System.Web.HttpRuntime.AppDomainAppPath + StringTable.GetString2(1288341) + System.IO.Path.GetFileName(models.FullName + models.UserCode) + StringTable.GetString2(1288393);
                        string fileName2Url = StringTable.GetString2(1288402) + System.IO.Path.GetFileName(models.FullName + models.UserCode) + StringTable.GetString2(1288393);
                        // HttpContext.Current is only set while a request is being served. Outside
                        // one, this call throws and the outer catch skips the rest of the file
                        // half.
                        bitmap.Save(HttpContext.Current.Server.MapPath(fileName2Url));

                        bitmap.Dispose();

                        Byte[] files;
                        // The file is read back after Save, so the bytes written below are the
                        // re-encoded file rather than the decoded Base64 bytes.
                        using (System.IO.FileStream stream = new System.IO.FileStream(pathName2, System.IO.FileMode.Open))
                        using (System.IO.BinaryReader br = new System.IO.BinaryReader(stream))
                        {
                            files = br.ReadBytes(Convert.ToInt32(stream.Length));
                        }

                        try
                        {
                            // Checks for an existing picture row for this id and the literal "1".
                            // A match switches to an update statement. No match builds an insert
                            // with string.Format from the id, 1, and the current time in the
                            // server's default format.
                            string DtSql = string.Concat(StringTable.GetString2(1288433), dt_cx.Rows[0][0].ToString(), StringTable.GetString2(1288534), "1", StringTable.GetString2(4510));
                            DataTable DtDt = SQLDBManger.getDbHelper(DbName).Query(DtSql).Tables[0];
                            if (DtDt.Rows.Count > 0)
                            {
                                DtSql = string.Concat(StringTable.GetString2(1288569), dt_cx.Rows[0][0].ToString(), StringTable.GetString2(1288696), "1", StringTable.GetString2(4510));
                            }
                            else
                            {
                                DtSql = string.Format(StringTable.GetString2(1288731), dt_cx.Rows[0][0].ToString(), 1, DateTime.Now.ToString());
                            }
                            // Writre gets the chosen statement and the file bytes. A failure here
                            // is swallowed by the inner catch, and the file already saved on disk
                            // stays in place.
                            int SqlInert = SQLDBManger.getDbHelper(DbName).Writre(DtSql, files);
                        }
                        catch
                        {

                        }
                    }
                    catch (Exception)
                    {

                    }

                    #endregion

                    #region 数据库图片

                    try
                    {

                        // The database copy uses the decoded Base64 bytes directly, not the saved
                        // file, and passes them as a SqlParameter instead of as SQL text.
                        byte[] MfieldFiles = Convert.FromBase64String(models.Img);   //Base64 转 文件
                        SqlParameter[] sqlParameter = { new SqlParameter(StringTable.GetString2(3180), MfieldFiles) };
                        // A first statement built around the id runs before the parameterised one,
                        // and the id appears twice in the second. If the first statement fails,
                        // the catch skips the second.
                        sql_cx = string.Concat(StringTable.GetString2(2108874), dt_cx.Rows[0][0].ToString(), StringTable.GetString2(97386));
                        int SqlInert = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql_cx);
                        sql_cx = string.Concat(StringTable.GetString2(2108961), dt_cx.Rows[0][0].ToString(), StringTable.GetString2(2109034), dt_cx.Rows[0][0].ToString(), StringTable.GetString2(75));
                        SqlInert = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql_cx, sqlParameter);
                    }
                    catch
                    {

                    }

                    #endregion
                }

                #endregion
                // Reached only for a single match. The returned id is the lookup result even when
                // some of the writes above failed inside their catches.
                isnetbd = dt_cx.Rows[0][0].ToString();
                return isnetbd;
            }
            else
            {
                // With two or more matches, the first row's id is returned. With none, an empty
                // string is returned.
                isnetbd = dt_cx.Rows.Count > 0 ? dt_cx.Rows[0][0].ToString() : "";
                return isnetbd;
            }
        }

        #endregion 新增商品 总

        /// <summary>
        /// Edits the product identified by PTypeID_ using the JSON in BelratorValue. It returns one
        /// of two table messages when a clash count is positive. Otherwise it returns the same
        /// final table value whether or not the writes succeeded, because the whole body sits in a
        /// try whose empty catch falls through to that return.
        /// </summary>
        public override string UpdatePtypeFZ(string DbName, string BelratorValue)
        {
            string jsons = "";
            Dictionary<string, object> Parameters = new Dictionary<string, object>();
            DataTable boDt = new DataTable();

            // PTypeID_ is spliced into every clash check and update below, and BTypeID_ is used in
            // the main row write and one follow-up statement.
            UpdatePFZ models = JsonConvert.DeserializeObject<UpdatePFZ>(BelratorValue);

            Dictionary<string, object> modelPlog = new Dictionary<string, object>();

            try
            {
                // First clash check: a count built from the escaped user code and PTypeID_. A
                // positive count returns the table message before anything is written.
                string[] mp = new string[5];
                mp[0] = StringTable.GetString2(2109099);
                mp[1] = EscapeSqlText(models.UserCode);
                mp[2] = StringTable.GetString2(2108294);
                mp[3] = EscapeSqlText(models.PTypeID_);
                mp[4] = StringTable.GetString2(3548);
                string sql_cx = string.Concat(mp);

                DataTable dt_cx = SQLDBManger.getDbHelper(DbName).Query(sql_cx).Tables[0];
                // If this query fails or returns a non-numeric cell, the outer catch skips the
                // whole update, and the method still returns the final table value.
                if (int.Parse(dt_cx.Rows[0][0].ToString()) > 0)
                {
                    return StringTable.GetString2(2107201);
                }

                // ptypename is read from the named column of the first row found for PTypeID_ and
                // is later passed to the main row write. When no row is found, it stays empty.
                string ptypename = "";
                sql_cx = string.Concat(StringTable.GetString2(2109198), EscapeSqlText(models.PTypeID_), StringTable.GetString2(3548));
                dt_cx = SQLDBManger.getDbHelper(DbName).Query(sql_cx).Tables[0];
                if (dt_cx.Rows.Count > 0)
                {
                    ptypename = dt_cx.Rows[0][StringTable.GetString2(2109269)].ToString();
                }

                // The second check puts PTypeID_ in both slots of the count query that the insert
                // path fills with the new id. A positive count returns another table message.
                string[] mq = new string[5];
                mq[0] = StringTable.GetString2(2107216);
                mq[1] = EscapeSqlText(models.PTypeID_);
                mq[2] = StringTable.GetString2(2108294);
                mq[3] = EscapeSqlText(models.PTypeID_);
                mq[4] = StringTable.GetString2(4510);
                sql_cx = string.Concat(mq);
                dt_cx = SQLDBManger.getDbHelper(DbName).Query(sql_cx).Tables[0];
                if (int.Parse(dt_cx.Rows[0][0].ToString()) > 0)
                {
                    return StringTable.GetString2(2109288);
                }

                // Three separate statements each set one value for PTypeID_ when the request value
                // is non-empty; an empty request value leaves that column untouched. They run
                // before the main row write, as independent statements.
                if (models.UserCode.ToString() != "")
                {
                    sql_cx = string.Concat(StringTable.GetString2(2109303), EscapeSqlText(models.UserCode), StringTable.GetString2(2109360), EscapeSqlText(models.PTypeID_), StringTable.GetString2(3548));

                    int SqlInert = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql_cx);
                }
                if (models.FullName.ToString() != "")
                {
                    sql_cx = string.Concat(StringTable.GetString2(2109397), EscapeSqlText(models.FullName), StringTable.GetString2(2109360), EscapeSqlText(models.PTypeID_), StringTable.GetString2(3548));

                    int SqlInert = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql_cx);
                }
                if (models.Barcode.ToString() != "")
                {
                    sql_cx = string.Concat(StringTable.GetString2(2109454), EscapeSqlText(models.Barcode), StringTable.GetString2(2109360), EscapeSqlText(models.PTypeID_), StringTable.GetString2(3548));

                    int SqlInert = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql_cx);
                }

                try
                {
                    // The helper is called with two fixed values, and the first cell of its result
                    // is spliced into the next statement together with PTypeID_. An empty result
                    // makes Rows[0] throw, and this try's empty catch then skips the statement.
                    Parameters = new Dictionary<string, object>();
                    Parameters[StringTable.GetString2(1233554)] = StringTable.GetString2(1290823);
                    Parameters[StringTable.GetString2(1233582)] = "";

                    DataTable boDtUpdateBarCode = new DataTable();
                    boDtUpdateBarCode = SQLDBManger.getDbHelper(DbName).sql_table_updatebtype(StringTable.GetString2(1233601), boDtUpdateBarCode, Parameters).Copy();

                    string BoxInfoSql = string.Concat(StringTable.GetString2(2109509), boDtUpdateBarCode.Rows[0][0].ToString(), StringTable.GetString2(1233695), EscapeSqlText(models.PTypeID_), StringTable.GetString2(1233201));

                    int SqlInert = SQLDBManger.getDbHelper(DbName).ExecuteSql(BoxInfoSql);
                }
                catch
                { }

                // Same 表控制标题 and ScanGun derivation as in InsertPtype, so an edited product gets
                // control values by the same rules as a new one.
                string 表控制标题 = "";
                string isnetdp = "";
                if (DBNull.Equals(models.BarPlan, StringTable.GetString2(13187))) { isnetdp = StringTable.GetString2(2107338); }
                else if (DBNull.Equals(models.BarPlan, StringTable.GetString2(14213))) { isnetdp = StringTable.GetString2(2107343); }
                else if (DBNull.Equals(models.BarPlan, StringTable.GetString2(14402))) { isnetdp = StringTable.GetString2(2107360); }
                DataTable dt111 = SQLDBManger.getDbHelper(DbName).Query(string.Concat(StringTable.GetString2(2107377), isnetdp, StringTable.GetString2(75))).Tables[0];
                if (dt111.Rows.Count > 0)
                {
                    if (dt111.Rows[0][0].ToString() != "")
                    {
                        表控制标题 = dt111.Rows[0][0].ToString();
                    }
                    else
                    {
                        表控制标题 = StringTable.GetString2(13187);
                    }
                }
                else
                {
                    表控制标题 = StringTable.GetString2(13187);
                }

                string ScanGun = StringTable.GetString2(2997);
                // Unlike the insert path, these calls sit inside the outer try. A null list here
                // is caught there, which skips every remaining step and goes to the final return.
                if (DBNull.Equals(models.ColorIdList.ToString().Trim(), "")) { models.ColorIdList = StringTable.GetString2(13187); }
                if (DBNull.Equals(models.SizeIdList.ToString().Trim(), "")) { models.SizeIdList = StringTable.GetString2(13187); }
                if (DBNull.Equals(models.ColorIdList, StringTable.GetString2(13187)))
                {
                    if (DBNull.Equals(models.SizeIdList, StringTable.GetString2(13187)))
                    {
                        ScanGun = StringTable.GetString2(14402);  //一个商品
                    }
                    else
                    {
                        ScanGun = StringTable.GetString2(14213);  //无颜色有尺码
                    }
                }
                else
                {
                    if (DBNull.Equals(models.SizeIdList, StringTable.GetString2(13187)))
                    {
                        ScanGun = StringTable.GetString2(13187);  //有颜色无尺码
                    }
                }

                #region 商品

                // Main row write for an update. Request values fill the same keys as the insert,
                // but most fixed columns are sent as int 0, 1 or 3 instead of table strings.
                // PTypeID_ and ptypename are included, and 表控制标题 goes under a different key from
                // the insert.
                try
                {
                    modelPlog[StringTable.GetString2(29300)] = models.PTypeID_;
                    modelPlog[StringTable.GetString2(1290810)] = StringTable.GetString2(2107476);
                    modelPlog[StringTable.GetString2(29313)] = models.FullName;
                    modelPlog[StringTable.GetString2(1290847)] = models.NamePy;
                    modelPlog[StringTable.GetString2(249565)] = models.UserCode;
                    modelPlog[StringTable.GetString2(1290856)] = models.Standard;
                    modelPlog[StringTable.GetString2(1290873)] = models.Type;
                    modelPlog[StringTable.GetString2(1290882)] = models.Area;
                    modelPlog[StringTable.GetString2(1617680)] = models.Unit1;
                    modelPlog[StringTable.GetString2(1617691)] = models.Unit2;
                    modelPlog[StringTable.GetString2(1290910)] = StringTable.GetString2(13187);
                    modelPlog[StringTable.GetString2(1290929)] = models.UnitRate2;
                    modelPlog[StringTable.GetString2(1617702)] = models.SalePrice1;
                    modelPlog[StringTable.GetString2(1617721)] = models.SalePrice2;
                    modelPlog[StringTable.GetString2(1617740)] = models.SalePrice3;
                    modelPlog[StringTable.GetString2(1617759)] = models.SalePrice4;
                    modelPlog[StringTable.GetString2(2107487)] = (models.RetailPrice == "" ? StringTable.GetString2(2997) : models.RetailPrice);
                    modelPlog[StringTable.GetString2(2107510)] = (models.RetailPrice == "" ? StringTable.GetString2(2997) : models.LowSalePrice);
                    modelPlog[StringTable.GetString2(1617778)] = 1;
                    modelPlog[StringTable.GetString2(1617797)] = 1;
                    modelPlog[StringTable.GetString2(1617812)] = 0;
                    modelPlog[StringTable.GetString2(29576)] = models.Comment;
                    modelPlog[StringTable.GetString2(1617829)] = models.NamePy;
                    modelPlog[StringTable.GetString2(2107527)] = models.Barcode;
                    modelPlog[StringTable.GetString2(2107542)] = models.Sizegroupid;
                    modelPlog[StringTable.GetString2(2107565)] = StringTable.GetString2(13187);
                    modelPlog[StringTable.GetString2(2107590)] = 0;
                    modelPlog[StringTable.GetString2(2107626)] = ScanGun;
                    modelPlog[StringTable.GetString2(2107650)] = 0;
                    modelPlog[StringTable.GetString2(2107667)] = 0;
                    modelPlog[StringTable.GetString2(2107680)] = 0;
                    modelPlog[StringTable.GetString2(2107697)] = 0;
                    modelPlog[StringTable.GetString2(2109572)] = 表控制标题;
                    modelPlog[StringTable.GetString2(2107706)] = 1;
                    modelPlog[StringTable.GetString2(2107717)] = 0;
                    modelPlog[StringTable.GetString2(2107726)] = 0;
                    modelPlog[StringTable.GetString2(2107743)] = 0;
                    modelPlog[StringTable.GetString2(2107762)] = 0;
                    modelPlog[StringTable.GetString2(2107781)] = 0;
                    modelPlog[StringTable.GetString2(2109589)] = 0;
                    modelPlog[StringTable.GetString2(2107800)] = StringTable.GetString2(2107817);
                    modelPlog[StringTable.GetString2(2107838)] = models.ColorIdList;
                    modelPlog[StringTable.GetString2(2107861)] = models.SizeIdList;
                    modelPlog[StringTable.GetString2(2107882)] = 0;
                    modelPlog[StringTable.GetString2(2107891)] = 0;
                    modelPlog[StringTable.GetString2(2107900)] = 0;
                    modelPlog[StringTable.GetString2(2107909)] = 0;
                    modelPlog[StringTable.GetString2(2109269)] = ptypename;
                    modelPlog[StringTable.GetString2(1618107)] = "";
                    modelPlog[StringTable.GetString2(1618122)] = "";
                    modelPlog[StringTable.GetString2(1618137)] = "";
                    modelPlog[StringTable.GetString2(1618152)] = "";
                    modelPlog[StringTable.GetString2(1618167)] = "";
                    modelPlog[StringTable.GetString2(96681)] = models.BTypeID_;
                    modelPlog[StringTable.GetString2(2107937)] = 3;
                    modelPlog[StringTable.GetString2(2107958)] = 0;
                    modelPlog[StringTable.GetString2(2107979)] = 1;
                    modelPlog[StringTable.GetString2(2107994)] = 1;
                    modelPlog[StringTable.GetString2(2108011)] = 1;
                    modelPlog[StringTable.GetString2(2108024)] = 1;
                    modelPlog[StringTable.GetString2(2108043)] = 0;
                    modelPlog[StringTable.GetString2(2108068)] = 0;
                    modelPlog[StringTable.GetString2(2108093)] = 0;
                    modelPlog[StringTable.GetString2(2108118)] = 0;
                    modelPlog[StringTable.GetString2(2108143)] = 0;
                    modelPlog[StringTable.GetString2(2108168)] = 0;
                    modelPlog[StringTable.GetString2(2108193)] = 0;
                    modelPlog[StringTable.GetString2(2108218)] = 0;
                    modelPlog[StringTable.GetString2(2109612)] = 0;
                    modelPlog[StringTable.GetString2(2108243)] = StringTable.GetString2(2997);
                    modelPlog[StringTable.GetString2(2108258)] = StringTable.GetString2(2997);
                    modelPlog[StringTable.GetString2(2109637)] = StringTable.GetString2(2997);
                    // A copy of the helper's result is kept in boDt. The statement that follows
                    // ties BTypeID_ to PTypeID_ and runs only if this call did not throw.
                    boDt = SQLDBManger.getDbHelper(DbName).sql_table_fzBanUpdate(StringTable.GetString2(2109644), boDt, modelPlog).Copy();

                    string[] mr = new string[5];
                    mr[0] = StringTable.GetString2(2109663);
                    mr[1] = EscapeSqlText(models.BTypeID_);
                    mr[2] = StringTable.GetString2(2109718);
                    mr[3] = EscapeSqlText(models.PTypeID_);
                    mr[4] = StringTable.GetString2(75);
                    string modelPlog1 = string.Concat(mr);
                    // Any failure in this block falls to the empty catch, and the method goes on
                    // to the lookup.
                    int ExcueNoQuerys = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(modelPlog1);
                }
                catch
                {

                }

                #endregion 商品


                // The product is looked up by user code and full name after the updates above.
                // Only a single match leads to the colour, size, price and picture steps;
                // otherwise the method goes straight to the final return.
                string[] ms = new string[5];
                ms[0] = StringTable.GetString2(1292084);
                ms[1] = EscapeSqlText(models.UserCode);
                ms[2] = StringTable.GetString2(1292167);
                ms[3] = EscapeSqlText(models.FullName);
                ms[4] = StringTable.GetString2(3548);
                sql_cx = string.Concat(ms);
                DataTable dt_cx1 = SQLDBManger.getDbHelper(DbName).Query(sql_cx).Tables[0];
                if (dt_cx1.Rows.Count == 1)
                {
                    // Count query with the found id and PTypeID_. A count of zero or less adds the
                    // extra helper row, this time carrying ScanGun and a key set that differs from
                    // the insert path.
                    string[] mt = new string[5];
                    mt[0] = StringTable.GetString2(2107216);
                    mt[1] = dt_cx1.Rows[0][0].ToString();
                    mt[2] = StringTable.GetString2(2108294);
                    mt[3] = EscapeSqlText(models.PTypeID_);
                    mt[4] = StringTable.GetString2(4510);
                    sql_cx = string.Concat(mt);
                    DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql_cx).Tables[0];
                    if (int.Parse(dt.Rows[0][0].ToString()) <= 0)
                    {
                        try
                        {
                            modelPlog = new Dictionary<string, object>();
                            modelPlog[StringTable.GetString2(2107609)] = 表控制标题;
                            modelPlog[StringTable.GetString2(2108354)] = dt_cx1.Rows[0][0].ToString();
                            modelPlog[StringTable.GetString2(2107626)] = ScanGun;
                            modelPlog[StringTable.GetString2(2107527)] = models.Barcode;
                            modelPlog[StringTable.GetString2(2107838)] = (models.ColorIdList.ToString() == "" ? StringTable.GetString2(13187) : models.ColorIdList.ToString());
                            modelPlog[StringTable.GetString2(2107861)] = (models.SizeIdList == "" ? StringTable.GetString2(13187) : models.SizeIdList.ToString());
                            modelPlog[StringTable.GetString2(2108043)] = StringTable.GetString2(2997);
                            modelPlog[StringTable.GetString2(2108068)] = StringTable.GetString2(2997);
                            modelPlog[StringTable.GetString2(2108093)] = StringTable.GetString2(2997);
                            modelPlog[StringTable.GetString2(2108118)] = StringTable.GetString2(2997);
                            modelPlog[StringTable.GetString2(2108143)] = StringTable.GetString2(2997);
                            modelPlog[StringTable.GetString2(2108168)] = StringTable.GetString2(2997);
                            modelPlog[StringTable.GetString2(2108193)] = StringTable.GetString2(2997);
                            modelPlog[StringTable.GetString2(2108218)] = StringTable.GetString2(2997);
                            modelPlog[StringTable.GetString2(1617606)] = "";
                            modelPlog[StringTable.GetString2(7214)] = "";
                            modelPlog[StringTable.GetString2(1290856)] = "";
                            modelPlog[StringTable.GetString2(3529)] = "";
                            Boolean SqlB = SQLDBManger.getDbHelper(DbName).sql_table_runfz(StringTable.GetString2(2108369), modelPlog);
                        }
                        catch
                        {

                        }
                    }

                    // Colour rows for the update. Each piece of a split list builds one statement
                    // that uses PTypeID_ and the piece, then the found id and the piece again.
                    // Pieces are escaped but not trimmed.
                    try
                    {
                        if (models.ColorIdList.Trim().Length > 0)
                        {
                            if (models.ColorIdList.Contains(StringTable.GetString2(64)))
                            {
                                string[] ColorLis = models.ColorIdList.Split(',');

                                for (int i = 0; i < ColorLis.Length; i++)
                                {
                                    string modelPlog1 = string.Concat(StringTable.GetString2(2109751), EscapeSqlText(models.PTypeID_), StringTable.GetString2(2109828), EscapeSqlText(ColorLis[i]), StringTable.GetString2(2109859), dt_cx1.Rows[0][0].ToString(), StringTable.GetString2(13943), EscapeSqlText(ColorLis[i]), StringTable.GetString2(2108552));
                                    int SqlInert = SQLDBManger.getDbHelper(DbName).ExecuteSql(modelPlog1);
                                }

                            }
                            else
                            {
                                string modelPlog1 = string.Concat(StringTable.GetString2(2110009), EscapeSqlText(models.PTypeID_), StringTable.GetString2(2109828), EscapeSqlText(models.ColorIdList), StringTable.GetString2(2109859), dt_cx1.Rows[0][0].ToString(), StringTable.GetString2(13943), EscapeSqlText(models.SizeIdList), StringTable.GetString2(2108552));
                                int SqlInert = SQLDBManger.getDbHelper(DbName).ExecuteSql(modelPlog1);
                            }
                        }
                    }
                    catch
                    { }
                    // Size rows use the found id, exactly as in the insert path, and a failure on
                    // one piece ends the loop through the empty catch.
                    try
                    {
                        if (models.SizeIdList.Trim().Length > 0)
                        {
                            if (models.SizeIdList.Contains(StringTable.GetString2(64)))
                            {
                                string[] SizeLis = models.SizeIdList.Split(',');

                                for (int i = 0; i < SizeLis.Length; i++)
                                {
                                    string modelPlog1 = string.Concat(StringTable.GetString2(2108571), dt_cx1.Rows[0][0].ToString(), StringTable.GetString2(13943), EscapeSqlText(SizeLis[i]), StringTable.GetString2(2108552));

                                    int SqlInert = SQLDBManger.getDbHelper(DbName).ExecuteSql(modelPlog1);
                                }
                            }
                            else
                            {

                                string modelPlog1 = string.Concat(StringTable.GetString2(2108571), dt_cx1.Rows[0][0].ToString(), StringTable.GetString2(13943), EscapeSqlText(models.SizeIdList), StringTable.GetString2(2108552));

                                int SqlInert = SQLDBManger.getDbHelper(DbName).ExecuteSql(modelPlog1);
                            }
                        }
                    }
                    catch
                    { }

                    // Prices here are keyed by PTypeID_, while the colour, size and picture rows
                    // use the id from the lookup. The two refer to the same product only when the
                    // lookup found the edited row.
                    try
                    {

                        // The id-only write runs first, as in the insert path. Here it sits inside
                        // a try, so a failure skips all price writes but not the picture steps.
                        modelPlog = new Dictionary<string, object>();
                        modelPlog[StringTable.GetString2(17865)] = models.PTypeID_;

                        Boolean SqlB = SQLDBManger.getDbHelper(DbName).sql_table_runfz(StringTable.GetString2(2108717), modelPlog);

                        // Each non-empty price sends its kind key, PTypeID_ and the price text.
                        // Empty prices are skipped.
                        if (models.RetailPrice != "")
                        {
                            modelPlog = new Dictionary<string, object>();
                            modelPlog[StringTable.GetString2(2108750)] = StringTable.GetString2(1232660);
                            modelPlog[StringTable.GetString2(279859)] = models.PTypeID_;
                            modelPlog[StringTable.GetString2(3622)] = models.RetailPrice;

                            Boolean SqlBs = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), modelPlog);
                        }
                        if (models.SalePrice1 != "")
                        {
                            modelPlog = new Dictionary<string, object>();
                            modelPlog[StringTable.GetString2(2108750)] = StringTable.GetString2(2108806);
                            modelPlog[StringTable.GetString2(279859)] = models.PTypeID_;
                            modelPlog[StringTable.GetString2(3622)] = models.SalePrice1;

                            Boolean SqlBs = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), modelPlog);
                        }
                        if (models.SalePrice2 != "")
                        {
                            modelPlog = new Dictionary<string, object>();
                            modelPlog[StringTable.GetString2(2108750)] = StringTable.GetString2(2108817);
                            modelPlog[StringTable.GetString2(279859)] = models.PTypeID_;
                            modelPlog[StringTable.GetString2(3622)] = models.SalePrice2;

                            Boolean SqlBs = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), modelPlog);
                        }
                        if (models.SalePrice3 != "")
                        {
                            modelPlog = new Dictionary<string, object>();
                            modelPlog[StringTable.GetString2(2108750)] = StringTable.GetString2(2108828);
                            modelPlog[StringTable.GetString2(279859)] = models.PTypeID_;
                            modelPlog[StringTable.GetString2(3622)] = models.SalePrice3;

                            Boolean SqlBs = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), modelPlog);
                        }
                        if (models.SalePrice4 != "")
                        {
                            modelPlog = new Dictionary<string, object>();
                            modelPlog[StringTable.GetString2(2108750)] = StringTable.GetString2(2108839);
                            modelPlog[StringTable.GetString2(279859)] = models.PTypeID_;
                            modelPlog[StringTable.GetString2(3622)] = models.SalePrice4;

                            Boolean SqlBs = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), modelPlog);
                        }
                        if (models.SalePrice5 != "")
                        {
                            modelPlog = new Dictionary<string, object>();
                            modelPlog[StringTable.GetString2(2108750)] = StringTable.GetString2(2108850);
                            modelPlog[StringTable.GetString2(279859)] = models.PTypeID_;
                            modelPlog[StringTable.GetString2(3622)] = models.SalePrice5;

                            Boolean SqlBs = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), modelPlog);
                        }
                        if (models.SalePrice6 != "")
                        {
                            modelPlog = new Dictionary<string, object>();
                            modelPlog[StringTable.GetString2(2108750)] = StringTable.GetString2(2108850);
                            modelPlog[StringTable.GetString2(279859)] = models.PTypeID_;
                            modelPlog[StringTable.GetString2(3622)] = models.SalePrice6;

                            Boolean SqlBs = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), modelPlog);
                        }
                        if (models.BuyPrice1 != "")
                        {
                            modelPlog = new Dictionary<string, object>();
                            modelPlog[StringTable.GetString2(2108750)] = StringTable.GetString2(2108861);
                            modelPlog[StringTable.GetString2(279859)] = models.PTypeID_;
                            modelPlog[StringTable.GetString2(3622)] = models.BuyPrice1;

                            Boolean SqlBs = SQLDBManger.getDbHelper(DbName).sql_table_runfzz(StringTable.GetString2(2108773), modelPlog);
                        }
                    }
                    catch
                    { }

                    #region 图片表
                    // Picture handling matches the insert path, using the found id. The file name
                    // is built from the request's FullName and UserCode, so changing either one
                    // writes a new file alongside the old one.
                    if (models.Img != "")
                    {
                        #region 商品档案
                        try
                        {
                            //Base64 转 文件
                            byte[] MfieldFiles1 = Convert.FromBase64String(models.Img);

                            System.IO.MemoryStream mStream = new System.IO.MemoryStream(MfieldFiles1);
                            Bitmap bitmap = (Bitmap)Image.FromStream(mStream);
                            string imgPath = System.Web.HttpRuntime.AppDomainAppPath + StringTable.GetString2(1288312);
                            if (!System.IO.Directory.Exists(imgPath))
                            {
                                System.IO.DirectoryInfo dyr = System.IO.Directory.CreateDirectory(imgPath);
                            }
                            string pathName2 = System.Web.HttpRuntime.AppDomainAppPath + StringTable.GetString2(1288341) + System.IO.Path.GetFileName(models.FullName + models.UserCode) + StringTable.GetString2(1288393);
                            string fileName2Url = StringTable.GetString2(1288402) + System.IO.Path.GetFileName(models.FullName + models.UserCode) + StringTable.GetString2(1288393);
                            bitmap.Save(HttpContext.Current.Server.MapPath(fileName2Url));

                            bitmap.Dispose();

                            Byte[] files;
                            using (System.IO.FileStream stream = new System.IO.FileStream(pathName2, System.IO.FileMode.Open))
                            using (System.IO.BinaryReader br = new System.IO.BinaryReader(stream))
                            {
                                files = br.ReadBytes(Convert.ToInt32(stream.Length));
                            }

                            try
                            {
                                // Update-or-insert choice for the picture row, keyed by the found
                                // id and the literal "1", as in InsertPtype.
                                string DtSql = string.Concat(StringTable.GetString2(1288433), dt_cx1.Rows[0][0].ToString(), StringTable.GetString2(1288534), "1", StringTable.GetString2(4510));
                                DataTable DtDt = SQLDBManger.getDbHelper(DbName).Query(DtSql).Tables[0];
                                if (DtDt.Rows.Count > 0)
                                {
                                    DtSql = string.Concat(StringTable.GetString2(1288569), dt_cx1.Rows[0][0].ToString(), StringTable.GetString2(1288696), "1", StringTable.GetString2(4510));
                                }
                                else
                                {
                                    DtSql = string.Format(StringTable.GetString2(1288731), dt_cx1.Rows[0][0].ToString(), 1, DateTime.Now.ToString());
                                }
                                int SqlInert = SQLDBManger.getDbHelper(DbName).Writre(DtSql, files);
                            }
                            catch
                            {

                            }
                        }
                        catch (Exception)
                        {

                        }

                        #endregion

                        #region 数据库图片

                        try
                        {

                            // The database copy of the picture is again taken from the raw decoded
                            // bytes, not from the saved file.
                            byte[] MfieldFiles = Convert.FromBase64String(models.Img);   //Base64 转 文件
                            SqlParameter[] sqlParameter = { new SqlParameter(StringTable.GetString2(3180), MfieldFiles) };
                            sql_cx = string.Concat(StringTable.GetString2(2108874), dt_cx1.Rows[0][0].ToString(), StringTable.GetString2(97386));
                            int SqlInert = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql_cx);
                            sql_cx = string.Concat(StringTable.GetString2(2108961), dt_cx1.Rows[0][0].ToString(), StringTable.GetString2(2109034), dt_cx1.Rows[0][0].ToString(), StringTable.GetString2(75));
                            SqlInert = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql_cx, sqlParameter);
                        }
                        catch
                        {

                        }

                        #endregion
                    }
                    #endregion
                }
            }
            catch
            {

            }

            // Reached on every path that does not return a clash message, including paths where
            // the outer catch swallowed an exception. This value therefore does not show whether
            // the writes succeeded.
            jsons = StringTable.GetString2(1238423);
            return jsons;
        }

        /// <summary>
        /// Doubles each apostrophe so request text can sit inside a quoted SQL literal: "O'Neil"
        /// becomes "O''Neil". Null passes through as null, and string.Concat then treats it as an
        /// empty string. No other character is changed.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
