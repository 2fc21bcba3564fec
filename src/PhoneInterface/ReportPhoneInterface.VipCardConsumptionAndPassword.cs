/*
 * Builds and runs a filtered SQL query that returns VIP card consumption detail rows for retail
 * invoices, and provides a reversible character-shift routine for passwords. The query method adds
 * optional bill type and bill ID filters to a base filter and returns the first result table. The
 * password routine shifts each character by a key character, keeping it in 0–127, and wraps
 * encoded output in marker characters that decoding strips.
 */
using System;
using System.Linq;
using System.Data;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    partial class ReportPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// 获取VIP卡消费明细
        /// </summary>
        public override DataTable GetFZVipCardConsumptionDetail(string DBName, string LoginID, string BillType, string BillID)
        {
            // Because this condition sits in the WHERE clause, detail rows with no matching header
            // get a NULL LinkInfor and are dropped despite the LEFT JOIN.
            string strFiter = "V.LinkInfor <>''";

            if (!string.IsNullOrEmpty(BillType))
            {
                // Single quotes are doubled so the value stays inside its SQL string literal.
                strFiter = strFiter + " and V.BillTypeID='" + BillType.Replace("'", "''") + "'";
            }

            if (!string.IsNullOrEmpty(BillID))
            {
                strFiter = strFiter + " and D.BillID='" + BillID.Replace("'", "''") + "'";
            }


            string Sql = string.Format(@"select 
                                            VIP.CardName,
                                            V.BillErrID,
                                            V.CreditCode,
                                            V.PaymentCode,
                                            D.MInOrOut,
                                            D.MAmount 
                                            from FZVipConsumption_D D LEFT JOIN FZVipConsumption V ON D.BillID=V.BillID
                                            LEFT join CustomviewVIP2 VIP ON D.VipCardID=VIP.VipCardID
                                            WHERE D.BillTypeID='Invoice_GoodRetail'
                                            and {0}
                                            order by D.BillNumber,D.MIType", strFiter);

            // Returns only the first table of the result set.
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(Sql).Tables[0];
        }

        /// <summary>
        /// 密码加密函数(密码不能大于128位)
        /// encodeType=0或-1两种，-1为解密密码调用
        /// </summary>
        public static string SysPassWord(string str, int encodeType)
        {
            string PWDpsswd = "114bf3c1a1cf7fbc6662b5f0c47c305ccc2daad08a03e55c42d000064d21e38a";

            string key = "548839efd6e82cdb2f32037e13a423e5b48a8f7fc8209d9c30da01f297ae3d12";

            string tkey = PWDpsswd + key;

            int tkl = tkey.Length;

            string ss = "";

            if (str == "")
            {
                return str;
            }
            else
            {
                if (encodeType == -1)
                {
                    string PWDstr;

                    // Drops the first and last characters, the markers added during encoding,
                    // without checking what they are.
                    PWDstr = str.Substring(1, str.Length - 2);

                    for (int i = 0; i < PWDstr.Length; i++)
                    {
                        char ch = PWDstr[i]; char kThs = tkey[i % (tkl + 1)];

                        int pwd = ch - kThs;

                        // Undoes the encoding wrap, so an encoded 22 with key 50 gives -28, then
                        // 100.
                        if (pwd < 0)
                            ss += (char)(pwd + 128);
                        else
                            ss += (char)pwd;
                    }
                }
                else
                {
                    for (int i = 0; i < str.Length; i++)
                    {
                        char ch = str[i]; char kThs = tkey[i % (tkl + 1)];

                        int pwd = ch + kThs;


                        // Wraps sums over 127 back into 0–127: character 100 with key character 50
                        // gives 150, stored as 22.
                        if (pwd > 127)
                            ss += (char)(pwd - 128);
                        else
                            ss += (char)pwd;
                    }
                    //两头加入一个字符,以便校验
                    ss = "a" + ss + "a";
                }
                return ss;
            }
        }
    }
}
