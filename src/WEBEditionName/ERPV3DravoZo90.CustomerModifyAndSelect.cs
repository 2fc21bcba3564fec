/*
 * Reads and updates pending customer-change rows in the NewDataID table and applies them to the
 * customer tables BType and a_Btype. Each SQL statement is built as a string and run through
 * SQLDBManger.getDbHelper for the database the caller names. Listing and lookup methods only read
 * NewDataID. The approval methods copy values or set the row to sh='1' and AppState=1, which takes
 * it out of the pending list, and the delete method removes it. The paged and counting
 * GetcustomerSelect overloads build matching filters so that a page and its total can be shown
 * together. Caller strings are passed through SqlEscape, or SqlInList for comma lists, before they
 * go inside quotes.
 */
using System;
using System.Data;

using System.Data.SQLite;
using DBUtility;
using DBUtility.DBManager;
using Aspose.Cells;
using System.Text;
using System.Security.Cryptography;
using Model;

namespace DBUtility.WEBEditionName
{
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {
        /// <summary>
        /// 获得待修改的客户信息
        /// </summary>
        /// <param name="uploadliginid">上传登录ID</param>
        /// <param name="shnehezt">审核状态</param>
        /// <param name="uploadzt">上传状态</param>
        /// <param name="stardate">开始时间</param>
        /// <param name="enddate">结束时间</param>
        /// <param name="customerId">客户ID（字典表中有此字段的值）</param>
        /// <param name="loginUser">登陆ID</param>
        /// <returns></returns>
        public override DataTable GetModifyCustomerList(string uploadliginid, string shnehezt, string uploadzt, string stardate, string enddate, string customerId, string loginUser, string DBName)
        {
            DataTable dt = new DataTable();
            string strWhere = string.Empty;


            StringBuilder selectSql = new StringBuilder();

            if (!string.IsNullOrEmpty(uploadliginid))
            {
                strWhere = strWhere + " and UploadLoginID='" + SqlEscape(uploadliginid) + "'";
            }

            if (!string.IsNullOrEmpty(shnehezt ))
            {
                // A value of "0" selects unaudited rows (sh='0'). Any other non-empty value
                // selects every audited state, including both '1' and '-1'.
                if (shnehezt.Trim().Equals("0"))
                {
                    strWhere = strWhere + " and AppState=0 and  sh='0'";
                }
                else 
                {
                    strWhere = strWhere + " and AppState=0 and  sh<>'0'";
                }

            }

            if (!string.IsNullOrEmpty(uploadzt))
            {
                // "0" means not yet uploaded (zt='0'). Every other non-empty value is treated as
                // uploaded (zt='1').
                if (uploadzt.Trim().Equals("0"))
                {
                    strWhere = strWhere + " and AppState=0 and zt='0'";
                }
                else
                {
                    strWhere = strWhere + " and AppState=0 and zt='1'";
                }

            }

          

            if (!string.IsNullOrEmpty(loginUser)) 
            {
                strWhere = strWhere + " and LoginID='" + SqlEscape(loginUser) + "'";
            }
            if (!string.IsNullOrEmpty(stardate))
            {
                // CONVERT style 23 turns LastUpdate into yyyy-mm-dd text, so the bounds are
                // compared as strings. They must use that same format for string order to match
                // date order. Both bounds are inclusive.
                strWhere = strWhere + " and CONVERT(varchar(100),LastUpdate,23)>='" + SqlEscape(stardate) + "'";
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                strWhere = strWhere + " and CONVERT(varchar(100),LastUpdate,23)<='" + SqlEscape(enddate) + "'";
            }
            if (!string.IsNullOrEmpty(customerId))//客户（字典定义有客户业务）
                strWhere = strWhere + " and customerId='" + SqlEscape(customerId) + "'";





            // The first branch keeps rows whose NewGUID equals Pid, then the first 11 characters
            // of LastUpdate in style 120 (the date plus a trailing space), then BtypeId. lxZt is
            // null when OldZt is neither '0' nor '1', because the CASE returns null.
            selectSql.Append("select * from (select top 200 BtypeId ,Pid ,BName ,Color ,InfoType ,Dcc ,Bnumber ,Attn ,Phone ,isNull(Tel,'')Tel,'原状态:' +cast(oldPid as varchar(10))+','  +" +
                             "  case when OldZt='0' then '上传新客户' " +
                             " when OldZt='1' then  '资料变更' " +
                             " end as  lxZt ,sh,");
            // A rejected row (sh='-1') is dated by indate and gets info 'sh'. Any other row uses
            // ModifyDate and ModifyInfo.
            selectSql.Append(" case when sh='-1' then indate  else  ModifyDate end NewTime," +
                             " CASE WHEN sh='-1' THEN  'sh' ELSE  ModifyInfo END AS info, " +
                             " case when sh='1' then  '已审核通过' when sh='-1'  then '已审核不通过' else ' ' end as shtg ,Tel2,Zip,Mail,StateId,city,");
            selectSql.Append(" LineName, Address, tejia, kzt, castatus from NewDataID where AppState=0" +
                             " and cast(Pid as varchar(10))+Convert(varchar(11), LastUpdate, 120)+cast(BtypeId as varchar(10))=NewGUID and LastUpdate is not null and Pid<>''");
            // The second branch returns rows whose key, built from indate, matches no key built
            // from LastUpdate. It fills the columns the first branch has with '' or null so the
            // two column lists line up for UNION ALL.
            selectSql.Append(" union all " +
                             " select distinct top 200 BtypeId ,Pid ,BName ,Color ,InfoType ,Dcc ,Bnumber ,Attn ,Phone ,'',CASE WHEN zt='0' THEN '待上传' ELSE cast(zt as varchar(50)) END as lxZt,sh  ,'' NewTime,'', ");
            // This branch compares sh as a number and labels sh=0 as pending. The first branch
            // compares sh as text and shows a blank for the unaudited case.
            selectSql.Append(" case when sh=1 then '已审核通过' when sh =-1 then '已审核不通过' when sh=0 then '待审核' else cast(sh as varchar(50))  end  as shtg,");
            selectSql.Append(" Tel2,Zip,Mail,StateId,city, LineName, Address,null as tejia,null as kzt,null as castatus   from NewDataID where AppState=0 and cast(Pid as varchar(10))+Convert(varchar(11), indate, 120)+cast(BtypeId as varchar(10)) not in (" +
                             " select cast(Pid as varchar(10))+Convert(varchar(11), LastUpdate, 120)+cast(BtypeId as varchar(10))  from NewDataID where AppState=0 and LastUpdate is not null and Pid<>'' and NewGUID<>''");
            // The first ")" closes the NOT IN subquery, then the filters are added, then derived
            // table A is closed. Each branch is limited to TOP 200 before the union, so at most
            // 400 rows come back.
            selectSql.Append(string.Concat(" )", strWhere, " )as A order by NewTime desc "));

            dt = SQLDBManger.getDbHelper(DBName).Query(selectSql.ToString()).Tables[0];

            return dt;
        }


        /// <summary>
        /// 不通过时删除待修改的客户
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public override int DeleteModifyBtype( string id,string DBName)
        {
            // Removes every NewDataID row with this BtypeId, whatever its AppState. The return
            // value is the affected-row count, which is 0 when nothing matches.
            string slectsql = string.Format("delete from [NewDataID] where BtypeId='{0}'", SqlEscape(id));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(slectsql);
        }

        /// <summary>
        /// 根据typeid获得当前客户的基本信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public override DataTable GetUpdateCustomerImage(string id,string DBName)
        {
            // The first part returns the pending row itself. The second part looks up the existing
            // customers whose a_Btype name matches the pending row's BName. It takes the smallest
            // BtypeId per Pid, skips ids that are still pending, and joins to BType, leaving out
            // the id itself. This lets the caller compare the pending record with customers that
            // share its name. Dcc 'Dcc01' shows as online; any other value, including null, shows
            // as offline.
            string selectsql = string.Concat("select BtypeId,Pid,BName,InfoType,case Dcc when 'Dcc01' then '在线'  else '离线'  end as Dcc, " +
                                             "Bnumber,attn,Phone,Tel2,Tel,Zip,Mail,StateId,City,LineName,Address,LastUpdate " +
                                             "from NewDataID where AppState=0 and BtypeId='",
                                             SqlEscape(id),
                                             "' union all  " +
                                             "select BtypeId,Pid,BName,InfoType,case Dcc when 'Dcc01' then '在线'  else '离线' end as Dcc, " +
                                             "Bnumber,attn,Phone,Tel2,Tel,Zip,Mail,StateId,City,LineName,Address,LastUpdate " +
                                             "from (select min(BtypeId)BtypeId,Pid FROM a_Btype WHERE BName = (select BName from NewDataID where BtypeId='",
                                             SqlEscape(id),
                                             "') and BtypeId not in (select Btypeid from NewDataId where appstate=0) group by Pid) a,BType b where b.BtypeId=a.BtypeId and b.BtypeId<>'",
                                             SqlEscape(id),
                                             "'");
            return SQLDBManger.getDbHelper(DBName).Query(selectsql).Tables[0];
        }

        /// <summary>
        /// 待修改的客户信息页面（数量更改）
        /// </summary>
        /// <param name="typeid"></param>
        public override DataTable UpdateBtypeModify(string typeid,string DBName)
        {
            DataTable dt = new DataTable();

            StringBuilder stbWhere = new StringBuilder();
            // Every column except Dcc is a constant empty string. The result is a blank-form shape
            // with one row per NewDataID row for this id, or an empty table when none exists.
            stbWhere.Append("Select ''ucolor,'' Bnumber,''  Tel,''  AttN,''  Phone,''  ModifyDate,''  packingattn,'' packingtel, '' packingphone ,'' packingaddress,");
            stbWhere.Append("case Dcc when 'Dcc01' then '在线'  else '离线'  end as Dcc  from NewDataID where BtypeId='" + SqlEscape(typeid) + "' ");
            dt = SQLDBManger.getDbHelper(DBName).Query(stbWhere.ToString()).Tables[0];


            return dt;
        }


        /// <summary>
        /// 待修改的客户信息页面（数量更改)
        /// </summary>
        /// <param name="typeid"></param>
        public override int SaveModifyBtype(string typeid, string newPerson, string newTel, string newPhone, string newAddress,string btypeName,string DBName)
        {
            // Taken locally in a fixed format with no quote characters, so it is inserted without
            // escaping.
            string StrTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Placeholder mapping: {0} newPerson goes to Phone, {1} newTel to Tel, {4} newPhone to
            // Tel2, {2} to Address and {5} to BName, and {3} typeid goes in the WHERE clause.
            // InfoType is always set to '1'.
            string strsql = string.Format("update BType set Phone='{0}',Tel='{1}',Tel2='{4}',Address='{2}',InfoType='1',BName='{5}',LastUpdate='{6}' where btypeid='{3}'", 
                                                                                                      SqlEscape(newPerson), SqlEscape(newTel), SqlEscape(newAddress), SqlEscape(typeid), SqlEscape(newPhone), SqlEscape(btypeName), StrTime);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql);
        }

        /// <summary>
        /// 审核客户
        /// </summary>
        /// <param name="cid"></param>
        /// <param name="loginId"></param>
        public override bool CustomerCheck(string cid, string loginId, string DBName)
        {
            // Marks the pending row as approved and sets AppState to 1, which drops it from
            // GetModifyCustomerList. Unlike PLTJData, it copies nothing into BType. DateTime.Now
            // is read twice, so shDate and appDate can differ if a second ticks over between the
            // reads.
            string selectSql = "update [NewDataID] set sh='1',shDate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "', shLoginId='" + SqlEscape(loginId) + "',appDate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',AppState=1 where BtypeId='" + SqlEscape(cid) + "'";

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(selectSql) > 0;
        }

        /// <summary>
        /// 批量客户通过
        /// </summary>
        /// <param name="typeid"></param>
        public override bool PLTJData(string typeid,string DBName)
        {
            bool isTrue = false;
            try
            {
                // Only rows that are still pending (AppState null or 0) and unaudited (sh=0) are
                // applied. Ids already approved are skipped, so repeating the call for them
                // changes nothing. SqlInList turns "1, '2'" into '1','2'.
                string selectString = string.Concat("select distinct * from NewDataID where isnull(AppState,0)=0 and sh=0 and  BtypeId in ( ", SqlInList(typeid), " )");
                DataTable dtst = SQLDBManger.getDbHelper(DBName).Query(selectString).Tables[0];
                if (dtst.Rows.Count > 0)
                {

                    // Each row's statements run one after another, not as one unit. An exception
                    // part way through leaves the earlier rows' changes in place.
                    for (int k = 0; k < dtst.Rows.Count; k++)
                    {
                        string selectSql = string.Concat("update BType set AttN='", SqlEscape(dtst.Rows[k]["Attn"].ToString()),
                                                         "',packingattn='", SqlEscape(dtst.Rows[k]["Attn"].ToString()),
                                                         "',Phone='", SqlEscape(dtst.Rows[k]["Phone"].ToString()),
                                                         "',Tel='", SqlEscape(dtst.Rows[k]["Tel"].ToString()),
                                                         "',Tel2='", SqlEscape(dtst.Rows[k]["Tel2"].ToString()),
                                                         "',Address='", SqlEscape(dtst.Rows[k]["Address"].ToString()),
                                                         "' where BtypeId='", SqlEscape(dtst.Rows[k]["BtypeId"].ToString()), "' ");
                        // Two statements are sent in one command: copy the contact fields into
                        // BType, then mark the NewDataID row approved. The count is taken over the
                        // whole batch.
                        selectSql = string.Concat(selectSql, "update [NewDataID] set sh='1',AppState=1,appDate='", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                                                  "' where BtypeId='", SqlEscape(dtst.Rows[k]["BtypeId"].ToString()), "' ");
                        // This is overwritten on every pass, so the final value reflects only the
                        // last row processed. It stays false when no pending row matched.
                        isTrue = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(selectSql) > 0 ? true : false;

                        // The name and InfoType copy is a separate statement. Its result does not
                        // affect the return value.
                        string updateModify = string.Concat("update BType set BName='", SqlEscape(dtst.Rows[k]["BName"].ToString()),
                                                            "',InfoType='", SqlEscape(dtst.Rows[k]["InfoType"].ToString()),
                                                            "' where BtypeId='", SqlEscape(dtst.Rows[k]["BtypeId"].ToString()), "' ");

                        int resula = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(updateModify);

                        // Checks whether a_Btype already has a row for this BtypeId and Pid pair.
                        // If it does, Bnumber and Color are updated there. Otherwise a new row is
                        // inserted.
                        string strmodify = string.Concat("select BtypeId from a_Btype where BtypeId='", SqlEscape(dtst.Rows[k]["BtypeId"].ToString()),
                                                         "' and Pid='", SqlEscape(dtst.Rows[k]["Pid"].ToString()), "' ");
                        DataTable dtmodift = SQLDBManger.getDbHelper(DBName).Query(strmodify).Tables[0];
                        if (dtmodift.Rows.Count>0)
                        {
                        string updateIngModify = string.Concat("update a_Btype set Bnumber='", SqlEscape(dtst.Rows[k]["Bnumber"].ToString()),
                                                               "',Color='", SqlEscape(dtst.Rows[k]["Color"].ToString()),
                                                               "' where BtypeId='", SqlEscape(dtst.Rows[k]["BtypeId"].ToString()),
                                                               "' and Pid='", SqlEscape(dtst.Rows[k]["Pid"].ToString()), "' ");
                        int updateresult = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(updateIngModify);
                        }
                        else {
                            // The insert happens only for a non-empty Bnumber. A database null
                            // also reads as "" through ToString, so it is skipped too. Color is
                            // not written on insert.
                            if (dtst.Rows[k]["Bnumber"].ToString() != "")
                            {
                                string updateIngModify = string.Concat("insert into a_Btype(BtypeId,Bnumber,Pid) values('", SqlEscape(dtst.Rows[k]["BtypeId"].ToString()),
                                                                       "','", SqlEscape(dtst.Rows[k]["Bnumber"].ToString()),
                                                                       "','", SqlEscape(dtst.Rows[k]["Pid"].ToString()), "')");
                                int updateresult = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(updateIngModify);
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any exception, even one raised after some rows were written, makes the method
                // report false.
                isTrue = false;
            }
            return isTrue;
        }

        /// <summary>
        /// 登陆帐号信息
        /// </summary>
        /// <returns></returns>
        public override DataTable GetLoginUserList(string DbName)
        {
            // DISTINCT removes rows that are fully identical in the loginId table.
            string strDic = "select distinct * from  [loginId]";
            return SQLDBManger.getDbHelper(DbName).Query(strDic).Tables[0];
        }

        /// <summary>
        /// 获取对应几条数据
        /// </summary>
        /// <param name="selType"></param>
        /// <param name="nameORcode"></param>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <param name="parid"></param>
        /// <returns></returns>
        public override DataTable GetcustomerSelect(string selType, string nameORcode, int pagesize, int page, string parid,string DBName)
        {
            string strSlect = "select * from ( select a.*, ROW_NUMBER() OVER(ORDER BY BNumber asc) as RowId from (";

            string selWhere = "";

            // Without parid, the list holds class-2 customers that are their own parent
            // (BTypeId=Pid) or have IsSale=0. With parid, it holds every BType row under that Pid,
            // with no class filter.
            if (string.IsNullOrEmpty(parid))
            {
                selWhere = "select * from BType where btypeclass=2 and  (BTypeId=Pid or IsSale=0)  ";
            }
            else
            {
                selWhere = string.Concat("select * from BType where Pid='", SqlEscape(parid), "' ");
            }
            // A search term replaces the whole filter, so parid is ignored. If selType is neither
            // "1" nor "2", the term is ignored and the parid filter stays.
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType == "1")//名称
                {
                    selWhere = string.Concat("select * from BType where BName like '%", SqlEscape(nameORcode), "%' and (BTypeId=Pid or  IsSale=0) and btypeclass=2 ");
                }
                else if (selType == "2")//客代码
                {
                    selWhere = string.Concat("select * from BType where BNumber like '%", SqlEscape(nameORcode), "%' and   (BTypeId=Pid or IsSale=0) and btypeclass=2");
                }


            }

            // Here page is a row offset, not a page number. For example, page=20 and pagesize=10
            // return RowId 21 through 30.
            string countSql = strSlect + selWhere + ") a  ) b  where RowId>=" + (page + 1) + " and RowId<=" + (page + pagesize);


            return SQLDBManger.getDbHelper(DBName).Query(countSql).Tables[0];
        }


        /// <summary>
        /// 获取总条数
        /// </summary>
        /// <param name="selType"></param>
        /// <param name="nameORcode"></param>
        /// <param name="parid"></param>
        /// <returns></returns>
        public override int GetcustomerSelect(string selType, string nameORcode, string parid,string DBName)
        {
            // Uses the same filter rules as the paged overload, so the two can be shown together.
            // The one difference is that this overload compares BTypeId with Pid cast to
            // varchar(10).
            string count = "";

            string selWhere = "";

            if (string.IsNullOrEmpty(parid))
            {
                selWhere = "select * from BType where btypeclass=2 and (BTypeId=cast(Pid as varchar(10)) or IsSale=0)  ";
            }
            else
            {
                selWhere = string.Concat("select * from BType where Pid='", SqlEscape(parid), "' ");
            }
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType == "1")//名称
                {
                    selWhere = string.Concat("select * from BType where BName like '%", SqlEscape(nameORcode), "%' and (BTypeId=cast(Pid as varchar(10)) or  IsSale=0) and btypeclass=2 ");
                }
                else if (selType == "2")//客代码
                {
                    selWhere = string.Concat("select * from BType where BNumber like '%", SqlEscape(nameORcode), "%' and   (BTypeId=cast(Pid as varchar(10)) or IsSale=0) and btypeclass=2");
                }


            }
            count = count + "select count(1) from (" + selWhere + ") t";

            // Converts the first cell of the count query to an int, and that value is returned as
            // the total row count.
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(count));

        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' literal. For example,
        /// O'Neil becomes O''Neil. Null is returned as null, and concatenation or string.Format
        /// then inserts nothing, giving an empty literal.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Splits the input on commas and trims each item. It removes one pair of surrounding
        /// quotes and turns doubled quotes back into single ones, then re-escapes and quotes each
        /// item. Null or empty input yields a single '' item, and a comma inside a value cannot
        /// survive the split.
        /// </summary>
        private static string SqlInList(string list)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string item in (list ?? string.Empty).Split(','))
            {
                string v = item.Trim();
                // Requiring at least two characters means a lone quote is kept as a value and
                // escaped, not stripped.
                if (v.Length >= 2 && v[0] == '\'' && v[v.Length - 1] == '\'')
                {
                    v = v.Substring(1, v.Length - 2).Replace("''", "'");
                }
                if (sb.Length > 0)
                {
                    sb.Append(',');
                }
                sb.Append('\'').Append(SqlEscape(v)).Append('\'');
            }
            return sb.ToString();
        }
    }
}
