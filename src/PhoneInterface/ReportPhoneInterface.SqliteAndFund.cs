/*
 * Two overrides that each get a database helper per call through SQLDBManger.getDbHelper(DbName).
 * The first builds a set of local tables through a chain of CREATE statements, adds a repair table
 * with an index, and runs a named routine. When typeid is "P:" it then copies a fixed list of
 * server tables into same-named tables through SQLiteFill.SQLiteDataFill, stopping at the first
 * failed copy. The second calls getUserPower to set the inherited permission fields, and the value
 * left in ANum decides how far the results are narrowed to the user. It then fills the caller's
 * dtTotal with a one-row summary and returns per-stock, color and size totals for one type and one
 * FOCode over a date range.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    partial class ReportPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// 手机B:全录程序专用！
        /// </summary>
        /// <param name="EditionName">版本号</param>
        public override bool Belrator_PriceType_BasicInfoData_FillSqlite(string DbName, string connectstr, string typeid, string EditionName)
        {
            // n holds each ExecuteSql result, and a value of 0 or more counts as success. flag1 is
            // never set to true, so every early exit through it returns false.
            int n = -1;
            bool flag1 = false;
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.Append("CREATE TABLE h_BillOutInfo ([ID] Integer PRIMARY KEY AUTOINCREMENT NOT NULL,[BillAllMoney] FLOAT(18,5) DEFAULT 0.00000,[BillClass] NVARCHAR(150),[BillDate] DATETIME,[BillNumber] NVARCHAR(50),[BillTransType] NVARCHAR(100),[CheckFlag] Integer DEFAULT 0,[CustomerID] NVARCHAR(100),[LocationIDs] NVARCHAR(100),[LocationNames] NVARCHAR(600),[Memo] NVARCHAR(1000),[RDid] INTEGER,[TypeBigID] NVARCHAR(50),[TypeColorNames] NVARCHAR(150),[TypeColorNums] INTEGER,[TypeKindStrIDs] NVARCHAR(300),[TypeKindStrNames] NVARCHAR(500),[TypeKindStrNums] NVARCHAR(500),[TypeKindNums] INTEGER,[TypeBigName] NVARCHAR(150),[TypeNums] INTEGER,[UserID] NVARCHAR(50),[YesOrNo] INTEGER)");
            n = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            if (n >= 0)
            {
                // Setting Length to 0 empties the builder, so the next CREATE text does not get
                // appended after the previous one.
                strSql.Length = 0;
                // The composite primary key allows only one row for each StockID, TypeColorID and
                // TypeSizeID combination, so a duplicate insert for the same combination is
                // rejected.
                strSql.Append("CREATE TABLE h_BillOutInfo_New ([BillKey] NVARCHAR(100),[OutputPrice] FLOAT(18,5) DEFAULT 0.00000,[OutputMoney] FLOAT(18,5) DEFAULT 0.00000,[OutputNum] FLOAT(18,5) DEFAULT 0.00000,[StockID] NVARCHAR(50) NOT NULL,[TypeColorID] NVARCHAR(50) NOT NULL,[TypeSizeID] NVARCHAR(50) NOT NULL, [InputPrice] FLOAT(18,5) DEFAULT 0.00000 ,[InputMoney] FLOAT(18,5) DEFAULT 0.00000, PRIMARY KEY([StockID],[TypeColorID],[TypeSizeID]))");
                n = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
                if (n >= 0)
                {
                    strSql.Length = 0;
                    strSql.Append("CREATE TABLE h_BillOutInfo_Print ([ID] Integer PRIMARY KEY AUTOINCREMENT NOT NULL,[DotNumber] NVARCHAR(50),[LocationName] NVARCHAR(50),[PrintDate] DATETIME,[PrintType] Integer DEFAULT 0,[SendFlag] Integer DEFAULT 0)");
                    n = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
                    if (n >= 0)
                    {
                        strSql.Length = 0;
                        // TypeClassTwoID is the primary key here. When typeid is "P:", this table
                        // is later filled from the server's H_PriceSet.
                        strSql.Append("create table H_PriceSet(TypeClassTwoID nvarchar(6) PRIMARY KEY NOT NULL,MaxPrice decimal(18,2) default 0,MinPrice decimal(18,2) default 0)");
                        n = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
                        if (n >= 0)
                        {
                            strSql.Length = 0;
                            strSql.Append("create table h_PriceDemo(BigID nvarchar(30) not null,ID Integer PRIMARY KEY AUTOINCREMENT NOT NULL,StockNo nvarchar(50),Price decimal(18,2) default 0,StockDate datetime)");
                            n = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
                            if (n >= 0)
                            {
                                #region 创建修改的辅助表
                                // A new builder is used here instead of clearing the old one.
                                // Either way the statement starts out empty.
                                strSql = new System.Text.StringBuilder();
                                strSql.Append(" CREATE TABLE [H_RdRecordRepair] ( ");
                                strSql.Append(" [ID] Integer Not NULL, ");
                                strSql.Append(" [CommidityID] nvarchar(100), ");
                                strSql.Append(" [StockDate] datetime, ");
                                strSql.Append(" [StockNo] nvarchar(100), ");
                                strSql.Append(" [BillType] nvarchar(20), ");
                                strSql.Append(" [FBillType] nvarchar(20), ");
                                strSql.Append(" [Amount] decimal(18,0) default 0, ");
                                strSql.Append(" [Price] decimal(18,2) default 0, ");
                                strSql.Append(" [EndDate] datetime, ");
                                strSql.Append(" [Summary] nvarchar(100), ");
                                strSql.Append(" [FactoryID] nvarchar(20), ");
                                strSql.Append(" [OperID] nvarchar(10), ");
                                strSql.Append(" [IsUpload] int Not NULL, ");
                                strSql.Append(" [TypeColorID] nvarchar(20), ");
                                strSql.Append(" [TypeSizeID] nvarchar(20), ");
                                // The default uses SQLite's datetime(CURRENT_DATE,'-2 days'),
                                // which gives midnight two days before the current date when a row
                                // omits UpDateTime.
                                strSql.Append(" [UpDateTime] datetime default (datetime(CURRENT_DATE,'-2 days')), ");
                                strSql.Append(" [PFileName] nvarchar(100), ");
                                strSql.Append(" [RdID] int,StockAmount decimal(18,0) default 0 not null, ");
                                strSql.Append(" PRIMARY KEY([ID]) ");
                                strSql.Append(" );");
                                // The result of this CREATE is replaced by the result of the index
                                // statement below, so only the index result decides whether the
                                // method carries on.
                                n = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());

                                strSql = new System.Text.StringBuilder();
                                strSql.Append(" CREATE INDEX [H_RdRecordRepair_IndexCSI]  ");
                                strSql.Append(" on [H_RdRecordRepair]( ");
                                strSql.Append("  	[CommidityID] ASC, ");
                                strSql.Append(" 	[TypeColorID] ASC, ");
                                strSql.Append(" 	[TypeSizeID] ASC ");
                                strSql.Append(" ");
                                strSql.Append(" ); ");
                                n = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
                                // If the index on CommidityID, TypeColorID and TypeSizeID cannot
                                // be created, the method returns false before the routine runs or
                                // any data is copied.
                                if (n < 0)
                                {
                                    return flag1;
                                }
                                #endregion

                                #region 创建检测修复是否存在的基本表
                                bool flagchk = false;
                                // The routine name is passed to the helper's sql_table_run. A
                                // false result ends the method with false, and the tables created
                                // above stay in place.
                                flagchk = SQLDBManger.getDbHelper(DbName).sql_table_run("PROC_AddH_RdRecordIndex");
                                if (flagchk == false)
                                {
                                    return flag1;
                                }
                                #endregion
                                
                                // This is an exact, case-sensitive comparison. For any other
                                // typeid the data copying is skipped, and the method returns true
                                // once the tables and the routine have succeeded.
                                if (typeid == "P:")
                                {
                                    string sqlText = "";
                                    bool filled = false;
                                    sqlText = "SELECT TypeClassTwoID,MaxPrice,MinPrice FROM dbo.H_PriceSet WITH(NOLOCK)";
                                    // Each copy runs sqlText through the helper and writes the
                                    // rows into the named table, passing connectstr and
                                    // EditionName through. The first copy that returns false ends
                                    // the method with false. Copies that already finished are not
                                    // undone here.
                                    filled = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), sqlText, "H_PriceSet", connectstr, EditionName);
                                    if (!filled) return false;
                                    // The subquery limits rows to BigIDs whose h_pStepData row has
                                    // CostMode '2' and HotID 0. The same filter is repeated for
                                    // h_pCommodity, h_pStockSize and h_pSmallData.
                                    sqlText = "SELECT ID,TypeBigID,Code,Memo FROM dbo.h_BigSmallCode WITH(NOLOCK) WHERE TypeBigID IN (SELECT BigID FROM dbo.h_pStepData WITH (NOLOCK) WHERE CostMode='2' AND HotID=0)";
                                    filled = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), sqlText, "h_BigSmallCode", connectstr, EditionName);
                                    if (!filled) return false;
                                    sqlText = "SELECT ID,PatType,Memo,PatFlag FROM dbo.h_pspatid WITH(NOLOCK)";
                                    filled = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), sqlText, "h_pspatid", connectstr, EditionName);
                                    if (!filled) return false;
                                    sqlText = "SELECT ID,BigID,spDataID,QuoteLib,Code,Memo FROM dbo.h_SpaceParttern WITH(NOLOCK)";
                                    filled = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), sqlText, "h_SpaceParttern", connectstr, EditionName);
                                    if (!filled) return false;
                                    sqlText = "SELECT ID,RDid,BigID,PatternID,Memo FROM dbo.h_psbigpartner WITH(NOLOCK)";
                                    filled = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), sqlText, "h_psbigpartner", connectstr, EditionName);
                                    if (!filled) return false;
                                    sqlText = "SELECT ID,RDid,BigID,PatternID,Memo FROM dbo.h_pcbigpartner WITH(NOLOCK)";
                                    filled = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), sqlText, "h_pcbigpartner", connectstr, EditionName);
                                    if (!filled) return false;
                                    sqlText = "SELECT ID,RDid,HotzoneID,CommodityID FROM dbo.h_pHotSpatternID WITH(NOLOCK)";
                                    filled = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), sqlText, "h_pHotSpatternID", connectstr, EditionName);
                                    if (!filled) return false;
                                    sqlText = "SELECT ID,PID,TccID,No,ZmID,Sort,Memo,CellNum,Price,Discount FROM dbo.h_pspatterndata WITH(NOLOCK)";
                                    filled = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), sqlText, "h_pspatterndata", connectstr, EditionName);
                                    if (!filled) return false;
                                    sqlText = "SELECT ID,PatID,Code,Sort,Memo FROM dbo.h_ZiBiao WITH(NOLOCK)";
                                    filled = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), sqlText, "h_ZiBiao", connectstr, EditionName);
                                    if (!filled) return false;
                                    sqlText = "SELECT ID,Code,Memo,Flag,Sort FROM dbo.h_publicCode WITH(NOLOCK)";
                                    filled = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), sqlText, "h_publicCode", connectstr, EditionName);
                                    if (!filled) return false;
                                    // Rows with an ID below 2 are left out of the copy.
                                    sqlText = "SELECT ID,ComNo,ComName,IntegrateColorPrice FROM dbo.h_pdCode WITH(NOLOCK) WHERE ID>=2 ";
                                    filled = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), sqlText, "h_pdCode", connectstr, EditionName);
                                    if (!filled) return false;
                                    sqlText = "SELECT BigID,ID,TccID,StockNo,TypeSizeID,TypeColorID,CellNum,Price,PatternID,Discount,StockDate FROM dbo.h_pCommodity WITH(NOLOCK) WHERE BigID IN (SELECT BigID FROM dbo.h_pStepData WITH (NOLOCK) WHERE CostMode='2' AND HotID=0) ";
                                    filled = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), sqlText, "h_pCommodity", connectstr, EditionName);
                                    if (!filled) return false;
                                    // The query copies the 24 numbered Stock columns per
                                    // commodity, and the h_pSmallData query below copies the 24
                                    // Goal columns.
                                    sqlText = "SELECT BigID,CommodityID,StockNo,Stock1,Stock2,Stock3,Stock4,Stock5,Stock6,Stock7,Stock8,Stock9,Stock10,Stock11,Stock12,Stock13,Stock14,Stock15,Stock16,Stock17,Stock18,Stock19,Stock20,Stock21,Stock22,Stock23,Stock24 FROM dbo.h_pStockSize WITH(NOLOCK) WHERE BigID IN (SELECT BigID FROM dbo.h_pStepData WITH (NOLOCK) WHERE CostMode='2' AND HotID=0) ";
                                    filled = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), sqlText, "h_pStockSize", connectstr, EditionName);
                                    if (!filled) return false;
                                    sqlText = "SELECT BigID,TccID,CommodityID,StockNo,Goal1,Goal2,Goal3,Goal4,Goal5,Goal6,Goal7,Goal8,Goal9,Goal10,Goal11,Goal12,Goal13,Goal14,Goal15,Goal16,Goal17,Goal18,Goal19,Goal20,Goal21,Goal22,Goal23,Goal24 FROM dbo.h_pSmallData WITH(NOLOCK) WHERE BigID IN (SELECT BigID FROM dbo.h_pStepData WITH (NOLOCK) WHERE CostMode='2' AND HotID=0) ";
                                    filled = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), sqlText, "h_pSmallData", connectstr, EditionName);
                                    if (!filled) return false;
                                    // h_pStepData itself is copied in full, without the CostMode
                                    // and HotID filter applied to the tables above.
                                    sqlText = "SELECT BigID,ID, zIID,Sort,Flag,CellNo,CellNum,CostMode,HotID,AgeMode,BackLenSwitch,BackLenStart,BackLenEnd FROM dbo.h_pStepData WITH(NOLOCK) ";
                                    filled = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), sqlText, "h_pStepData", connectstr, EditionName);
                                    if (!filled) return false;
                                    sqlText = "SELECT ID,OlderID,No,Memo FROM dbo.h_pzContinuityClass WITH(NOLOCK) ";
                                    filled = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), sqlText, "h_pzContinuityClass", connectstr, EditionName);
                                    if (!filled) return false;
                                }
                                // Reaching this line means the repair index and the routine
                                // succeeded, and so did every copy when typeid was "P:".
                                return true;
                            }
                        }
                    }
                }
            }
            // Reached only when one of the first five CREATE statements returned a negative value,
            // so the result is false.
            return flag1;
        }

        /// <summary>
        /// 总明细查询
        /// </summary>
        public override DataTable GetATypeTotalDetailList(string DbName,string BeginDate, string EndDate, string STypeID_, string ATypeID_, string UserID, ref System.Data.DataTable dtTotal)
        {
            // getUserPower fills the permission fields through ref. It must run first, because
            // ANum is read right after it.
            getUserPower(DbName,UserID, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);//通用方法
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            string pcFilter1 = "";
            string pcPower = "";
            // When ANum is "1", every type and user is included. Otherwise the join keeps only
            // TypeBigIDs returned by f_RoleClassB for the record's user, and pcPower keeps only
            // rows whose UserID matches the caller's.
            if (ANum == "1")
            {
                pcFilter1 = " Inner JOIN H_RdRecord06 D WITH(NOLOCK) ON A.RdID = D.RdID ";
            }
            else
            {
                pcFilter1 = " Inner JOIN H_RdRecord06 D WITH(NOLOCK) ON A.RdID = D.RdID And D.TypeBigID In (SELECT ClassID FROM dbo.f_RoleClassB(A.UserID)) ";
                // Every value built into the SQL text passes through EscapeSqlText, including this
                // UserID.
                pcPower = " And A.UserID='" + EscapeSqlText(UserID) + "'";
            }

            // This SELECT has no FROM, so it yields one row. The row holds width 5, PercentWidth
            // 100.0/5 = 20.0, TypeBigID echoed from the input, and piv. SUM over zero rows is
            // NULL, so piv is 0 when no record before BeginDate qualifies and 2 otherwise, even if
            // the qualifying amounts add up to 0.
            strSql.Append("SELECT 5 AS width,CASE WHEN (SELECT SUM(ABS(D.Amount-ISNULL(E.Amount,0))) ");
            strSql.Append("    FROM v_H_RDRecords01 A WITH(NOLOCK) " + pcFilter1);
            // Only repair rows with a positive Amount are joined. ABS(D.Amount-ISNULL(E.Amount,0))
            // nets them out: for example, Amount 10 with a repair of 3 gives 7, and 10 with no
            // repair gives 10.
            strSql.Append(" LEFT JOIN H_RdRecordRepair E WITH(NOLOCK) ON A.RdID = E.RdID AND D.StockNo=E.StockNo AND E.Amount>0 ");
            // Only stock numbers listed in t_Truck for this user with Flag 0 count toward piv.
            strSql.Append(" WHERE D.StockNo IN (SELECT StockNo FROM t_Truck WITH(NOLOCK) WHERE UserID='" + EscapeSqlText(UserID) + "' AND Flag=0) ");
            // A null Flag or CheckFlag counts as 0, only the values 0 and 10 pass, and RdFlag must
            // be between 1 and 5.
            strSql.Append(" AND ISNULL(A.Flag,0) IN (0,10) AND ISNULL(A.CheckFlag,0) IN (0,10) AND A.RdFlag>0 AND A.RdFlag<6 ");
            strSql.Append(" AND A.RdDate<'" + EscapeSqlText(BeginDate) + "'" + pcPower);
            strSql.Append(" AND D.TypeBigID='" + EscapeSqlText(ATypeID_) + "') IS NULL THEN 0 ELSE 2 END AS piv,(100.0/5) AS PercentWidth,'" + EscapeSqlText(ATypeID_) + "' AS TypeBigID");
            // The one-row result goes into the dtTotal table supplied by the caller.
            DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dtTotal);

            strSql = new System.Text.StringBuilder();
            strSql.Append("SELECT RTRIM(D.StockNo) AS zspdm,RTRIM(D.TypeBigID) AS zgzdm, RTRIM(D.TypeColorID) AS zcolorid , RTRIM(D.TypeSizeID) AS zsizeid ");
            // Each RdFlag value from 1 to 5 feeds its own quantity column. zhje (flag 2) and rk
            // (flag 1) multiply the price, cast to DECIMAL(18,2), by the netted amount. Example:
            // flag '2', Price 2.5, Amount 6, repair 2 gives a net of 4, so txsl is 4 and zhje is
            // 10.00.
            strSql.Append(" ,SUM(CASE WHEN A.RdFlag='1' THEN ABS(D.Amount-ISNULL(E.Amount,0)) ELSE 0 END) AS spsl ,SUM(CASE WHEN A.RdFlag='2' THEN ABS(D.Amount-ISNULL(E.Amount,0)) ELSE 0 END) AS txsl , SUM(CASE WHEN A.RdFlag='3' THEN ABS(D.Amount-ISNULL(E.Amount,0)) ELSE 0 END) AS thsl ");
            strSql.Append(" , SUM(CASE WHEN A.RdFlag='4' THEN ABS(D.Amount-ISNULL(E.Amount,0)) ELSE 0 END) AS balanceckl , SUM(CASE WHEN A.RdFlag='5' THEN ABS(D.Amount-ISNULL(E.Amount,0)) ELSE 0 END) AS qjcodel ,SUM(CASE WHEN A.RdFlag='2' THEN  CAST(D.Price AS DECIMAL(18,2))*ABS(d.Amount-ISNULL(E.Amount,0)) ELSE 0 END) AS zhje ,SUM(CASE WHEN A.RdFlag='1' THEN CAST(D.Price AS DECIMAL(18,2))*ABS(d.Amount-ISNULL(E.Amount,0)) ELSE 0 END) AS rk ,RTRIM(A.FOCode) AS focode ");//结算出库、清算出库
            strSql.Append("    FROM v_H_RDRecords01 A WITH(NOLOCK) " + pcFilter1);
            // Appending " 23:59:59" to EndDate makes a date-only end value include that whole day,
            // while BeginDate is compared as given. Rows with a negative D.Amount are excluded.
            strSql.Append(" LEFT JOIN H_RdRecordRepair E WITH(NOLOCK) ON A.RdID = E.RdID AND D.StockNo=E.StockNo AND E.Amount>0 WHERE A.RdDate<='" + EscapeSqlText(EndDate) + " 23:59:59' AND A.RdDate>='" + EscapeSqlText(BeginDate) + "'" + pcPower + " AND D.Amount>=0 ");
            // When a repair row exists its StockDate is checked against the end of the range;
            // otherwise the record's own RdDate is used.
            strSql.Append(" AND ISNULL(E.StockDate,A.RdDate)<='" + EscapeSqlText(EndDate) + " 23:59:59' AND A.RdDate>='" + EscapeSqlText(BeginDate) + "' ");
            strSql.Append(" AND ISNULL(A.Flag,0) IN (0,10) AND ISNULL(A.CheckFlag,0) IN (0,10) AND A.RdFlag>0 AND A.RdFlag<6 ");
            // The stock number must also belong to ATypeID_ in h_pCommodity, on top of matching
            // D.TypeBigID.
            strSql.Append(" AND D.TypeBigID='" + EscapeSqlText(ATypeID_) + "' AND D.StockNo IN (SELECT StockNo FROM h_pCommodity WITH(NOLOCK) WHERE BigID='" + EscapeSqlText(ATypeID_) + "')");
            // Grouping is on the trimmed values, so codes that differ only by trailing spaces fall
            // into the same group.
            strSql.Append(" GROUP BY RTRIM(D.StockNo),RTRIM(D.TypeBigID),RTRIM(D.TypeColorID) , RTRIM(D.TypeSizeID),RTRIM(A.FOCode) ");
            // FOCode is a grouping column, so this HAVING keeps only the groups for the requested
            // STypeID_, just as a WHERE filter would.
            strSql.Append(" HAVING RTRIM(A.FOCode)='" + EscapeSqlText(STypeID_) + "'");
            strSql.Append(" ORDER BY zgzdm,zspdm,zcolorid,zsizeid;");
            DataTable dt = new DataTable();

            // The detail rows go to a fresh DataTable, and whatever the helper's sql_table returns
            // for it is returned to the caller.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(),dt);
        }
    }
}
