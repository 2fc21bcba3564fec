/*
 * Reads and maintains bill setup, bill paging, holiday rows and goods stock data by building SQL
 * text, partly from StringTable fragments, and running it on the helper that
 * SQLDBManger.getDbHelper returns for the named database. Results come back as DataTables,
 * affected-row counts or flags. GetBillListData and GetPtypeStock first make sure a working table
 * exists, then fill it, then run a count query and a paged query, so their steps must stay in that
 * order. Text values have single quotes doubled before they are spliced in, and numeric ids go
 * through long.Parse, which throws on non-numeric input.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SQLite;
using DBUtility.DBManager;
using Model;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class CustomerDataProvider : BaseWEBEditionName
    {
        /// <summary>
        /// Builds optional filters from btypeid and loginid, records drafts into Billrecord
        /// (creating it when needed), deletes the drafts matched by the filters, and then returns
        /// one page of results. recordCount receives the row count of a separate query.
        /// </summary>
        public override DataTable GetBillListData(string btypeid, string loginid, int pageSize, int pIndex,
            ref int recordCount, string DBName)
        {
            #region 条件


            string strWhere = "";
            // long.Parse runs while the filter is built, so a non-numeric id throws
            // FormatException before any SQL is sent. Each condition is finished by the same
            // StringTable fragment that other filters in this file use.
            if (!string.IsNullOrEmpty(btypeid))
            {
                strWhere = " and (a.BTypeId=" + long.Parse(btypeid) + StringTable.GetString2(3548);
            }

            if (!string.IsNullOrEmpty(loginid))
            {
                strWhere += " and (a.EmpId=" + long.Parse(loginid) + StringTable.GetString2(3548);
            }

            #endregion

            #region 先创建Billrecord表

            StringBuilder strSql = new StringBuilder();
            string sql = "SELECT TABLE_NAME FROM information_schema.TABLES WHERE TABLE_NAME = 'Billrecord'";

            // sqltoname returns column 0 of the lookup, and the table is created only when that
            // value equals the StringTable value it is compared with.
            string result = SQLDBManger.getDbHelper(DBName).sqltoname(sql, 0);
            if (result == StringTable.GetString2(13187))
            {
                strSql = new StringBuilder();
                strSql.Append("CREATE TABLE  Billrecord([BillNum][varchar](50) NOT NULL,[EmpId][int] NOT NULL,[CreatTime][datetime] NOT NULL,[BIllRecordNum][varchar](50) NOT NULL)ON [PRIMARY]");

                bool b = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString()) > 0;
            }

            strSql = new StringBuilder();
            strSql.Append("insert into Billrecord");
            strSql.Append("(BillNum,EmpId,CreatTime, BIllRecordNum)");
            // The NOT IN check skips any BillNum already in Billrecord, so repeated calls never
            // copy the same bill twice. Each call copies at most 15 rows, and with no ORDER BY the
            // choice of rows is not fixed.
            strSql.Append("select top 15 BillNum, EmpId,CreatTime, WUUID() from billdrafts as a where billnum not  in (select BillNum from Billrecord) ");

            int ii = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());


            // The copy into Billrecord runs before this delete. If the two were swapped, removed
            // drafts would never be recorded. strWhere narrows the delete to the requested type
            // and employee.
            sql = StringTable.GetString2(209663) + strWhere;//删除产生的草稿单据

            ii = SQLDBManger.getDbHelper(DBName).ExecuteSql(sql);//执行删除
            #endregion

            strSql = new StringBuilder();
            strSql.Append(StringTable.GetString2(210150));
            strSql.Append(StringTable.GetString2(213035) + pageSize + StringTable.GetString2(213084));
            strSql.Append(StringTable.GetString2(213240));
            strSql.Append(StringTable.GetString2(210383));
            strSql.Append(StringTable.GetString2(210587));
            strSql.Append(StringTable.GetString2(213450));
            // The skip count is pageSize * (pIndex - 1). For example, pageSize 20 and pIndex 3
            // skip 40 rows, and pIndex 1 skips none, so pages are numbered from 1.
            strSql.Append(StringTable.GetString2(213666) + (pageSize * (pIndex - 1)) + StringTable.GetString2(213751));
            strSql.Append(StringTable.GetString2(213846));
            strSql.Append(StringTable.GetString2(214058));
            strSql.Append(StringTable.GetString2(214246));
            strSql.Append(StringTable.GetString2(211162));

            string strcount = string.Format(StringTable.GetString2(214558));
            // recordCount is the number of rows the count query returns, not a value read from a
            // cell.
            recordCount = SQLDBManger.getDbHelper(DBName).Query(strcount).Tables[0].Rows.Count;
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 自定义单据设置
        /// </summary>
        /// <returns></returns>
        public override DataTable GetTableSet(string DBName)
        {
            // Lists enabled bills with their sound-warning settings. Each of the four subselects
            // turns a direction id into the lowercased Remark of the Dictionary_Associations row
            // that matches the bill's system EType. Because of the left join, a bill with no
            // M_BillType row still appears, with null type columns. Each scalar subselect must
            // yield at most one row, or SQL Server raises an error.
            string sql = "select b.Num,b.warningSoundDay,b.warningSoundCount,b.warningSoundCycle,b.IsHide,b.IsStock,b.BillNo,b.BillName,b.BillEType,btype.BillTypeID,btype.BillTypeName,btype.BillTypeCommon,btype.Sort,btype.Seasonid, s.Name, lower((select da.Remark from Dictionary_Associations as da where da.EType=s.Etype and  da.ContentID=b.PositiveTransactionDirection)) as PositiveTransactionDirection, lower((select da1.Remark from Dictionary_Associations as da1 where da1.EType=s.Etype and  da1.ContentID=b.NegativeTransactionDirection)) as NegativeTransactionDirection, lower((select da2.Remark from Dictionary_Associations as da2 where da2.EType=s.Etype and  da2.ContentID=b.PositiveDirection)) as PositiveDirection, lower((select da3.Remark from Dictionary_Associations as da3 where da3.EType=s.Etype and  da3.ContentID=b.NegativeDirection)) as NegativeDirection from B_Billinfo as b inner join Systerm_Type as s on s.typeid=b.Etype inner join B_BillBilltype as bb on bb.Num=b.Num left join M_BillType as btype on btype.BillNum=bb.BillTypeID where b.IsEnable=1";

            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 单据排序
        /// </summary>
        /// <returns></returns>
        public override DataTable GetTableSetAll(string DbName)
        {
            // Uses the same joins and IsEnable filter as GetTableSet but returns only the columns
            // needed for ordering and hiding bills.
            string sql = "select b.Num,b.IsHide,b.BillNo,b.BillName,b.BillEType,btype.BillTypeID,btype.BillTypeName,btype.BillTypeCommon,btype.Sort,btype.Seasonid, s.Name from B_Billinfo as b inner join Systerm_Type as s on s.typeid=b.Etype inner join B_BillBilltype as bb on bb.Num=b.Num left join M_BillType as btype on btype.BillNum=bb.BillTypeID where b.IsEnable=1 ";

            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Moves one bill type up by one place: Num gets Sort - 1 and Numon gets Sorton + 1. For
        /// example, Sort 5 and Sorton 4 give 4 and 5. If any argument is empty, it returns false
        /// without touching the database.
        /// </summary>
        public override bool TabSetMove(string Num, string Sort, string Numon, string Sorton, string DBName)
        {
            if (!string.IsNullOrEmpty(Num) && !string.IsNullOrEmpty(Sort) && !string.IsNullOrEmpty(Numon) &&
                !string.IsNullOrEmpty(Sorton))
            {
                // Convert.ToInt32 throws on non-numeric Sort or Sorton. The two UPDATEs are sent
                // as one batch.
                string sql = string.Format(
                    "UPDATE [dbo].[M_BillType] SET [Sort] = {0} WHERE [BillNum]='{1}'",
                    Convert.ToInt32(Sort) - 1,
                    Num.Replace("'", "''"));
                sql += string.Format(
                    "UPDATE [dbo].[M_BillType] SET [Sort] = {0} WHERE [BillNum]='{1}'",
                    Convert.ToInt32(Sorton) + 1,
                    Numon.Replace("'", "''"));

                // The result is true only when more than one row is reported as affected, so a
                // single successful update still returns false.
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 1;
            }

            return false;
        }

        /// <summary>
        /// 单据设置 更新自定义
        /// </summary>
        /// <returns></returns>
        public override bool UpdatSetIsHide(string isHide, string BillName, string DBName)
        {
            // A null argument becomes an empty string. The match is on BillName, so every row with
            // that name changes, and any update at all returns true.
            string sql =
                string.Format(
                    "update B_Billinfo set IsHide ='{0}' where BillName ='{1}' ",
                    (isHide ?? string.Empty).Replace("'", "''"), (BillName ?? string.Empty).Replace("'", "''"));

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// 原图效果
        /// </summary>
        /// <returns></returns>
        public override DataTable ImageViewShow(string Billid, string typeName, string DBName)
        {
            string strbertypeid = string.Empty;
            if (!string.IsNullOrEmpty(typeName))
            {
                // The type filter is added only when typeName is given. Billid is always part of
                // the query and becomes empty when null.
                strbertypeid = StringTable.GetString2(190280) + typeName.Replace("'", "''") + StringTable.GetString2(3548);
            }

            string sql = StringTable.GetString2(604659) + (Billid ?? string.Empty).Replace("'", "''") + StringTable.GetString2(3548) + strbertypeid +
                         StringTable.GetString2(217326);

            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }


        /// <summary>
        /// 保存休假日
        /// </summary>
        /// <param name="KaoqinDate"></param>
        /// <param name="type"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int SaveHoliday(string KaoqinDate, string type, string DBName)
        {
            // Both values are made non-null and quote-escaped once here, because they are used in
            // both statements below.
            KaoqinDate = (KaoqinDate ?? string.Empty).Replace("'", "''");
            type = (type ?? string.Empty).Replace("'", "''");
            // Two statements are joined into one batch, and the returned count covers the whole
            // batch.
            string strsql = StringTable.GetString2(217361) + KaoqinDate + StringTable.GetString2(217476) + type + StringTable.GetString2(217501);
            // The format fixes month, day and time, keeping only the current year. The stored
            // value is therefore midnight on 1 January of the year in which the call runs.
            strsql = strsql + StringTable.GetString2(217510) + KaoqinDate + "','" + type + "','" + DateTime.Now.ToString("yyyy-01-01 0:0:0:000") + StringTable.GetString2(97386);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql);
        }

        /// <summary>   
        /// 查询表中假日
        /// </summary>
        /// <returns></returns>
        public override DataTable GetHolidayList(string aType, string DBName)
        {
            // The query text is fixed and taken entirely from StringTable, so the returned rows do
            // not depend on the arguments.
            string strsql = StringTable.GetString2(217670);
            return SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
        }

        /// <summary>   
        /// 删除表中假日
        /// </summary>
        /// <returns></returns>
        public override int DelHolidayData(string num, string DBName)
        {
            // long.Parse throws on a null or non-numeric num. The result is the affected-row
            // count, which is 0 when no Holiday row has that Id.
            string strsql = "Delete from Holiday where Id=" + long.Parse(num) + StringTable.GetString2(3548);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql);
        }

        /// <summary>
        /// Adds up to four optional, quote-escaped filters, builds the main query with strWhere in
        /// the middle, and makes sure the working table exists. It then runs the fill statements
        /// and the main query, reads the total, and returns the requested page.
        /// </summary>
        public override DataTable GetPtypeStock(string StartTime, string EndTime, string cusid, string empid,
            int pageSize, int page, ref int count, string DBName)
        {
            StringBuilder builder = new StringBuilder();
            string strWhere = "";
            if (!string.IsNullOrEmpty(StartTime))
            {
                strWhere = strWhere + StringTable.GetString2(217987) + StartTime.Replace("'", "''") + StringTable.GetString2(3548);
            }
            if (!string.IsNullOrEmpty(EndTime))
            {
                strWhere = strWhere + StringTable.GetString2(218030) + EndTime.Replace("'", "''") + StringTable.GetString2(3548);
            }
            if (!string.IsNullOrEmpty(cusid))
            {
                strWhere = strWhere + StringTable.GetString2(218075) + cusid.Replace("'", "''") + StringTable.GetString2(3548);
            }
            if (!string.IsNullOrEmpty(empid))
            {
                strWhere = strWhere + StringTable.GetString2(218112) + empid.Replace("'", "''") + StringTable.GetString2(3548);
            }
            builder.Append(StringTable.GetString2(218149));
            builder.Append(StringTable.GetString2(219011));
            builder.Append(StringTable.GetString2(219143));
            builder.Append(StringTable.GetString2(219343));
            builder.Append(StringTable.GetString2(219493));
            builder.Append(StringTable.GetString2(219645));
            builder.Append(StringTable.GetString2(220011));
            builder.Append(StringTable.GetString2(220167));
            builder.Append(StringTable.GetString2(220375));
            builder.Append(StringTable.GetString2(220589));
            builder.Append(StringTable.GetString2(220937));
            builder.Append(StringTable.GetString2(221137));
            builder.Append(StringTable.GetString2(221335));
            builder.Append(StringTable.GetString2(221533));
            builder.Append(StringTable.GetString2(221737));
            builder.Append(StringTable.GetString2(221919));
            builder.Append(StringTable.GetString2(222105));
            builder.Append(StringTable.GetString2(222315));
            builder.Append(StringTable.GetString2(222519));
            builder.Append(StringTable.GetString2(222709) + strWhere);
            builder.Append(StringTable.GetString2(222814));
            builder.Append(StringTable.GetString2(222952));
            builder.Append(StringTable.GetString2(223154));
            builder.Append(StringTable.GetString2(223364));
            builder.Append(StringTable.GetString2(223558));
            builder.Append(StringTable.GetString2(474497));

            StringBuilder tableSql = new StringBuilder();
            string checkSql = StringTable.GetString2(223952);
            // Uses the same existence check and conditional create as the Billrecord step in
            // GetBillListData.
            string result = SQLDBManger.getDbHelper(DBName).sqltoname(checkSql, 0);
            if (result == StringTable.GetString2(13187))
            {
                tableSql = new StringBuilder();
                tableSql.Append(StringTable.GetString2(224057));
                SQLDBManger.getDbHelper(DBName).ExecuteSql(tableSql.ToString());
            }

            tableSql = new StringBuilder();
            tableSql.Append(StringTable.GetString2(224098));
            tableSql.Append(StringTable.GetString2(183646));
            tableSql.Append(StringTable.GetString2(224145));
            tableSql.Append(StringTable.GetString2(224192));
            tableSql.Append(StringTable.GetString2(224249));
            tableSql.Append(StringTable.GetString2(224302));
            tableSql.Append(StringTable.GetString2(224355));
            tableSql.Append(StringTable.GetString2(224412));
            tableSql.Append(StringTable.GetString2(224469));
            tableSql.Append(StringTable.GetString2(224524));
            tableSql.Append(StringTable.GetString2(224583));
            tableSql.Append(StringTable.GetString2(224640));
            tableSql.Append(StringTable.GetString2(224699));
            tableSql.Append(StringTable.GetString2(129366));
            tableSql.Append(StringTable.GetString2(224756));
            tableSql.Append(StringTable.GetString2(224815));
            tableSql.Append(StringTable.GetString2(224874));
            tableSql.Append(StringTable.GetString2(224933));
            tableSql.Append(StringTable.GetString2(224990));
            tableSql.Append(StringTable.GetString2(225047));
            // The result of this batch is not checked, so a failure here shows up only as an
            // exception or in later queries.
            SQLDBManger.getDbHelper(DBName).ExecuteSql(tableSql.ToString());

            // This combined statement must run after the table work above, because the count and
            // page queries that follow read what it produces.
            string sql = StringTable.GetString2(225104) + builder.ToString();
            DataSet ds = SQLDBManger.getDbHelper(DBName).Query(sql);
            string strsql = StringTable.GetString2(225526);
            DataTable dt1 = SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
            // Unlike GetBillListData, the total is read from the first cell. An empty result
            // throws on Rows[0], and a null cell becomes "" and makes int.Parse throw.
            count = int.Parse(dt1.Rows[0][0].ToString());
            // pageSize and page are concatenated as given, with no range check. How page is turned
            // into an offset depends on the surrounding StringTable text.
            strsql = string.Concat(new object[] { StringTable.GetString2(184542), pageSize, StringTable.GetString2(225587), page, StringTable.GetString2(225997) });
            dt1 = SQLDBManger.getDbHelper(DBName).Query(strsql.ToString()).Tables[0];
            return dt1;
        }

        public override DataTable GetPtypeById(string typeId, string DBName)
        {
            // A null typeId becomes an empty string, so the query still runs and may return no
            // rows.
            string sql = StringTable.GetString2(605609) + (typeId ?? string.Empty).Replace("'", "''") + StringTable.GetString2(3548);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 会员商城用 删除商品上报警天数
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool DelPtypeAlarmSetNull(string DBName)
        {
            // Clears AlarmItem on goods whose value is below the day difference between now and
            // Num in the first B_TimeLength row whose EType contains GoodsDateAlarm. For example,
            // if Num is 10 days ahead, AlarmItem 7 is cleared and 12 is kept. TOP 1 has no ORDER
            // BY, so with several matching rows the one used is not fixed. With no matching row
            // the subquery is null, nothing changes, and the method returns false.
            string sql = string.Format("update B_Goods  set AlarmItem=null where AlarmItem<(select top 1  DateDiff(day,getdate(),Num) from B_TimeLength where EType like '%GoodsDateAlarm%')");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql)>0;
        }
    }
}
