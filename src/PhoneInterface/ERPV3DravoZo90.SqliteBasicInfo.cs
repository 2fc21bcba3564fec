/*
 * Prepares a SQLite database, reached through getDbHelper(DbName), and then fills it with base
 * data. The method first reshapes DL_Config. It runs a DL_Config select, sets ten unit columns,
 * adds fifteen numbered columns, drops columns chosen by EditionName and writes fixed flag values.
 * It then runs a batch of StringTable statements, stamps DL_Database and runs VACUUM. Only when
 * typeid is "0" does it copy product, promotion and relation rows into SQLite tables through
 * SQLiteFill.SQLiteDataFill, with connectstr passed along. Each checked step returns false at its
 * first failure, and earlier changes stay in place.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using DBUtility.DBManager;
using DBUtility;
using Newtonsoft.Json;
using System.IO.Compression;
using Support;
namespace DBUtility.PhoneInterface
{
    public partial class ERPV3DravoZo90 : BasePhoneInterface
    {
        //VisitProduct SQLite文件结构
        public override bool Belrator_PriceType_BasicInfoData_FillSqlite(string DbName, string connectstr, string typeid, string EditionName)
        {
            // Both start at failure values, so every early return before VACUUM reports false. An
            // ExecuteSql result below zero counts as failure.
            int resulttemp=-1;
            bool result=false;
            // One builder is reused for the config steps. Each step clears it with Length = 0 or
            // replaces it before building its next statement.
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Length = 0;
            //读取DL_Config表
            stringBuilder.Append("SELECT [EditionType],[CodeDecLen], [PriceCodeLen],[BarCodeLen],[CreditLimitType],[ChkEtdFolderName],[OrderMulti],[IsCheckTTagInBarcode],[DefaultWarehouseId],[LicCustId],[SpliterUnit],[SpliterArea],[Spliter],[IsTTag],[BarCodeLenTag],[IsGenOrderCaseCoef],[UnitType],[SchemeID],[ECPath],[IsShowInitOrderNum],[IsProductRight],[IsUseCustGoodType],[IsWithdrawal],[isTagUsed],[isHaveFlavour],[isBarCodeUsed],[isBarCodeRemind],[isExtendBarCodeMsg],[isCheckBatch],[isProductStock],[isShowBranchStorage],[isShowMainStorage],[isProductTypeSpec],[isProductKind],[IsShowStockPrice],[IsProductSales],[IsProductMaxSales],[IsActAmmount],[IsAdvanceSet],[IsBatch],[IsOperationQuery],[IsSalePriceSet],[IsProductPriceInvest],[IsSalePriceEtd] ");
            stringBuilder.Append("From DL_Config");
            // Only the sign of the ExecuteSql return is checked. No rows from this select are read
            // or kept by this method.
            resulttemp = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(stringBuilder.ToString());
            if (resulttemp < 0)
            {
                return result;
            }
            string temp="";
            // Runs for i = 1 to 10, and UnitName columns use two digits. For example, i = 3 builds
            // UnitName03 and IniUnitMulti3, while i = 10 builds UnitName10 and IniUnitMulti10.
            for (int i = 1; i < 11; i++)
            {
                // The builder is cleared on each pass, so every UPDATE is sent as its own
                // statement and a failing one stops the loop at once.
                stringBuilder.Length = 0;
                if (i < 10)
                {
                     temp = string.Format("UnitName0{0}", i);
                }
                else
                {
                     temp = string.Format("UnitName{0}", i);
                }
                stringBuilder.Append("UPDATE DL_Config SET ");
                // Each pass also sets ValueBackGround to 1. There is no WHERE clause, so every
                // DL_Config row gets the same values.
                stringBuilder.Append("DL_Config." + temp + " = 1, ValueBackGround=1,");
                stringBuilder.Append("DL_Config.IniUnitMulti" + i + " = 1 ");
                resulttemp = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(stringBuilder.ToString());
                if (resulttemp < 0)
                {
                    return result;
                }
            }
            // Cleared once rather than per pass, so the five passes below build up a single batch
            // that is sent in one call.
            stringBuilder.Length = 0;
            for (int i = 1; i < 6; i++)
            {
                stringBuilder.Append("ALTER TABLE DL_Config ADD column ");
                // For i = 2 a pass adds columns [2], [f_2] and [b_2], each a VARCHAR with default
                // 1. Five passes give fifteen columns.
                stringBuilder.Append(string.Format("[{0}] VARCHAR DEFAULT 1;ALTER TABLE DL_Config ADD column ",i));
                stringBuilder.Append(string.Format("[f_{0}] VARCHAR DEFAULT 1;ALTER TABLE DL_Config ADD column ", i));
                stringBuilder.Append(string.Format("[b_{0}] VARCHAR DEFAULT 1;", i));
            }
            // One ExecuteSql call carries all fifteen ALTER statements, so from this method's view
            // a negative return fails the whole batch.
            resulttemp = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(stringBuilder.ToString());
            if (resulttemp < 0)
            {
                return result;
            }
            //删除部分列名                                                     
            stringBuilder.Length = 0;
            // The first drop runs for every edition. The second is appended only for the three
            // editions named in the condition, and because it is the last statement it needs no
            // trailing semicolon.
            stringBuilder.Append("ALTER TABLE DL_Config DROP column [IsCheckTTagInBarcode];");
            if (EditionName == "酷创COMM含组织" || EditionName == "酷创COMM" || EditionName == "易酷电商版")
            {
                stringBuilder.Append("ALTER TABLE DL_Config DROP column [IsTTag]");
            }
            resulttemp = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(stringBuilder.ToString());
            if (resulttemp < 0)
            {
                return result;                             
            }

            //删除部分列名
            stringBuilder.Length = 0;
            // These three drops apply to every edition and go out together in one call.
            stringBuilder.Append("ALTER TABLE DL_Config DROP column [IsThreeUnitInput];");
            stringBuilder.Append("ALTER TABLE DL_Config DROP column [IsShowERPSalesorder];");
            stringBuilder.Append("ALTER TABLE DL_Config DROP column [IsShowOtherSalesorder]");
            resulttemp = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(stringBuilder.ToString());
            if (resulttemp < 0)
            {
                return result;
            }
            stringBuilder.Length = 0;
            // Writes a fixed BarCodeLenTag list and sets two flags to 1. With no WHERE clause it
            // touches every DL_Config row.
            stringBuilder.Append("Update DL_Config SET BarCodeLenTag ='[18|36|711|1316|2022|2328]'");
            stringBuilder.Append(string.Format(",IsCheckTTagInBarcode={0}", 1));
            stringBuilder.Append(string.Format(",IsTTag={0}",1));
            resulttemp = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(stringBuilder.ToString());
            if (resulttemp < 0)
            {
                return result;
            }
            // Seven editions drop IsOperationQuery. For any other EditionName the column stays and
            // this step is skipped.
            if (EditionName == "云仓版"
               || EditionName == "易酷电商版"
               || EditionName == "OTC医药版"
               || EditionName == "酷创贸易版"
               || EditionName == "酷创贸易无价格版"
               || EditionName == "酷创COMM"
               || EditionName == "酷创COMM含组织")
            {
                stringBuilder.Length = 0;
                stringBuilder.Append("ALTER TABLE DL_Config DROP column [IsOperationQuery]");
                resulttemp = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(stringBuilder.ToString());
                if (resulttemp < 0)
                {
                    return result;
                }
            }

            // A fresh builder holds three StringTable statements. The ExecuteSql return is not
            // checked here, so the method goes on whatever this batch returns.
            stringBuilder = new StringBuilder();
            stringBuilder.Append(StringTable.GetString2(1648302));
            stringBuilder.Append(StringTable.GetString2(1325588));
            stringBuilder.Append(StringTable.GetString2(1325726));
            DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(stringBuilder.ToString());

            //更新sqlite库日期
            stringBuilder = new StringBuilder();
            stringBuilder.Append("Update DL_Database SET " );
            // The stamp uses local time, with milliseconds after a space, in the pattern
            // yyyy-MM-dd HH:mm:ss fff.
            stringBuilder.Append(string.Format("DL_date='{0}'", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff")));
            stringBuilder.Append(StringTable.GetString2(1326206));
            stringBuilder.Append(StringTable.GetString2(1326303));
            stringBuilder.Append(StringTable.GetString2(1326531));
            // The where clause follows the StringTable pieces directly, with no separator added
            // here. It limits the update to the DL_Database row whose DL_ID is 1.
            stringBuilder.Append("where DL_ID=1 ");
            resulttemp = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(stringBuilder.ToString());
            if (resulttemp < 0)
            {
                return result;
            } 

            // sql_table_run returns a bool, which replaces result. If the method gets past the
            // next check, result is true from then on.
            result =DBManager.SQLDBManger.getDbHelper(DbName).sql_table_run("VACUUM");//整理数据站
            if (!result)
            {
                return result;
            }

            //(基础数据)在后
            //从数据库获取数据
            if (typeid == "0")
            {
                // This block runs only when typeid is exactly "0". Any other value, including "00"
                // or " 0", skips the data copy and returns the VACUUM result, which is true at
                // that point.
                string selectStr = "";
                // One edition limits products by the ERP class tree. Every other edition takes all
                // enabled products.
                if (EditionName == "酷二坊电商版")
                {
                    // A product passes only if its ERPLevel3 is an enabled level-3 class, whose
                    // parent is an enabled level-2 class, whose parent is an enabled level-1 class
                    // with TypeClass '食品V3'. A product under a disabled level-2 class is left out
                    // even if its level-3 class is enabled.
                    selectStr = "SELECT [ProId],[samecoef],[reverse_q],[Caseconvert],[ConvertRate],[sort1] ,[sort2] ,[sort3] ,[sort] ,[ProSortClass]  ,[SortClassIntro],[linkpro]    ,[multiply]  ,[startTime]   ,[endTime],[IsNewProduct]  ,[singlenum] FROM BD_Product  WHERE State = '启用' and ERPLevel3 in (SELECT Id From BD_ERPClassLevel3 Where ParentId in (SELECT Id From BD_ERPClassLevel2 Where ParentId in (SELECT Id From BD_ERPClassLevel1 Where TypeClass='食品V3' and LevelState='启用') and LevelState='启用') and LevelState='启用')";
                    // SQLiteDataFill gets the SQLite helper, the source query, the target table
                    // name, connectstr and EditionName, and returns false on failure. Nothing here
                    // undoes tables already filled.
                    result = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), selectStr, "BD_Product", connectstr, EditionName);
                    if (!result)
                    {
                        return false;
                    }
                    // BD_Product columns are split across BD_Product, BD_Product_ext1 and
                    // BD_Product_ext2. Each query selects the product id and uses the same filter,
                    // so the three tables cover the same product set.
                    selectStr = "SELECT [ProId],[PAvailable],[OnlyId],[Synchro],[IsBoutique],[suggestretailprice1],[IsSysOffer],[IsInGiveType],[IsExpire],[IsBatBianHao],[IsWarehouse],[PriorityClass],[CompanyAbb],[IsChkUserWarrant],[IsDrugAdministration],[MainUnit],[WarHousOut],[IsControl],[IsDelProduct],[WarHousIn],[Preservation],[IsWarn],[IsSampling],[ProType],[isUseDB],[IsCanOut],[IsNormalMedicine],[MemPrice],[WarSalMin],[IsOrdPrint],[WarSalMax],[IsAllowRz],[ProductPackingSpecification],[ProductMaxNum],[ProductMaxSmNum],[ProductMaxNumUnit],[extendproforsodabase]  FROM BD_Product WHERE State = '启用' and ERPLevel3 in (SELECT Id From BD_ERPClassLevel3 Where ParentId in (SELECT Id From BD_ERPClassLevel2 Where ParentId in (SELECT Id From BD_ERPClassLevel1 Where TypeClass='食品V3' and LevelState='启用') and LevelState='启用') and LevelState='启用')";
                    result = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), selectStr, "BD_Product_ext1", connectstr, EditionName);
                    if (!result)
                    {
                        return false;
                    }
                    selectStr = "SELECT [proid],   IIF([expand1] is not null ,[expand1],'','') [expand1] ,IIF([expand2] is not null ,[expand2],'','') [expand2],IIF([expand3] is not null ,[expand3],'','') [expand3],IIF([expand4] is not null ,[expand4],'','') [expand4],IIF([expand5] is not null ,[expand5],'','') [expand5] FROM BD_Product WHERE State = '启用' and ERPLevel3 in (SELECT Id From BD_ERPClassLevel3 Where ParentId in (SELECT Id From BD_ERPClassLevel2 Where ParentId in (SELECT Id From BD_ERPClassLevel1 Where TypeClass='食品V3' and LevelState='启用') and LevelState='启用') and LevelState='启用')";
                    result = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), selectStr, "BD_Product_ext2", connectstr, EditionName);
                    if (!result)
                    {
                        return false;
                    }
                }
                else
                {
                    // Same three queries as the branch above, but without the class-tree filter:
                    // every product whose State is '启用' is copied.
                    selectStr = "SELECT [ProId],[samecoef],[reverse_q],[Caseconvert],[ConvertRate],[sort1] ,[sort2] ,[sort3] ,[sort] ,[ProSortClass]  ,[SortClassIntro],[linkpro]    ,[multiply]  ,[startTime]   ,[endTime],[IsNewProduct]  ,[singlenum] FROM BD_Product  WHERE State = '启用'";
                    result = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), selectStr, "BD_Product", connectstr, EditionName);
                    if (!result)
                    {
                        return false;
                    }
                    selectStr = "SELECT [ProId],[PAvailable],[OnlyId],[Synchro],[IsBoutique],[suggestretailprice1],[IsSysOffer],[IsInGiveType],[IsExpire],[IsBatBianHao],[IsWarehouse],[PriorityClass],[CompanyAbb],[IsChkUserWarrant],[IsDrugAdministration],[MainUnit],[WarHousOut],[IsControl],[IsDelProduct],[WarHousIn],[Preservation],[IsWarn],[IsSampling],[ProType],[isUseDB],[IsCanOut],[IsNormalMedicine],[MemPrice],[WarSalMin],[IsOrdPrint],[WarSalMax],[IsAllowRz],[ProductPackingSpecification],[ProductMaxNum],[ProductMaxSmNum],[ProductMaxNumUnit],[extendproforsodabase]  FROM BD_Product WHERE State = '启用'";
                    result = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), selectStr, "BD_Product_ext1", connectstr, EditionName);
                    if (!result)
                    {
                        return false;
                    }
                    selectStr = "SELECT [proid],   IIF([expand1] is not null ,[expand1],'','') [expand1] ,IIF([expand2] is not null ,[expand2],'','') [expand2],IIF([expand3] is not null ,[expand3],'','') [expand3],IIF([expand4] is not null ,[expand4],'','') [expand4],IIF([expand5] is not null ,[expand5],'','') [expand5] FROM BD_Product WHERE State = '启用'";
                    result = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), selectStr, "BD_Product_ext2", connectstr, EditionName);
                    if (!result)
                    {
                        return false;
                    }
                }
                // The six listed editions take a promotion column set that keeps CusID and SeID as
                // stored and adds Restricted and PriceTransfer. Other editions read GroupName,
                // preferentiallevel and CalcOrder instead, and get a constant IsForce of '0' and
                // an empty DepartmentID.
                if (EditionName == "酷创贸易无价格版"
                    || EditionName == "酷创COMM"
                    || EditionName == "酷创COMM含组织"
                    || EditionName == "易酷电商版"
                    || EditionName == "OTC医药版"
                    || EditionName == "酷创贸易版")
                { 
                    selectStr = "SELECT [proid],[promotiontype],IIF(promotioname is not null ,promotioname,'','')[promotioname],[pronum],[season],[proprice],[minnum],[maxnum],[cusid],[seid],[isapply],[publishstart],[publishend],[timestart],[timeend],[plan],[pllimit],[mnlimit],[IsProductOrderPeriod],DepartmentID,PromotionStartTime,PromotionTimeLimit,PromotionQuantityControl,Restricted,PriceTransfer  FROM BD_Promotion WHERE State = '启用' ";
                    result = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), selectStr, "BD_Promotion", connectstr, EditionName);
                    if (!result)
                    {
                        return false;
                    }
                }
                else
                {
                    selectStr = "SELECT [proid],[promotiontype],IIF(promotioname is not null ,promotioname,'','')[promotioname],[pronum],[season],[proprice],[minnum],[maxnum],CusID,IIF([SeID] is not null ,[SeID],'','')[SeID],[isapply],[publishstart],[publishend],[timestart],[timeend],[plan],[pllimit],[mnlimit],[IsProductOrderPeriod],GroupName,'0'IsForce,preferentiallevel,CalcOrder,'' DepartmentID,PromotionStartTime,PromotionTimeLimit,PromotionQuantityControl  FROM BD_Promotion WHERE State = '启用' ";
                    result = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), selectStr, "BD_Promotion", connectstr, EditionName);
                    if (!result)
                    {
                        return false;
                    }
                }
                // Promotion classification rows and excluded-goods rows are copied for every
                // edition, enabled rows only.
                selectStr = "SELECT [Proid],IIF([Classification] is not null ,[Classification],'','')[Classification] FROM BD_PromotionClassification WHERE State = '启用' ";
                result = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), selectStr, "BD_PromotionClassification", connectstr, EditionName);
                if (!result)
                {
                    return false;
                }
                selectStr = "SELECT [Proid],IIF([Classification] is not null ,[Classification],'','')[Classification] FROM BD_PromotionExcludeGoods WHERE State = '启用' ";
                result = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), selectStr, "BD_PromotionExcludeGoods", connectstr, EditionName);
                if (!result)
                {
                    return false;
                }
                // For the six listed editions, relation rows are kept only for customers whose
                // BS_CustomerDetail row is enabled and whose OrderLevel starts with CA, CB, CC or
                // CD. For example, 'CB02' passes and 'CE01' does not. Other editions copy all
                // enabled relation rows.
                if (EditionName == "酷创贸易无价格版"
                    || EditionName == "酷创COMM"
                    || EditionName == "酷创COMM含组织"
                    || EditionName == "易酷电商版"
                    || EditionName == "OTC医药版"
                    || EditionName == "酷创贸易版")
                {
                    selectStr = "SELECT [proid],[Cusid],[CustomerBrand],[CusBiddingID],[CustomerBrandID],[CusBiddingIDName],[CusClassName] FROM BD_SaleProRelate WHERE State = '启用' and CusId in (SELECT cusid From BS_CustomerDetail WHERE State = '启用' and (OrderLevel like 'CA%' or OrderLevel like 'CB%' or OrderLevel like 'CC%' or OrderLevel like 'CD%'))";
                }
                else
                {
                    selectStr = "SELECT [proid],[Cusid],[CustomerBrand],[CusBiddingID],[CustomerBrandID],[CusBiddingIDName],[CusClassName] FROM BD_SaleProRelate WHERE State = '启用' ";
                }
                // Both branches select the same columns into the same target table, so its layout
                // does not depend on the edition.
                result = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), selectStr, "BD_SaleProRelate", connectstr, EditionName);
                if (!result)
                {
                    return false;
                }
                if (EditionName == "酷创贸易无价格版"
                    || EditionName == "酷创COMM"
                    || EditionName == "酷创COMM含组织"
                    || EditionName == "易酷电商版"
                    || EditionName == "OTC医药版"
                    || EditionName == "酷创贸易版")
                {
                    // Same customer filter as for BD_SaleProRelate, applied here to the bidding-id
                    // relation.
                    selectStr = "SELECT [proid],[Cusid],[CusBiddingID],[CusBiddingIDName] FROM BD_ProCusBiddingIDRelate WHERE State = '启用' and CusId in (SELECT cusid From BS_CustomerDetail WHERE State = '启用' and (OrderLevel like 'CA%' or OrderLevel like 'CB%' or OrderLevel like 'CC%' or OrderLevel like 'CD%'))";
                }
                else
                {
                    selectStr = "SELECT [proid],[Cusid],[CusBiddingID],[CusBiddingIDName] FROM BD_ProCusBiddingIDRelate WHERE State = '启用' ";
                }
                result = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), selectStr, "BD_ProCusBiddingIDRelate", connectstr, EditionName);
                if (!result)
                {
                    return false;
                }
                if (EditionName == "酷创贸易无价格版"
                    || EditionName == "酷创COMM"
                    || EditionName == "酷创COMM含组织"
                    || EditionName == "易酷电商版"
                    || EditionName == "OTC医药版"
                    || EditionName == "酷创贸易版")
                {
                    // Same customer filter, applied to the brand relation.
                    selectStr = "SELECT [proid],[Cusid],[CustomerBrandID],[CustomerBrand] FROM BD_ProCusBrandRelate WHERE State = '启用' and CusId in (SELECT cusid From BS_CustomerDetail WHERE State = '启用' and (OrderLevel like 'CA%' or OrderLevel like 'CB%' or OrderLevel like 'CC%' or OrderLevel like 'CD%'))";
                }
                else
                {
                    selectStr = "SELECT [proid],[Cusid],[CustomerBrandID],[CustomerBrand] FROM BD_ProCusBrandRelate WHERE State = '启用' ";
                }
                result = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), selectStr, "BD_ProCusBrandRelate", connectstr, EditionName);
                if (!result)
                {
                    return false;
                }
                if (EditionName == "酷创贸易无价格版"
                    || EditionName == "酷创COMM"
                    || EditionName == "酷创COMM含组织"
                    || EditionName == "易酷电商版"
                    || EditionName == "OTC医药版"
                    || EditionName == "酷创贸易版")
                {
                    // Same customer filter, applied to the class-name relation.
                    selectStr = "SELECT [proid],[Cusid],[CusClassName],[OrderCategory] FROM BD_ProCusClassNameRelate WHERE State = '启用' and CusId in (SELECT cusid From BS_CustomerDetail WHERE State = '启用' and (OrderLevel like 'CA%' or OrderLevel like 'CB%' or OrderLevel like 'CC%' or OrderLevel like 'CD%'))";
                }
                else
                {
                    selectStr = "SELECT [proid],[Cusid],[CusClassName],[OrderCategory] FROM BD_ProCusClassNameRelate WHERE State = '启用' ";
                }
                result = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), selectStr, "BD_ProCusClassNameRelate", connectstr, EditionName);
                if (!result)
                {
                    return false;
                }
                // The sku query is built in pieces because one column block is added only when the
                // check below allows it.
                StringBuilder goods = new StringBuilder();
                goods.Append("SELECT ");
                // ProName is cleaned by nested REPLACE calls: '->' becomes '-', and '*', ',', the
                // single quote, ';' and '#' are removed, so 'A->B*2;x' becomes 'A-B2x'.
                // ProductBarCode keeps the stored code only when it is 13 characters long. A
                // 12-character code, for example, is replaced by ProductBarCode2.
                goods.Append(@"[ProId],REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(ProName, '->','-'),'*',''),',',''),'''',''),';',''),'#','') [ProName],[Verification],CreatorID,[JianPin],[ERPLevel3] ,[ProductPackingSpecification],[ProductMaxNum],[ProductMaxSmNum],[ProductMaxNumUnit],[*Direct],[*TZ],[VisitBrandId],[VisitBrand],[VisitBrandGradeIdI],[VisitBrandGradeI],(case WHEN Len([ProductBarCode]) = 13 THEN [ProductBarCode] ELSE [ProductBarCode2]  END)[ProductBarCode],[Degree],[google_code],[ServePack],[ProdId],[BenchPrice],[RegionPrice],[IsStock],[ProductColour],[ProductKind],[ProJinPin],[Manufacturer],[ProductModel],[CaseCoef],[BoxCoef],[IndepDate],[IsRecommand],[ICPrice],[ProductArea],[VisitUnit_O],[VisitUnit_S],[VisitUnit_M],[StorageCoe],[RepastPrice],[ProductSpecies],[MinPricePer],[defaultOrderno],[CategoryId],[MinSalableQty],[MaxSalableQty],[ProductStandard],[GoodsTransType],[ContainerClassId],[StockShowType],[CreatePapersType],[IAcceptTaper],[AbnormalDistribution],[isCanSuperposition],[isCanSample],[AutoDealWithCredit],[AutoSourceGoods],[ReceiveCut],[CanPartialRefund],[DeliveryMode],[isCanReturn],[InfoId],[ProdId1],[State],[Verifiedcontent]");
                // sqltoname runs a StringTable query on the SQLite helper and reads value index 0.
                // When that value differs from a second StringTable value, an extra column block
                // is added before FROM.
                if (DBManager.SQLDBManger.getDbHelper(DbName).sqltoname(StringTable.GetString2(1302121), 0) != StringTable.GetString2(2997))
                {
                    goods.Append(StringTable.GetString2(2026402));
                }
                goods.Append(" FROM BD_Product WHERE State = '启用'");
                // Unlike the class-filtered branch above, the sku table takes every enabled
                // product for all editions.
                result = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), goods.ToString(), "BD_Product_sku", connectstr, EditionName);
                if (!result)
                {
                    return false;
                }
                // Product mapping rows and gift classification rows go to tables with a _2 suffix,
                // enabled rows only.
                selectStr = "select [proid],[set_proid],state From DL_ProMapping WHERE State = '启用'";
                result = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), selectStr, "DL_ProMapping_2", connectstr, EditionName);
                if (!result)
                {
                    return false;
                }
                selectStr = "select [proid],[classification],ListId,state From DL_GiftClassification WHERE State = '启用'";
                result = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), selectStr, "DL_GiftClassification_2", connectstr, EditionName);
                if (!result)
                {
                    return false;
                }
                // This query has no State filter, so all specification rows are copied. SponsorId
                // is renamed Key and ProductPackingSpecification is renamed Value.
                selectStr = "select [SponsorId] [Key],[ProductPackingSpecification] Value ,DL_date,State From BD_ProductSpecification ";
                result = SQLiteFill.SQLiteDataFill(DBManager.SQLDBManger.getDbHelper(DbName), selectStr, "BD_ProductSpecification", connectstr, EditionName);
                if (!result)
                {
                    return false;
                }
                // Reached only after every fill has succeeded.
                return true;
            }
            // Reached only when typeid is not "0". Here result still holds the successful VACUUM
            // result, so the method returns true.
            return result; //预留
        }
    }
}
