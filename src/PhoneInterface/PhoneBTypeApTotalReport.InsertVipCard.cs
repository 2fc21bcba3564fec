/*
 * Enrolls a member card through the stored procedure named by Const.sys_sp_InsertVipCard. It fills
 * a parameter dictionary from the request and from fixed values, then takes the new card's ID from
 * the procedure's first result cell. If that cell is missing, it looks the ID up in VIPCard by
 * card number and Names. When a base64 photo is supplied, it is written into VIPCard.Photo for
 * that ID. The method returns the ID, "-101" when no ID is found, or Const.ERRORCANTREAD on any
 * exception. EscapeSqlLiteral doubles single quotes for the literals in the lookup query.
 */
using DBUtility.DBManager;
using Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 营业员端
    /// </summary>
    internal partial class PhoneBTypeApTotalReport : ReportPhoneInterface
    {
        #region 会员
        /// <summary>
        /// 会员添加
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="back"></param>
        /// <returns></returns>
        public override string InsertVipCard(string DbName, InsertVip back)
        {
            try
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                Dictionary<string, object> dic = new Dictionary<string, object>();
                DataTable dt = new DataTable();
                parameters["LoginID"] = "-1";//登录帐号
                parameters["Person"] = back.Person;//会员姓名
                parameters["Mobile"] = back.Mobile;//手机
                parameters["Birthday"] = back.Birthday;//日期
                parameters["IDCard"] = back.IDCard;//身份证
                parameters["CreateDate"] = DateTime.Now.ToString("yyyy-MM-dd");//创建日期
                parameters["Email"] = back.Email;//邮箱
                // The dictionary's default comparer is case-sensitive, so "sex" here and "Sex"
                // below are two separate entries holding the same value.
                parameters["sex"] = back.SexType;//性别
                parameters["Address"] = back.Address;//住址
                parameters["Company"] = back.Company;//公司
                parameters["Comment"] = back.Comment;//备注
                parameters["MTypeID"] = "-1";//报告类型
                parameters["TypeRate"] = "-1";//会员类型
                parameters["Integral"] = "-1";//积分
                parameters["UserPWD"] = SysPassWord(back.PWD, 1);//密码
                parameters["FAX"] = "";//传真
                parameters["ZipCode"] = "";//邮编
                parameters["ICQ"] = "";//QQ
                parameters["OrderMan"] = "";//下货人
                parameters["MSN"] = "";//MSN
                parameters["STypeID"] = back.STypeID;//门店id
                parameters["CardNO"] = back.CardNO;//会员卡号
                parameters["CardTypeID"] = back.CardTypeID;//卡类型id
                parameters["ValidDate"] = DateTime.Now.ToString("yyyy-MM-dd");//发卡日期
                parameters["IsValid"] = "1";//是否有效
                parameters["NameTwo"] = GetChineseSpell.Convert(back.Person);//简写
                parameters["Names"] = "-1";//姓2
                parameters["NickName"] = "-1";//名2
                parameters["Number"] = "";//会员卡编号调用存储过程
                parameters["TCount"] = "";//回头次数
                parameters["TMoney"] = "";//回头金额
                parameters["LastD"] = "";//最近消费
                parameters["SalesID"] = "-1";//营业员
                parameters["Sex"] = back.SexType;//性别
                parameters["Height"] = "";//身高
                parameters["Variable"] = "";//体型
                parameters["Nationality"] = "";//名族
                parameters["Wed"] = "";//是否结婚
                parameters["Job"] = "";//职业
                // A failure in the procedure call is swallowed, which leaves dt as the empty table
                // created above, so the lookup branch runs instead.
                try
                {
                    dt = SQLDBManger.getDbHelper(DbName).sql_table_erp(Const.sys_sp_InsertVipCard, dt, parameters).Copy();
                }
                catch
                {
                }
                string tem = "";

                if (dt.Rows.Count > 0)
                {
                    tem = dt.Rows[0][0].ToString().Trim();
                    // The photo is written only when the procedure returned a non-blank ID.
                    // Invalid base64 makes FromBase64String throw, and the outer catch turns that
                    // into Const.ERRORCANTREAD even though the card row may already exist.
                    if (!string.IsNullOrEmpty(back.Graph) && tem != "") //保存图片
                    {
                        int suess = SQLDBManger.getDbHelper(DbName).Writre(string.Format(@"Update VIPCard set Photo =@Photo where ID in ('{0}')", tem), Convert.FromBase64String(back.Graph));
                    }
                }
                else
                {
                    // The fallback lookup matches the request's card number and person against
                    // CardNo and Names. A null value concatenates as an empty string, so it
                    // matches CardNo = ''.
                    string sql = "Select convert(varchar(36),ID) from VIPCard Where (CardNo = '" + EscapeSqlLiteral(back.CardNO) + "') And Names = '" + EscapeSqlLiteral(back.Person) + "'";
                    DataTable data = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                    if (data.Rows.Count > 0)
                    {
                        tem = data.Rows[0][0].ToString();
                        // The photo is saved here on the lookup path, and above when the stored
                        // procedure returned a row.
                        if (!string.IsNullOrEmpty(back.Graph)) //保存图片
                        {
                            byte[] byte1 = Convert.FromBase64String(back.Graph);
                            // Reading the stream's full length back yields the same bytes that
                            // were decoded.
                            MemoryStream MStream = new MemoryStream(byte1);
                            BinaryReader binaryReader = new BinaryReader(MStream);
                            byte1 = binaryReader.ReadBytes(Convert.ToInt32(MStream.Length));
                            string sqlwrite = string.Format(@"Update VIPCard set Photo =@Photo where ID in ('{0}')", tem);
                            int suess = SQLDBManger.getDbHelper(DbName).Writre(sqlwrite, byte1);
                        }
                    }
                    else
                        tem = "";
                }
                // A blank ID from either path gives "-101".
                if (tem.Trim() == "") { return "-101"; }
                dt.Dispose();
                return tem;
            }
            catch { return Const.ERRORCANTREAD; }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected static string EscapeSqlLiteral(string value)
        {
            // Doubles each single quote so a value can sit inside a quoted SQL literal, so a'b
            // becomes a''b; null stays null.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
    }
}
