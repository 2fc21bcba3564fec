/*
 * Reads, updates and deletes registration records in the Software_obriVo table, and also looks up
 * a bill's image rows in RALMEVEL_ApplicationsWarehouse. Every method builds its SQL as a string
 * and runs it through the helper returned by SQLDBManger.getDbHelper for the named database.
 * Queries return the first result table, and write operations turn the helper's affected-row count
 * into a bool. Most methods take an optional virtual name and turn it into a " and
 * virtualname='...'" fragment, so an empty name leaves the query unfiltered. Most methods also
 * skip rows whose delleaveorrestore has been set, which LeavingorRestong does. The methods share
 * no state, so they can be called in any order.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.SQLite;
using DBUtility.DBManager;
using DBUtility;
using Model;
using System.Text;

namespace DBUtility.WEBEditionName
{
    public partial class CustomerDataProvider : DBUtility.WEBEditionName.BaseWEBEditionName
    {
        /// <summary>
        /// Reads the image rows of one bill, returning OID and LmName plus the image and height
        /// columns renamed Add1 and Addsn. Rows whose deleted column is set are left out.
        /// </summary>
        public override DataTable GetPhotosById(string BillId, string typename, string DBName)
        {
            string sWhat = string.Empty;
            if (!string.IsNullOrEmpty(typename))
                sWhat = " and LmName like '%" + EscapeSqlValue(typename) + "%'";

            //查询当前图片
            string strSQLString = string.Format("select OID,LmName,AppellationImg as Add1,AppellationHeight as Addsn from dbo.RALMEVEL_ApplicationsWarehouse where BillId='{0}'{1} and deleted IS NULL", EscapeSqlValue(BillId), sWhat);
            // Takes the first result table of the query. The name filter is a partial match on
            // typename, and an empty typename adds no filter.
            return SQLDBManger.getDbHelper(DBName).Query(strSQLString).Tables[0];
        }
        /// <summary>
        /// Returns every row of Software_obriVo, newest scbegintime first, including rows marked
        /// through delLeaveOrRestore. GetRegisteList is the variant that drops marked rows.
        /// </summary>
        public override DataTable GetRALMEVELUserRegisterInfo(string DbName)
        {
            string sqlstr = "select * from Software_obriVo order by scbegintime desc";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sqlstr).Tables[0];
            return dt;
        }
        /// <summary>
        /// 获取已经注册都列表
        /// </summary>
        /// <param name="VirualName"></param>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override DataTable GetRegisteList(string VirualName, string DbName)
        {
            // The parameter is reused to hold the SQL fragment: a name such as abc becomes " and
            // virtualname='abc'" after EscapeSqlValue, and an empty or null name becomes "", so
            // the WHERE clause ends at the null test.
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = string.Format(" and virtualname='{0}'", EscapeSqlValue(VirualName));
            }
            else
            {
                VirualName = "";
            }
            // The fragment goes right after the null test and before ORDER BY, which is why it has
            // to begin with " and ".
            string sqlstr = "select * from Software_obriVo where Software_obriVo.delLeaveOrRestore is null" + VirualName + " order by scbegintime desc";
            return SQLDBManger.getDbHelper(DbName).Query(sqlstr).Tables[0];
        }
        /// <summary>
        /// 得到是否已经注册过了
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override string GetIfRegister(string DbName)
        {
            // Returns "E1" when the first active row has a blank scip and "E3" when it has a
            // value. If the table is missing or has no active row, the result is "".
            string DatabaseDir = "";
            string type = "";
            // Counts user tables (xtype 'U') named Software_obriVo in sysObjects first, so the
            // select below only runs where the table exists. The helper returns the count as a
            // string, and only "1" goes on.
            string reval = "select count(*) from sysObjects where xtype='U' and name='Software_obriVo'";
            DatabaseDir = SQLDBManger.getDbHelper(DbName).sqltoname(reval, 0);
            if (DatabaseDir == "1")
            {
                string sqlstr = "select scip from Software_obriVo where Software_obriVo.delLeaveOrRestore is null";
                DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sqlstr).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    // Only the first returned row decides the result, and the select has no ORDER
                    // BY to fix which row that is. Trim makes a scip made only of spaces count as
                    // blank.
                    if (dt.Rows[0][0].ToString().Trim().Equals(""))
                    {
                        type = "E1";
                    }
                    else
                    {
                        type = "E3";
                    }
                }
            }
            return type;
        }
        /// <summary>
        /// 获取多机标识
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override string GetTijiao(string DbName)
        {
            // Maps the scismulti of the first active row to "1" or "0". ISNULL turns a null into
            // an empty string, so a null, any other value, or no active row at all gives "".
            string type = "";
            string sqlstr = "select ISNULL(scismulti,'') from Software_obriVo where delleaveorrestore is null";
            if (SQLDBManger.getDbHelper(DbName).Query(sqlstr).Tables[0].Rows.Count > 0)
            {
                if (SQLDBManger.getDbHelper(DbName).Query(sqlstr).Tables[0].Rows[0][0].ToString().Equals("1"))
                {
                    type = "1";
                }
                else if (SQLDBManger.getDbHelper(DbName).Query(sqlstr).Tables[0].Rows[0][0].ToString().Equals("0"))
                {
                    type = "0";
                }
                else
                {
                    type = "";
                }
            }
            return type;
        }
        /// <summary>
        /// 得到是否已经销号
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override bool GetRegister(string DbName)
        {
            string DatabaseDir = "0";
            string sqlstr = "select count(*) from Software_obriVo where delleaveorrestore is null";
            // The result comes from how many rows the count query's table holds, not from the
            // number stored in its single cell.
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sqlstr).Tables[0];
            return dt.Rows.Count > 0 ? true : false;
        }
        /// <summary>
        /// 查询所有注册用户信息
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override DataTable GetAllRegisterInfo(string virtualname, string DbName)
        {
            // Builds the same optional virtual-name filter used across this class.
            string virwhere = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                virwhere = string.Format(" and virtualname='{0}'", EscapeSqlValue(virtualname));
            }
            else
            {
                virwhere = "";
            }
            // This query tests the deleted column rather than delleaveorrestore, so rows marked by
            // LeavingorRestong are still listed. It returns ten named columns, including the
            // scbegintime and scendtime period, newest period first.
            string strsql = string.Format("select 公司地址,省市,单个用户总价,注册人员,注册号,购买版本,软件UID,注册类型,scbegintime,scendtime from Software_obriVo where 1=1 and deleted is null{0} order by scbegintime desc", virwhere);
            return SQLDBManger.getDbHelper(DbName).Query(strsql).Tables[0];
        }
        /// <summary>
        /// 更新用户信息
        /// </summary>
        /// <param name="virtualname"></param>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override bool UpdateGetRegisterID(string Cusercode, string Company, string Sheng, string Shi, string RegisterType, string Person, string Tel, string Usercount, string Payfor, string banben, string id, string virtualname, string DbName)
        {
            // Overwrites the contact, area, count and version fields of every active row that
            // passes the filter. With no virtual name, every active row in the table is rewritten.
            string virwhere = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                virwhere = string.Format(" and virtualname='{0}'", EscapeSqlValue(virtualname));
            }
            else
            {
                virwhere = "";
            }
            // Parameters map to columns by position: Cusercode to scismulti, RegisterType to
            // scperson, Person to scpersonman, Payfor to scnumnewall and id to scinformationcode.
            // Each value passes through EscapeSqlValue and is quoted as text.
            string secheditnums1 = "update Software_obriVo set scismulti='" + EscapeSqlValue(Cusercode) + "'," +
                                "scorgname= '" + EscapeSqlValue(Company) + "' ," +
                                "scarea= '" + EscapeSqlValue(Sheng) + "'   ," +
                                "scareafinest= '" + EscapeSqlValue(Shi) + "' ," +
                                "scperson= '" + EscapeSqlValue(RegisterType) + "' ," +
                                "scpersonman= '" + EscapeSqlValue(Person) + "'  ," +
                                "scpersontel= '" + EscapeSqlValue(Tel) + "'  ," +
                                "scnumnew= '" + EscapeSqlValue(Usercount) + "' ," +
                                "scnumnewall= '" + EscapeSqlValue(Payfor) + "' ," +
                                "scnownew= '" + EscapeSqlValue(banben) + "' ," +
                                "scinformationcode= '" + EscapeSqlValue(id) + "' where delleaveorrestore is null" + virwhere;
            // Any non-negative count returns true, so an update that matches no row still reports
            // success. Only a negative result from the helper gives false.
            return SQLDBManger.getDbHelper(DbName).ExcueNoQuery(secheditnums1) >= 0 ? true : false;
        }

        /// <summary>
        /// 保存用户软件信息
        /// </summary>
        /// <param name="virtualname"></param>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override bool SaveRegSoftware(string Cusercode, string Company, string Sheng, string Shi, string RegisterType, string Person, string Tel, string Usercount, string Payfor, string banben, string id, string virtualname, string DbName)
        {
            // Uses the same filter and column mapping as UpdateGetRegisterID, but also restarts
            // the licence period.
            string virwhere = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                virwhere = string.Format(" and virtualname='{0}'", EscapeSqlValue(virtualname));
            }
            else
            {
                virwhere = "";
            }
            // Besides the fields above, scbegintime is set to the server's current time and
            // scendtime to dateadd(yy,1,getdate()). A save at time T therefore ends at T plus one
            // calendar year, with both values taken from the database clock.
            string secheditnums1 = "update Software_obriVo set scismulti='" + EscapeSqlValue(Cusercode) + "'," +
                                "scorgname= '" + EscapeSqlValue(Company) + "' ," +
                                "scarea= '" + EscapeSqlValue(Sheng) + "'   ," +
                                "scareafinest= '" + EscapeSqlValue(Shi) + "' ," +
                                "scperson= '" + EscapeSqlValue(RegisterType) + "' ," +
                                "scpersonman= '" + EscapeSqlValue(Person) + "'  ," +
                                "scpersontel= '" + EscapeSqlValue(Tel) + "'  ," +
                                "scnumnew= '" + EscapeSqlValue(Usercount) + "' ," +
                                "scnumnewall= '" + EscapeSqlValue(Payfor) + "' ," +
                                "scnownew= '" + EscapeSqlValue(banben) + "' ," +
                                "scinformationcode= '" + EscapeSqlValue(id) + "'," +
                                "scbegintime=getDate()," +
                                "scendtime=dateadd(yy,1,getdate()) where delleaveorrestore is null" + virwhere;
            // As in UpdateGetRegisterID, an update that matches no row still returns true.
            return SQLDBManger.getDbHelper(DbName).ExcueNoQuery(secheditnums1) >= 0 ? true : false;
        }

        /// <summary>
        ///获得用户的情况 
        /// </summary>
        /// <param name="virtualname"></param>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override DataTable GetRegisterIDIstop(string virtualname, string DbName)
        {
            // Returns all columns of the active rows for the virtual name, or of every active row
            // when none is given, in no set order.
            string virwhere = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                virwhere = string.Format(" and virtualname='{0}'", EscapeSqlValue(virtualname));
            }
            else
            {
                virwhere = "";
            }
            string sqlstr = "select * from Software_obriVo where delleaveorrestore is null" + virwhere;
            return SQLDBManger.getDbHelper(DbName).Query(sqlstr).Tables[0];
        }
        /// <summary>
        /// 根据type不同更新客户数据
        /// </summary>
        /// <param name="type">LK=lk或者wlt加密 DM=dm或者wy加密</param>
        /// <param name="uniqueid">机器码</param>
        /// <param name="pcid">唯一标识</param>
        /// <param name="Cusercode">是否多机</param>
        /// <param name="Company">公司名</param>
        /// <param name="Sheng">省</param>
        /// <param name="Shi">市</param>
        /// <param name="Person">联系人部门</param>
        /// <param name="Tel">电话</param>
        /// <param name="Usercount">点数数量</param>
        /// <param name="PayFor">购买软件最高数量</param>
        /// <param name="banben">版本</param>
        /// <param name="virualname">虚拟名称</param>
        /// <param name="DbName">数据库名称</param>
        /// <returns></returns>
        public override bool UpdateRegisterData(string type, string uniqueid, string pcid, string Cusercode, string Company, string Sheng, string Shi, string Person, string Tel, string Usercount, string PayFor, string banben, string virualname, string DbName)
        {
            // Skips the write when an active row with this uniqueid and scIsMulti '0' already
            // exists under the filter, and in that case returns true without changing anything.
            string virwhere = "";
            if (!string.IsNullOrEmpty(virualname))
            {
                virwhere = string.Format(" and virtualname='{0}'", EscapeSqlValue(virualname));
            }
            else
            {
                virwhere = "";
            }
            StringBuilder str = new StringBuilder();
            bool bol = false;
            // The literal 0 is formatted into the quotes as scIsMulti='0', and the virtual-name
            // fragment follows after a space.
            string selsqlstr = string.Format(@"select count(*) from Software_obriVo where delleaveorrestore is null and uniqueid='{0}' and scIsMulti='{1}' {2}", EscapeSqlValue(uniqueid), 0, virwhere);
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(selsqlstr).Tables[0];
            // count(*) gives one row, so this branch runs whenever the query succeeds. A count
            // above zero sets bol without updating.
            if (dt.Rows.Count > 0)
            {
                if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                {
                    bol = true;
                }
                else
                {
                    // The WHERE clause compares VirtualName with the escaped parameter directly
                    // instead of using virwhere, so it always carries a VirtualName condition.
                    // Person is written to scPerson and Tel to scPersonMan, and scEditdate is
                    // stamped with the server time.
                    string UpDateCustomerInfo = "update Software_obriVo set " +
                                 "softwaretype='" + EscapeSqlValue(type) + "'," +
                                "uniqueid='" + EscapeSqlValue(uniqueid) + "', " +
                                "pcid='" + EscapeSqlValue(pcid) + "', " +
                                "scIsMulti='" + EscapeSqlValue(Cusercode) + "'," +
                                "scOrgName='" + EscapeSqlValue(Company) + "', " +
                                "scArea='" + EscapeSqlValue(Sheng) + "'," +
                                "scAreaFinest='" + EscapeSqlValue(Shi) + "', " +
                                "scPerson='" + EscapeSqlValue(Person) + "', " +
                                "scPersonMan='" + EscapeSqlValue(Tel) + "', " +
                                "scNumNew='" + EscapeSqlValue(Usercount) + "'," +
                                "scNumNewall='" + EscapeSqlValue(PayFor) + "', " +
                                "scNowNew='" + EscapeSqlValue(banben) + "', " +
                                "scEditdate=getDate()" +
                                " where delleaveorrestore is null and VirtualName='" + EscapeSqlValue(virualname) + "'";
                    // Any non-negative affected count gives true, so matching no row still counts
                    // as success.
                    bol = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(UpDateCustomerInfo) >= 0 ? true : false;
                }
            }
            return bol;
        }
        /// <summary>
        /// 获取当前用户剩余时间
        /// </summary>
        /// <param name="VirualName"></param>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override DataTable GetUserLife(string VirualName, string DbName)
        {
            // Applies the optional virtual-name filter to the remaining-time query below.
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = string.Format(" and virtualname='{0}'", EscapeSqlValue(VirualName));
            }
            else
            {
                VirualName = "";
            }
            // Each active row gives the days from now to scendtime as 总天数, plus that number modulo
            // 365, 30, 7 and 7 again. For example, 400 days left gives 400, 35, 10, 1 and 1. A
            // null scendtime gives a null total and 0 in the other columns, and a past end date
            // gives negative numbers.
            string endtime = @"   Select  DATEDIFF(day,GETDATE(),scendtime ) as '总天数', 
                                ISNULL(DATEDIFF(day,GETDATE(),scendtime ),0)%365 as '年' ,
                                ISNULL(DATEDIFF(day,GETDATE(),scendtime ),0)%30 as '月' ,
                                ISNULL(DATEDIFF(day,GETDATE(),scendtime ),0)%7 as '星期' ,
                                ISNULL(DATEDIFF(day,GETDATE(),scendtime ),0)%7%7 as '天' from Software_obriVo where delleaveorrestore is null" + VirualName;
            return SQLDBManger.getDbHelper(DbName).Query(endtime).Tables[0];
        }
        /// <summary>
        /// 获取注册表的寄存器
        /// </summary>
        /// <param name="virualname"></param>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override DataTable GetDataBy(string virualname,string DbName)
        {
            // Applies the same optional virtual-name filter before building the summary query
            // below.
            if (!string.IsNullOrEmpty(virualname))
            {
                virualname = string.Format(" and virtualname='{0}'", EscapeSqlValue(virualname));
            }
            else
            {
                virualname = "";
            }
            // The fragment is inserted three times, into both subqueries and the outer WHERE, so
            // all three use the same virtual name. Each returned row repeats the counts of
            // scIsMulti=0 records that are active and those whose delleaveorrestore is 1, and adds
            // the days used so far and the total days between scbegintime and scendtime.
            string sqlstr = @" select 
                            virtualname 账套标识码,
                            dbname 数据库名称,
                            scIsMulti as 寄存器,
                            scpersonman as 联系人,
                            scbegintime as 注册开始时间,
                            getdate() as 当前时间,
                            datediff(day,scbegintime,getdate()) as 已经使用时间,
                            datediff(day,scbegintime,scendtime) as 一共可以使用的时间,
                            scpersontel 手机号,
                            scnownew as 版本,
                            scnumnewall as 购买的浏览点数,
                            scnumnew as 充值点数,
                            ISNULL((select COUNT(*)  from Software_obriVo where scIsMulti=0 and delleaveorrestore is null " + virualname + @"),0) as 浏览点数,
                            isnull((select COUNT(*) from  Software_obriVo where delleaveorrestore=1 and scIsMulti=0 " + virualname + @"),0) as 保存过的浏览点数
                            from Software_obriVo where delleaveorrestore is null" + virualname;
            return SQLDBManger.getDbHelper(DbName).Query(sqlstr).Tables[0];
        }

        /// <summary>
        /// 当前用户注册的数量
        /// </summary>
        /// <param name="VirualName"></param>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override int GetUserRegisterCount(string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = string.Format(" and virtualname='{0}'", EscapeSqlValue(VirualName));
            }
            else
            {
                VirualName = "";
            }
            int count = 0;
            // The table name is qualified with softwaresys, so SQL Server reads
            // softwaresys..Software_obriVo whatever database the DbName helper is connected to.
            // The test here uses deleted rather than delleaveorrestore.
            string sqlstr1 = string.Format(@"select count(*) from softwaresys..Software_obriVo where deleted is null and  scIsMulti='0' {0}", VirualName);
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sqlstr1).Tables[0];
            // count(*) always returns one row, so Rows[0] exists and int.Parse turns its cell into
            // the result; three matching rows return 3.
            count = int.Parse(dt.Rows[0][0].ToString());
            return count;
        }
        /// <summary>
        /// 删除数据库的寄存器
        /// </summary>
        /// <param name="pcid"></param>
        /// <param name="uniqueid"></param>
        /// <param name="VirualName"></param>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override Boolean DelImieInfo(string pcid, string uniqueid, string VirualName, string DbName)
        {
            // Physically deletes the active rows with the given uniqueid, narrowed to the virtual
            // name when one is given.
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = string.Format(" and virtualname='{0}'", EscapeSqlValue(VirualName));
            }
            else
            {
                VirualName = "";
            }
            bool bol = false;
            string sqlstr1 = "delete Software_obriVo where delleaveorrestore is null and uniqueid='" + EscapeSqlValue(uniqueid) + "'" + VirualName;
            // Unlike the update methods, success here needs at least one deleted row, so zero
            // matches returns false.
            bol = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sqlstr1.ToString()) > 0 ? true : false;
            return bol;
        }
        /// <summary>
        /// 删除数据库中的寄存器
        /// </summary>
        /// <param name="VirualName"></param>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override Boolean DelAllRegisterUser(string VirualName, string DbName)
        {
            // Deletes every active row with scIsMulti '0', limited to the virtual name when one is
            // given.
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = string.Format(" and virtualname='{0}'", EscapeSqlValue(VirualName));
            }
            else
            {
                VirualName = "";
            }
            bool bol = false;
            string sqlstr1 = "delete Software_obriVo where delleaveorrestore is null and scIsMulti='0' " + VirualName;
            // Returns true only when at least one row was removed.
            bol = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sqlstr1) > 0 ? true : false;
            return bol;
        }
        /// <summary>
        /// 离开或者还原
        /// </summary>
        /// <param name="Guid"></param>
        /// <param name="deleted"></param>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override bool LeavingorRestong(string Guid, string deleted, string VirualName, string DbName)
        {
            // Marks one row, found by OID, with the given delLeaveOrRestore value and stamps
            // deltime with the server time. Once the value is non-null, the row drops out of every
            // query in this class that requires delleaveorrestore to be null.
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = string.Format(" and virtualname='{0}'", EscapeSqlValue(VirualName));
            }
            else
            {
                VirualName = "";
            }
            // The WHERE clause has no delleaveorrestore test, so a row that is already marked can
            // be marked again with a new value.
            string strSQL = string.Concat(new string[] { "Update Software_obriVo set delLeaveOrRestore='", EscapeSqlValue(deleted), "',deltime=getDate() where OID='", EscapeSqlValue(Guid), "'" + VirualName + "" });
            // Runs through ExecuteSql rather than ExcueNoQuery, and returns true only when at
            // least one row changed.
            int ix = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSQL);
            return ix > 0 ? true : false;
        }
    }
}
