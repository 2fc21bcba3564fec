/*
 * Builds SQL text for customer sign-in records, collection info, sign-image counts and call
 * planning, runs it through SQLDBManger.getDbHelper(DBName), and hands back a DataTable or a row
 * count. Each public method first gathers optional filters into a where fragment, then inserts it
 * into fixed query text. Every text value goes through EscapeSignSqlText, numbers through
 * FormatSignSqlNumber and comma lists through FormatSignSqlList before being placed in SQL.
 * GetBtypeSignList also reworks the paged rows in memory to fill a lateness column.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility.DBManager;
using Model;
using DBUtility;
using Aspose.Cells;
using System.Web;
using System.Data.SqlClient;
using System.Globalization;


namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess2 : BaseWEBEditionName
    {
        /// <summary>
        /// Returns one page of sign-in rows plus, through count, how many rows match the filters in
        /// total; page is a row offset, so page=20, pagesize=10 fetches numbered rows 21 to 30.
        /// </summary>
        public override DataTable GetBtypeSignList(string loginid, string EtypeId, string BtypeId, string BeginTime, string EndTime, int page, int pagesize, ref int count, string DBName, string maxAccuracy, string minAccuracy)
        {
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            string strw = "";
            string strw2 = "";
            // The permission filter is added only when loginid is set; with no loginid every sign
            // row passes this step.
            if (!string.IsNullOrEmpty(loginid))
            {
                if (!string.IsNullOrEmpty(EtypeId))
                {
                    // When the chosen employee is the caller, rows they signed themselves are
                    // kept, as well as rows whose SearchPermissions show up in the caller's
                    // Etypeperm entries; strw2 sits inside that subquery, where the alias a is the
                    // outer sign row.
                    if (EtypeId == loginid)
                    {
                        strw2 = string.Concat(" and a.SearchPermissions='", EscapeSignSqlText(EtypeId), "'");
                        string[] arry = new string[] { "and (a.UserCode ='", EscapeSignSqlText(loginid), "' OR a.SearchPermissions in (select  EID from Etypeperm where loginid='", EscapeSignSqlText(loginid), "'", strw2, ")) " };
                        strw = string.Concat(arry);
                    }
                    else
                    {
                        // For another employee the row must belong to EtypeId and have an
                        // Etypeperm entry for the caller with istz=1.
                        strw2 = string.Concat(" and a.SearchPermissions='", EscapeSignSqlText(EtypeId), "'");
                        string[] str2 = new string[] { "and exists (select 1 from Etypeperm b where b.EId=a.SearchPermissions  and loginid='", EscapeSignSqlText(loginid), "'", strw2, " and istz=1 )" };
                        strw = string.Concat(str2);
                    }
                }
                else
                {
                    // With no EtypeId, strw2 is still empty, so the caller sees their own rows and
                    // any row under any Etypeperm entry of theirs.
                    string[] arry = new string[] { "and (a.UserCode ='", EscapeSignSqlText(loginid), "' OR a.SearchPermissions in (select  EID from Etypeperm where loginid='", EscapeSignSqlText(loginid), "'", strw2, ")) " };
                    strw = string.Concat(arry);
                }

            }
            if (!string.IsNullOrEmpty(BtypeId))
            {
                strw = string.Concat(strw, " and a.Btypeid='", EscapeSignSqlText(BtypeId), "'");
            }
            if (!string.IsNullOrEmpty(BeginTime))
            {
                strw = string.Concat(strw, " and a.SearchTime>='", EscapeSignSqlText(BeginTime), "'");
            }
            if (!string.IsNullOrEmpty(EndTime))
            {
                strw = string.Concat(strw, " and a.SearchTime<='", EscapeSignSqlText(EndTime), "'");
            }
            // Accuracy bounds go through FormatSignSqlNumber, so text that is not a number throws
            // before any query runs.
            if (!string.IsNullOrEmpty(minAccuracy))
            {
                strw = string.Concat(strw, "  and a.AccuracyN>=", FormatSignSqlNumber(minAccuracy));
            }
            if (!string.IsNullOrEmpty(maxAccuracy))
            {
                strw = string.Concat(strw, " and  a.AccuracyN<=", FormatSignSqlNumber(maxAccuracy));
            }
            sb.Append("select a.SignListBillID,a.TypeName,b.EtypeTitle,d.etypetitle as TypeEtypeTitle,a.LoginIP,a.SearchTime, ");
            sb.Append("a.DataSource ,a.UserCode,c.loginname ,a.SearchPermissions,a.Btypeid,a.TypeID,a.SignListBillid,a.SignCateBillID,a.longitude,a.latitude, ");
            // Distance is the sum of squared degree differences between the sign point and its
            // category point, with no square root; it stays null when no BTypeCategory row
            // matches.
            sb.Append("a.AccuracyN,a.SetClockTime,a.CustomerName,a.CustomerCode,a.ClockInAddress,a.VisitReport,((CONVERT(float,a.Longitude)-e.Longitude)*(CONVERT(float,a.Longitude)-e.Longitude)+(CONVERT(float,a.latitude)-e.latitude)*(CONVERT(float,a.latitude)-e.latitude)) as Distance ");
            sb.Append(" from BTypeSignList a  join Etype b on a.SearchPermissions =b.EBillId");
            sb.Append(string.Concat(" left join etype d on d.ebillid=a.TypeID left join BTypeCategory e on a.SignCateBillID=e.EBillID  left join employee c on a.UserCode =c.ebillid where 1=1 ", strw, " "));
            sb.Append("  order by a.SearchTime desc");
            // The first query returns all matching rows only so their number can be reported in
            // count; the page is read by the second query.
            dt = SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            count = dt.Rows.Count;
            sb = new StringBuilder();
            sb.Append("select * from     (select ROW_NUMBER() over (order by a.SearchTime desc) as No ,a.SignListBillID,a.TypeName,b.EtypeTitle,d.etypetitle as TypeEtypeTitle,a.LoginIP,a.SearchTime, ");
            sb.Append("a.DataSource ,a.UserCode,c.loginname ,a.SearchPermissions,a.Btypeid,a.TypeID,a.SignListBillid,a.SignCateBillID,a.longitude,a.latitude, ");
            // LateNum starts as an empty string so the loop below can tell which rows it has
            // already filled.
            sb.Append("a.AccuracyN,a.SetClockTime,a.CustomerName,a.CustomerCode,a.ClockInAddress,a.VisitReport,((CONVERT(float,a.Longitude)-e.Longitude)*(CONVERT(float,a.Longitude)-e.Longitude)+(CONVERT(float,a.latitude)-e.latitude)*(CONVERT(float,a.latitude)-e.latitude)) as Distance,'' as LateNum ");
            sb.Append(" from BTypeSignList a  join Etype b on a.SearchPermissions =b.EBillId");
            sb.Append(" left join etype d on d.ebillid=a.TypeID left join BTypeCategory e on a.SignCateBillID=e.EBillID  left join employee c on a.UserCode =c.ebillid");
            // ROW_NUMBER uses the same SearchTime descending order as the count query, so pages
            // line up with that ordering.
            object[] args = new object[] { " where 1=1 ", strw, ") tb1 where No between ", page + 1, " and ", page + pagesize, " " };
            sb.Append(string.Concat(args));
            dt = SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];

            // Fills LateNum as minutes from SetClockTime to SearchTime, rounded by "#0": a sign at
            // 09:12:20 against a set time of 09:00 gives "12 min", and one at 08:55 gives "-5
            // min".
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["SearchTime"].ToString() != "")
                {
                    TimeSpan ts;
                    DateTime dateone = System.Convert.ToDateTime(dt.Rows[i]["SearchTime"]);
                    DateTime datetwo = System.Convert.ToDateTime(dt.Rows[i]["SetClockTime"]);
                    ts = dateone.Subtract(datetwo);
                    // Only an empty LateNum is written here, so a value already placed by the
                    // previous row's step below is kept.
                    if (dt.Rows[i]["LateNum"].ToString() == "")
                    {
                        dt.Rows[i]["LateNum"] = double.Parse((ts.TotalMinutes).ToString()).ToString("#0") + " min";
                    }
                    // The last row has no next row to compare with.
                    if (i != dt.Rows.Count - 1)
                    {
                        // When the next, earlier-searched row is the same customer on the same
                        // SetClockTime date but with another TypeID, its LateNum becomes its own
                        // SetClockTime minus this row's SearchTime. Because of the check above,
                        // that value then survives that row's own pass.
                        if (dt.Rows[i]["CustomerCode"].ToString() == dt.Rows[i + 1]["CustomerCode"].ToString() && dt.Rows[i]["TypeID"].ToString() != dt.Rows[i + 1]["TypeID"].ToString() &&
                            System.Convert.ToDateTime(dt.Rows[i]["SetClockTime"].ToString()).ToString("yyyy-MM-dd") == System.Convert.ToDateTime(dt.Rows[i + 1]["SetClockTime"].ToString()).ToString("yyyy-MM-dd"))
                        {
                            dateone = System.Convert.ToDateTime(dt.Rows[i + 1]["SetClockTime"]);
                            ts = dateone.Subtract(System.Convert.ToDateTime(dt.Rows[i]["SearchTime"]));
                            dt.Rows[i + 1]["LateNum"] = double.Parse((ts.TotalMinutes).ToString()).ToString("#0") + " min";
                        }
                    }
                }
            }
            return dt;
        }
        /// <summary>
        /// Lists employees with their collection details. Each filter is a substring match, and an
        /// empty filter adds no condition.
        /// </summary>
        public override DataTable GetCollectionInfoList(string fullname, string loginname, string usercode, string DBName)
        {
            string strw = string.Empty;

            if (!string.IsNullOrEmpty(fullname))
            {
                strw = string.Concat(strw, " and a.fullname like '%", EscapeSignSqlText(fullname), "%'");
            }
            if (!string.IsNullOrEmpty(loginname))
            {
                strw = string.Concat(strw, " and a.loginname like '%", EscapeSignSqlText(loginname), "%'");
            }
            if (!string.IsNullOrEmpty(usercode))
            {
                strw = string.Concat(strw, " and a.usercode like '%", EscapeSignSqlText(usercode), "%'");
            }

            StringBuilder stb = new StringBuilder();
            // Employees join etype with an inner join, so an employee needs a matching etype to
            // appear; BTypeInfo and customerinfo are left joins, so employees without them still
            // show with null detail columns.
            stb.Append("    select a.Name ,a.Phone ,a.Serial ,a.Enddate ,a.Starttime,a.Time ,a.BTypeName, a.Fullname ,a.Loginname ,a.MAC ,a.etypetitle ,a.IDCard ,a.Address ,a.EID ,a.NUB from  (select b.*, a.UserCode ,a.fullname,a.loginname ,a.EType ,a.MAC ,EI.etypetitle  ,c.IDCard ,c.Address ,c.EID ,c.NUB      from employee a join etype EI on a.eType=ei.ebillid       left join BTypeInfo b on a.ebillid=b.UserCode       left join customerinfo c on b.nub=c.BTypeId) a  ");
            stb.Append(string.Concat("    where 1=1 ", strw));
            return SQLDBManger.getDbHelper(DBName).Query(stb.ToString()).Tables[0];
        }
        public override int DeleteCollectionInfo(string nub, string DBName)
        {
            // nub is a comma list that FormatSignSqlList turns into quoted SQL literals for the IN
            // list; the method returns whatever ExcueNoQuery returns.
            string strsql = string.Format("delete customerinfo where nub in({0})", FormatSignSqlList(nub));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql);
        }
        /// <summary>
        /// Counts sign images per customer, type and day, with optional location columns chosen by
        /// chk1 and chk2.
        /// </summary>
        public override DataTable GetCusSignimageCountList(string starttime, string endtime, string btypeid, string ifs, string chk1, string chk2, string DBName)
        {
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            string strw = "";
            string btype = "";
            string strbtype = "";
            // When ifs is "true" and no btypeid is given, a fixed id takes its place and the root
            // filter is set; a supplied btypeid in this branch adds no extra filter text.
            if (ifs == "true")
            {
                if (string.IsNullOrEmpty(btypeid))
                {
                    btypeid = "08cec9ff-19f5-44e8-91da-48024c835bf9";
                    strw = string.Concat(" and BTA.RootBillid='", btypeid, "'");
                }
            }
            else
            {
                // Without ifs, a btypeid filters the inner rows by Parent and also extends the
                // SignImageCount and longitude join conditions further down.
                if (!string.IsNullOrEmpty(btypeid))
                {
                    strw = string.Concat(" and a.Parent='", EscapeSignSqlText(btypeid), "'");
                    btype = string.Concat(" and a.TypeID='", EscapeSignSqlText(btypeid), "'");
                    strbtype = string.Concat(" and bb.ebillid='", EscapeSignSqlText(btypeid), "'");
                }
            }
            string eids = "";
            // eids is empty for the fixed id, so the later Parent like 'eids%' tests match any
            // non-null Parent and the final where lets every row through; otherwise they match by
            // prefix and then require an exact parent.
            if (btypeid == "08cec9ff-19f5-44e8-91da-48024c835bf9")
            {
                eids = "";
            }
            else
            {
                eids = EscapeSignSqlText(btypeid);
            }
            // Time bounds are added only to the join-condition fragments, not to strw, so they
            // narrow the joined count and location rows rather than the sign rows.
            if (!string.IsNullOrEmpty(starttime))
            {
                btype = string.Concat(btype, " and a.signtime>='", EscapeSignSqlText(starttime), "'");
                strbtype = string.Concat(strbtype, " and longitude.SearchTime>='", EscapeSignSqlText(starttime), "'");
            }
            if (!string.IsNullOrEmpty(endtime))
            {
                btype = string.Concat(btype, " and a.signtime<='", EscapeSignSqlText(endtime), "'");
                strbtype = string.Concat(strbtype, " and longitude.SearchTime<='", EscapeSignSqlText(endtime), "'");
            }
            string shuz = string.Empty;
            // chk1 and chk2 equal to "true" swap the literal 0 in fwd and dsd for expressions
            // built from fanwei.Wdlm and longitude.SearchTime.
            if (chk1 == "true")
            {
                shuz = shuz + " , isnull(CAST(stuff(fanwei.Wdlm,1,3,'0218') AS NVARCHAR) + cast(stuff(fanwei.Wdlm,1,3,'45.') AS NVARCHAR),'0') as fwd";

            }
            else
            {
                shuz = shuz + ",0 as fwd";
            }
            if (chk2 == "true")
            {
                shuz = shuz + ",isnull(CAST(stuff(longitude.SearchTime,1,3,'0218') AS NVARCHAR) + cast(stuff(longitude.SearchTime,1,3,'45.') AS NVARCHAR),'0') as dsd";
            }
            else
            {
                shuz = shuz + ",0 as dsd";
            }
            sb.Append("select a.z_Number,a.Signimagecount,c.SignCount,a.Nubs,a.z_TypeBillID,a.z_TypeName,a.z_ParentBillID,a.z_BTypeRootBillID,a.z_BtypeName,a.z_signtime,a.z_CustomerCode,a.z_CustomerName,");
            // z_Number numbers each customer, type and day group from the latest sign time down,
            // and Signimagecount is the size of that group.
            sb.Append("a.addr,a.longitude,a.latitude   from ( select ROW_NUMBER()over(partition by  a.CustomerCode,a.TypeID,convert(varchar(10),a.SignTime,120) ");
            sb.Append("            order by  a.CustomerCode,a.TypeID,a.signtime desc) as z_Number,            count(a.CustomerCode)over(partition by  a.CustomerCode,a.TypeID,convert(varchar(10),a.SignTime,120) ) as Signimagecount,");
            // Nubs joins the UserCode values of all sign rows in the same customer, type and day
            // with commas; stuff drops the leading comma that FOR XML PATH leaves.
            sb.Append("            cast(stuff((select ','+cast(UserCode as varchar(500)) from BTypeSignList where CustomerCode=a.CustomerCode and TypeID=a.TypeID and convert(varchar(10),SignTime,120)=convert(varchar(10),a.SignTime,120) for xml path ('')),1,1,'') AS NVARCHAR) as Nubs,                 a.TypeBillID as z_TypeBillID,a.TypeName as z_TypeName,a.Parent as z_ParentBillID,a.RootBillid as z_BTypeRootBillID,a.BTypeName as z_BtypeName,a.SignTime as z_signtime,a.CustomerCode as z_CustomerCode,            a.CustomerName as z_CustomerName,a.ClockInAddress as addr, a.longitude as longitude,a.latitude as latitude,a.datedate  from    (");
            sb.Append(string.Concat("                        select a.UserCode ,BTA.BTypeName,a.CustomerCode,BTA.RootBillid,a.Parent,a.TypeBillID,a.TypeID,a.TypeName,a.CustomerName,a.SignTime,        a.ImageAddress,a.SearchPermissions,a.ClockIn,a.ClockInAddress,a.UpdateTime,convert(varchar(10),a.SignTime,120) datedate,             a.BTypeid,a.longitude,a.latitude from BTypeSignList a  where 1=1 ", strw, " ) a left join Employee EMP ON a.UserCode= EMP.EBillID "));
            sb.Append("         where 1=1 ");
            sb.Append(" and a.BTypeid is not null ");
            sb.Append(string.Concat(" and a.Parent like '", eids, "%' "));
            // SignImageCount is joined by customer, type and day text, so days with no count row
            // keep a null SignCount.
            sb.Append(") a left join SignImageCount c on a.z_CustomerCode=c.CustomerCode and a.z_TypeBillID=c.TypeBillID and a.datedate=c.SignTime");
            sb.Append(string.Concat(" ", btype));
            sb.Append(string.Concat("       left join (select flower.Modifytime as Lmsj,flower.Wdlm as Wdlm,flower.BTypeid as Btypeid,flower.UpdateTime as z_UpdateTime from BTypeSignList flower where flower.Parent like '", eids, "%'"));
            sb.Append(")               fanwei                        on fanwei.Btypeid=a.z_CustomerCode and CONVERT(varchar(10),fanwei.z_UpdateTime,120)=a.datedate");
            sb.Append(string.Concat("       left join  (select longitude.Modifytime as Lmsj,longitude.Longitude,longitude.latitude,longitude.SearchTime,longitude.Btypeid from BTypeSignList longitude left join BTypeInfo bb on longitude.Btypeid=bb.nub where longitude.Parent like '", eids, "%'"));
            sb.Append("                     ) longitude ");
            sb.Append(string.Concat("                        on longitude.Btypeid like '", eids, "%'"));
            // Both sides are compared with database_default collation, so a collation mismatch
            // between the two columns does not stop the join.
            sb.Append(string.Concat(" and CONVERT(varchar(10),longitude.SearchTime,120) collate database_default=c.SignTime collate database_default  and longitude.Longitude=a.longitude", strbtype));
            string[] tail = new string[] { " where ('", eids, "'='' or a.z_ParentBillID='", eids, "') ", shuz };
            sb.Append(string.Concat(tail));
            dt = SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            return dt;
        }
        /// <summary>
        /// Inserts one planning row. date is written to both Date and PlanDate, and createtime is
        /// the server's local time as text.
        /// </summary>
        public override int NewSeniorCallPlanning(string billid, string etypeid, string date, string name, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            string[] values = new string[] { "  INSERT INTO [dbo].[SeniorCallPlanning]([BillID], [Etypeid], [name], [Date], [PlanDate], [createtime])  VALUES ('", EscapeSignSqlText(billid), "', '", EscapeSignSqlText(etypeid), "','", EscapeSignSqlText(name), "','", EscapeSignSqlText(date), "','", EscapeSignSqlText(date), "', '", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "')  " };
            sb.Append(string.Concat(values));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        /// <summary>
        /// Doubles each single quote so the value can sit between quotes in SQL text: O'Neil
        /// becomes O''Neil. Null comes back as null, which string.Concat treats as empty.
        /// </summary>
        private static string EscapeSignSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Parses with invariant culture and Float style, so "1e2" gives "100" and "12.50" keeps
        /// its scale as "12.50"; a comma decimal such as "12,5" throws FormatException because
        /// Float does not allow separators.
        /// </summary>
        private static string FormatSignSqlNumber(string value)
        {
            return decimal.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Turns a comma list into quoted SQL literals. Input a, 'b''c' ,, is split, trimmed and
        /// cleared of empty items, loses its outer quotes with doubled quotes undone, then is
        /// escaped again to give 'a','b''c'. An empty input gives an empty string.
        /// </summary>
        private static string FormatSignSqlList(string values)
        {
            if (string.IsNullOrEmpty(values))
            {
                return string.Empty;
            }
            return string.Join(",", values.Split(',')
                .Select(v => v.Trim())
                .Where(v => v.Length > 0)
                .Select(v => (v.Length >= 2 && v.StartsWith("'") && v.EndsWith("'")) ? v.Substring(1, v.Length - 2).Replace("''", "'") : v)
                .Select(v => string.Concat("'", EscapeSignSqlText(v), "'")));
        }
    }
}
