/*
 * Reads and writes phone-interface bill data in a database chosen by name, building SQL text and
 * running it through the helper from SQLDBManger.getDbHelper(DbName) as a query, scalar, existence
 * check or command. String values go into the text through SqlQuote, which doubles single quotes,
 * or through SqlLiteral. Delete by bill number binds its value as a parameter instead.
 * Insert_BillIndex first deletes the bill's YanhuoBillIndex rows, then hands a header insert and
 * the detail inserts, built by BillindexSql and BillindexListSql, to ExecuteSqlTran as one list.
 * The other methods read or remove Belrator_BillIndex rows, check VchStock in chkfilebystock, send
 * a stock bill through sql_table_cm in yanshousql, and look up or maintain BTypeCard and DType
 * rows.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using DBUtility.DBManager;
using Model;
using System.Collections.Generic;
namespace DBUtility.PhoneInterface
{
	/// <summary>
	/// 数据访问类:Belrator_BillIndex
	/// </summary>
	public partial class Belrator_BillIndex
	{
		public Belrator_BillIndex()
		{}
		#region  BasicMethod

        #region 验货是否可以录单
        /// <summary>
        /// 验货是否可以录单
        /// </summary>
        /// <param name="vchcode"></param>
        /// <returns></returns>
        public Boolean IsAcceptedByVoucherCode(string DbName, string vchcode)
        {
            // Starts false, so a missing row or any VchStock value other than exactly "Y" gives
            // false; "y" or "Y " with a trailing space also gives false.
            Boolean sh = false;
            StringBuilder strSql = new StringBuilder();
            // SqlQuote turns a code such as A'1 into 'A''1'; a null code concatenates as nothing,
            // so the query becomes VChCode =''.
            strSql.Append("SELECT VchStock FROM chkfilebystock WHERE VChCode ='" + SqlQuote(vchcode) + "'");
            // Only the first result set is taken, and only its first row is read below, so rows
            // after the first for the same voucher have no effect.
            DataTable dt_yanhuo = SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
            if (dt_yanhuo.Rows.Count > 0)
            {
                if (dt_yanhuo.Rows[0][0].ToString() == "Y")
                {// N验货不成功 Y大于0

                    sh = true;
                }

            }

            return sh;

        }
        #endregion 验货是否可以录单

        #region 同步验货
        /// <summary>
        /// 同步验货
        /// </summary>
        /// <returns></returns>
        public Boolean yanshousql(string DbName, string editionname, string vchcode, string date, string Number, string btypeid, string etypeid, string ktypeid, string ktypeid2, string inputno, string DTypeId, string InputNo1, string InputNo2, string InputNo3, string InputNo4, string InputNo5, string BranchId, string BranchId2, string Qty, string Total)
        {
            // Stays false unless the second edition group runs and the returned table starts with
            // "OK".
            Boolean sh = false;
            DataTable dt = new DataTable();
            // The edition name picks the path: the first group returns false without touching the
            // database, the second group sends the stock bill, and any other name returns false
            // through default, null included, since a null string switch falls to default.
            switch (editionname)
            {
                case "hbdt_jinxiao":
                case "hbdt_jinxiaocun":
                case "hbdt_caigou":
                case "hbdt_caigou2":
                case "mk_jinxiao":
                case "mk_xiaoshou":
                    return sh;
                case "yh_jinxiao":
                case "bl_jinxiaocun":
                case "mk_jinxiaocun":
                case "lx_jinxiao":
                case "lx_jinxiao2":
                case "yh_jinxiaocun":
                case "yh_jinxiaocun2":
                    // Holds the column values handed to sql_table_cm with the name "StockBill":
                    // the caller's values fill bill identity, date, parties, stores, input
                    // numbers, branches, quantity and total, and the rest are fixed values such as
                    // "0", "" and State "OK".
                    Dictionary<string, object> outDic = new Dictionary<string, object>();
                    outDic["VchCode"] = vchcode;
                    outDic["Date"] = date;
                    outDic["Number"] = Number;
                    outDic["Maker"] = "";
                    outDic["Summary"] = "";
                    outDic["Remarks"] = "";
                    outDic["BTypeID"] = btypeid;
                    outDic["ETypeID"] = etypeid;
                    outDic["KTypeID"] = ktypeid;
                    outDic["KTypeID2"] = ktypeid2;
                    outDic["OutTotal"] = "0";
                    outDic["ExPONo"] = "";
                    outDic["Transfer"] = "0";
                    outDic["InputNo"] = inputno;
                    outDic["Flag"] = "0";
                    outDic["SysUpDate"] = "0";
                    outDic["TransferNum"] = "0";
                    outDic["CountInput"] = "0";
                    outDic["DTypeID"] = DTypeId;
                    outDic["CTime"] = date;
                    outDic["InputNo1"] = InputNo1;
                    outDic["InputNo2"] = InputNo2;
                    outDic["InputNo3"] = InputNo3;
                    outDic["InputNo4"] = InputNo4;
                    outDic["InputNo5"] = InputNo5;
                    outDic["Flag1"] = "0";
                    outDic["Flag2"] = "0";
                    outDic["TransferTime"] = "0";
                    outDic["Summary2"] = "";
                    outDic["InterID"] = "";
                    outDic["Batch"] = "0";
                    outDic["Flag6"] = "0";
                    outDic["BranchId"] = BranchId;
                    outDic["BranchId2"] = BranchId2;
                    outDic["Flag7"] = "0";
                    outDic["Companyid"] = "0";
                    outDic["Units"] = "1";
                    outDic["StockQty"] = Qty;
                    outDic["StockTotal"] = Total;
                    outDic["ETypeID2"] = "";
                    outDic["OBTypeID"] = "";
                    outDic["CuserId"] = "";
                    outDic["CuserId2"] = "";
                    outDic["BillTypeID"] = "";
                    outDic["Checker"] = "";
                    outDic["Flag3"] = "0";
                    outDic["State"] = "OK";
                    outDic["Remark1"] = "";
                    outDic["Remark2"] = "";
                    outDic["Remark3"] = "";
                    outDic["Remark4"] = "";
                    outDic["Flag8"] = "0";
                    outDic["Flag9"] = "0";
                    // Copy returns a separate DataTable with the result's schema and rows; the
                    // table passed in is the empty one created above.
                    dt = SQLDBManger.getDbHelper(DbName).sql_table_cm("StockBill", dt, outDic).Copy();
                    break;
                default:
                    return sh;
            }
            // Success needs a row whose first cell reads exactly "OK"; an empty table or a first
            // cell of, say, "ERR" gives false.
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0].ToString() == "OK")
                {
                    sh = true;
                }
            }
            return sh;
        }
        #endregion


        #region 录入开票主表
        /// <summary>
        /// 录入开票主表
        /// </summary>
        public int Insert_BillIndex(string DbName, Model.Belrator_BillIndex model, List<Model.Belrator_BillIndex_List> modelList, string EditionName)
        {

            #region 删除验货表

            // Removes the YanhuoBillIndex rows whose Num belongs to this bill in
            // Belrator_Bill_Info; it runs as its own call ahead of ExecuteSqlTran, not inside that
            // list of statements.
            string sqlDelete = string.Format(@"DELETE YanhuoBillIndex WHERE Num in (select num from 
                                Belrator_Bill_Info where BillNumberID ='{0}')", SqlQuote(model.BillNumberID));
            int Delatere = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sqlDelete);
            #endregion 删除验货表


            // The header insert goes first and the detail inserts second; BillindexListSql puts
            // every line into one string of ';'-ended statements, so the list always has two
            // entries, the second being "" when there are no lines.
            string sqlindex = BillindexSql(model);
            string sqlindList = BillindexListSql(modelList);
            List<string> lstsql = new List<string>();
            lstsql.Add(sqlindex);
            lstsql.Add(sqlindList);
            // Whatever ExecuteSqlTran returns is converted with Convert.ToInt32; a null result
            // becomes 0.
            object obj = SQLDBManger.getDbHelper(DbName).ExecuteSqlTran(lstsql);
            if (obj == null)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt32(obj);
            }
        }
        #endregion 录入开票主表

        #region 品牌查询
        /// <summary>
        /// 品牌查询
        /// </summary>
        /// <returns></returns>
        public DataTable GetBtypecard(string DbName, string btypeid)
        {
            StringBuilder strSql = new StringBuilder();
            // Returns the code, name and level under Chinese column aliases plus two constant
            // columns, an empty text and '0'; an unknown id gives an empty table, not null.
            strSql.Append("select BTypeID 代码 ,BTypeName 类别名称,'' 处理类型,Level 级别, '0' 存货对照数量  from BTypeCard where BTypeID='" + SqlQuote(btypeid) + "'");
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
        }
        #endregion

        #region 辅助区检查品牌表
        /// <summary>
        ///  辅助区检查品牌表
        /// </summary>
        /// <param name="Btypeid"></param>
        /// <returns></returns>
        public Boolean Btypecardexists(string DbName, string Btypeid)
        {
            StringBuilder strSql = new StringBuilder();
            // Only whether a row exists matters to Exists; the selected columns do not change the
            // answer.
            strSql.Append("select Btypeid 代码 ,Btypename 类别名称, Level 级别 from BTypeCard ");
            strSql.Append("where Btypeid='" + SqlQuote(Btypeid) + "'");
            return SQLDBManger.getDbHelper(DbName).Exists(strSql.ToString());
        }
        #endregion

        #region 删除btypecard
        /// <summary>
        /// 删除btypecard
        /// </summary>
        public Boolean BtypecardDelete(string DbName, string Btypeid)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from Btypecard ");
            strSql.Append("where Btypeid='" + SqlQuote(Btypeid) + "' ");
            strSql.Append("delete from Btypecard ");
            strSql.Append("where Btypeid='" + SqlQuote(Btypeid) + "'");
            int rows = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            // True when ExecuteSql reports more than zero affected rows for the batch, false
            // otherwise.
            if (rows > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion 

        #region 品牌新增
        /// <summary>
        /// 品牌新增
        /// </summary>
        public int BtypecardAdd(string DbName, Model.Belrator_BillIndex model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into BTypeCard (BTypeId,Maker,BTypeName,Level) values (");
            strSql.Append("'" + SqlQuote(model.BillNumberID) + "','" + SqlQuote(model.BTypeID_) + "','" + SqlQuote(model.ETypeID_) + "','" + SqlQuote(model.BillDate) + "')");
            // @@identity is the last identity value inserted in the session, read back in the same
            // batch as the insert.
            strSql.Append(";select @@identity");
            object obj = SQLDBManger.getDbHelper(DbName).GetSingle(strSql.ToString());
            // A null scalar gives 0; any other value goes through Convert.ToInt32.
            if (obj == null)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt32(obj);
            }
        }
        #endregion 品牌新增

        #region 验货
        /// <summary>
        /// 验货是否可以录单
        /// </summary>
        /// <param name="vchcode"></param>
        /// <returns></returns>
        public bool IsAcceptedByVoucherCode(DbHelperSQL stock, string vchcode)
        {
            // The same Y check as the DbName overload, run on a DbHelperSQL the caller passes in
            // instead of one looked up by database name.
            Boolean sh = false;
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT VchStock FROM chkfilebystock WHERE VChCode ='" + SqlQuote(vchcode) + "'");
            DataTable dt_yanhuo = stock.Query(strSql.ToString()).Tables[0];
            if (dt_yanhuo.Rows.Count > 0)
            {
                if (dt_yanhuo.Rows[0][0].ToString() == "Y")
                {// N验货不成功 Y大于0

                    sh = true;
                }

            }

            return sh;

        }
        #endregion
        #region 取入库状态
        /// <summary>
        /// 读出开票的状态
        /// </summary>
        public string gETsTATE(string DbName, string BillNumberID)
        {
            string re = "";
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select State from Belrator_BillIndex ");
            // Rows with NULL or empty State are filtered out in SQL, so "" comes back both when
            // the bill is absent and when its State is blank.
            strSql.Append("where BillNumberID='" + SqlQuote(BillNumberID) + "'"+ " and  isnull(State,'')<>''");   //状态如果空 不代表已入库
            DataTable tb = SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
            if (tb.Rows.Count > 0)
            {
                // With no ORDER BY, which row comes first among several matches for one bill
                // number is up to the server.
                re = tb.Rows[0][0].ToString();
            }
            return re;
        }
        #endregion  入库状态
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(string DbName, string BillNumberID)
        {
            StringBuilder strSql = new StringBuilder();
            // Existence by bill number; Num is selected only so the query has a column.
            strSql.Append("select Num from Belrator_BillIndex ");
            strSql.Append("where BillNumberID='" + SqlQuote(BillNumberID) + "'");
            return SQLDBManger.getDbHelper(DbName).Exists(strSql.ToString());
        }

        #region 修改单据签收信息
        /// <summary>
        /// 修改单据签收信息
        /// </summary>
        /// <returns></returns>
        public int UpdateBill(string DbName, string Billnumberid, byte[] imageBytes)
        {
            string sqlupdate_bill = "";

            int result1 = 0;

            // The @fs placeholder stays in the text for Writre, which is given imageBytes. The
            // bill number is part of the format string and no arguments follow, so a '{' or '}' in
            // it makes string.Format throw FormatException.
            sqlupdate_bill = string.Format("UPDATE Belrator_BillIndex SET Aduit2=@fs  WHERE  BillNumberID ='" + SqlQuote(Billnumberid) + "'");

            result1 = SQLDBManger.getDbHelper(DbName).Writre(sqlupdate_bill, imageBytes);

            return result1;

        }
        #endregion 修改单据签收信息


        /// <summary>
        /// 删除一条数据
        /// </summary>
        /// <param name="Num"></param>
        /// <returns></returns>
        public bool Delete(string DbName, int Num)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from Belrator_BillIndex ");
            // Num is an int, so it goes into the text as plain digits without quotes.
            strSql.Append(" where Num=" + Num + "");
            int rows = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            // True when at least one row is reported deleted; a Num that matches nothing gives
            // false.
            if (rows > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool Delete(string DbName, string BillNumberID)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from Belrator_BillIndex ");
            // The bill number is bound as a VarChar parameter rather than quoted into the text.
            strSql.Append(" where BillNumberID=@BillNumberID ");
            SqlParameter[] parameters = {
					new SqlParameter("@BillNumberID", SqlDbType.VarChar)			};
            parameters[0].Value = BillNumberID;

            int rows = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString(), parameters);
            if (rows > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 批量删除数据
        /// </summary>
        public bool DeleteList(string DbName, string Numlist)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from Belrator_BillIndex ");
            // Numlist goes through Belrator_BillIndex_List.QuoteList and is matched against
            // BillNumberID, not Num.
            strSql.Append(" where BillNumberID in (" + Belrator_BillIndex_List.QuoteList(Numlist) + @")  ");
            int rows = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            if (rows > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public Model.Belrator_BillIndex GetModel(string DbName, int Num)
        {

            StringBuilder strSql = new StringBuilder();
            // At most one row is read, chosen by Num; when none matches the method returns null
            // rather than an empty model.
            strSql.Append("select top 1 ");
            strSql.Append("Num,BillNumberID,LoginId,LoginName,UserTypeID,UserFullName,LoginDate,BillDate,BillType,BillTypeid,BTypeID,KTypeID,KTypeID2,ETypeID,DTypeid,PreferenceMoney,PayATypeID,PayATypeName ,PayMoney,PriceTrack,LISTUnit,LISTNum,Remarks,State ");
            strSql.Append("from Belrator_BillIndex ");
            strSql.Append(" where Num=" + Num + "");

            Model.Belrator_BillIndex model = new Model.Belrator_BillIndex();
            DataSet ds = SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
            if (ds.Tables[0].Rows.Count > 0)
            {
                // A NULL column comes back as DBNull.Value, whose ToString is "", so each check
                // leaves the property at its default and copies only non-empty values.
                if (ds.Tables[0].Rows[0]["Num"] != null && ds.Tables[0].Rows[0]["Num"].ToString() != "")
                {
                    model.Num = ds.Tables[0].Rows[0]["Num"].ToString();
                }
                if (ds.Tables[0].Rows[0]["BillNumberID"] != null && ds.Tables[0].Rows[0]["BillNumberID"].ToString() != "")
                {
                    model.BillNumberID = ds.Tables[0].Rows[0]["BillNumberID"].ToString();
                }
                if (ds.Tables[0].Rows[0]["LoginId"] != null && ds.Tables[0].Rows[0]["LoginId"].ToString() != "")
                {
                    model.LoginId = ds.Tables[0].Rows[0]["LoginId"].ToString();
                }
                if (ds.Tables[0].Rows[0]["LoginName"] != null && ds.Tables[0].Rows[0]["LoginName"].ToString() != "")
                {
                    model.LoginName = ds.Tables[0].Rows[0]["LoginName"].ToString();
                }
                if (ds.Tables[0].Rows[0]["UserTypeID"] != null && ds.Tables[0].Rows[0]["UserTypeID"].ToString() != "")
                {
                    model.UserTypeID = ds.Tables[0].Rows[0]["UserTypeID"].ToString();
                }
                if (ds.Tables[0].Rows[0]["UserFullName"] != null && ds.Tables[0].Rows[0]["UserFullName"].ToString() != "")
                {
                    model.UserFullName = ds.Tables[0].Rows[0]["UserFullName"].ToString();
                }
                if (ds.Tables[0].Rows[0]["LoginDate"] != null && ds.Tables[0].Rows[0]["LoginDate"].ToString() != "")
                {
                    model.LoginDate = ds.Tables[0].Rows[0]["LoginDate"].ToString();
                }
                if (ds.Tables[0].Rows[0]["BillDate"] != null && ds.Tables[0].Rows[0]["BillDate"].ToString() != "")
                {
                    model.BillDate = ds.Tables[0].Rows[0]["BillDate"].ToString();
                }
                if (ds.Tables[0].Rows[0]["BillType"] != null && ds.Tables[0].Rows[0]["BillType"].ToString() != "")
                {
                    model.BillType = ds.Tables[0].Rows[0]["BillType"].ToString();
                }
                if (ds.Tables[0].Rows[0]["BillTypeID"] != null && ds.Tables[0].Rows[0]["BillTypeID"].ToString() != "")
                {
                    model.BillTypeID = ds.Tables[0].Rows[0]["BillTypeID"].ToString();
                }
                if (ds.Tables[0].Rows[0]["BTypeID"] != null && ds.Tables[0].Rows[0]["BTypeID"].ToString() != "")
                {
                    // Several columns land in underscored properties, for example BTypeID in
                    // BTypeID_, and Remarks lands in Comment.
                    model.BTypeID_ = ds.Tables[0].Rows[0]["BTypeID"].ToString();
                }
                if (ds.Tables[0].Rows[0]["KTypeID"] != null && ds.Tables[0].Rows[0]["KTypeID"].ToString() != "")
                {
                    model.KTypeID_ = ds.Tables[0].Rows[0]["KTypeID"].ToString();
                }
                if (ds.Tables[0].Rows[0]["KTypeID2"] != null && ds.Tables[0].Rows[0]["KTypeID2"].ToString() != "")
                {
                    model.KTypeID2_ = ds.Tables[0].Rows[0]["KTypeID2"].ToString();
                }
                if (ds.Tables[0].Rows[0]["ETypeID"] != null && ds.Tables[0].Rows[0]["ETypeID"].ToString() != "")
                {
                    model.ETypeID_ = ds.Tables[0].Rows[0]["ETypeID"].ToString();
                }
                if (ds.Tables[0].Rows[0]["DTypeid"] != null && ds.Tables[0].Rows[0]["DTypeid"].ToString() != "")
                {
                    model.DTypeID_ = ds.Tables[0].Rows[0]["DTypeid"].ToString();
                }
                if (ds.Tables[0].Rows[0]["PreferenceMoney"] != null && ds.Tables[0].Rows[0]["PreferenceMoney"].ToString() != "")
                {
                    model.PreferenceMoney = ds.Tables[0].Rows[0]["PreferenceMoney"].ToString();
                }
                if (ds.Tables[0].Rows[0]["PayATypeID"] != null && ds.Tables[0].Rows[0]["PayATypeID"].ToString() != "")
                {
                    model.PayATypeID_ = ds.Tables[0].Rows[0]["PayATypeID"].ToString();
                }
                if (ds.Tables[0].Rows[0]["PayATypeName"] != null && ds.Tables[0].Rows[0]["PayATypeName"].ToString() != "")
                {
                    model.PayATypeName = ds.Tables[0].Rows[0]["PayATypeName"].ToString();
                }
                if (ds.Tables[0].Rows[0]["PayMoney"] != null && ds.Tables[0].Rows[0]["PayMoney"].ToString() != "")
                {
                    model.PayMoney = ds.Tables[0].Rows[0]["PayMoney"].ToString();
                }
                if (ds.Tables[0].Rows[0]["PriceTrack"] != null && ds.Tables[0].Rows[0]["PriceTrack"].ToString() != "")
                {
                    model.PriceTrack = ds.Tables[0].Rows[0]["PriceTrack"].ToString();
                }
                if (ds.Tables[0].Rows[0]["Remarks"] != null && ds.Tables[0].Rows[0]["Remarks"].ToString() != "")
                {
                    model.Comment = ds.Tables[0].Rows[0]["Remarks"].ToString();
                }
                if (ds.Tables[0].Rows[0]["State"] != null && ds.Tables[0].Rows[0]["State"].ToString() != "")
                {
                    model.State = ds.Tables[0].Rows[0]["State"].ToString();
                }
                return model;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataSet GetList(string DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select Num,BillNumberID,LoginId,LoginName,UserTypeID,UserFullName,LoginDate,BillDate,BillType,BillTypeid,BTypeID,KTypeID,KTypeID2,ETypeID,DTypeid,PreferenceMoney,PayATypeID,PayATypeName ,PayMoney,PriceTrack,LISTUnit,LISTNum,Remarks,Photo,HBdStockCheck,HBdYHClerkAduit,HBdYHAduit,HBdYHBranchAduit,HBdYHBranchAduitType,Aduit1,Aduit2,Aduit3,State,PrintCount,WarehousingState,CITYCONTROL,DeliveryAddress,GradeT ");
            strSql.Append(" FROM Belrator_BillIndex ");
            // strWhere is appended as raw SQL after "where", so it must be a complete condition
            // without the keyword; blank or whitespace means no filter, and null throws at Trim.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
        }

        /// <summary>
        /// 获得前几行数据
        /// </summary>
        public DataSet GetList(string DbName, int Top, string strWhere, string filedOrder)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ");
            // A Top of 0 or less leaves out TOP and returns every matching row; Top 10 gives
            // "select  top 10 Num,...".
            if (Top > 0)
            {
                strSql.Append(" top " + Top.ToString());
            }
            strSql.Append(" Num,BillNumberID,LoginId,LoginName,UserTypeID,UserFullName,LoginDate,BillDate,BillType,BillTypeid,BTypeID,KTypeID,KTypeID2,ETypeID,DTypeid,PreferenceMoney,PayATypeID,PayATypeName ,PayMoney,PriceTrack,LISTUnit,LISTNum,Remarks,Photo,Aduit1,Aduit2,Aduit3 ");
            strSql.Append(" FROM Belrator_BillIndex ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // ORDER BY is always written, so filedOrder must name at least one column. This
            // overload returns fewer columns than GetList(DbName, strWhere): State and the columns
            // after Aduit3 there are absent.
            strSql.Append(" order by " + filedOrder);
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
        }

        /// <summary>
        /// 获取记录总数
        /// </summary>
        public int GetRecordCount(string DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            // Counts matching rows; strWhere follows the same rules as in GetList.
            strSql.Append("select count(1) FROM Belrator_BillIndex ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // A null scalar gives 0; otherwise the count is converted with Convert.ToInt32.
            object obj = SQLDBManger.getDbHelper(DbName).GetSingle(strSql.ToString());
            if (obj == null)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt32(obj);
            }
        }

        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        public DataSet GetListByPage(string DbName, string strWhere, string orderby, int startIndex, int endIndex)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT * FROM ( ");
            strSql.Append(" SELECT ROW_NUMBER() OVER (");
            // orderby is prefixed with "T.", so only its first column gets the alias: "Num desc"
            // becomes "order by T.Num desc". Blank falls back to BillNumberID descending, and null
            // throws at Trim.
            if (!string.IsNullOrEmpty(orderby.Trim()))
            {
                strSql.Append("order by T." + orderby);
            }
            else
            {
                strSql.Append("order by T.BillNumberID desc");
            }
            strSql.Append(")AS Row, T.*  from Belrator_BillIndex T ");
            if (!string.IsNullOrEmpty(strWhere.Trim()))
            {
                // The filter sits inside the subquery, so rows are numbered after filtering and
                // the page is taken from the filtered set.
                strSql.Append(" WHERE " + strWhere);
            }
            strSql.Append(" ) TT");
            // ROW_NUMBER starts at 1 and BETWEEN includes both ends: startIndex 11 and endIndex 20
            // return rows 11 to 20, ten rows, each with an extra Row column ahead of the table's
            // columns.
            strSql.AppendFormat(" WHERE TT.Row between {0} and {1}", startIndex, endIndex);
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
        }

        #endregion  BasicMethod

        /// <summary>
        /// 获取billTypeid
        /// </summary>
        /// <param name="typeid"></param>
        /// <returns></returns>
        public string GetDtypeId(string DbName, string typeid)
        {
            string dtypeId = string.Empty;
            // Looks up DType by TypeId and returns the first DTypeId found, or "" when nothing
            // matches.
            string sql = "select DTypeId from DType where TypeId='" + SqlQuote(typeid) + "'";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                dtypeId = dt.Rows[0][0].ToString();
            }

            return dtypeId;
        }

        private static string SqlQuote(string value)
        {
            // Doubles each single quote so the value stays inside a '...' literal: it's becomes
            // it''s. Null stays null, and string concatenation then writes nothing between the
            // quotes, giving ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// The value as a quoted SQL literal, NULL for null. Insert_BillIndex hands its statements
        /// to ExecuteSqlTran as text, so the values are written into the text.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            // "a'b" becomes N'a''b' and null becomes the bare keyword NULL, so a missing model
            // field is stored as NULL rather than an empty string; the N prefix makes it a Unicode
            // literal so Chinese text survives.
            return value == null ? "NULL" : "N'" + SqlQuote(value) + "'";
        }

        /// <summary>
        /// The insert of the bill's header row into Belrator_BillIndex (Num is the table's own key).
        /// </summary>
        private static string BillindexSql(Model.Belrator_BillIndex model)
        {
            // 21 values in the same order as the 21 columns below; adding or moving a column means
            // adding or moving its value at the same position. Each value is sent as a string
            // literal, so the server converts it to the column's type.
            string[] values = { model.BillNumberID, model.LoginId, model.LoginName, model.UserTypeID, model.UserFullName, model.LoginDate, model.BillDate, model.BillType, model.BillTypeID, model.BTypeID_, model.KTypeID_, model.KTypeID2_, model.ETypeID_, model.DTypeID_, model.PreferenceMoney, model.PayATypeID_, model.PayATypeName, model.PayMoney, model.PriceTrack, model.Comment, model.State };
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into Belrator_BillIndex (BillNumberID,LoginId,LoginName,UserTypeID,UserFullName,LoginDate,BillDate,BillType,BillTypeid,BTypeID,KTypeID,KTypeID2,ETypeID,DTypeid,PreferenceMoney,PayATypeID,PayATypeName,PayMoney,PriceTrack,Remarks,State) values (");
            // ConvertAll runs SqlLiteral on each value, and Join separates the literals with
            // commas.
            strSql.Append(string.Join(",", Array.ConvertAll(values, SqlLiteral)));
            strSql.Append(")");
            return strSql.ToString();
        }

        /// <summary>
        /// The inserts of the bill's detail lines into Belrator_BillIndex_List, one statement a
        /// line; "" when there is no line.
        /// </summary>
        private static string BillindexListSql(List<Model.Belrator_BillIndex_List> modelList)
        {
            StringBuilder strSql = new StringBuilder();
            // A null list is treated as empty, so the method returns "" and no detail insert is
            // written.
            foreach (Model.Belrator_BillIndex_List item in modelList ?? new List<Model.Belrator_BillIndex_List>())
            {
                // 16 values match the 16 columns in the insert by position.
                string[] values = { item.BillNumberID, item.DetailRowID, item.DetailType_, item.PTypeID_, item.PTypeName, item.KTypeID_, item.KTypeID2_, item.UnitID_, item.UintNum, item.UintName, item.UintRate, item.PDAQty, item.PDAPrice, item.PDADiscount, item.PDADistPrice, item.Comment };
                strSql.Append("insert into Belrator_BillIndex_List (BillNumberID,DetailRowID,DetailType_,PTypeID_,PTypeName,KTypeID_,KTypeID2_,UnitID_,UintNum,UintName,UintRate,PDAQty,PDAPrice,PDADiscount,PDADistPrice,Comment) values (");
                strSql.Append(string.Join(",", Array.ConvertAll(values, SqlLiteral)));
                // Each insert ends with ';' so the lines chain in one string: two lines give
                // "insert ...(...);insert ...(...);".
                strSql.Append(");");
            }
            return strSql.ToString();
        }
	}
}
