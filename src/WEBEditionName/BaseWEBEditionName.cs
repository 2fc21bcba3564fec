/*
 * Holds the root of the web editions: a base class whose virtual methods give each edition a
 * default result to keep or override, plus members the editions share. Most methods return a fresh
 * empty DataTable or list, 0, false or string.Empty and never touch a database. The working code
 * is GetCrossTable, an in-memory pivot of a DataTable, and four non-virtual promotion helpers, two
 * of which run SQL through SQLDBManger.getDbHelper on the database that DBName names. Instance
 * fields such as Employeid and the page-type strings belong to each edition object. The const SQL
 * templates are shared by every edition and fixed at compile time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq.Expressions;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 网页版本基类: the root of the web editions that WEBEditionNameManger creates by name. It
    /// declares every method an edition overrides, and holds the members the editions use
    /// without declaring them.
    /// </summary>
    public abstract class BaseWEBEditionName
    {
        #region 常量与字段
        /// <summary>
        /// 默认仓库编码 (not given by the code).
        /// </summary>
        public const string DEFAULTSTOCKCODE = "";

        /// <summary>
        /// 员工编号: the par_id a customer query falls back to (not given by the code).
        /// </summary>
        public string Employeid = "";

        /// <summary>
        /// 日期类型: the dateType that selects the last 7 days; any other selects the last 30.
        /// </summary>
        public const string date7 = "date7";

        /// <summary>
        /// 图片查询语句: the last 7 days and the last 30 days (SQL templates, hidden).
        /// </summary>
        public const string s7days = "";
        /// <summary>
        /// Like s7days this is a const, so every edition sees one value fixed at compile time and
        /// cannot swap in its own template by assignment, as it can with the page-type fields
        /// below.
        /// </summary>
        public const string s30days = "";

        /// <summary>
        /// 页面类型: sales, purchase, production and quality-check pictures.
        /// </summary>
        public string pagetype = "pagetype";
        /// <summary>
        /// An instance field, not a const: each edition object has its own copy, which code may
        /// reassign. Its initial value equals its own name.
        /// </summary>
        public string Purchasepagetype = "Purchasepagetype";
        /// <summary>
        /// Methods with a pagetype parameter, such as GetDataByCusDetail, hide the pagetype field
        /// inside their bodies, where it needs this.pagetype. These three fields have other names
        /// and stay visible there.
        /// </summary>
        public string Productpagetype = "Productpagetype";
        /// <summary>
        /// As initialised, the four page-type strings all differ, so a value compared against them
        /// with ordinal equality matches at most one.
        /// </summary>
        public string CheckTaskpagetype = "CheckTaskpagetype";
        #endregion

        #region ERPA8Lorlania 的 SQL 模板
        // The SQL templates and fragments that ERPA8Lorlania (ERPA8Lorlania.AttendanceAndImageType.cs) formats: their
        // text is hidden, so each is declared empty.
        public const string SelectHoliday1 = "";
        /// <summary>
        /// Public const members of the base class, so any edition reads them without a qualifier
        /// and other code as BaseWEBEditionName.SelectWeeks and so on.
        /// </summary>
        public const string SelectWeeks = "";
        public const string SelectZHOUQI = "";
        public const string selectdt_countsql = "";
        public const string selectdt_sql = "";
        public const string dt_execDelete = "";
        public const string selectInsert_sql = "";
        public const string FinaCountAttendanceTips = "";
        public const string sklectfhSQL = "";
        public const string SelectHoliday = "";
        public const string SelectuserSQL = "";
        public const string Selectwheresql_bdate = "";
        public const string Selectwheresql_edate = "";
        public const string Selectwheresql_btypeid = "";
        public const string Selectwheresql_etypeid = "";
        public const string Selectwheresql_imagetype = "";
        public const string Selecttruestate0 = "";
        public const string Selecttruestate_1 = "";
        public const string Selectsql1 = "";
        public const string Selectsql2 = "";
        public const string Selectsql_ext = "";
        public const string Selectsql_ext1 = "";
        public const string Selectsql_ext2 = "";
        public const string Selectcountsql = "";
        public const string Selectsql1_1 = "";
        public const string SelectImageType = "";
        public const string UpdateImgTypeClick_sql = "";
        #endregion

        #region 转置表格
        /// <summary>
        /// 转置表格: one row per value of OnlyColumn, one text column per value of CvrtColumn
        /// holding ValueColumn. The other columns of Dt keep the values of the first row of each
        /// OnlyColumn value; two values that meet in one cell are joined with ';'.
        /// </summary>
        /// <param name="Dt">数据表</param>
        /// <param name="OnlyColumn">结果列名称</param>
        /// <param name="CvrtColumn">需要转置行转换为列的字段</param>
        /// <param name="ValueColumn">需要转置行转列时的值</param>
        /// <returns>转置后的表格</returns>
        public virtual DataTable GetCrossTable(DataTable Dt, string OnlyColumn, string CvrtColumn, string ValueColumn)
        {
            // Created before the argument check so every failure path still returns a non-null
            // table, with no columns and no rows.
            DataTable dt = new DataTable();
            // The check runs before any copying, so Dt is left untouched when an argument is
            // wrong.
            if (Dt == null || !Dt.Columns.Contains(OnlyColumn) || !Dt.Columns.Contains(CvrtColumn) || !Dt.Columns.Contains(ValueColumn))
            {
                return dt;
            }
            // The result keeps every source column in its original order and type except
            // CvrtColumn and ValueColumn, which are matched ignoring case. OnlyColumn is copied
            // like any other column.
            foreach (DataColumn column in Dt.Columns)
            {
                if (!string.Equals(column.ColumnName, CvrtColumn, StringComparison.OrdinalIgnoreCase)
                    && !string.Equals(column.ColumnName, ValueColumn, StringComparison.OrdinalIgnoreCase))
                {
                    dt.Columns.Add(column.ColumnName, column.DataType);
                }
            }
            // Names of the pivot columns this method adds. It separates them from the copied
            // columns for two reasons: the seeding loop must skip them because Dt has no such
            // column, and a pivot name equal to a copied column's name must not overwrite that
            // column.
            HashSet<string> crossColumns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // One result row per key. The key is the ToString of the OnlyColumn value, compared
            // with the default ordinal, case-sensitive comparer, so "a" and "A" make two rows, and
            // DBNull, whose ToString is empty, groups with empty strings.
            Dictionary<string, DataRow> rows = new Dictionary<string, DataRow>();
            foreach (DataRow row in Dt.Rows)
            {
                string key = row[OnlyColumn].ToString();
                DataRow newRow;
                // Only the first source row for a key seeds the copied columns. Later rows with
                // the same key only add pivot values, so any differences in their other columns
                // are dropped.
                if (!rows.TryGetValue(key, out newRow))
                {
                    newRow = dt.NewRow();
                    // Pivot columns that earlier keys already added are skipped, because row[name]
                    // on the source row would throw for a column Dt lacks. They stay DBNull in the
                    // new row until a value fills them.
                    foreach (DataColumn column in dt.Columns)
                    {
                        if (!crossColumns.Contains(column.ColumnName))
                        {
                            newRow[column.ColumnName] = row[column.ColumnName];
                        }
                    }
                    // The row is added to dt at once and kept in the dictionary, so later source
                    // rows with the same key edit this same DataRow in place.
                    dt.Rows.Add(newRow);
                    rows.Add(key, newRow);
                }
                // A DBNull in CvrtColumn gives an empty name, which the next check drops.
                string columnName = row[CvrtColumn].ToString();
                // An empty name makes no column and records no value, but the row for its key
                // already exists. A key whose CvrtColumn values are all empty still yields a row
                // holding only its copied columns.
                if (columnName.Length == 0)
                {
                    continue;
                }
                // Pivot columns are added as source rows reveal new names, so their order follows
                // first appearance in Dt. Every pivot column is typed string, whatever the type of
                // ValueColumn.
                if (!dt.Columns.Contains(columnName))
                {
                    dt.Columns.Add(columnName, typeof(string));
                    crossColumns.Add(columnName);
                }
                else if (!crossColumns.Contains(columnName))
                {
                    // The name matches a copied column, for example a CvrtColumn value equal to
                    // the name of OnlyColumn. It is skipped so the copied data is not overwritten,
                    // and this row's value is lost.
                    continue;
                }
                // Values are stored as text, and DBNull becomes an empty string.
                string value = row[ValueColumn].ToString();
                string cell = newRow[columnName].ToString();
                // Cells start as DBNull, whose ToString is empty, so the first value is stored
                // alone. Source rows (K1, Mon, 5), (K1, Mon, 7), (K1, Tue, 3) give one row K1 with
                // Mon "5;7" and Tue "3". Empty values still change the result: "" then 7 gives
                // "7", while 5 then "" gives "5;".
                newRow[columnName] = cell.Length == 0 ? value : cell + ";" + value;
            }
            // Rows come out in the order their keys first appear in Dt.
            return dt;
        }
        #endregion

        #region 赠送保存
        /// <summary>
        /// 保存赠品: adds btypeid to the gifts (PromoPtype_List) of bill billNid.
        /// </summary>
        /// <returns>true when the row was added</returns>
        public bool SavePromoGive(string btypeid, string billNid, string DBName)
        {
            // Both values go through parameters, so the bill id and the type id never become part
            // of the SQL text.
            string sql = "insert into PromoPtype_List(BillNumberID,Typeid) values(@BillNumberID,@Typeid)";
            try
            {
                // A null argument is sent as DBNull. The result is true only when the count
                // ExecuteSql returns is above zero.
                return SQLDBManger.getDbHelper(DBName).ExecuteSql(sql, new SqlParameter("@BillNumberID", (object)billNid ?? DBNull.Value), new SqlParameter("@Typeid", (object)btypeid ?? DBNull.Value)) > 0;
            }
            catch (SqlException)
            {
                // Only SqlException becomes false. Any other exception still reaches the caller.
                return false;
            }
        }

        /// <summary>
        /// 本单赠品的数量: the rows of PromoPtype_List for the bill.
        /// </summary>
        public int SavePromoPtype(string billNumberId, string DBName)
        {
            // count(*) with no group by always yields exactly one row, so Rows[0][0] exists even
            // for a bill with no gifts, and that case returns 0.
            string sql = "select count(*) from PromoPtype_List where BillNumberID=@BillNumberID";
            DataTable dt = SQLDBManger.getDbHelper(DBName).sql_table_cm(sql, new DataTable(), new Dictionary<string, object> { { "@BillNumberID", billNumberId } });
            // Convert.ToInt32 converts rather than casts, so it accepts whatever numeric type the
            // helper's table holds for the count.
            return Convert.ToInt32(dt.Rows[0][0]);
        }

        /// <summary>
        /// 存档促销仓库: the root stages no stock rows, so nothing is left to move to the bill.
        /// </summary>
        public bool SavePromoStock(string billNumberId, string DBName)
        {
            // Not virtual, so a call through a BaseWEBEditionName reference always runs this body
            // and gets true, whatever the edition. An edition can only hide it with new.
            return true;
        }

        /// <summary>
        /// 存档促销门店: the root stages no customer rows, so nothing is left to move to the bill.
        /// </summary>
        public bool SavePromoBtype(string billNumberID, string DBName)
        {
            // Neither argument is read and no connection is made. Like SavePromoStock it is not
            // virtual and always returns true.
            return true;
        }
        #endregion

        #region 各版本重写的方法
        // An edition that does not support a method keeps these bodies, as the editions write
        // theirs: an empty table, 0, false, "" or an empty list.
        public virtual string AddFastSetRightsGroup(string userid, string limitType, string limitValue)
        {
            // Returns string.Empty rather than null, so a caller can test Length or compare the
            // result without a null check. No root body in this region reads its arguments or
            // calls SQLDBManger, so none of them opens a connection.
            return "";
        }

        /// <summary>
        /// IsImgType also returns false in the root, so a check-then-add sequence on an edition
        /// that overrides neither finds no type and adds none.
        /// </summary>
        public virtual bool AddImgType(string typename, string DBName)
        {
            return false;
        }

        /// <summary>
        /// ExistLimitGroup reports no duplicate in the root, yet this add still writes nothing, so
        /// the pair gives false for any limitCode and limitName.
        /// </summary>
        public virtual bool AddLimitGroup(string limitCode, string limitName, string comment, string DBName)
        {
            return false;
        }

        /// <summary>
        /// EditPtypeGroup and DelPtypeGroup also return false, so every change to a product group
        /// made through the root reports failure.
        /// </summary>
        public virtual bool AddPtypeGroup(string ptypeCode, string ptypeName, string comment, string DBName)
        {
            return false;
        }

        /// <summary>
        /// The pairing of ptypeid with commodityBtypeid is not checked. Any two strings, nulls
        /// included, give false.
        /// </summary>
        public virtual bool AddPtypeGroupSet(string ptypeid, string commodityBtypeid, string DBName)
        {
            return false;
        }

        /// <summary>
        /// Shares its eleven parameters and their order with AddSavePromoGive, EditSavePeriod and
        /// EditSavePromoGive. In the root all four return false for any value of check.
        /// </summary>
        public virtual bool AddSavePeriod(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string loginid, string DBName)
        {
            return false;
        }

        /// <summary>
        /// The dates arrive as strings and are not parsed here, so an unreadable pmStartDate or
        /// pmEndDate raises no error from this body.
        /// </summary>
        public virtual bool AddSavePromoGive(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string loginid, string DBName)
        {
            return false;
        }

        /// <summary>
        /// DelTrade removes by an int Nub rather than by name. Both return false here.
        /// </summary>
        public virtual bool AddTrade(string tradeName, string DBName)
        {
            return false;
        }

        /// <summary>
        /// Answers false for every billnumberId, so any branch a caller guards on true is never
        /// taken through the root.
        /// </summary>
        public virtual bool BoolHttpBillBtype(string billnumberId, string DBName)
        {
            return false;
        }

        /// <summary>
        /// Like BoolHttpBillBtype, this answers false for every bill, so a caller that branches on
        /// it always takes the false path.
        /// </summary>
        public virtual bool BoolPtomoPtype(string billNumberId, string DBName)
        {
            return false;
        }

        /// <summary>
        /// A new DataTable is built on every call, with no columns and Rows.Count 0. Callers must
        /// check Rows.Count before reading Rows[0], and changes a caller makes to it affect no
        /// later call.
        /// </summary>
        public virtual DataTable CheckCusPtypeAlarmSet(string btypeid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// Paired with CreateHttpPromoPtype. Both return false in the root, so neither a create nor
        /// a clear of that table is reported.
        /// </summary>
        public virtual bool ClearHttpPromoPtype(string DBName)
        {
            return false;
        }

        public virtual bool ClearPromo(string DBName)
        {
            return false;
        }

        /// <summary>
        /// Returns 0 whatever loginid and fromid hold, even when they name the same user.
        /// </summary>
        public virtual int CopyBasicRights(string loginid, string fromid, string DBName)
        {
            return 0;
        }

        public virtual int CopyDealerPariceRights(string loginid, string fromid, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// Returns false without reading btypeid or billNid, and nothing is copied.
        /// </summary>
        public virtual bool CopyHttpbill(string btypeid, string billNid, string DBName)
        {
            return false;
        }

        /// <summary>
        /// Takes the same values as CopyBasicRights under the names _LoginID and FromID. In the
        /// root both give 0.
        /// </summary>
        public virtual int CopyRALMEVELBasicRights(string _LoginID, string FromID, string DBName)
        {
            return 0;
        }

        public virtual bool CreateHttpPromoPtype(string DBName)
        {
            return false;
        }

        /// <summary>
        /// False for every cid and loginId, so a check that must pass before an action fails
        /// through the root.
        /// </summary>
        public virtual bool CustomerCheck(string cid, string loginId, string DBName)
        {
            return false;
        }

        /// <summary>
        /// The isstop string is not parsed, so any text, null included, gives 0.
        /// </summary>
        public virtual int DealerIsStop(string loginid, string isstop, string DBName)
        {
            return 0;
        }

        public virtual int DealerLoginSet(string loginid, string loginset, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// Takes DbName rather than DBName, like the other register and dealer-user methods here.
        /// The spelling matters only to callers that pass arguments by name.
        /// </summary>
        public virtual bool DealersLeavingorRestore(string Guid, string deleted, string VirualName, string DbName)
        {
            return false;
        }

        /// <summary>
        /// count is a ref parameter that this body never assigns, so the caller gets back exactly
        /// the value it passed in: set to 0 before the call, it comes back 0.
        /// </summary>
        public virtual DataTable DealersNoticesList(int page, int pagesize, ref int count, string begindate, string enddate, string title, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// Takes only VirualName and DbName, with no user key. It reports false and removes
        /// nothing.
        /// </summary>
        public virtual bool DelAllRegisterUser(string VirualName, string DbName)
        {
            return false;
        }

        public virtual bool delBindingPnoneMode(string loginid, string DBName)
        {
            return false;
        }

        public virtual int DelCallPlanning(string billid, string DBName)
        {
            return 0;
        }

        public virtual int DelCallPlanningCustomer(string billid, string customerid, string num, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// DeleteCollectionInfo takes the same nub and DBName. Both return 0 in the root.
        /// </summary>
        public virtual int DelCollection(string nub, string DBName)
        {
            return 0;
        }

        public virtual int DelCusLode(string num, string lodeid, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// Neither btypeid nor billnumberid is checked for null or empty before false is returned.
        /// </summary>
        public virtual bool DelCusPtypeAlarmSet(string btypeid, string billnumberid, string DBName)
        {
            return false;
        }

        public virtual int DelDealerEditions(string num, string loginid, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// DelImieInfo takes the same four parameters. Both return false here.
        /// </summary>
        public virtual bool DelDealersImieInfo(string pcid, string uniqueid, string VirualName, string DbName)
        {
            return false;
        }

        public virtual bool DelDealersRegisterUser(string VirualName, string DbName)
        {
            return false;
        }

        /// <summary>
        /// Num is a string here, while DeleteUserRights takes an int Num. Both return 0 in the
        /// root.
        /// </summary>
        public virtual int DeleteAutoCheckInPerson(string LoginID, string Num, string DBName)
        {
            return 0;
        }

        public virtual int DeleteBtypeLode(string num, string DBName)
        {
            return 0;
        }

        public virtual int DeleteCollectionInfo(string nub, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// count arrives as a string and is not parsed, so a non-numeric value raises no error
        /// here.
        /// </summary>
        public virtual int DeleteCommoditiesPhotoes(string ptypeid, string count, string DBName)
        {
            return 0;
        }

        public virtual int DeleteCopyRights(string loginid, string fromid, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// Uses DbName, not DBName, so a caller passing named arguments must use that spelling.
        /// </summary>
        public virtual int DeleteImage(string typeid, string num, string DbName)
        {
            return 0;
        }

        public virtual bool deleteImgData(string BillId, string typeid, string DBName)
        {
            return false;
        }

        public virtual int DeleteModifyBtype(string id, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// Same shape as CopyRALMEVELBasicRights, so a copy followed by a delete through the root
        /// reports 0 rows for both.
        /// </summary>
        public virtual int DeleteRALMEVELRights(string _LoginID, string FromID, string DBName)
        {
            return 0;
        }

        public virtual int DeleteRelationship(string ptypeid, string DBName)
        {
            return 0;
        }

        public virtual int DeleteTags(string nub, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// Num is an int here, so the caller converts before calling. Any value, 0 and negatives
        /// included, gives 0.
        /// </summary>
        public virtual int DeleteUserRights(string LoginID, int Num, string DBName)
        {
            return 0;
        }

        public virtual int DelHolidayData(string num, string DBName)
        {
            return 0;
        }

        public virtual bool delHttpBill(string billid, string DBName)
        {
            return false;
        }

        public virtual bool DelHttpPtype(string typeid, string billnid, string DBName)
        {
            return false;
        }

        /// <summary>
        /// Takes only DBName and returns false. DelImageSealsGy is the same in the root.
        /// </summary>
        public virtual bool DelImageSeals(string DBName)
        {
            return false;
        }

        public virtual bool DelImageSealsGy(string DBName)
        {
            return false;
        }

        public virtual bool DelImieInfo(string pcid, string uniqueid, string VirualName, string DbName)
        {
            return false;
        }

        public virtual int DelJurisdiction(string num, string rightid, string DBName)
        {
            return 0;
        }

        public virtual bool DelLimitGroup(string id, string DBName)
        {
            return false;
        }

        public virtual int DelNewSimpleCallPlanning(string billid, string customerid, string num, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// count and issave are strings and neither is parsed.
        /// </summary>
        public virtual int DelNoSaveSimpleCallPlanning(string count, string issave, string DBName)
        {
            return 0;
        }

        public virtual int DelNotice(string noticeid, string DBName)
        {
            return 0;
        }

        public virtual int DelPersonData(string LoginID, string DBName)
        {
            return 0;
        }

        public virtual bool DelPrmnotionData(string Id, string DBName)
        {
            return false;
        }

        /// <summary>
        /// DelPromoBtypeByID, DelPromoEtype, delPromoPtype_List, DelPromoPtypeByID and
        /// DelPromoStockByID each take a type id and a bill id, and all five return false in the
        /// root.
        /// </summary>
        public virtual bool DelPromoBtypeByID(string btypeid, string billnumberId, string DBName)
        {
            return false;
        }

        public virtual bool DelPromoEtype(string typeid, string billNumberID, string DBName)
        {
            return false;
        }

        public virtual bool delPromoPtype_List(string typeid, string billnumberid, string DBName)
        {
            return false;
        }

        public virtual bool DelPromoPtypeByID(string typeid, string billNumberID, string DBName)
        {
            return false;
        }

        public virtual bool DelPromoStockByID(string typeid, string billNumberID, string DBName)
        {
            return false;
        }

        public virtual bool DelPtypeAlarmSetNull(string DBName)
        {
            return false;
        }

        public virtual bool DelPtypeGroup(string ptypeId, string DBName)
        {
            return false;
        }

        public virtual bool DelPtypeGroupSet(string ptypeId, string typeid, string DBName)
        {
            return false;
        }

        public virtual int DelSimpleCallPlanning(string billid, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// Nub is an int here, unlike the string nub of DelCollection and DeleteTags.
        /// </summary>
        public virtual bool DelTrade(int Nub, string DBName)
        {
            return false;
        }

        public virtual bool DelUplodaLogoImg(string DBName)
        {
            return false;
        }

        /// <summary>
        /// Returns false for every username and password, so a login check routed through the root
        /// always fails. Neither argument is compared with anything.
        /// </summary>
        public virtual bool DeveloperLogin(string username, string password, string DBName)
        {
            return false;
        }

        /// <summary>
        /// InsertCheckPtypeCode also returns false, so neither adding nor editing a check code
        /// succeeds in the root.
        /// </summary>
        public virtual bool EditCheckPtypeCode(string ptypeId, string ptypeCode, string ptypeName, string DBName)
        {
            return false;
        }

        public virtual bool EditLimitGroup(string LimitId, string limitCode, string limitName, string comment, string DBName)
        {
            return false;
        }

        public virtual bool EditPtypeGroup(string ptypeId, string ptypeCode, string ptypeName, string comment, string DBName)
        {
            return false;
        }

        /// <summary>
        /// LoginId has a capital L here but is loginid in the other three promotion saves. This
        /// matters only to callers that pass arguments by name.
        /// </summary>
        public virtual bool EditSavePeriod(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string LoginId, string DBName)
        {
            return false;
        }

        public virtual bool EditSavePromoGive(string check, string pmStartDate, string pmEndDate, string strdatename, string enddatename, string txtbfullname, string rsRemark, string billNid, string billnumberId, string loginid, string DBName)
        {
            return false;
        }

        /// <summary>
        /// False means no clash was found, so a caller that blocks an edit on true lets every edit
        /// through to EditLimitGroup, which itself returns false.
        /// </summary>
        public virtual bool ExistEditLimitGroup(string LimitId, string limitCode, string limitName, string DBName)
        {
            return false;
        }

        public virtual bool ExistLimitGroup(string limitCode, string limitName, string DBName)
        {
            return false;
        }

        /// <summary>
        /// Returns an int rather than a bool, and it is 0 for every ptypeid and classid pair.
        /// </summary>
        public virtual int ExistsRelationship(string ptypeid, string classid, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// Takes no DBName and returns string.Empty, not null, on every call, so any two results
        /// compare equal.
        /// </summary>
        public virtual string GenerateId()
        {
            return "";
        }

        /// <summary>
        /// Longitude and Latitude are strings and are not parsed, so malformed coordinates raise
        /// nothing here. UpdateResolutionAddress takes the same arguments.
        /// </summary>
        public virtual int GetAddressResolution(string btypeid, string Longitude, string Latitude, string DBName)
        {
            return 0;
        }

        public virtual DataTable GetAlertUserConfiguration(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetALLAutoCheckInList(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetAllCallPlanningList(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// The parameter is virtualname here but VirualName in other register methods. Either way
        /// the string is not read.
        /// </summary>
        public virtual DataTable GetAllRegisterInfo(string virtualname, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// strWhere is not applied. GetOneAreaSelectByLode has the same parameters and also returns
        /// 0.
        /// </summary>
        public virtual int GetAreaSelectoneByLode(string strWhere, string loginid, string BtypeLode, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// page and pagesize are not checked, so 0 or negative values cause no error, and count is
        /// returned as passed.
        /// </summary>
        public virtual DataTable GetAttendanceList(string starttime, string endtime, string employee, string zt, int pagesize, int page, ref int count, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetAttendanceSetting(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// Same paging parameters as GetAttendanceList, without the zt filter. count is handed back
        /// unchanged.
        /// </summary>
        public virtual DataTable GetAttendanceStatisticsList(string starttime, string endtime, string employee, int pagesize, int page, ref int count, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetAttendanceStatLat(string employeeid, string starttime, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetAutoCheckInList(int page, int pagesize, ref int count, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// Paired with the int overload below. This one takes paging values, the other only parid
        /// and DBName. The root returns an empty table here and 0 there, so the two agree.
        /// </summary>
        public virtual DataTable GetBackcustomerSelect(int pagesize, int page, string parid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// C# picks this overload when only parid and DBName are passed.
        /// </summary>
        public virtual int GetBackcustomerSelect(string parid, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// The ref count sits between DBName and pagesize here, not after page as in most paged
        /// methods, so positional callers must follow this order. sort and LimitId are ignored.
        /// </summary>
        public virtual DataTable GetBelrator_UserLimitType(string sort, string DBName, ref int count, int pagesize, int page, string LimitId)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetBelratorUser(int page, int pagesize, ref int count, string type, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetBelratorUserRight(int page, int pagesize, ref int count, string loginid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// The ref count is named recordCount and the page is pIndex. As in the other paged
        /// methods, the ref value returns unchanged.
        /// </summary>
        public virtual DataTable GetBillListData(string btypeid, string loginid, int pageSize, int pIndex, ref int recordCount, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// GetBranchCount takes the same selType, nameORcode and parid without paging and returns
        /// 0, matching this empty page.
        /// </summary>
        public virtual DataTable GetBranch(string selType, string nameORcode, int pagesize, int page, string parid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetBranchBack(int pagesize, int page, string parid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual int GetBranchCount(string selType, string nameORcode, string parid, string DBName)
        {
            return 0;
        }

        public virtual int GetBranchCountBack(string parid, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// DBName is not the last parameter here: maxAccuracy and minAccuracy follow it, as strings
        /// that are not parsed.
        /// </summary>
        public virtual DataTable GetBtypeSignList(string loginid, string EtypeId, string BtypeId, string BeginTime, string EndTime, int page, int pagesize, ref int count, string DBName, string maxAccuracy, string minAccuracy)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetCallPlanningDetailList(int page, int pagesize, ref int count, string loginid, string date, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetCallPlanningList(int page, int pagesize, ref int count, string loginid, string date, string endDate, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetCollectionInfoList(string fullname, string loginname, string usercode, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetCommoditiesByGroup(string PtypeCode, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// Eight parameters, with count third. contion and search are not applied.
        /// </summary>
        public virtual DataTable GetCommoditiesInfo(int page, int pagesize, ref int count, string parid, string typeid, string contion, string search, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// Same parameters as the second GetData overload, and as GetExcelData apart from paging.
        /// All return empty tables here.
        /// </summary>
        public virtual DataTable GetContent(string loginId, string cusname, string nub, int pageSize, int page, ref int count, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetCopyDealerRightsList(string strWhere, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetCusByLode(string strWhere, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetCusName(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetCusPtypeAlarmSet(string btypeid, string ptypeid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// chk1 and chk2 are strings, not bools, so a caller passes text. None of them is read.
        /// </summary>
        public virtual DataTable GetCusSignimageCountList(string starttime, string endtime, string btypeid, string ifs, string chk1, string chk2, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetCustomer(string name, int pagesize, int page, string parid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetCustomerAdds(string parid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetCustomerBack(int pagesize, int page, string parid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetCustomerById(string customerid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// GetExcelCustomerCard takes the same filters without paging, and both give an empty table
        /// here.
        /// </summary>
        public virtual DataTable GetCustomerCard(string begindate, string enddate, string btypeid, string loginid, int pageSize, int page, ref int count, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// dtTitle is passed by ref but never reassigned, so the caller's variable still refers to
        /// the table it passed, or stays null if it passed null.
        /// </summary>
        public virtual DataTable GetCustomerCardStat(string contion, ref DataTable dtTitle, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual int GetCustomerCount(string name, string parid, string DBName)
        {
            return 0;
        }

        public virtual int GetCustomerCountBack(string parid, string DBName)
        {
            return 0;
        }

        public virtual DataTable GetCustomeresByLode(string strWhere, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetCustomersdByloginid(string lode, string billid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetcustomerSelect(string selType, string nameORcode, int pagesize, int page, string parid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// The count overload of GetcustomerSelect, chosen when no paging arguments are given. It
        /// returns 0, in step with the empty page of the table overload.
        /// </summary>
        public virtual int GetcustomerSelect(string selType, string nameORcode, string parid, string DBName)
        {
            return 0;
        }

        public virtual DataTable GetCustomersInfo(int page, int pagesize, ref int count, string typeid, string leveal, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// GetWeekCycle and GetZHOUQI also take only DBName and, like this one, return string.Empty
        /// in the root.
        /// </summary>
        public virtual string GetCycle(string DBName)
        {
            return "";
        }

        /// <summary>
        /// The two GetData overloads differ in parameter types and order: this one starts with two
        /// ints, the other with three strings. C# picks between them by the caller's argument list.
        /// </summary>
        public virtual DataTable GetData(int page, int pagesize, ref int count, string loginid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetData(string loginId, string cusname, string nub, int pageSize, int page, ref int count, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetDataBy(string virualname, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetDataByCus(string contion, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// Returns a new empty list, not null, so foreach runs zero times and Count is 0. The
        /// pagetype parameter hides the pagetype field inside this body.
        /// </summary>
        public virtual List<Model.Belrator_UpimageModel> GetDataByCusDetail(string bTypeid, string dateType, string pagetype, string DbName)
        {
            List<Model.Belrator_UpimageModel> info = new List<Model.Belrator_UpimageModel>();
            return info;
        }

        public virtual DataTable GetDataByDate(string contion, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// Date is a string and is not parsed. The list is new on each call, so adding to it
        /// affects no later result.
        /// </summary>
        public virtual List<Model.Belrator_UpimageModel> GetDataByDateDetail(string Date, string dateType, string pagetype, string DbName)
        {
            List<Model.Belrator_UpimageModel> info = new List<Model.Belrator_UpimageModel>();
            return info;
        }

        public virtual DataTable GetDataByEmp(string contion, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual List<Model.Belrator_UpimageModel> GetDataByEmpDetail(string eTypeid, string dateType, string pagetype, string DbName)
        {
            List<Model.Belrator_UpimageModel> info = new List<Model.Belrator_UpimageModel>();
            return info;
        }

        public virtual DataTable GetDataByImgType(string contion, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// GetDataByCusDetail, GetDataByDateDetail, GetDataByEmpDetail and GetDataByTypeDetail
        /// share this shape, and each returns its own empty list here.
        /// </summary>
        public virtual List<Model.Belrator_UpimageModel> GetDataByTypeDetail(string imgType, string dateType, string pagetype, string DbName)
        {
            List<Model.Belrator_UpimageModel> info = new List<Model.Belrator_UpimageModel>();
            return info;
        }

        /// <summary>
        /// aparidd is not read. GetRALMEVELBankRights takes the same three values plus a type, and
        /// ERPA8Lorlania overrides it.
        /// </summary>
        public virtual DataTable GetDealerBankSelector(string typeId, string UserId, string aparidd, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetDealerBranchSelector(string strWhere, string order, string parid, string userid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetDealerCommoditiesSelector(string sqlWhere, string order, string parid, string userid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetDealerEditionTableList(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetDealerMobileTree(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetDealersData(string VirualName, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetDealerSerTree(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// Returns 0 users, matching GetUserRegisterCount, which takes the same VirualName and
        /// DbName.
        /// </summary>
        public virtual int GetDealersRegisterUserCount(string VirualName, string DbName)
        {
            return 0;
        }

        public virtual DataTable GetDealersSysdata(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetDealerstRegisterIstop(string virtualname, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetDealersUserLife(string VirualName, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetDefPriceID(string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetDetails(string billnumberid, int pageSize, int page, ref int count, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// sort is ref but never assigned, so the caller's value comes back unchanged.
        /// </summary>
        public virtual DataTable GetEmBaiCusPlanById(string billid, ref int sort, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetEmployeeList(string aSel, string aCondition, string parid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetExcelCustomerCard(string begindate, string enddate, string btypeid, string loginid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetExcelData(string loginId, string cusname, string nub, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// The unpaged form of GetPtypeStock: same filters, with no page, pageSize or count.
        /// </summary>
        public virtual DataTable GetExcelPtypeStock(string StartTime, string EndTime, string cusid, string empid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// GetPunchListByUser without paging. order is a string and is not applied.
        /// </summary>
        public virtual DataTable GetExcelPunchListByUser(string aLoginID, string aStrDate, string aEndDate, string aType, string order, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetFastCommodities(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetFastSetCommoditiesRights(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetFastSetRightsGroup(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetFrontDeskGlobalConfiguration(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetHolidayList(string aType, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// date and endate are strings and are not parsed here. count is returned as passed.
        /// </summary>
        public virtual DataTable GetHttpBillindex(string btypeid, string date, string endate, int pageSize, int page, ref int count, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetHttpPtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// Returns string.Empty, while GetRegister returns false, so neither gives a registration
        /// result in the root.
        /// </summary>
        public virtual string GetIfRegister(string DbName)
        {
            return "";
        }

        public virtual DataTable GetImageByCusDETAIL(string BTYPEID, string choosetype, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetImageByDateDetail(string Date, string choosetype, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetImageByEmpDetail(string ETYPEID, string choosetype, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetImageByTypeDetail(string TYPEID, string choosetype, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// ImageType takes the same single argument and also returns an empty table.
        /// </summary>
        public virtual DataTable GetImgType(string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetIndustryType(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// aQDate and aFlag are strings and are not parsed.
        /// </summary>
        public virtual DataTable GetInOutImg(string loginID, string aQDate, string aFlag, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetisstopUserRegister(string typeid, string VirualName, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetKaoQianCountList(string month, string employeeid, int pagesize, int page, ref int count, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// The ref count comes after LimitId here, fourth of five parameters.
        /// </summary>
        public virtual DataTable GetLimitGroupSet(int pagesize, int page, string LimitId, ref int count, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable Getlodecus(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetLodeCusList(string lode, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetLodeCusListByLodeid(string where, string billid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetLoginData(string imie, string name, string type, string tel, string virual, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetLoginUserList(string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// Returns an empty table, so a caller that reads Rows[0] to take the highest code must
        /// check Rows.Count first.
        /// </summary>
        public virtual DataTable GetMaxBIllcode(string type, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetModifyCustomerList(string uploadliginid, string shnehezt, string uploadzt, string stardate, string enddate, string customerId, string loginUser, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetNewAutoCheckInPersonList(int page, int pagesize, ref int count, string where, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// etypeid and date are ref but never assigned, so both come back as the caller passed
        /// them.
        /// </summary>
        public virtual DataTable GetNewCallPlanningList(string Billid, ref string etypeid, ref string date, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetNewSimpleCallPlanningList(string billid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetNoticeById(string noticeid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetNotInRights(string loginid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual int GetOneAreaSelectByLode(string strWhere, string loginid, string BtypeLode, string DBName)
        {
            return 0;
        }

        public virtual DataTable GetOriginatorSList(string aSel, string aCondition, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetPersonList(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// Takes the dateType and pagetype pair used by the list-returning detail methods but
        /// returns a DataTable. The pagetype parameter hides the field here too.
        /// </summary>
        public virtual DataTable GetPhotoDetailDataUrl(string id, string dateType, string pagetype, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetPhotoQueryList(string bdate, string edate, string etypeid, string btypeid, string imagetype, string chk1, int pagesize, int page, ref int count, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// Same filters as GetPhotoQueryList, without paging or count.
        /// </summary>
        public virtual DataTable GetPhotoQueryUrl(string bdate, string edate, string etypeid, string btypeid, string imagetype, string chk1, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetPhotosById(string BillId, string typename, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetPhotosList(string numcount, string ptypeid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetPhotosWallList(string ptypeid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetPricePriority(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// GetPromoBtype, GetPromoEtype, GetPromoPtype and GetPromoStock take identical parameters.
        /// Each returns an empty page and leaves count as passed.
        /// </summary>
        public virtual DataTable GetPromoBtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetPromoEtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// The ref is named counts here and in GetPromoRule, not count. Its value is unchanged.
        /// </summary>
        public virtual DataTable GetPromoGive(string ptypeId, string strDateLD, string endDateLD, string strDateCX, string endDateCX, int pageSize, int page, ref int counts, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetPromoPtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetPromoRule(string ptypeId, string strDateLD, string endDateLD, string strDateCX, string endDateCX, int pageSize, int page, ref int counts, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetPromoStock(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetPtypeById(string typeId, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetPtypeGroup(int pagesize, int page, ref int count, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetPtypeGroupSet(string PtypeCode, int pagesize, int page, ref int count, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetPtypeList(string aSel, string aCondition, string parid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetPtypeStock(string StartTime, string EndTime, string cusid, string empid, int pageSize, int page, ref int count, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// The ref recordCount comes before order, and DBName is last. Nothing is assigned or
        /// applied.
        /// </summary>
        public virtual DataTable GetPunchListByUser(string aLoginID, string aStrDate, string aEndDate, string aType, int pageSize, int page, ref int recordCount, string order, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// ERPA8Lorlania overrides this with a query built from typeId, UserId and a per-user scope
        /// setting, so only editions without an override get this empty table.
        /// </summary>
        public virtual DataTable GetRALMEVELBankRights(string typeId, string UserId, string aparidd, string type, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetRALMEVELBranchList(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetRALMEVELCommoditiesRightsList(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetRALMEVELCommoditiesTreeList(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetRALMEVELCopyRightsList(string where, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetRALMEVELCustomersTreeList(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetRALMEVELMobileTreeList(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetRALMEVELPriceRightsList(string userid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetRALMEVELRightsSetting(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetRALMEVELServTreeList(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetRALMEVELStaffMemberRights(string ParId, string UserId, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetRALMEVELUserRegisterInfo(string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetRALMEVELUserRightsList(int page, int pagesize, ref int count, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetRALMEVELWarehousesRights(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetRegisteList(string VirualName, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual bool GetRegister(string DbName)
        {
            return false;
        }

        public virtual DataTable GetRegisterIDIstop(string virtualname, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetRightsByRightsGroupId(string id, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// DBName comes first here, before the paging values and count.
        /// </summary>
        public virtual DataTable GetRightsGroup(string DBName, int pagesize, int page, ref int count)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetRightsTableLists(string SetUserTypeID, string parid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetSaleReportPriceDetail(string billid, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetSaleReportPriceList(string stardate, string enddate, string userid, string btypeId, int pagesize, int page, ref int count, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetSelectCustomersToSimple(string customerid, string billid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetSimpleCallPlanningDetailList(string billid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetSimpleCallPlanningList(string begindate, string enddate, string etypeid, string customerid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetSimpleCallPlannings(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetSimpleCustomeres(string customerid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetStore(string selType, string nameORcode, int pagesize, int page, string parid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetStoreBack(int pagesize, int page, string parid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual int GetStoreCount(string selType, string nameORcode, string parid, string DBName)
        {
            return 0;
        }

        public virtual int GetStoreCountBack(string parid, string DBName)
        {
            return 0;
        }

        public virtual DataTable GetTableBtypeLode(int page, int pagesize, ref int count, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetTableBtypeLodeBysale(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetTableSet(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetTableSetAll(string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetTagsList(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// Returns string.Empty for every ptypeid, never null.
        /// </summary>
        public virtual string GetTagsName(string ptypeid, string DBName)
        {
            return "";
        }

        public virtual string GetTijiao(string DbName)
        {
            return "";
        }

        public virtual DataTable GetTimeset(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetTimeSpanSign(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// The sql argument is neither executed nor inspected. The empty table comes back whatever
        /// text it holds.
        /// </summary>
        public virtual DataTable GetTreeTabel(string DBName, string sql)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetUnitName(string typeid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetUpdateCustomerImage(string id, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetUserDataTable(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetUserLife(string VirualName, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetUserList(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetUserListMore(string aSel, string aCondition, string strWhere, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual int GetUserRegisterCount(string VirualName, string DbName)
        {
            return 0;
        }

        public virtual DataTable GetUserRegisterInfo(string imie, string name, string type, string tel, string order, string virualname, string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// The expression tree is neither compiled nor walked, so null or any lambda gives
        /// string.Empty.
        /// </summary>
        public virtual string GetVarName(Expression<Func<string, string>> exp)
        {
            return "";
        }

        public virtual DataTable GetViewCusBaiFangList(int page, int pagesize, ref int count, string userid, string begindate, string enddate, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable GetVisitDetailList(int page, int pagesize, ref int count, string state, string billid, string billdate, string enddate, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// Same parameters as GetPhotosList. numcount is a string and is not parsed.
        /// </summary>
        public virtual DataTable GetWallShowPhotoes(string numcount, string ptypeid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual string GetWeekCycle(string DBName)
        {
            return "";
        }

        /// <summary>
        /// days is not parsed. GetWeekName and Week take the same single string and also return
        /// string.Empty, and none of the three takes a DBName.
        /// </summary>
        public virtual string GetWeekdayName(string days)
        {
            return "";
        }

        public virtual string GetWeekName(string days)
        {
            return "";
        }

        /// <summary>
        /// Reports 0 working days for every DBName.
        /// </summary>
        public virtual int GetWorkDay(string DBName)
        {
            return 0;
        }

        public virtual DataTable GetWTCompaniesRights(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual string GetZHOUQI(string DBName)
        {
            return "";
        }

        /// <summary>
        /// ifweeks, ifdate and ifdatejiaban take the same weeks and DBName and also return false,
        /// while ifdatecount returns string.Empty.
        /// </summary>
        public virtual bool HasWeekRecord(string weeks, string DBName)
        {
            return false;
        }

        public virtual int IfCommoditiesImagesExists(string ptypeid, string nubcount, string DBName)
        {
            return 0;
        }

        public virtual bool ifdate(string weeks, string DBName)
        {
            return false;
        }

        public virtual string ifdatecount(string weeks, string DBName)
        {
            return "";
        }

        public virtual bool ifdatejiaban(string weeks, string DBName)
        {
            return false;
        }

        /// <summary>
        /// Returns a table rather than a bool, so a caller has to test Rows.Count, which is 0 here.
        /// </summary>
        public virtual DataTable IfExistDate(string etypeid, string date, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// Returns 0 for every lodeName, type and etypeid.
        /// </summary>
        public virtual int ifExistLodeName(string lodeName, string type, string etypeid, string DBName)
        {
            return 0;
        }

        public virtual bool ifweeks(string weeks, string DBName)
        {
            return false;
        }

        public virtual DataTable ImageType(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable ImageViewShow(string Billid, string typeName, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// btypeids is one string, not a list, and is not split here.
        /// </summary>
        public virtual bool ImportPeriodPromotionData(string billCode, string staDate, string endDate1, string btypeids, string LoginId, string DBName)
        {
            return false;
        }

        public virtual bool ImportWaysOfGivingData(string LoginId, string staDate, string endDate1, string DBName)
        {
            return false;
        }

        public virtual bool InsertCheckPtypeCode(string ptypeCode, string ptypeName, string DBName)
        {
            return false;
        }

        /// <summary>
        /// dt is neither read nor changed, so the caller's table keeps its rows, and 0 is reported.
        /// </summary>
        public virtual int InsertDealerUsers(DataTable dt, string DBName)
        {
            return 0;
        }

        public virtual int InsertImages(string typeid, string DBName)
        {
            return 0;
        }

        public virtual bool InsertIntoPromo(string billNumberID, string DBName)
        {
            return false;
        }

        public virtual bool IntoHttpBill(string staDate, string endDate, string btypeid, string billNid, string DBName)
        {
            return false;
        }

        public virtual bool IsCheckReport(string billid, string DbName)
        {
            return false;
        }

        public virtual string IsDealerUserPower(string DBName)
        {
            return "";
        }

        public virtual bool IsHaveDealersData(string DbName)
        {
            return false;
        }

        public virtual int IsHavePerson(string LoginID, string DBName)
        {
            return 0;
        }

        public virtual bool isHighModle(string DbName)
        {
            return false;
        }

        public virtual bool IsImgType(string typename, string DBName)
        {
            return false;
        }

        /// <summary>
        /// Takes an EditionName and no database name, and returns false for any edition name.
        /// </summary>
        public virtual bool IsOrStopBranch(string EditionName)
        {
            return false;
        }

        public virtual int isrecord(string LoginID, string DBName)
        {
            return 0;
        }

        public virtual int isResolutionAddress(string btypeid, string DBName)
        {
            return 0;
        }

        public virtual string IsStockStandards(string DBName)
        {
            return "";
        }

        public virtual DataTable IsUserLimit(string loginid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual string IsUserPower(string DBName)
        {
            return "";
        }

        /// <summary>
        /// Same four parameters as DealersLeavingorRestore. Both return false here.
        /// </summary>
        public virtual bool LeavingorRestong(string Guid, string deleted, string VirualName, string DbName)
        {
            return false;
        }

        /// <summary>
        /// intfile is an int that comes after DBName, and it is not read.
        /// </summary>
        public virtual bool LoadMainImage(string DBName, int intfile)
        {
            return false;
        }

        /// <summary>
        /// UpdateBtypeLode takes the same four values plus num. Both return 0.
        /// </summary>
        public virtual int NewBtypeLode(string lodeusercode, string lodename, string etypeid, string lodecomment, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// imageBytes is not read, so null, empty and large arrays all give 0 and nothing is kept.
        /// </summary>
        public virtual int NewCommoditiesPhotoes(string ptypeid, byte[] imageBytes, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// imageBytes is a string here, not a byte array as in NewCommoditiesPhotoes. The same
        /// holds for UpdateNotice.
        /// </summary>
        public virtual int NewNotice(string noticeid, string title, string begindate, string enddate, string createtime, string content, string loginid, string imageBytes, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// SysType is the only int among the parameters. OperationType is not read, so "new" and
        /// "update" take the same path.
        /// </summary>
        public virtual int NewOrUpdateUser(string OperationType, int SysType, string LoginID, string LoginName, string PassWord, string empore, string loginset, string Comment, string DBName)
        {
            return 0;
        }

        public virtual int NewRelationship(string nub, string ptypeid, string classid, string DBName)
        {
            return 0;
        }

        public virtual int NewSeal(string ptypeid, string nub, byte[] imageBytes, string DBName)
        {
            return 0;
        }

        public virtual int NewSeniorCallPlanning(string billid, string etypeid, string date, string name, string DBName)
        {
            return 0;
        }

        public virtual int OnlineVerificationAndRevOrStop(string loginsetOrIsStop, string LoginID, string OperationType, string DBName)
        {
            return 0;
        }

        public virtual int OpenMessageRights(string loginid, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// Uses DBname with a lower-case n, one more spelling for callers that pass named
        /// arguments.
        /// </summary>
        public virtual int Permissions(string limit, string loginid, string DBname)
        {
            return 0;
        }

        /// <summary>
        /// fullName is ref but never assigned, so it comes back as passed. DBName comes first.
        /// </summary>
        public virtual int PLImportEmploee(string DBName, ref string fullName, string etypeid)
        {
            return 0;
        }

        public virtual bool PLTJData(string typeid, string DBName)
        {
            return false;
        }

        /// <summary>
        /// Takes two key and sort pairs, like TabSetMove. Both return false here and move nothing.
        /// </summary>
        public virtual bool PricePrioritySetMove(string Pricekey, string Sort, string Pricekeyon, string Sorton, string DBName)
        {
            return false;
        }

        public virtual DataTable RefreshImage(string DbName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual int RepeatLoginID(string LoginID, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// Same parameters as SaveUpdateHttpBill. Both return false.
        /// </summary>
        public virtual bool SaveAddHttpBill(string billnumberId, string httpBillName, string btypeid, string staDate, string endDate, string LoginID, string DBName)
        {
            return false;
        }

        /// <summary>
        /// Eleven string settings plus DBName. None of them, including the address and the lat
        /// field, is parsed.
        /// </summary>
        public virtual bool SaveAttendanceData(string KaoqinWeeks, string KaoqinBeginTime, string KaoqinEndTime, string KaoqinLAteTime, string KaoqinLAteTime2, string KaoqinoverTime, string KaoqinoverTime2, string Kaoqincompanyaddress, string kaoqincompanylat, string Kaoqinrange, string ifPhoto, string DBName)
        {
            return false;
        }

        public virtual int SaveCallPlanning(string billid, string strdate, string enddate, string etypeid, string LoginId, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// The sql argument is not run, and 0 comes back for any text, null included.
        /// </summary>
        public virtual int SaveCustomerLine(string sql, string DBName)
        {
            return 0;
        }

        public virtual int SaveHoliday(string KaoqinDate, string type, string DBName)
        {
            return 0;
        }

        public virtual bool SaveHttpPtype(string ptypeId, string billNid, string DBName)
        {
            return false;
        }

        public virtual int SaveLatLong(string Lat, string Long, string typeid, string DBName)
        {
            return 0;
        }

        public virtual int SaveModifyBtype(string typeid, string newPerson, string newTel, string newPhone, string newAddress, string btypeName, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// LoginID and LoginName are arrays that may differ in length. Neither is read, so
        /// mismatched or null arrays give 0 without error.
        /// </summary>
        public virtual int SavePersonData(string[] LoginID, string[] LoginName, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// Overloads the non-virtual SavePromoGive(string, string, string) above. Only this paged
        /// form is virtual, and C# picks between the two by the argument list. count returns as
        /// passed.
        /// </summary>
        public virtual DataTable SavePromoGive(ref int count, string btypeid, string billNid, int pagesize, int page, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual bool SavePromoHttpPtpype(string billNid, string DBName)
        {
            return false;
        }

        /// <summary>
        /// Its thirteen parameters match UpdateDealersRegisterInfo and UpdateGetRegisterID, and all
        /// three return false.
        /// </summary>
        public virtual bool SaveRegSoftware(string Cusercode, string Company, string Sheng, string Shi, string RegisterType, string Person, string Tel, string Usercount, string Payfor, string banben, string id, string virtualname, string DbName)
        {
            return false;
        }

        /// <summary>
        /// DBName comes first here, then the name and the value.
        /// </summary>
        public virtual bool SaveSetting(string DBName, string TypeName, string TypeValues)
        {
            return false;
        }

        public virtual int SaveStockStandard(string value1, string value2, string typeid, string DBName)
        {
            return 0;
        }

        public virtual bool SaveUpdateHttpBill(string billnumberId, string httpBillName, string btypeid, string staDate, string endDate, string LoginID, string DBName)
        {
            return false;
        }

        public virtual bool SaveUserConfiguration(string DefaultStock, string UsePriceTrack, string IfNewDataUpdate, string DefaultPriceWay, string Defaultpriceset, string UserPower, string StockStandards, string IsDefaultPrice, string DBName)
        {
            return false;
        }

        public virtual DataTable seleceMainImage(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual DataTable SelectCustomersByCusId(string billid, string customerid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        /// <summary>
        /// SetProducer takes the same btypeid and fullname. Both return 0.
        /// </summary>
        public virtual int SetDealerProducer(string btypeid, string fullname, string DBName)
        {
            return 0;
        }

        public virtual bool SethttpPricQty(string price, string qty, string billNid, string DBName)
        {
            return false;
        }

        public virtual int SetNextDealerUsers(string id, string name, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// field names the column to set, but nothing is built from it here.
        /// </summary>
        public virtual bool SetPriceOrQtyOrComment(string value, string field, string tyepid, string DBName)
        {
            return false;
        }

        public virtual bool SetPrices(string price, string billNumberID, string DBName)
        {
            return false;
        }

        public virtual int SetProducer(string btypeid, string fullname, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// SetPromoptype_List takes the same field pairs without billNumberID. Both return false.
        /// </summary>
        public virtual bool SetPromoptype(string typeid, string fieldValue, string fieldName, string fieldValue2, string fieldName2, string billNumberID, string DBName)
        {
            return false;
        }

        public virtual bool SetPromoptype_List(string typeid, string fieldValue, string fieldName, string fieldValue2, string fieldName2, string DBName)
        {
            return false;
        }

        public virtual bool SetPtypeqty(string pqty, string billNumberID, string DBName)
        {
            return false;
        }

        public virtual bool SetQty(string qty, string DBName)
        {
            return false;
        }

        public virtual bool TabSetMove(string Num, string Sort, string Numon, string Sorton, string DBName)
        {
            return false;
        }

        public virtual int TagsIsExitsts(string classname, string DBName)
        {
            return 0;
        }

        public virtual bool UpdataTypeName(string typename, string num, string DBName)
        {
            return false;
        }

        /// <summary>
        /// LoginID and LoginName are arrays, and Operation is not read.
        /// </summary>
        public virtual int UpdateAutoCheckInPerson(string Operation, string[] LoginID, string[] LoginName, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// Same parameters and the same 0 result as UpdateRALMEVELBankRights in the root.
        /// </summary>
        public virtual int UpdateBankRights(string EditionName, string atypeid, string zt, string userid, string DBName)
        {
            return 0;
        }

        public virtual bool updateBindingPnoneMode(string loginid, string guid, string DBName)
        {
            return false;
        }

        public virtual int UpdateBranchRights(string EditionName, string pcode, string zt, string userid, string DBName)
        {
            return 0;
        }

        public virtual int UpdateBtypeLode(string lodeusercode, string lodename, string etypeid, string lodecomment, string num, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// Returns a DataTable, not a count, and its Rows.Count is 0.
        /// </summary>
        public virtual DataTable UpdateBtypeModify(string typeid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public virtual int UpdateCommoditiesImages(string ptypeid, string nub, byte[] imageBytes, string DBName)
        {
            return 0;
        }

        public virtual int UpdateCommoditiesRights(string EditionName, string pcode, string zt, string userid, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// begindate, enddate and weeks are strings and none is parsed.
        /// </summary>
        public virtual int updatedata(string begindate, string enddate, string weeks, string DBName)
        {
            return 0;
        }

        public virtual int UpdateDealerRights(string userid, string limittype, string limitvalue, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// UpdateOne takes the same imie, VirualName and DbName. Both return false.
        /// </summary>
        public virtual bool UpdateDealersOne(string imie, string VirualName, string DbName)
        {
            return false;
        }

        public virtual bool UpdateDealersRegisterInfo(string Cusercode, string Company, string Sheng, string Shi, string RegisterType, string Person, string Tel, string Usercount, string Payfor, string banben, string id, string virtualname, string DbName)
        {
            return false;
        }

        public virtual bool UpdateDealersUserUpID(string Guid, string upid, string VirualName, string DbName)
        {
            return false;
        }

        public virtual int UpdateDealerUserRights(string LoginName, string empid, string empname, string salid, string salname, string clientid, string clientname, string password, string comment, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// sql is not executed, and 0 comes back for any text.
        /// </summary>
        public virtual int UpdateFastSetRightsGroup(string sql, string DBName)
        {
            return 0;
        }

        public virtual bool UpdateGetRegisterID(string Cusercode, string Company, string Sheng, string Shi, string RegisterType, string Person, string Tel, string Usercount, string Payfor, string banben, string id, string virtualname, string DbName)
        {
            return false;
        }

        public virtual int UpdateImage2(byte[] imageBytes, string DBName)
        {
            return 0;
        }

        public virtual int UpdateImage3(byte[] imageBytes, string DBName)
        {
            return 0;
        }

        public virtual bool UpdateImgType(string isstop, string typeusercode, string DBName)
        {
            return false;
        }

        /// <summary>
        /// sqlstr is not executed, and loginid is not read.
        /// </summary>
        public virtual int UpdateJurisdiction(string loginid, string sqlstr, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// lonLat is one string and is not split. DBName comes first.
        /// </summary>
        public virtual bool UpdateLatitudeLongitude(string DBName, string lonLat)
        {
            return false;
        }

        public virtual bool UpdateLimitGroupSet(string LimitValue, string LimitId, string Sort, string LimitType, string DBName)
        {
            return false;
        }

        public virtual bool UpdateLimitGroupSetList(string LimitValue, string LimitId, string LimitType, string DBName)
        {
            return false;
        }

        /// <summary>
        /// path is not checked for existence or form. UpdateMainLog behaves the same in the root.
        /// </summary>
        public virtual bool UpdateMainImage(string DBName, string path)
        {
            return false;
        }

        public virtual bool UpdateMainLog(string DBName, string path)
        {
            return false;
        }

        /// <summary>
        /// UpdateNoticeWithNoImage takes the same values without delimage and imageBytes. Both
        /// return 0.
        /// </summary>
        public virtual int UpdateNotice(string delimage, string noticeid, string title, string begindate, string enddate, string content, string loginid, string imageBytes, string DBName)
        {
            return 0;
        }

        public virtual int UpdateNoticeWithNoImage(string noticeid, string title, string begindate, string enddate, string content, string loginid, string DBName)
        {
            return 0;
        }

        public virtual bool UpdateOne(string imie, string VirualName, string DbName)
        {
            return false;
        }

        /// <summary>
        /// Its fourteen parameters match UpdateRegisterData, and both return false.
        /// </summary>
        public virtual bool Updatep(string type, string uniqueid, string pcid, string Cusercode, string Company, string Sheng, string Shi, string Person, string Tel, string Usercount, string PayFor, string banben, string virualname, string DbName)
        {
            return false;
        }

        public virtual int UpdatePtypeAlarmSetValue(string btypeid, string fieldValue, string fieldValue2, string type, string billnumberid, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// ERPA8Lorlania overrides this to run a stored procedure and return 1 or 0.
        /// </summary>
        public virtual int UpdateRALMEVELBankRights(string EditionName, string AtypeId, string PZT, string UserId, string DBName)
        {
            return 0;
        }

        public virtual int UpdateRALMEVELBranchRights(string EditionName, string PCode, string PZT, string UserId, string DBName)
        {
            return 0;
        }

        public virtual int UpdateRALMEVELCommoditiesRights(string EditionName, string PCode, string PZT, string UserId, string DBName)
        {
            return 0;
        }

        public virtual int UpdateRALMEVELCompaniesRights(string EditionName, string BCode, string BZT, string UserId, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// Two overloads share this name: this one takes a login id and a source id, like
        /// CopyRALMEVELBasicRights, and the other takes a price type and an operation. Both return
        /// 0 here.
        /// </summary>
        public virtual int UpdateRALMEVELPriceRights(string _LoginID, string FromID, string DBName)
        {
            return 0;
        }

        public virtual int UpdateRALMEVELPriceRights(string userid, string pricetypeid, string pricetypename, string operation, string DBName)
        {
            return 0;
        }

        public virtual int UpdateRALMEVELStaffMemberRights(string EditionName, string AtypeId, string PZT, string UserId, string DBName)
        {
            return 0;
        }

        public virtual int UpdateRALMEVELWarehousesRights(string EditionName, string SCode, string SZT, string UserId, string DBName)
        {
            return 0;
        }

        public virtual bool UpdateRegisterData(string type, string uniqueid, string pcid, string Cusercode, string Company, string Sheng, string Shi, string Person, string Tel, string Usercount, string PayFor, string banben, string virualname, string DbName)
        {
            return false;
        }

        public virtual int UpdateResolutionAddress(string btypeid, string Longitude, string Latitude, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// indexnum is a string and imagenum an int. imageBytes is not read.
        /// </summary>
        public virtual int UpdateSeal(byte[] imageBytes, string indexnum, int imagenum, string DBName)
        {
            return 0;
        }

        public virtual int UpdateSeniorCallPlanning(string billid, string etypeid, string date, string name, string DBName)
        {
            return 0;
        }

        public virtual int UpdateTags(string operation, string nub, string classname, string comment, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// tine is not parsed. UpdateTimeSpanSign takes the same argument and also returns 0.
        /// </summary>
        public virtual int UpdateTimeset(string tine, string DBName)
        {
            return 0;
        }

        public virtual int UpdateTimeSpanSign(string tine, string DBName)
        {
            return 0;
        }

        public virtual bool UpdateUserUpID(string Guid, string upid, string VirualName, string DbName)
        {
            return false;
        }

        public virtual bool UpdatSetIsHide(string isHide, string BillName, string DBName)
        {
            return false;
        }

        public virtual bool UploadImageSeals(string imgsrc, byte[] imgimageBytes, string DBName)
        {
            return false;
        }

        public virtual bool UploadImageSealsGy(string imgsrc, byte[] imgimageBytes, string DBName)
        {
            return false;
        }

        /// <summary>
        /// sort is an int here but a string in UpOrDownCustomersByLode.
        /// </summary>
        public virtual int UpOrDown(string billid, int sort, string customerid, string newcustomerid, string operation, string DBName)
        {
            return 0;
        }

        public virtual int UpOrDownCustomersByLode(string lodeid, string sort, string num, string operation, string DBName)
        {
            return 0;
        }

        /// <summary>
        /// days is not parsed, so any string, null included, gives string.Empty.
        /// </summary>
        public virtual string Week(string days)
        {
            return "";
        }
        #endregion
    }
}
