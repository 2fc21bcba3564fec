/*
 * Resets a series of rows in a local SQLite database and, for one `typeid`, refills member-related
 * tables from the SQL server. It also builds a product-list query whose shape depends on three
 * flags read from local tables. Every statement gets its helper through `SQLDBManger.getDbHelper`
 * with the database name it was given. In the reset method the steps run in a fixed order and stop
 * at the first failure. The table fills run only after `sql_table_run` succeeds.
 */
using System;
using System.Text;
using DBUtility.DBManager;
using System.Data;
using Support;

namespace DBUtility.PhoneInterface
{
    public partial class DraviDexPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// 同化价格版数据下载刷新
        /// </summary>
        /// <param name="DbName">选用的SQLite数据库</param>
        /// <param name="connectstr">与SQL服务器通讯的字符窜</param>
        /// <param name="typeid">区别商贸版还零售版</param>
        /// <param name="EditionName">当前版本名称 区别原同创版和平台版</param>
        /// <returns></returns>
        public override bool Belrator_PriceType_BasicInfoData_FillSqlite(string DbName, string connectstr, string typeid, string EditionName)
        {
            // `num` receives each `ExecuteSql` result, and a negative value is treated as failure.
            // `flag` stays false, so every early return reports false.
            int num = -1;
            bool flag = false;
            StringBuilder strSql = new StringBuilder();
            strSql.Length = 0;

            // `ConData.SqliteCUDate` is concatenated without quotes, so it must already be valid
            // SQL expression text.
            strSql.Append("UPDATE PosParameter SET Value = 10,Value2='M1|dsp|FZSendSMS',UpdateTime=" + ConData.SqliteCUDate + ",Marker=0 WHERE Parameter ='BasicSet' ");

            num = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            if (num < 0)
            {
                return flag;
            }

            string strparName = "";
            // Runs for i = 1 to 10. The branch zero-pads single digits, so i = 3 gives
            // "UpperLimit03" and i = 10 gives "UpperLimit10".
            for (int i = 1; i < 11; i++)
            {
                // Clearing the builder here makes each pass send only its own statement.
                strSql.Length = 0;
                if (i < 10)
                {
                    strparName = string.Format("UpperLimit0{0}", i);
                }
                else
                {
                    strparName = string.Format("UpperLimit{0}", i);
                }
                strSql.Append("UPDATE PosParameter SET Value = ''");
                // The parameter name and the loop counter are spliced into the statement text, the
                // counter twice, between `StringTable` fragments.
                strSql.Append(string.Concat(StringTable.GetString2(1324363), strparName, StringTable.GetString2(1324382), i, StringTable.GetString2(2771513), i, StringTable.GetString2(2009219)));
                num = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
                if (num < 0)
                {
                    return flag;
                }
            }

            strSql.Length = 0;
            // Unlike the loop above, the builder is not cleared on each pass. The five statements
            // for i = 1 to 5 are concatenated and sent in one `ExecuteSql` call, and the result is
            // checked once.
            for (int i = 1; i < 6; i++)
            {
                strSql.Append(StringTable.GetString2(1324442));
                strSql.Append(string.Concat(StringTable.GetString2(1324588), i, StringTable.GetString2(1324615), i, StringTable.GetString2(2705495), i, StringTable.GetString2(16329)));
            }
            num = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            if (num < 0)
            {
                return flag;
            }

            strSql.Length = 0;
            strSql.Append(StringTable.GetString2(1324219));
            strSql.Append(StringTable.GetString2(1324671));
            num = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            if (num < 0)
            {
                return flag;
            }

            strSql.Length = 0;
            // The same leading fragment is written before each of three different fragments, and
            // all of them go to the database in one call.
            strSql.Append(StringTable.GetString2(1324219));
            strSql.Append(StringTable.GetString2(1324841));
            strSql.Append(StringTable.GetString2(1324219));
            strSql.Append(StringTable.GetString2(1324932));
            strSql.Append(StringTable.GetString2(1324219));
            strSql.Append(StringTable.GetString2(1325019));
            num = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            if (num < 0)
            {
                return flag;
            }

            strSql.Length = 0;
            strSql.Append(StringTable.GetString2(1325110));
            num = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            if (num < 0)
            {
                return flag;
            }

            strSql.Length = 0;
            strSql.Append(StringTable.GetString2(3039555));
            num = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            if (num < 0)
            {
                return flag;
            }

            // Three literal UPDATEs set `Code` to 100 for UIDs 3, 4 and 23. They are joined only
            // by spaces and sent together.
            strSql = new StringBuilder();
            strSql.Append("UPDATE T_RT_Sale_BillCode SET Code = 100 WHERE UID = 3");
            strSql.Append(" UPDATE T_RT_Sale_BillCode SET Code = 100 WHERE UID = 4");
            strSql.Append(" UPDATE T_RT_Sale_BillCode SET Code = 100 WHERE UID = 23");
            num = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            strSql = new StringBuilder();
            num = -1;
            // Resets the state before the next group of statements, so an early return below again
            // reports false.
            flag = false;

            strSql = new StringBuilder();
            strSql.Append(StringTable.GetString2(3039825));
            strSql.Append(StringTable.GetString2(3039934));
            strSql.Append(StringTable.GetString2(1648744));
            strSql.Append(StringTable.GetString2(1648855));
            strSql.Append(StringTable.GetString2(1648950));
            num = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            if (num < 0)
            {
                return flag;
            }

            strSql.Length = 0;
            strSql.Append(StringTable.GetString2(3039825));
            strSql.Append(StringTable.GetString2(3040104));
            strSql.Append(StringTable.GetString2(1649169));
            strSql.Append(StringTable.GetString2(1648855));
            strSql.Append(StringTable.GetString2(1649280));
            num = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            if (num < 0)
            {
                return flag;
            }

            strSql.Length = 0;
            // The value "1" is spliced between two fragments to form the final clause of this
            // statement.
            string strValue = "1";
            strSql.Append(StringTable.GetString2(3040274));
            strSql.Append(StringTable.GetString2(3040353));
            strSql.Append(string.Concat(StringTable.GetString2(3040462), strValue, StringTable.GetString2(16329)));
            num = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            if (num < 0)
            {
                return flag;
            }

            // `sldb` points to the same database as the statements above. It is used only for the
            // clearing step. The fills below fetch the helper again by name.
            SQLiteDBHelper sldb = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName);
            string tb = "";
            bool r = false;

            //清除SQLITE数据库中的数据,并压缩表空间
            flag = sldb.sql_table_run(StringTable.GetString2(1326936));
            // `flag` now holds the result of `sql_table_run`. On failure it is returned as it
            // stands, which is false.
            if (!flag)
            {
                return flag;
            }

            //下载服装会员
            if (typeid == StringTable.GetString2(14213))
            {
                // Tables are filled only when `typeid` equals the stored fragment; for any other
                // value the method returns true without filling. Each fill gets the helper, the
                // local table name, a fragment, the server connection string and `EditionName`.
                // The first fill that returns false aborts the rest, and tables already filled are
                // left as they are.
                tb = "V_HYRTInterface";
                r = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), tb, StringTable.GetString2(1328826), connectstr, EditionName);
                if (!r)
                {
                    return false;
                }

                tb = "V_YTVIPList";
                r = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), tb, StringTable.GetString2(1327765), connectstr, EditionName);
                if (!r)
                {
                    return false;
                }

                tb = "V_QK_VIP_YE";
                r = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), tb, StringTable.GetString2(1334353), connectstr, EditionName);
                if (!r)
                {
                    return false;
                }

                tb = "T_YT_VIP_ConsumptionPZ";
                r = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), tb, StringTable.GetString2(1333152), connectstr, EditionName);
                if (!r)
                {
                    return false;
                }

                tb = "V_YTConsumptionDetailList";
                r = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), tb, StringTable.GetString2(1335857), connectstr, EditionName);
                if (!r)
                {
                    return false;
                }

                tb = "V_YTFeeAccount";
                r = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), tb, StringTable.GetString2(1338582), connectstr, EditionName);
                if (!r)
                {
                    return false;
                }

                tb = "V_HHYTFeeAccount";
                r = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), tb, StringTable.GetString2(1343663), connectstr, EditionName);
                if (!r)
                {
                    return false;
                }

                //客户退款记录表
                tb = "T_Fz_PayList";
                r = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), tb, StringTable.GetString2(1344982), connectstr, EditionName);
                if (!r)
                {
                    return false;
                }

                //会员消费表
                tb = "V_YT_ConsumeS_Posting";
                r = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), tb, StringTable.GetString2(1345775), connectstr, EditionName);
                if (!r)
                {
                    return false;
                }

                //领券
                tb = "V_YT_VIP_ConsumptionPZ_MX";
                r = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), tb, StringTable.GetString2(1346586), connectstr, EditionName);
                if (!r)
                {
                    return false;
                }

                //会员返利表
                tb = "V_Fz_VIPRebate";
                r = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), tb, StringTable.GetString2(1348266), connectstr, EditionName);
                if (!r)
                {
                    return false;
                }

                //离线密码
                tb = "V_VipUserPassword";
                r = SQLiteFill.SQLiteDataFill(DBUtility.DBManager.SQLDBManger.getDbHelper(DbName), tb, StringTable.GetString2(1348695), connectstr, EditionName);
                if (!r)
                {
                    return false;
                }
            }


            // True here means every reset step succeeded and, if `typeid` matched, every fill
            // succeeded too.
            return true;
        }

        /// <summary>
        /// 获取本地商品信息列表带库存(合伙人ID)
        /// </summary>
        /// <param name="DBName"></param>
        /// <param name="loginid"></param>
        /// <param name="Parid"></param>
        /// <param name="UserCode"></param>
        /// <param name="FullName"></param>
        /// <param name="PY"></param>
        /// <param name="Stand"></param>
        /// <param name="Type"></param>
        /// <returns></returns>
        public override DataTable GetPtypeList(string DBName, string loginid, string Parid, string UserCode, string FullName, string PY, string Stand, string Type)
        {
            // Each flag ends up "1" or "0". A flag stays empty when its lookup finds no row, and
            // empty counts as not "1" in the checks below.
            string IsAreaStock = "";
            string IsAreaSell = "";
            string IsQRCode = "";

            string strsql = "select * from T_RT_ARealist";
            // Only the first row of `T_RT_ARealist` decides `IsAreaStock`.
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                if (ConData.Equals(dt.Rows[0]["UpdateType"].ToString(), StringTable.GetString2(356149)))
                {
                    IsAreaStock = "1";
                }
                else
                {
                    IsAreaStock = "0";
                }
            }

            // `loginid` is matched against `PTypecode` here. Any row with `Isdefault = 1` sets
            // `IsAreaSell` to "1". Every caller-supplied value placed in SQL in this method goes
            // through `EscapeSqlText`.
            strsql = string.Format("select * from T_Fz_PTypeAreaControl where PTypecode='{0}' and Isdefault=1", EscapeSqlText(loginid));
            dt = SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                IsAreaSell = "1";
            }
            else
            {
                IsAreaSell = "0";
            }

            // The first matching user row decides `IsQRCode`, using a column whose name comes from
            // a stored fragment.
            strsql = string.Concat("select * from T_Fz_UserInfo where UserCode='", EscapeSqlText(loginid), StringTable.GetString2(16329));
            dt = SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                if (ConData.Equals(dt.Rows[0][StringTable.GetString2(1551582)].ToString(), "1"))
                {
                    IsQRCode = "1";
                }
                else
                {
                    IsQRCode = "0";
                }
            }

            #region

            string strwhere = "";

            // A non-empty `Parid` adds a condition that uses it twice. The value "-1" clears that
            // condition again, so no parent filter applies.
            if (!string.IsNullOrEmpty(Parid))
            {
                strwhere = string.Concat(strwhere, StringTable.GetString2(1551597), EscapeSqlText(Parid), StringTable.GetString2(1551630), EscapeSqlText(Parid), StringTable.GetString2(1551663));

                if (ConData.Equals(Parid, "-1"))
                {
                    strwhere = "";
                }

            }

            // `UserCode` must not be null, because `Trim` is called on it. A non-blank `UserCode`
            // discards any `Parid` filter and builds a new filter from `UserCode`, `FullName`,
            // `Stand` and `Type` together.
            if (!string.IsNullOrEmpty(UserCode.Trim()))
            {
                strwhere = "";
                strwhere = string.Concat(strwhere, StringTable.GetString2(1551713), EscapeSqlText(UserCode), StringTable.GetString2(1551760), EscapeSqlText(FullName), StringTable.GetString2(1551809), EscapeSqlText(Stand), StringTable.GetString2(1551858), EscapeSqlText(Type), StringTable.GetString2(1293065));
            }

            #endregion

            // Only area stock on and QR code off can lead to the login-specific query. Example:
            // `IsAreaStock` "1", `IsQRCode` "0" and `IsAreaSell` "0" take the second form, with
            // `loginid` appended after the filter. Every other combination, including empty flags,
            // uses the first form.
            if (ConData.Equals(IsAreaStock, "1") && !ConData.Equals(IsQRCode, "1"))
            {
                if (ConData.Equals(IsAreaSell, "1"))
                {
                    // This branch builds the same text as the final else branch.
                    strsql = string.Concat(StringTable.GetString2(1551899), strwhere, StringTable.GetString2(5333));
                }
                else
                {
                    strsql = string.Concat(StringTable.GetString2(1552147), strwhere, StringTable.GetString2(1552483), EscapeSqlText(loginid), StringTable.GetString2(1552516));
                }
            }
            else
            {
                strsql = string.Concat(StringTable.GetString2(1551899), strwhere, StringTable.GetString2(5333));
            }

            // Runs the chosen query on the same local database and returns the first table of the
            // result.
            return SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
        }
    }
}
