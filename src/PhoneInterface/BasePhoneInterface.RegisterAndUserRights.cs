/*
 * Decides whether a phone may be bound to a login, writes and updates operation records, and reads
 * images, visit totals, pending-bill counts, permissions, bill lists and user rows. Register is
 * the main path. It finds a database file in SystemUrl, checks state through helpers such as
 * ifbangg, iflizhi and GetRegister, then binds or inserts the user and returns a code string. Most
 * other methods build SQL text by concatenation, wrapping caller values in EscapeSql, and run it
 * through SQLDBManger.getDbHelper(DbName), which picks the database by name. GenerateId supplies
 * the keys for new rows.
 */
using System;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Data;

namespace DBUtility.PhoneInterface
{
    public abstract partial class BasePhoneInterface
    {
        #region Members

        /// <summary>
        /// Returns "0" when the phone is bound or inserted and "1" when the insert fails. Returns
        /// "2" when GetZhuceCount exceeds ServiceCopyNums. Returns "3" when iflizhi blocks, the
        /// trial is over or the registration has expired. Returns "" when an exception is swallowed
        /// in the registered branch.
        /// </summary>
        public string Register(string DbName, string IfUpdate, string Phonenum, string PhoneType, string PhoneTel, string logihnid, string loginname, string UsePeople)
        {
            string resVal = "";

            string StrIfHide = "";
            string strTimeifRegister = "";
            string strIfRegister = "";
            string strzhuce = "";
            string strzhuceCount = "";
            string strDbFile = "";

            // This lookup uses getDbHelper(""), not DbName. strDbFile stays "" when no SystemUrl
            // row has this Code, and the later reads receive that value.
            string strSql = "select * from SystemUrl where Code = '" + EscapeSql(DbName) + "' ";
            DataTable dalNet = SQLDBManger.getDbHelper("").Query(strSql).Tables[0];
            if (dalNet.Rows.Count > 0)
            {
                // If several rows share the Code, only the first row's DbFileName is used.
                strDbFile = dalNet.Rows[0]["DbFileName"].ToString();
            }

            // iflizhi is consulted only when ifbangg returns true. A "3" here ends the call before
            // any licence values are read.
            if (ifbangg(DbName, IfUpdate, Phonenum, logihnid, loginname, UsePeople, PhoneType, PhoneTel) == true)
            {
                if (iflizhi(DbName, Phonenum) == true)
                {
                    resVal = "3";
                    //离职用户
                    return resVal;
                }
            }

            //不是第一次注册
            if (GetRegister())
            {
                // The licence values and the company row are read only when GetRegister() returns
                // true. Otherwise they stay empty, and the empty strIfRegister sends control to
                // the trial branch.
                StrIfHide = GetIfISSTOP(strDbFile);

                strIfRegister = GetIfRegister(strDbFile);
                strTimeifRegister = GetShiyong(strDbFile);

                DataTable dttest = GetData(strDbFile);

                if (dttest.Rows.Count > 0)
                {
                    // Only the first row is read. ServiceCopyNums becomes max1 in the count
                    // comparison further down.
                    strzhuce = dttest.Rows[0]["CompanyName"].ToString();
                    strzhuceCount = dttest.Rows[0]["ServiceCopyNums"].ToString();
                }
            }

            // An empty strIfRegister selects the trial branch; otherwise it holds the expiry date.
            // The DateTime.Parse below needs strTimeifRegister to hold a parseable date, and that
            // value is set only inside the GetRegister() block.
            if (strIfRegister == "")
            {
                //试用超过15天，则无法绑定
                if ((int)(System.DateTime.Now - System.DateTime.Parse(strTimeifRegister.ToString())).TotalDays > 15)
                {
                    // The int cast truncates the elapsed days. So 15.9 days gives 15 and still
                    // passes, while 16.0 days gives 16 and lands here.
                    resVal = "3";
                    //激活无效
                    return resVal;
                }
                else//试用未超过15天
                {
                    string id = GenerateId();
                    // ifbang is tried first with a fresh id. When it returns false, a second id is
                    // generated and the user is inserted with an empty hide value, whereas the
                    // registered branch passes id + "UTF-8".
                    if (ifbang(DbName, id, IfUpdate, Phonenum, logihnid, loginname, UsePeople, PhoneType, PhoneTel))
                    {
                        resVal = "0";
                        //绑定成功
                        return resVal;
                    }
                    else
                    {
                        id = GenerateId();
                        if (InsertUser(DbName, id, logihnid, loginname, Phonenum, PhoneType, PhoneTel, "", UsePeople))
                        {
                            resVal = "0";
                            //绑定成功
                            return resVal;
                        }
                        else
                        {
                            resVal = "1";
                            //绑定不成功
                            return resVal;
                        }

                    }


                }


            }
            else
            {
                DateTime dt1, dt3;
                string dt2;
                // Formatting today as yyyy-MM-dd and parsing it back gives today at midnight. An
                // expiry on today's date, at any time of day, therefore does not compare as
                // earlier and still passes.
                dt1 = DateTime.Parse(System.DateTime.Now.ToString("yyyy-MM-dd"));
                dt2 = strIfRegister;
                dt3 = DateTime.Parse(dt2.ToString());

                if (DateTime.Compare(dt1, dt3) > 0)
                {
                    resVal = "3";
                    //激活无效
                    return resVal;
                }
                else
                {
                    try
                    {
                        string max = "";
                        string max1 = "";

                        // If GetZhuceCount throws, max stays "". If there was no company row, max1
                        // is "". Either way int.Parse below throws FormatException, the outer
                        // catch swallows it, and Register returns "".
                        try
                        {
                            max = GetZhuceCount(DbName);//licensed表
                            max1 = strzhuceCount;//user表
                        }
                        catch
                        { }

                        // max1 is ServiceCopyNums and max is the GetZhuceCount result. The > and
                        // == branches do the same work, so binding goes ahead whenever max1 >=
                        // max. Example: 5 against 5 binds, while 5 against 6 returns "2".
                        if (int.Parse(max1) > int.Parse(max))
                        {
                            try
                            {
                                string id;
                                // When ifbangding returns true, ifbang runs and its bool result is
                                // not checked, so "0" comes back either way. Otherwise a new row
                                // is inserted with hide value id + "UTF-8".
                                if (ifbangding(DbName, Phonenum))
                                {
                                    id = GenerateId();
                                    ifbang(DbName, id, IfUpdate, Phonenum, logihnid, loginname, UsePeople, PhoneType, PhoneTel);
                                    resVal = "0";
                                    //绑定成功
                                    return resVal;

                                }
                                else
                                {
                                    id = GenerateId();
                                    string strHide = id + "UTF-8";
                                    if (InsertUser(DbName, id, logihnid, loginname, Phonenum, PhoneType, PhoneTel, strHide, UsePeople))
                                    {
                                        resVal = "0";
                                        //绑定成功
                                        return resVal;
                                    }
                                    else
                                    {
                                        resVal = "1";
                                        //绑定不成功
                                        return resVal;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else if (int.Parse(max1) == int.Parse(max))
                        {
                            string id;
                            if (ifbangding(DbName, Phonenum))
                            {
                                id = GenerateId();
                                ifbang(DbName, id, IfUpdate, Phonenum, logihnid, loginname, UsePeople, PhoneType, PhoneTel);
                                resVal = "0";
                                //绑定成功
                                return resVal;

                            }
                            else
                            {
                                id = GenerateId();
                                string strHide = id + "UTF-8";
                                if (InsertUser(DbName, id, logihnid, loginname, Phonenum, PhoneType, PhoneTel, strHide, UsePeople))
                                {
                                    resVal = "0";
                                    //绑定成功
                                    return resVal;
                                }
                                else
                                {
                                    resVal = "1";
                                    //绑定不成功
                                    return resVal;
                                }
                            }
                        }
                        else
                        {
                            resVal = "2";
                            //超出服务器数
                            return resVal;
                        }
                    }
                    catch (Exception)
                    {

                    }
                    // Reached only after a caught exception. On every such path resVal still holds
                    // "".
                    return resVal;
                }
            }

        }
        //生成流水号
        protected string GenerateId()
        {
            // Multiplies (byte + 1) over the 16 bytes of a new GUID in a long, which wraps on
            // overflow unless checked arithmetic is on. It then subtracts the current Ticks and
            // formats the difference as lowercase hex. A negative difference prints as 16 hex
            // digits in two's complement. Example: bytes that were all 1 would give 2^16 = 65536
            // before the subtraction.
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= ((int)b + 1);
            string str = string.Format("{0:x}", i - DateTime.Now.Ticks);
            return str;

        }

        //插入Belrator_Operation
        public bool InsertData(string DbName, string LoginID, string BtypeId, string Content, string Comment)
        {
            bool flag = false;
            //获取唯一标识
            string Belrator_PtypeCollectionID = GenerateId();

            string Date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // NoteID comes from GenerateId and OperDate is the local time written as text.
            string sql = "Insert into Belrator_Operation(NoteID,LoginID,BtypeId,OperDate,Content,Comment) values ('" + Belrator_PtypeCollectionID + "','" + EscapeSql(LoginID) + "','" + EscapeSql(BtypeId) + "','" + Date + "','" + EscapeSql(Content) + "','" + EscapeSql(Comment) + "')";
            // True only when the insert reports at least one affected row.
            flag = (SQLDBManger.getDbHelper(DbName).ExecuteSql(sql) > 0);
            return flag;
        }

        public bool FinishData(string DbName, string LoginID, string NoteID, string Comment)
        {
            bool flag = false;
            //获取唯一标识
            string Belrator_PtypeCollectionID = GenerateId();

            string Date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // Changes only the Finish row whose NoteID matches. Returns false when no row matches.
            string sql = "update Finish set LoginID='" + EscapeSql(LoginID) + "',Date='" + Date + "',Comment='" + EscapeSql(Comment) + "' where NoteID='" + EscapeSql(NoteID) + "'";
            flag = (SQLDBManger.getDbHelper(DbName).ExecuteSql(sql) > 0);
            return flag;
        }
        /// <summary>
        /// 获取指定方案中的图片
        /// </summary>
        /// <param name="ptypeid"></param>
        /// <returns></returns>
        public DataTable GetPtypeImages(string DbName, string ptypeid)
        {
            DataTable dt = new DataTable();
            string strWhere = "";
            // ptypeid must not be null, since ToString() is called on it. A non-empty id becomes
            // the only filter.
            if (ptypeid.ToString().Trim() != "")
            {
                strWhere = "PtypeID ='" + EscapeSql(ptypeid) + "'";
            }
            string strSql = "select NoteID,Attachment from Belrator_PtypeCollection where " + strWhere;
            dt = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
            return dt;
        }
        /// <summary>
        /// 删除用户方案图片
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="loginid"></param>
        /// <returns></returns>
        public bool DeleteBelrator_PtypeCollection(string DbName, string loginid)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from Belrator_PtypeCollection ");
            strSql.Append(" where LoginID = '" + EscapeSql(loginid) + "'");
            int rows = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            // False means no row belonged to the login, which is not necessarily an error.
            if (rows > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        //获取方案图片
        public DataTable GetPtypeCollection(string DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            // strWhere is appended unescaped right after the table name. The caller supplies the
            // whole clause, including the where keyword, or "" for all rows.
            strSql.Append("select NoteID,PtypeID,BtypeBarCode,BtypeID,Attachment,Comment from Belrator_PtypeCollection " + strWhere);
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
        }


        //访问统计表
        public DataTable GetSignTotalDatadal(string DbName, string BeginDate, string EndDate, string LoginID, string UserID)
        {
            string strniuq = "";
            string strniuqs = "";

            // Lists Belrator_User rows left-joined to per-LoginID_ sums from Belrator_LoginOnline.
            // When UserID is empty or equals LoginID, online rows are filtered to LoginID_ before
            // grouping. When they differ, all logins are grouped and only the outer where picks
            // LoginID. strniuq carries the group by, the t1 join condition and the outer where.
            if (LoginID != "")
            {
                if (UserID != "")
                {
                    if (UserID == LoginID)//登录帐户为系统管理员
                    {
                        strniuqs = "select ExtName1 from Belrator_PtypeInter  where LoginID='" + EscapeSql(UserID) + "' order by NeedConfigItems";
                        strniuq = " and (LoginID_='" + EscapeSql(LoginID) + "') group by LoginID_) t1 on t1.LoginID_=Belrator_User.LoginID where LoginID='" + EscapeSql(LoginID) + "'" + strniuqs;
                    }
                    else//登录帐户不为系统管理员
                    {
                        strniuqs = "select ExtName1 from Belrator_PtypeInter  where LoginID='" + EscapeSql(UserID) + "' order by NeedConfigItems";
                        strniuq = " group by LoginID_) t1 on t1.LoginID_=Belrator_User.LoginID where LoginID='" + EscapeSql(LoginID) + "'" + strniuqs;
                    }
                }
                else
                {
                    strniuq = " and (LoginID_='" + EscapeSql(LoginID) + "') group by LoginID_) t1 on t1.LoginID_=Belrator_User.LoginID where LoginID='" + EscapeSql(LoginID) + "'" + strniuqs;
                }
            }

            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.Append("select CompanyName,LoginID,CustomerName,ContactTel,WebTimes as WebTimes1,t1.extname as Ptype1num,WapTimes as WapTimes1,t1.extname2,AppTimes as AppTimes1,t1.extname3,t1.extname4,t1.extname5,t1.extname6,t1.extname7,t1.extname8,t1.extname9,t1.extname10,t1.extname11,t1.extname12,t1.extname13,t1.extname15,t1.extname16 FROM Belrator_User");
            strSql.Append(" left join ( ");
            strSql.Append("select LoginID_,sum(Ptype1num) as extname,sum(Ptype2num) as extname2,sum(Ptype3num) as extname3,sum(Ptype4num) as extname4,sum(Ptype5num) as extname5,sum(Ptype6num) as extname6,sum(Ptype7num) as extname7,sum(Ptype8num) as extname8,sum(Ptype9num) as extname9,sum(Ptype10num) as extname10,sum(Ptype11num) as extname11,sum(Ptype12num) as extname12,sum(Ptype13num) as extname13,sum(Ptype15num) as extname15,sum(Ptype16num) as extname16,sum(WebTimes) as WebTimes,sum(WapTimes) as WapTimes,SUM(AppTimes) as AppTimes ");
            // OnlineTime is compared with >= and <=, so both dates are inclusive.
            strSql.Append(" from Belrator_LoginOnline  where OnlineTime>= '" + EscapeSql(BeginDate) + "' and OnlineTime <= '" + EscapeSql(EndDate) + "'" + strniuq);
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
        }
        //查询指定仓库状态
        public bool StockPDState(string DbName, string KTypeID_, string Time)
        {
            DbHelperSQL sh = SQLDBManger.getDbHelper(DbName);
            // Takes the largest StateID among rows of this warehouse with BillTypeId 6, IsUpDown 0
            // and ISCLOSE 0 since Time. The method returns true when that value is above 0.
            string strsql = "select Max(StateID) as allnum from Belrator_Inventory where KTypeID_='" + EscapeSql(KTypeID_) + "' and BillTime>='" + EscapeSql(Time) + "' and BillTypeId=6 and IsUpDown=0 and ISCLOSE=0";
            string maxid = sh.sqltoname(strsql, 0);
            // int.Parse throws unless sqltoname returns an integer string.
            return int.Parse(maxid) > 0;
        }
        //获取权限日志审核单据数量
        public void getUserPower(string DbName, string loginID, ref string PNum, ref string BNum, ref string KNum, ref string ANum, ref string SNum, ref string ENum)
        {
            // If sqltoname returns anything but "" for this empty-LoginID lookup, the method
            // returns at once and leaves every ref argument as the caller passed it.
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sqltoname("select LoginID from Belrator_User where LoginID=''", 0) != "")
            {
                return;
            }
            else
            {
                System.Text.StringBuilder strSql = new System.Text.StringBuilder();
                // Append returns the same builder, so strSql2 to strSql7 all refer to strSql. The
                // six selects build up into one union all statement.
                System.Text.StringBuilder strSql2 = strSql.Append("select '未审核单据' as 名称,count(*) as 配货单未审核 from Belrator_Bill where BillTypeId=300 and IfCheck=0 and UserID='" + EscapeSql(loginID) + "' ");
                System.Text.StringBuilder strSql3 = strSql.Append("union all select '配货单',count(*) as 配货单审核中 from Belrator_OpenBill where BillTypeId=300 and LockTime!='1900-01-01 00:00:00'  and UserID_lock='" + EscapeSql(loginID) + "' ");
                System.Text.StringBuilder strSql4 = strSql.Append("union all select '配货单',count(*) as 配货单锁定 from Belrator_OpenBill where BillTypeId=300 and IfCheck=0 and LockTime='1900-01-01 00:00:00'  and UserID='" + EscapeSql(loginID) + "' ");
                System.Text.StringBuilder strSql5 = strSql.Append("union all select '配货单',count(*) as 配货单锁定 from Belrator_OpenBill where BillTypeId=300 and IfCheck=0 and LockTime='1900-01-01 00:00:00'  and UserID_lock='" + EscapeSql(loginID) + "' ");
                System.Text.StringBuilder strSql6 = strSql.Append("union all select '未审核单据',count(*) as 未审核单据 from Belrator_Bill where BillTypeId=201 and IfCheck=0 and UserID='" + EscapeSql(loginID) + "' ");
                System.Text.StringBuilder strSql7 = strSql.Append("union all select '未审核单据',count(*) as 未审核单据 from Belrator_Bill where BillTypeId=200 and IfCheck=0 and UserID='" + EscapeSql(loginID) + "' ");

                DataSet ds = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
                // Rows are read by position, with column 1 holding each count, so the refs depend
                // on rows coming back in the order appended. PNum is unchecked type-300 bills by
                // UserID and BNum is type-300 open bills with a set LockTime by UserID_lock. KNum
                // and ANum are unchecked type-300 open bills with the default LockTime, by UserID
                // and UserID_lock. SNum and ENum are unchecked type-201 and type-200 bills.
                PNum = ds.Tables[0].Rows[0][1].ToString();
                BNum = ds.Tables[0].Rows[1][1].ToString();
                KNum = ds.Tables[0].Rows[2][1].ToString();
                ANum = ds.Tables[0].Rows[3][1].ToString();
                SNum = ds.Tables[0].Rows[4][1].ToString();
                ENum = ds.Tables[0].Rows[5][1].ToString();
            }
        }
        /// <summary>
        /// 是否系统管理员: the login names the editions treat as the administrator.
        /// </summary>
        public bool isAdmin(string UserId)
        {
            // Both comparisons are exact and case-sensitive, and a null UserId returns false.
            return string.Equals(UserId, "admin") || string.Equals(UserId, "系统管理员");
        }
        /// <summary>
        /// 获取操作权限: the values the user is allowed for one operation (ModularID, e.g. "But34"),
        /// from Belrator_UserLimit, as a quoted, comma-separated list for an "in (...)" clause;
        /// "''" when there is none.
        /// </summary>
        public string GetOpePower(string DbName, string UserId, string ModularID)
        {
            // Unlike the other queries here, this one passes its values as parameters rather than
            // concatenating them. Null arguments become DBNull.Value.
            string strSql = "select LimitID from Belrator_UserLimit where UserID=@UserID and ModularID=@ModularID and StateValue=1";
            System.Collections.Generic.Dictionary<string, object> parameters = new System.Collections.Generic.Dictionary<string, object>();
            parameters["UserID"] = (object)UserId ?? DBNull.Value;
            parameters["ModularID"] = (object)ModularID ?? DBNull.Value;
            DataTable dt = SQLDBManger.getDbHelper(DbName).sql_table_cm(strSql, new DataTable(), parameters);
            StringBuilder power = new StringBuilder();
            foreach (DataRow row in dt.Rows)
            {
                if (power.Length > 0)
                {
                    power.Append(",");
                }
                // Each value is escaped and quoted. For example, LimitIDs A and B give 'A','B'.
                power.Append("'" + EscapeSql(row[0].ToString()) + "'");
            }
            return power.Length > 0 ? power.ToString() : "''";
        }
        /// <summary>
        /// 获取销售订单列表
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public DataTable GetBillTypeList(string DBName, string loginid, string billtype, string type, string typename)
        {
            // Only the first non-empty of billtype, type and typename narrows the result. billtype
            // goes through int.Parse, so a non-numeric value throws FormatException. A type other
            // than the two listed adds nothing.
            string strWhere = "(BillTypeId in (4,21,41,300) or (BillTypeId=100 and BillOrderType=2)) and State=7 ";
            if (!string.IsNullOrEmpty(billtype))
            {
                strWhere += " and BillTypeId=" + int.Parse(billtype).ToString() + "";
            }
            else if (!string.IsNullOrEmpty(type))
            {
                if (type == "正常")
                {
                    strWhere += " and BillType=1";
                }
                else if (type == "退换货")
                {
                    strWhere += " and (BillType=2 or BillType=4)";
                }
            }
            else if (!string.IsNullOrEmpty(typename))
            {
                strWhere += " and BTypeName like '%" + EscapeSql(typename) + "%'";
            }
            // Belrator_Bill joins its own rows through Freight_Code = BillCode, and that bill's
            // BType name becomes BtypeName2. First() picks one BillRecord DateTime per bill as
            // recordtime, and bills are listed newest BillId first.
            string strSql = "select Belrator_Bill.*, Belrator_Bill.Btypename,B.BtypeId,B.Btypename as BtypeName2,Belrator_KindType.KTypeName,Belrator_BType.UserName,First(Belrator_BillRecord.DateTime)as recordtime,Belrator_BType.BillAttachment1,Belrator_BType.BillAttachment2 from Belrator_BType INNER JOIN (Belrator_KindType RIGHT JOIN Belrator_Bill ON Belrator_KindType.KTypeId = Belrator_Bill.KTypeId_2) ON Belrator_BType.BTypeId = Belrator_Bill.BTypeId left join (Belrator_Bill as a left join Belrator_BType as B on a.BTypeId=B.BTypeId) on Belrator_Bill.Freight_Code=a.BillCode left join Belrator_BillRecord on Belrator_Bill.BillId=Belrator_BillRecord.BillID_ where " + strWhere + " group by Belrator_Bill.BillId order by Belrator_Bill.BillId desc ";
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        public DataTable GetUserList(string DBName, string weichatid)
        {
            // The weichatid argument is matched against LoginID.
            string sql = "select * from Belrator_User where LoginID='" + EscapeSql(weichatid) + "'";
            return SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
        }
        /// <summary>
        /// 获取今日单据信息
        /// </summary>
        /// <param name="DBName"></param>
        /// <param name="stradate"></param>
        /// <param name="enddate"></param>
        /// <returns></returns>
        public DataTable GetToDayReport(string DBName, string stradate, string enddate)
        {
            // Each select yields one labelled sum: qty divided by FuzhuUnitNum1, times Price_4 or
            // ReturnPrice, for one BillTypeID within the inclusive date range.
            string sql = @"select * from (select 'saleNum',ifnull(sum((a.qty/b.FuzhuUnitNum1)* a.Price_4)),0) as num from Belrator_BillRecord as a INNER JOIN Belrator_Ptype as b on a.PTypeID=b.PtypeID where BillTypeID=21 and a.DateTime>='" + EscapeSql(stradate) + "' and DateTime<='" + EscapeSql(enddate) + @"' union all 
select 'scaleNum',ifnull(sum((a.qty/b.FuzhuUnitNum1)* a.Price_4)),0) as num from Belrator_BillRecord as a INNER JOIN Belrator_Ptype as b on a.PTypeID=b.PtypeID where BillTypeID=41 and a.DateTime>='" + EscapeSql(stradate) + "' and DateTime<='" + EscapeSql(enddate) + "'";


            string sql2 = @"select * from (select 'saleNum',ifnull(sum((a.qty/b.FuzhuUnitNum1)* a.ReturnPrice),0) as num from Belrator_BillRecord as a INNER JOIN Belrator_Ptype as b on a.PTypeID=b.PtypeID where BillTypeID=300 and a.DateTime>=''and DateTime>='" + EscapeSql(stradate) + "' and DateTime<='" + EscapeSql(enddate) + @"' union all 
select 'scaleNum',ifnull(sum((a.qty/b.FuzhuUnitNum1)* a.ReturnPrice),0) as num from Belrator_BillRecord as a INNER JOIN Belrator_Ptype as b on a.PTypeID=b.PtypeID where BillTypeID=301and a.DateTime>='" + EscapeSql(stradate) + "' and DateTime<='" + EscapeSql(enddate) + "'";

            // The two query strings are concatenated into one command, and only the first result
            // table is returned.
            string sql6 = sql + sql2;
            return SQLDBManger.getDbHelper(DBName).Query(sql6.ToString()).Tables[0];
        }
        public DataTable GetBelrator_User(string DBName, string where)
        {
            // where is appended with no separator and no escaping. It must start with a space,
            // such as " where LoginID='x'", or be empty for all users.
            string str = "select * from Belrator_User" + @where;
            return SQLDBManger.getDbHelper(DBName).Query(str.ToString()).Tables[0];
        }

        #endregion
    }
}
