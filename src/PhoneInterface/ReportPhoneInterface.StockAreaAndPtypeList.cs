/*
 * Two report queries for a phone client: a stock report by area or position, and a product list
 * limited by user rights. Both methods build SQL text by joining fragments from
 * StringTable.GetString2 with caller values passed through EscapeSql. They run it with
 * SQLDBManger.getDbHelper(name).Query and keep the first table. GetFZStockAreaReportList loads
 * permission fields, builds one set of filters and reuses it in three queries. GetPtypeList runs
 * three lookups to set three flags, then picks one of two query shapes.
 */
using DBUtility.DBManager;
using Model;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Support;

namespace DBUtility.PhoneInterface
{
    internal partial class ReportPhoneInterface : BasePhoneInterface
    {
        //档口/仓位库存报表

        public override DataTable GetFZStockAreaReportList(string DbName, string LoginID, string STypeID_, string KTypeID_, string PTypeID_, int j, ref DataTable kdt, ref DataTable dts)
        {
            // This must run first because the stock filter below reads PNum and KNum, which it
            // fills by reference; it receives LoginID before escaping.
            getUserPower(DbName, LoginID, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            // Escaped once here and then concatenated into both stock filter clauses below.
            LoginID = EscapeSql(LoginID);

            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string StockWhere = "";
            string ProdWhere = "";
            string SType = "";
            string KType = "";

            #region 仓库，区域
            // PNum picks between a fixed fragment and a clause that embeds LoginID.
            if (PNum == StringTable.GetString2(13187))
            {
                StockWhere = StringTable.GetString2(2311275);
            }
            else
            {
                StockWhere = StringTable.GetString2(2311390) + LoginID + StringTable.GetString2(4510);
            }
            //设置缺省仓库
            if (KNum == StringTable.GetString2(13187))
            { }
            else
            {
                // When KNum matches, nothing is added; otherwise a second LoginID clause is
                // appended, so StockWhere holds one or two parts.
                StockWhere = StockWhere + StringTable.GetString2(2437452) + LoginID + StringTable.GetString2(4510);
            }
            #endregion

            #region 商品
            PTypeID_ = EscapeSql(PTypeID_);
            // ProdWhere stays empty when the product id equals this fragment; otherwise the
            // escaped id is embedded twice.
            if (PTypeID_ != StringTable.GetString2(28461))
            {
                ProdWhere = StringTable.GetString2(2314722) + PTypeID_ + StringTable.GetString2(2314763) + PTypeID_ + StringTable.GetString2(2314808);
            }
            #endregion

            KTypeID_ = EscapeSql(KTypeID_);
            STypeID_ = EscapeSql(STypeID_);
            // Even with a blank value the clause is still built, with the blank KTypeID_ placed
            // between the two fragments.
            if (KTypeID_.Trim() == "")
            {
                KType = StringTable.GetString2(1395105) + KTypeID_ + StringTable.GetString2(470777);
            }
            else
            {
                // Items are wrapped by position. For "a,b,c", a gets the opening pair, b the
                // middle pair and c the closing suffix.
                string[] strKtype = KTypeID_.Split(',');
                for (int i = 0; i < strKtype.Length; i++)
                {
                    if (i == 0)
                        KType = KType + StringTable.GetString2(1383827) + strKtype[i] + StringTable.GetString2(103335);
                    else if (i == strKtype.Length - 1)
                        KType = KType + StringTable.GetString2(1383876) + strKtype[i] + StringTable.GetString2(1293065);
                    else
                        KType = KType + StringTable.GetString2(1383876) + strKtype[i] + StringTable.GetString2(470777);
                }
                // A single item only takes the i == 0 branch and never gets the closing suffix, so
                // it is added here; "a" becomes the opening text plus this fragment.
                if (strKtype.Length == 1)
                    KType = KType + StringTable.GetString2(2311798);
            }
            if (STypeID_.Trim() == "")
            {
                SType = StringTable.GetString2(2311805) + STypeID_ + StringTable.GetString2(470777);
            }
            else
            {
                // The comma split runs only when this fragment is present; otherwise the whole
                // value is used like the blank case.
                if (STypeID_.Contains(StringTable.GetString2(64)))
                {
                    string[] strKtype = STypeID_.Split(',');
                    for (int i = 0; i < strKtype.Length; i++)
                    {
                        // The first item's suffix here differs from the one used for KType's first
                        // item, so the two builders are not interchangeable.
                        if (i == 0)
                            SType = SType + StringTable.GetString2(2311856) + strKtype[i] + StringTable.GetString2(470777);
                        else if (i == strKtype.Length - 1)
                            SType = SType + StringTable.GetString2(2311907) + strKtype[i] + StringTable.GetString2(1293065);
                        else
                            SType = SType + StringTable.GetString2(2311907) + strKtype[i] + StringTable.GetString2(470777);
                    }
                    if (strKtype.Length == 1)
                        SType = SType + StringTable.GetString2(2311798);
                }
                else
                {
                    SType = StringTable.GetString2(2311805) + STypeID_ + StringTable.GetString2(470777);
                }
            }

            // First query, returned through dts. The clauses are plain SQL text, so ProdWhere,
            // KType and SType must follow in this order after StockWhere.
            strSql.Append(StringTable.GetString2(2311952));
            strSql.Append(StringTable.GetString2(2437598) + StockWhere);
            strSql.Append(StringTable.GetString2(2315161));
            strSql.Append(StringTable.GetString2(2437732) + ProdWhere + KType + SType);

            //将数据库中的数据提取到dt中
            dts = SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];

            // A fresh builder for each query keeps earlier SQL text from leaking into the next
            // statement.
            strSql = new StringBuilder();
            // The second query embeds PTypeID_ and the integer j three times in all, plus the same
            // filters; its result goes to kdt.
            strSql.Append(StringTable.GetString2(2437809) + PTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(2312671));
            strSql.Append(StringTable.GetString2(2312901));
            strSql.Append(StringTable.GetString2(2312952));
            strSql.Append(StringTable.GetString2(2313067) + StockWhere);
            strSql.Append(StringTable.GetString2(2437884) + ProdWhere + KType + SType);
            strSql.Append(StringTable.GetString2(2438154) + PTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(2438233) + PTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(1440778));

            //将数据库中的数据提取到dt中
            kdt = SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];

            // The third query is the returned table, so one call yields three tables: dts, kdt and
            // this one. The empty dt created above is replaced.
            strSql = new StringBuilder();
            strSql.Append(StringTable.GetString2(2313538));
            strSql.Append(StringTable.GetString2(2438354) + PTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(2313787));
            strSql.Append(StringTable.GetString2(2313935));
            strSql.Append(StringTable.GetString2(2312952));
            strSql.Append(StringTable.GetString2(2313067) + StockWhere);
            strSql.Append(StringTable.GetString2(2313986));
            strSql.Append(StringTable.GetString2(2438425) + ProdWhere + KType + SType);
            strSql.Append(StringTable.GetString2(2438727) + PTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(2314505));
            strSql.Append(StringTable.GetString2(2438800));

            //将数据库中的数据提取到dt中
            dt = SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
            return dt;
        }


        /// <summary>
        /// Returns product rows under Parid or matching the search fields, narrowed to the login
        /// when the permission flags require it.
        /// </summary>
        public override DataTable GetPtypeList(string DBName, string loginid, string Parid, string UserCode, string FullName, string PY, string Stand, string Type)
        {
            string qxnull = "";
            string qxsale = "";
            string qxqbll = "";
            loginid = EscapeSql(loginid);
            // This lookup takes no caller input; the first row's column sets qxnull, which stays
            // empty when no rows come back.
            string qxm = StringTable.GetString2(1551212);
            DataTable dtm = SQLDBManger.getDbHelper(DBName).Query(qxm).Tables[0];
            if (dtm != null && dtm.Rows.Count != 0)
            {
                if (dtm.Rows[0][StringTable.GetString2(356128)].ToString() == StringTable.GetString2(356149))
                {
                    qxnull = StringTable.GetString2(13187);
                }
                else
                {
                    qxnull = StringTable.GetString2(2997);
                }
            }
            // qxsale depends only on whether any row exists for the escaped login, not on its
            // contents.
            qxm = StringTable.GetString2(1551327) + loginid + StringTable.GetString2(1551418);
            dtm = SQLDBManger.getDbHelper(DBName).Query(qxm).Tables[0];
            if (dtm != null && dtm.Rows.Count != 0)
            {
                qxsale = StringTable.GetString2(13187);
            }
            else
            {
                qxsale = StringTable.GetString2(2997);
            }
            // qxqbll is read from a column of the first row and stays empty when no rows are
            // found.
            qxm = StringTable.GetString2(1551495) + loginid + StringTable.GetString2(16329);
            dtm = SQLDBManger.getDbHelper(DBName).Query(qxm).Tables[0];
            if (dtm != null && dtm.Rows.Count != 0)
            {
                if (dtm.Rows[0][StringTable.GetString2(1551582)].ToString() == StringTable.GetString2(13187))
                {
                    qxqbll = StringTable.GetString2(13187);
                }
                else
                {
                    qxqbll = StringTable.GetString2(2997);
                }
            }

            string tmp = "";
            // strs starts from a base fragment. A non-empty Parid appends a clause with the
            // escaped id twice. If the raw Parid equals the fragment on the next check, the clause
            // is dropped and the base is restored.
            string strs = StringTable.GetString2(274388);
            if (!string.IsNullOrEmpty(Parid))
            {
                strs = strs + StringTable.GetString2(1551597) + EscapeSql(Parid) + StringTable.GetString2(1551630) + EscapeSql(Parid) + StringTable.GetString2(1551663);
                if (Parid == StringTable.GetString2(1551706))
                {
                    strs = StringTable.GetString2(274388);
                }
            }
            // A non-empty UserCode replaces any Parid filter. It resets strs and adds clauses for
            // UserCode, FullName, Stand and Type. A null UserCode throws at Trim.
            if (!string.IsNullOrEmpty(UserCode.Trim()))
            {
                strs = StringTable.GetString2(274388);
                strs = strs + StringTable.GetString2(2440118) + EscapeSql(UserCode) + StringTable.GetString2(1551760) + EscapeSql(FullName) + StringTable.GetString2(1551809) + EscapeSql(Stand) + StringTable.GetString2(1551858) + EscapeSql(Type) + StringTable.GetString2(1293065);
            }
            // The login-restricted form is used only when qxnull matches, qxqbll does not, and
            // qxsale does not. For example, when qxqbll matches, the else branch returns the
            // unrestricted list.
            if (qxnull == StringTable.GetString2(13187) && qxqbll != StringTable.GetString2(13187))
            {
                if (qxsale == StringTable.GetString2(13187))
                {
                    tmp = StringTable.GetString2(1551899) + strs + StringTable.GetString2(5333);
                }
                else
                {
                    tmp = StringTable.GetString2(1552147) + strs + StringTable.GetString2(1552483) + loginid + StringTable.GetString2(1552516);
                }
            }
            else
            {
                tmp = StringTable.GetString2(1551899) + strs + StringTable.GetString2(5333);
            }
            // Only the first table of the result set is returned.
            return SQLDBManger.getDbHelper(DBName).Query(tmp).Tables[0];

        }

    }
}
