/*
 * Builds SQL text for dealer records by joining fixed fragments from StringTable.GetString2 with
 * caller values passed through EscapeSqlValue. Each query runs on the helper that
 * SQLDBManger.getDbHelper returns for DbName. Most methods first turn the virtual-name argument
 * into a clause: a non-empty value is escaped and wrapped between two fragments, while null or
 * empty swaps in one fixed fragment, so the query differs between the two cases. Reads return the
 * first table of Query; writes turn the row count from ExcueNoQuery or ExecuteSql into a bool,
 * with thresholds that differ between methods. These methods use no fields, so they can be called
 * in any order.
 */
using System;
using System.Data;
using DBUtility.DBManager;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class CustomerDataProvider:DBUtility.WEBEditionName.BaseWEBEditionName
    {

        #region 代理商管理区域

        /// <summary>
        /// 获取代理商数据列表
        /// </summary>
        /// <param name="VirualName">当前角色类型，0表示当前为系统管理员，1表示当前角色经销商店长，2表示当前角色经销商员工，3表示当前角色为门店店长，4表示当前角色为门店员工</param>
        /// <returns></returns>
        public override DataTable GetDealersData(string VirualName, string DbName)
        {
            // IsNullOrEmpty sends both null and "" to the fixed fragment, so callers cannot tell
            // the two apart.
            if (!string.IsNullOrEmpty(VirualName))
            {
                // The parameter variable is reused to hold the finished clause: the escaped name
                // sits between fragment 195834 and fragment 3548.
                VirualName = string.Concat(StringTable.GetString2(195834), EscapeSqlValue(VirualName), StringTable.GetString2(3548));
            }
            else
            {
                VirualName = StringTable.GetString2(195675);
            }

            // The final query is a fixed prefix, then the clause built above, then a fixed suffix;
            // the clause must be complete before this line runs.
            var stry = string.Concat(StringTable.GetString2(342087), VirualName, StringTable.GetString2(149469));
            // Only the first result set is returned; any later tables from the same query are
            // dropped.
            var dt = SQLDBManger.getDbHelper(DbName).Query(stry).Tables[0];
            return dt;
        }

        #endregion

        #region 代理商修改修订区域

        /// <summary>
        /// 代理商修改修订区域
        /// </summary>
        /// <param name="Cusercode">账号</param>
        /// <param name="Company">公司名称</param>
        /// <param name="Sheng ">省份</param>
        /// <param name="Shi">地市</param>
        /// <param name="RegisterType">进销存类型</param>
        /// <param name="Person">联系人</param>
        /// <param name="Tel">电话</param>
        /// <param name="Usercount">用户数量</param>
        /// <param name="Payfor">收费状态</param>
        /// <param name="banben">版本状态</param>
        /// <param name="id">唯一ID</param>
        /// <returns>bool结果</returns>
        public override bool UpdateDealersRegisterInfo(string Cusercode, string Company, string Sheng, string Shi, string RegisterType, string Person, string Tel, string Usercount, string Payfor, string banben, string id, string virtualname, string DbName)
        {
            /// 增加搜索条件
            string wherestr = "";
            // Same empty-or-not pattern as the read methods, but with fragments 191603 and 75, so
            // this clause cannot be swapped for the one GetDealersData builds.
            if (!string.IsNullOrEmpty(virtualname))
            {
                wherestr = string.Concat(StringTable.GetString2(191603), EscapeSqlValue(virtualname), StringTable.GetString2(75));
            }
            else
            {
                wherestr = StringTable.GetString2(193428);
            }
            // r is only ever set in the same statement that returns it, so its starting value
            // never reaches the caller.
            bool r = false;
            // Every value is paired with the fragment before it, so the order of this array
            // matters: swapping two entries writes a value after the wrong fragment. All eleven
            // values are escaped; wherestr is appended as built above, after fragment 193489.
            var sql = string.Concat(new string[] {
                StringTable.GetString2(342357), EscapeSqlValue(Cusercode),
                StringTable.GetString2(193178), EscapeSqlValue(Company),
                StringTable.GetString2(193201), EscapeSqlValue(Sheng),
                StringTable.GetString2(193220), EscapeSqlValue(Shi),
                StringTable.GetString2(193235), EscapeSqlValue(RegisterType),
                StringTable.GetString2(193268), EscapeSqlValue(Person),
                StringTable.GetString2(193289), EscapeSqlValue(Tel),
                StringTable.GetString2(193306), EscapeSqlValue(Usercount),
                StringTable.GetString2(193333), EscapeSqlValue(Payfor),
                StringTable.GetString2(193354), EscapeSqlValue(banben),
                StringTable.GetString2(193375), EscapeSqlValue(id),
                StringTable.GetString2(193489), wherestr,
                StringTable.GetString2(193504) });
            // Only a negative count gives false. An update that matches no row returns 0 and still
            // gives true, unlike the delete methods below, which treat 0 as failure.
            if (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql) < 0)
            {
                return r = false;
            }
            else
            {
                return r = true;
            }
        }
        #endregion

        #region 获取虚拟名《 帐号性质 》
        /// <summary>
        /// 获取虚拟名《 帐号性质 》
        /// </summary>
        /// <param name="virtualname">虚拟名</param>
        /// <returns>xx1;xx2</returns>
        public override DataTable GetDealerstRegisterIstop(string virtualname, string DbName)
        {
            /// 增加搜索条件
            string wherestr = "";
            // The clause is built with the same fragments as in UpdateDealersRegisterInfo, so the
            // read here matches rows the same way that update does.
            if (!string.IsNullOrEmpty(virtualname))
            {
                wherestr = string.Concat(StringTable.GetString2(191603), EscapeSqlValue(virtualname), StringTable.GetString2(75));
            }
            else
            {
                wherestr = StringTable.GetString2(193428);
            }
            // Query is fragment 342454, then wherestr, then fragment 193663.
            var sql = string.Concat(StringTable.GetString2(342454), wherestr, StringTable.GetString2(193663));
            DataTable result = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            return result;
        }
        #endregion

        #region 代理商保险区域

        /// <summary>
        /// 获取代理商保险人员
        /// </summary>
        /// <param name="VirualName">当前角色类型，0表示当前为系统管理员，1表示当前角色经销商店长，2表示当前角色经销商员工，3表示当前角色为门店店长，4表示当前角色为门店员工</param>
        /// <param name="DbName">要访问的数据库(DB1,DB2)</param>
        /// <returns></returns>
        public override DataTable GetDealersUserLife(string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                // This pairs fragment 191603 with the closing fragment 3548, not 75 as in the
                // update method.
                VirualName = string.Concat(StringTable.GetString2(191603), EscapeSqlValue(VirualName), StringTable.GetString2(3548));
            }
            else
            {
                VirualName = StringTable.GetString2(191624);
            }
            // Nothing follows the clause here; the query ends with the virtual-name part.
            var stry = string.Concat(StringTable.GetString2(342622), VirualName);
            var dt = SQLDBManger.getDbHelper(DbName).Query(stry).Tables[0];
            return dt;
        }

        /// <summary>
        /// 获取代理商用户数量
        /// </summary>
        /// <param name="VirualName">当前角色类型，0表示当前为系统管理员，1表示当前角色经销商店长，2表示当前角色经销商员工，3表示当前角色为门店店长，4表示当前角色为门店员工</param>
        /// <param name="DbName">要访问的数据库(DB1,DB2)</param>
        /// <returns></returns>
        public override int GetDealersRegisterUserCount(string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                // The count, imei-delete and user-delete paths share fragments 193704 and 75 for a
                // named caller and 195255 for an empty one.
                VirualName = string.Concat(StringTable.GetString2(193704), EscapeSqlValue(VirualName), StringTable.GetString2(75));
            }
            else
            {
                VirualName = StringTable.GetString2(195255);
            }
            int c = 0;    //声明一个作为计数用的变量
            // The query is fragment 342747, the clause, then fragment 195496; the result is read
            // as a single value below.
            var sql = string.Concat(StringTable.GetString2(342747), VirualName, StringTable.GetString2(195496));
            var dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            // Reads row 0, column 0 as text and parses it. If the result has no rows, Rows[0]
            // throws. A DBNull value turns into an empty string, and int.Parse then throws
            // FormatException. For a cell holding 12, the method returns 12.
            c = int.Parse(dt.Rows[0][0].ToString());
            return c;
        }

        /// <summary>
        /// 删除代理商的保险人员信息
        /// </summary>
        /// <param name="pcid">未使用</param>
        /// <param name="uniqueid">须删除记录行唯一ID</param>
        /// <returns></returns>
        public override bool DelDealersImieInfo(string pcid, string uniqueid, string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = string.Concat(StringTable.GetString2(193704), EscapeSqlValue(VirualName), StringTable.GetString2(75));
            }
            else
            {
                VirualName = StringTable.GetString2(195255);
            }
            //设置返回bool值
            bool result = false;
            //这是用来执行sql语句
            var sql = string.Concat(new string[] { StringTable.GetString2(342929), EscapeSqlValue(uniqueid), StringTable.GetString2(3548), VirualName, StringTable.GetString2(195639) });
            // Zero or fewer affected rows gives false. Deleting an id that does not exist
            // therefore returns false, even though the statement ran. Calling ToString on a string
            // returns that same string.
            if (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql.ToString()) <= 0)
            {
                return result = false;
            }
            else
            {
                return result = true;
            }
        }

        /// <summary>
        /// 删除代理商用户信息
        /// </summary>
        /// <param name="VirualName">虚拟名</param>
        /// <returns></returns>
        public override bool DelDealersRegisterUser(string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                // The delete uses fragment 195644 for a named caller and 195675 for an empty one;
                // 195675 is also the empty-case fragment in GetDealersData.
                VirualName = string.Concat(StringTable.GetString2(195644), EscapeSqlValue(VirualName), StringTable.GetString2(3548));
            }
            else
            {
                VirualName = StringTable.GetString2(195675);
            }
            //设置返回bool值
            bool r = false;
            //这是用来执行sql语句
            var sql = string.Concat(StringTable.GetString2(343079), VirualName, StringTable.GetString2(195825));
            // As in the delete above, 0 rows removed is reported as false.
            if (SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql) <= 0)
            {
                return r = false;
            }
            else
            {
                return r = true;
            }
        }

        /// <summary>
        /// 获取代理商用户信息(根据查询条件  查询数据库)
        /// </summary>
        /// <param name="imie">备注ESN信息</param>
        /// <param name="name">客户姓名</param>
        /// <param name="type">客户类别</param>
        /// <param name="tel">注册电话</param>
        /// <param name="order">排序</param>
        /// <returns>返回专卖店注册的用户数据</returns>
        public override DataTable GetUserRegisterInfo(string imie, string name, string type, string tel, string order, string virualname, string DbName)
        {
            // Filters build up in a fixed order: name, type, tel, imie. Each value is trimmed,
            // then escaped, and followed by fragment 166931. A null or empty filter adds nothing.
            // A value of only spaces passes the check and, once trimmed, still adds a clause with
            // an empty value.
            string strsql = "";
            if (!string.IsNullOrEmpty(name))
            {
                strsql = string.Concat(strsql, StringTable.GetString2(274214), EscapeSqlValue(name.Trim()), StringTable.GetString2(166931));
            }
            if (!string.IsNullOrEmpty(type))
            {
                strsql = string.Concat(strsql, StringTable.GetString2(274259), EscapeSqlValue(type.Trim()), StringTable.GetString2(166931));
            }
            if (!string.IsNullOrEmpty(tel))
            {
                strsql = string.Concat(strsql, StringTable.GetString2(274306), EscapeSqlValue(tel.Trim()), StringTable.GetString2(166931));
            }
            if (!string.IsNullOrEmpty(imie))
            {
                strsql = string.Concat(strsql, StringTable.GetString2(274351), EscapeSqlValue(imie.Trim()), StringTable.GetString2(166931));
            }
            if (!string.IsNullOrEmpty(virualname))
            {
                // The virtual-name clause is placed before the filter text in the final query, so
                // it always comes first, whatever filters are set.
                virualname = string.Concat(StringTable.GetString2(191603), EscapeSqlValue(virualname), StringTable.GetString2(3548));
            }
            else
            {
                virualname = StringTable.GetString2(194447);
            }
            // The query is fragment 343174, the virtual-name clause, the filters, then the closing
            // fragment 274767.
            var sql = string.Concat(StringTable.GetString2(343174), virualname, strsql, StringTable.GetString2(274767));
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 设置代查验商家的UPID及所属，保持数据表结构不被影响
        /// </summary>
        /// <param name="Guid">登录传回的唯一连接串Guid</param>
        /// <param name="upid"> UPID</param>
        /// <returns></returns>
        public override bool UpdateDealersUserUpID(string Guid, string upid, string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                // The three update methods below share fragments 192995 and 3548 for a named
                // caller and 343538 for an empty one.
                VirualName = string.Concat(StringTable.GetString2(192995), EscapeSqlValue(VirualName), StringTable.GetString2(3548));
            }
            else
            {
                VirualName = StringTable.GetString2(343538);
            }
            // upid and Guid are escaped and set between their fragments; the virtual-name clause
            // comes last, with nothing after it.
            var sql = string.Concat(new string[] { StringTable.GetString2(343613), EscapeSqlValue(upid), StringTable.GetString2(195944), EscapeSqlValue(Guid), StringTable.GetString2(75), VirualName });
            // This goes through ExecuteSql, not ExcueNoQuery as the earlier writes do.
            int result = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);

            // Any count above zero gives true; 0 rows or a negative count gives false.
            return (result <= 0 ? false : true);

        }

        /// <summary>
        /// 设置代查验商家的IMEI，保持数据表结构不被影响
        /// </summary>
        /// <param name="imie">IMEI</param>
        /// <returns></returns>
        public override bool UpdateDealersOne(string imie, string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = string.Concat(StringTable.GetString2(192995), EscapeSqlValue(VirualName), StringTable.GetString2(3548));
            }
            else
            {
                VirualName = StringTable.GetString2(343538);
            }

            // imie is the only caller value besides the virtual name; it is escaped and closed by
            // fragment 3548.
            var sql = string.Concat(StringTable.GetString2(343708), EscapeSqlValue(imie), StringTable.GetString2(3548), VirualName);

            int result = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
            return (result <= 0 ? false : true);

        }

        /// <summary>
        /// 设置代查验商家的离职状态，保持数据表结构不被影响
        /// </summary>
        /// <param name="Guid">登录传回的唯一连接串Guid</param>
        /// <param name="deleted">状态值（删除-离职）</param>
        /// <returns></returns>
        public override bool DealersLeavingorRestore(string Guid,string deleted, string VirualName, string DbName)
        {
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = string.Concat(StringTable.GetString2(192995), EscapeSqlValue(VirualName), StringTable.GetString2(3548));
            }
            else
            {
                VirualName = StringTable.GetString2(343538);
            }
            // The deleted value and Guid are escaped the same way as upid and Guid in
            // UpdateDealersUserUpID, with 3548 in place of 75 after Guid.
            var sql = string.Concat(new string[] { StringTable.GetString2(343817), EscapeSqlValue(deleted), StringTable.GetString2(195944), EscapeSqlValue(Guid), StringTable.GetString2(3548), VirualName });
            int result = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
            // When no row matches Guid, the count is 0, so the method returns false.
            return (result <= 0 ? false : true);
        }
        #endregion

        #region 表数据
        /// <summary>
        /// 获取厂商
        /// </summary>
        public override DataTable GetDataByCus(string contion, string DbName)
        {
            // contion is appended as given, so callers pass complete clause text. An empty value
            // leaves the fixed fragment as the whole query.
            var sql = string.Concat(StringTable.GetString2(343918), contion);
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 获取厂商名称
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override DataTable GetDataByEmp(string contion, string DbName)
        {
            // Same shape as GetDataByCus: a fixed fragment followed by the caller's text.
            var sql = string.Concat(StringTable.GetString2(344652), contion);
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 获取图片类型
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override DataTable GetDataByImgType(string contion, string DbName)
        {
            // Same shape again, with fragment 345048.
            var sql = string.Concat(StringTable.GetString2(345048), contion);
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 获取时间
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override DataTable GetDataByDate(string contion, string DbName)
        {
            // Same shape again, with fragment 345546.
            var sql = string.Concat(StringTable.GetString2(345546), contion);
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 获取图片类型
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override DataTable GetImgType(string DbName)
	    {
            // The query is one fixed fragment; DbName is the only input.
            var sql = StringTable.GetString2(345902);
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
	    }

        #endregion
        
    }
}
