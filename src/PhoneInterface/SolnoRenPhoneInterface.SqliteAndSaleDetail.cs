/*
 * Prepares and exports data for a phone client, and builds a sales-detail report. The export
 * method works through a fixed order of steps, and any failing step stops it. It drops and
 * recreates five h_T_SMS_Del* staging tables, seeds the start and end date rows, and marks the
 * edition table as synced. When asked, it then copies a long series of query results through
 * SQLiteFill.SQLiteDataFill into named target tables. The report method turns filter strings and
 * the caller's permissions into one grouped SQL Server query. Every text value placed in that SQL
 * first passes through EscapeSqlText.
 */
using DBUtility.DBManager;
using System;
using System.Linq;
using System.Text;
using System.Data;
using Model;

namespace DBUtility.PhoneInterface
{
    partial class SolnoRenPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Returns false at the first step that fails, so tables handled before the failure keep
        /// their new state. Every step gets its helper through SQLDBManger.getDbHelper(DbName).
        /// connectstr and EditionName are only passed on to each SQLiteDataFill call.
        /// </summary>
        public override bool Belrator_PriceType_BasicInfoData_FillSqlite(string DbName, string connectstr, string typeid, string EditionName)
        {
            // Holds each ExecuteSql result; any negative value is treated as failure.
            int ret = -1;
            // Stays false through setup, so every early return reports failure. It is reused for
            // the last two fills, but the method ends with a literal true.
            bool iRet = false;

            #region 建表
            // All five drops go in one batch ahead of the CREATE statements below, which would
            // otherwise fail on tables left from an earlier run. "If EXISTS" turns each drop into
            // a no-op on a fresh database.
            StringBuilder sbdel = new StringBuilder();
            sbdel.Append("Drop Table If EXISTS h_T_SMS_DelRelease; ");
            sbdel.Append("Drop Table If EXISTS h_T_SMS_DelPhone; ");
            sbdel.Append("Drop Table If EXISTS h_T_SMS_DelETypeDiscount; ");
            sbdel.Append("Drop Table If EXISTS h_T_SMS_DelPlanIndex; ");
            sbdel.Append("Drop Table If EXISTS h_T_SMS_DelAPP; ");
            ret = SQLDBManger.getDbHelper(DbName).ExecuteSql(sbdel.ToString());
            if (ret < 0)
            {
                return iRet;
            }

            //供货信息
            StringBuilder sbsupply = new StringBuilder();
            // FNumber is the primary key, so the database rejects two release rows with the same
            // FNumber.
            sbsupply.Append("CREATE TABLE h_T_SMS_DelRelease (");
            sbsupply.Append("[FNumber] [varchar](50) NOT NULL, [FName] [varchar](50) NULL, [FType] [varchar](50) NULL,"
                + "[FModel] [varchar](50) NULL, [FHEX] [varchar](50) NULL, [FComY] [varchar](50) NULL, [FPrice] [decimal](18, 2) NULL,"
                + "[FImg] [varchar](50) NULL, [FMark] [text] NULL, [FUserID] [int] NULL,"
                + "[FDate] [datetime] NULL, [FStock] [int] NULL, [FISSync] [int] NULL,"
                + "[FCount] [int] NULL, [FModi] [datetime] NULL, [d_t] [datetime] NULL, [c_t] [datetime] NULL,"
                + "PRIMARY KEY (FNumber)"
                + ") ");
            ret = SQLDBManger.getDbHelper(DbName).ExecuteSql(sbsupply.ToString());
            if (ret < 0)
            {
                return iRet;
            }

            //供货电话
            StringBuilder sbshouji = new StringBuilder();
            // FID is the key here, and FReleaseID holds the release FNumber as text.
            sbshouji.Append("CREATE TABLE [h_T_SMS_DelPhone]("
                + " [FID] [varchar](20) NOT NULL,[FPhone] [int] NULL,[FReleaseID] [varchar](50) NULL,"
                + "[d_t] [datetime] NULL, [c_t] [datetime] NULL,"
                + "PRIMARY KEY (FID) "
                + ")");
            ret = SQLDBManger.getDbHelper(DbName).ExecuteSql(sbshouji.ToString());
            if (ret < 0)
            {
                return iRet;
            }

            //分类特价
            StringBuilder sbManager = new StringBuilder();
            // This table has no primary key, so duplicate discount rows are kept.
            sbManager.Append("CREATE TABLE [h_T_SMS_DelETypeDiscount](");
            sbManager.Append(" [FID] [varchar](20) NOT NULL,[FDiscount] [decimal](18, 4) NULL,[FETypeID] [varchar](50) NULL,"
                + "[FCheck] [int] NULL,[d_t] [datetime] NULL, [c_t] [datetime] NULL"
                + ")");
            ret = SQLDBManger.getDbHelper(DbName).ExecuteSql(sbManager.ToString());
            if (ret < 0)
            {
                return iRet;
            }

            //采购计划
            StringBuilder sbPlanInfo = new StringBuilder();
            // FValue is NOT NULL, and FRecommend defaults to 0 when an insert omits it.
            sbPlanInfo.Append("CREATE TABLE [h_T_SMS_DelPlanIndex](");
            sbPlanInfo.Append(" [FReleaseID] [varchar](50) NULL,[FValue] [nvarchar] (1024) NOT NULL,[FType] [int] NULL,"
                + "[d_t] [datetime] NULL, [c_t] [datetime] NULL, [FRecommend] [bit] NULL  DEFAULT ((0))"
                + ")");
            ret = SQLDBManger.getDbHelper(DbName).ExecuteSql(sbPlanInfo.ToString());
            if (ret < 0)
            {
                return iRet;
            }

            //主程序表
            StringBuilder sbMailText = new StringBuilder();
            sbMailText.Append("CREATE TABLE [h_T_SMS_DelAPP](");
            sbMailText.Append(" [FName] [varchar](50) NOT NULL, [FValue] [nvarchar](1024) NULL, [FRemark] [nvarchar](512) NULL");
            sbMailText.Append(")");
            // This result is not tested; the next check is on the BeginDate insert below.
            SQLDBManger.getDbHelper(DbName).ExecuteSql(sbMailText.ToString());

            StringBuilder sbBegin = new StringBuilder();
            sbBegin.Append("Insert Into [h_T_SMS_DelAPP]([FName],[FValue],[FRemark]) Values(");
            // BeginDate and EndDate both get today's local date. In a custom .NET format the '/'
            // is replaced by the current culture's date separator.
            sbBegin.Append("'BeginDate','" + DateTime.Now.ToString("yyyy/MM/dd") + "',");
            sbBegin.Append("'开始");
            sbBegin.Append("日期");
            sbBegin.Append("')");
            ret = SQLDBManger.getDbHelper(DbName).ExecuteSql(sbBegin.ToString());
            if (ret < 0)
            {
                return iRet;
            }

            StringBuilder sbEnd = new StringBuilder();
            sbEnd.Append("Insert Into [h_T_SMS_DelAPP]([FName],[FValue],[FRemark]) Values(");
            sbEnd.Append("'EndDate','" + DateTime.Now.ToString("yyyy/MM/dd") + "',");
            sbEnd.Append("'结束");
            sbEnd.Append("日期");
            sbEnd.Append("')");
            ret = SQLDBManger.getDbHelper(DbName).ExecuteSql(sbEnd.ToString());
            if (ret < 0)
            {
                return iRet;
            }
            #endregion
            bool bIsTongbu = false;
            // Sets FIsTongbu on every row of h_T_SMS_edition, since there is no WHERE. This
            // happens before any data is filled, and a false result from sql_table_run ends the
            // method.
            bIsTongbu = SQLDBManger.getDbHelper(DbName).sql_table_run("update h_T_SMS_edition SET FIsTongbu=1");

            if (bIsTongbu == false)
            {
                //执行操作是否成功
                return iRet;
            }

            #region 上报数据
            // Only the exact string "1" starts the export. Any other value, including null,
            // returns true once setup has succeeded.
            if (typeid == "1")
            {
                string sqlsql = "";
                bool bty = false;

                // Each fill reads with the helper's query and writes to the named target through
                // connectstr. Later fills never run once an earlier one fails.
                sqlsql = @"Select * From v_BasicInfo_Release WHERE FSelect = 1";
                bty = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlsql, "h_T_SMS_DelRelease", connectstr, EditionName);
                if (bty == false)
                {
                    return false;
                }

                sqlsql = @"Select * From v_BasicInfo_Phone";
                bty = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlsql, "h_T_SMS_DelPhone", connectstr, EditionName);
                if (bty == false)
                {
                    return false;
                }

                // Rows with FCheck other than 1 go here, and rows with FCheck = 1 go to
                // h_T_SupplyETypeDiscount at 179. Rows with a NULL FCheck meet neither comparison,
                // so they are sent to neither.
                sqlsql = @"Select * From v_BasicInfo_EtypeDiscount WHERE FCheck!=1 ORDER BY FNumber";
                bty = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlsql, "h_T_SMS_DelETypeDiscount", connectstr, EditionName);
                if (bty == false)
                {
                    return false;
                }

                // The inequality drops empty strings, and it also drops NULL FValue rows because
                // the comparison is unknown for them.
                sqlsql = @"Select * From v_BasicInfo_PlanIndex WHERE FValue!=''";
                bty = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlsql, "h_T_SMS_DelPlanIndex", connectstr, EditionName);
                if (bty == false)
                {
                    return false;
                }

                sqlsql = @"Select * From h_T_SMS_App";
                bty = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlsql, "h_T_SMS_App", connectstr, EditionName);
                if (bty == false)
                {
                    return false;
                }

                // Keeps FType up to 2, FHide1 exactly empty (NULL fails), a non-empty FPath, and
                // FIsNotSync not 1, with NULL counted as 0.
                sqlsql = @"Select * From h_T_SMS_PhotoPath WHERE FType<=2  And FHide1 ='' AND LEN(FPath)>0 AND isnull(FIsNotSync,0)<>1";
                bty = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlsql, "h_T_SMS_PhotoPath", connectstr, EditionName);
                if (bty == false)
                {
                    return false;
                }

                sqlsql = @"Select * From h_T_Supply Where FTypeID=10";
                bty = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlsql, "h_T_Supply", connectstr, EditionName);
                if (bty == false)
                {
                    return false;
                }

                sqlsql = @"Select * From h_T_SupplyETypeDiscount WHERE FCheck=1 ORDER BY FNumber";
                bty = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlsql, "h_T_SupplyETypeDiscount", connectstr, EditionName);
                if (bty == false)
                {
                    return false;
                }

                // Only drink rows whose FValue is the text '1' or '2' are copied.
                sqlsql = @"Select * From v_BasicInfo_Drink WHERE FValue in('1','2')";
                bty = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlsql, "h_t_drink", connectstr, EditionName);
                if (bty == false)
                {
                    return false;
                }

                #region 用户

                string sqlUser = @"Select * From v_SYS_E_User_Unit";
                bty = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlUser, "SYS_E_User_Unit", connectstr, EditionName);
                if (bty == false)
                {
                    return false;
                }

                #endregion

                #region 单位

                // Tests the last character of FType. For example, '10' ends in '0' and is kept,
                // '12' ends in '2' and is dropped, and NULL becomes '' and is dropped. A NULL
                // FEctType counts as '' and passes.
                string sqlUnit = @"Select a.* From SYS_T_UnitInfo a 
                                    where RIGHT(IsNull(FType,''),1) IN('0','1') and isnull(FEctType,'') <> '2'
                                    and FDelete=0 and FSelect=1 ";
                bty = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlUnit, "SYS_T_UnitInfo", connectstr, EditionName);
                if (bty == false)
                {
                    return false;
                }
                #endregion

                #region 物料
                // The four SELECTs are matched by column position. The column names come from
                // v_BasicInfo_ETM, and UNION ALL keeps duplicate rows. Each branch other than the
                // view leaves out ItemOptions -1 and 1.
                sqlsql = @"Select * From v_BasicInfo_ETM Union All
                        SELECT a .ItemNumber as FNumber,a.ItemName as FName,a.ItemShortName as FSName,isnull(a.ItemModel,'') as FModel,a.ItemSpec as FHex,'' as Combinationn ,
                        a.ItemTypeID as FTypeID,a.ItemBrand as FBrandNumber,'' as  FBrandName,'' as CombinationnN,a.Image as FImg,a.ItemRemark as FMark,
                        a.ItemRetailUnit as FRetailUnit,a.ItemRetailPrice as FPrice,a.ItemMinNum as FtsNum,'历史代码' as FRemark From ETM_ItemInfo a Where 'ETM_ItemInfo->XZOneDrug'='ItemNumber' And ItemDelete=0 And ItemOptions not in(-1,1) Union All
                        Select a.ItemNumber,a.ItemName,a.ItemShortName,isnull(a.ItemModel,'') as FModel,a.ItemSpec ,'' as Combinationn ,
                        a.ItemTypeID,a.ItemBrand,'' as  rr,'' as CombinationnN, 
                        ''as Image ,'采集和配送' as ItemRemark,
                        a.ItemRetailUnit,a.ItemRetailPrice,a.ItemMinNum,a.ItemCodeNumber From SUP_ItemInfo a 
                        Where 'SUP_ItemInfo->GoalItem' = 'ItemNumber' And ItemDelete=0 And ItemOptions not in(-1,1)  Union All
                        Select a.ItemNumber,a.ItemName,a.ItemShortName,isnull(a.ItemModel,'') as FModel,a.ItemSpec,'' as Combinationn  ,
                        a.ItemTypeID,a.ItemBrand,'' as  rr,'' as CombinationnN, 
                        ''as Image ,'采集和配送' as ItemRemark,
                        a.ItemRetailUnit,a.ItemRetailPrice,a.ItemMinNum,a.ItemCodeNumberGZJ From SUP_ItemInfo a 
                        Where 'SUP_ItemInfo->GZJ'='ItemNumber' And ItemDelete=0 And ItemOptions not in(-1,1)";

                // Every row of the union goes into the single ETM_ItemInfo target.
                bty = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlsql, "ETM_ItemInfo", connectstr, EditionName);
                if (bty == false)
                {
                    return false;
                }
                #endregion

                #region 其他

                sqlsql = @"Select * From v_BasicInfo_ETypeIndex";
                bty = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlsql, "v_BasicInfo_ETypeIndex", connectstr, EditionName);
                if (bty == false)
                {
                    return false;
                }
                // Copies only the type whose FNumber is '1010'.
                sqlsql = @"Select * From SYS_T_ETypeInfo Where FNumber ='1010'";
                bty = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlsql, "SYS_T_ETypeInfo", connectstr, EditionName);
                if (bty == false)
                {
                    return false;
                }
                // AND binds tighter than OR. This matches FItem equal to '特价管理控销', or FItem
                // containing '采购' other than the excluded item.
                sqlsql = @"Select * From [SYS_T_HospitalSet] Where FItem='特价管理控销' Or FItem Like '%采购%' And FItem<>'采购计划自动同步常用品种' Order By FItem Desc";
                bty = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlsql, "SYS_T_HospitalSet", connectstr, EditionName);
                if (bty == false)
                {
                    return false;
                }
                sqlsql = @"Select * From Sys_T_Bulk";
                iRet = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlsql, "Sys_T_Bulk", connectstr, EditionName);
                if (iRet == false)
                {
                    return false;
                }
                // Copies only the fine types whose FEnglish is '质量状态'.
                sqlsql = @"Select * From Sys_T_FineType Where FEnglish='质量状态'";
                iRet = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), sqlsql, "Sys_T_FineType", connectstr, EditionName);
                if (iRet == false)
                {
                    return false;
                }
                #endregion
            }
            #endregion

            // Reached when typeid is not "1", or when every fill has succeeded.
            return true;
        }

        /// <summary>
        /// Sums sales per item and BTypeID over a date range. Each ID argument filters by prefix,
        /// and non-admin users are further limited by permission joins. The result is the DataTable
        /// returned by sql_table.
        /// </summary>
        public override DataTable GetFZSaleDetailReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum)
        {
            // Runs first because PNum, BNum and ENum are passed by ref and may be rewritten before
            // PNum and BNum are tested below.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder sbSQL = new StringBuilder();
            // Puts rows with a '√' in the 上下限 or 缺药 columns first, then orders by row number,
            // display order and name.
            string orderby_item = "上下限 Desc, 缺药 desc, FItemAction ASC,RTOrder,FItemName";
            string Pcol = "", Bcol = "";
            string PWhere = "", BWhere = "";
            #region 权限
            // The exact, case-sensitive match "admin" skips both permission joins.
            if (UserId != "admin")
            {
                // A PNum of "0" leaves item types unrestricted. Any other value adds an inner
                // join, so only types granted to UserId in H_OU_PTPURIGHT remain.
                if (PNum == "0")
                {
                    Pcol = " ";
                    PWhere = " ";
                }
                else
                {
                    Pcol = " inner join H_OU_PTPURIGHT p on Sys_T_Items.FTypeID = p.FPTypeID";
                    PWhere = " and p.FUserID='" + EscapeSqlText(UserId) + "' ";
                }
                if (BNum == "0")
                {
                    Bcol = " ";
                    BWhere = "";
                }
                else
                {
                    // Keeps only the BTypes granted to UserId with FSFlag '2' or '3'.
                    Bcol = " inner join H_OU_BTPURIGHT b on TotalSaleRecord.FBTypeID = b.FBTypeID";
                    BWhere = " and b.FSFlag IN('2','3') and b.FUserID='" + EscapeSqlText(UserId) + "'";
                }
            }
            #endregion

            string typeWhere = "";
            // Blank or whitespace-only input uses the untrimmed value as the prefix, so "" becomes
            // like '%' and matches any non-null FTypeID. A null STypeID_ throws here.
            if (STypeID_.ToString().Trim() == "")
            {
                typeWhere = " and Sys_T_Items.FTypeID like '" + EscapeSqlText(STypeID_) + "%'";
            }
            else
            {
                // For "01,02,03" this builds " and (FTypeID like '01%' or FTypeID like '02%' or
                // FTypeID like '03%')". A trailing comma adds an empty last element, which gives
                // like '%'.
                string[] types = STypeID_.Split(new char[] { ',' });
                if (types.Length == 1)
                {
                    typeWhere = " and Sys_T_Items.FTypeID like '" + EscapeSqlText(STypeID_) + "%'";
                }
                else
                {
                    for (int k = 0; k < types.Length; k++)
                    {
                        if (k == 0)
                            typeWhere = typeWhere + " and (Sys_T_Items.FTypeID like '" + EscapeSqlText(types[k]) + "%'";
                        else if (k == types.Length - 1)
                            typeWhere = typeWhere + " or Sys_T_Items.FTypeID like '" + EscapeSqlText(types[k]) + "%')";
                        else
                            typeWhere = typeWhere + " or Sys_T_Items.FTypeID like '" + EscapeSqlText(types[k]) + "%'";
                    }
                }
            }

            // Shows '√' when FNumber3, trimmed and lowercased, is 'y'.
            sbSQL.Append("Select Case When RTrim(lower(Sys_T_Items.FNumber3)) ='y' Then '√' ELSE '' END AS 上下限,");
            sbSQL.Append("(CASE WHEN isnull(Sys_T_Items.Fdeleted,0)=1 THEN '√' ELSE '' END) as 缺药,");
            // The row number is assigned after grouping, in FItemsID order. It also serves as a
            // sort key.
            sbSQL.Append("Row_Number() over(order by TotalSaleRecord.FItemsID) FItemAction,TotalSaleRecord.FBTypeID,");
            sbSQL.Append("TotalSaleRecord.FItemsID as FCode,Sys_T_Items.Cnname as FItemName,");
            sbSQL.Append("Sys_T_Items.FSID AS FSupplyID,Sys_T_Items.FSNAME FSupplyName,Sys_T_Items.FSModel FItemSModel,");
            // Items with no FshowNumber get 9999, so they sort after numbered ones.
            sbSQL.Append("CONVERT(INT,isnull(Sys_T_Items.FshowNumber,9999)) as RTOrder,TotalSaleRecord.FUnit as FItemUnit,");
            sbSQL.Append("sum(TotalSaleRecord.FQuantity) as FNumber,sum(TotalSaleRecord.FSaleMoney) as FMoney,sum(TotalSaleRecord.FSaleTaxMoney) as FSaleTax,");
            // Cost is each record's quantity times its FAccNewPrice, summed afterwards. For
            // example, 3 × 2.50 plus 1 × 4.00 gives 11.50.
            sbSQL.Append("sum(TotalSaleRecord.FRetMoney) as FRetMoney,sum(TotalSaleRecord.FQuantity*TotalSaleRecord.FAccNewPrice) as FChargeTaxMoney");
            // The P join references Sys_T_Items and the B join references TotalSaleRecord, so each
            // must follow the table it names.
            sbSQL.Append(" from TotalSaleRecord"
                + " inner join Sys_T_Items on Sys_T_Items.FNumber = TotalSaleRecord.FItemsID"
                + Pcol
                + " inner join Sys_T_Types on Sys_T_Items.FTypeID = Sys_T_Types.FNumber And Sys_T_Types.FDelete=0"
                + Bcol);
            sbSQL.Append(" left join Sys_T_Manufactor on Sys_T_Items.FSNumber = Sys_T_Manufactor.FNumber");
            sbSQL.Append(" left join Sys_T_Bulk on Sys_T_Items.FNumber3 = Sys_T_Bulk.FBulkID");
            // The 1=1 lets every following filter begin with " and".
            sbSQL.Append(" where 1=1");
            // BETWEEN includes both ends. The dates are sent as text and parsed by the server.
            sbSQL.Append(" and TotalSaleRecord.FDate between '" + EscapeSqlText(BeginDate) + "' and '" + EscapeSqlText(EndDate) + "'"
                + typeWhere + BWhere + PWhere);
            // An empty ID argument becomes like '%', which matches any non-null value.
            sbSQL.Append(" and TotalSaleRecord.FItemsID like '" + EscapeSqlText(PTypeID_) + "%' and TotalSaleRecord.FBTypeID like '" + EscapeSqlText(BTypeID_) + "%'");
            sbSQL.Append(" and TotalSaleRecord.FKTypeID like '" + EscapeSqlText(KTypeID_) + "%' and TotalSaleRecord.FETypeID like '" + EscapeSqlText(ETypeID) + "%'");
            // Lists every non-aggregated selected column, which the grouped query needs.
            sbSQL.Append(" GROUP by Sys_T_Items.FNumber3,Sys_T_Items.Fdeleted,TotalSaleRecord.FBTypeID,TotalSaleRecord.FItemsID,Sys_T_Items.Cnname,"
                + "Sys_T_Items.FSID,Sys_T_Items.FSNAME,Sys_T_Items.FSModel,Sys_T_Items.FshowNumber,TotalSaleRecord.FUnit");
            sbSQL.Append(" order by " + orderby_item);

            return SQLDBManger.getDbHelper(DbName).sql_table(sbSQL.ToString(), dt);
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside a SQL string literal; for example, a'b
        /// becomes a''b. The LIKE wildcards % and _ pass through unchanged. A null input returns
        /// null, which C# concatenation turns into empty text.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
