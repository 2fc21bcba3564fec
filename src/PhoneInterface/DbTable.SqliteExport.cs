/*
 * Copies a fixed series of SQL Server tables and views into a local SQLite database, one
 * SQLiteDataFill call per table, and returns false at the first call that fails. Before copying,
 * four editions trim their newest T_Sales rows on the SQL Server side. Midway, active P_User rows
 * on SQL Server are stamped with an MD5 hash of a network adapter's MAC address, the users are
 * copied, and the same hash is then written into the SQLite copies. The stock query source depends
 * on the edition and the product_080 setting, and editions other than BasicLight get extra cloth
 * and product tables at the end.
 */
using System;
using System.Data;
using DBUtility.DBManager;
using System.Text;
using System.Data.SQLite;
using DBUtility;

namespace DBUtility.PhoneInterface
{
    public static partial class DbTable
    {
        /// <summary>
        /// 前台调用该方法的方法
        /// </summary>
        /// <param name="EditionName">版本名</param>
        /// <param name="DbName">本地SQLServer连接字符</param>
        /// <param name="connectstr">本地SQLite连接字符</param>
        /// <returns></returns>
        public static bool SQLServerReadToSQLite_Public(string EditionName, string DbName, string Type, string connectstr, string virualName)
        {
            // sql is reused for every statement in turn; isok starts false but is overwritten by
            // the first fill before it is ever returned.
            string sql = "";
            // isok holds only the result of the latest fill, so one false result is enough to end
            // the whole export.
            bool isok = false;
            // Only these four exact edition names trim T_Sales before the export; every other
            // edition copies T_Sales unchanged.
            if (EditionName == "BasicLight" || EditionName == "BasicHighPower" || EditionName == "FullLight" || EditionName == "Special")
            {

                //销售出风柜
                sql = "select MAX(InDate) as InDate from T_Sales";
                // A fresh helper is fetched from getDbHelper(DbName) for each statement, and none
                // of the shown steps open a transaction. A failure partway through therefore
                // leaves earlier SQL Server deletes and updates in place, along with the SQLite
                // tables filled so far.
                DataTable maxDate = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                // MAX over an empty table still returns one row whose value is DBNull, so this
                // check alone always passes. The stock check branch below also tests for DBNull.
                if (maxDate.Rows.Count > 0)
                {
                    // Deletes every T_Sales row dated at or after the newest InDate, which removes
                    // the rows that share the latest InDate value. The date goes into the SQL as
                    // text from ToString().
                    sql = string.Format("delete from T_Sales where InDate>='{0}'", maxDate.Rows[0][0].ToString());
                    int Number = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
                }
                //员工盘点
                sql = "select MAX(Checkupdate) as InDate from StockCheckDetail";
                DataTable maxStockdate = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                // Runs only when StockCheckDetail has at least one Checkupdate value, because MAX
                // returns DBNull when none exist.
                if (maxStockdate.Rows.Count > 0 && maxStockdate.Rows[0][0] != DBNull.Value)
                {
                    // Deletes only the '注码' rows of T_Sales dated on or after the latest stock
                    // check, so other sale types from that period are kept.
                    sql = string.Format("delete from T_Sales where InDate>='{0}' and Type='注码'", maxStockdate.Rows[0][0].ToString());
                    int Number = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
                }
            }
            sql = "select * from [T_Product]";

            // Each fill passes a SQL Server query, the SQLite table to fill, the SQLite connection
            // string and the edition name. The tables are copied in the order written here.
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_Product", connectstr, EditionName);

            //如果操作失败，返回错误代码
            if (!isok)
            {
                // Returning at the first failure leaves the tables filled before it in SQLite,
                // while none of the later tables are touched.
                return isok;
            }

            sql = "select * from [T_ProductCategory]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_ProductCategory", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }

            sql = "select * from [T_Destine]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_Destine", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }

            // Only staff rows with State=1 are copied.
            sql = "select * from [T_StaffX] where State=1";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_StaffX", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }

            sql = "select * from [T_SalesObj]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_SalesObj", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }

            sql = "select * from [T_ProPackage]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_ProPackage", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }

            // dateadd(dd,-90,getdate()) is converted with style 120 and cut to 10 characters,
            // giving a yyyy-mm-dd string for 90 days before today. Only ClearForm rows whose date
            // is on or after that day are copied.
            sql = "select * from [ClearForm] where date>=convert(varchar(10),dateadd(dd,-90,getdate()),120)";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "ClearForm", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }

            // Any exception from the user query or the batch below is swallowed by the empty
            // catch, so the export goes on to the MAC address step either way.
            try
            {
                // This query matches users whose NotSoftware equals Belrator_Register.NotSoftware.
                // The later copy instead takes every active user with NotSoftware below 9000,
                // which is a different set.
                DataTable dt = SQLDBManger.getDbHelper(DbName).Query(string.Format(@"select * from P_User where state=1 and NotSoftware={0}", Belrator_Register.NotSoftware)).Tables[0];
                // With no matching users, no batch is built or run.
                if (dt.Rows.Count > 0)
                {
                    // One statement per user is appended, and each ends with a semicolon so that
                    // the whole set can run as a single batch.
                    StringBuilder strText = new StringBuilder();
                    foreach (DataRow item in dt.Rows)
                    {
                        // Only UserName is carried over, with PassWord and ConfigTant set to empty
                        // and DPassWord set to 0. Single quotes are doubled, so a'b becomes
                        // 'a''b'.
                        strText.Append(string.Format(@"INSERT OR REPLACE INTO P_User(UserName,PassWord,ConfigTant,DPassWord) VALUES ('{0}','','',0);",
                            item["UserName"].ToString().Trim().Replace("'", "''")));
                    }
                    // The batch runs through the same DbName helper that ran the query, as one
                    // ExecuteSql call.
                    int Number = SQLDBManger.getDbHelper(DbName).ExecuteSql(strText.ToString().Trim());
                }
            }
            catch { }
            // Reg supplies both the MAC lookup and the MD5 hashing keyed by Belrator_Register.Key.
            // The hash is kept in MacAddress and used again when the SQLite copy of P_User is
            // updated.
            Belrator_Register Reg = new Belrator_Register();

            string MacAddress = string.Empty;
            // When virualName is non-empty, it is passed to GetPCMACaddress to pick the adapter.
            // Otherwise the overload that takes no argument is used. Both branches then run the
            // same update.
            if (!string.IsNullOrEmpty(virualName))
            {
                MacAddress = Reg.MD5Encrypt(Reg.GetPCMACaddress(virualName).ToString().Trim(), Belrator_Register.Key);
                // Stamps the hash only on active SQL Server users whose NotSoftware equals
                // Belrator_Register.NotSoftware.
                sql = string.Format("update P_User set MacAddress='{0}' where state=1 and NotSoftware={1}", MacAddress, Belrator_Register.NotSoftware);
                int number = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
            }
            else
            {
                MacAddress = Reg.MD5Encrypt(Reg.GetPCMACaddress().ToString().Trim(), Belrator_Register.Key);
                sql = string.Format("update P_User set MacAddress='{0}' where state=1 and NotSoftware={1}", MacAddress, Belrator_Register.NotSoftware);
                int number = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
            }

            // string.Format is given no arguments here, so the text is used exactly as written.
            sql = string.Format("select * from P_User where state=1 and NotSoftware<9000");
            // P_User is filled after the SQL Server update above, so the copied rows include any
            // MacAddress that update wrote.
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "P_User", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }
            // Runs on the SQLite side through connectstr and gives every copied user the same
            // hash. It must follow the P_User fill, since it updates the rows that fill has just
            // written.
            int number2 = DbHelperSQLite.ExecuteLSql(string.Format("update P_User set MacAddress='{0}' where state=1 and NotSoftware<9000", MacAddress), connectstr);

            // The remaining tables follow the same pattern: one query, one fill, and an early
            // return on false.
            sql = "select * from [T_DestineDetail]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_DestineDetail", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }

            sql = "select * from [T_Guest]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_Guest", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }

            sql = "select * from [T_Roll]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_Roll", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }
            sql = "select * from [T_UserRoll]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_UserRoll", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }
            sql = "select * from [T_SelfDefinedColumn]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_SelfDefinedColumn", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }
            sql = "select * from [T_HiddenMenu]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_HiddenMenu", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }
            sql = "select * from [T_StaffMan]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_StaffMan", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }
            sql = "select * from [T_CrossShop]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_CrossShop", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }

            sql = "select * from [MergeGoods]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "MergeGoods", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }

            sql = "select * from [MergeGoodsDetail]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "MergeGoodsDetail", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }
            sql = "select * from [OnlineHelp]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "OnlineHelp", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }
            sql = "select * from [PrintLabelDetails]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "PrintLabelDetails", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }
            // For the four editions trimmed at the top, the T_Sales rows deleted there are not
            // present in this copy.
            sql = "select * from [T_Sales]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_Sales", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }

            sql = "select * from [SizeClassification]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "SizeClassification", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }
            sql = "select * from [Employee]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "Employee", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }
            sql = "select * from [SystemConfig]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "SystemConfig", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }
            sql = "select * from [T_ProductSX]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_ProductSX", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }

            // Master rows are read newest InOutDealDate first.
            sql = "select * from [INOUTStockOrderMaster] order by InOutDealDate desc";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "INOUTStockOrderMaster", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }
            sql = "select * from [INOUTStockOrderDetail]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "INOUTStockOrderDetail", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }
            sql = "select * from [AuditSale]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "AuditSale", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }
            sql = "select * from [AuditSaleDetail]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "AuditSaleDetail", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }

            sql = "select * from [T_StockCheckDetailVG]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_StockCheckDetailVG", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }
            sql = "select * from [T_SalesChart]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_SalesChart", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }
            sql = "select * from [T_Create_OrderDetail]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_Create_OrderDetail", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }
            sql = "select * from [T_Create_Order]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_Create_Order", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }
            sql = "select * from [T_ProConversion]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_ProConversion", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }
            sql = "select * from [T_VIPProduct]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_VIPProduct", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }
            sql = "select * from [T_CloudProductionOrder]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_CloudProductionOrder", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }
            sql = "select * from [T_CloudProductionOrderDetail]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_CloudProductionOrderDetail", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }

            sql = "select * from [SPJS]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "SPJS", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }

            // This fill and the T_ShelfDetail and T_StockCheckTask fills below work like the
            // others, without the explanatory comment.
            sql = "select * from T_Shelf";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_Shelf", connectstr, EditionName);
            if (!isok)
            {
                return isok;
            }

            // Uses Contains, so any edition name that includes BasicLight takes this branch, while
            // the trim at the top requires an exact name.
            if (EditionName.Contains("BasicLight"))
            {
                sql = "select * from [T_StockQuery]";
            }
            else
            {
                // Reads the product_080 value from SystemConfig, and the value it returns picks
                // which stock view is copied.
                string Type1 = SQLDBManger.getDbHelper(DbName).sqltoname("select SysValue from SystemConfig where SysID='product_080'", 0);
                // Any listed value, or the ProLine edition, selects V_StockQuery_TSales. For
                // example, Type1 "3" takes this branch whatever the edition.
                if (Type1 == "0" || Type1 == "1" || Type1 == "2" || Type1 == "3" || Type1 == "4" || Type1 == "5" || Type1 == "6" || Type1 == "7" || EditionName == "ProLine" || Type1 == "当成一个店库存" || Type1 == "根据领用状态查询领用" || Type1 == "根据归还状态查询归还")
                {
                    sql = "select *  from V_StockQuery_TSales";
                }
                else
                {
                    bool isselect;
                    // Only reached when the first test failed. For example, Type1 "不需要统计" or the
                    // edition "In" selects V_StockQuery here.
                    if (Type1 == "不需要统计" || EditionName == "Out" || EditionName == "In" || EditionName == "In&Out" || EditionName == "需要统计" || Type1 == "由快至慢统计" || Type1 == "由慢至快统计" || Type1 == "根据账本状态查询入库" || Type1 == "根据账本状态查询存取" || Type1 == "OrdinaryFitting" || Type1 == "根据账本状态查询领用")
                        isselect = true;
                    else isselect = false;
                    // Any Type1 that appears in neither list, with an edition that is not listed
                    // either, falls to V_StockQuery_TSales.
                    if (isselect)
                    {
                        sql = "select *  from V_StockQuery";
                    }
                    else
                    {
                        sql = "select *  from V_StockQuery_TSales";
                    }
                }
            }

            // Whichever source was chosen, the rows are written into the SQLite table named
            // V_StockQuery.
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "V_StockQuery", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }

            sql = "select * from T_ShelfDetail";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_ShelfDetail", connectstr, EditionName);
            if (!isok)
            {
                return isok;
            }

            // VIPStandard and VIPLogManager are copied in full, with no filter.
            sql = "select * from [VIPStandard]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "VIPStandard", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }

            sql = "select * from [VIPLogManager]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "VIPLogManager", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }

            // T_StockCheckDetail is copied after T_Sales was trimmed by the latest stock check
            // date at the top.
            sql = "select * from [T_StockCheckDetail]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_StockCheckDetail", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }

            sql = "select * from [OffDifferences]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "OffDifferences", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }

            sql = "select * from [T_ProSample]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_ProSample", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }

            // PX_Detail is filled before PX_Master, the reverse of the master-first order used for
            // INOUTStockOrder.
            sql = "select * from [PX_Detail]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "PX_Detail", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }

            sql = "select * from [PX_Master]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "PX_Master", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }
            // The payment tables modpayment and T_auditPayment are copied unfiltered.
            sql = "select * from [modpayment]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "modpayment", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }

            sql = "select * from [T_auditPayment]";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_auditPayment", connectstr, EditionName);
            //如果操作失败，返回错误代码
            if (!isok)
            {
                return isok;
            }

            sql = "select * from T_StockCheckTask";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_StockCheckTask", connectstr, EditionName);
            if (!isok)
            {
                return isok;
            }
            // T_AssistNote is the last table copied by every edition.
            sql = "select * from T_AssistNote";
            isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_AssistNote", connectstr, EditionName);
            if (!isok)
            {
                return isok;
            }

            // Editions whose name does not contain BasicLight also copy the cloth account view,
            // the positive cloth balances, the cloth log, store goods classes, product relations
            // and season types.
            if (!EditionName.Contains("BasicLight"))
            {
                sql = "select * from V_ClothAccount";
                isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "V_ClothAccount", connectstr, EditionName);
                //如果操作失败，返回错误代码
                if (!isok)
                {
                    return isok;
                }

                // Only rows with a Cloth_Amouont above zero are copied, while the cloth log below
                // is copied in full.
                sql = "select * from [T_ClothAccount] where Cloth_Amouont>0";
                isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_ClothAccount", connectstr, EditionName);
                //如果操作失败，返回错误代码
                if (!isok)
                {
                    return isok;
                }
                sql = "select * from [T_ClothLog]";
                isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_ClothLog", connectstr, EditionName);
                //如果操作失败，返回错误代码
                if (!isok)
                {
                    return isok;
                }
                sql = "select * from [T_StoreGoodsClass]";
                isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_StoreGoodsClass", connectstr, EditionName);
                //如果操作失败，返回错误代码
                if (!isok)
                {
                    return isok;
                }
                sql = "select * from T_ProductRelation";
                isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_ProductRelation", connectstr, EditionName);
                //如果操作失败，返回错误代码
                if (!isok)
                {
                    return isok;
                }
                sql = "select * from T_ProSeasonType";
                isok = SQLDBManger.getDbHelper(DbName).SQLiteDataFill(sql, "T_ProSeasonType", connectstr, EditionName);
                //如果操作失败，返回错误代码
                if (!isok)
                {
                    return isok;
                }

                // The count statement is built in two parts and run through ExecuteSql, with the
                // result kept in count.
                sql = "select count(*) from [T_ClothAccount]";
                sql = sql + " where Cloth_Amouont>0";
                int count = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
            }
            // Reaching this line means every fill returned true, because each failure has already
            // returned false.
            return true;
        }
    }
}
