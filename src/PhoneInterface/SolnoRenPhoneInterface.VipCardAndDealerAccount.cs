/*
 * Builds and runs SQL Server queries for the phone interface: a filtered image list, a member-card
 * insert with a lookup fallback, and a per-partner report, all sent through SQLDBManger for the
 * named database. Caller text is placed into the SQL strings only after EscapeSqlLiteral,
 * QuoteIdentifier or FormatInListItem has run on it. SysPassWord is a reversible character shift
 * used to store the new member's password.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Globalization;
using DBUtility.DBManager;
using Model;
using Support;

namespace DBUtility.PhoneInterface
{
    internal partial class SolnoRenPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// 获取图片列表
        /// </summary>
        public override DataTable GetPhotoList(string DbName, string bdate, string edate, string imagetype, string userid, string btypeid,string sortid) 
        {
            // The helper fills and returns this table, so the caller gets an empty table when
            // nothing matches.
            DataTable table =new DataTable();
            string strCount = "";
            string strWhere = "";
            string strSql = "";

            // Each filter is added only when its trimmed argument is non-empty, so passing "" for
            // every argument returns the whole rubbishimage table.
            if (bdate.Trim() != "" || edate.Trim() != "")
            {
                // The bounds are compared as quoted literals and are inclusive, so bdate
                // "2020-01-01" alone gives " AND fdata >= '2020-01-01'".
                strSql = (bdate.Trim() != "" ? String.Concat(" AND fdata >= '", EscapeSqlLiteral(bdate), "'") : "") + (edate.Trim() != "" ? String.Concat(" AND fdata <= '", EscapeSqlLiteral(edate), "'") : "");
            }

            if (btypeid.Trim() != "")
            {
                strSql = strSql + " and btypeid='" + EscapeSqlLiteral(btypeid) + "' ";
            }

            if (userid.Trim() != "")
            {
                strSql = strSql + " and userid='" + EscapeSqlLiteral(userid) + "' ";
            }

            // imagetype names a column rather than a value, so it is bracket-quoted and the filter
            // keeps rows where that column is not an empty string.
            if (imagetype.Trim() != "")
            {
                strWhere = " and " + QuoteIdentifier(imagetype.Trim()) + "<>''";
            }

            // The "1=1" lets every optional clause start with AND.
            strCount = " select * from  rubbishimage where 1=1 " + strWhere + strSql + " order by btypeid,fdata,fdata";


            return SQLDBManger.getDbHelper(DbName).sql_table(strCount, table);
        }

        /// <summary>
        /// With encodeType -1 the input is decoded; any other value encodes it. Each character is
        /// shifted by the key character at the same position, with the key repeating cyclically,
        /// and the result is kept within 0 to 0x7F.
        /// </summary>
        public static string SysPassWord(string str, int encodeType)
        {
            string publicKey = "WELRATO";
            string keySuffix = "5315";
            string keyText = publicKey + keySuffix;
            int count = keyText.Length;
            string result = "";
            // Empty input is returned unchanged in both directions.
            if (str == "")
            {
                return str;
            }
            if (encodeType == -1)
            {
                // Decoding drops the first and last character, which are the "¤" markers that
                // encoding adds.
                string body = str.Substring(1, str.Length - 2);
                for (int i = 0; i < body.Length; i++)
                {
                    int code = body[i];
                    int keyCode = keyText[i % count];
                    // Decoding reverses the encoding step. For example, 0x40 minus a key code of
                    // 0x50 is -0x10, and adding 0x80 gives back 0x70.
                    int key = code - keyCode;
                    if (key < 0)
                    {
                        result = result + Convert.ToChar(key + 0x80);
                    }
                    else
                    {
                        result = result + Convert.ToChar(key);
                    }
                }
                return result;
            }
            for (int j = 0; j < str.Length; j++)
            {
                int code = str[j];
                int keyCode = keyText[j % count];
                // A code of 0x70 plus a key code of 0x50 is 0xC0, which is above 0x7F, so 0x40 is
                // written. The round trip only holds for characters up to 0x7F.
                int sum = code + keyCode;
                if (sum > 0x7f)
                {
                    result = result + Convert.ToChar(sum - 0x80);
                }
                else
                {
                    result = result + Convert.ToChar(sum);
                }
            }
            result = "¤" + result + "¤";
            return result;
        }

        /// <summary>
        /// Returns the new record's id as text, or "-5001" when no id can be obtained or any step
        /// throws.
        /// </summary>
        public override string InsertVipCard(string DbName, InsertVip back)
        {
            Dictionary<string, object> insertPara = new Dictionary<string, object>();
            DataTable dataTable = new DataTable();
            try
            {
                insertPara["xid"] = "2997";
                insertPara["fnote"] = back.Person;//名字
                insertPara["fphone"] = back.Mobile;
                insertPara["birth"] = back.Birthday;//出生日期
                insertPara["fcard"] = back.IDCard;
                insertPara["regdate"] = DateTime.Now.ToString("yyyy-MM-dd");
                insertPara["femail"] = back.Email;
                insertPara["sextype"] = back.SexType;//性别   
                insertPara["faddress"] = back.Address;//地址    
                insertPara["fcompany"] = back.Company;//公司归属
                insertPara["beizhu"] = back.Comment;
                insertPara["gzr"] = "2997";
                insertPara["gzrq"] = "2997";
                insertPara["gzsj"] = "2997";
                insertPara[StringTable.GetString2(2126671)] = "2997";
                // The password is stored in the encoded form produced by SysPassWord with a type
                // other than -1.
                insertPara["fpwd"] = SysPassWord(back.PWD, 1);
                insertPara["imgpath"] = "";
                insertPara["wxid"] = "";
                insertPara["wxname"] = "";
                insertPara["wximg"] = "";
                insertPara["wxam"] = "";
                insertPara["zstypeid"] = back.STypeID; //商城公司ID
                insertPara["fnumber"] = back.CardNO;   //会员卡号
                insertPara["cardtypeid"] = back.CardTypeID;//会员卡类型
                insertPara["khsj"] = DateTime.Now.ToString("yyyy-MM-dd"); //开户时间
                insertPara["USETYPEID"] = "13187"; //会员使用状态
                insertPara["helpcode"] = "";
                // The spelling column is derived from the member's name by GetChineseSpell.
                insertPara["fpyname"] =  GetChineseSpell.Convert(back.Person);
                insertPara["updatemk"] = "2997";
                insertPara["gryid"] = "2997";
                insertPara["fenid"] = "2997";
                insertPara["kdate"] = "13187";

                insertPara["sydate"] = "";
                insertPara[StringTable.GetString2(2295904)] = "2997";
                insertPara["jsunit"] = "";
                try
                {
                    // Failures of the stored procedure call are ignored, which leaves dataTable
                    // empty so the lookup below runs.
                    var dataTable1 = SQLDBManger.getDbHelper(DbName).sql_table_erp("Crm_btype_Insert", dataTable, insertPara);
                    dataTable = dataTable1.Copy();
                }
                catch { }
                string id = "";
                // The procedure's first column of its first row is taken as the id.
                if (dataTable.Rows.Count > 0)
                {
                    id = dataTable.Rows[0][0].ToString().Trim();
                }
                else
                {
                    // This fallback searches BType by the card number and the person's name,
                    // joined by text fragments from StringTable, and takes the first matching
                    // BTypeID.
                    string strSql = "select BTypeID from BType where FNumber='" + EscapeSqlLiteral(back.CardNO) + StringTable.GetString2(2127217) + EscapeSqlLiteral(back.Person) + StringTable.GetString2(3548);
                    var table = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
                    if (table.Rows.Count > 0)
                    {
                        id = table.Rows[0][0].ToString();
                    }
                }
                if (id.Trim() == "")
                {
                    return "-5001";
                }
                dataTable.Dispose();

                return id;
            }
            catch
            {
            }
            return "-5001";
        }

        /// <summary>
        /// Assembles one SELECT over BType with a nested sum, narrowed by the partner filters built
        /// first. BTypeID_ is inserted four times and j twice, between fragments taken from
        /// StringTable.
        /// </summary>
        public override DataTable GetDealersBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId) 
        {
            System.Data.DataTable table4 = new System.Data.DataTable();
            StringBuilder builder = new StringBuilder();
            string SqlFilter = "";
            string strFilter = "";
            // Either condition sets the same pair of filters. SqlFilter goes into the inner query
            // and strFilter goes into the outer filter.
            if (UserId == "49414")
            {
                SqlFilter = "  And (BType.FNumber='17217') ";
                strFilter = "  AND (SR.BTypeID in (Select BTypeID from Bill_SendRcvT where Left(FNumber,5)='17217' ))";
            }
            if (BNum == "13187")
            {
                SqlFilter = "  And (BType.FNumber='17217') ";
                strFilter = "  AND (SR.BTypeID in (Select BTypeID from Bill_SendRcvT where Left(FNumber,5)='17217' ))";
            }
            string strSql2 = "";
            if (STypeID_.ToString().Trim() == "")
            {
                strSql2 = "";
            }
            else
            {
                // The comma list becomes an IN clause. "3" gives " AND BType.STypeOfBelongingID in
                // (3)", and "3,5" gives "  AND (BType.STypeOfBelongingID in (3,5)) ". Each item is
                // formatted separately.
                var STypeID = STypeID_.Split(',');
                if (STypeID.Length == 1)
                {
                    strSql2 = "  AND BType.STypeOfBelongingID in (" + FormatInListItem(STypeID_) + ")";
                }
                else
                {
                    for (int i = 0; i < STypeID.Length; i++)
                    {
                        if (i == 0)
                            strSql2 = strSql2 + @"  AND (BType.STypeOfBelongingID in (" + FormatInListItem(STypeID[i]) + ",";
                        else if (i == STypeID.Length - 1)
                            strSql2 = strSql2 + @"" + FormatInListItem(STypeID[i]) + ")) ";
                        else
                            strSql2 = strSql2 + @"" + FormatInListItem(STypeID[i]) + ",";
                    }
                }
            }
            // This value is escaped once here and then reused at every place it is spliced in.
            string beginValue = EscapeSqlLiteral(BTypeID_);
            builder.Append("  SELECT BType.*,  ");
            builder.Append(" (Select FName from SType where SType.STypeID=BType.STypeOfBelongingID) as FSTypeID   ,   ");
            builder.Append(" isnull((SELECT convert(decimal(18,1),SUM(LMB.fqty))");
            builder.Append(" FROM  Bill_LMT LMT  ");
            builder.Append(StringTable.GetString2(2204097));
            builder.Append(StringTable.GetString2(2204377));
            builder.Append(StringTable.GetString2(2204595));
            builder.Append(StringTable.GetString2(1391716) + SqlFilter + StringTable.GetString2(2204783));
            builder.Append(StringTable.GetString2(2212457) + beginValue + StringTable.GetString2(1352015) + j + StringTable.GetString2(2212530));
            builder.Append(StringTable.GetString2(2204976) + strFilter + StringTable.GetString2(2205019) + strSql2);
            builder.Append(StringTable.GetString2(2212678) + beginValue + StringTable.GetString2(1352015) + j + StringTable.GetString2(2212755));
            builder.Append(StringTable.GetString2(2212826) + beginValue + StringTable.GetString2(1392459) + beginValue + StringTable.GetString2(1392494));
            return SQLDBManger.getDbHelper(DbName).sql_table(builder.ToString(), table4);
        }

        /// <summary>
        /// Doubling single quotes keeps a value inside its SQL string literal, so O'Neil becomes
        /// O''Neil. A null value passes through as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// An already bracketed name is first unwrapped and unescaped, so "[a]]b]" becomes a]b.
        /// Every "]" is then doubled again, which gives "[a]]b]" once more instead of nested
        /// brackets.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            if (name.Length >= 2 && name.StartsWith("[") && name.EndsWith("]"))
            {
                name = name.Substring(1, name.Length - 2).Replace("]]", "]");
            }
            return "[" + name.Replace("]", "]]") + "]";
        }

        private static string FormatInListItem(string item)
        {
            string text = item.Trim();
            decimal number;
            // Plain decimals such as "12" or "-3.5" pass through unquoted. Thousands separators,
            // exponents and inner spaces are not accepted by these number styles.
            if (decimal.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
            {
                return text;
            }
            // A value that is already quoted is unwrapped and unescaped first, so "'O''Neil'" and
            // "O'Neil" both end up as 'O''Neil'.
            if (text.Length >= 2 && text.StartsWith("'") && text.EndsWith("'"))
            {
                text = text.Substring(1, text.Length - 2).Replace("''", "'");
            }
            return "'" + EscapeSqlLiteral(text) + "'";
        }
    }
}
