/*
 * Builds and runs two SQL reports, purchases by supplier and sales detail, against the database
 * helper chosen by DbName, and returns each result as a DataTable. Each query is assembled from
 * StringTable fragments in a fixed order, with caller ids and dates passed through
 * EscapeSqlLiteral. Permission-dependent fragments are chosen by comparing the BNum, PNum and KNum
 * flags with a StringTable value. GetSaleDetailReport first reloads those flags through
 * getUserPower, while GetProcurementSupplierStat reads the class's stored BNum and PNum as they
 * stand. GetStockARTotalReport runs no query.
 */
using System;
using System.Text;
using System.Data;
using DBUtility.DBManager;
using Model;
using System.Linq;
using System.Data.OleDb;
using Aspose.Cells;
using System.Data.SQLite;
using Support;

namespace DBUtility.PhoneInterface
{
    internal partial class SolnoRenPhoneInterface:BasePhoneInterface
    {
        /// <summary>
        /// 供应商进货明细报表_汇总
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="STypeID_"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="KTypeID_"></param>
        /// <param name="PTypeID_"></param>
        /// <param name="ETypeID"></param>
        /// <param name="BTypeID_"></param>
        /// <param name="DTypeID_"></param>
        /// <param name="j"></param>
        /// <returns></returns>
        public override DataTable GetProcurementSupplierStat(string DbName, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string DTypeID_, int j, string UserId)
        {
            // s_where_KP, s_where_PP and cStr are not reassigned in this method, so at their
            // append points only the surrounding fragments reach the query.
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string BP = "";
            string KP = "";
            string s_where_KP = "";
            string s_where_PP = "";//价钱差
            string cStr = "";

            // When BTypeID_ matches this StringTable value, j is forced to 0 before it is embedded
            // as a number in three later clauses.
            if (BTypeID_ == StringTable.GetString2(28461))
            {
                j = 0;
            }
            // For this particular UserId, BP and KP get fixed fragments without looking at the
            // permission flags. Otherwise BNum picks BP, and PNum together with BNum picks KP.
            if (UserId == StringTable.GetString2(39039))
            {
                BP = StringTable.GetString2(1395183);
                KP = StringTable.GetString2(2075560);
            }
            else
            {
                // BNum and PNum are not parameters here. They are class members, so they hold
                // whatever was last stored in them.
                if (BNum == StringTable.GetString2(13187))
                {
                    BP = StringTable.GetString2(1395183);
                }
                else
                {
                    // BP places UserId between two fragments, so the resulting clause depends on
                    // the account passed in.
                    BP = StringTable.GetString2(2075589) + UserId + StringTable.GetString2(3548);
                }

                if (PNum == StringTable.GetString2(13187))
                {
                    KP = StringTable.GetString2(1570394);
                }
                else
                {
                    // Three outcomes for KP: PNum matching gives a fixed fragment, only BNum
                    // matching gives a fragment around UserId, and neither matching gives the
                    // subquery built below.
                    if (BNum == StringTable.GetString2(13187))
                    {
                        KP = StringTable.GetString2(2075782) + UserId + StringTable.GetString2(1389901);
                    }
                    else
                    {
                        // The subquery reads the character of LevelP at position LevelN. If it is
                        // 'P', it returns the batch price for BTypeID 0; otherwise it returns the
                        // current cost whose Remark starts with "--". Missing rows fall back to 0
                        // through isnull. UserId is the schema prefix of both settings tables: for
                        // "u1" it reads from u1.t_Paramset_AdvancedSetting. The subquery refers to
                        // pt.PTypeID, so the outer query must expose alias pt.
                        string[] sSql_PP = new string[5];
                        sSql_PP[0] = "select case SUBSTRING(AD.LevelP,ad.LevelN,1) when 'P' then isnull(bd.Price,0) else isnull(tck.CurrentCost,0) end from ";
                        sSql_PP[1] = UserId;
                        sSql_PP[2] = ".t_Paramset_AdvancedSetting ad(nolock) left join ";
                        sSql_PP[3] = UserId;
                        sSql_PP[4] = ".t_TypeClass_BatchPriceSystem bd(nolock) on bd.PTypeID=pt.PTypeID and bd.BTypeID=0 left join t_TypeClass_CurrentCost tck on tck.PTypeID=pt.PTypeID and tck.Remark like '--%'";
                        KP = string.Concat(sSql_PP);
                    }
                }
            }

            //往来单位
            string ckke = "";
            // A blank STypeID_ takes the same single-value form as a one-id list.
            if (STypeID_.ToString().Trim() == "")
            {
                ckke = StringTable.GetString2(2136178) + EscapeSqlLiteral(STypeID_) + StringTable.GetString2(470777);
            }
            else
            {
                // The split does not trim entries, so "3, 5" yields " 5" with its leading space.
                string[] sArray = STypeID_.Split(',');
                if (sArray.Length == 1)
                {
                    ckke = StringTable.GetString2(2136178) + EscapeSqlLiteral(STypeID_) + StringTable.GetString2(470777);
                }
                else
                {
                    // Each id is escaped and wrapped separately. For "3,5,7": 3 gets the opening
                    // fragment and the 470777 tail, 5 gets the joining fragment and the same tail,
                    // and 7 gets the joining fragment and the 1293065 tail. For "3,5", the loop
                    // goes straight from the first branch to the last.
                    for (int i = 0; i < sArray.Length; i++)
                    {
                        if (i == 0)
                        {
                            ckke = ckke + StringTable.GetString2(2136225) + EscapeSqlLiteral(sArray[i]) + StringTable.GetString2(470777);
                        }
                        else if (i == sArray.Length - 1)
                        {
                            ckke = ckke + StringTable.GetString2(2136274) + EscapeSqlLiteral(sArray[i]) + StringTable.GetString2(1293065);
                        }
                        else
                        {
                            ckke = ckke + StringTable.GetString2(2136274) + EscapeSqlLiteral(sArray[i]) + StringTable.GetString2(470777);
                        }
                    }
                }
            }

            // The fragments are appended back to back with no separators. Each one continues the
            // previous text, so reordering or dropping an append breaks the statement.
            strSql.Append(StringTable.GetString2(2267892));
            strSql.Append(StringTable.GetString2(2268036));
            strSql.Append(StringTable.GetString2(2268168));
            strSql.Append(StringTable.GetString2(2268570));
            strSql.Append(StringTable.GetString2(2268990));
            // j is concatenated through its ToString, so it enters the SQL as a plain integer next
            // to the escaped BTypeID_.
            strSql.Append(string.Concat(StringTable.GetString2(1394530), BP, StringTable.GetString2(1398372), EscapeSqlLiteral(BTypeID_), StringTable.GetString2(1352015), j, StringTable.GetString2(1483203)));
            strSql.Append(StringTable.GetString2(2269408));
            strSql.Append(string.Concat(StringTable.GetString2(2269636), s_where_PP, StringTable.GetString2(2269671), KP, StringTable.GetString2(195639)));
            strSql.Append(StringTable.GetString2(2269694) + cStr);
            strSql.Append(StringTable.GetString2(2269872) + ckke);
            strSql.Append(string.Concat(StringTable.GetString2(1573713), EscapeSqlLiteral(BeginDate), StringTable.GetString2(1573744), EscapeSqlLiteral(EndDate), StringTable.GetString2(2077404), EscapeSqlLiteral(PTypeID_), StringTable.GetString2(1388700)));
            strSql.Append(string.Concat(StringTable.GetString2(2077451), EscapeSqlLiteral(KTypeID_), StringTable.GetString2(2077498), EscapeSqlLiteral(ETypeID), StringTable.GetString2(2270012), EscapeSqlLiteral(BTypeID_), StringTable.GetString2(1352015), j, StringTable.GetString2(1399499)));
            // BTypeID_ appears here three more times, and s_where_KP closes the statement.
            strSql.Append(string.Concat(StringTable.GetString2(1399508), EscapeSqlLiteral(BTypeID_), StringTable.GetString2(1352015), j, StringTable.GetString2(2077658), EscapeSqlLiteral(BTypeID_), StringTable.GetString2(1401273), EscapeSqlLiteral(BTypeID_), StringTable.GetString2(2270097), s_where_KP));

            // sql_table receives the empty dt created at the start, and its return value is what
            // the caller gets.
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 销售明细报表
        /// </summary>
        /// <param name="DbName">数据库名</param>
        /// <param name="SortID">排序字段</param>
        /// <param name="STypeID_">往来单位idlist</param>
        /// <param name="BeginDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="KTypeID_">仓库idlist</param>
        /// <param name="PTypeID_">商品类别idlist</param>
        /// <param name="ETypeID">经办人</param>
        /// <param name="BTypeID_">业务类型</param>
        /// <param name="UserId">账套</param>    
        /// <returns></returns>

        public override DataTable GetSaleDetailReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate,
            string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum , string ENum, int NotZreo
            )
        {

            // PNum, BNum and ENum are passed by ref, so the values the caller supplied can be
            // replaced before the checks below. KNum, ANum and SNum are class members filled by
            // the same call.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);//根据登录账户判断用户权限

            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();

            // BillCost, BillSJ and s_where_Extra stay empty, so their append points add only the
            // fixed fragments.
            string BillCost = "";
            string BillSJ = "";
            string s_where_Extra = "";
            string KindVisible = "";
            string s_where_KP_ = "";
            // MillPriceVisible and MillCostVisible get no initial value. Every branch below must
            // assign both before the append at 231, or the code stops compiling.
            string MillPriceVisible;
            string MillCostVisible;
            string s_where_BP_ = "";
            string s_where_BN_ = "";

            string s_where_STAT = string.Empty;

            #region 用户判断权限
            // This uses the same StringTable key as the BTypeID_ test in
            // GetProcurementSupplierStat. In this branch no filters are set: KindVisible,
            // s_where_KP_, s_where_BP_, s_where_BN_ and s_where_STAT all stay empty.
            if (UserId == StringTable.GetString2(28461))
            {
                MillPriceVisible = StringTable.GetString2(1349019);
                MillCostVisible = StringTable.GetString2(2205351);
            }
            else
            {
                if (PNum == StringTable.GetString2(13187))
                {
                    MillPriceVisible = StringTable.GetString2(1349019);
                    s_where_BP_ = StringTable.GetString2(45463);
                }
                else
                {
                    MillPriceVisible = StringTable.GetString2(2272617);
                    s_where_BP_ = StringTable.GetString2(2272734);
                    // s_where_STAT starts here and may be extended at 200. When both PNum and BNum
                    // fail to match, it carries both UserId clauses, price first.
                    s_where_STAT = StringTable.GetString2(1392709) + EscapeSqlLiteral(UserId) + StringTable.GetString2(75);
                }

                if (BNum == StringTable.GetString2(13187))
                {
                    MillCostVisible = StringTable.GetString2(2205351);
                    s_where_BN_ = "";
                }
                else
                {
                    MillCostVisible = StringTable.GetString2(2272783);
                    s_where_BN_ = StringTable.GetString2(2205374);
                    s_where_STAT = s_where_STAT + StringTable.GetString2(1459242) + EscapeSqlLiteral(UserId) + StringTable.GetString2(3548);
                }

                if (KNum == StringTable.GetString2(13187))
                {
                    KindVisible = StringTable.GetString2(3522);
                    s_where_KP_ = "";
                }
                else
                {
                    KindVisible = StringTable.GetString2(2272915);
                    // s_where_KP_ is still empty at this point, so the result is just the
                    // fragment, the escaped UserId and the closing fragment.
                    s_where_KP_ = s_where_KP_ + StringTable.GetString2(2273032) + EscapeSqlLiteral(UserId) + StringTable.GetString2(3548);
                }
            }
            #endregion

            string s_where_zero = "";
            // Only a value of exactly 1 adds the zero filter; 0 or any other number leaves it out.
            if (NotZreo == 1)
            {
                s_where_zero = StringTable.GetString2(2273067);
            }

            strSql.Append(StringTable.GetString2(2273106));
            strSql.Append(StringTable.GetString2(2273141));
            strSql.Append(StringTable.GetString2(2141949));
            strSql.Append(StringTable.GetString2(2136798));
            strSql.Append(StringTable.GetString2(2137032));
            strSql.Append(StringTable.GetString2(2137198));
            strSql.Append(StringTable.GetString2(2137802));
            strSql.Append(StringTable.GetString2(2137929));
            strSql.Append(StringTable.GetString2(2273537));
            // Visibility fragments go into the select list in the order kind, price, cost,
            // followed by the empty BillSJ.
            strSql.Append(string.Concat(StringTable.GetString2(2274005), KindVisible, StringTable.GetString2(2274036), MillPriceVisible, MillCostVisible, StringTable.GetString2(195639), BillSJ));
            strSql.Append(StringTable.GetString2(2138408) + s_where_Extra);
            // The stock filter is placed before the price filter, and both come before the same
            // closing fragment.
            strSql.Append(StringTable.GetString2(2142220) + s_where_KP_ + s_where_BP_ + StringTable.GetString2(2142271));
            strSql.Append(StringTable.GetString2(2142386) + s_where_BN_);
            strSql.Append(string.Concat(StringTable.GetString2(2139128), EscapeSqlLiteral(BeginDate), StringTable.GetString2(1573744), EscapeSqlLiteral(EndDate), StringTable.GetString2(3548)));
            // s_where_STAT follows the business-type condition, so its fragments must begin with
            // their own connector.
            strSql.Append(string.Concat(StringTable.GetString2(1388606), EscapeSqlLiteral(PTypeID_), StringTable.GetString2(1388647), EscapeSqlLiteral(BTypeID_), StringTable.GetString2(1388700), s_where_STAT));
            strSql.Append(string.Concat(StringTable.GetString2(2033516), EscapeSqlLiteral(KTypeID_), StringTable.GetString2(2033561), EscapeSqlLiteral(ETypeID), StringTable.GetString2(2205878), EscapeSqlLiteral(STypeID_), StringTable.GetString2(151433)));
            strSql.Append(StringTable.GetString2(2274123));
            strSql.Append(StringTable.GetString2(2265806) + BillCost);
            strSql.Append(StringTable.GetString2(2274299) + s_where_zero + StringTable.GetString2(2274310));

            // Query returns a DataSet and only its first table is kept. The dt created earlier is
            // replaced rather than filled.
            dt = SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
            return dt;
        }

        /// <summary>
        /// 应收账款统计表
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="stypeid">往来单位</param>
        /// <param name="KTypeID_">仓库</param>
        /// <param name="Loginid">账号</param>
        /// <returns></returns>
        public override DataTable GetStockARTotalReport(string DbName, string stypeid, string KTypeID_, string Loginid)
        {
            // The table is returned without reading any parameter or calling the database, so
            // callers always receive zero rows and zero columns.
            DataTable dt = new DataTable();
            return dt;
        }
    }
}
