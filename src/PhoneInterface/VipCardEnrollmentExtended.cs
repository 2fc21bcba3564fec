/*
 * Overrides the inherited member-card enrollment with the same flow but a larger parameter set.
 * Besides the base fields, it sends account, principal, bonus, settlement and points balances plus
 * accumulated stock and amount, mostly as "-1" or "". The ID comes from the stored procedure's
 * first result cell or, if that is missing or the call fails, from a VIPCard lookup by card number
 * and Names. Unlike the base method, it saves the photo only on the lookup path. It returns the
 * ID, "-101" or Const.ERRORCANTREAD.
 */
using DBUtility.DBManager;
using Model;
using System;
using System.Collections.Generic;
using System.Data;
namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 营业员端
    /// </summary>
    internal class VipCardEnrollmentExtended : PhoneBTypeApTotalReport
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
                // Starts empty so that, if the procedure call below fails, Rows.Count is 0 and the
                // lookup branch runs.
                DataTable dt = new DataTable();
                parameters["LoginID"] = "-1";//登录帐号
                parameters["Person"] = back.Person;//会员姓名
                parameters["Mobile"] = back.Mobile;//手机
                parameters["Birthday"] = back.Birthday;//日期
                parameters["IDCard"] = back.IDCard;//身份证
                parameters["CreateDate"] = DateTime.Now.ToString("yyyy-MM-dd");//创建日期
                parameters["Email"] = back.Email;//邮箱
                // Dictionary keys are case-sensitive by default, so "sex" here and "Sex" further
                // down are separate entries with the same value.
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
                //帐户余额
                parameters["ThisRealMoney"] = "-1";
                //本金余额
                parameters["SaveMoney"] = "";
                //赠金余额
                parameters["GiveMoney"] = "";
                //结算余额
                parameters["BasicMoney"] = "-1";
                //积分余额
                parameters["ThisRealIntegral"] = "-1";
                //累计库存
                parameters["TotalStock"] = "-1";
                //累计金额
                parameters["TotalMoney"] = "-1";
                // Any exception from the procedure call is swallowed here, so errors are reported
                // only by the outer catch.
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
                    // No photo is stored on this path, even when back.Graph is supplied.
                    tem = dt.Rows[0][0].ToString().Trim();
                }
                else
                {
                    // Builds the lookup with EscapeSqlLiteral, which is inherited from the base
                    // class. A null card number or person concatenates as empty text.
                    string sql = "Select convert(varchar(36),ID) from VIPCard Where (CardNo = '" + EscapeSqlLiteral(back.CardNO) + "') And Names = '" + EscapeSqlLiteral(back.Person) + "'";
                    DataTable data = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                    if (data.Rows.Count > 0)
                    {
                        tem = data.Rows[0][0].ToString();
                        if (!string.IsNullOrEmpty(back.Graph)) //保存图片
                        {
                            // Invalid base64 throws here, and the outer catch returns
                            // Const.ERRORCANTREAD even though the card already exists.
                            byte[] byte1 = Convert.FromBase64String(back.Graph);
                            System.IO.MemoryStream MStream = new System.IO.MemoryStream(byte1);
                            System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(MStream);
                            // Reading back the stream's full length leaves byte1 unchanged.
                            byte1 = binaryReader.ReadBytes(Convert.ToInt32(MStream.Length));
                            // The ID is formatted into the SQL text, while the photo bytes are
                            // passed separately to Writre.
                            string sqlwrite = string.Format(@"Update VIPCard set Photo =@Photo where ID in ('{0}')", tem);
                            int suess = SQLDBManger.getDbHelper(DbName).Writre(sqlwrite, byte1);
                        }
                    }
                    else
                        tem = "";
                }
                // A blank ID from either path gives "-101", and any exception gives
                // Const.ERRORCANTREAD.
                if (tem.Trim() == "") { return "-101"; }
                dt.Dispose();
                return tem;
            }
            catch { return Const.ERRORCANTREAD; }
        }
        #endregion
    }
}
