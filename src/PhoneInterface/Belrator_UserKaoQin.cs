/*
 * Records attendance sign-ins and sign-outs sent from a phone client, reads them back, and
 * attaches explanation text to them, all through SQL text run against the database that DbName
 * selects. SubmitUserKaoQin is the main write path. It calls GetIfQian, GetLoginid, Week, ifweeks,
 * ifdates or ifdatesjiaban, and ifloginids in that order as gates, and stops at the first one that
 * fails. It then reads the work times and today's minute thresholds to pick a State code for the
 * new row. GetUserKaoQinList and GetUserKaoQinState read those rows back, and SubmitKaoQinSay
 * updates today's row. Every value placed inside a quoted SQL literal goes through SqlText first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.SQLite;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// The class holds no state. Each query gets its helper from
    /// DBManager.SQLDBManger.getDbHelper(DbName) at the point of use, so the public methods do not
    /// depend on being called in any particular order.
    /// </summary>
    public class Belrator_UserKaoQin
    {
        public Belrator_UserKaoQin()
        { }
        #region 方法实现
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, for example
        /// O'Neil becomes O''Neil. A null input returns null, and string concatenation then turns
        /// it into an empty literal ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        public string Week()
        {
            // Convert.ToInt32(DayOfWeek) gives Sunday as 0 through Saturday as 6, so the array has
            // to start with Sunday. The result is the local day name that ifweeks searches for in
            // the stored weekday list.
            string[] weeks = { "周日", "周一", "周二", "周三", "周四", "周五", "周六" };
            string week = weeks[Convert.ToInt32(System.DateTime.Now.DayOfWeek)];
            return week;
        }
        /// <summary>
        /// 获取用户考勤记录列表-OK
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="LoginID"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <returns></returns>
        public DataTable GetUserKaoQinList(string DbName,string LoginID, string BeginDate,string EndDate,string OneSelf,string UseID,string State)
        {
            // Returns an empty table, not null, in two cases: when the IsRunProcedureuu check is
            // false, and when any exception is thrown, whose message is then dropped.
            DataTable dt = new DataTable();
            string str = "";
            try
            {
                bool isprocedure = false;
                StringBuilder strSql = new StringBuilder();
                string sign;
                sign = DateTime.Now.ToString("yyyy-MM-dd");
                string Where = "";
                // These parameters are passed only to the IsRunProcedureuu check. The list query
                // below is built as text, with the dates placed inside quoted literals.
                IDataParameter[] parameters =
                  {
                          new SqlParameter("@BeginDate",BeginDate),
                          new SqlParameter("@EndDate",EndDate)
                      };
                
                if (DBManager.SQLDBManger.getDbHelper(DbName).IsRunProcedureuu("NetOfficeKaoQin", parameters))
                {
                    isprocedure = true;
                }
                else
                {
                    isprocedure = false;
                }

                string state1 = "";
                string state2 = "";
                if (isprocedure)
                {
                    // Only the exact lowercase string "true" limits the list to the caller's own
                    // rows. Any other value lists the staff whose ManageUserID is LoginID,
                    // narrowed to one UserID when UseID is non-empty. A null UseID throws at
                    // ToString and ends up as an empty table.
                    if (OneSelf == "true")
                    {
                        Where = " and A.UserID='" + SqlText(LoginID) + "' ";
                    }
                    else
                    {
                        if (UseID.ToString() == "")
                        {
                            Where = " and A.UserID in (select UserID from Belrator_Staff where ManageUserID='"
                                + SqlText(LoginID) + "') ";
                        }
                        else
                        {
                            Where = " and A.UserID in (select UserID from Belrator_Staff where ManageUserID='"
                                + SqlText(LoginID) + "' and  UserID='" + SqlText(UseID) + "') ";
                        }
                    }
                    // An empty State adds no filter. "上班" (on duty) keeps State1 code 3 and "迟到"
                    // (late) keeps code 4. Any other text also adds no filter.
                    if (State == "")
                    {

                    }
                    else
                    {
                        if (State == "上班")
                        {
                            state1 = " and State1='3' ";
                        }
                        else if (State == "迟到")
                        {
                            state1 = " and [State1]='4' ";
                        }
                    }


                    strSql.Append(" SELECT [ID]      ");
                    strSql.Append(" ,[SingnType]      ");
                    strSql.Append(" ,A.[Time]      ");
                    strSql.Append(" ,A.UserID,B.UserName,B.Tel1      ");
                    strSql.Append(" ,A.State as State,C.name_State as State1     ");
                    strSql.Append(" ,A.State1 as State2,C1.name_State as StateName2     ");
                    strSql.Append(" ,[Longitude]      ");
                    strSql.Append(" ,[Latitude]      ");
                    strSql.Append(" ,[Address]      ");
                    strSql.Append(" ,[Distance]      ");
                    strSql.Append(" ,[Image1]      ");
                    strSql.Append(" ,[Image2]      ");
                    strSql.Append(" ,[Image3]      ");
                    strSql.Append(" ,[SAY]      ");
                    strSql.Append(" FROM Belrator_UserKaoQin A     ");
                    strSql.Append(" left join Belrator_Staff B on A.UserID=B.UserID      ");
                    // Codes are turned into display names through Belrator_KaoQinName. name_ID 1
                    // labels the State column and name_ID 2 labels State1. Because these are left
                    // joins, a code with no name still returns its row, with a null name.
                    strSql.Append(" left join Belrator_KaoQinName C on A.State=C.name_type and C.name_ID='1'     ");
                    strSql.Append(" left join Belrator_KaoQinName C1 on A.State1=C1.name_type and C1.name_ID='2'     ");
                    // Both ends of the range are inclusive, and the values are compared as
                    // written. The optional user and state filters are appended directly after the
                    // date range.
                    strSql.Append(" where A.Time>='" + SqlText(BeginDate) + "' and A.Time<='" + SqlText(EndDate) + "' " + Where + state1 + "");
                    // Rows are sorted by ccTime, the column that SubmitKaoQinSay fills with the
                    // explanation text.
                    strSql.Append(" order by ccTime desc ");
                    dt =  DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
                }
            }
            catch (Exception ex)
            {
                str = ex.Message;
            }
            return dt;
        }
        /// <summary>
        /// 提交考勤说明-OK
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="LoginID"></param>
        /// <param name="SignType"></param>
        /// <param name="Date"></param>
        /// <param name="SignID"></param>
        /// <param name="Say"></param>
        /// <returns></returns>
        public List<Model.JsonClass.ReturnList> SubmitKaoQinSay(string DbName, string LoginID, string SignType,string SignID,string Say,string Date)
        {
            string Success = "FALSE";
            string str = "";
            List<Model.JsonClass.ReturnList> li = new List<Model.JsonClass.ReturnList>();
            try
            {
                StringBuilder strSql = new StringBuilder();
                string sign;
                sign = DateTime.Now.ToString("yyyy-MM-dd");
                strSql.Append(" update [Belrator_UserKaoQin] ");
                // The Say text goes into ccTime and the Date argument goes into ccResult. Readers
                // of those columns have to follow this mapping.
                strSql.Append(" set ccTime='" + SqlText(Say) + "',ccResult='" + SqlText(Date) + "'");
                // Convert style 120 cut to 10 characters gives yyyy-mm-dd, so only rows whose Time
                // falls on the server's current date match. Every matching row for this user and
                // sign type is updated.
                strSql.Append(" where [UserID]='" + SqlText(LoginID) + "' and SingnType='" + SqlText(SignType) + "' and convert(nvarchar(10),Time,120)=convert(nvarchar(10),getDate(),120); ");

                // The result is "True" when at least one row changed and "FALSE" otherwise. An
                // exception also leaves "FALSE", with the message copied into MsgType and Detail.
                if (DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString()) > 0)
                {
                    Success = "True";
                }
                else
                {
                    Success = "FALSE";
                }

                li.Add(new Model.JsonClass.ReturnList
                {
                    Success = Success.ToString(),
                    MsgType = "",
                    Detail = ""
                });
            }
            catch (Exception ex)
            {
                str = ex.Message;
                li.Add(new Model.JsonClass.ReturnList
                {
                    Success = Success.ToString(),
                    MsgType = ex.Message,
                    Detail = ex.Message
                });
            }
            return li;
        }
        /// <summary>
        /// 获取当前状态-OK
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="LoginID"></param>
        /// <returns></returns>
        public DataTable GetUserKaoQinState(string DbName,string LoginID)
        {
            DataTable dt = new DataTable();
            string str = "";
            try
            {
                StringBuilder strSql = new StringBuilder();
                string sign;
                sign = DateTime.Now.ToString("yyyy-MM-dd");
                // datediff in seconds divided by 3600 is integer division, so the Minutes column
                // holds whole elapsed hours. For example, 5400 seconds gives 1. ifState is the
                // constant 2.
                strSql.Append(" SELECT *,(FLOOR(datediff(s,Time,GetDate())/3600)) as Minutes,2 as ifState , ");
                // For a row dated today, the Day parts are equal, so days is 1.
                strSql.Append(" 1+(Day(Time)-Day(getDate())) as days ");
                strSql.Append(" FROM [LorvaRix2].[dbo].[Belrator_UserKaoQin] where [ID]=( ");
                strSql.Append(" SELECT MAX([ID]) as [ID] FROM [LorvaRix2].[dbo].[Belrator_UserKaoQin] ");
                // A row is returned only when the user has exactly two rows dated today, counting
                // both sign types. In that case the row with the highest ID is chosen. With one
                // row, or three or more, the table is empty.
                strSql.Append(" where [UserID]='" + SqlText(LoginID) + "' "
                    + " and 2=(SELECT Count(*) FROM [LorvaRix2].[dbo].Belrator_UserKaoQin where convert(nvarchar(10),Time,120)=convert(nvarchar(10),getDate(),120) and UserID='" + SqlText(LoginID) + "') ");
                strSql.Append(" and convert(nvarchar(10),Time,120)=convert(nvarchar(10),getDate(),120) ");
                strSql.Append("GROUP BY  [UserID])");

                // Query failures are swallowed, so callers receive an empty table and cannot tell
                // it apart from "no result".
                dt =  DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
            }
            catch (Exception ex)
            {
                str = ex.Message;
            }
            return dt;
        }
        /// <summary>
        /// 提交考勤-OK
        /// </summary> 
        /// <param name="EditionName"></param>
        /// <param name="DbName"></param>
        /// <param name="LoginID"></param>
        /// <param name="SignType"></param>
        /// <param name="Longitude"></param>
        /// <param name="Latitude"></param>
        /// <param name="Address"></param>
        /// <param name="Distance"></param>
        /// <param name="Image1"></param>
        /// <param name="Image2"></param>
        /// <param name="Image3"></param>
        /// <param name="SAY"></param>
        /// <param name="PhoneNum"></param>
        /// <returns></returns>
        public List<Model.JsonClass.ReturnList> SubmitUserKaoQin(string DbName,string EditionName,string LoginID, string SignType, string Longitude,string Latitude,string Address,string Distance,string
            Image1,string Image2,string Image3,string SAY,string PhoneNum)
        {
            string Success = "FALSE";
            string str = "";
            List<Model.JsonClass.ReturnList> li = new List<Model.JsonClass.ReturnList>();
            try
            {
                StringBuilder strSql = new StringBuilder();
                string sign;
                sign = DateTime.Now.ToString("yyyy-MM-dd");
                string Weekd = DateTime.Now.ToString("yyyy-MM-dd");
                string Date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                string state = "";
                
                // A second sign of the same type on the same date is refused. GetIfQian matches on
                // the Datetime column, which the insert below fills with sign.
                if (GetIfQian(DbName,sign, LoginID,SignType))
                {
                    li.Add(new Model.JsonClass.ReturnList
                    {
                        Success = "FALSE",
                        MsgType = "",
                        Detail = SignType==("1")?"您已签到上班":"您已签到下班"
                    });
                    return li;
                }
                DataTable dt = new DataTable();
                // If the newest earlier row for this phone number exists and its first column
                // differs from LoginID, the call stops with Success "0". When there is no earlier
                // row, the check is skipped.
                dt = GetLoginid(DbName,PhoneNum,sign);
                if (dt.Rows.Count > 0)
                {
                    if (dt.Rows[0][0].ToString() != LoginID)
                    {
                        li.Add(new Model.JsonClass.ReturnList
                        {
                            Success = "0",
                            MsgType = "",
                            Detail = "手机号码已激活过("+dt.Rows[0]["名字"]+")的系统，请先解除绑定！"
                        });
                        return li;
                    }
                }
                else
                {
                  
                }
                // A day whose name is not in the stored weekday list passes only when
                // ifdatesjiaban returns true. A listed day is refused when ifdates returns true.
                // Both helpers look up today's date string, and both refusals return Success "2".
                string week = Week();
                if(!ifweeks(DbName,week))
                {
                    if(!ifdatesjiaban(DbName,sign))
                    {
                        li.Add(new Model.JsonClass.ReturnList
                        {
                            Success = "2",
                            MsgType = "",
                            Detail = "未处于系统设置签到日期"
                        });
                        return li;
                    }

                }
                else
                {
                    if (ifdates(DbName, sign))
                    {
                        li.Add(new Model.JsonClass.ReturnList
                        {
                            Success = "2",
                            MsgType = "",
                            Detail = "未处于系统设置签到日期"
                        });
                        return li;
                    }
                }
                // A login that has no row in Belrator_KaoqinloginIDs, or whose first column is
                // "1", is refused with Success "5".
                if (!ifloginids(DbName, LoginID))
                {
                    li.Add(new Model.JsonClass.ReturnList
                    {
                        Success = "5",
                        MsgType = "",
                        Detail = "您没有签到权限"
                    });
                    return li;
                }

                DateTime d0 = System.DateTime.Parse((DateTime.Now).ToString("yyyy-MM-dd"));
                DateTime d1= System.DateTime.Parse((DateTime.Now).ToString("yyyy-MM-dd"));
             
                // Only the first BelratorWeek row supplies the work times. An empty table stops
                // the call with Success "2515978" and nothing is inserted.
                string str1 = "select  WorkStartTime,WorkEndTime from BelratorWeek";
                DataTable dt1 =  DBManager.SQLDBManger.getDbHelper(DbName).Query(str1).Tables[0];
                if (dt1.Rows.Count > 0)
                {
                    d0 = System.DateTime.Parse(dt1.Rows[0]["WorkStartTime"].ToString());
                    // The round trip through "yyyy-MM-dd" drops the time of day, so d0 and d1
                    // become midnight of the stored dates.
                    d0 = System.DateTime.Parse(((d0).ToString("yyyy-MM-dd")));
                    d1 = System.DateTime.Parse(dt1.Rows[0]["WorkEndTime"].ToString());
                    d1 = System.DateTime.Parse(((d1).ToString("yyyy-MM-dd")));
                }
                else
                {
                    li.Add(new Model.JsonClass.ReturnList
                    {
                        Success = "2515978",
                        MsgType = "",
                        Detail = "无上下班时间，请检查一下"
                    });
                    return li;
                }
                int start_time=0; //上班
                int end_time = 0; //上班
                int start_off = 0; //下班
                int end_off = 0; //下班
                // Today's thresholds come from the first Belrator_AttendanceDays row dated today,
                // in minutes. An empty column or no row leaves 0. A non-numeric value makes
                // int.Parse throw, and the catch below turns that into Success "FALSE".
                string jiaban = "select * from Belrator_AttendanceDays where Datediff(D,Time,getDate()) = 0;";
                DataTable jiaban1 = DBManager.SQLDBManger.getDbHelper(DbName).Query(jiaban).Tables[0];
                if (jiaban1.Rows.Count>0){
                    if (!string.IsNullOrEmpty(jiaban1.Rows[0]["startTime"].ToString()))
                        start_time = int.Parse(jiaban1.Rows[0]["startTime"].ToString());
                    if (!string.IsNullOrEmpty(jiaban1.Rows[0]["endTime"].ToString()))
                        end_time = int.Parse(jiaban1.Rows[0]["endTime"].ToString());

                    if (!string.IsNullOrEmpty(jiaban1.Rows[0]["offtime"].ToString()))
                        start_off = int.Parse(jiaban1.Rows[0]["offtime"].ToString());
                    if (!string.IsNullOrEmpty(jiaban1.Rows[0]["offendTime"].ToString()))
                        end_off = int.Parse(jiaban1.Rows[0]["offendTime"].ToString());
                }
                // State codes are 3 for normal, 4 for late and 5 for absent. When d0 is not
                // earlier than today, the sign-in is normal without any threshold check.
                if (SignType == ("1"))  //上班
                {
                    if (System.DateTime.Compare(System.Convert.ToDateTime(d0), System.Convert.ToDateTime(Weekd)) < 0)
                    {
                        TimeSpan stime = new TimeSpan(d0.Ticks);
                        d0 = System.DateTime.Parse(((DateTime.Now).ToString("yyyy-MM-dd")));
                        TimeSpan etime = new TimeSpan(d0.Ticks);
                        // Hours and Minutes are components, so whole days drop out. For example, 1
                        // day 2 h 15 min gives 135 minutes. With start_time 30 and end_time 120,
                        // 135 is past both, so the state is 5. A value of 60 would give 4, and 20
                        // would give 3.
                        TimeSpan t = stime.Subtract(etime).Duration();
                        string hours = t.Hours.ToString();
                        string min = t.Minutes.ToString();
                        if(start_time>0 && end_time>0)
                        {
                            if (int.Parse(hours) * 60 + int.Parse(min) > start_time)
                            {
                                if (int.Parse(hours) * 60 + int.Parse(min) < end_time)
                                {
                                    state = "4"; //迟到
                                }
                                else
                                {
                                    state = "5"; //旷工
                                }
                            }
                            else
                            {
                                state = "3";//上班
                            }
                        }
                        else
                        {
                            // This branch is used when either threshold is 0. It gives 3 when noon
                            // today is later than Weekd, which is midnight today, and 4 otherwise.
                            if (System.DateTime.Compare(System.Convert.ToDateTime(((DateTime.Now).ToString("yyyy-MM-dd")) + " 12:00:00"), System.Convert.ToDateTime(Weekd)) > 0)
                            {
                                state = "3";//上班
                            }
                            else
                            {
                                state = "4"; //迟到
                            }
                        }
                    }
                    else
                    {
                        state = "3";//上班
                    }
                }
                else if (SignType == ("2"))  //下班
                {
                    // The sign-out mirrors the sign-in but uses d1 and the offtime and offendTime
                    // thresholds. It also runs only when d1 is today or later. Any SignType other
                    // than "1" or "2" leaves state empty, and the row is still inserted.
                    if (System.DateTime.Compare(System.Convert.ToDateTime(d1), System.Convert.ToDateTime(Weekd)) >= 0)
                    {
                        TimeSpan stime = new TimeSpan(d1.Ticks);
                        d0 = System.DateTime.Parse(((DateTime.Now).ToString("yyyy-MM-dd")));
                        TimeSpan etime = new TimeSpan(d0.Ticks);
                        TimeSpan t = stime.Subtract(etime).Duration();
                        string hours = t.Hours.ToString();
                        string min = t.Minutes.ToString();
                        if (start_off > 0 && end_off > 0)
                        {
                            if (int.Parse(hours) * 60 + int.Parse(min) > start_off)
                            {
                                if (int.Parse(hours) * 60 + int.Parse(min) < end_off)
                                {
                                    state = "4";
                                }
                                else
                                {
                                    state = "5"; //旷工
                                }
                            }
                            else
                            {
                                state = "3"; //正常
                            }
                        }
                        else
                        {
                            state = "3"; //正常
                        }

                    }
                    else
                    {
                        state = "3";//上班
                    }
                }
                // Datetime and SignTime hold the date only, while Time holds the full timestamp.
                // GetIfQian, GetLoginid and the today filters elsewhere depend on this split.
                strSql.Append(" INSERT INTO [Belrator_UserKaoQin] " );
                strSql.Append(" ([UserID],[Datetime],[Time],[SingnType],[SignTime],[State],[Longitude],[Latitude],[Address],[Distance],[Image1],[Image2],[Image3],[SAY],[mobilephone]) ");
                strSql.Append("  VALUES ('"+ SqlText(LoginID) + "','"+ sign +"','"+ Date+"','"+ SqlText(SignType) + "'," );
                strSql.Append("'"+ Weekd+"','"+ state+"'," );
                strSql.Append("'"+ SqlText(Longitude)+"','"+ SqlText(Latitude)+"','"+ SqlText(Address)+"','"+ SqlText(Distance)+"'," );
                strSql.Append("'"+ SqlText(Image1)+"','"+ SqlText(Image2)+"','"+ SqlText(Image3)+"','"+ SqlText(SAY)+"','"+ SqlText(PhoneNum)+"') ");

                // The result is "TRUE" when the insert affected a row. Any exception above leaves
                // "FALSE", with the exception message in MsgType and Detail.
                if (DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString()) > 0)
                {
                    Success = "TRUE";
                }
                else
                {
                    Success = "FALSE";
                }

                li.Add(new Model.JsonClass.ReturnList
                {
                    Success = Success.ToString(),
                    MsgType = "",
                    Detail = ""
                });
            }
            catch (Exception ex)
            {
                str = ex.Message;
                li.Add(new Model.JsonClass.ReturnList
                {
                    Success = Success.ToString(),
                    MsgType = ex.Message,
                    Detail = ex.Message
                });
            }
            return li;
        }
        /// <summary>
        /// 判断是否处于签到日期中
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="weeks"></param>
        /// <returns></returns>
        public bool ifweeks(string DbName,string weeks)
        {
            bool state = true;
            // Only the first row's weeksday text is read, and the match is a substring test. For
            // example, a stored list containing 周一 and 周三 accepts 周一. With no row at all, the
            // result is true.
            string str = "select weeksday from BelratorWeek";
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DbName).Query(str).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0].ToString().Contains(weeks))
                {
                    state = true;
                }
                else
                {
                    state = false;
                }
            }
            return state;
        }
        /// <summary>
        /// 判断是否处于签到日期中
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="weeks"></param>
        /// <returns></returns>
        public bool ifdates(string DbName, string weeks)
        {
            // Returns false only when the first row whose weeksday equals the given value has
            // dates "1". Having no row, or any other value, gives true.
            bool state = true;
            string str = "select dates from BelratorWeek where weeksday='"+SqlText(weeks)+"'";
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DbName).Query(str).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0].ToString() == "1")
                {
                    state = false;
                }
                else
                {
                    state = true;
                }
            }
            return state;
        }
        /// <summary>
        /// 判断是否处于签到日期中
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="weeks"></param>
        /// <returns></returns>
        public bool ifdatesjiaban(string DbName, string weeks)
        {
            bool state = true;
            // The logic is the same as ifdates. In SubmitUserKaoQin, a true result here lets an
            // unlisted weekday through.
            string str = "select dates from BelratorWeek where weeksday='" + SqlText(weeks) + "'";
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DbName).Query(str).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0].ToString() == "1")
                {
                    state = false;
                }
                else
                {
                    state = true;
                }
            }
            return state;
        }
        /// <summary>
        /// 判断是否有签到权限
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="weeks"></param>
        /// <returns></returns>
        public bool ifloginids(string DbName, string weeks)
        {
            bool state = true;
            // The weeks parameter carries the login ID. With select *, the "1" check reads
            // whichever column the table lists first. No row means no permission.
            string str = "select * from Belrator_KaoqinloginIDs where loginID='" + SqlText(weeks) + "'";
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DbName).Query(str).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0].ToString() == "1")
                {
                    state = false;
                }
                else
                {
                    state = true;
                }
            }
            else
            {
                state = false;
            }
            return state;
        }
        /// <summary>
        /// 今天是否签到II
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="date"></param>
        /// <param name="login"></param>
        /// <returns></returns>
        public bool GetIfQian(string DbName,string date,string login,string signtype)
        {
            bool IfQian = false;
            // count(*) always yields one row, so the result is true whenever that count is not
            // "0".
            string strsql = "select count(*) "
                        + " from Belrator_UserKaoQin where UserID='" + SqlText(login) + "' and datetime='" + SqlText(date) + "'"
                        + " and SingnType='"+SqlText(signtype)+"' ";
            DataTable dt =  DBManager.SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0].ToString() != "0")
                {
                    IfQian = true;
                }
            }
            return IfQian;
        }
        /// <summary>
        /// Returns name and LoginID from earlier attendance rows for the phone number, dated on or
        /// before the given date and with a non-null LoginID, newest first. SubmitUserKaoQin reads
        /// only the first row.
        /// </summary>
        public DataTable GetLoginid(string DbName, string phonenum, string date)
        {
            DataTable dt = new DataTable();
            string strsql = "select name,LoginID from Belrator_UserKaoQin where mobilephone='" + SqlText(phonenum) + "' and datetime<='" + SqlText(date) + "' and LoginID is not null order by datetime desc";
            dt =  DBManager.SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0];
            return dt;

        }
        #endregion
    }
}
