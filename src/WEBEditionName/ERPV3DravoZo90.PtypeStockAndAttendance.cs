/*
 * These methods keep product price alerts for a business party, export a product stock report,
 * keep a list of employee logins, and save attendance and location settings. Each one builds SQL
 * text from fragments held in ConfigHelper and StringTable, runs it on the database named by
 * DBName through SQLDBManger.getDbHelper, and returns a DataTable, an affected-row count or a flag
 * for "more than zero rows". Most string inputs pass through EscapeSqlLiteral before they are
 * joined into the SQL. SaveAttendanceData and UpdateLatitudeLongitude run the same count query and
 * use it to choose between two statements.
 */
using System;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Data;
using System.Data.SQLite;
using DBUtility;
using Model;
using Aspose.Cells;
using System.Web;
using ICSharpCode.SharpZipLib.Zip;
using Support;
namespace DBUtility.WEBEditionName
{
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {
        /// <summary>
        /// 获取业务员商品价格提醒
        /// </summary>
        public override DataTable GetCusPtypeAlarmSet(string btypeid, string ptypeid, string DBName)
        {
            // Both inputs are escaped whole. So ptypeid is split later on ';' and ',' in its
            // escaped form.
            btypeid = EscapeSqlLiteral(btypeid);
            ptypeid = EscapeSqlLiteral(ptypeid);
            //判断是否有此用户，没有则添加
            string cusid = DBUtils.GetQueryString(ConfigHelper.WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql1, btypeid, "2");      //客户表查询
            // The lookup runs even when btypeid is empty; only the later filter fragment depends
            // on it being non-empty.
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(cusid).Tables[0];
            string AlarmSetID = String.Empty;
            if (dt.Rows.Count > 0)
            {
                // When several rows match, only the first row's ID is used. This ID ties the
                // detail rows written below to this party.
                AlarmSetID = dt.Rows[0][StringTable.GetString2(226515)].ToString();
            }
            else
            {
                // No existing row, so a new ID is generated and a row holding it and btypeid is
                // written first. The detail rows inserted later can then refer to AlarmSetID.
                AlarmSetID = GenerateId();
                string cusAlarmSet_sql =ConfigHelper.WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql2 + AlarmSetID + ConfigHelper.GetQueryString_Str + btypeid;
                cusAlarmSet_sql += ConfigHelper.WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql3;
                int n = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(cusAlarmSet_sql);
            }
            string temp = "";
            // temp stays empty when btypeid is null or empty, so the final list query is formatted
            // with an empty filter piece.
            if (!string.IsNullOrEmpty(btypeid))
            {
                temp = DBUtils.GetQueryString(ConfigHelper.WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql4, btypeid, ConfigHelper.GetQueryString_BData2());
            }
            string sql = string.Empty;
            string sql2 = string.Empty;
            DataTable tab = new DataTable();
            // With no product list, nothing is written and the current alert rows are returned as
            // they stand.
            if (string.IsNullOrEmpty(ptypeid))
            {
                sql2 = string.Format(ConfigHelper.WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql5, temp);
                tab = SQLDBManger.getDbHelper(DBName).Query(sql2).Tables[0];
                return tab;
            }
            else
            {
                // ptypeid is a ';'-separated list whose entries each start with an id ended by the
                // first ','. For example, "A1,x;B2,y" yields pids "A1" then "B2". An entry with no
                // ',', including the empty entry left by a trailing ';', makes IndexOf return -1,
                // and Substring then throws ArgumentOutOfRangeException.
                string[] ptypeidstr = ptypeid.Split(';');
                for (int i = 0; i < ptypeidstr.Length; i++)
                {
                    string pid = ptypeidstr[i].Substring(0, ptypeidstr[i].IndexOf(','));
                    // A pid equal to the sql6 value adds the sql7 fragment formatted with 0
                    // instead of the pid. Other pids use sql8 when they are the first entry and
                    // sql9 after that. If the first entry matches sql6, no sql8 fragment is added
                    // at all.
                    if (pid == ConfigHelper.WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql6)
                    {
                        sql = sql + string.Format(ConfigHelper.WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql7, 0);
                    }
                    else
                    {
                        if (i == 0)
                        {
                            sql = sql + string.Format(ConfigHelper.WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql8, pid);
                        }
                        else
                        {
                            sql = sql + string.Format(ConfigHelper.WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql9, pid);
                        }
                    }
                }

                // The joined product fragments and btypeid make up one query. Each row it returns
                // becomes one inserted detail row below.
                sql2 = string.Format(ConfigHelper.WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql10, sql, btypeid);
                DataTable thedate = SQLDBManger.getDbHelper(DBName).Query(sql2).Tables[0];
                if (thedate.Rows.Count > 0)
                {
                    string CusPtypeAlarmSetvalue = string.Empty;
                    // For every returned row, a statement built from sql11, AlarmSetID, the
                    // separator, that row's sql12 column and sql13 is appended to one batch. For
                    // two rows the batch holds two statements, sent in one ExcueNoQuery call. With
                    // no rows, nothing is executed.
                    for (int i = 0; i < thedate.Rows.Count; i++)
                    {
                        string cusPtypeAlarmSet_sql = CusPtypeAlarmSetvalue;
                        cusPtypeAlarmSet_sql = cusPtypeAlarmSet_sql + ConfigHelper.WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql11 + AlarmSetID+ConfigHelper.GetQueryString_Str;
                        cusPtypeAlarmSet_sql = cusPtypeAlarmSet_sql + thedate.Rows[i][ConfigHelper.WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql12].ToString() + ConfigHelper.WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql13;
                        CusPtypeAlarmSetvalue = cusPtypeAlarmSet_sql;
                    }
                    int n = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(CusPtypeAlarmSetvalue);
                }
                // This is the same final query as the empty-ptypeid path, so the returned table
                // includes any rows just inserted.
                sql2 = string.Format(ConfigHelper.WEBEditionName_DravoZo90_GetCusPtypeAlarmSet_sql5, temp);
                tab = SQLDBManger.getDbHelper(DBName).Query(sql2).Tables[0];
                return tab;
            }
        }

        /// <summary>
        /// 导出Excel报表
        /// </summary>
        public override DataTable GetExcelPtypeStock(string StartTime, string EndTime, string cusid, string empid, string DBName)
        {
            StringBuilder sql = new StringBuilder();
            // Each filter is added only when its input is non-empty, through DBUtils.AddSql with
            // the escaped value and the GetQueryString_Str2 closing piece. If all four are empty,
            // condition stays empty and sql18 is appended with nothing after it.
            string condition = "";
            if (!string.IsNullOrEmpty(StartTime))
            {
                condition = DBUtils.AddSql(condition, ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql19, EscapeSqlLiteral(StartTime), ConfigHelper.GetQueryString_Str2);
            }
            if (!string.IsNullOrEmpty(EndTime))
            {
                condition = DBUtils.AddSql(condition, ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql20, EscapeSqlLiteral(EndTime), ConfigHelper.GetQueryString_Str2);
            }
            if (!string.IsNullOrEmpty(cusid))
            {
                condition = DBUtils.AddSql(condition, ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql21, EscapeSqlLiteral(cusid), ConfigHelper.GetQueryString_Str2);
            }
            if (!string.IsNullOrEmpty(empid))
            {
                condition = DBUtils.AddSql(condition, ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql22, EscapeSqlLiteral(empid), ConfigHelper.GetQueryString_Str2);
            }

            // The fragments form one statement in fixed order. The filter text goes right after
            // sql18, before sql23 to sql28, so reordering these Append calls would move the
            // condition to the wrong place in the query.
            sql.Append(ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql1);
            sql.Append(ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql2);
            sql.Append(ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql3);
            sql.Append(ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql4);
            sql.Append(ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql5);
            sql.Append(ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql6);
            sql.Append(ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql7);
            sql.Append(ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql8);
            sql.Append(ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql9);
            sql.Append(ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql10);
            sql.Append(ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql11);
            sql.Append(ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql12);
            sql.Append(ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql13);
            sql.Append(ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql14);
            sql.Append(ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql15);
            sql.Append(ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql16);
            sql.Append(ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql17);
            // Three StringTable pieces sit between the sql17 and sql18 configuration fragments and
            // are part of the same statement.
            sql.Append(StringTable.GetString2(222105));
            sql.Append(StringTable.GetString2(222315));
            sql.Append(StringTable.GetString2(222519));
            sql.Append(ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql18 + condition);
            sql.Append(ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql23);
            sql.Append(ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql24);
            sql.Append(ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql25);
            sql.Append(ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql26);
            sql.Append(ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql27);
            sql.Append(ConfigHelper.WEBEditionName_DravoZo90_GetExcelPtypeStock_sql28);

            // Only the first result table is returned. Any rows from further statements in the
            // batch are dropped.
            DataTable table = SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
            return table;
        }

        

        /// <summary>
        /// 商品价格提示维护，编辑或删除
        /// </summary>
        public override int UpdatePtypeAlarmSetValue(string btypeid, string fieldValue, string fieldValue2, string type, string billnumberid, string DBName)
        {
            btypeid = EscapeSqlLiteral(btypeid);
            fieldValue = EscapeSqlLiteral(fieldValue);
            fieldValue2 = EscapeSqlLiteral(fieldValue2);
            billnumberid = EscapeSqlLiteral(billnumberid);
            string sql = "";
            // type chooses among three statements. The sql13 branch writes both fieldValue and
            // fieldValue2, while the other two write only fieldValue. All three limit the change
            // by btypeid and billnumberid.
            if (type == ConfigHelper.WEBEditionName_DravoZo90_UpdatePtypeAlarmSetValue_sql13)
            {
                sql = ConfigHelper.WEBEditionName_DravoZo90_UpdatePtypeAlarmSetValue_sql14 + fieldValue + ConfigHelper.WEBEditionName_DravoZo90_UpdatePtypeAlarmSetValue_sql15 + fieldValue2 + ConfigHelper.WEBEditionName_DravoZo90_UpdatePtypeAlarmSetValue_sql16 + btypeid + ConfigHelper.WEBEditionName_DravoZo90_UpdatePtypeAlarmSetValue_sql17 + billnumberid + ConfigHelper.GetQueryString_BData();
            }
            else if (type == ConfigHelper.WEBEditionName_DravoZo90_UpdatePtypeAlarmSetValue_sql18)
            {
                sql = ConfigHelper.WEBEditionName_DravoZo90_UpdatePtypeAlarmSetValue_sql19 + fieldValue + ConfigHelper.WEBEditionName_DravoZo90_UpdatePtypeAlarmSetValue_sql16 + btypeid + ConfigHelper.WEBEditionName_DravoZo90_UpdatePtypeAlarmSetValue_sql17 + billnumberid + ConfigHelper.GetQueryString_BData();
            }
            else if (type == ConfigHelper.WEBEditionName_DravoZo90_UpdatePtypeAlarmSetValue_sql20)
            {
                sql = ConfigHelper.WEBEditionName_DravoZo90_UpdatePtypeAlarmSetValue_sql21 + fieldValue + ConfigHelper.WEBEditionName_DravoZo90_UpdatePtypeAlarmSetValue_sql16 + btypeid + ConfigHelper.WEBEditionName_DravoZo90_UpdatePtypeAlarmSetValue_sql17 + billnumberid + ConfigHelper.GetQueryString_BData();
            }
            // If type matches none of the three values, sql is still the empty string and that
            // empty command is what gets passed to ExcueNoQuery. The return value is the helper's
            // affected-row count.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }
        /// <summary>
        /// 删除
        /// </summary>
        public override bool DelCusPtypeAlarmSet(string btypeid, string billnumberid, string DBName)
        {
            // The row is chosen by both billnumberid and btypeid, each escaped, followed by the
            // shared GetQueryString_BData tail.
            string sql = ConfigHelper.WEBEditionName_DravoZo90_DelCusPtypeAlarmSet_sql1 + EscapeSqlLiteral(billnumberid) + ConfigHelper.WEBEditionName_DravoZo90_DelCusPtypeAlarmSet_sql2 + EscapeSqlLiteral(btypeid) + ConfigHelper.GetQueryString_BData();
            // Returns true only when at least one row was affected; a call that matches nothing
            // returns false.
            return (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql)) > 0 ? true : false;
        }
        /// <summary>
        /// 检查该业务员是否存在提醒表
        /// </summary>
        public override DataTable CheckCusPtypeAlarmSet(string btypeid, string DBName)
        {
            // The caller decides from the returned row count whether an alert set exists for this
            // btypeid.
            string sql = string.Format(ConfigHelper.WEBEditionName_DravoZo90_CheckCusPtypeAlarmSet_sql, EscapeSqlLiteral(btypeid));
            DataTable thedata = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return thedata;
        }


        /// <summary>
        /// 获取员工列表
        /// </summary>
        public override DataTable GetPersonList(string DBName)
        {
            string sql = ConfigHelper.WEBEditionName_DravoZo90_GetPersonList_sql;
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 是否存在角色人员
        /// </summary>
        public override int IsHavePerson(string LoginID, string DBName)
        {
            // Returns the number of matching rows rather than a flag, so 0 means no matching
            // login.
            string sql = DBUtils.GetQueryString(ConfigHelper.WEBEditionName_DravoZo90_IsHavePerson_sql,EscapeSqlLiteral(LoginID),ConfigHelper.GetQueryString_BData());
            DataTable thedate = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return thedate.Rows.Count;
        }
        /// <summary>
        /// 保存员工登陆信息
        /// </summary>
        public override int SavePersonData(string[] LoginID, string[] LoginName, string DBName)
        {
            StringBuilder sql = new StringBuilder();
            // LoginName is read at the same index as LoginID. A LoginName array shorter than
            // LoginID throws IndexOutOfRangeException before anything runs. Empty arrays produce
            // an empty batch.
            for (int i = 0; i < LoginID.Length; i++)
            {
                // For each login, a statement keyed by LoginID from sql1 comes first. Then a
                // second statement writes LoginID, LoginName and the current time, formatted with
                // the SavePersonData_sql5 pattern.
                sql.Append(DBUtils.GetQueryString(ConfigHelper.WEBEditionName_DravoZo90_SavePersonData_sql1, EscapeSqlLiteral(LoginID[i]), ConfigHelper.GetQueryString_BData()));
                sql.Append(ConfigHelper.WEBEditionName_DravoZo90_SavePersonData_sql2 + EscapeSqlLiteral(LoginID[i]) + ConfigHelper.WEBEditionName_DravoZo90_SavePersonData_sql3 + EscapeSqlLiteral(LoginName[i]) + ConfigHelper.WEBEditionName_DravoZo92_SavePersonData_sql4 + DateTime.Now.ToString(ConfigHelper.WEBEditionName_DravoZo92_SavePersonData_sql5) + ConfigHelper.WEBEditionName_DravoZo92_SavePersonData_sql6);
            }
            // All statements go to the database in one call, and the result is their combined
            // affected-row count.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString());
        }

        /// <summary>
        /// 删除登陆数据
        /// </summary>
        public override int DelPersonData(string LoginID, string DBName)
        {
            // The escaped LoginID is placed into the template with the GetQueryString_Str2 closing
            // piece; the return value is the affected-row count.
            string sql = DBUtils.GetQueryString(ConfigHelper.WEBEditionName_DravoZo90_DelPersonData_sql, EscapeSqlLiteral(LoginID), ConfigHelper.GetQueryString_Str2);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        #region 考勤部分
        /// <summary>
        /// 保存点到中的考勤数据
        /// </summary>
        public override bool SaveAttendanceData(string KaoqinWeeks, string KaoqinBeginTime, string KaoqinEndTime, string KaoqinLAteTime,
             string KaoqinLAteTime2, string KaoqinoverTime, string KaoqinoverTime2, string Kaoqincompanyaddress,
             string kaoqincompanylat, string Kaoqinrange, string ifPhoto, string DBName)
        {
            // All eleven setting values are escaped before either statement below is built.
            KaoqinWeeks = EscapeSqlLiteral(KaoqinWeeks);
            KaoqinBeginTime = EscapeSqlLiteral(KaoqinBeginTime);
            KaoqinEndTime = EscapeSqlLiteral(KaoqinEndTime);
            KaoqinLAteTime = EscapeSqlLiteral(KaoqinLAteTime);
            KaoqinLAteTime2 = EscapeSqlLiteral(KaoqinLAteTime2);
            KaoqinoverTime = EscapeSqlLiteral(KaoqinoverTime);
            KaoqinoverTime2 = EscapeSqlLiteral(KaoqinoverTime2);
            Kaoqincompanyaddress = EscapeSqlLiteral(Kaoqincompanyaddress);
            kaoqincompanylat = EscapeSqlLiteral(kaoqincompanylat);
            Kaoqinrange = EscapeSqlLiteral(Kaoqinrange);
            ifPhoto = EscapeSqlLiteral(ifPhoto);
            string sql1 = ConfigHelper.WEBEditionName_DravoZo90_SaveAttendanceData_sql;
            // The count query must return at least one row. Rows[0] throws
            // IndexOutOfRangeException on an empty result. The first cell is compared as the
            // string "0", so a zero count formatted any other way takes the second branch.
            DataTable tempdata = SQLDBManger.getDbHelper(DBName).Query(sql1).Tables[0];
            if (tempdata.Rows[0][0].ToString()=="0")
            {
                // The values are joined in the order Weeks, EndTime, LateTime, LateTime2,
                // overTime, overTime2, address, lat, BeginTime, timestamp, range, ifPhoto.
                // BeginTime comes after lat, so each configuration fragment must fit the value
                // that follows it. The timestamp uses the SaveAttendanceData_sql11 pattern.
                string sql = ConfigHelper.WEBEditionName_DravoZo90_SaveAttendanceData_sql1 + KaoqinWeeks + ConfigHelper.WEBEditionName_DravoZo90_SaveAttendanceData_sql2 + KaoqinEndTime + ConfigHelper.WEBEditionName_DravoZo90_SaveAttendanceData_sql3 + KaoqinLAteTime + ConfigHelper.WEBEditionName_DravoZo90_SaveAttendanceData_sql4 + KaoqinLAteTime2
                           + ConfigHelper.WEBEditionName_DravoZo90_SaveAttendanceData_sql5 + KaoqinoverTime + ConfigHelper.WEBEditionName_DravoZo90_SaveAttendanceData_sql6 + KaoqinoverTime2 + ConfigHelper.WEBEditionName_DravoZo90_SaveAttendanceData_sql7+ Kaoqincompanyaddress +
                           ConfigHelper.WEBEditionName_DravoZo90_SaveAttendanceData_sql8 + kaoqincompanylat + ConfigHelper.WEBEditionName_DravoZo90_SaveAttendanceData_sql9 + KaoqinBeginTime + ConfigHelper.WEBEditionName_DravoZo90_SaveAttendanceData_sql10 + DateTime.Now.ToString(ConfigHelper.WEBEditionName_DravoZo90_SaveAttendanceData_sql11) + ConfigHelper.WEBEditionName_DravoZo90_SaveAttendanceData_sql12
                           + Kaoqinrange + ConfigHelper.WEBEditionName_DravoZo97_SaveAttendanceData_sql13 + ifPhoto + ConfigHelper.WEBEditionName_DravoZo97_SaveAttendanceData_sql14;

                return (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false);
            }
            else
            {
                // The values come in the same order as the zero-count statement. This one adds a
                // StringTable piece before the timestamp, takes the time format from
                // SavePersonData_sql5, and ends with GetQueryString_BData2.
                string sql = ConfigHelper.WEBEditionName_DravoZo97_SaveAttendanceData_sql15 + KaoqinWeeks + ConfigHelper.WEBEditionName_DravoZo97_SaveAttendanceData_sql16 + KaoqinEndTime + ConfigHelper.WEBEditionName_DravoZo97_SaveAttendanceData_sql17
                    + KaoqinLAteTime + ConfigHelper.WEBEditionName_DravoZo97_SaveAttendanceData_sql18 + KaoqinLAteTime2
                    + ConfigHelper.WEBEditionName_DravoZo97_SaveAttendanceData_sql19 + KaoqinoverTime + ConfigHelper.WEBEditionName_DravoZo97_SaveAttendanceData_sql20 + KaoqinoverTime2 + ConfigHelper.WEBEditionName_DravoZo97_SaveAttendanceData_sql21 + Kaoqincompanyaddress +
                    ConfigHelper.WEBEditionName_DravoZo97_SaveAttendanceData_sql22 + kaoqincompanylat + ConfigHelper.WEBEditionName_DravoZo97_SaveAttendanceData_sql23 + KaoqinBeginTime + StringTable.GetString2(21908) + DateTime.Now.ToString(ConfigHelper.WEBEditionName_DravoZo92_SavePersonData_sql5) + ConfigHelper.WEBEditionName_DravoZo97_SaveAttendanceData_sql24
                    + Kaoqinrange + ConfigHelper.WEBEditionName_DravoZo97_SaveAttendanceData_sql26 + ifPhoto + ConfigHelper.GetQueryString_BData2();

                return (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false);
            }
        }
        /// <summary>
        /// 保存经纬度信息
        /// </summary>
        public override bool UpdateLatitudeLongitude(string DBName, string lonLat)
        {
            // Unlike the other methods, DBName comes first here. lonLat is escaped before being
            // formatted into either template.
            lonLat = EscapeSqlLiteral(lonLat);
            string sql = ConfigHelper.WEBEditionName_DravoZo90_SaveAttendanceData_sql;
            string sql2 = string.Empty;
            // This runs the same count query as SaveAttendanceData but reads it through
            // GetFirstCell and Convert.ToInt32. The two methods therefore pick their branches by
            // the same count: zero leads to one statement, anything greater leads to the other.
            if (Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sql)) > 0)
            {
                // With a count above zero, only lonLat goes into the sql15 template.
                sql2 = string.Format(ConfigHelper.WEBEditionName_DravoZo97_UpdateLatitudeLongitude_sql15, lonLat);
            }
            else
            {
                // With a count of zero, the sql27 template gets lonLat and the current time in the
                // SavePersonData_sql5 format.
                sql2 = string.Format(ConfigHelper.WEBEditionName_DravoZo97_UpdateLatitudeLongitude_sql27, lonLat, DateTime.Now.ToString(ConfigHelper.WEBEditionName_DravoZo92_SavePersonData_sql5));
            }
            // Returns true when the chosen statement affects at least one row.
            return (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql2) > 0 ? true : false);
        }
        #endregion

    }
}
