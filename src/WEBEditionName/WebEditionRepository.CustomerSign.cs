/*
 * Builds SQL text for signing-record queries, deletes and counts, runs it through
 * SQLDBManger.getDbHelper against the database named by DBName, and returns the first result table
 * or what ExcueNoQuery returns. Each method grows a string of " and ..." conditions from whichever
 * arguments are non-empty. Text values pass through EscapeSql and numbers through double.Parse,
 * and the result is joined with fixed fragments, many fetched from StringTable.GetString2.
 * GetBtypeSignList runs two queries, one to set count and one for the requested slice, then fills
 * timing columns by walking the rows in order. The methods share no state; each call builds its
 * own SQL.
 */
using DBUtility.DBManager;
using Support;
using System;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.Text;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionRepository:BaseWEBEditionName
    {
        /// <summary>
        /// 获取网银签章记录
        /// </summary>
        public override DataTable GetBtypeSignList(string loginid, string EtypeId, string BtypeId, string BeginTime, string EndTime, int page, int pagesize, ref int count, string DBName, string maxAccuracy, string minAccuracy)
        {
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            string str = "";
            string _str = "";

            // The user filter applies only when loginid is given, and its shape depends on whether
            // EtypeId is empty or equal to loginid.
            if (!string.IsNullOrEmpty(loginid))
            {
                if (!string.IsNullOrEmpty(EtypeId))
                {
                    if (EtypeId == loginid)
                    {
                        // Because _str starts with "and", SQL precedence binds it to the b.UserID
                        // test alone, giving a.UserID='x' OR (b.UserID='x' AND (bank_table_id...
                        // OR collect_name...)).
                        _str = string.Format("and (bank_table_id='{0}' or collect_name='{1}')", "916302017010a0332b0b72040a5f08f2", EscapeSql(EtypeId));
                        str = string.Format(" and (a.UserID='{0}' or b.UserID='{1}' {2} )", EscapeSql(loginid), EscapeSql(loginid), _str);
                    }
                    else
                    {
                        _str = string.Format("and (bank_table_id='{0}' or collect_name='{1}')", "916302017010a0332b0b72040a5f08f2", EscapeSql(EtypeId));
                        str = string.Format(" and (b.UserID='{0}' {1})", EscapeSql(loginid), _str);
                    }
                }
                else
                {
                    // With no EtypeId, rows match the login on either side, or have no user on
                    // both sides.
                    str = string.Format(" and (a.UserID='{0}' or b.UserID='{1}' or (a.UserID is null and b.UserID is null))", EscapeSql(loginid), EscapeSql(loginid));
                }

            }

            //如果所选择的合同类型不为空
            if (!string.IsNullOrEmpty(BtypeId))
            {
                str += string.Format(@" and file_type_name like '%{0}%'", EscapeSql(BtypeId));
            }
            //如果起始时间不为空
            if (!string.IsNullOrEmpty(BeginTime))
            {
                // Both time bounds are strict and compared as the text given, so a row signed
                // exactly at BeginTime or EndTime is excluded.
                str += string.Format(@" and signing_time>'{0}'", EscapeSql(BeginTime));
            }
            //如果截至时间不为空
            if (!string.IsNullOrEmpty(EndTime))
            {
                str += string.Format(@" and signing_time<'{0}'", EscapeSql(EndTime));
            }
            if (!string.IsNullOrEmpty(minAccuracy))
            {
                // The value is parsed and re-rendered with the invariant culture, so only a number
                // reaches the SQL, always with "." as the decimal point; non-numeric input throws
                // FormatException before any query runs.
                str += StringTable.GetString2(100686) + double.Parse(minAccuracy, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            }
            if (!string.IsNullOrEmpty(maxAccuracy))
            {
                str += StringTable.GetString2(100721) + double.Parse(maxAccuracy, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            }
            sb.Append(StringTable.GetString2(100756));
            sb.Append(StringTable.GetString2(101024));
            sb.Append(StringTable.GetString2(101324));
            sb.Append(StringTable.GetString2(101568));
            sb.Append(StringTable.GetString2(101702) + str + StringTable.GetString2(101725));
            sb.Append(StringTable.GetString2(101734));
            // This first query reads the whole filtered set just so count can be its row count;
            // count is unaffected by page and pagesize.
            dt = SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            count = dt.Rows.Count;
            sb = new StringBuilder();
            sb.Append(StringTable.GetString2(101839));
            sb.Append(StringTable.GetString2(102029));
            sb.Append(StringTable.GetString2(435062));
            sb.Append(StringTable.GetString2(102621));
            sb.Append(StringTable.GetString2(102863));
            // The numbers spliced in are page + 1 and page + pagesize, so page=20 and pagesize=10
            // give 21 and 30; page is used as a row offset, not a page number.
            sb.Append(string.Concat(StringTable.GetString2(102995), str, StringTable.GetString2(103020), page + 1, StringTable.GetString2(103184), page + pagesize, StringTable.GetString2(45463)));
            dt = SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            // Rows without a SigedDate are skipped and keep whatever WastTime the query returned.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["SigedDate"].ToString() != "")
                {
                    TimeSpan ts;
                    DateTime dtTime = Convert.ToDateTime(dt.Rows[i]["SigedDate"]);
                    ts = dtTime.Subtract(Convert.ToDateTime(dt.Rows[i]["DocGuid"]));
                    // WastTime is the minutes from the DocGuid time to SigedDate to two decimals
                    // plus a suffix, e.g. DocGuid 10:00 and SigedDate 10:30 give "30.00" and the
                    // suffix.
                    dt.Rows[i]["WastTime"] = double.Parse(ts.TotalMinutes.ToString()).ToString("0.00") + StringTable.GetString2(103232);

                    if (i != dt.Rows.Count - 1)
                    {
                        // The next row gets a gap only when it has the same ECNID, a different
                        // FielGuid and a DocGuid on the same calendar day, so this relies on the
                        // query returning related rows next to each other.
                        if (dt.Rows[i]["ECNID"].ToString() == dt.Rows[i + 1]["ECNID"].ToString() && dt.Rows[i]["FielGuid"].ToString() != dt.Rows[i + 1]["FielGuid"].ToString() && Convert.ToDateTime(dt.Rows[i]["DocGuid"].ToString()).ToString("yyyy-MM-dd") == Convert.ToDateTime(dt.Rows[i + 1]["DocGuid"].ToString()).ToString("yyyy-MM-dd"))
                        {
                            // The gap runs from this row's SigedDate to the next row's DocGuid,
                            // e.g. signed 10:30 and next started 10:45 gives "15.00".
                            TimeSpan ts1 = Convert.ToDateTime(dt.Rows[i + 1]["DocGuid"]).Subtract(Convert.ToDateTime(dt.Rows[i]["SigedDate"]));
                            dt.Rows[i + 1][StringTable.GetString2(103273)] = double.Parse(ts1.TotalMinutes.ToString()).ToString("0.00") + StringTable.GetString2(103232);
                        }
                    }
                }
            }
            return dt;
        }
        /// <summary>
        ///  获取个人签章记录
        /// </summary>
        public override DataTable GetCollectionInfoList(string fullname, string loginname, string usercode, string DBName)
        {
            // Filters are ANDed, so with every argument empty all rows of the view are returned.
            string str = string.Empty;
            //如果中文名
            if (!string.IsNullOrEmpty(fullname))
            {
                str += string.Format(@" and real_user_name='{0}'", EscapeSql(fullname));
            }
            //如果登陆名
            if (!string.IsNullOrEmpty(loginname))
            {
                str += string.Format(@" and user_name='{0}'", EscapeSql(loginname));
            }
            //如果查询条件为用户名
            if (!string.IsNullOrEmpty(usercode))
            {
                str += StringTable.GetString2(103391) + EscapeSql(usercode) + StringTable.GetString2(103335);
            }
            StringBuilder sb = new StringBuilder();

            sb.Append(@"   SELECT user_account_id as ECN_Id,user_name as PersonName,real_user_name as RealName,account_name as ECNSealName,credential_no as Code,");
            sb.Append(@" account_nickname as Alias,nation_name as BelongTo,mobile_phone_no as khNO,email_address as email,file_count as Counts,invalid_date as validDate ");
            // "where 1=1" lets each optional filter start with " and" whether or not any precede
            // it.
            sb.Append(string.Format(@" from v_web_bank_ca_record where 1=1 "));
            sb.Append(str);
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        /// <summary>
        /// 删除网银个人签章
        /// </summary>
        public override int DeleteCollectionInfo(string nub, string DBName)
        {
            // Removes the rows outright, keyed by user_account_id.
            string sql = string.Format(@"delete from v_web_bank_ca_record WHERE user_account_id='{0}'", EscapeSql(nub));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }
        /// <summary>
        /// 删除网银合同签章记录
        /// </summary>
        public override int DelCollection(string nub, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Unlike DeleteCollectionInfo, this only sets del_flag to 1 on rows matching
            // bank_file_id, so they remain in the table.
            sb.Append(string.Format(@"UPDATE v_web_bank_ca_record set del_flag=1 where bank_file_id='{0}'", EscapeSql(nub)));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }


        /// <summary>
        /// 获取个人签名数量统计
        /// </summary>
        /// <param name="ifs">if等于1为预处理1</param>
        /// <param name="chk1">个人签章数量</param>
        /// <param name="chk2">均值签章数量</param>
        public override DataTable GetCusSignimageCountList(string starttime, string endtime, string btypeid, string ifs, string chk1, string chk2, string DBName)
        {
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();

            string str = "";
            string str1 = "";
            string str2 = "";
            //如果预处理
            if (ifs == "1")
            {
                // In the pre-processing path (ifs "1") an empty btypeid is replaced by a default
                // from the string table, so a signature filter is always applied.
                if (string.IsNullOrEmpty(btypeid))
                {
                    btypeid = StringTable.GetString2(28461);
                }
                str = string.Format(" and signature_id='{0}' ", EscapeSql(btypeid));
            }
            else
            {
                //如果不是预处理订单
                if (!string.IsNullOrEmpty(btypeid))
                {
                    // Outside that path, all three filter strings stay empty when btypeid is
                    // empty, so no type filter is applied.
                    str = StringTable.GetString2(104089) + EscapeSql(btypeid) + StringTable.GetString2(104120);
                    str1 = StringTable.GetString2(104159) + EscapeSql(btypeid) + StringTable.GetString2(3548);
                    str2 = StringTable.GetString2(104188) + EscapeSql(btypeid) + StringTable.GetString2(3548);
                }
            }
            //如果签章模板
            string typetempid = "";
            // The default value maps back to an empty typetempid, so the pre-processing path with
            // no btypeid matches the non-filtered case in the five places typetempid is spliced
            // below; any other value, including null, is used as is.
            if (btypeid == StringTable.GetString2(28461))
            {
                typetempid = "";
            }
            else
            {
                typetempid = btypeid;
            }
            //签章开始时间
            if (!string.IsNullOrEmpty(starttime))
            {
                // str1 uses strict create_time bounds, while str2 gets its own fragments for the
                // same times.
                str1 += string.Format(@" and create_time>'{0}'", EscapeSql(starttime));
                str2 += StringTable.GetString2(435813) + EscapeSql(starttime) + StringTable.GetString2(3548);
            }
            //签章结束时间
            if (!string.IsNullOrEmpty(endtime))
            {
                str1 += string.Format(@" and create_time<'{0}'", EscapeSql(endtime));
                str2 += StringTable.GetString2(435904) + EscapeSql(endtime) + StringTable.GetString2(4510);
            }
            string str11 = string.Empty;
            // chk1 is compared to the literal "chk1", and chk2 to a string-table value; each picks
            // one of two fragments, so str11 always ends up holding exactly two.
            if (chk1 == "chk1")
            {
                str11 += StringTable.GetString2(104480);
            }
            else
            {
                str11 += StringTable.GetString2(104517);
            }
            if (chk2 == StringTable.GetString2(104558))
            {
                str11 += StringTable.GetString2(104561);
            }
            else
            {
                str11 += StringTable.GetString2(104600);
            }
            // The final statement is assembled from fixed fragments with str, str1, str2 and
            // typetempid inserted between them, and str11 appended last.
            sb.Append(StringTable.GetString2(104643));
            sb.Append(StringTable.GetString2(105081));
            sb.Append(StringTable.GetString2(105345));
            sb.Append(StringTable.GetString2(435973));
            sb.Append(StringTable.GetString2(105712) + str + StringTable.GetString2(105894));
            sb.Append(StringTable.GetString2(105909));
            sb.Append(StringTable.GetString2(106059));
            sb.Append(StringTable.GetString2(106080) + typetempid + StringTable.GetString2(106216));
            sb.Append(StringTable.GetString2(106293));
            sb.Append(StringTable.GetString2(3522) + str1);
            sb.Append(StringTable.GetString2(106378) + typetempid + StringTable.GetString2(106455));
            sb.Append(StringTable.GetString2(106470));
            sb.Append(StringTable.GetString2(106537) + typetempid + StringTable.GetString2(106634));
            sb.Append(StringTable.GetString2(106691));
            sb.Append(StringTable.GetString2(106698) + typetempid + StringTable.GetString2(106771));
            sb.Append(StringTable.GetString2(106969) + str2);
            sb.Append(string.Concat(StringTable.GetString2(107010), typetempid, StringTable.GetString2(107091), typetempid, StringTable.GetString2(107210), str11));
            dt = SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
            return dt;
        }
    }
}
