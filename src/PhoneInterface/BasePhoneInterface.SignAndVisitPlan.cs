/*
 * Reads and writes SQL Server records for sign-ins, sign counts, GPS points, uploaded images and
 * visit plans, each call going through the helper that DBManager.SQLDBManger.getDbHelper returns
 * for the named database. The query methods build their own command text, binding values as
 * SqlParameter objects or splicing them in as literals after QuoteLiteralText doubles their single
 * quotes. Each turns the helper's answer into a bool, number, string, DataSet or DataTable.
 * GetLoadTime and GetBetweenTime return elapsed minutes as text, and GetDstance uses GetDistance
 * to turn two coordinate pairs into metres. VisitPlan writes one plan header, then one child row
 * per customer, and wraps the outcome in a JSON status string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace DBUtility.PhoneInterface
{
  public abstract partial class BasePhoneInterface
    {
        /// <summary>
        /// 绑定经纬度
        /// </summary>
        /// <returns></returns>
        public bool savedata(string DbName, string btypeid, string Longitude, string Latitude)
        {
            // An empty longitude skips the insert and still reports success; a null longitude is
            // not equal to "" and goes on to the insert.
            if (Longitude != "")
            {
                StringBuilder strSql = new StringBuilder();
                StringBuilder strSql1 = strSql.Append("insert into BELRATOR_GPSINFO(");
                StringBuilder strSql2 = strSql;
                // The timestamp comes from the application clock, formatted yyyy-MM-dd HH:mm:ss,
                // and is written into the text as a quoted literal, while the three location
                // values are bound as parameters.
                string[] strArray = new string[] { "values(", "@btypeid", ",", "@Longitude", ",", "@Latitude", ",'", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "')" };
                strSql2.Append(string.Concat(strArray));
                SqlParameter[] parameters = new SqlParameter[] {
                    new SqlParameter("@btypeid", SqlDbType.VarChar),
                    new SqlParameter("@Longitude", SqlDbType.VarChar),
                    new SqlParameter("@Latitude", SqlDbType.VarChar) };
                // A null argument is sent as DBNull so the column receives SQL NULL instead of the
                // parameter having no value.
                parameters[0].Value = (object)btypeid ?? DBNull.Value;
                parameters[1].Value = (object)Longitude ?? DBNull.Value;
                parameters[2].Value = (object)Latitude ?? DBNull.Value;
                int rows = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString(), parameters);
                // Success means the helper reported at least one affected row.
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 检查时间是否超管理范围
        /// </summary>
        /// <param name="Signing"></param>
        /// <returns></returns>
        public bool TodayExists(string DbName, Model.Belrator_Signing Signing)
        {
            StringBuilder strSql = new StringBuilder();
            StringBuilder strSql1 = strSql.Append("select 1 from Belrator_Signing");
            StringBuilder strSql2 = strSql;
            // Matches the employee's rows whose Time runs from midnight of the day in Signing.Time
            // up to one day past the server's current time; a Time of 09:30 moves the lower bound
            // to 00:00 of that same day. Convert.ToDateTime throws when Signing.Time cannot be
            // parsed.
            string[] strArray = new string[] { " where EmployeeID='", QuoteLiteralText(Signing.EmployeeID), "' and Time>='", Convert.ToDateTime(Signing.Time).ToString("yyyy-MM-dd"), "' and Time<=dateadd(day,1,getdate())" };
            strSql2.Append(string.Concat(strArray));
            // The helper's GetCounts answer is returned unchanged as the existence flag.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).GetCounts(strSql.ToString());
        }
        /// <summary>
        /// 获取上班时间与当前时间的差
        /// </summary>
        /// <param name="model"></param>
        public string GetLoadTime(string DbName, Model.Belrator_Signing model)
        {
            string loadtime = "";
            string[] strArray = new string[5];
            // Uses the same window as TodayExists: from midnight of the model's day to one day
            // after the server's current time, for one employee.
            strArray[0] = "select Time from Belrator_Signing where Time>='";
            DateTime time1 = Convert.ToDateTime(model.Time);
            strArray[1] = time1.ToString("yyyy-MM-dd");
            strArray[2] = @"'  and Time<=dateadd(day,1,getdate()) and EmployeeID='";
            strArray[3] = QuoteLiteralText(model.EmployeeID);
            // Ordering by id makes row 0 the earliest-inserted record in the window, and that
            // record is the one the gap is measured from.
            strArray[4] = "' order by id ";
            string strsql = string.Concat(strArray);
            DataTable table = DBManager.SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0];
            // With no rows or an empty Time the method returns "", so callers must accept an empty
            // string as well as a number.
            if (table.Rows.Count > 0 && !string.IsNullOrEmpty(table.Rows[0]["Time"].ToString()))
            {
                DateTime time2 = Convert.ToDateTime(model.Time);
                // Minutes from the first record to model.Time, as text. A first record at 08:00
                // and a model time of 09:30 give "90". Fractions are kept, and a model time
                // earlier than the record gives a negative value.
                loadtime =( time2 - Convert.ToDateTime(table.Rows[0]["Time"])).TotalMinutes.ToString();
            }
            return loadtime;
        }
        /// <summary>
        /// 获取区域内时间的时间差
        /// </summary>
        /// <param name="model"></param>
        public string GetBetweenTime(string DbName, Model.Belrator_Signing model)
        {
            string between_time = "";
            string[] strArray = new string[9];
            strArray[0] = "select Time from Belrator_SignCount where EmployeeID='";
            strArray[1] = QuoteLiteralText(model.EmployeeID);
            strArray[2] = "' and obligate='";
            strArray[3] = QuoteLiteralText(model.BtypeId);
            // The subquery takes the highest id for the same employee and obligate value, here fed
            // from model.BtypeId, so only the latest sign-count row for that pair is read.
            strArray[4] = "' and id=(select MAX(id) from Belrator_SignCount where EmployeeID='";
            strArray[5] = QuoteLiteralText(model.EmployeeID);
            strArray[6] = "' and obligate='";
            strArray[7] = QuoteLiteralText(model.BtypeId);
            strArray[8] = "')";
            string strSql = string.Concat(strArray);
            DataTable dtime = DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
            // With no earlier sign-count row the result stays "".
            if (dtime.Rows.Count > 0)
            {
                // A last recorded Time of 10:15 and a model.Time of 10:45 give "30"; an unparsable
                // model.Time throws.
                between_time = (Convert.ToDateTime(model.Time) - Convert.ToDateTime(dtime.Rows[0]["Time"])).TotalMinutes.ToString();
            }
            return between_time;
        }

        #region  Belrator_SignCount表其它方法
        /// <summary>
        /// 获得数据列表2
        /// </summary>
        public DataSet BelratorSigningGetList(string DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            StringBuilder strSql1 = strSql.Append("select t.*,");
            // portion is postiondesc when that is non-empty, otherwise InterName from the joined
            // Belrator_Business row. Because the join is a left join, sign-in rows with no
            // matching business are kept, and their portion is NULL when postiondesc is empty too.
            StringBuilder strSql2 = strSql.Append(@" 
                                         CASE WHEN Isnull(t.postiondesc,'') = ''
                                             THEN a.InterName
                                             ELSE t.postiondesc
                                         END as portion");
            strSql.Append(" from Belrator_Signing t left join  Belrator_Business a on t.BtypeId=a.itemid");
            // strWhere goes into the SQL verbatim and must not be null, since Trim is called on
            // it; a blank filter returns every row.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // Sorting by employee and then by Time lists each employee's records in time order.
            strSql.Append("  order by t.EmployeeID  asc");
            strSql.Append("  ,Time asc ");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
        }
        /// <summary>
        /// 更新统计标志
        /// </summary>
        public bool BelratorSignCountUpdate(string DbName, string EmployeeID, string Time, string obligate)
        {
            StringBuilder strSql = new StringBuilder();
            StringBuilder strSql1 = strSql;
            string[] strArray = new string[7];
            // Sets Billtype to 1 on every sign-count row whose obligate, EmployeeID and time all
            // equal the bound values.
            strArray[0] = "update Belrator_SignCount set Billtype=1 where obligate=";
            strArray[1] = "@obligate";
            strArray[2] = " and EmployeeID=";
            strArray[3] = "@EmployeeID";
            strArray[4] = " and time=";
            strArray[5] = "@Time";
            strArray[6] = " ";
            StringBuilder strSql2 = strSql1.Append(string.Concat(strArray));
            SqlParameter[] parameters = new SqlParameter[] {
                new SqlParameter("@obligate", SqlDbType.VarChar),
                new SqlParameter("@EmployeeID", SqlDbType.VarChar),
                new SqlParameter("@Time", SqlDbType.VarChar) };
            parameters[0].Value = (object)obligate ?? DBNull.Value;
            parameters[1].Value = (object)EmployeeID ?? DBNull.Value;
            parameters[2].Value = (object)Time ?? DBNull.Value;
            // ExecuteSql returns an int row count here, boxed into an object. A boxed int is not
            // null, so the method reports true whether or not a row changed, unless the helper
            // throws.
            object obj = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString(), parameters);
            if (obj == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// 获取最后一次更新标志
        /// </summary>
        /// <returns></returns>
        public int GetMaxId(string DbName, string EmployeeID, string Time, string SomeID)
        {
            StringBuilder strSql = new StringBuilder();
            StringBuilder strSql1 = strSql;
            string[] strArray = new string[7];
            // Takes the highest id among rows that match the obligate value SomeID, the employee
            // and the exact time text.
            strArray[0] = "select max(id) from Belrator_SignCount where obligate='";
            strArray[1] = QuoteLiteralText(SomeID);
            strArray[2] = "' and EmployeeID='";
            strArray[3] = QuoteLiteralText(EmployeeID);
            strArray[4] = "' and time='";
            strArray[5] = QuoteLiteralText(Time);
            strArray[6] = "' order by id ";
            StringBuilder strSql2 = strSql1.Append(string.Concat(strArray));
            object obj = DBManager.SQLDBManger.getDbHelper(DbName).IntGetCounts(strSql.ToString());
            // A null scalar maps to 0; any other value is parsed from its text form.
            if (obj == null)
            {
                return 0;
            }
            else
            {
                return int.Parse(obj.ToString());
            }
        }
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool BelratorSignCountExists(string DbName, Model.Belrator_SignCount model)
        {
            StringBuilder strSql = new StringBuilder();
            StringBuilder strSql1 = strSql.Append("select 1 from Belrator_SignCount");
            StringBuilder strSql2 = strSql;
            string[] strArray = new string[5];
            // Both EmployeeID and time are compared as exact quoted text.
            strArray[0] = " where EmployeeID='";
            strArray[1] = QuoteLiteralText(model.EmployeeID);
            strArray[2] = "' and time='";
            strArray[3] = QuoteLiteralText(model.Time);
            strArray[4] = "' ";
            strSql2.Append(string.Concat(strArray));
            return  DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).GetCounts(strSql.ToString());
        }
        #endregion

        #region  Belrator_Signing表其它方法
        /// <summary>
        /// 拜访签名1
        /// </summary>
        /// <returns></returns>
        public bool AddBtypeSign(string DbName, string EtypeId, string BtypeId, string BetweenTime, string LeaveAddress)
        {
            bool isFlag = false;
            StringBuilder strSql = new StringBuilder();
            StringBuilder strSql1 = strSql;
            string[] strArray = new string[15];
            // Changes only the employee's latest Belrator_Signing row among those whose btypeId
            // differs from BtypeId. It stores BetweenTime in Time, LeaveAddress in btypeId and the
            // application's current time in endTime, and sets Remarks to '2'. @EtypeId and
            // @BtypeId appear twice in the text but are each bound once.
            strArray[0] = @" update Belrator_Signing set Time=";
            strArray[1] = "@BetweenTime";
            strArray[2] = ",btypeId=";
            strArray[3] = "@LeaveAddress";
            strArray[4] = ",endTime='";
            strArray[5] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            strArray[6] = "',Remarks='2'  where employeeID=";
            strArray[7] = "@EtypeId";
            strArray[8] = " and btypeId<>";
            strArray[9] = "@BtypeId";
            strArray[10] = " and id=(select MAX(id) from Belrator_Signing where EmployeeID=";
            strArray[11] = "@EtypeId";
            strArray[12] = " and btypeId<>";
            strArray[13] = "@BtypeId";
            strArray[14] = ")";
            StringBuilder strSql2 = strSql1.Append(string.Concat(strArray));
            SqlParameter[] parameters = new SqlParameter[] {
                new SqlParameter("@BetweenTime", SqlDbType.VarChar),
                new SqlParameter("@LeaveAddress", SqlDbType.VarChar),
                new SqlParameter("@EtypeId", SqlDbType.VarChar),
                new SqlParameter("@BtypeId", SqlDbType.VarChar) };
            // Unlike the other writers, these map a null argument to an empty string, so the
            // filters compare against '' instead of NULL.
            parameters[0].Value = (object)BetweenTime ?? string.Empty;
            parameters[1].Value = (object)LeaveAddress ?? string.Empty;
            parameters[2].Value = (object)EtypeId ?? string.Empty;
            parameters[3].Value = (object)BtypeId ?? string.Empty;
            int result = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString(), parameters);
            // The result is false when the employee has no row with a different btypeId, because
            // both the subquery and the outer filter then match nothing.
            if (result > 0)
            {
                isFlag = true;
            }
            else
            {
                isFlag = false;
            }
            return isFlag;
        }
        /// <summary>
        /// 检查销假时间是否超管理范围
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool TodayendtimeExists(string DbName, Model.Belrator_Signing model)
        {
            StringBuilder strSql = new StringBuilder();
            StringBuilder strSql1 = strSql.Append("select 1 from Belrator_Signing");
            StringBuilder strSql2 = strSql;
            string[] strArray = new string[5];
            strArray[0] = " where EmployeeID='";
            strArray[1] = QuoteLiteralText(model.EmployeeID);
            strArray[2] = "' and endTime>='";
            // Same window as TodayExists, but tested on endTime, from midnight of the model's day
            // to one day past the server's current time.
            DateTime time1 = Convert.ToDateTime(model.Time);
            strArray[3] = time1.ToString("yyyy-MM-dd");
            strArray[4] = "' and endTime<=dateadd(day,1,getdate())";
            strSql2.Append(string.Concat(strArray));
            return DBManager.SQLDBManger.getDbHelper(DbName).GetCounts(strSql.ToString());
        }
        /// <summary>
        /// 返回今天的距离与距离和
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public string[] GetDstance(string DbName, Model.Belrator_Signing model)
        {
            // Both entries default to "0": the new leg in metres, then the running total.
            string[] strdistance = new string[] { "0","0"};
            // The filter is on time alone, from after midnight of the model's day, with no ORDER
            // BY, so row 0 is whichever row the server returns first.
            string strSql = "select distance,distancrsum,longitude,latitude from Belrator_Signing where time>'";
            DateTime time1 = Convert.ToDateTime(model.Time);
            string strsql1 = string.Concat(strSql, time1.ToString("yyyy-MM-dd"), "'");
            DataTable table = DBManager.SQLDBManger.getDbHelper(DbName).Query(strsql1).Tables[0];
            if (table.Rows.Count > 0)
            {
                 // The distance in metres from row 0's stored position to the model's position.
                 // double.Parse uses the current culture and throws on empty or non-numeric
                 // coordinate text.
                 strdistance[0] = GetDistance(double.Parse(table.Rows[0]["latitude"].ToString()),
                     double.Parse(table.Rows[0]["longitude"].ToString()),
                    double.Parse(model.latitude), double.Parse(model.longitude)).ToString();
                // An empty stored sum is replaced only in the in-memory table, so the total starts
                // from zero; nothing is written back.
                if (table.Rows[0]["distancrsum"].ToString() == "")
                {
                    table.Rows[0]["distancrsum"] = "0";
                }
                // The running total is the stored sum plus the new leg; a stored 1200 and a new
                // leg of 350 give "1550".
                strdistance[1] = (double.Parse(table.Rows[0]["distancrsum"].ToString()) + double.Parse(strdistance[0])).ToString();
            }
            else
            {
                strdistance[0] = "0";
                strdistance[1] = "0";
            }
            return strdistance;
        }
        /// <summary>
        /// Doubles each single quote, so it's becomes it''s inside a quoted literal. Null stays
        /// null, and string.Concat treats null as empty, so a null ID is compared with ''.
        /// </summary>
        private static string QuoteLiteralText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        // 计算直线距离
        private const double EARTH_RADIUS = 6378.137;//地球半径(千米)
        /// <summary>
        /// Converts degrees to radians; 180 gives π.
        /// </summary>
        private static double rad(double d)
        {
            return d * Math.PI / 180.0;
        }
        /// <summary>
        /// Takes latitudes and longitudes in degrees and returns the great-circle distance in
        /// metres, using the haversine formula on a sphere of radius EARTH_RADIUS kilometres.
        /// </summary>
        public static double GetDistance(double lat1, double lng1, double lat2, double lng2)
        {
            double radLat1 = rad(lat1);
            double radLat2 = rad(lat2);
            double a = radLat1 - radLat2;
            double b = rad(lng1) - rad(lng2);
            // The central angle in radians: twice the arcsine of the square root of sin²(Δlat/2) +
            // cos(lat1)·cos(lat2)·sin²(Δlng/2).
            double result = 2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin(a / 2), 2) + Math.Cos(radLat1) * Math.Cos(radLat2) * Math.Pow(Math.Sin(b / 2), 2)));
            result = result * EARTH_RADIUS;
            // Rounds the kilometres to four decimals and then scales to metres, giving a step of
            // 0.1 m; 1.23456 km becomes 1.2346 and then 1234.6.
            result = Math.Round(result * 10000) / 10000 * 1000;
            return result;
        }
        #endregion

        #region  Belrator_SignUploadImage表其它方法
        /// <summary>
        /// Asks the helper whether any image row carries this bill number, matched as quoted text.
        /// </summary>
        public bool UploadImageExists(string DbName, string BillNumberID)
        {
            StringBuilder strSql = new StringBuilder();
            StringBuilder strSql1 = strSql.Append("select 1 from BELRATOR_SignImg");
            StringBuilder strSql2 = strSql.Append(" where BillNumberID='" + QuoteLiteralText(BillNumberID) + "' ");
            return DBManager.SQLDBManger.getDbHelper(DbName).Exists(strSql.ToString());
        }
        /// <summary>
        /// Returns the first table of the query for image rows whose id equals the given text; the
        /// helper's result is returned directly.
        /// </summary>
        public DataTable GetImageTypeById(string DbName, string id)
        {
            DataTable dt= new DataTable();
            string strSql = "select * from BELRATOR_SignImg where id='" + QuoteLiteralText(id) + "'";
            return DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// Deletes every image row for the bill; false means no row matched.
        /// </summary>
        public bool UploadImageDelete(string DbName, string BillNumberID)
        {
            StringBuilder strSql = new StringBuilder();
            StringBuilder strSql1 = strSql.Append("delete from BELRATOR_SignImg");
            StringBuilder strSql2 = strSql.Append(" where BillNumberID=@BillNumberID");
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@BillNumberID", SqlDbType.VarChar) };
            parameters[0].Value = BillNumberID;
            int result = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString(), parameters);
            if (result > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region  Belrator_EmBaiCusPlan表其它方法
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool UpLoadImagelistExists(string DbName, string BillNumberID)
        {
            // Same existence check as UploadImageExists, but against the plan's customer list
            // table.
            StringBuilder strSql = new StringBuilder();
            StringBuilder strSql1 = strSql.Append("select 1 from Belrator_EmBaiCusPlan_list");
            StringBuilder strSql2 = strSql.Append(" where BillNumberID='" + QuoteLiteralText(BillNumberID) + "' ");
            return DBManager.SQLDBManger.getDbHelper(DbName).Exists(strSql.ToString());
        }
        /// <summary>
        /// Deletes every customer row of the plan; false means no row matched.
        /// </summary>
        public bool UpLoadImagelistDelete(string DbName, string BillNumberID)
        {
            StringBuilder strSql = new StringBuilder();
            StringBuilder strSql1 = strSql.Append("delete from Belrator_EmBaiCusPlan_list");
            StringBuilder strSql2 = strSql.Append(" where BillNumberID=@BillNumberID");
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@BillNumberID", SqlDbType.VarChar) };
            parameters[0].Value = BillNumberID;
            int result = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString(), parameters);
            if (result > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 拜访计划
        /// </summary>
        /// <param name="LoginID"></param>
        /// <param name="LoginName"></param>
        /// <param name="BillDate"></param>
        /// <param name="BillNumberID"></param>
        /// <param name="Name"></param>
        /// <param name="Comment"></param>
        /// <returns></returns>
        public string VisitPlan(string DbName, string LoginID, string LoginName, string BillDate, string BillNumberID,
            string Name, string Comment, List<Model.JsonClass.VisitPlan> VisitPlan)
        {
            // The return value is always one of two JSON status strings, never an exception
            // message; the inserts themselves may still throw.
            string errmsg = "";
            int result = 0;
            int result1 = 0;
            Model.Belrator_EmBaiCusPlan model = new Model.Belrator_EmBaiCusPlan();
            model.Billid = BillNumberID;
            model.Name = Name;
            model.ETypeid = LoginID;
            model.ETypeName = LoginName;
            model.BillDate = BillDate;
            model.Comment = Comment;
            model.Deleted = "";
            model.Isstop = "";
            //计划主表
            result = AddBelrator_EmBaiCusPlan(DbName, model);
            //循环添加计划子表
            Model.Belrator_EmBaiCusPlan_list model1 = new Model.Belrator_EmBaiCusPlan_list();
            // A single model1 instance is reused, and its fields are overwritten on each pass
            // before the insert reads them. A null BtypeID, BtypeName or Comment throws on
            // ToString.
            foreach (Model.JsonClass.VisitPlan list in VisitPlan)
            {
                model1.Billid = BillNumberID;
                model1.Customerid = list.BtypeID.ToString();
                model1.CustomerName = list.BtypeName.ToString();
                model1.Comment = list.Comment.ToString();
             
                result1 = AddBelrator_EmBaiCusPlan_list(DbName, model1);
            }

            //主子表插入成功
            if (result != 0 && result1 != 0)
            {
                // errno 0 with an empty extdata object signals success to the caller.
                errmsg = "[{\"errno\":0,\"errmsg\":\"成功\",\"extdata\":[{}]}]";//成功
            }
            else
            {
                // Any zero count yields this failure status instead.
                errmsg = "[{\"errno\":2020,\"errmsg\":\"失败\",\"extdata\":[{}]}]";//失败
            }
            return errmsg;
        }
        /// <summary>
        /// 增加计划主表: one visit plan header; the number of rows written.
        /// </summary>
        public int AddBelrator_EmBaiCusPlan(string DbName, Model.Belrator_EmBaiCusPlan model)
        {
            // Inserts one header row with all eight columns bound as varchar parameters and
            // returns the helper's affected-row count.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into Belrator_EmBaiCusPlan(");
            strSql.Append("Billid,Name,ETypeid,ETypeName,BillDate,Comment,Deleted,Isstop)");
            strSql.Append(" values (");
            strSql.Append("@Billid,@Name,@ETypeid,@ETypeName,@BillDate,@Comment,@Deleted,@Isstop)");
            SqlParameter[] parameters = new SqlParameter[] {
                new SqlParameter("@Billid", SqlDbType.VarChar),
                new SqlParameter("@Name", SqlDbType.VarChar),
                new SqlParameter("@ETypeid", SqlDbType.VarChar),
                new SqlParameter("@ETypeName", SqlDbType.VarChar),
                new SqlParameter("@BillDate", SqlDbType.VarChar),
                new SqlParameter("@Comment", SqlDbType.VarChar),
                new SqlParameter("@Deleted", SqlDbType.VarChar),
                new SqlParameter("@Isstop", SqlDbType.VarChar) };
            // Null fields become SQL NULL. VisitPlan sets Deleted and Isstop to "", so from there
            // they arrive as empty strings.
            parameters[0].Value = (object)model.Billid ?? DBNull.Value;
            parameters[1].Value = (object)model.Name ?? DBNull.Value;
            parameters[2].Value = (object)model.ETypeid ?? DBNull.Value;
            parameters[3].Value = (object)model.ETypeName ?? DBNull.Value;
            parameters[4].Value = (object)model.BillDate ?? DBNull.Value;
            parameters[5].Value = (object)model.Comment ?? DBNull.Value;
            parameters[6].Value = (object)model.Deleted ?? DBNull.Value;
            parameters[7].Value = (object)model.Isstop ?? DBNull.Value;
            return DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString(), parameters);
        }
        /// <summary>
        /// 增加计划子表: one customer of a visit plan; the number of rows written.
        /// </summary>
        public int AddBelrator_EmBaiCusPlan_list(string DbName, Model.Belrator_EmBaiCusPlan_list model)
        {
            // Inserts one customer row of a plan, linked to its header through Billid, and returns
            // the helper's affected-row count.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into Belrator_EmBaiCusPlan_list(");
            strSql.Append("Billid,Customerid,CustomerName,Comment,Sort)");
            strSql.Append(" values (");
            strSql.Append("@Billid,@Customerid,@CustomerName,@Comment,@Sort)");
            SqlParameter[] parameters = new SqlParameter[] {
                new SqlParameter("@Billid", SqlDbType.VarChar),
                new SqlParameter("@Customerid", SqlDbType.VarChar),
                new SqlParameter("@CustomerName", SqlDbType.VarChar),
                new SqlParameter("@Comment", SqlDbType.VarChar),
                new SqlParameter("@Sort", SqlDbType.VarChar) };
            parameters[0].Value = (object)model.Billid ?? DBNull.Value;
            parameters[1].Value = (object)model.Customerid ?? DBNull.Value;
            parameters[2].Value = (object)model.CustomerName ?? DBNull.Value;
            parameters[3].Value = (object)model.Comment ?? DBNull.Value;
            // Sort is bound like the other fields, and a null value is sent as SQL NULL.
            parameters[4].Value = (object)model.Sort ?? DBNull.Value;
            return DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString(), parameters);
        }
        #endregion

    }
}
