/*
 * Builds SQL text for report queries and runs each one through
 * SQLDBManger.getDbHelper(DbName).sql_table, returning the filled DataTable. Three list methods
 * add a caller-supplied where clause to a base-class SQL prefix. The payable total report joins
 * detail-line bills and header-only bills with a union and, unless the user's BNum is 95, narrows
 * them by the user's rights. The payable and receivable detail methods each run a one-row
 * aggregate twice, once for the date range and once for everything before it, then add balance
 * columns acc1 and acc2 in C#.
 */
using System;
using System.Data;
using System.Text;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    internal partial class BillAuditPhoneInterface : BasePhoneInterface
    {

        #region
        /// <summary>
        /// strWhere is appended after the WoolList("d") prefix as it stands, so it must be SQL that
        /// can follow that prefix.
        /// </summary>
        public override DataTable GetBelratorLatitudeCYList(string DbName, string strWhere)
        {
            StringBuilder StrSql = new StringBuilder();
            StrSql.Append(base.WoolList("d")).Append(strWhere);
            DataTable Dt = new DataTable();
            return SQLDBManger.getDbHelper(DbName).sql_table(StrSql.ToString(), Dt);//工作量
        }
        public override DataTable GetStockCYList(string DbName, string strWhere)
        {
            StringBuilder StrSql = new StringBuilder();
            StrSql.Append(base.StockList("d")).Append(strWhere);
            DataTable Dt = new DataTable();
            return SQLDBManger.getDbHelper(DbName).sql_table(StrSql.ToString(), Dt);//成衣库存
        }
        public override DataTable GetEmployeeCYList(string DbName, string strWhere)
        {
            StringBuilder StrSql = new StringBuilder();
            StrSql.Append(base.StockEmployeeList("d")).Append(strWhere);
            DataTable Dt = new DataTable();
            return SQLDBManger.getDbHelper(DbName).sql_table(StrSql.ToString(), Dt);//工人库存
        }
        /// <summary>
        /// Result rows come from two selects joined by union all, after the base.BType("d") prefix:
        /// first bills that have detail lines, then bills that have none.
        /// </summary>
        public override DataTable GetBTypeAPTotalLinerReport(string DbName, string STypeID_, string BTypeID_, int txtcommerid_, string UserId, string BNum)
        {
            // BNum is passed by ref, so the value tested below is whatever getUserPower leaves in
            // it, not necessarily the caller's argument.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable Dt = new DataTable();
            StringBuilder StrSql = new StringBuilder();
            string auths = "";
            string conditions = "";
            string stypewhere = "";
            string YSBTypeID_ = "";
            // A BTypeID_ of "0" selects the three stype codes 131012, 131013 and 131014. Any other
            // value is escaped and compared with stype itself.
            if (BTypeID_ == "0")
            {
                stypewhere = "and stype in(131012,131013,131014)";
            }
            else
            {
                stypewhere = "and stype ='" + EscapeSqlLiteral(BTypeID_) + "'";
            }
            // BNum "95" adds no rights filter and no BTypeId exclusion.
            if (BNum == "95")
            {
                YSBTypeID_ = "";
                conditions = "";
            }
            else
            {
                // Other users lose BTypeId 1 rows and keep only bills whose type ID_ has a usersb
                // row for this UserId. The check runs against both ai.btypeid and av.btypeId.
                YSBTypeID_ = "and av.BTypeId != 1";
                auths = " and exists(select 1 from type where exists (select 1 from usersb where usersb.sid=type.ID_ and usersb.userid ='" + EscapeSqlLiteral(UserId) + "') and id_=ai.btypeid)";
                conditions = " and exists(select 1 from type where exists (select 1 from usersb where usersb.sid=type.ID_ and usersb.userid ='" + EscapeSqlLiteral(UserId) + "') and id_=av.btypeId)";
            }
            StrSql.Append(base.BType("d"));
            // itype is the negated stype plus one; for example, stype 131012 gives (131012+1)*-1 =
            // -131013.
            StrSql.Append("select ai.bid ,(ai.stype+1)*-1 as itype,av.billno as number,av.billdate as rq," +
                              "av.BTypeId as fxid,bt.fullname as fxname, " +
                              "av.total as rmb,apd2.cScrManQty as hs,apd.cNumber as sl," +
                              "apd.costcoefficient as cost, " +
                              "av.inputsid as isid, u.name as ord   " +
                              "from gysapd as apd " +
                              "inner join gysav as av on av.id_=apd.headid ");
            // apd2 pairs each positive-quantity line with negative-quantity lines that share the
            // same non-zero cpicid and buyorderentrysid; its cScrManQty becomes hs.
            StrSql.Append("left outer join gysapd as apd2  " +
                              "left outer join gysav as av2 on av2.id_=apd2.headid " +
                              "on	apd.cnumber>0 and apd2.cnumber<0 and apd2.cpicid = apd.cpicid and apd.cpicid <> 0 and apd2.cpicid <> 0 and apd2.buyorderentrysid = apd.buyorderentrysid and apd2.buyorderentrysid<>0     ");
            StrSql.Append("left outer join gysai as ai on ai.billid=av.id_ " +
                              "left outer join type as bt on bt.id_=av.btypeid " +
                              "left outer join users as u on u.bid=av.inputsid  ");
            // Only posted bills (billstatus>0) with isbizfin = 1 are kept, and a line stays if it
            // or its paired line has a non-zero quantity.
            StrSql.Append("where av.billstatus>0  and av.isbizfin = 1 and (apd.cNumber != 0 or apd2.number != 0) " + conditions + " " + stypewhere + " " + auths + " ");
            // The BTypeId exclusion is appended before union all, so it belongs to the first
            // select.
            StrSql.Append(" " + YSBTypeID_ + " union all ");
            // The second select covers header-only bills. It reports zero hs, sl and cost so that
            // both branches have the same column list.
            StrSql.Append("select ai.bid ,(ai.stype+1)*-1 as itype,av.billno as number,av.billdate as rq," +
                              "av.BTypeId as fxid,bt.fullname as fxname, " +
                              "av.total as rmb,0 as hs,0 as sl,0 as cost, " +
                              "av.inputsid as isid, u.name as ord   " +
                              "from gysav as av   " +
                              "left outer join gysai as ai on ai.billid=av.id_ " +
                              "left outer join type as bt on bt.id_=av.btypeid " +
                              "left outer join users as u on u.bid=av.inputsid  " +
                              "where av.billstatus>0 " + conditions + " ");
            StrSql.Append("and av.id_ not in(select headid from gysapd)  and av.isbizfin = 1 ");
            StrSql.Append("and 1=1 " + stypewhere + " " + auths + "  ");
            return SQLDBManger.getDbHelper(DbName).sql_table(StrSql.ToString(), Dt);//应付
        }
        /// <summary>
        /// Returns one aggregate row for BTypeID_: cnumber sums totals of stype 131012 and
        /// cascamount sums all other stypes. judge "0" limits bills to the half-open range
        /// [starttime, endtime). judge "-1" takes bills before starttime. Any other judge value
        /// applies no date filter.
        /// </summary>
        public DataTable GetCMyingfu(string DbName, string starttime, string endtime, string BTypeID_, string judge)
        {
            DataTable Dt = new DataTable();
            StringBuilder StrSql = new StringBuilder();
            string strWhere = "";
            string typeStr = "";
            string userStype = "";
            if (judge == "0")
            {
                string[] temList = new string[5];
                // Style 120 makes convert read the strings as yyyy-mm-dd hh:mi:ss, so the callers
                // must pass dates in that form.
                temList[0] = "and a.billdate >= convert(datetime,'";
                temList[1] = EscapeSqlLiteral(starttime);
                temList[2] = "',120) and a.billdate < convert(datetime,'";
                temList[3] = EscapeSqlLiteral(endtime);
                temList[4] = "',120) ";
                strWhere = string.Concat(temList);
            }
            else if(judge == "-1")
            {
                // In "-1" mode every joined b row has ftaid 14, so this factor negates the 131012
                // sum.
                typeStr = "*case when b.ftaid=14 then -1 else 1 end ";
                strWhere = "and isnull(a.billdate,0) < convert(datetime,'" + EscapeSqlLiteral(starttime) + "',120) ";
                // Limiting to stype 131012 means cascamount comes out as 0 in "-1" mode.
                userStype = " and a.stype= 131012 and a.isbizfin = 1";
            }
            // The aggregate has no GROUP BY, so the query yields one row; isnull turns an empty
            // sum into 0.
            StrSql.Append("SELECT 	cnumber=isnull(sum(case when a.stype=131012 then a.Total else 0 end" + typeStr + "),0), ");
            StrSql.Append("cascamount=isnull(sum(case when a.stype<>131012 then a.Total else 0 end),0) ");
            // Select * under union all needs GYSAV and FSYS_WXSP_GYSAV to have matching column
            // lists.
            StrSql.Append("FROM (Select * From GYSAV Union All Select * From FSYS_WXSP_GYSAV) a ");
            StrSql.Append(" INNER JOIN ");
            // The inner join keeps only bills whose BTypeID_ matches a type row with ftaid 14.
            StrSql.Append("(SELECT 	* FROM (SELECT '' id_, '' ftaid, '期初应付' NAME UNION ALL SELECT t1.ID_, t1.FTAID, t1.NAME FROM type AS t1 ) b WHERE b.ftaid=14 ) b ON a.BTypeID_= b.id_ ");
            StrSql.Append("WHERE a.BTypeID_='" + EscapeSqlLiteral(BTypeID_) + "'");
            StrSql.Append(" " + strWhere);
            StrSql.Append(" " + userStype);
            Dt = SQLDBManger.getDbHelper(DbName).sql_table(StrSql.ToString(), Dt);
            return Dt;
        }

        /// <summary>
        /// Adds two columns to the period row: acc1 is the opening balance and acc2 is the balance
        /// after the period.
        /// </summary>
        public override DataTable GetPayableList(string DbName, string STypeID_, string starttime, string endtime, string BTypeID_)// 应付明细表
        {
            DataTable Dt = new DataTable();
            // The "0" call gives the period sums; the "-1" call below gives the opening amount
            // from its cnumber.
            Dt = GetCMyingfu(DbName, starttime, endtime, BTypeID_, "0");
            // Columns are added only when missing, so a result that already has acc1 or acc2 keeps
            // its own column.
            if (!Dt.Columns.Contains("acc1"))
            {
                Dt.Columns.Add("acc1", typeof(decimal));
            }
            if (!Dt.Columns.Contains("acc2"))
            {
                Dt.Columns.Add("acc2", typeof(decimal));
            }


            decimal decYeartoBalance = 0;//年初余额
            decYeartoBalance = 0;

            decimal b = 0;//年初余额
            b = 0;
            DataTable payjz = GetCMyingfu(DbName, starttime, endtime, BTypeID_, "-1");

            if (payjz.Rows.Count > 0)
            {
                // An empty text value leaves the opening balance at 0. Otherwise the first column
                // must parse as a decimal under the current culture.
                if (payjz.Rows[0][0].ToString() != "")
                {
                    decYeartoBalance = decimal.Parse(payjz.Rows[0][0].ToString());
                }
            }

            // b keeps the opening balance fixed while decYeartoBalance moves in the loop.
            b = decYeartoBalance;


            foreach (DataRow dr in Dt.Rows)
            {
                // Worked example: opening -500, cnumber 200 and cascamount 50 give acc2 = -500 -
                // 200 + 50 = -650 and acc1 = -500.
                decYeartoBalance = decYeartoBalance - decimal.Parse(dr["cnumber"].ToString()) + decimal.Parse(dr["cascamount"].ToString());
                dr["acc2"] = decYeartoBalance;
                dr["acc1"] = b;
            }

            return Dt;
        }
        /// <summary>
        /// This is the receivable twin of GetCMyingfu. It uses stype 131013 and types with ftaid
        /// 13. cnumber and cascamount have the same meaning for each judge value.
        /// </summary>
        public DataTable GetCmyingshou(string DbName, string starttime, string endtime, string BTypeID_, string judge)
        {
            DataTable Dt = new DataTable();
            StringBuilder StrSql = new StringBuilder();
            string strWhere = "";
            string typeStr = "";
            string userStype = "";
            if (judge == "0")
            {
                string[] temList = new string[5];
                temList[0] = "and a.billdate >= convert(datetime,'";
                temList[1] = EscapeSqlLiteral(starttime);
                temList[2] = "',120) and a.billdate < convert(datetime,'";
                temList[3] = EscapeSqlLiteral(endtime);
                temList[4] = "',120) ";
                strWhere = string.Concat(temList);
            }
            else if(judge == "-1")
            {
                // Here every joined row has ftaid 13, so in "-1" mode the 131013 sum is negated.
                typeStr = "*case when b.ftaid=13 then -1 else 1 end ";
                strWhere = "and isnull(a.billdate,0) < convert(datetime,'" + EscapeSqlLiteral(starttime) + "',120) ";
                userStype = " and a.stype= 131013 and a.isbizfin = 1";
            }
            StrSql.Append("SELECT 	cnumber=isnull(sum(case when a.stype=131013 then a.Total else 0 end" + typeStr + "),0), ");
            StrSql.Append("cascamount=isnull(sum(case when a.stype<>131013 then a.Total else 0 end),0) ");
            StrSql.Append("FROM (Select * From GYSAV Union All Select * From FSYS_WXSP_GYSAV) a ");
            StrSql.Append(" INNER JOIN ");
            StrSql.Append("(SELECT 	* FROM (SELECT '' id_, '' ftaid, '期初应收' NAME UNION ALL SELECT t1.ID_, t1.FTAID, t1.NAME FROM type AS t1 ) b WHERE b.ftaid=13 ) b ON a.BTypeID_= b.id_ ");
            StrSql.Append("WHERE a.BTypeID_='" + EscapeSqlLiteral(BTypeID_) + "'");
            StrSql.Append(" " + strWhere);
            StrSql.Append(" " + userStype);
            return SQLDBManger.getDbHelper(DbName).sql_table(StrSql.ToString(), Dt);
        }
        /// <summary>
        /// This is the same balance calculation as GetPayableList, built on GetCmyingshou.
        /// </summary>
        public override DataTable GetReceivableList(string DbName, string STypeID_, string starttime, string endtime, string BTypeID_)// 应收明细表
        {
            DataTable Dt = new DataTable();
            Dt = GetCmyingshou(DbName, starttime, endtime, BTypeID_, "0");
            if (!Dt.Columns.Contains("acc1"))
            {
                Dt.Columns.Add("acc1", typeof(decimal));
            }
            if (!Dt.Columns.Contains("acc2"))
            {
                Dt.Columns.Add("acc2", typeof(decimal));
            }

            decimal decYeartoBalance = 0;//年初余额
            decYeartoBalance = 0;

            decimal b = 0;//年初余额
            b = 0;
            // The opening amount is the cnumber of the "-1" query, which covers stype 131013 bills
            // before starttime with isbizfin = 1.
            DataTable recjz = GetCmyingshou(DbName, starttime, endtime, BTypeID_, "-1");

            if (recjz.Rows.Count > 0)
            {
                if (recjz.Rows[0][0].ToString() != "")
                {
                    decYeartoBalance = decimal.Parse(recjz.Rows[0][0].ToString());
                }
            }

            b = decYeartoBalance;

            foreach (DataRow dr in Dt.Rows)
            {
                // The running balance falls by cnumber and rises by cascamount. acc1 keeps the
                // opening value b.
                decYeartoBalance = decYeartoBalance - decimal.Parse(dr["cnumber"].ToString()) + decimal.Parse(dr["cascamount"].ToString());
                dr["acc2"] = decYeartoBalance;
                dr["acc1"] = b;
            }
            return Dt;
        }

        #endregion
    }
}
