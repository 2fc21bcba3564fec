/*
 * Builds and runs SQL Server queries for card punch records and for account flags in t_label, each
 * against the database that SQLDBManger.getDbHelper picks by DBName. The paged and export punch
 * methods build their filters the same way: a cardueid filter from the login, a time filter chosen
 * by aType, and, for type "01", a CARDDATE list taken from QueryDayRecords. Both then union two
 * selections from v_Att_CardInfTempK1 and left join leave forms, flow records and employee
 * departments. The paged method counts the joined rows into recordCount before returning one page
 * through ROW_NUMBER. IsOrStopBranch is a fixed name list, and the dealer methods read or write
 * set_super, IS_STOP and set_del.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Data;
using System.Data.SqlClient;
using System.Text;
namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// SyraNixV81 的摘要说明
    /// </summary>
    public partial class SyraNixV81 : BaseWEBEditionName
    {
        /// <summary>
        /// 获取考勤交易信息
        /// </summary>
        public override DataTable GetPunchListByUser(string aLoginID, string aStrDate, string aEndDate, string aType, int pageSize, int page, ref int recordCount, string order, string DBName)
        {
            string aStrDate1 = "";
            string Str = "";

            // With no start date, today's short date string is parsed instead, so aStrDate1 always
            // holds a yyyy-MM month. It feeds the ArriveTime filter and the QueryDayRecords
            // lookup.
            string aStrDate2;
            if (!string.IsNullOrEmpty(aStrDate)) aStrDate2 = aStrDate;
            else aStrDate2 = System.DateTime.Now.ToShortDateString();
            DateTime time = DateTime.Parse(aStrDate2);
            aStrDate1 = time.ToString("yyyy-MM");

            StringBuilder strSqlWhere = new StringBuilder();
            // An empty login gives " 1=1 " so that the " AND ..." clause added for type "01" still
            // forms a valid condition.
            if (string.IsNullOrEmpty(aLoginID))
                strSqlWhere.Append(" 1=1  ");
            else
                strSqlWhere.AppendFormat(@" cardueid='{0}'  ", EscapeSqlValue(aLoginID));

            StringBuilder strSqlTime = new StringBuilder(); StringBuilder strSqlTimes = new StringBuilder();
            // Type "01" is month mode. The login filter gains a month prefix match on ArriveTime,
            // or on OverTimeDate for UnsualType 5 rows, and two time bounds are built.
            if ("01".Equals(aType))
            {
                if (!string.IsNullOrEmpty(aStrDate))
                {
                    strSqlWhere.AppendFormat(@" AND ([ArriveTime] LIKE '{0}%' OR ([UnsualType]=5 AND [OverTimeDate] LIKE '{0}%'))", aStrDate1);
                    // aStrDate must start with numeric year and month parts split by '-'.
                    // Otherwise int.Parse or the array index throws before any query runs.
                    string[] strs = aStrDate.ToString().Split('-');
                    int year = int.Parse(strs[0]);
                    int month = int.Parse(strs[1]);
                    // strSqlTime bounds the DATETIME column and strSqlTimes bounds the TIME
                    // column, both from the first of the month up to its last day. For month 4,
                    // DateTime.DaysInMonth returns 30, so the upper literal ends in "-4-30".
                    strSqlTime.AppendFormat(@" DATETIME>CONVERT(DATETIME,'{0}-{1}-01 00:00:00.000') and datetime <convert(datetime,'{0}-{1}-{2}',112) ", year, month, DateTime.DaysInMonth(year, month));
                    strSqlTimes.AppendFormat(@" TIME>CONVERT(DATETIME,'{0}-{1}-01 00:00:00.000') and TIME <convert(datetime,'{0}-{1}-{2}',112) ", year, month, DateTime.DaysInMonth(year, month));
                }

                // Even without a start date, the current month's "before" rows from
                // QueryDayRecords give the allowed CARDDATE values, e.g. rows 'a' and 'b' give
                // "and CARDDATE in ('a','b')". With no rows, Str becomes empty and no CARDDATE
                // filter applies.
                Str = "and CARDDATE in (";
                DataTable dtt = QueryDayRecords("before", aStrDate1, DBName);
                if (dtt.Rows.Count > 0)
                {
                    for (int i = 0; i < dtt.Rows.Count; i++)
                    {
                        Str += "'" + dtt.Rows[i]["Month"].ToString() + "',";
                    }
                }
                Str = dtt.Rows.Count > 0 ? Str.TrimEnd(',') + ")" : "";
            }
            else if ("02".Equals(aType))
            {
                // Type "02" is range mode. Two dates give an inclusive BETWEEN, a start date alone
                // gives a prefix LIKE, and no start date adds nothing. Here both time builders get
                // the same DateTime condition.
                if (!string.IsNullOrEmpty(aStrDate) && !string.IsNullOrEmpty(aEndDate))
                {
                    strSqlTime.AppendFormat(@" DateTime between '{0}' and '{1}' ", EscapeSqlValue(aStrDate), EscapeSqlValue(aEndDate));
                    strSqlTimes.AppendFormat(@" DateTime between '{0}' and '{1}' ", EscapeSqlValue(aStrDate), EscapeSqlValue(aEndDate));
                }
                else if (!string.IsNullOrEmpty(aStrDate))
                {
                    strSqlTime.AppendFormat(@" DateTime like '{0}%' ", EscapeSqlValue(aStrDate));
                    strSqlTimes.AppendFormat(@" DateTime like '{0}%' ", EscapeSqlValue(aStrDate));
                }

            }

            // Any aType other than "01" or "02", or missing dates, leaves the builders empty. "
            // 1=1 " keeps each WHERE clause valid.
            if (strSqlTime.Length == 0) strSqlTime.Append(" 1=1 ");
            if (strSqlTimes.Length == 0) strSqlTimes.Append(" 1=1 ");

            string str;

            // The first half of the union filters by strSqlTimes ({1}), the second by strSqlTime
            // ({0}). Both add Str and the login filter, and UNION drops rows that both halves
            // return.
            str = string.Format(@"select * from (select DATETIME,CARDNUM,CardDate,CardTime,cardarrivetype,WEEKDAY from v_Att_CardInfTempK1 where {1}{3} and {2} union select DATETIME,CARDNUM,CardDate,CardTime,cardarrivetype,WEEKDAY from v_Att_CardInfTempK1 where {0}{3} and {2}) T ", strSqlTime, strSqlTimes, strSqlWhere, Str);

            StringBuilder strSqlOld = new StringBuilder();
            string strSqlNew;
            string strSqlCount;

            strSqlNew = "SELECT 0";
            strSqlNew = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(@"select CalCultionRule from Att_epiBase").ToString();

            // When Att_epiBase.CalCultionRule reads "1", the stored procedure
            // Att_CardInfTempK3usualbase is executed before the punch query is built.
            if ("1".Equals(strSqlNew))
            {
                strSqlOld = new StringBuilder();
                strSqlOld.Append(@"exec  Att_CardInfTempK3usualbase ");
                bool booleanset = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strSqlOld.ToString()) > 0;
            }

            // The left joins keep every punch even without a matching leave form. Att_EpiForm rows
            // match on card number and the STARTTIME/ENDTIME conditions, Flow_EpiAr rows need
            // DataSources below 3, enable 0 and an AffectStatus in the listed set, and department
            // data comes from hr_employee joined to hr_depm. The login filter is applied again on
            // the outer query.
            strSqlOld = new StringBuilder();
            strSqlOld.Append(@"select Punch.DATETIME,CARDNUM,CardDate,CardTime,CURRENTTRAVELTYPE,SPECIALTRAVELTYPE,
flowtype,Status,flowProcess,Flow_EpiAr.EPINAME,curAgent,curFormid,ExceptionType,curProcessName,depName,Punch.groupid,ApproveSignDate 
from (");
            strSqlOld.Append(str + ") Punch ");
            strSqlOld.Append(" left join (select * from Att_EpiForm where 1=1 ");
            strSqlOld.Append(") FIORM on Punch.CARDNUM=FIORM.EPICARDNUM ");
            strSqlOld.Append(" AND ((Punch.CardDate<=FIORM.STARTTIME AND  Punch.Time<=FIORM.STARTTIME) or (Punch.CardDate>=FIORM.STARTTIME AND  Punch.Time>=FIORM.STARTTIME)) ");
            strSqlOld.Append(" AND ((CardDate=FIORM.ENDTIME AND Time=FIORM.ENDTIME ) OR (Time>FIORM.ENDTIME AND  CardDate<FIORM.ENDTIME)) ");
            strSqlOld.Append(" LEFT JOIN (select * from Flow_EpiAr where DataSources<3 AND enable=0) Flow_EpiAr ON fiorm.DataID=Flow_EpiAr.NotifyId ");
            strSqlOld.Append(" AND AffectStatus in ('1','2','3','6','7')  ");
            strSqlOld.Append(" LEFT JOIN (SELECT workcode,dep.depname,dep.groupid FROM hr_employee ep,hr_depm dep WHERE ep.depid=dep.depid) ep ON  Punch.CardNUM=ep.workcode WHERE " + strSqlWhere);
            DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strSqlOld.ToString());

            strSqlNew = @"select a.CARDDATE,a.CARDTIME,isnull(a.cardarrivetype,3) cardarrivetype from (" + str + ") a";
            DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSqlNew);

            // recordCount counts the full joined query without paging. The first cell is parsed
            // from its string form.
            strSqlCount = string.Format("select count(*) from ({0}) as T ", strSqlOld);

            recordCount = int.Parse(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSqlCount).Tables[0].Rows[0][0].ToString());
            // page is a row offset, not a page index. With pageSize 20 and page 40, rows numbered
            // 41 to 60 come back. order is inserted as the ROW_NUMBER ordering, so it must name
            // columns of the joined result.
            strSqlNew = "select top " + pageSize + " * from (select ROW_NUMBER() over(order by " + order + ") rownum,* from (" + strSqlOld + ") as T) as T where rownum>" + page + " order by rownum";
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSqlNew.ToString()).Tables[0];
            return dt;
        }
        /// <summary>
        /// Builds the same filters as GetPunchListByUser but returns every matching row in one
        /// query, with no count, no paging and no CalCultionRule step.
        /// </summary>
        public override DataTable GetExcelPunchListByUser(string aLoginID, string aStrDate, string aEndDate, string aType, string order, string DBName)
        {

            string aStrDate1 = "";
            string Str = "";
            string aStrDate2;
            if (!string.IsNullOrEmpty(aStrDate)) aStrDate2 = aStrDate;
            else aStrDate2 = System.DateTime.Now.ToShortDateString();
            DateTime time = DateTime.Parse(aStrDate2);
            aStrDate1 = time.ToString("yyyy-MM");

            StringBuilder strSqlWhere = new StringBuilder();
            if (string.IsNullOrEmpty(aLoginID))
                strSqlWhere.Append(" 1=1  ");
            else
                strSqlWhere.AppendFormat(@" cardueid='{0}'  ", EscapeSqlValue(aLoginID));

            StringBuilder strSqlTime = new StringBuilder(); StringBuilder strSqlTimes = new StringBuilder();
            if ("01".Equals(aType))
            {
                if (!string.IsNullOrEmpty(aStrDate))
                {
                    strSqlWhere.AppendFormat(@" AND ([ArriveTime] LIKE '{0}%' OR ([UnsualType]=5 AND [OverTimeDate] LIKE '{0}%'))", aStrDate1);
                    string[] strs = aStrDate.ToString().Split('-');
                    int year = int.Parse(strs[0]);
                    int month = int.Parse(strs[1]);
                    strSqlTime.AppendFormat(@" DATETIME>CONVERT(DATETIME,'{0}-{1}-01 00:00:00.000') and datetime <convert(datetime,'{0}-{1}-{2}',112) ", year, month, DateTime.DaysInMonth(year, month));
                    strSqlTimes.AppendFormat(@" TIME>CONVERT(DATETIME,'{0}-{1}-01 00:00:00.000') and TIME <convert(datetime,'{0}-{1}-{2}',112) ", year, month, DateTime.DaysInMonth(year, month));
                }

                Str = "and CARDDATE in (";
                DataTable dtt = QueryDayRecords("before", aStrDate1, DBName);
                if (dtt.Rows.Count > 0)
                {
                    for (int i = 0; i < dtt.Rows.Count; i++)
                    {
                        Str += "'" + dtt.Rows[i]["Month"].ToString() + "',";
                    }
                }
                Str = dtt.Rows.Count > 0 ? Str.TrimEnd(',') + ")" : "";
            }
            else if ("02".Equals(aType))
            {
                if (!string.IsNullOrEmpty(aStrDate) && !string.IsNullOrEmpty(aEndDate))
                {
                    strSqlTime.AppendFormat(@" DateTime between '{0}' and '{1}' ", EscapeSqlValue(aStrDate), EscapeSqlValue(aEndDate));
                    strSqlTimes.AppendFormat(@" DateTime between '{0}' and '{1}' ", EscapeSqlValue(aStrDate), EscapeSqlValue(aEndDate));
                }
                else if (!string.IsNullOrEmpty(aStrDate))
                {
                    strSqlTime.AppendFormat(@" DateTime like '{0}%' ", EscapeSqlValue(aStrDate));
                    strSqlTimes.AppendFormat(@" DateTime like '{0}%' ", EscapeSqlValue(aStrDate));
                }

            }

            if (strSqlTime.Length == 0) strSqlTime.Append(" 1=1 ");
            if (strSqlTimes.Length == 0) strSqlTimes.Append(" 1=1 ");

            // Output columns get Chinese aliases, and WEEKDAY values 0 to 6 become the weekday
            // characters for Monday to Sunday. Unlike the paged query, the Att_EpiForm subquery
            // here is also filtered by strSqlTime.
            string strSqlNew = string.Format(@"select Punch.DATETIME 打卡日期,CARDNUM 工号,CardDate 日期,CardTime 时间,
case WEEKDAY when 0 then '一' when 1 then '二' when 2 then '三' when 3 then '四' when 4 then '五' when 5 then '六' when 6 then '日' else WEEKDAY end as 星期,
case cardarrivetype when '3' then '' else '' end as 等到类型 from (select * from (select DATETIME,CARDNUM,CardDate,CardTime,cardarrivetype,WEEKDAY from v_Att_CardInfTempK1 where {1}{3} and {2} union select DATETIME,CARDNUM,CardDate,CardTime,cardarrivetype,WEEKDAY from v_Att_CardInfTempK1 where {0}{3} and {2}) T ) Punch 
 left join (select * from Att_EpiForm where 1=1 and {0}) FIORM on Punch.CARDNUM=FIORM.EPICARDNUM 
 AND ((Punch.CardDate<=FIORM.STARTTIME AND  Punch.Time<=FIORM.STARTTIME) or (Punch.CardDate>=FIORM.STARTTIME AND  Punch.Time>=FIORM.STARTTIME)) 
 AND ((Punch.CardDate=FIORM.ENDTIME AND Punch.Time=FIORM.ENDTIME ) OR (Punch.Time>FIORM.ENDTIME AND  Punch.CardDate<FIORM.ENDTIME)) 
 LEFT JOIN (select * from Flow_EpiAr where DataSources<3 AND enable=0) Flow_EpiAr ON fiorm.DataID=Flow_EpiAr.NotifyId 
 AND AffectStatus in ('1','2','3','6','7')   
 LEFT JOIN (SELECT workcode,dep.depname,dep.groupid FROM hr_employee ep,hr_depm dep WHERE ep.depid=dep.depid) ep ON  Punch.CardNUM=ep.workcode WHERE {2}", strSqlTime, strSqlTimes, strSqlWhere, Str);

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSqlNew.ToString()).Tables[0];
        }
        //查询批次上下班时间节点
        public DataTable QueryDayRecords(string TYPE, string month, string DBName)
        {
            // Returns every Att_checkmonth row whose TYPE column equals that column's value in the
            // row with the latest start not after month. If no start qualifies, the subquery gives
            // NULL, and under SQL Server's default ANSI_NULLS nothing matches. TYPE goes in
            // brackets with ']' doubled so it is read as one column name.
            DbHelperSQL d = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName); DataTable table = d.Query(@"select * from Att_checkmonth where
            [" + TYPE.Replace("]", "]]") + "] =(select Top 1 [" + TYPE.Replace("]", "]]") + "] from Att_checkmonth where" +
        " start <= '" + EscapeSqlValue(month) + "' order by start desc )").Tables[0];
            return table;
        }

        /// <summary>
        /// 判断当前版本是否有对应操作权限
        /// </summary>
        public override bool IsOrStopBranch(string EditionName)
        {
            // True only for the thirteen names listed, matched case-sensitively. Any other name,
            // including null, reaches default and returns false.
            bool aRetCount = false;

            switch (EditionName)
            {
                case "Department":
                    aRetCount = true;
                    break;
                case "Group":
                    aRetCount = true;
                    break;
                case "Punch":
                    aRetCount = true;
                    break;
                case "KQDoor":
                    aRetCount = true;
                    break;
                case "KQDepShift":
                    aRetCount = true;
                    break;
                case "KQSumDayRecord":
                    aRetCount = true;
                    break;

                case "KQ_KQShift":
                    aRetCount = true;
                    break;
                case "KQ_KQSumType":
                    aRetCount = true;
                    break;
                case "KQSumRecord":
                    aRetCount = true;
                    break;
                case "KQCompletes":
                    aRetCount = true;
                    break;
                case "KQSumPlant":
                    aRetCount = true;
                    break;

                case "KQSPArithmetice":
                    aRetCount = true;
                    break;
                case "debug":
                    aRetCount = true;
                    break;
                default:
                    aRetCount = false;
                    break;
            }

            return aRetCount;
        }

        public override string IsDealerUserPower(string DBName)
        {
            // Reads the root account's set_super, with NULL shown as 0, and hands the result of
            // sqltoname back to the caller.
            string strSql = @"select isnull(set_super,0) ss from t_label where label_id='root'";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(strSql, 0);
        }

        public override DataTable GetDealerEditionTableList(string DBName)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            // Lists every t_label row as userid and loginname, with no filter on set_del or
            // IS_STOP.
            strSql.Append("select label_id userid,t_label.label_name loginname from t_label");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        public override int DealerLoginSet(string loginid, string loginset, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Only "true" (set_super 1) and "false" (set_super 0) build a statement, compared
            // case-sensitively. Any other value passes an empty string to ExcueNoQuery.
            if ("true".Equals(loginset))
            {
                strSql.Append(@"update t_label set set_super=1 where label_id='" + EscapeSqlValue(loginid) + "'");
            }
            else if ("false".Equals(loginset))
            {
                strSql.Append(@"update t_label set set_super=0 where label_id='" + EscapeSqlValue(loginid) + "'");
            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        public override int DealerIsStop(string loginid, string isstop, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // "true" writes IS_STOP '0' and "false" writes '1'. Any other value passes an empty
            // string to ExcueNoQuery.
            if ("true".Equals(isstop))
            {
                strSql.Append(@"update t_label set IS_STOP='0' where label_id='" + EscapeSqlValue(loginid) + "'");
            }
            else if ("false".Equals(isstop))
            {
                strSql.Append(@"update t_label set IS_STOP='1' where label_id='" + EscapeSqlValue(loginid) + "'");
            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        public override int DelDealerEditions(string num, string loginid, string DBName)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            // Two UPDATE statements go out as one batch. The first sets set_del=1 and IS_STOP=0 on
            // every row except loginid and num, and the second then sets IS_STOP '1' on loginid
            // alone.
            strSql.Append("update t_label set set_del=1,IS_STOP=0 where label_id not in('" + EscapeSqlValue(loginid) + "','" + EscapeSqlValue(num) + "' )");
            strSql.Append(@"update t_label set IS_STOP='1' where label_id='" + EscapeSqlValue(loginid) + "'");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
    }
}
