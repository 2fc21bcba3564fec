/*
 * Runs three report queries against the database named by DbName and returns each result as a
 * DataTable. The first two methods call getUserPower, pick SQL fragments from StringTable
 * according to the returned permission values, and join them with the request values into one
 * statement for sql_table. The third method sends no SQL text. It fills two dictionaries of named
 * parameters and makes two helper calls: one for totals, handed back through dtTotal, and one for
 * the detail rows it returns. A sentinel value in the detail result empties it.
 */
using System.Collections.Generic;
using System.Text;
using System.Data;
using DBUtility.DBManager;
using Support;

namespace DBUtility.PhoneInterface
{
    partial class ReportPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Builds a single sale-detail query limited by BeginDate to EndDate and by product, unit,
        /// warehouse and employee IDs, with extra fragments chosen by the caller's permission
        /// values.
        /// </summary>
        public override DataTable GetFZSaleDetaillxReport(string DbName, string SortID, string STypeID_, string BeginDate,
            string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum,
            string BNum, string ENum)
        {
            // PNum, BNum and ENum are passed by ref, so the caller's values can be replaced before
            // the comparisons below. KNum, ANum and SNum are class members, not parameters.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder stringBuilder = new StringBuilder();
            string sealFieldname = "";

            string pNum1, pNum3;
            string str6 = "";
            // pNum1 goes into the earlier part of the statement and pNum3 into the later condition
            // part. In the second branch pNum3 embeds the escaped UserId, so the rows depend on
            // the calling user.
            if (PNum == StringTable.GetString2(13187))
            {
                pNum1 = StringTable.GetString2(3522);
                pNum3 = StringTable.GetString2(45463);
            }
            else
            {
                pNum1 = StringTable.GetString2(2135958);
                pNum3 = StringTable.GetString2(1395364) + EscapeSql(UserId) + StringTable.GetString2(4510);
            }
            string bNum1, bNum3;
            // This is the same choice for BNum. In the first branch bNum3 is empty, so the later
            // part gets no addition from it.
            if (BNum == StringTable.GetString2(13187))
            {
                bNum1 = StringTable.GetString2(3522);
                bNum3 = "";
            }
            else
            {
                bNum1 = StringTable.GetString2(2136063);
                bNum3 = StringTable.GetString2(1459242) + UserId + StringTable.GetString2(75);
            }

            stringBuilder.Append(StringTable.GetString2(2139409));
            stringBuilder.Append(StringTable.GetString2(2136767));
            stringBuilder.Append(StringTable.GetString2(2136798));
            stringBuilder.Append(StringTable.GetString2(2139769));
            stringBuilder.Append(StringTable.GetString2(2138253) + pNum1 + StringTable.GetString2(2138383) + bNum1);
            stringBuilder.Append(StringTable.GetString2(2138408));
            stringBuilder.Append(StringTable.GetString2(2138768) + pNum3 + bNum3 + str6);
            stringBuilder.Append(StringTable.GetString2(2138938));
            // Dates and IDs are concatenated into raw SQL text rather than bound as parameters, so
            // each passes through EscapeSql first.
            stringBuilder.Append(StringTable.GetString2(2139128) + EscapeSql(BeginDate) + StringTable.GetString2(1573744) + EscapeSql(EndDate) + StringTable.GetString2(3548));
            stringBuilder.Append(StringTable.GetString2(1388606) + EscapeSql(PTypeID_) + StringTable.GetString2(1388647) + EscapeSql(BTypeID_) + StringTable.GetString2(1388700));
            stringBuilder.Append(StringTable.GetString2(2033516) + EscapeSql(KTypeID_) + StringTable.GetString2(2033561) + EscapeSql(ETypeID) + StringTable.GetString2(1469119));
            stringBuilder.Append(StringTable.GetString2(2139973));
            stringBuilder.Append(StringTable.GetString2(195639) + sealFieldname);
            // The statement runs on the helper for DbName with dt as the table to fill, and the
            // helper's return value is returned unchanged.
            return SQLDBManger.getDbHelper(DbName).sql_table(stringBuilder.ToString(), dt);
        }

        /// <summary>
        /// Builds a single per-unit total query for BTypeID_, with fragments chosen by the BNum
        /// permission value.
        /// </summary>
        public override DataTable GetBTypeAPTotalLinerReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId, string BNum)
        {
            // This call can replace the BNum argument and the class members PNum, KNum, ANum, SNum
            // and ENum before BNum is tested.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dataTable = new DataTable();
            StringBuilder stringBuilder = new StringBuilder();
            string str = "";
            string str2 = "";
            string str5 = "";
            // str goes into an earlier fragment and str2 into a later one. In the second branch
            // both embed UserId, so the totals are limited per user.
            if (BNum == StringTable.GetString2(13187))
            {
                str = StringTable.GetString2(1389580);
                str2 = StringTable.GetString2(392340);
            }
            else
            {
                str = StringTable.GetString2(1389599) + UserId + StringTable.GetString2(3548);
                str2 = StringTable.GetString2(2202781) + UserId + StringTable.GetString2(1389901);
            }
            // The extra filter is added only when the ID is longer than five characters. For
            // example, "00001" has length 5 and adds nothing, while "0000100001" has length 10 and
            // appends the escaped filter.
            if (BTypeID_.Length > 5)
            {
                str5 = StringTable.GetString2(2140186) + EscapeSql(BTypeID_) + StringTable.GetString2(3548);
            }

            stringBuilder.Append(StringTable.GetString2(2140217));
            stringBuilder.Append(StringTable.GetString2(2140607));
            stringBuilder.Append(StringTable.GetString2(1390508));
            stringBuilder.Append(StringTable.GetString2(2140791));
            stringBuilder.Append(StringTable.GetString2(1351892) + str + StringTable.GetString2(1719260));
            stringBuilder.Append(StringTable.GetString2(2392744));
            stringBuilder.Append(StringTable.GetString2(2392817));
            stringBuilder.Append(StringTable.GetString2(2392888));
            stringBuilder.Append(StringTable.GetString2(2392957));
            // BTypeID_ is embedded here and again further down whatever its length, escaped each
            // time.
            stringBuilder.Append(StringTable.GetString2(2393024) + EscapeSql(BTypeID_) + StringTable.GetString2(2393158));
            stringBuilder.Append(StringTable.GetString2(2393209));
            stringBuilder.Append(StringTable.GetString2(2393270));
            stringBuilder.Append(StringTable.GetString2(2393426));
            stringBuilder.Append(StringTable.GetString2(2393580) + str2);
            stringBuilder.Append(StringTable.GetString2(2393768) + EscapeSql(BTypeID_) + StringTable.GetString2(2393928));
            stringBuilder.Append(StringTable.GetString2(2394033));
            stringBuilder.Append(StringTable.GetString2(2394102));
            stringBuilder.Append(StringTable.GetString2(2394139));
            stringBuilder.Append(StringTable.GetString2(2394218));
            stringBuilder.Append(StringTable.GetString2(2394309));
            stringBuilder.Append(StringTable.GetString2(2394350));
            stringBuilder.Append(StringTable.GetString2(2394383));
            // str5 is appended next to last and stays empty for short IDs, so the closing fragment
            // follows directly.
            stringBuilder.Append(StringTable.GetString2(2394446) + str5);
            stringBuilder.Append(StringTable.GetString2(2141434));

            return SQLDBManger.getDbHelper(DbName).sql_table(stringBuilder.ToString(), dataTable);
        }

        /// <summary>
        /// 营销业务往来数据查询
        /// </summary>
        public override DataTable GetReceivableListfz(string DbName, string STypeID_, string starttime, string endtime, string BTypeID_, ref DataTable dtTotal)
        {
            // These are the parameters for the totals call. Only BTypeID_, starttime and STypeID_
            // come from the caller; endtime is not passed here. The other entries are fixed
            // StringTable values, empty strings or zeros.
            Dictionary<string, object> paramsdic = new Dictionary<string, object>();
            paramsdic[StringTable.GetString2(2142901)] = StringTable.GetString2(1233571);
            paramsdic[StringTable.GetString2(2142918)] = StringTable.GetString2(2142937);
            paramsdic[StringTable.GetString2(2142958)] = "";
            paramsdic[StringTable.GetString2(2142977)] = BTypeID_;
            paramsdic[StringTable.GetString2(2142996)] = "";
            paramsdic[StringTable.GetString2(2143015)] = "";
            paramsdic[StringTable.GetString2(2143034)] = starttime;
            paramsdic[StringTable.GetString2(2143049)] = "";
            paramsdic[StringTable.GetString2(2143058)] = "";
            paramsdic[StringTable.GetString2(2135516)] = STypeID_;
            paramsdic[StringTable.GetString2(2143071)] = StringTable.GetString2(28461);
            paramsdic[StringTable.GetString2(2143092)] = 0;
            paramsdic[StringTable.GetString2(2143105)] = 0;
            paramsdic[StringTable.GetString2(2143124)] = 0;
            paramsdic[StringTable.GetString2(5388)] = 0;
            // Copy gives the caller a separate table with the same structure and rows as the
            // helper's result. The incoming dtTotal is also passed to the helper.
            dtTotal = SQLDBManger.getDbHelper(DbName).sql_table_fzye(StringTable.GetString2(2143143), dtTotal, paramsdic).Copy();


            DataTable dataTable = new DataTable();

            // These are the parameters for the detail call. It gets both starttime and endtime
            // plus the same BTypeID_ and STypeID_. Key 2143071 carries the same value as in the
            // totals call.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic[StringTable.GetString2(1615566)] = StringTable.GetString2(2143178);
            dic[StringTable.GetString2(2143183)] = StringTable.GetString2(2142937);
            dic[StringTable.GetString2(2143202)] = "";
            dic[StringTable.GetString2(2143221)] = BTypeID_;
            dic[StringTable.GetString2(2143240)] = "";
            dic[StringTable.GetString2(1489810)] = "";
            dic[StringTable.GetString2(2143259)] = "";
            dic[StringTable.GetString2(2143276)] = starttime;
            dic[StringTable.GetString2(2143299)] = endtime;
            dic[StringTable.GetString2(2143318)] = StringTable.GetString2(2997);
            dic[StringTable.GetString2(2143327)] = "";
            dic[StringTable.GetString2(2143340)] = "";
            dic[StringTable.GetString2(2143355)] = "";
            dic[StringTable.GetString2(2143368)] = "";
            dic[StringTable.GetString2(2143395)] = "";
            dic[StringTable.GetString2(2143408)] = "";
            dic[StringTable.GetString2(2143425)] = STypeID_;
            dic[StringTable.GetString2(2143071)] = StringTable.GetString2(28461);
            dic[StringTable.GetString2(2143442)] = StringTable.GetString2(13187);
            dic[StringTable.GetString2(2143465)] = StringTable.GetString2(3441);
            dic[StringTable.GetString2(2143478)] = StringTable.GetString2(3441);
            dic[StringTable.GetString2(2143503)] = StringTable.GetString2(2997);
            dic[StringTable.GetString2(2143524)] = "";
            dic[StringTable.GetString2(2143545)] = "";
            dic[StringTable.GetString2(5388)] = StringTable.GetString2(2143574);

            // This uses the sql_table_erpfz helper, not the one used for totals, with its own
            // command name.
            dataTable = SQLDBManger.getDbHelper(DbName).sql_table_erpfz(StringTable.GetString2(2143589), dataTable, dic);
            // When the first cell of the first row equals StringTable entry 41322, the result is
            // swapped for a new DataTable with no columns or rows. A result with no rows is
            // returned as it came.
            if (dataTable.Rows.Count > 0)
            {
                if (dataTable.Rows[0][0].ToString() == StringTable.GetString2(41322))
                {
                    dataTable = new DataTable();
                }
            }

            return dataTable;
        }
    }
}
