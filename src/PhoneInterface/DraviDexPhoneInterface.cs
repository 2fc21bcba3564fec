/*
 * Builds SQL text for phone-side report and list queries, runs it on the account set chosen by
 * DbName through SQLDBManger.getDbHelper, and returns the rows. Each method assembles its
 * statement in a StringBuilder from numbered StringTable fragments, in a fixed order, with caller
 * values spliced between them. Most methods first pass their inputs through SqlText, then pick
 * filter or permission fragments by comparing the login or type values against table strings.
 * GetBTypeAPTotalReport first calls getUserPower, which loads permission values by ref into
 * class-level variables and its own BNum argument, before choosing its filters. The methods do not
 * call each other.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Data.SQLite;
using Support;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 签名宝-Top
    /// </summary>
    public partial class DraviDexPhoneInterface : BasePhoneInterface
    {
        public DraviDexPhoneInterface()
        {
        }

        #region IF签名宝V40V75

        /// <summary>
        /// 查询销售单or采购单(sale,purchase)列表数据
        /// </summary>
        /// <param name="DbName">帐套</param>
        /// <param name="strWhere">查询条件</param>
        /// <param name="SignType">类型(签名版,签名宝-)</param>
        /// <returns></returns>
        public override DataSet GetListBySignType(string DbName, string strWhere, string SignType)
        {
            //签名类型（sale,purchase)
            string SignType_ = "";
            if (StringEquality.AreEqual(SignType, StringTable.GetString2(2997)))
            {
                //签名版采购单与签名宝采购单所显示的列表字段不同,因此需区分
                SignType_ = StringTable.GetString2(1504504);
            }
            else if (StringEquality.AreEqual(SignType, StringTable.GetString2(13187)))
            {
                //签名版销售单与签名宝销售单所显示的列表字段不同,因此需区分
                SignType_ = StringTable.GetString2(1504545);
            }

            //构造查询数据的SQL语句
            StringBuilder strSql = new StringBuilder();
            strSql.Append(StringTable.GetString2(1504586));
            strSql.Append(StringTable.GetString2(1505088));
            strSql.Append(StringConcat2.Concatenate(StringTable.GetString2(1505312), SignType_));
            // strWhere must not be null because Trim is called on it. Blank or whitespace-only
            // text adds no condition, and any other text is appended as given, untrimmed and
            // without SqlText, after fragment 3522.
            if (StringInequality.NotEquals(strWhere.Trim(), ""))
            {
                strSql.Append(StringConcat2.Concatenate(StringTable.GetString2(3522), strWhere));
            }
            strSql.Append(StringTable.GetString2(1505391));
            strSql.Append(StringTable.GetString2(1505783));
            // The DataSet from Query is returned whole, so the caller picks the table.
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
        }

        #endregion


        #region IF签名宝-Top

        /// <summary>
        /// 成本利润查询
        /// </summary>
        /// <param name="DbName">帐套</param>
        /// <param name="STypeid">单类型: DDMX销售订单明细,XSDHZ销售明细汇总,DDDXSD合并订单下销售单</param>
        /// <param name="StartTime">开始时间</param>
        /// <param name="EndTime">结束时间</param>
        /// <param name="Etypeid_">业务员</param>
        /// <param name="ATypeID_">分类-员工</param>
        /// <param name="loginid">当前登录员工</param>
        /// <param name="ANum">分类级别</param>
        /// <returns></returns>
        public override DataTable GetCostReport(string DbName, string STypeid, string StartTime, string EndTime, string Etypeid_, string ATypeID_, string loginid, string ANum)
        {
            StringBuilder strSql = new StringBuilder();
            string PNum = "";
            string Anum = "";
            string Anum2 = "";
            // Only these four inputs go through SqlText. ANum is compared as given, and Etypeid_
            // and STypeid do not reach the SQL.
            loginid = SqlText(loginid);
            ATypeID_ = SqlText(ATypeID_);
            StartTime = SqlText(StartTime);
            EndTime = SqlText(EndTime);
            // Three cases set the permission fragments. A login matching table string 28461 gets
            // PNum 3522 and no Anum. Otherwise, ANum matching string 13187 gets PNum 6004. Every
            // other case gets PNum 1292776, and Anum ties the query to loginid.
            if (StringEquality.AreEqual(loginid, StringTable.GetString2(28461)))
            {
                PNum = StringTable.GetString2(3522);
                Anum = "";
            }
            else if (StringEquality.AreEqual(ANum, StringTable.GetString2(13187)))
            {
                PNum = StringTable.GetString2(6004);
                Anum = "";
            }
            else
            {
                PNum = StringTable.GetString2(1292776);
                //将登陆员工限制于员工分类左外连接序列中
                Anum = StringConcat3.Concatenate(StringTable.GetString2(1292875), loginid, StringTable.GetString2(4510));
            }
            //分类-员工
            if (StringEquality.AreEqual(ATypeID_, ""))
            {
                ATypeID_ = StringTable.GetString2(657469);
                Anum = StringConcat2.Concatenate(Anum, StringTable.GetString2(2907964));
            }
            else if (ATypeID_.Length >= 10)
            {
                Anum = StringConcat4.Concatenate(Anum, StringTable.GetString2(2908116), ATypeID_, StringTable.GetString2(3548));
            }
            //查询
            strSql.Append(StringTable.GetString2(2908155));
            strSql.Append(StringTable.GetString2(2908331));
            strSql.Append(StringConcat2.Concatenate(StringTable.GetString2(2908521), PNum));
            strSql.Append(StringConcat3.Concatenate(StringTable.GetString2(2908550), ATypeID_, StringTable.GetString2(1294605)));
            strSql.Append(StringTable.GetString2(2908643));
            strSql.Append(StringArrayConcat.Concatenate(new string[] { StringTable.GetString2(2908813), StartTime, StringTable.GetString2(2908868), EndTime, StringTable.GetString2(2908901) }));
            strSql.Append(StringTable.GetString2(2908978));
            strSql.Append(StringTable.GetString2(2909059));
            strSql.Append(StringTable.GetString2(2909168));
            strSql.Append(StringTable.GetString2(2909302));
            strSql.Append(StringTable.GetString2(2909526));
            // Anum2 is never assigned after its declaration, so nothing is placed between
            // fragments 2909816 and 2466669.
            strSql.Append(StringArrayConcat.Concatenate(new string[] { StringTable.GetString2(2909674), StartTime, StringTable.GetString2(2908868), EndTime, StringTable.GetString2(2909743), ATypeID_, StringTable.GetString2(2909816), Anum2, StringTable.GetString2(2466669) }));
            // Anum, the permission text and any category clause, goes in last, between fragments
            // 2909829 and 2909900.
            strSql.Append(StringConcat3.Concatenate(StringTable.GetString2(2909829), Anum, StringTable.GetString2(2909900)));
            // Tables[0] assumes Query returns at least one table.
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 业务员销售及回款金额查询
        /// </summary>
        /// <param name="DbName">帐套</param>
        /// <param name="BeginTime">开始时间</param>
        /// <param name="EndTime">结束时间</param>
        /// <param name="EtypeId">业务员ID</param>
        /// <param name="BtypeId">客户ID</param>
        /// <param name="loginid">当前登录员工</param>
        /// <returns></returns>
        public override DataTable GetBtypeSignData(string DbName, string BeginTime, string EndTime, string EtypeId, string BtypeId, string loginid)
        {
            DataTable dt = new DataTable();
            //检索
            StringBuilder strSql = new StringBuilder();
            string Wnum = "";
            string Wnum2 = "";
            string ETypeID_ = "";
            BeginTime = SqlText(BeginTime);
            EndTime = SqlText(EndTime);
            EtypeId = SqlText(EtypeId);
            BtypeId = SqlText(BtypeId);
            loginid = SqlText(loginid);
            // Wnum2 is built only for a logged-in employee, and its shape depends on the
            // salesperson choice. When the chosen salesperson is the login itself, loginid is
            // spliced twice. When another salesperson is chosen, loginid is spliced once, followed
            // by that salesperson's clause. With no salesperson chosen, ETypeID_ is still empty,
            // so the clause adds nothing.
            if (StringInequality.NotEquals(loginid, ""))
            {
                //员工登录
                if (StringInequality.NotEquals(EtypeId, ""))
                {
                    if (StringEquality.AreEqual(EtypeId, loginid))
                    {
                        //有选择业务员并是本人
                        ETypeID_ = StringConcat3.Concatenate(StringTable.GetString2(1249378), EtypeId, StringTable.GetString2(3548));
                        // ETypeID_ wraps EtypeId between fragments 1249378 and 3548 and is
                        // inserted near the end of Wnum2.
                        Wnum2 = StringArrayConcat.Concatenate(new string[] { StringTable.GetString2(1506671), loginid, StringTable.GetString2(1506714), loginid, StringTable.GetString2(3548), ETypeID_, StringTable.GetString2(100152) });
                    }
                    else
                    {
                        //有选择业务员并不是本人
                        ETypeID_ = StringConcat3.Concatenate(StringTable.GetString2(1249378), EtypeId, StringTable.GetString2(3548));
                        Wnum2 = StringArrayConcat.Concatenate(new string[] { StringTable.GetString2(1506882), loginid, StringTable.GetString2(3548), ETypeID_, StringTable.GetString2(100331) });
                    }
                }
                else
                {
                    //无选择业务员
                    Wnum2 = StringArrayConcat.Concatenate(new string[] { StringTable.GetString2(1506671), loginid, StringTable.GetString2(1507050), loginid, StringTable.GetString2(3548), ETypeID_, StringTable.GetString2(100512) });
                }
            }
            //权限
            if (StringInequality.NotEquals(loginid, ""))
            {
                // A non-empty login also adds permission fragment 195639. With an empty login,
                // Wnum holds at most the customer clause and Wnum2 stays empty.
                Wnum = StringConcat2.Concatenate(Wnum, StringTable.GetString2(195639));
            }
            //客户
            if (StringInequality.NotEquals(BtypeId, ""))
            {
                // The customer ID is wrapped between fragments 1507214 and 75, after any
                // permission fragment.
                Wnum = StringConcat4.Concatenate(Wnum, StringTable.GetString2(1507214), BtypeId, StringTable.GetString2(75));
            }
            //查询
            strSql.Append(StringTable.GetString2(2865887));
            strSql.Append(StringTable.GetString2(1508485));
            // Order matters: the date range, then Wnum (permission and customer), then Wnum2
            // (salesperson), then the closing fragment 1508702.
            strSql.Append(StringArrayConcat.Concatenate(new string[] { StringTable.GetString2(1508572), BeginTime, StringTable.GetString2(1508639), EndTime, StringTable.GetString2(3548), Wnum, Wnum2, StringTable.GetString2(1508702) }));
            // sql_table is given the empty table dt, and its return value is what the caller gets.
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }
        /// <summary>
        /// 经纬度列表显示数据
        /// </summary>
        /// <param name="DbName">帐套</param>
        /// <param name="strWhere">单据类型</param>
        /// <returns></returns>
        public override DataTable GetBelratorLatitudeCYList(string DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            // strWhere is appended directly after the single fragment, without SqlText. The caller
            // supplies the rest of the statement.
            strSql.Append(StringConcat2.Concatenate(StringTable.GetString2(1319562), strWhere));
            DataTable dtvch = new DataTable();
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dtvch);
        }
        /// <summary>
        /// 客户校验地址列表
        /// </summary>
        /// <param name="DbName">帐套</param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetBTypeCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            //检索
            StringBuilder strSql = new StringBuilder();
            strSql.Append(StringTable.GetString2(2767389));
            strSql.Append(StringTable.GetString2(2956618));
            strSql.Append(StringTable.GetString2(2956782));
            // strWhere is appended unescaped after fragment 2768247, completing the statement
            // begun by the three fixed fragments.
            strSql.Append(StringConcat2.Concatenate(StringTable.GetString2(2768247), strWhere));
            //查询
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 客户签到统计TOP排名
        /// </summary>
        /// <param name="DbName">帐套</param>
        /// <param name="STypeID_">销售分类ID</param>
        /// <param name="BTypeID_">客户ID</param>
        /// <param name="j">查询天数</param>
        /// <param name="CountNub">未签到天数-分界</param>
        /// <param name="UserId">登录员工</param>
        /// <param name="BNum">暂定-权限</param>
        /// <returns></returns>
        public override DataTable GetBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string CountNub, string UserId, string BNum)
        {
            //获取权限
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            UserId = SqlText(UserId);
            BTypeID_ = SqlText(BTypeID_);
            DataTable dt = new DataTable();
            //检索
            StringBuilder strSql = new StringBuilder();
            string Wnum = "";
            string Wnum2 = "";
            if (StringEquality.AreEqual(UserId, StringTable.GetString2(39039)))
            {
                Wnum = StringTable.GetString2(1389580);
                Wnum2 = StringTable.GetString2(392340);
            }
            // A BNum equal to table string 13187 selects fragments 1389580 and 392340. Any other
            // value binds UserId into the category filter (Wnum) and the salesperson filter
            // (Wnum2).
            if (StringEquality.AreEqual(BNum, StringTable.GetString2(13187)))
            {
                Wnum = StringTable.GetString2(1389580);
                Wnum2 = StringTable.GetString2(392340);
            }
            else
            {
                //权限二分类
                Wnum = StringConcat3.Concatenate(StringTable.GetString2(1389599), UserId, StringTable.GetString2(3548));
                //权限三业务员
                Wnum2 = StringConcat3.Concatenate(StringTable.GetString2(1389747), UserId, StringTable.GetString2(1389901));
            }
            //查询
            strSql.Append(StringTable.GetString2(1389916));
            strSql.Append(StringTable.GetString2(1390318));
            strSql.Append(StringTable.GetString2(1390508));
            strSql.Append(StringTable.GetString2(2957218));
            // Wnum sits between fragments 1391716 and 1391729, ahead of the per-customer parts.
            strSql.Append(StringConcat3.Concatenate(StringTable.GetString2(1391716), Wnum, StringTable.GetString2(1391729)));
            strSql.Append(string.Concat(new object[] { StringTable.GetString2(1391762), BTypeID_, StringTable.GetString2(1352015), j, StringTable.GetString2(2957428), Wnum2, StringTable.GetString2(1392215) }));
            strSql.Append(string.Concat(new object[] { StringTable.GetString2(1392250), BTypeID_, StringTable.GetString2(1352015), j, StringTable.GetString2(1392321) }));
            strSql.Append(StringArrayConcat.Concatenate(new string[] { StringTable.GetString2(1392386), BTypeID_, StringTable.GetString2(1392459), BTypeID_, StringTable.GetString2(2957594) }));
            // The result comes from sql_table filling the new table dt.
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }
        #endregion
    }
}
