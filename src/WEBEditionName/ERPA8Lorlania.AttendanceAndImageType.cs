/*
 * Implements attendance and photo-type operations for one database, chosen by DBName, through
 * SQLDBManger.getDbHelper, which runs each statement. GetWorkDay counts working days in the
 * current month: GetZHOUQI reads the weekly cycle, Week turns each date into a weekday name,
 * ifweeks checks that name against the cycle, and ifdate and ifdatejiaban look the date up with
 * the holiday query. The list methods build filter text from optional arguments with EscapeSql,
 * combine it with named SQL templates, and page by treating page as a row offset. The photo-type
 * methods read, add, rename and stop rows in uftImagetype and delete rows in uftImageInfo.
 */
using DBUtility.DBManager;
using System;
using System.Data;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Web;

namespace DBUtility.WEBEditionName
{
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {
        //查询工作日
        public override int GetWorkDay(string DBName)
        {
            // Running count of working days; it stays 0 if no cycle is defined.
            int i = 0;
            string Zhouqi = GetZHOUQI(DBName);//获取对应周期
            // GetZHOUQI returns "0" when the cycle query finds no row, so the count is 0.
            if (Zhouqi == "0")
            {
                return i;
            }
            //获取翻牌月
            string Curreymth = DateTime.Now.ToString("yyyy-MM");
            // The current month is formatted and split again to get the year as an int and the
            // month as a two-digit string, which keeps the zero padding in the date strings below.
            string[] curreymths = Curreymth.ToString().Split('-');
            int iYear = int.Parse(curreymths[0]);
            string Month = curreymths[1];

            // Month length comes from the UI culture's calendar, so it follows that culture.
            int Int = Thread.CurrentThread.CurrentUICulture.Calendar.GetDaysInMonth(iYear, int.Parse(Month));

            for (int j = 1; j <= Int; j++)
            {
                // The weekday and holiday checks run only when the cycle text contains "0";
                // otherwise every day of the month counts.
                if (Zhouqi.Contains("0"))
                {
                    string year = "";
                    // Days below 10 get a leading zero, so dates always read yyyy-MM-dd, for
                    // example day 5 gives "…-05".
                    if (j < 10)
                    {
                        year = iYear + "-" + Month + "-0" + j;
                    }
                    else
                        year = iYear + "-" + Month + "-" + j;

                    string weeks = Week(year);

                    // On a cycle weekday, the day counts unless ifdate reports a holiday, and
                    // ifdatejiaban adds one more. On any other weekday, it counts only when
                    // ifdatejiaban is true.
                    if (ifweeks(weeks, DBName))
                    {
                        if (ifdate(year, DBName))
                        {

                        }
                        else
                        {
                            i++;
                        }

                        if (ifdatejiaban(year, DBName))
                        {
                            i++;
                        }
                    }
                    else
                    {
                        if (ifdatejiaban(year, DBName))
                        {
                            i++;
                        }
                    }
                }
                else
                {
                    i++;
                }

            }
            return i;
        }//根据放假表及周期查询工作日天数


        //根据周几查询是否在放假表里
        public override bool ifdate(string weeks, string DBName)
        {
            bool bl = false;
            // The date is formatted into SelectHoliday1. The result is true only when a row comes
            // back and its first cell is not the text "0"; no row gives false.
            string SQL = string.Format(SelectHoliday1, EscapeSql(weeks));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(SQL).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0].ToString() == "0")
                {
                    bl = false;
                }
                else
                    bl = true;
            }
            return bl;
        }


        //根据当前周几查询周期里是否有 1  
        public override bool ifweeks(string weeks, string DBName)
        {
            // Starts as true, so a day counts as a cycle weekday when SelectWeeks returns no row.
            bool bl = true;
            string SQL = SelectWeeks;
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(SQL).Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Plain substring test: the weekday name from Week must appear somewhere in the
                // first cell of the cycle row.
                if (dt.Rows[0][0].ToString().Contains(weeks))
                {
                    bl = true;
                }
                else
                    bl = false;
            }

            return bl;
        }

        //时间转星期
        public override string Week(string days)
        {

            string[] Week ={ "周日", 
                         "周一", 
                         "周二", 
                         "周三", 
                         "周四", 
                         "周五",
                         "周六" };
            // DayOfWeek gives 0 for Sunday, so the array starts with 周日. DateTime.Parse reads the
            // text with the current culture and throws on a string it cannot read.
            string getWeek = Week[Convert.ToInt32(DateTime.Parse(days).DayOfWeek)];
            return getWeek;
        }

        // 查询周期定义
        public override string GetZHOUQI(string DBName)
        {
            // "0" is both the default and the signal GetWorkDay uses to return 0 at once.
            string Zhouqi = "0";
            string SQL = SelectZHOUQI;
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(SQL.ToString()).Tables[0];
            if (dt.Rows.Count > 0)
            {
                Zhouqi = dt.Rows[0][0].ToString();
            }
            return Zhouqi;
        }


        public override System.Data.DataTable GetAttendanceList(string starttime, string endtime, string employee, string zt, int pagesize, int page, ref int count, string DBName)
        {
            string wheresqlcond = String.Empty;
            if (!string.IsNullOrEmpty(starttime) && !string.IsNullOrEmpty(endtime))
            {

                // Each clause starts with " and", so the count template must already hold a WHERE.
                // The end date gets " 23:59:59" appended, so punches through the end of the last
                // day are included.
                wheresqlcond = wheresqlcond + " and dt1.punchtime>='" + EscapeSql(starttime.ToString()) + "' and dt1.punchtime<='" + EscapeSql(endtime.ToString()) + " 23:59:59'";
            }

            if (!string.IsNullOrEmpty(employee))
            {
                // Employee and status filters are substring matches on workcode and typecode.
                wheresqlcond = wheresqlcond + " and emp.workcode like '%" + EscapeSql(employee) + "%'";
            }

            if (!string.IsNullOrEmpty(zt))
            {
                wheresqlcond = wheresqlcond + " and dt2.typecode like '%" + EscapeSql(zt) + "%'";
            }

            string countsql = string.Format(selectdt_countsql, wheresqlcond);

            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(countsql).Tables[0];
            // count is the number of rows in the whole unpaged result, not a page count.
            count = dt.Rows.Count;
            // ROWNUM paging treats page as a row offset: page=20, pagesize=10 selects row_num 21
            // through 30.
            string sql = "select a.rownum,a.employeename,a.starttime,a.endtime,a.punchtime,a.punchstate,a.WorkCode,a.note,a.positionaddress,a.mount,a.IsRefresh from (select * from (select  ROWNUM row_num,t2.* from(" + countsql + ")t2)  where row_num>=" + (page + 1) + " and row_num<=" + (page + pagesize) + ") a";


            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }


        public override System.Data.DataTable GetAttendanceStatisticsList(string starttime, string endtime, string employee, int pagesize, int page, ref int count, string DBName)
        {
            string wheresqlcond = String.Empty;
            if (!string.IsNullOrEmpty(starttime) && !string.IsNullOrEmpty(endtime))
            {
                // Here the first clause supplies " where" itself; the employee filter then picks "
                // where" or " and" depending on whether a date filter came first.
                wheresqlcond = wheresqlcond + " where  operationday>='" + EscapeSql(starttime.ToString()) + "' and operationday<='" + EscapeSql(endtime.ToString()) + "'";
            }

            if (!string.IsNullOrEmpty(employee))
            {
                wheresqlcond = wheresqlcond + (wheresqlcond.Length == 0 ? " where" : " and") + " emp.workcode like '%" + EscapeSql(employee) + "%'";
            }

            StringBuilder strSql = new StringBuilder();
            string tablename = SQLDBManger.getDbHelper(DBName).sqltoname(selectdt_sql, 0);
            // The delete statement runs only when sqltoname reports that the first table in
            // selectdt_sql is tfh_statistics. The insert below then refills tfh_statistics before
            // it is counted and read.
            if (tablename == "tfh_statistics")
            {
                strSql = new StringBuilder();
                strSql.Append(dt_execDelete);
                SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());
            }

            strSql = new StringBuilder();
            strSql.Append(selectInsert_sql);
            int rowsAffected = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());

            string countsql = String.Format(FinaCountAttendanceTips, wheresqlcond);
            // The total comes from the first cell of FinaCountAttendanceTips with the filter
            // inserted.
            count = Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(countsql));

            // TOP-based paging also uses page as an offset: it skips the first page timenumbers in
            // ascending order and takes the next pagesize rows.
            string sql = "select top " + pagesize + " t.* from tfh_statistics t where t.timenumber not in (select top " + page + " timenumber from tfh_statistics order by timenumber) order  by t.timenumber ";

            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        public override System.Data.DataTable GetAttendanceStatLat(string employeeid, string starttime, string DBName)
        {
            DataTable retDataTable = new DataTable();
            StringBuilder strSql=new StringBuilder();
            strSql.Append(sklectfhSQL);
            // employeeid and starttime are checked with .Length, so passing null throws
            // NullReferenceException; pass an empty string to skip a filter.
            if (employeeid.Length!=0)
            {
                strSql.Append(" and u.employeeid='" + EscapeSql(employeeid) + "' ");
            }
            if (starttime.Length!=0)
            {
                // A value longer than 10 characters is read with a time part; a plain yyyy-mm-dd
                // value, exactly 10 characters, uses the date-only mask.
                if(starttime.Length > 10)
                {
                    strSql.Append(" and f.operationday = to_date('" + EscapeSql(starttime) + "','yyyy-mm-dd hh24:mi:ss') ");
                }
                else
                strSql.Append(" and f.operationday = to_date('" + EscapeSql(starttime) + "','yyyy-mm-dd') ");
            }
            // Closes the subquery opened in sklectfhSQL and groups per employee, so the filters
            // above must come before this line.
            strSql.Append(") m group by m.employeeid,m.employeename ");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        //根据周几查询是否在放假表里 返回日期
        public override string ifdatecount(string weeks, string DBName)
        {
            string str = "";
            // Returns an empty string when SelectHoliday finds no row for the value.
            string SQL = string.Format(SelectHoliday, EscapeSql(weeks));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(SQL).Tables[0];
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    str = "',' + A.holidays + '" + dt.Rows[i]["holidays"].ToString();
                }
                str = str.Substring(0);
            }
            return str;
        }

        //查询假表里加班对应的日期
        public override bool ifdatejiaban(string weeks, string DBName)
        {
            bool bl = false;
            // Returns true when SelectHoliday1 yields a row whose first cell is not "0", and false
            // when there is no row.
            string SQL = string.Format(SelectHoliday1, EscapeSql(weeks));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(SQL).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0].ToString() == "0")
                {
                    bl = false;
                }
                else
                    bl = true;
            }
            return bl;
        }

        #region    拍照查询

        /// <summary>
        /// 获取账套数据
        /// </summary>
        public override DataTable GetUserDataTable(string DBName)
        {
            // Runs SelectuserSQL unchanged and returns its first table.
            string sql = SelectuserSQL;
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return dt;
        }

        /// <summary>
        /// 拍照查询
        /// </summary>
        public override DataTable GetPhotoQueryList(string bdate, string edate, string etypeid, string btypeid, string imagetype, string chk1, int pagesize, int page, ref int count, string DBName)
        {
            string wheresql = "";
            // Each non-empty argument adds its own escaped template fragment; empty or null
            // arguments add nothing, so with no filters wheresql stays empty.
            if (!string.IsNullOrEmpty(bdate))
            {
                wheresql = string.Format(Selectwheresql_bdate, EscapeSql(bdate));
            }
            if (!string.IsNullOrEmpty(edate))
            {
                wheresql = wheresql + string.Format(Selectwheresql_edate, EscapeSql(edate));
            }
            if (!string.IsNullOrEmpty(btypeid))
            {
                wheresql = wheresql + string.Format(Selectwheresql_btypeid, EscapeSql(btypeid));
            }
            if (!string.IsNullOrEmpty(etypeid))
            {
                wheresql = wheresql + string.Format(Selectwheresql_etypeid, EscapeSql(etypeid));
            }
            if (!string.IsNullOrEmpty(imagetype))
            {
                wheresql = wheresql + string.Format(Selectwheresql_imagetype, EscapeSql(imagetype));
            }
            string truestate = string.Empty;
            // Only the exact text "true" selects Selecttruestate0; anything else, including null,
            // selects Selecttruestate_1.
            if (chk1 == "true")
            {
                truestate = Selecttruestate0;
            }
            else
                truestate = Selecttruestate_1;

            // truestate is inserted twice in the query, and the row window runs from page+1 to
            // page+pagesize, so page is a row offset as in the attendance list.
            string sql = Selectsql1 + truestate + Selectsql2 + wheresql + Selectsql_ext + truestate + Selectsql_ext1 + (page + 1) + Selectsql_ext2 + (page + pagesize);
            string countsql = Selectcountsql + truestate + Selectsql2 + wheresql + Selectsql_ext + truestate;
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(countsql).Tables[0];
            // count comes from the row count of the unpaged query, which shares the same filters
            // and state text.
            count = dt.Rows.Count;
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 查询图片路径
        /// </summary>
        public override DataTable GetPhotoQueryUrl(string bdate, string edate, string etypeid, string btypeid, string imagetype, string chk1, string DBName)
        {
            // Filters are built the same way as in GetPhotoQueryList and passed to Selectsql1_1
            // with no paging, so every matching row is returned.
            string wheresql = "";
            if (!string.IsNullOrEmpty(bdate))
            {
                wheresql = string.Format(Selectwheresql_bdate, EscapeSql(bdate));
            }
            if (!string.IsNullOrEmpty(edate))
            {
                wheresql = wheresql + string.Format(Selectwheresql_edate, EscapeSql(edate));
            }
            if (!string.IsNullOrEmpty(btypeid))
            {
                wheresql = wheresql + string.Format(Selectwheresql_btypeid, EscapeSql(btypeid));
            }
            if (!string.IsNullOrEmpty(etypeid))
            {
                wheresql = wheresql + string.Format(Selectwheresql_etypeid, EscapeSql(etypeid));
            }
            if (!string.IsNullOrEmpty(imagetype))
            {
                wheresql = wheresql + string.Format(Selectwheresql_imagetype, EscapeSql(imagetype));
            }
            string truestate = string.Empty;
            if (chk1 == "true")
            {
                truestate = Selecttruestate0;
            }
            else
                truestate = Selecttruestate_1;
            string sql = string.Format(Selectsql1_1, wheresql);

            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        #endregion

        #region bs

        /// <summary>
        /// 查唯一照片类型
        /// </summary>
        public override DataTable ImageType(string DBName)
        {
            string sql = string.Format(SelectImageType);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 更新照片类型状态
        /// </summary>
        public override bool UpdateImgType(string isstop, string typeusercode, string DBName)
        {
            // Returns true when at least one uftImagetype row is updated.
            string sql = string.Format(UpdateImgTypeClick_sql, EscapeSql(isstop), EscapeSql(typeusercode));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;
        }

        /// <summary>
        /// 添加新照片类型
        /// </summary>
        public override bool AddImgType(string typename, string DBName)
        {
            string select_sql = "select max(TypeID) from uftImagetype";
            // TypeID values must be a three-character prefix followed by digits, or int.Parse
            // below throws. For example, max "imt007" gives 7+1=8.
            string maxid = SQLDBManger.getDbHelper(DBName).GetFirstCell(select_sql).ToString();
            string newid = string.Empty;
            int j = int.Parse(maxid.Substring(3)) + 1;
            // Numbers below 10 are padded to three digits, so 8 becomes "imt008". From 10 up, the
            // plain number is appended.
            if (j < 10) maxid = "00" + j;
            newid = "imt" + (j < 10 ? maxid : j.ToString());
            // The new id goes into both TypeID and typeusercode. The row starts with bortype 1 and
            // bstop 0.
            string sql = string.Format("insert into uftImagetype  (TypeID,typename,typeusercode,bortype,bstop,endFileName) values ('{0}','{1}','{0}',1,0,'')", newid, EscapeSql(typename));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;
        }

        /// <summary>
        /// 判断是否与库中的照片类型重名
        /// </summary>
        public override bool IsImgType(string typename, string DBName)
        {
            string sql = string.Format("select count(*) from uftImagetype where BorType=1 and typename='{0}'", EscapeSql(typename));
            DataTable retDataTable = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            // The unboxing cast needs the provider to return count(*) as Int32; any other numeric
            // type throws InvalidCastException.
            return (int)retDataTable.Rows[0][0] > 0 ? true : false;
        }

        /// <summary>
        /// 修改照片类型名称
        /// </summary>
        public override bool UpdataTypeName(string typename, string num, string DBName)
        {
            //验证 照片类型是否已经与库中的照片类型重复名称
            if (IsImgType(typename, DBName))
            {
                // A name already used by a BorType=1 row blocks the rename, and false is returned
                // without an update.
                return false;
            }

            // num selects the row by TypeID and is also written into Remark3.
            string sql = string.Format("update uftImagetype set typename='{0}',Remark3='{1}' where TypeID= '{1}'", EscapeSql(typename), EscapeSql(num));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;
        }
        #endregion


        public override bool deleteImgData(string BillId, string typeid, string DBName)
        {
            // Deletes image rows that match both the bill and the image type. Returns true when at
            // least one row was removed.
            string sql = string.Format("delete uftImageInfo where BillId='{0}' and ImageType='{1}'", EscapeSql(BillId), EscapeSql(typeid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;
        }


    }
}
