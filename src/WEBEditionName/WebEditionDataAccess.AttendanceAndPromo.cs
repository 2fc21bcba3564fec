/*
 * Reads and writes attendance settings and promotion bill detail data by building SQL text and
 * running it through SQLDBManger.getDbHelper(DBName), so each call targets the database named by
 * its DBName argument and no state is kept between calls. Attendance settings live in CA_Setting,
 * where the row with id 1 is the one updated. Promotion details sit in tables keyed by
 * BillNumberId and are removed by setting IsDelete to 'true' rather than deleting rows. The paged
 * readers first ensure their table exists, then add any newly selected ids to the bill, then count
 * the live rows and return one page. Caller values are passed through EscapeSql before being
 * placed between single quotes in the SQL.
 */
using System;
using System.Data;
using System.Text;
using Model;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 服装网络零售商
    /// </summary>
    public partial class WebEditionDataAccess : BaseWEBEditionName
    {
        #region 考勤相关设置

        /// <summary>
        /// Saves the whole attendance configuration in one statement and returns true when the
        /// statement reports more than zero affected rows. Every setting is stored as text and
        /// UpdateTime is stamped from the local clock.
        /// </summary>
        public override bool SaveAttendanceData(string KaoqinWeeks, string KaoqinBeginTime, string KaoqinEndTime, string KaoqinLAteTime,
            string KaoqinLAteTime2, string KaoqinoverTime, string KaoqinoverTime2, string Kaoqincompanyaddress, string kaoqincompanylat, string Kaoqinrange, string ifPhoto, string DBName)
        {
            bool isSucess = false;
            string sqlParam = @"SELECT id from CA_Setting";
            // Only the first row read back is checked below, so any other rows in CA_Setting do
            // not affect which branch runs.
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sqlParam).Tables[0];
            string sql = string.Empty;
            // The settings row has id 1: when the first row read back is that row it is updated,
            // otherwise a settings row is inserted. If CA_Setting has no rows, Rows[0] throws, so
            // at least one row must exist before this call.
            if (dt.Rows[0][0].ToString() != "1")
            {
                // The column list is in a different order from the method's parameters, but each
                // value is placed in the same position as its column, so KaoqinEndTime comes
                // second and KaoqinBeginTime ninth.
                sql = "INSERT INTO CA_Setting(" +
                    "KaoqinWeeks," +
                    "KaoqinEndTime," +
                    "KaoqinLAteTime," +
                    "KaoqinLAteTime2," +
                    "KaoqinoverTime," +
                    "KaoqinoverTime2," +
                    "Kaoqincompanyaddress," +
                    "kaoqincompanylat," +
                    "KaoqinBeginTime," +
                    "UpdateTime," +
                    "Kaoqinrange," +
                    "ifPhoto)" +
                    "values(" +
                    "'" + EscapeSql(KaoqinWeeks) + "','" +
                    EscapeSql(KaoqinEndTime) + "','" +
                    EscapeSql(KaoqinLAteTime) + "','" +
                    EscapeSql(KaoqinLAteTime2) + "','" +
                    EscapeSql(KaoqinoverTime) + "','" +
                    EscapeSql(KaoqinoverTime2) + "','" +
                    EscapeSql(Kaoqincompanyaddress) + "','" +
                    EscapeSql(kaoqincompanylat) + "','" +
                    EscapeSql(KaoqinBeginTime) + "','" +
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "','" +
                    EscapeSql(Kaoqinrange) + "','" +
                    EscapeSql(ifPhoto) + "')";
                // The return value reports only whether the insert changed a row. The new row's id
                // is not read back.
                isSucess = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
            }
            else
            {
                // Writes the same twelve columns as the insert branch, always to the row with id
                // 1.
                sql = "Update CA_Setting set " +
                                    "KaoqinWeeks='" + EscapeSql(KaoqinWeeks) + "', " +
                                    "KaoqinEndTime='" + EscapeSql(KaoqinEndTime) + "', " +
                                    "KaoqinLAteTime='" + EscapeSql(KaoqinLAteTime) + "', " +
                                    "KaoqinLAteTime2='" + EscapeSql(KaoqinLAteTime2) + "', " +
                                    "KaoqinoverTime='" + EscapeSql(KaoqinoverTime) + "', " +
                                    "KaoqinoverTime2='" + EscapeSql(KaoqinoverTime2) + "', " +
                                    "Kaoqincompanyaddress='" + EscapeSql(Kaoqincompanyaddress) + "', " +
                                    "kaoqincompanylat='" + EscapeSql(kaoqincompanylat) + "', " +
                                    "KaoqinBeginTime='" + EscapeSql(KaoqinBeginTime) + "', " +
                                    "UpdateTime='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "', " +
                                    "Kaoqinrange='" + EscapeSql(Kaoqinrange) + "', " +
                                    "ifPhoto='" + EscapeSql(ifPhoto) + "'" +
                                    " where id=1 ";
                isSucess = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
            }

            return isSucess;
        }

        /// <summary>
        /// 更新经纬度
        /// </summary>
        /// <param name="lonLat"></param>
        /// <returns></returns>
        public override bool UpdateLatitudeLongitude(string DBName, string lonLat)
        {
            // Only the first cell of this query is used, which is the id of the first row
            // returned.
            string sqlsz = "SELECT id from CA_Setting";
            string sql = string.Empty;
            //是否有数据
            bool issz = Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlsz)) > 0;
            // Convert.ToInt32 gives 0 for a null first cell, so an empty table leads to the insert
            // branch. Any positive id leads to an update of the row with id 1, even when the id
            // read was not 1.
            if (issz)
            {
                sql = string.Format("Update CA_Setting set latitudeLongitude='{0}' where id='1' ", EscapeSql(lonLat));
            }
            else
            {
                // The new row sets only latitudeLongitude and UpdateTime. Its other columns take
                // whatever defaults CA_Setting defines.
                sql = string.Format("INSERT INTO CA_Setting(latitudeLongitude,UpdateTime) values('{0}','{1}') ", EscapeSql(lonLat), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// 获取考勤设置
        /// </summary>
        /// <returns></returns>
        public override DataTable GetAttendanceSetting(string DBName)
        {
            // Returns every column of every row, so callers that expect one settings row must pick
            // it out themselves.
            string sqlsz = "SELECT * from CA_Setting";
            return SQLDBManger.getDbHelper(DBName).Query(sqlsz).Tables[0];
        }

        #endregion

        #region 提成折扣报表

        /// <summary>
        /// Creates the Promo_Btype table on first use. It checks sysobjects for a user table (type
        /// 'U') with that name and, if found, returns before issuing any DDL.
        /// </summary>
        public bool CreatePromoBtype(string DBName)
        {
            var sqlCreateBtype = new StringBuilder();
            string mysql = "SELECT name FROM sysobjects WHERE name='Promo_Btype' AND type='U'";
            string bcount = "0";
            bcount = SQLDBManger.getDbHelper(DBName).GetFirstCell(mysql).ToString();
            if (bcount == "1")
                return true;
            sqlCreateBtype = new StringBuilder();
            // Non-key columns default to zero or to an empty string, so an insert that names only
            // a few columns still produces a complete row.
            sqlCreateBtype.Append(@"set ansi_nulls on
                                        set quoted_identifier on
                                        create table Promo_Btype ( 
                                        bTypeID [uniqueidentifier] not null Default('00000000-0000-0000-0000-000000000000'),
                                        BillNumberId [uniqueidentifier] not null Default('00000000-0000-0000-0000-000000000000'),
                                        BType [nvarchar] (200) not null default (''),
                                        Amount int not null default (0),
                                        Sales decimal (18,2) not null default (0),
                                        DiscountPy float not null default (0),
                                        PyAmount decimal (18,2) not null default (0))");
            // The DDL result is not checked, so the method returns true whether or not the create
            // ran.
            int result = SQLDBManger.getDbHelper(DBName).ExecuteSql(sqlCreateBtype.ToString());

            return true;
        }

        public override DataTable GetPromoRule(string ptypeId, string strDateLD, string endDateLD, string strDateCX, string endDateCX, int pageSize, int page, ref int counts, string DBName)
        {
            var table = new DataTable();

            return table;
        }

        #endregion

        #region 税期调整相关操作

        public override bool ImportPeriodPromotionData(string billCode, string staDate, string endDate1, string btypeids, string LoginId, string DBName)
        {
            return false;
        }

        public override bool DelPrmnotionData(string Id, string DBName)
        {
            // Soft-deletes a promotion bill. The bill row gets IsDelete='true', an empty DelUserId
            // and the current local time. The statements that follow flag the matching detail rows
            // in four tables by BillNumberId, and all five statements are sent as one batch.
            string sql = string.Format("update Promo_BillNum set IsDelete='{0}'," +
                "DelUserId='{1}',DelDate='{2}' WHERE ID='{3}' ", "true",
                string.Empty, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), EscapeSql(Id));
            sql += string.Format("update Promo_PtypeD set IsDelete='true' WHERE BillNumberId='{0}' ", EscapeSql(Id));
            sql += string.Format("update Promo_Btype set IsDelete='true' WHERE BillNumberId='{0}' ", EscapeSql(Id));
            sql += string.Format("update Promo_Stock set IsDelete='true' WHERE BillNumberId='{0}' ", EscapeSql(Id));
            sql += string.Format("update Promo_CouponIssuedM set IsDelete='true' WHERE BillNumberId='{0}' ", EscapeSql(Id));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// 获取最大单据号
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override DataTable GetMaxBIllcode(string type, string DBName)
        {
            // BillCode is compared as text in descending order, so 'P0010' ranks above 'P0009'.
            // Codes of different lengths can sort out of numeric order, for example 'P99' ranks
            // above 'P100'. The result has zero rows when no live bill of that type exists.
            string sqlMax = string.Format("select top(1) BillCode from Promo_BillNum" +
                " WHERE  IsDelete = 'false'  and billType='{0}' ORDER BY BillCode DESC", EscapeSql(type));
            return SQLDBManger.getDbHelper(DBName).Query(sqlMax).Tables[0];
        }

        #endregion

        /// <summary>
        /// 添加品牌
        /// </summary>
        public bool GetNoClient(string btypeid, string billNid, string DBName)
        {
            try
            {
                string btypeids = btypeid;
                // The input holds entries separated by ';', each of the form id,text, and only the
                // part before the first ',' is used. For example "A1,Brand;B2,Other" gives ids A1
                // and B2. An entry with no ',', including the empty entry after a trailing ';',
                // makes Substring throw, and the catch then returns false.
                string[] btypeidS = btypeids.Split(';');

                string sqlIns = "SELECT * FROM  (";
                for (int i = 0; i < btypeidS.Length; i++)
                {
                    string id = btypeidS[i].Substring(0, btypeidS[i].IndexOf(','));
                    if (string.IsNullOrEmpty(id))
                    {
                        // An entry that starts with ',' has an empty id and becomes the literal
                        // '0' instead of a real id.
                        sqlIns += string.Format(" select '{0}' bTypeID ", 0);
                    }
                    else
                    {
                        // Only the first entry is written without UNION ALL, so the ids form one
                        // derived table named TEMP.
                        if (i == 0)
                        {
                            sqlIns += string.Format(" select '{0}' bTypeID", EscapeSql(id));
                        }
                        else
                        {
                            sqlIns += string.Format(" UNION ALL select '{0}' bTypeID ", EscapeSql(id));
                        }
                    }

                }

                sqlIns += ") TEMP ";
                //去除款号已存在的数据
                sqlIns += " WHERE bTypeID NOT IN (SELECT BTypeID FROM Promo_Btype where BillNumberId='" + EscapeSql(billNid) + "')";
                DataTable dtNo = SQLDBManger.getDbHelper(DBName).Query(sqlIns).Tables[0];

                // Nothing new to add counts as success, so the caller goes on to read the page.
                if (dtNo == null || dtNo.Rows.Count < 1)
                {
                    return true;
                }
                string sqlNO = string.Empty;
                for (int i = 0; i < dtNo.Rows.Count; i++)
                {
                    // All inserts are joined into one batch. Placeholders {3} and {2} swap the
                    // code and name arguments so that Code receives the code value and Name
                    // receives the name value.
                    sqlNO = sqlNO + string.Format(@" insert into [Promo_Btype] (BillNumberId,BTypeID,Code,Name) values
                    ('{0}','{1}','{3}','{2}')", EscapeSql(billNid), EscapeSql(Convert.ToString(dtNo.Rows[i]["bTypeID"])),
                       EscapeSql(Convert.ToString(dtNo.Rows[i]["name"])), EscapeSql(Convert.ToString(dtNo.Rows[i]["code"])));
                }
                // Any exception raised while building or running the SQL is swallowed by the catch
                // below and reported as false.
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlNO) > 0;
            }
            catch { return false; }
        }

        public override DataTable GetPromoBtype(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            // Ensures Promo_Btype exists before it is read or written. The returned flag is not
            // used.
            bool s = CreatePromoBtype(DBName);
            if (!string.IsNullOrEmpty(btypeid))
            {
                // When adding ids fails, an empty DataTable is returned and count keeps whatever
                // value the caller passed in.
                if (!GetNoClient(btypeid, billNid, DBName))
                {
                    return new DataTable();
                }
            }

            // Pages with row_number over bTypeID. With pagesize 20 and page 3, rows 41 to 60 are
            // returned. Ids with no match in BasicData.dbo.Basic_BType produce a null b.Name, and
            // a stored name of '全部' is returned as '全部'.
            string sqlText = string.Format(" select * FROM(" +
                " Select row_number() over( ORDER BY a.bTypeID) as rowNumber,a.Id,case b.Name when null then '全部'" +
                " when '全部' then '全部' else b.Name end bTypeName,a.Amount,a.Sales,a.DiscountPy,a.PyAmount" +
                " from Promo_Btype a left join BasicData.dbo.Basic_BType b on " +
                " b.Id=a.bTypeID WHERE a.IsDelete='false' and a.BillNumberId='{2}') t where rowNumber between({1}-1)*{0}+1 and {1}*{0}",
                 pagesize, page, EscapeSql(billNid));

            // The count uses the same IsDelete and BillNumberId filter as the page query, so count
            // is the total number of live rows across all pages.
            string sqlCount = string.Format("SELECT COUNT(*) FROM Promo_Btype where IsDelete='false' and BillNumberId='{0}'", EscapeSql(billNid));

            count = Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCount));

            return SQLDBManger.getDbHelper(DBName).Query(sqlText).Tables[0];
        }

        public override bool DelPromoBtypeByID(string btypeid, string billnumberId, string DBName)
        {
            // Matches on the row's own id column, which GetPromoBtype returns as Id, and not on
            // bTypeID. The BillNumberId condition limits the update to rows of that bill.
            string sql = string.Format("update Promo_Btype set IsDelete='true' where id='{0}' and BillNumberId='{1}'",
                EscapeSql(btypeid), EscapeSql(billnumberId));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }


        #region 商品

        /// <summary>
        /// Follows the same check-then-create pattern as CreatePromoBtype, but for Promo_Stock,
        /// whose key column is StockID and whose text column is StockNumber.
        /// </summary>
        public bool CreatPromoStock(string DBName)
        {
            var sqlCreateBtype = new StringBuilder();
            string mysql = "SELECT name FROM sysobjects WHERE name='Promo_Stock' AND type='U'";
            string bcount = "0";
            bcount = SQLDBManger.getDbHelper(DBName).GetFirstCell(mysql).ToString();
            if (bcount == "1")
                return true;
            sqlCreateBtype = new StringBuilder();
            sqlCreateBtype.Append(@"set ansi_nulls on
                                        set quoted_identifier on
                                        create table Promo_Stock ( 
                                        StockID [uniqueidentifier] not null Default('00000000-0000-0000-0000-000000000000'),
                                        BillNumberId [uniqueidentifier] not null Default('00000000-0000-0000-0000-000000000000'),
                                        StockNumber [nvarchar] (200) not null default (''),
                                        Amount int not null default (0),
                                        Sales decimal (18,2) not null default (0),
                                        DiscountPy float not null default (0),
                                        PyAmount decimal (18,2) not null default (0))");
            // The DDL runs through ExcueNoQuery here rather than ExecuteSql, and its result is
            // ignored, so true is returned either way.
            int result = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlCreateBtype.ToString());
            return true;
        }

        /// <summary>
        /// 添加商品
        /// </summary>
        public bool GetNotStock(string btypeid, string billNid, string DBName)
        {
            try
            {
                string btypeids = btypeid;
                // Uses the same id,text;id,text input format as GetNoClient. Only the text before
                // each first ',' is used, and an entry with no ',' ends in the catch with false.
                string[] btypeidS = btypeids.Split(';');

                string sqlIns = "SELECT * FROM  (";
                for (int i = 0; i < btypeidS.Length; i++)
                {
                    string id = btypeidS[i].Substring(0, btypeidS[i].IndexOf(','));
                    if (string.IsNullOrEmpty(id))
                    {
                        sqlIns += string.Format(" select '{0}' StockID ", 0);
                    }
                    else
                    {
                        if (i == 0)
                        {
                            sqlIns += string.Format(" select '{0}' StockID ", EscapeSql(id));
                        }
                        else
                        {
                            sqlIns += string.Format(" UNION ALL select '{0}' StockID", EscapeSql(id));
                        }
                    }

                }
                sqlIns += ") TEMP ";
                //去除款号已存在的数据
                sqlIns += " WHERE StockID NOT IN (SELECT StockID FROM Promo_Stock where BillNumberId='" + EscapeSql(billNid) + "')";
                DataTable dtNo = SQLDBManger.getDbHelper(DBName).Query(sqlIns).Tables[0];
                if (dtNo == null || dtNo.Rows.Count < 1)
                {
                    return true;
                }
                string sqlNO = string.Empty;
                for (int i = 0; i < dtNo.Rows.Count; i++)
                {
                    // The row values go to Promo_Stock's Number and Name columns, again with the
                    // {3}/{2} swap so that Number gets the code value.
                    sqlNO = sqlNO + string.Format(@" insert into [Promo_Stock] (BillNumberId,StockID,Number,Name) values
                    ('{0}','{1}','{3}','{2}')", EscapeSql(billNid), EscapeSql(Convert.ToString(dtNo.Rows[i]["StockID"])),
                       EscapeSql(Convert.ToString(dtNo.Rows[i]["name"])), EscapeSql(Convert.ToString(dtNo.Rows[i]["code"])));
                }
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlNO) > 0;
            }
            catch { return false; }
        }

        public override DataTable GetPromoStock(string btypeid, string billNid, int pagesize, int page, ref int count, string DBName)
        {
            // Ensures Promo_Stock exists, then optionally adds ids, counts and pages, in the same
            // order and with the same failure handling as GetPromoBtype.
            bool s = CreatPromoStock(DBName);
            if (!string.IsNullOrEmpty(btypeid))
            {
                if (!GetNotStock(btypeid, billNid, DBName))
                {
                    return new DataTable();
                }
            }

            // Product names come from GoodsInfo.dbo.Data_Product joined on Id = StockID. The
            // result still labels the name column bTypeName, so callers can read both paged lists
            // with the same column names.
            string sqlText = string.Format(" select * FROM(" +
                " Select row_number() over( ORDER BY a.StockID) as rowNumber,a.Id,case b.Name when null then '全部' " +
                " when '全部'then '全部'else b.Name end bTypeName,a.Amount,a.Sales,a.DiscountPy,a.PyAmount" +
                " from Promo_Stock a left join (select bd.Id,bd.Name from GoodsInfo.dbo.Data_Product bd ) b" +
                " on  b.Id = a.StockID WHERE a.IsDelete='false'  and a.BillNumberId='{2}') t where rowNumber between({1}-1)*{0}+1 and {1}*{0}",
                 pagesize, page, EscapeSql(billNid));

            string sqlCount = string.Format("SELECT COUNT(*) FROM Promo_Stock where IsDelete='false' and BillNumberId='{0}'", EscapeSql(billNid));

            count = Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCount));

            return SQLDBManger.getDbHelper(DBName).Query(sqlText).Tables[0];
        }

        public override bool DelPromoStockByID(string typeid, string billNumberID, string DBName)
        {
            // Unlike DelPromoBtypeByID, this matches on StockID, so every live row of that product
            // on the bill is flagged deleted.
            string sql = string.Format("update Promo_Stock set IsDelete='true' where StockID='{0}' and BillNumberId='{1}'",
                EscapeSql(typeid), EscapeSql(billNumberID));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        #endregion


        #region 提成计算表-供应商

        /// <summary>
        /// Creates the Promo_PtypeD detail table used for per-supplier commission figures, unless
        /// sysobjects already lists a user table with that name.
        /// </summary>
        public bool CreatePromoPtype(string DBName)
        {
            var sqlCreateBtype = new StringBuilder();
            string mysql = "SELECT name FROM sysobjects WHERE name='Promo_PtypeD' AND type='U'";
            string bcount = "0";
            bcount = SQLDBManger.getDbHelper(DBName).GetFirstCell(mysql).ToString();
            if (bcount == "1")
                return true;
            sqlCreateBtype = new StringBuilder();
            // MachineNumber and CanPlay have no default, so every insert into Promo_PtypeD must
            // supply them. Time defaults to sysdatetimeoffset() through the named constraint
            // DF_AllCountSales, and because constraint names must be unique within a schema,
            // another constraint already using that name stops the create.
            sqlCreateBtype.Append(@"set ansi_nulls on
                                        set quoted_identifier on
                                        create table Promo_PtypeD ( 
                                        ptypeId varchar (36) not null default (''),
                                        ptypeName [nvarchar] (100) not null default (''),
                                        ptypeCode [nvarchar] (100) not null default (''),
                                        BillNumberId [uniqueidentifier] not null Default('00000000-0000-0000-0000-000000000000'),
                                        Amount int not null default (0),
                                        Sales decimal (18,2) not null default (0),
                                        DiscountPy float not null default (0),
                                        PyAmount decimal (18,2) not null default (0),
                                        Proportion float not null default (0),
                                        BasicPy float not null default (0),
                                        BasicAmount decimal(18,2) not null default (0),
                                        OverAMount decimal(18,2) not null default (0),
                                        Qty INT NOT NULL DEFAULT ((0)),
                                        DownRate float not null default (0),
                                        [Time] [datetimeoffset](7) NOT NULL constraint DF_AllCountSales default(sysdatetimeoffset()),
                                        [MachineNumber] [varchar](20) NOT NULL ,
                                        [CanPlay] [nchar](5) NOT NULL ,
                                        [DiscountRate] [decimal](18, 2) NOT NULL DEFAULT ((0)),
	                                    [DiscountMoney] [decimal](18, 2) NOT NULL DEFAULT ((0))
                                        )");
            // The DDL result is discarded and the method returns true, the same as the other table
            // creators.
            int result = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlCreateBtype.ToString());
            return true;
        }
        #endregion
    }
}
