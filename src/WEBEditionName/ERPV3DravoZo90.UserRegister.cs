/*
 * Queries and edits software registration data: RegisterSoftware rows, registration card rows,
 * ERPPois photo rows and the newest Windows7_UserRegister entry, for the ERPV3DravoZo90 edition.
 * Each method builds its SQL as a string, passes caller values through SqlEscape, often splices in
 * fragments fetched by number from StringTable.GetString2, and runs it on the helper
 * SQLDBManger.getDbHelper returns for the database name passed last. Methods taking a virtual name
 * turn it into a filter fragment when it is non-empty, and use a fixed fragment instead when it is
 * null or empty. Reads hand back the first DataTable of the result, and writes report success from
 * the affected-row count, with a threshold that differs per method. The methods shown share no
 * fields, so they can be called in any order.
 */
using System;
using System.Linq;
using System.Text;
using System.Configuration;
using System.Data;
using DBUtility.DBManager;
using Model;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {


        /// <summary>
        /// Returns every ERPPois column for rows whose BillID and Type both equal the escaped
        /// arguments, as the first table of the query result.
        /// </summary>
        public override DataTable GetPhotosById(string BillId, string typename,string DBName)
        {
            string SqlVal = string.Format("select t.* from dbo.ERPPois t where t.BillID='{0}' and t.Type='{1}'", SqlEscape(BillId), SqlEscape(typename));
            return SQLDBManger.getDbHelper(DBName).Query(SqlVal).Tables[0];
        }

        public override DataTable GetRALMEVELUserRegisterInfo(string DbName)
        {
            // The subquery picks the highest ID, so at most one row comes back. On an empty table
            // max(id) is NULL, the equality never holds, and the result has no rows.
            string SqlVal = "select ba.CompanyName,ba.ComputerID,ba.userlisence from dbo.[Windows7_UserRegister] ba where ba.ID=(select max(id) from dbo.[Windows7_UserRegister])";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(SqlVal).Tables[0];

            return dt;
        }

        public override DataTable GetRegisteList(string VirualName,string DbName) //厂商查询
        {
            // A non-empty name is wrapped in fragments 191603 and 3548 to form the LIKE pattern
            // body. Null or empty uses fragment 191624 as the whole pattern.
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = StringTable.GetString2(191603) + SqlEscape(VirualName) + StringTable.GetString2(3548);

            }
            else {
                VirualName = StringTable.GetString2(191624);
            }

            // The pattern fills the quoted LIKE '{0}', and {1} is the literal "ERPV3", which every
            // row carries as ManufacturesName. At most 2000 rows come back, highest PUkeyId first.
            // Registeramount and RegisterdateTime are also in the GROUP BY, so max() over them
            // works within groups of equal values and does not fold one key's rows together.
            string SqlVal = string.Format(@"select top 2000 cardinfo.ProductKey,		--产品key
		                                                epukey.PUkeyId,--授权文件
														cardinfo.CustomFlag as productstate,--产品状态
                                                        cardinfo.ProductCode as productcode, --产品码
		                                                epukey.onlinecode as productcode,	--产品码							 
                                                        cardinfo.RegisterCode as RegisterCode,	--证书码
                                                        max(epukey.Registeramount) as Registeramount,	--注册用户数	
                                                        cardinfo.CustomerName ,	--客户名称
                                                        cardinfo.CustomerADD, --客户地址
                                                        cardinfo.CustomerCTCT, --客户联系人
                                                        cardinfo.CustomerMBTEL,--联系电话
                                                        cardinfo.SalesChannelName ,--销售渠道
                                                        max(epukey.RegisterdateTime)  as RegisterdateTime,--注册时间
                                                        '{1}' as ManufacturesName,--厂商名称
                                                        ERP_Depot.DepotName,	--公司名称
                                                        epukey.Payfor,--签约版本
                                                        epukey.Registhospital,--医院信息
                                                        epukey.Regmoduler  --注册模块
                                                        from ERPregistrationCardInfo cardinfo left join dbo.ERPregistrationCardInfoNEW epukey on cardinfo.CustomerCode=epukey.Cusercode 
                                                        and cardinfo.BusinessUnitID=epukey.companyid      -- 条件
                                                        left join dbo.ERP_Depot on epukey.VenderID=ERP_Depot.DepotID 
                                                       where cardinfo.CustomerName like '{0}' and cardinfo.CustomerName is not null and cardinfo.CustomerCode is not null and cardinfo.CustomerCode!='' group by epukey.onlinecode, cardinfo.ProductKey 
	                                                  ,cardinfo.ProductCode,cardinfo.RegisterCode,epukey.Registeramount ,cardinfo.CustomerName, cardinfo.CustomerADD,  cardinfo.CustomerCTCT, cardinfo.CustomerMBTEL,cardinfo.SalesChannelName ,epukey.RegisterdateTime,ERP_Depot.DepotName,epukey.Payfor,epukey.Registhospital,epukey.Regmoduler,epukey.pukeyId,cardinfo.CustomFlag
                                                        order by epukey.PUkeyId desc", VirualName, "ERPV3");
            return SQLDBManger.getDbHelper(DbName).Query(SqlVal).Tables[0];
        }

        public override string GetIfRegister(string DbName)
        {
            string TheRegState = "";
            string TheRegisterState = "";
            // Takes the newest row by RegisterId, skipping rows whose IfRegiste is NULL or empty.
            string GetTheRegisterState = "select top 1 IfRegiste from RegisterSoftware where IfRegiste is not null and IfRegiste!=''   order by RegisterId DESC";

            TheRegState = SQLDBManger.getDbHelper(DbName).sqltoname(GetTheRegisterState, 0);
            // Only state "3" leads to a message. Any other value, including an empty one, leaves
            // the result as an empty string.
            if (TheRegState == "3")
            {
                // This query does not filter on IfRegiste, so it reads the newest row overall.
                // That can be a newer row than the one whose state was just checked.
                string SqlVal = "select TOP 1 Startups from RegisterSoftware order by RegisterId DESC";
                DataTable dt = SQLDBManger.getDbHelper(DbName).Query(SqlVal).Tables[0];
                if (dt.Rows.Count > 0)
                {

                    // A blank or whitespace-only Startups value gives the "authorization file
                    // generated" text. Any other value gives the "authorized on demand" text.
                    if (dt.Rows[0][0].ToString().Trim() == "")
                    {
                        TheRegisterState = "已生成授权文件";
                    }
                    else
                    {
                        TheRegisterState = "已按需授权！";
                    }
                }
            }
            return TheRegisterState;
        }

        public override string GetTijiao(string DbName)
        {
            string TheRegState = "";
            // Returns "3" or "1" when the first column of the newest RegisterSoftware row holds
            // exactly that text. With no rows, or any other value, it returns an empty string.
            string GetRegist = "select top 1  * from RegisterSoftware order by RegisterId DESC";
            if (SQLDBManger.getDbHelper(DbName).Query(GetRegist).Tables[0].Rows.Count > 0)
            {
                // Because the query selects *, column 0 is whichever column comes first in the
                // table definition. The same query runs again for each comparison.
                if (SQLDBManger.getDbHelper(DbName).Query(GetRegist).Tables[0].Rows[0][0].ToString() == "3")
                {
                    TheRegState = "3";
                }
                else if (SQLDBManger.getDbHelper(DbName).Query(GetRegist).Tables[0].Rows[0][0].ToString() == "1")
                {
                    TheRegState = "1";
                }
                else
                {
                    TheRegState = "";
                }
            }


            return TheRegState;
        }

        public override bool GetRegister(string DbName)
        {
            string SqlVal1 = "select * from RegisterSoftware ";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(SqlVal1).Tables[0];
            // True when the table holds at least one row. The count comes from loading the full
            // table.
            return dt.Rows.Count > 0;
        }

        public override DataTable GetAllRegisterInfo(string virtualname,string DbName)//销售
        {
            string Val = "";
            // The name becomes the Company LIKE pattern through fragments 191603 and 75. Null or
            // empty uses fragment 192557 instead.
            if (!string.IsNullOrEmpty(virtualname))
            {
                Val = StringTable.GetString2(191603) + SqlEscape(virtualname) + StringTable.GetString2(75);
            }
            else
            {
                Val = StringTable.GetString2(192557);
            }
            // {1} is "indent", so rows whose PayFor name contains it are excluded. A row with no
            // matching SS_PayFor entry gets a NULL name, and NOT LIKE on NULL is not true, so that
            // row is dropped as well. guid is converted to varchar(100), and at most 2000 rows
            // come back, newest RegisterId first.
            string SqlVal = string.Format(@"select   top 2000 RegisterId ,Cusercode ,Company ,[Sheng] ,[Shi] ,Integrateversions ,RegisterType ,Person ,Tel ,voidUsercount ,(select b.PayForName from [SS_PayFor] b where a.PayFor=b.PayForID) as PayFors ,ServerFirst ,
                                                        Usercount ,banben ,MainLevel ,IfStandard ,Readlevel ,ServerTimeusually ,ServerUsercount ,ServerWordcount ,ServerSumsection ,RegisterDate 
                                                       ,[Startups] ,TiJiao ,IfRegiste ,FeeCpmpany ,convert(varchar(100),guid) as guid ,Pois  ,ProductKey ,PukeyAuthorize ,PUkeyId ,DOrworkday ,SecretaryPhone ,createtime  from RegisterSoftware a 
                                                       where Company like '{0}'  and Company is not null and Cusercode is not null and Cusercode!='' and (select b.PayForName from [SS_PayFor] b where a.PayFor=b.PayForID) not like '%{1}%' order by RegisterId DESC", Val, "indent");
            return SQLDBManger.getDbHelper(DbName).Query(SqlVal).Tables[0];
        }

        public override bool UpdateGetRegisterID(string Cusercode, string Company, string Sheng, string Shi, string RegisterType, string Person, string Tel
                                        , string Usercount, string Payfor, string banben, string id,string virtualname,string DbName)
        {
            string Val = "";
            // Uses fragment 192995, or 193024 when the name is empty. Unlike in SaveRegSoftware,
            // the text after the guid value comes wholly from fragment 3548 followed by Val, so
            // those fragments must close the guid literal and finish the WHERE clause.
            if (!string.IsNullOrEmpty(virtualname))
            {
                Val = StringTable.GetString2(192995) + SqlEscape(virtualname) + StringTable.GetString2(75);
            }
            else
            {
                Val = StringTable.GetString2(193024);
            }

            string[] Head ={ @"UPDATE RegisterSoftware SET Cusercode='",
                                   SqlEscape(Cusercode),@"',Company='",
                                   SqlEscape(Company),@"'  ,Sheng='",
                                   SqlEscape(Sheng),@"'  ,Shi='",
                                   SqlEscape(Shi),@"' ,RegisterType='",
                                   SqlEscape(RegisterType),@"' ,Person='",
                                   SqlEscape(Person),@"' ,Tel='",
                                   SqlEscape(Tel),@"' ,Usercount='",
                                   SqlEscape(Usercount),@"' ,PayFor='",
                                   SqlEscape(Payfor),@"'  ,banben='",
                                   SqlEscape(banben),@"' where guid='",
                                   SqlEscape(id),StringTable.GetString2(3548),
                                   Val
            };

            //客户资料编辑（不编辑不能修改）            
            string SqlVal = string.Concat(Head);
            // Returns false only when ExcueNoQuery reports a negative count. An update that
            // matched zero rows still returns true.
            return SQLDBManger.getDbHelper(DbName).ExcueNoQuery(SqlVal) < 0 ? false : true;
        }

        /// <summary>
        /// Writes the same ten columns as UpdateGetRegisterID, keyed by guid. Here the code itself
        /// closes the guid literal and adds "and Company like" around Val, so Val is only the
        /// pattern body.
        /// </summary>
        public override bool SaveRegSoftware(string Cusercode, string Company, string Sheng, string Shi, string RegisterType, string Person, string Tel
                                        , string Usercount, string Payfor, string banben, string id,string virtualname,string DbName)
        {
            string Val = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                Val = StringTable.GetString2(191603) + SqlEscape(virtualname) + StringTable.GetString2(75);
            }
            else
            {
                Val = StringTable.GetString2(193428);
            }
            string[] Head ={ @"UPDATE RegisterSoftware SET Cusercode='",
                                   SqlEscape(Cusercode),@"',Company='",
                                   SqlEscape(Company),@"'  ,Sheng='",
                                   SqlEscape(Sheng),@"'  ,Shi='",
                                   SqlEscape(Shi),@"' ,RegisterType='",
                                   SqlEscape(RegisterType),@"' ,Person='",
                                   SqlEscape(Person),@"' ,Tel='",
                                   SqlEscape(Tel),@"' ,Usercount='",
                                   SqlEscape(Usercount),@"' ,PayFor='",
                                   SqlEscape(Payfor),@"'  ,banben='",
                                   SqlEscape(banben),@"' where guid='",
                                   SqlEscape(id),@"' and Company like '",Val,"'"
            };

            //客户资料编辑（不编辑不能修改）            
            string SqlVal = string.Concat(Head);
            // As in UpdateGetRegisterID, zero affected rows still counts as success.
            return SQLDBManger.getDbHelper(DbName).ExcueNoQuery(SqlVal) < 0 ? false : true;
        }

        public override DataTable GetRegisterIDIstop(string virtualname, string DbName)
        {
            string Val = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                // Same pattern construction as in SaveRegSoftware.
                Val = StringTable.GetString2(191603) + SqlEscape(virtualname) + StringTable.GetString2(75);
            }
            else
            {
                Val = StringTable.GetString2(193428);
            }

            // The whole statement comes from fragments 193509 and 193663, with the pattern between
            // them.
            string SqlValue = StringTable.GetString2(193509) + Val + StringTable.GetString2(193663);

            return SQLDBManger.getDbHelper(DbName).Query(SqlValue).Tables[0];
        }

        public override bool UpdateRegisterData(string type, string uniqueid, string pcid, string Cusercode, string Company, string Sheng, string Shi
                           , string Person, string Tel, string Usercount, string PayFor, string banben,string virualname,string DbName)
        {
            string Val = "";
            if (!string.IsNullOrEmpty(virualname))
            {
                // Uses fragments 193704 and 75, or 193735 when the name is empty. The resulting
                // Val is used only in the existence check below.
                Val = StringTable.GetString2(193704) + SqlEscape(virualname) + StringTable.GetString2(75);
            }
            else
            {
                Val = StringTable.GetString2(193735);
            }

            StringBuilder SqlStr = new StringBuilder();
            bool flag = false;
            // The check query is built from fragments 193812 and 193954 around the escaped
            // uniqueid, followed by Val. Its first cell is read as a count.
            string Configuration = StringTable.GetString2(193812) + SqlEscape(uniqueid) + StringTable.GetString2(193954) + Val;
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(Configuration).Tables[0];
            // If the check returns no rows, nothing is inserted and the method returns false.
            if (dt.Rows.Count > 0)
            {
                // A positive count means a matching row already exists, so the method returns true
                // without writing. A NULL cell turns into "" through ToString, and int.Parse then
                // throws a FormatException, as it does for any non-integer text.
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    flag = true;
                }
                else
                {
                    // Thirteen values fill thirteen columns in order. Fragment 194319 sits between
                    // the banben value and the last value, which is the escaped raw virualname
                    // stored in Company_ago, not the Val pattern.
                    SqlStr.Append((string.Concat(@"insert into RegisterSoftware(type,uniqueid,pcid,Cusercode,Company,Sheng,Shi,Person,Tel,Usercount,PayFor,banben,Company_ago) values('",
                                   SqlEscape(type), "','",
                                   SqlEscape(uniqueid), "','",
                                   SqlEscape(pcid), "','",
                                   SqlEscape(Cusercode), "','",
                                   SqlEscape(Company), "','",
                                   SqlEscape(Sheng), "','",
                                   SqlEscape(Shi), "','",
                                   SqlEscape(Person), "','",
                                   SqlEscape(Tel), "','",
                                   SqlEscape(Usercount), "','",
                                   SqlEscape(PayFor), "','",
                                   SqlEscape(banben), StringTable.GetString2(194319),
                                   SqlEscape(virualname), "')")));
                    // The insert counts as failed only on a negative ExcueNoQuery result.
                    flag = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(SqlStr.ToString()) < 0 ? false : true;
                }
            }

            return flag;
        }

        public override DataTable GetUserLife(string VirualName,string DbName) //服务包
        {
            // Builds the pattern the same way as GetRegisteList: fragments 191603 and 3548 around
            // the name, or 191624 when it is empty.
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = StringTable.GetString2(191603) + SqlEscape(VirualName) + StringTable.GetString2(3548);

            }
            else
            {
                VirualName = StringTable.GetString2(191624);
            }
            // The pattern is appended directly after fragment 194334, with nothing following it.
            string SqlValue = StringTable.GetString2(194334) + VirualName;

            return SQLDBManger.getDbHelper(DbName).Query(SqlValue).Tables[0];
        }

        public override DataTable GetDataBy(string virualname,string DbName)//注册用户id
        {
            if (!string.IsNullOrEmpty(virualname))
            {
                virualname = StringTable.GetString2(191603) + SqlEscape(virualname) + StringTable.GetString2(3548);
            }
            else
            {
                // An empty name uses fragment 194447 here rather than 191624.
                virualname = StringTable.GetString2(194447);
            }

            // The pattern is placed between fragments 194514 and 194625.
            string SqlStr = StringTable.GetString2(194514) + virualname + StringTable.GetString2(194625);
            return SQLDBManger.getDbHelper(DbName).Query(SqlStr).Tables[0];
        }

        public override int GetUserRegisterCount(string VirualName,string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = StringTable.GetString2(193704) + SqlEscape(VirualName) + StringTable.GetString2(75);
            }
            else
            {
                // Null or empty uses fragment 195255, the same fallback DelImieInfo uses.
                VirualName = StringTable.GetString2(195255);
            }
            int UserNum = 0;

            string UserLife = StringTable.GetString2(195328) + VirualName + StringTable.GetString2(195496);
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(UserLife).Tables[0];
            // The first cell of the first row is parsed as the count, so a cell holding 12 returns
            // 12. An empty result makes Rows[0] throw, and non-integer text makes int.Parse throw.
            UserNum = int.Parse(dt.Rows[0][0].ToString());
            return UserNum;
        }

        public override bool DelImieInfo(string pcid, string uniqueid, string VirualName,string DbName)//删除
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = StringTable.GetString2(193704) + SqlEscape(VirualName) + StringTable.GetString2(75);
            }
            else
            {
                VirualName = StringTable.GetString2(195255);
            }
            bool chooseFlag = false;
            // Fragment 3548 follows the uniqueid value and joins it to the company fragment. The
            // closing quote after VirualName ends that fragment's literal.
            string[] SqlStrStr ={ @"delete from [RegisterSoftware] where uniqueid='",
                                    SqlEscape(uniqueid),StringTable.GetString2(3548),
                                  VirualName,"'" };

            string SqlStr = string.Concat(SqlStrStr);

            #region 注册码
            // True only when at least one row was deleted, so deleting a uniqueid that is absent
            // returns false. This differs from the update methods, which accept zero rows.
            chooseFlag = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(SqlStr.ToString()) > 0 ? true : false;
            #endregion

            return chooseFlag;
        }

        public override bool DelAllRegisterUser(string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                // Uses fragments 195644 and 3548, or 195675 when the name is empty.
                VirualName = StringTable.GetString2(195644) + SqlEscape(VirualName) + StringTable.GetString2(3548);
            }
            else
            {
                VirualName = StringTable.GetString2(195675);
            }
            bool flag = false;

            // The statement comes from fragments 195744 and 195825 around the company fragment.
            // Success requires at least one affected row.
            string SqlValue = StringTable.GetString2(195744) + VirualName + StringTable.GetString2(195825);
            flag = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(SqlValue) > 0 ? true : false;

            return flag;
        }

        public override bool LeavingorRestong(string Guid, string deleted, string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                // Uses fragments 195834 and 3548, or the same 195675 fallback as
                // DelAllRegisterUser. The result is placed inside the quoted Company LIKE.
                VirualName = StringTable.GetString2(195834) + SqlEscape(VirualName) + StringTable.GetString2(3548);
            }
            else
            {
                VirualName = StringTable.GetString2(195675);
            }

            // Writes the given deleted value onto the row with the given guid, but only when its
            // Company also matches the pattern.
            string[] SqlValueRandom ={ @"update RegisterSoftware set deleted='",
                                       SqlEscape(deleted),@"' where guid='",
                                       SqlEscape(Guid),@"' and Company like '",
                                       VirualName,"'" };

            string SqlValue = string.Concat(SqlValueRandom);

            // This method runs its statement through ExecuteSql rather than ExcueNoQuery. It
            // returns true only when a row changed, so a guid that is absent, or a company that
            // does not match, gives false.
            int Sqlelement = SQLDBManger.getDbHelper(DbName).ExecuteSql(SqlValue);
            return Sqlelement > 0 ? true : false;
        }
    }
}
