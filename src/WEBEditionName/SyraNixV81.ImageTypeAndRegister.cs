/*
 * Builds and runs SQLite statements for image records, image types and software registration rows,
 * each against the helper that SQLDBManger.getDbHelper returns for the DBName or DbName argument.
 * Every public method builds its SQL text, makes one or more helper calls, and returns a
 * DataTable, a bool or a string. GetPhotoQueryList is the one multi-step path: it filters the
 * produce tables, refills the HTemppd staging table from HProduce, then pages HTemppd joined to
 * ImgCH. Image-type methods read and write ImgType, and UpdataTypeName calls IsImgType before
 * renaming. Registration methods read or update UserRegister, mostly selecting rows by
 * virtualname.
 */
using DBUtility.DBManager;
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SQLite;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 图片查询类
    /// </summary>
    public partial class SyraNixV81:BaseWEBEditionName
    {
        /// <summary>
        /// Turns a comma-separated list into a quoted SQL IN list. Each item is trimmed, loses one
        /// pair of surrounding single quotes with doubled quotes inside undone, then goes through
        /// EscapeSqlLiteral and is wrapped in quotes again. For example, "'A1', B2" becomes the two
        /// items A1 and B2, each quoted. Commas are split even inside quotes, and an empty string
        /// gives one empty quoted item.
        /// </summary>
        private static string ToSqlInList(string values)
        {
            return string.Join(",", values.Split(',')
                .Select(v => v.Trim())
                .Select(v => v.Length >= 2 && v.StartsWith("'") && v.EndsWith("'") ? v.Substring(1, v.Length - 2).Replace("''", "'") : v)
                .Select(v => "'" + EscapeSqlLiteral(v) + "'")
                .ToArray());
        }

        /// <summary>
        /// Returns one page of image rows for vchtype 212 and sets count to the size of the unpaged
        /// header query. The optional filters are joined with AND.
        /// </summary>
        public override System.Data.DataTable GetPhotoQueryList(string bdate, string edate, string etypeid, string btypeid, string imagetype, string chk1, int pagesize, int page, ref int count, string DBName)
        {
            string strwhere = "";
            if (!string.IsNullOrEmpty(bdate))
            {
                // vchcode is compared as text, so the date bounds are lexical string bounds and
                // both are inclusive.
                strwhere = string.Format(@" and vchcode>='{0}'", EscapeSqlLiteral(bdate));
            }
            if (!string.IsNullOrEmpty(edate))
            {
                strwhere = strwhere + string.Format(@" and vchcode<='{0}'", EscapeSqlLiteral(edate));
            }
            if (!string.IsNullOrEmpty(btypeid))
            {
                // btypeid selects every image type whose upinfostr2 equals it, that is, the types
                // grouped under that value.
                strwhere = strwhere + string.Format(@" and ImgType in( Select typeusercode from  ImgType where upinfostr2 ='{0}')", EscapeSqlLiteral(btypeid));
            }
            if (!string.IsNullOrEmpty(etypeid))
            {
                strwhere = strwhere + string.Format(@" and ImgType='{0}'", EscapeSqlLiteral(etypeid));
            }
            if (!string.IsNullOrEmpty(imagetype))
            {
                // imagetype is a comma list that ToSqlInList turns into a quoted IN list, so
                // several types can be matched at once.
                strwhere = strwhere + string.Format(@" and ImgType in ({0})", ToSqlInList(imagetype));
            }
            string stropW = string.Empty;
            // With chk1 equal to "是" (yes), the trailing LIMIT 0 makes the queries return no rows.
            if (chk1 == "是")
            {
                stropW = " order by vchcode desc limit 0";
            }
            else stropW = " order by vchcode desc";
            // strwhere is added only to the HProduce branch; DProduce rows of vchtype 212 come in
            // without the date or type filters. In SQLite a trailing ORDER BY or LIMIT on a UNION
            // ALL applies to the whole union.
            string sql = @"select * from (select vchCode,vchCode as ID,Memo, StdMoney,vchTitle,'' as  CusCode,'' as EmpCode,ImgType,addtime as AddDate,'' as INUM  from  DProduce where vchtype='212' "+ stropW + ")  union all  select vchCode,vchCode as ID,Memo, StdMoney,vchTitle,CusCode,EmpCode,ImgType,BillDate as AddDate,INUM  from  HProduce where vchtype='212' " + strwhere + " " + stropW + ""
            ;
            System.Data.DataTable headertable = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            // count is the total before paging, so callers can work out the page count from it.
            count = headertable.Rows.Count;
            string getbillidsql = @" select * from (select  DocCodepk from  HProduce where vchtype='212'" + stropW + ")  union all  select * from (select DocCodepk from  DProduce where vchtype='212'  " + strwhere + " " + stropW + ")";
            StringBuilder str = new StringBuilder();
            string billid = "";
            string billidsqlto = @"select BillINID from HTemppd";
            billid = SQLDBManger.getDbHelper(DBName).sqltoname(billidsqlto, 0);
            // HTemppd is cleared when sqltoname returns a BillINID other than "0", so the
            // insert below does not add to rows already there.
            if (billid != "0")
            {
                str = new StringBuilder();
                str.Append(@"delete from HTemppd");
                bool delbillidstep = SQLDBManger.getDbHelper(DBName).ExecuteSql(str.ToString()) > 0;
            }
            str = new StringBuilder();
            // Maps HProduce columns onto HTemppd's bill columns: ID goes to BillINID, ImgType to
            // BillStep, EmpCode to InitCID, Memo to BillERID and StdMoney to BillExaminerID. The
            // final page query reads them back under those names.
            str.Append(@"insert into HTemppd select "); str.Append(@" '数量') as BillER,'' as BillExaminer,AddDate as BillINDate ,ID as BillINID ,'' as CRM,0 as Type,'' as AAID,CusCode as BillType,'' as BillWHID,'' as BillHandler,
0 as CRMPoint,0 as SumGet,0 as SumPay,'' as BusinessID,ImgType as BillStep,myndarea.area as ChanPinMingChengXingHao,'' as BackDay,0 as InitFeel,EmpCode as InitCID,'' as BillStatus,'' as PictureStatus,'' as Recorder,'' as Memo,'' as BillCanvass,'' as BillEnd,'' as BillQuPei,'' as BillDeal,'' as BillCRM,'' as BillDao,'' as BillQuPeiDate,'' as BillDealDate,'' as BillCRMDate,
0 as BillSumStep,0 as BillTotalStep,'' as Title,'' as BillTypedatetime,0 as BillSuspect,'' as BillCalled,'' as BillIP,0 as BillAlarmTotalStep,0 as BillAlarmStep,0 as BillVersion,Memo as BillERID,StdMoney as BillExaminerID,'' as BillWHID,0 as BillOutSum,'' as BillLocked,'' as BackLaster,'' as BillExaminDate,'' as BillAccountSuspect ");
            str.Append(@" from HProduce
inner join MyImgArea on (HProduce.IMGID=MyImgArea.ExCode)");
            str.Append(@" where vchtype='212'");
            string tosql = str.ToString();
            bool isinserttemp = SQLDBManger.getDbHelper(DBName).ExecuteSql(tosql) > 0;
            System.Data.DataSet billidset = SQLDBManger.getDbHelper(DBName).Query(getbillidsql);
            // Pages the staged rows joined to ImgCH on InitCID, which holds the EmpCode copied in
            // above. page is passed straight to OFFSET as a row count, so pagesize 20 with page 40
            // returns rows 41 to 60.
            var select = string.Concat(@"select ID, imginfo as ImageFrom,'' as  year,BillER, BillERID as ImageContent,
case when BillExaminerID is null then '' else BillExaminerID end  as InitCID,StdMoney as InitFeel,'' as ImgType,ChanPinMingChengXingHao,AddDate as BillINDate ,CusCode as BillType, '' as CusCode,1 as pageindex,0 as ImageTotal,(select MyProject.value from MyProject where Memo='IMGPATH') as imgpath,ExCode as XingHao,useraccount as Examiner,ExProvince as username, '' as imginfoinach,ImgCH.ArrangedTime as RTime
from HTemppd
inner join ImgCH on HTemppd.InitCID=ImgCH.usercode
limit ", pagesize, @" offset ", page, "");
            return SQLDBManger.getDbHelper(DBName).Query(select.ToString()).Tables[0];
        }
        /// <summary>
        /// 图片类型获取查询
        /// </summary>
        /// <returns></returns>
        public override System.Data.DataTable ImageType(string DBName)
        {
            
            // Puts a synthetic row with code '0' and name 所有 (all) ahead of the real types, which
            // are sorted by upinfostr1. SQLite takes the result column names from the first
            // SELECT, so the second column is still named typename.
            string sql = string.Format(@"select '0' as typeusercode,'所有' as typename, 0 as isstop ,'0' as upinfostr2 union all 
select * from (select typeusercode,typename as 打印单位,isstop, upinfostr2 from ImgType   order by upinfostr1)", new object[0]);

            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 用于保存图片类型
        /// </summary>
        /// <param name="isstop"></param>
        /// <param name="typeusercode"></param>
        /// <returns></returns>
        public override bool UpdateImgType(string isstop, string typeusercode, string DBName)
        {
            // isstop is written as a quoted string. The result is true only when ExcueNoQuery
            // reports more than zero affected rows.
            var upsql = string.Format(@"update ImgType set isstop =  '{0}' where typeusercode = '{1}'", EscapeSqlLiteral(isstop), EscapeSqlLiteral(typeusercode));

            var upci = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(upsql) > 0;
            return upci;
        }
        /// <summary>
        /// 添加图片类型
        /// </summary>
        /// <param name="typename"></param>
        /// <returns></returns>
        public override bool AddImgType(string typename, string DBName)
        {
            // Max works on the text codes, so the largest code is chosen by string order.
            string strsql = @"select Max(typeusercode)  as typeusercode from ImgType";

            var upci = Convert.ToString(SQLDBManger.getDbHelper(DBName).GetFirstCell(strsql));
            string typeusercode = string.Empty;

            // The number is read from the third character of the current largest code onward.
            // int.Parse throws if that part is not all digits, and an empty table starts at 1.
            int SID = string.IsNullOrEmpty(upci) ? 1 : int.Parse(upci.Substring(2)) + 1;
            // Pads only to two digits. For example, a largest code of ZB07 gives SID 8 and code
            // ZB08, and ZB09 gives SID 10 and code ZB10.
            if (SID < 10) typeusercode = "ZB0" + SID; //补零
            else typeusercode = "ZB" + SID;

            // Only typeusercode and typename are written, and this method does not check for
            // duplicate names; IsImgType does that separately.
            string sql = string.Format(@"insert into ImgType(typeusercode, typename) values('{0}','{1}') ", typeusercode, EscapeSqlLiteral(typename));

            var issaveci = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
            return issaveci;
        }
        /// <summary>
        ///添加类型判断
        /// </summary>
        /// <param name="typename"></param>
        /// <returns></returns>
        public override bool IsImgType(string typename, string DBName)
        {
            // An exact, case-sensitive text match on typename. The count query always returns one
            // row, so Rows[0] exists.
            var isSql = string.Format(@"select count(typename) from ImgType where typename='{0}'", EscapeSqlLiteral(typename));
            System.Data.DataTable dt1 = SQLDBManger.getDbHelper(DBName).Query(isSql).Tables[0];
            return Convert.ToInt32(dt1.Rows[0][0]) > 0;
        }

        /// <summary>
        /// 图片类型修改
        /// </summary>
        /// <param name="typename"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        public override bool UpdataTypeName(string typename, string num, string DBName)
        {
            // Returns false if any row already has this name, including the row being renamed, so
            // renaming a type to its current name also returns false.
            if (IsImgType(typename, DBName)) return false;   //有相同图片类型，返回false，不再修改


            var upci = string.Format(@"update ImgType set typename ='{0}'  where typeusercode='{1}' ", EscapeSqlLiteral(typename), EscapeSqlLiteral(num));

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(upci) > 0;
        }
        /// <summary>
        /// 删除图片表中图片
        /// </summary>
        /// <returns></returns>
        public override bool deleteImgData(string BillId, string typeid, string DBName)
        {

            // Both BillID and BillStep must match, so only the images of one type under one bill
            // are removed. Returns false when nothing matched.
            string strsql = string.Format(@"delete from HImageData where BillID = '{0}' and BillStep = '{1}'", EscapeSqlLiteral(BillId), EscapeSqlLiteral(typeid));
            var isDelete =SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql) > 0;
            return isDelete;
        }
        /// <summary>
        /// 修改图片时用于获取图片数
        /// </summary>
        /// <param name="BillId"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetPhotosById(string BillId, string typename, string DBName)
        {
            string typenamestr = string.Empty;
            if (!string.IsNullOrEmpty(typename))
            {
                typenamestr = "BillStep='" + typename + "'";
            }

            // BillStep is compared with typename even when it is empty, which then matches only
            // rows whose BillStep is ''. The HImageData fields are renamed to the column names the
            // photo screen reads.
            string query = string.Format(@"select  BillID as ID, BillStep as ImgType, WordDesc1 as AddDate, InitERID as noteInfo,FormulaField3 as fpath, Char1Field3 as ImgXingHao, Char1Field2 as Examiner,'' as username from HImageData where BillID='{0}' and BillStep= '{1}' ", EscapeSqlLiteral(BillId), EscapeSqlLiteral(typename));
            return SQLDBManger.getDbHelper(DBName).Query(query).Tables[0];
        }
        public override System.Data.DataTable GetRALMEVELUserRegisterInfo(string DbName)
        {

            // Returns every Sys_User row and column without a filter.
            var strsql = @"select * from Sys_User";
            var dt = SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0];
            return dt;
        }

        /// <summary>
        /// 注册软件信息列表查询
        /// </summary>
        /// <param name="VirualName"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetRegisteList(string VirualName, string DbName)
        {
            // The parameter is reused to hold the WHERE condition. An empty name turns into 1=1
            // and lists every registration, newest first.
            if(!string.IsNullOrEmpty(VirualName))
            {
                VirualName = "virtualname='" + EscapeSqlLiteral(VirualName) + "'";
            }
            else
            {
                VirualName = @"1=1";
            }
            var strsql = @"select code,cusercode,Company,Sheng,Shi,registerType,Type,Person,Tel,Usercount,Payfor,Buyed,BuyState,Banben,OpenType,virtualname,PickID,Yuanma,ID,AddTime,DogType,isstop from UserRegister where " + VirualName + " order by AddTime desc";
            var dt = SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0];
            return dt;
        }
        /// <summary>
        /// 查询是否为注册用户
        /// </summary>
        /// <returns></returns>
        public override string GetIfRegister(string DbName)
        {
            string totalcount = "";
            string IfRegister = "";
            // Counts rows whose isstop is 否 (no); sqltoname returns the result as a string.
            string sqlto = @"select count(ID) from UserRegister where isstop ='否' order by AddTime desc";
            totalcount = SQLDBManger.getDbHelper(DbName).sqltoname(sqlto, 0);
            // The row query runs only when the count text is "0". It returns "TJ" when the first
            // row's ID is blank, "NO" when it is not, and "" in every other case.
            if (totalcount == "0")
            {
                var strsql = @"select ID,cusercode,Person,Tel,Address,isstop,Usercount from UserRegister where isstop ='否' order by AddTime desc";
                var dt = SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    if ((dt.Rows[0][0]).ToString().Trim() == "")
                    {
                        IfRegister = "TJ";
                    }
                    else
                    {
                        IfRegister = "NO";
                    }
                }
            }

            return IfRegister;
        }
        /// <summary>
        /// 查询是否提到正式服务器
        /// </summary>
        /// <returns></returns>
        public override string GetTijiao(string DbName)
        {
            var ts = "";
            // The same query may run up to three times. The first row's isstop is returned only
            // when it is 否 or TJ; otherwise the result is "".
            var strsql = @"select isstop from UserRegister where cusercode='20190715'";
            if (SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0].Rows.Count > 0)
            {
                if (SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0].Rows[0][0].ToString() == "否")
                {
                    ts = "否";
                }
                else if (SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0].Rows[0][0].ToString() == "TJ")
                {
                    ts = "TJ";
                }
                else
                {
                    ts = "";
                }
            }
            return ts;
        }
        /// <summary>
        /// 重复注册检查
        /// </summary>
        /// <returns></returns>
        public override bool GetRegister(string DbName)
        {
            string strwhere1 = "";
            // Looks for registrations with an empty PickID whose DogType prefix matches a ProName
            // in DogSettlementPay, where DogCode is matched against Company with LIKE. AND binds
            // tighter than OR, so the second DogType test after "or" applies whatever the PickID.
            var strsql = @"select * from UserRegister where (PickID ='' or PickID is null) and 
(upper(substr(DogType,1,6)) in (select upper(substr(ProName,7,6)) from DogSettlementPay where upper(substr(DogCode,1,15)) in 
(select upper(SUBSTR(a.Company,3,15)) from (select '@'+Company+'@' as Company from UserRegister where (PickID ='' or PickID is null)) a,(select '@'+DogCode+'@' ||'@'||'IC@'|| AA as DOGID02 from DogSettlementPay) b
where a.company like b.DOGID02))) or  (upper(substr(DogType,1,6)) in (select upper(ProName) from DogSettlementPay where upper(DogCode) in 
(select upper(SUBSTR(a.Company,3,15)) from (select '@'+Company+'@' as Company from UserRegister where (PickID ='' or PickID is null)) a,(select '@'+DogCode+'@' as DOGID01  from DogSettlementPay) b
where a.company like b.DOGID01 ))) ";  //注册审批栏为空的情况下
            var isnopick = SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0];
            // True when at least one row matches.
            return isnopick.Rows.Count > 0;
        }
        /// <summary>
        /// 查询注册软件信息详细情况
        /// </summary>
        /// <param name="virtualname"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetAllRegisterInfo(string virtualname, string DbName)
        {
            string strwhere = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                strwhere = "virtualname='" + EscapeSqlLiteral(virtualname) + "'";
            }
            else
            {
                // With no virtualname, only rows whose virtualname is longer than four characters
                // are returned, sorted by Address descending.
                strwhere = @" Length (virtualname)>4 ";
            }
            var strsql = @"select * from UserRegister where " + strwhere + "  order by Address desc";
            var dt = SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0];
            return dt;
        }
        /// <summary>
        /// 修改时所用的ID
        /// </summary>
        /// <param name="Cusercode"></param>
        /// <param name="Company"></param>
        /// <param name="Sheng"></param>
        /// <param name="Shi"></param>
        /// <param name="RegisterType"></param>
        /// <param name="Person"></param>
        /// <param name="Tel"></param>
        /// <param name="Usercount"></param>
        /// <param name="Payfor"></param>
        /// <param name="banben"></param>
        /// <param name="id"></param>
        /// <param name="virtualname"></param>
        /// <returns></returns>
        public override bool UpdateGetRegisterID(string Cusercode, string Company, string Sheng, string Shi, string RegisterType, string Person, string Tel, string Usercount, string Payfor, string banben, string id, string virtualname, string DbName)
        {
            string strwhere = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                // With an empty virtualname the UPDATE gets no WHERE clause, so every UserRegister
                // row receives these values, ID included.
                strwhere = " where virtualname='" + EscapeSqlLiteral(virtualname) + "'";
            }
            else
            {
                strwhere = @" ";
            }
            bool IsUpdate = false;
            var upci = @"update UserRegister set cusercode='" + EscapeSqlLiteral(Cusercode) + "', Company='" + EscapeSqlLiteral(Company) + "', Sheng='" + EscapeSqlLiteral(Sheng) + "', Shi='" + EscapeSqlLiteral(Shi) + "', registerType='" + EscapeSqlLiteral(RegisterType) + "', Person='" + EscapeSqlLiteral(Person) + "', Tel='" + EscapeSqlLiteral(Tel) + @"',
Usercount='" + EscapeSqlLiteral(Usercount) + "',Payfor='" + EscapeSqlLiteral(Payfor) + "', banben='" + EscapeSqlLiteral(banben) + "', ID='" + EscapeSqlLiteral(id) + "'" + strwhere;
            // Counts as success whenever ExcueNoQuery is zero or more, so an update that changes
            // no rows still returns true.
            if (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(upci) >= 0)
                IsUpdate = true;
            return IsUpdate;
        }
        /// <summary>
        /// 保存修改后的注册内容
        /// </summary>
        /// <param name="Cusercode"></param>
        /// <param name="Company"></param>
        /// <param name="Sheng"></param>
        /// <param name="Shi"></param>
        /// <param name="RegisterType"></param>
        /// <param name="Person"></param>
        /// <param name="Tel"></param>
        /// <param name="Usercount"></param>
        /// <param name="Payfor"></param>
        /// <param name="banben"></param>
        /// <param name="id"></param>
        /// <param name="virtualname"></param>
        /// <returns></returns>
        public override bool SaveRegSoftware(string Cusercode, string Company, string Sheng, string Shi, string RegisterType, string Person, string Tel, string Usercount, string Payfor, string banben, string id, string virtualname, string DbName)
        {
            string strwhere = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                // Like UpdateGetRegisterID, but an empty name targets rows whose virtualname is
                // longer than four characters instead of all rows.
                strwhere = "virtualname='" + EscapeSqlLiteral(virtualname) + "'";
            }
            else
            {
                strwhere = @" Length (virtualname)>4 ";
            }

            var upci = @"update UserRegister set cusercode='" + EscapeSqlLiteral(Cusercode) + "', Company='" + EscapeSqlLiteral(Company) + "', Sheng='" + EscapeSqlLiteral(Sheng) + "', Shi='" + EscapeSqlLiteral(Shi) + "', registerType='" + EscapeSqlLiteral(RegisterType) + "', Person='" + EscapeSqlLiteral(Person) + "', Tel='" + EscapeSqlLiteral(Tel) + @"',
Usercount='" + EscapeSqlLiteral(Usercount) + "',Payfor='" + EscapeSqlLiteral(Payfor) + "', banben='" + EscapeSqlLiteral(banben) + "', ID='" + EscapeSqlLiteral(id) + "',DogType='漂漂',isstop='否' where " + strwhere + "";
            // Returns true even when no row matched, because zero passes the >= 0 test.
            return SQLDBManger.getDbHelper(DbName).ExcueNoQuery(upci) >= 0;
        }
        /// <summary>
        /// 获取当前ID
        /// </summary>
        /// <param name="virtualname"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetRegisterIDIstop(string virtualname, string DbName)
        {
            string strwhere = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                // Uses the same virtualname rule as GetAllRegisterInfo: an exact match when given,
                // otherwise rows whose name is longer than four characters.
                strwhere = "virtualname='" + EscapeSqlLiteral(virtualname) + "'";
            }
            else
            {
                strwhere = @" Length (virtualname)>4 ";
            }
            // Returns only ID and isstop, which is enough to tell whether a registration exists
            // and whether it is stopped.
            var sql = @"select ID,isstop from UserRegister where " + strwhere + "";
            var dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            return dt;
        }
    }
}
