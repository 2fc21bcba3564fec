/*
 * Reads and writes the data behind a customer's product alert list, a customer stock report,
 * delivery-person accounts and one shared attendance-settings row, all by building SQL text and
 * running it through the helper that SQLDBManger.getDbHelper returns for the named database. Every
 * caller-supplied value goes through EscapeSqlValue before it is placed inside quotes. In table
 * ptypeset, a type=1 row is a customer's list header (name = customer id), type=2 rows link that
 * header's id to product ids in type2, and type=0 rows link a product (name) to a customer
 * (type2). Table SYSATTENDANCE is shared: SaveAttendanceData and UpdateLatitudeLongitude each
 * create its row if none exists.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using DBUtility.DBManager;
using DBUtility;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Aspose.Cells;
using Model;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionRepository : BaseWEBEditionName
    {
      

        #region 产品预警

        /// <summary>
        /// Finds or creates the customer's type=1 header, then, when ptypeid is given, rebuilds the
        /// header's type=2 list from it. Finally it returns the ptype rows on that list, or every
        /// ptype row when btypeid is empty.
        /// </summary>
        public override DataTable GetCusPtypeAlarmSet(string btypeid, string ptypeid, string DBName)
        {
            string strSql = string.Format("select id from ptypeset where name='{0}' and type=1", EscapeSqlValue(btypeid));

            // The header lookup always runs first, because the detail rows are keyed by the header
            // id and not by the customer id.
            DataTable dt4 = SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            string ptypesetid = string.Empty;
            if (dt4.Rows.Count > 0)
            {
                ptypesetid = dt4.Rows[0]["id"].ToString();
            }
            else
            {
                // No header yet, so one is created with a new id. This means even a read-only call
                // (empty ptypeid) leaves a header row behind.
                ptypesetid = GenerateId();
                strSql = @"insert into ptypeset(id,name,type)
                                values('" + ptypesetid + @"','" + EscapeSqlValue(btypeid) + @"',1)";
                int num2 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
            }

            string str = "";
            if (!string.IsNullOrEmpty(btypeid))
            {
                // Only the products of the customer's alert list (type=2 rows under its header).
                str = string.Format(" and id in (select type2 from ptypeset where name='{0}' and type=2)", EscapeSqlValue(ptypesetid));
            }
            string queryPtype = string.Empty;
            string strPtype = string.Empty;
            DataTable dt = new DataTable();

            if (string.IsNullOrEmpty(ptypeid))
            {
                strPtype = string.Format(@"select * from ptype where 1=1 {0} order by pid,id", str);
                dt = SQLDBManger.getDbHelper(DBName).Query(strPtype).Tables[0];

                return dt;
            }
            else
            {
                // ptypeid is a ';'-separated list of items shaped "key,...". Only the text before
                // the first comma is used. An item with no comma, such as an empty one left by a
                // trailing ';', makes IndexOf return -1, and Substring then throws
                // ArgumentOutOfRangeException.
                string[] strs = ptypeid.Split(';');
                for (int cus = 0; cus < strs.Length; cus++)
                {
                    string queryPtye = strs[cus].Substring(0, strs[cus].IndexOf(','));
                    if (queryPtye == "title")
                    {
                        // A "title" item adds a branch that can never match. This keeps the CASE
                        // well formed even when every item is a title, and leaves such items
                        // unselected. For example, "P1,a;title,b;P2,c" builds " Case
                        // when(p.id='P1') then 1 When(1=0) then 0 When(p.id='P2') then 1".
                        queryPtype = queryPtype + (queryPtype.Length == 0 ? " Case" : "") + " When(1=0) then 0";
                    }
                    else
                    {
                        // Only the first item opens the CASE and the rest add WHEN branches.
                        if (queryPtype.Length == 0)
                        {
                            queryPtype = queryPtype + string.Format(@" Case when(p.id='{0}') then 1", EscapeSqlValue(queryPtye));
                        }
                        else
                        {
                            queryPtype = queryPtype + string.Format(@" When(p.id='{0}') then 1", EscapeSqlValue(queryPtye));
                        }
                    }
                }
                // The CASE result is labelled khptype. Rows are filtered on it when inserting,
                // so only the listed products are taken.
                string strSql1 = string.Format(@" select p.id as ""name""" +
                                               @",({0} else 0 End)as khptype from ptype as p" +
                                               @" left join ptypeset as pt on pt.name=p.id" +
                                               @" where p.fullname<>p.name and p.name<>p.id and p.state=0 and pt.type=0 and pt.type2='{1}' order by p.pid,p.indate", queryPtype, EscapeSqlValue(btypeid));
                // Only products that are active (state=0), whose fullname and id differ from their
                // name, and that are linked to this customer by a type=0 row can be selected.
                DataTable dt2 = SQLDBManger.getDbHelper(DBName).Query(strSql1).Tables[0];

                // With no candidate products, the old list is kept unchanged. If there are
                // candidates but none is marked 1, the delete still runs and the list ends up
                // empty.
                if (dt2.Rows.Count > 0)
                {
                    string sqlInsert = @"delete from ptypeset where name='" + EscapeSqlValue(ptypesetid) + @"' and type=2;";
                    for (int i = 0; i < dt2.Rows.Count; i++)
                    {
                        // All detail inserts are batched into one semicolon-separated command, so
                        // one product row costs one statement rather than one round trip.
                        // Earlier detail rows for the customer are deleted first, so repeating the
                        // call does not duplicate them.
                        if (dt2.Rows[i]["khptype"].ToString() != "1") continue;
                        sqlInsert = sqlInsert + @"insert into ptypeset(name,type2,type) values('" + ptypesetid + @"','" + EscapeSqlValue(dt2.Rows[i]["name"].ToString()) + @"',2);";
                    }
                    int num4 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlInsert);
                }
                // Re-reads the products after the rewrite, so the result shows the list as it was
                // just saved.
                strPtype = string.Format(@"select * from ptype where 1=1 {0} order by pid,id", str);
                dt = SQLDBManger.getDbHelper(DBName).Query(strPtype).Tables[0];

                return dt;
            }


        }


        /// <summary>
        /// Returns one report row per ptypestock line of each bill whose header is not marked
        /// isxd=3 or initialized. Each active filter adds one AND clause, and an empty argument
        /// drops its filter.
        /// </summary>
        public override DataTable GetExcelPtypeStock(string StartTime, string EndTime, string cusid, string empid, string DBName)
        {
            StringBuilder str = new StringBuilder();
            string where = "";
            if (!string.IsNullOrEmpty(StartTime))
            {
                where = where + string.Format(@" AND  C.indate>='{0}'  ", EscapeSqlValue(StartTime));
            }
            if (!string.IsNullOrEmpty(EndTime))
            {
                where = where + string.Format(@" AND C.indate<='{0}'  ", EscapeSqlValue(EndTime));
            }
            if (!string.IsNullOrEmpty(cusid))
            {
                where = where + string.Format(@" AND B.typeid='{0}'  ", EscapeSqlValue(cusid));
            }
            if (!string.IsNullOrEmpty(empid))
            {
                where = where + string.Format(@" AND B.empid='{0}'  ", EscapeSqlValue(empid));
            }
            //基本查询                    
            str.Append(@"SELECT A.id,C.indate as 日期,A.ptypeid,CASE WHEN D.fullname='' THEN D.name ELSE D.fullname ||' '||D.name END AS 产品");
            str.Append(@",C.rtypename AS 厂家,B.typeid AS 客户ID,B.typename AS 客户");
            str.Append(@",A.batch AS 批发价,A.pfj AS 批发价（外币）,A.lsj AS 挂牌价,A.lsjj AS 挂牌价（外币）,A.sijia AS 请款单价,A.sijiawb AS 请款单价（外币）");
            str.Append(@",A.amount AS 原数量");
            str.Append(@",A.amount-ifnull(E.amount,0)-ifnull(H.amount,0)+ifnull(F.amount,0)+ifnull(I.amount,0) AS 库存数量");
            str.Append(@",A.about AS 当前余额");
            str.Append(@",B.typename,B.empname AS 业务员,B.indate AS 销售日期,B.billnumberid  ");
            str.Append(@" FROM ptypestock as A INNER JOIN ptypesetmain as B ON A.billnumberid=B.billnumberid AND A.branch=B.branch  LEFT OUTER JOIN supertype AS C ON B.typeid=C.id ");
            str.Append(@" LEFT OUTER JOIN ptype AS D ON A.ptypeid=D.id");
            str.Append(@" LEFT OUTER JOIN (SELECT ptypeid,ptypeset,typeid,SUM(amount) AS amount FROM ptypestock WHERE ISNULL(initialize,0)=0 GROUP BY ptypeid,ptypeset,typeid) as E ON A.ptypeid=E.ptypeid AND A.typeid=E.ptypeset AND B.typeid=E.typeid");
            // Returned sales lines of type 2 or 4 are summed as amount*cpzhl, so they add back in
            // the product's unit conversion rather than as raw counts.
            str.Append(@" LEFT OUTER JOIN (SELECT backtypeid,billnumberid,ptypeid,SUM(amount*cpzhl) AS amount FROM salesmx WHERE ISNULL(type,'')IN('2','4') GROUP BY ptypeid,backtypeid,billnumberid)as F ON ");
            str.Append(@" A.ptypeid=F.ptypeid AND A.typeid=F.backtypeid AND A.billnumberid=F.billnumberid");
            str.Append(@" LEFT OUTER JOIN (SELECT outid,ptypeid,SUM(amount) AS amount FROM changefitmx WHERE ISNULL(initialize,0)=0 AND  ISNULL(type,'')='0' GROUP BY ptypeid,outid)as H ON A.ptypeid=H.ptypeid AND B.typeid=H.outid");
            str.Append(@" LEFT OUTER JOIN (SELECT changefitmx.inid, changefitmx.ptypeid, SUM(changefitmx.amount) AS amount FROM changefitmx  WHERE (ISNULL(changefitmx.initialize, 0) = 0) AND (changefitmx.type = '0') GROUP BY changefitmx.ptypeid, changefitmx.inid UNION SELECT outid AS inid, ptypeid,SUM(amount) AS amount FROM changefitmx AS changefitmx_1 WHERE (ISNULL(initialize, 0) = 0) AND (ISNULL(type, '') IN ('2', '3', '4', '6','7'))GROUP BY ptypeid, outid) AS I ON A.ptypeid = I.ptypeid AND B.typeid = I.inid");
            str.Append(" WHERE ISNULL(B.isxd,0)<>3 AND ISNULL(B.initialize,0)=0" + where + @"");

            return SQLDBManger.getDbHelper(DBName).Query(str.ToString()).Tables[0];

        }

        #endregion


        #region

        /// <summary>
        /// type picks the columns to set on the header row matched by customer and bill number. "0"
        /// sets indate and queren, "1" sets indate only, and "2" sets queren from fieldValue, not
        /// fieldValue2. Any other type leaves the command empty, and it is still passed to the
        /// helper.
        /// </summary>
        public override int UpdatePtypeAlarmSetValue(string btypeid, string fieldValue, string fieldValue2, string type, string billnumberid, string DBName)
        {
            string strSql = "";
            if (type == "0")
            {
                strSql = @"UPDATE ptypesetmain  SET indate='" + EscapeSqlValue(fieldValue) + @"',queren='" + EscapeSqlValue(fieldValue2) + 
                    @"' WHERE typeid='" + EscapeSqlValue(btypeid) + @"' AND billnumberid='" + EscapeSqlValue(billnumberid) + @"'";
            }
            else if (type == "1")
            {
                strSql = @"UPDATE ptypesetmain  SET indate='" + EscapeSqlValue(fieldValue) + @"' WHERE typeid='" +
                    EscapeSqlValue(btypeid) + @"' AND billnumberid='" + EscapeSqlValue(billnumberid) + @"'";
            }
            else if (type == "2")
            {
                strSql = @"UPDATE ptypesetmain  SET queren='" + EscapeSqlValue(fieldValue) + @"' WHERE typeid='" +
                    EscapeSqlValue(btypeid) + @"' AND billnumberid='" + EscapeSqlValue(billnumberid) + @"'";
            }

            // Returns the helper's affected-row count. A caller can read 0 as "no such
            // customer/bill pair".
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);

        }

        public override bool DelCusPtypeAlarmSet(string btypeid, string billnumberid, string DBName)
        {
            string strSql = "DELETE From ptypesetmain Where billnumberid='" + EscapeSqlValue(billnumberid) + "' AND typeid='" + EscapeSqlValue(btypeid) + "'";
            // Both the bill number and the customer must match, so a bill number on its own never
            // deletes another customer's header. The result is true only when at least one row was
            // removed.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0 ? true : false;
        }

        public override DataTable CheckCusPtypeAlarmSet(string btypeid, string DBName)
        {
            // Returns one branch value per header this customer has, so an empty table means the
            // customer has no alert headers.
            string sb = string.Format(@"select branch from ptypesetmain where typeid='{0}'", EscapeSqlValue(btypeid));

            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sb).Tables[0];
            return dt;


        }

        #endregion

        #region 配送人管理

        public override DataTable GetPersonList(string DBName)
        {
            // The stype '3' and flag '0' filter matches the values SavePersonData writes, so
            // accounts saved there show up here.
            string sb = "select person ,username,email from sysusers where stype='3' and flag='0' order by person";

            return SQLDBManger.getDbHelper(DBName).Query(sb).Tables[0];
        }


        public override int IsHavePerson(string LoginID, string DBName)
        {
            string strSql = string.Format(@"SELECT person from sysusers WHERE person='{0}'", EscapeSqlValue(LoginID));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            // Returns the number of matching rows, with 0 meaning the login is unknown.
            return dt.Rows.Count;
        }


        /// <summary>
        /// LoginID and LoginName are parallel arrays. If LoginName is shorter, an
        /// IndexOutOfRangeException is thrown while the text is being built, before any command
        /// runs. Empty arrays produce an empty command.
        /// </summary>
        public override int SavePersonData(string[] LoginID, string[] LoginName, string DBName)
        {
            StringBuilder str = new StringBuilder();
            for (int i = 0; i < LoginID.Length; i++)
            {
                // Deleting before inserting makes each save replace any existing row with that
                // login, whatever its stype, and reset indate to the current time.
                str.Append(string.Format(@"Delete From sysusers WHERE person='{0}';", EscapeSqlValue(LoginID[i])));
                // The delete and the insert are each ended with a semicolon.
                str.Append(@"INSERT into sysusers(person,username,indate,stype,flag)
                                values('" + EscapeSqlValue(LoginID[i]) + @"','" + EscapeSqlValue(LoginName[i]) + @"','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + @"','3','0');");

            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str.ToString());
        }


        public override int DelPersonData(string LoginID, string DBName)
        {
            // Removes the login whatever its stype, not only delivery-person rows.
            string strSql = string.Format(@"DELETE FROM sysusers WHERE person='{0}'", EscapeSqlValue(LoginID));

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
        }

        #endregion


        #region
        /// <summary>
        /// 保存考勤信息
        /// </summary>
        public override bool SaveAttendanceData(string KaoqinWeeks, string KaoqinBeginTime, string KaoqinEndTime, string KaoqinLAteTime, string KaoqinLAteTime2, string KaoqinoverTime, string KaoqinoverTime2, string Kaoqincompanyaddress, string kaoqincompanylat, string Kaoqinrange, string ifPhoto, string DBName)
        {
            // The result is true only when the update or insert affects at least one row.
            // Exceptions from the helper pass unchanged to the caller.
            bool flag = false;
            try
            {
                string sqlCountAttendanceTable = @"select  count(*) as co from SYSATTENDANCE";
                DataTable dtCountAttendanceTable = SQLDBManger.getDbHelper(DBName).Query(sqlCountAttendanceTable).Tables[0];
                // Only a count of exactly one updates the table. A count of zero, or of two or
                // more, takes the insert branch.
                if (dtCountAttendanceTable.Rows[0][0].ToString() == "1")
                {
                    // The update has no WHERE clause, so it rewrites every row, which here is the
                    // single row. The values are listed in the column order of the tuple, not the
                    // parameter order, so KaoqinBeginTime goes ninth into beginWorkTime.
                    string sql = @"update SYSATTENDANCE set (weeks,endWorkTime,lateTime,lateTime2,overTime,overTime2,companyAddress,companylat,beginWorkTime,indate,range,ifPhoto)=('" + EscapeSqlValue(KaoqinWeeks) + "','" + EscapeSqlValue(KaoqinEndTime) + "','" +
                            EscapeSqlValue(KaoqinLAteTime) + "','" + EscapeSqlValue(KaoqinLAteTime2) + "','" + EscapeSqlValue(KaoqinoverTime) + "','" +
                            EscapeSqlValue(KaoqinoverTime2) + "','" + EscapeSqlValue(Kaoqincompanyaddress) + "','" + EscapeSqlValue(kaoqincompanylat) + "','" +
                            EscapeSqlValue(KaoqinBeginTime) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "','" + EscapeSqlValue(Kaoqinrange) +
                            "','" + EscapeSqlValue(ifPhoto) + "') ";
                    int rows = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
                    flag = rows > 0 ? true : false;
                }
                else
                {
                    // indate is stamped with the server's current time in "yyyy-MM-dd HH:mm" form,
                    // the same as in the update branch.
                    string sql1 = @"insert into SYSATTENDANCE(weeks,endWorkTime,lateTime,lateTime2,overTime,overTime2,companyAddress,companylat,beginWorkTime,indate,range,ifPhoto) values('" + EscapeSqlValue(KaoqinWeeks) + "','" + EscapeSqlValue(KaoqinEndTime) + "','" +
                            EscapeSqlValue(KaoqinLAteTime) + "','" + EscapeSqlValue(KaoqinLAteTime2) + "','" + EscapeSqlValue(KaoqinoverTime) + "','" + EscapeSqlValue(KaoqinoverTime2) + "'," +
                            "'" + EscapeSqlValue(Kaoqincompanyaddress) + "','" + EscapeSqlValue(kaoqincompanylat) + "','" + EscapeSqlValue(KaoqinBeginTime) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "','" + EscapeSqlValue(Kaoqinrange) + "','" + EscapeSqlValue(ifPhoto) + "')";
                    int rows = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql1);
                    flag = rows > 0 ? true : false;
                }

            }
            catch (Exception)
            {
                throw;
            }
            return flag;
        }


        /// <summary>
        /// 上传人的个人定位信息
        /// </summary>
        /// <param name="DBName"></param>
        /// <param name="lonLat"></param>
        public override bool UpdateLatitudeLongitude(string DBName, string lonLat)
        {
            string strCount = @"select  count(*) as co from SYSATTENDANCE";
            string defineMaxNumSql = string.Empty;
            // Any existing row means update. The update has no WHERE clause, so it sets
            // latitudeAndLongitude on every row of SYSATTENDANCE.
            if ((int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strCount) > 0)
            {
                defineMaxNumSql = string.Format(@"update SYSATTENDANCE set latitudeAndLongitude='{0}'", EscapeSqlValue(lonLat));
            }
            else
            {
                // With no row yet, a row is created with fixed default schedule values. The {0}
                // placeholder puts lonLat in the last column, and {1} puts the current time in
                // indate.
                defineMaxNumSql = string.Format(@"insert into SYSATTENDANCE(weeks,beginWorkTime,endWorkTime,lateTime,lateTime2,overTime,overTime2,companyAddress,companylat,indate,range,ifPhoto,latitudeAndLongitude)
                                   values('1111111','08:30','17:30','08:30 ','24:00','08:30','24:00','','0','{1}','','','{0}')",
                                                  EscapeSqlValue(lonLat), DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
            }
            // Returns true when the helper reports at least one affected row.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(defineMaxNumSql) > 0;

        }
        #endregion
    }
}
