/*
 * Serves production-bill lookups for the phone client and rebuilds a local data store. The two
 * query methods build SQL text against the Task table and its joined employee and size details.
 * Every quoted value goes through EscapeSql. Each query runs on the helper returned by
 * SQLDBManger.getDbHelper(DbName), and the first result table is returned. The rebuild method runs
 * its steps in a fixed order: alter and create tables, record a timestamp row, run
 * "sqlite_data_fill", and, for typeid "nv", fill a series of tables one by one. Each checked step
 * that fails ends the call with false.
 */
using System;
using System.Data;
using System.Text;
using DBUtility;
using DBUtility.DBManager;
using Model;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// Overrides three members of PhoneBillAuditService and keeps no fields, so every call fetches
    /// its database helper again from DbName.
    /// </summary>
    class ProductionPhoneInterface:PhoneBillAuditService
    {
        public ProductionPhoneInterface():base()
        {            
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, for example
        /// O'Neil becomes O''Neil. A null input returns null, which string concatenation turns into
        /// an empty literal ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 查询生产管理删除单据详细明细信息
        /// </summary>
        public override DataTable GetProductionBillDetail(string DbName, string LoginID, string BillId)
        {
            // Builds one row per Task matched on BillCode, joined to its size breakdown. A bill
            // with several sizes yields several rows. Because every join is a left join, a bill
            // with no size detail still yields one row, with null size columns.
            StringBuilder strSql = new StringBuilder();
            //删除单查询
            strSql.Append("select t.TNumber, ");
            strSql.Append("       t.BillCode, ");
            strSql.Append("       t.BillDate, ");
            strSql.Append("       te.EmployeeName TaskEmployeeName, ");
            strSql.Append("       t.ScanBar, ");
            strSql.Append("       o1.Pkgs, ");
            strSql.Append("       o1.p1SizeGroupID, ");
            strSql.Append("       o1.p1SizeGroupName, ");
            strSql.Append("       o1.PSizeID, ");
            strSql.Append("       o1.PSizeName, ");
            strSql.Append("       o1.PSizePkgsQTY, ");
            strSql.Append("       o1.PSizePkgsQTY1, ");
            strSql.Append("       o1.PSizeQty AS Num ");
            strSql.Append("from Task t ");
            // The derived table o1 ties each Org_DetailProcedures bill to its grouped size rows
            // (o2), so the outer join can match on BillCode alone.
            strSql.Append("left join (select o.BillCode,o2.p1SizeGroupID,o2.p1SizeGroupName,o2.PSizeID,o2.PSizeName,o2.PSizePkgsQTY,o2.PSizePkgsQTY1, ");
            strSql.Append("                  o2.Pkgs,o2.PSizeQty ");
            strSql.Append("            from Org_DetailProcedures o ");
            strSql.Append("            left join (select os2.BillCode, ");
            strSql.Append("                              s2.p1SizeGroupID, ");
            strSql.Append("                              s2.p1SizeGroupName, ");
            strSql.Append("                              os2.p1SizeID PSizeID, ");
            strSql.Append("                              p1s.p1SizeName PSizeName, ");
            strSql.Append("                              sum(os2.PSizePkgsQTY) PSizePkgsQTY, ");
            strSql.Append("                              sum(os2.PSizePkgsQTY1) PSizePkgsQTY1, ");
            strSql.Append("                              os2.Pkgs, ");
            strSql.Append("                              os2.PSizeQty ");
            // Size rows are resolved to their size name and size group through System_p1Size and
            // System_p1SizeGroup before grouping.
            strSql.Append("                       from Org_V_SizeQtyDetailProcedures os2 ");
            strSql.Append("                       left join System_p1Size p1s on os2.p1SizeID=p1s.p1SizeID ");
            strSql.Append("                       left join System_p1SizeGroup s2 on p1s.p1SizeGroupID=s2.p1SizeGroupID ");
            // Rows sharing BillCode, size, group, Pkgs and PSizeQty collapse into one, with their
            // package quantities summed. For example, two rows with PSizePkgsQTY 3 and 5 become
            // one row with 8.
            strSql.Append("                       group by os2.p1SizeID,p1s.p1SizeName,s2.p1SizeGroupID,s2.p1SizeGroupName, ");
            strSql.Append("                             os2.BillCode,os2.Pkgs,os2.PSizeQty)o2 on o.BillCode=o2.BillCode)o1 on t.BillCode=o1.BillCode ");
            strSql.Append("left join System_Employee te on t.EmployeeID=te.EmployeeID ");
            // The BillId argument is matched against Task.BillCode. It is escaped because it is
            // placed inside a quoted literal.
            strSql.Append(" where t.BillCode = '" + EscapeSql(BillId) + "' ");

            // Only the first table of the returned DataSet is used, since the statement produces a
            // single result set.
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 查询生产管理删除单据信息
        /// </summary>
        /// <returns>DataTable</returns>
        public override DataTable GetProductionBillList(string DbName, string LoginID, string BeginDate, string EndDate, string BillCode, string WTypeID_, string PTypeID_, string ScanBar, string Comment)
        {
            // Collects " and ..." fragments that are appended after "where 1=1", so any mix of
            // filters joins up without tracking which clause comes first.
            string whereStr = "";
            StringBuilder strSql=new StringBuilder();
            
            //条码检索
            if (ScanBar.ToString().Trim() != "")
            {
                // The scanned value may match either the ScanBar or the BillCode column. Matches
                // are limited to tasks in one of the three listed ProductionStatus states, written
                // into the SQL as integer values.
                string[] strTemp = new string[]{ whereStr,
                                        " and (t.ScanBar = '",
                                        EscapeSql(ScanBar),
                                        "' or t.BillCode = '",
                                        EscapeSql(ScanBar),
                                        "') and (t.ST ="+(int)ProductionStatus.订单下达+" or t.ST ="
                                        +(int)ProductionStatus.资料下达+" or t.ST ="
                                        +(int)ProductionStatus.材料下达+") "
                                    };
                whereStr = string.Concat(strTemp);
            }

            // Builds the same clause as the ScanBar filter. When both arguments are given, the two
            // clauses are ANDed, so a row must match both values. For example, ScanBar "A" and
            // BillCode "B" only return a task whose ScanBar and BillCode cover both.
            if (BillCode.ToString().Trim() != "")
            {
                string[] strTemp = new string[]{ whereStr,
                                        " and (t.ScanBar = '",
                                        EscapeSql(BillCode),
                                        "' or t.BillCode = '",
                                        EscapeSql(BillCode),
                                        "') and (t.ST ="+(int)ProductionStatus.订单下达+" or t.ST ="
                                        +(int)ProductionStatus.资料下达+" or t.ST ="
                                        +(int)ProductionStatus.材料下达+") "
                                    };
                whereStr = string.Concat(strTemp);
            }

            // Both date bounds are inclusive and are passed to the database as quoted text, so the
            // date string format must be one the database can compare against BillDate.
            if (BeginDate.ToString().Trim() != "")
            {
                whereStr = whereStr + " and t.BillDate >='" + EscapeSql(BeginDate.ToString())+"'";
            }
            if (EndDate.ToString().Trim() != "")
            {
                whereStr = whereStr + " and t.BillDate <='" + EscapeSql(EndDate.ToString())+"'";
            }
            // The type and comment filters are exact equality matches on the quoted, escaped
            // value.
            if (WTypeID_.ToString().Trim() != "")
            {
                whereStr = whereStr + " and t.WTypeID ='" + EscapeSql(WTypeID_.ToString())+"'";
            }
            if (PTypeID_.ToString().Trim() != "")
            {
                whereStr = whereStr + " and t.PTypeID ='" + EscapeSql(PTypeID_.ToString())+"'";
            }
            if (Comment.ToString().Trim() != "")
            {
                whereStr = whereStr + " and t.Comment ='" + EscapeSql(Comment.ToString())+"'";
            }

            strSql.Append("select t.BillCode,  ");
            strSql.Append("       t.BillDate,  ");
            strSql.Append("       t.Type,  ");
            // Column aliases such as TaskEmployeeName are the names callers see in the returned
            // DataTable.
            strSql.Append("       t.TNumber TNumber,  ");//品号
            strSql.Append("       te.EmployeeName TaskEmployeeName,  ");//经办人
            strSql.Append("       t.ScanBar  ");//变更单号
            strSql.Append(" from Task t  ");
            strSql.Append(" left join System_Employee te on t.EmployeeID=te.EmployeeID ");
            // "1=1" gives the appended " and" fragments a valid start. With no filters set, every
            // Task row is returned.
            strSql.Append(" where 1=1 " + whereStr);

            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// Returns false as soon as a checked step fails. Otherwise it returns true once the
        /// "sqlite_data_fill" run succeeds and, for typeid "nv", every table fill has succeeded
        /// too.
        /// </summary>
        public override bool Belrator_PriceType_BasicInfoData_FillSqlite(string DbName, string connectstr, string typeid,string EditionName)
        {
            int error_num = -1;
            bool result = false;
           

            StringBuilder strTemp = new StringBuilder();
            // The three column additions are sent as one batch, and a negative result from
            // ExecuteSql ends the method.
            strTemp.Append("ALTER TABLE T_System_p1SizeGroup ADD COLUMN TimerTamp TEXT;");
            strTemp.Append("ALTER TABLE T_System_p1Size ADD COLUMN IsDisable INTEGER;");
            strTemp.Append("ALTER TABLE T_System_p1Size ADD COLUMN TimerTamp TEXT;");
            error_num = SQLDBManger.getDbHelper(DbName).ExecuteSql(strTemp.ToString());
            if (error_num < 0) return result;

            // Setting Length to 0 empties the builder so it can be reused for the next statement.
            strTemp.Length = 0;
            strTemp.Append("create table if not exists T_System_WareHouse (WID varchar, WNumber varchar, WName varchar, Comment varchar, ComCode varchar,IsDisable INTEGER,TimerTamp TEXT,PRIMARY KEY(WID))");
            error_num = SQLDBManger.getDbHelper(DbName).ExecuteSql(strTemp.ToString());
            if (error_num < 0) return result;

            strTemp = new StringBuilder();
            strTemp.Append("create table if not exists T_System_CustomerBase (CBID varchar, CBNumber TEXT, CBName TEXT, Propertity INTEGER,CBType INTEGER, CBDot INTEGER)");
            // The result of this statement is not checked, so the method goes on whatever
            // ExecuteSql returns.
            SQLDBManger.getDbHelper(DbName).ExecuteSql(strTemp.ToString());

            strTemp = new StringBuilder();
            strTemp.Append("INSERT OR REPLACE ");
            strTemp.Append("INTO    EEGlobalVariable (VariableName, ");
            strTemp.Append("                          VariableValue, ");
            strTemp.Append("                          LastUpdateTime ");
            strTemp.Append("                         ) ");
            strTemp.Append("VALUES  ( ");
            // Records the current local time as text under the variable
            // LastBelrator_PriceType_BasicInfoData_Rebuild. LastUpdateTime comes from SQLite's own
            // datetime('now', 'localtime'). INSERT OR REPLACE overwrites the row when the insert
            // conflicts with an existing key.
            strTemp.Append("'LastBelrator_PriceType_BasicInfoData_Rebuild','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "', ");
            strTemp.Append("datetime('now', 'localtime')");
            strTemp.Append(")");
            error_num = SQLDBManger.getDbHelper(DbName).ExecuteSql(strTemp.ToString());
            if (error_num < 0) return result;

            #region 调取最新数据

            // This named run must succeed before any per-table fill starts. A false result is
            // returned as is.
            result = SQLDBManger.getDbHelper(DbName).sql_table_run("sqlite_data_fill");
            if (!result) return result;

            // Only typeid "nv" fills the tables. Any other value skips them and returns true after
            // the earlier steps.
            if(typeid == "nv")
            {
                string tableName = "";
                tableName = "System_p1Size_ComSlect";
                // The same source, System_p1Size_ComSlect, feeds both T_System_p1SizeGroup and
                // T_System_p1Size.
                result = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), tableName, "T_System_p1SizeGroup", connectstr, EditionName);
                if (!result)
                {
                    return false;
                }
                //坯布信息表（T_System_p1Size）
                result = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), tableName, "T_System_p1Size", connectstr, EditionName);
                if (!result)
                {
                    return false;
                }
                //仓库信息表（T_System_WareHouse）
                tableName = "System_WareHouse_ComSlect";
                // From here each source ending in _ComSlect fills the T_ table of the same base
                // name, in this fixed order. The first failed fill returns false and skips the
                // remaining tables.
                result = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), tableName, "T_System_WareHouse", connectstr, EditionName);
                if (!result)
                {
                    return false;
                }
                //批量原材料类型表（T_RawMaterial_LotTypeClass）
                tableName = "RawMaterial_LotTypeClass_ComSlect";
                result = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), tableName, "T_RawMaterial_LotTypeClass", connectstr, EditionName);
                if (!result)
                {
                    return false;
                }
                //客户信息表（T_System_CustomerBase）
                tableName = "System_CustomerBase_ComSlect";
                result = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), tableName, "T_System_CustomerBase", connectstr, EditionName);
                if (!result)
                {
                    return false;
                }
                //部门信息表（T_System_Dept）
                tableName = "System_Dept_ComSlect";
                result = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), tableName, "T_System_Dept", connectstr, EditionName);
                if (!result)
                {
                    return false;
                }
                //仓库部位类型表（T_System_StorageSite）
                tableName = "System_StorageSite_ComSlect";
                result = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), tableName, "T_System_StorageSite", connectstr, EditionName);
                if (!result)
                {
                    return false;
                }
                //质检标准序号表（T_System_QCStandNum）
                tableName = "System_QCStandNum_ComSlect";
                result = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), tableName, "T_System_QCStandNum", connectstr, EditionName);
                if (!result)
                {
                    return false;
                }
                //颜色信息表（T_System_PColor）
                tableName = "System_PColor_ComSlect";
                result = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), tableName, "T_System_PColor", connectstr, EditionName);
                if (!result)
                {
                    return false;
                }
                //客户属性类型表（T_System_CustomerSort）
                tableName = "System_CustomerSort_ComSlect";
                result = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), tableName, "T_System_CustomerSort", connectstr, EditionName);
                if (!result)
                {
                    return false;
                }
                //仓库保存地点信息表（T_System_StorageLocation）
                tableName = "System_StorageLocation_ComSlect";
                result = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), tableName, "T_System_StorageLocation", connectstr, EditionName);
                if (!result)
                {
                    return false;
                }
                //生产工价参考表（T_System_PriceMode）
                tableName = "System_PriceMode_ComSlect";
                result = SQLiteFill.SQLiteDataFill(SQLDBManger.getDbHelper(DbName), tableName, "T_System_PriceMode", connectstr, EditionName);
                if (!result)
                {
                    return false;
                }
            }
            #endregion
            // Reached only when every checked step has succeeded, or when typeid is not "nv" and
            // the earlier steps have succeeded.
            return true;
        }

    }
}
