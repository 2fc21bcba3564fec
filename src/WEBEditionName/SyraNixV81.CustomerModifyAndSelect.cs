/*
 * Reads and writes SQL Server tables for pending customer-modification records, customer check
 * flags and customer-type (tb_Btype) lookups. Each method formats escaped arguments into a SQL
 * template and runs it through the helper that SQLDBManger.getDbHelper returns for DBName, using
 * Query, ExcueNoQuery or GetFirstCell. The methods share no state apart from that lookup by
 * database name. SaveModifyBtype writes to tb_UploadMidModify, which PLTJData later reads and
 * copies into tb_BTypeImage, tb_Btype and tb_BTypeSuperior. Each paged listing has a count
 * overload that builds the same filter text.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility.DBManager;
using Model;
using ICSharpCode.SharpZipLib.Zip;
using System.Data.SQLite;
using System.Data.SqlClient;

namespace DBUtility.WEBEditionName
{
    public partial class SyraNixV81 : BaseWEBEditionName
    {
        /// <summary>
        /// 加工客户资料查询
        /// </summary>
        /// <param name="uploadliginid"></param>上传用户
        /// <param name="shnehezt"></param>审核状态
        /// <param name="uploadzt"></param>上传状态
        /// <param name="stardate"></param>添加开始时间
        /// <param name="enddate"></param>添加结束时间
        /// <param name="customerId"></param>选中销售人员用户ID
        /// <param name="loginUser"></param>当前登录用户
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetModifyCustomerList(string uploadliginid, string shnehezt, string uploadzt,
            string stardate, string enddate, string customerId, string loginUser, string DBName)
        {
            DataTable dt = new DataTable();
            // Each filter is added as an " and ..." fragment and appended after "where 1=1", so
            // any mix of empty parameters still gives valid SQL. With every parameter empty, all
            // modification rows are returned.
            string wherestr = string.Empty;
            StringBuilder sqlstr = new StringBuilder();
            if (!string.IsNullOrEmpty(uploadliginid))
            {
                wherestr = wherestr + string.Format(" and v.UPLOAD_LOGIN_ID='{0}' ", EscapeSql(uploadliginid));
            }
            if (!string.IsNullOrEmpty(shnehezt))//审核状态
            {
                // The comparison is case-sensitive and made after trimming, so any value other
                // than exactly "true" selects unchecked rows. For example, "True" or "yes" gives
                // IS_CHECK=0.
                if (shnehezt.Trim().Equals("true"))
                {
                    wherestr = wherestr + " and v.IS_CHECK=1 ";
                }
                else
                {
                    wherestr = wherestr + " and v.IS_CHECK=0 ";
                }
            }
            if (!string.IsNullOrEmpty(uploadzt))//上传状态
            {
                // This follows the same rule as the check filter: only the exact trimmed text
                // "true" selects uploaded rows, and anything else selects IS_UPLOAD=0.
                if (uploadzt.Trim().Equals("true"))
                {
                    wherestr = wherestr + " and v.IS_UPLOAD=1 ";
                }
                else
                {
                    wherestr = wherestr + " and v.IS_UPLOAD=0 ";
                }
            }
            if (!string.IsNullOrEmpty(loginUser))
            {
                wherestr = wherestr + string.Format(" and  v.MODIFY_ID='{0}' ", EscapeSql(loginUser));  //这里是当前登录名    
            }
            if (!string.IsNullOrEmpty(stardate))
            {
                // Style 111 turns INPUT_TIME into yyyy/mm/dd text, so the bound is compared
                // character by character. The bound must use that same slash form to order
                // correctly. Because the time part is dropped, both bounds include their whole
                // day.
                wherestr = wherestr + string.Format(" and  convert(nvarchar(50),v.INPUT_TIME,111)>='{0}' ", EscapeSql(stardate));
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                wherestr = wherestr + string.Format(" and  convert(nvarchar(50),v.INPUT_TIME,111)<='{0}' ", EscapeSql(enddate));
            }
            if (!string.IsNullOrEmpty(customerId))
                wherestr = wherestr + string.Format(" and v.SALES_LOGIN_ID='{0}' ", EscapeSql(customerId));//若选择销售人员则基于选择的查询
            sqlstr.Append("select v.*,c.CUSTOMER_NAME AS CustermName,c1.CUSTOMER_NAME as SaletrName ");
            // For the parent type, the row's own BfatherID (joined as b2) is preferred. The father
            // from tb_Typemap (joined as d) is used only when no b2 row matches.
            sqlstr.Append(" ,b.BTypeNo,b.BTypeName,case when b2.BTypeName is null then d.BTypeName else b2.BTypeName end BfatherName ");
            sqlstr.Append(" ,case when b2.BTypeNo is null then d.BTypeNo else b2.BTypeNo end BfatherNo ");
            sqlstr.Append(" from tb_UploadMidModify v left join tb_Customer c  ");
            sqlstr.Append(" on v.CUSTOMER_ID=c.CUSTOMER_ID ");
            // tb_Customer is joined twice, once by CUSTOMER_ID for the customer name and once by
            // SALES_LOGIN_ID for the salesperson name. Because both are left joins, a missing
            // customer leaves its name null but keeps the row.
            sqlstr.Append(" left join tb_Customer c1 " +
                          " on v.SALES_LOGIN_ID=c1.CUSTOMER_ID ");
            sqlstr.Append(" left join tb_Btype b " +
                          " on v.BTypeID=b.BTypeID ");
            sqlstr.Append("left join tb_Typemap tm ");
            sqlstr.Append("on b.BTypeID=tm.CID ");
            sqlstr.Append("left join tb_Btype d ");
            sqlstr.Append("on tm.FatherID=d.BTypeID ");
            sqlstr.Append("left join tb_Btype b2 ");
            sqlstr.Append("on v.BfatherID=b2.BTypeID ");
            sqlstr.AppendFormat("where  1=1 {0} ", wherestr);
            // Only the first result set is returned.
            dt = SQLDBManger.getDbHelper(DBName).Query(sqlstr.ToString()).Tables[0];
            return dt;
        }

        /// <summary>
        /// 删除未上传客户
        /// </summary>
        /// <param name="id"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DeleteModifyBtype(string id, string DBName)
        {
            // Returns the number of deleted rows, which is 0 when no record has this ModifyID.
            string sql = string.Format("delete FROM tb_UploadMidModify WHERE ModifyID='{0}'", EscapeSql(id));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        /// <summary>
        /// 获取客户资料修改返回信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetUpdateCustomerImage(string id, string DBName)
        {
            // The left joins keep the modification row even when the shop or region is missing,
            // with null columns in that case. RegionName and region_no come from tb_irep_region
            // and are matched on RegionNo.
            string sql = @"
select ModifyID,BTypeID,CName,Concat,Tell,Phone,Address,INPUT_TIME,MODIFY_ID,Modify_time,SALES_LOGIN_ID
,CUSTOMER_ID,Image1,Image2,Image3,IS_CHECK,IS_UPLOAD,client_modify_time,d.Name RegionName,d.region_no
,BType,BType_ID,BTypeFather,BTypeFather_ID,BfatherID
,RegionParentWholeCode
,BTypeWholeCode
 from tb_UploadMidModify dm 
left join tb_irepshop drm on(dm.BTypeID=drm.irepshop_id)
left join tb_irep_region d on(dm.RegionNo=d.region_no)
  WHERE ModifyID='{0}'";
            sql = string.Format(sql, EscapeSql(id));
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 修改客户资料返回渲染
        /// </summary>
        /// <param name="typeid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable UpdateBtypeModify(string typeid, string DBName)
        {
            // Reads one tb_Btype row by BTypeID without changing anything. The result is empty
            // when the id does not exist.
            DataTable dt = new DataTable();
            StringBuilder str = new StringBuilder();
            str.Append("select BTypeID");
            str.Append(",BTypeNo");
            str.Append(",BTypeName ");
            str.Append(",Address ");
            str.Append(",Person ");
            str.Append(",Tel ");
            str.Append(",Mobile ");
            str.Append(",Fax ");
            str.Append(",RegionID ");
            str.Append(",RegionName ");
            str.Append(",SupplierIndex ");
            str.Append(",CaddsCustomerNo ");
            str.Append(",ServiceLoginID ");
            str.Append(",Note ");
            str.Append("from tb_Btype where BTypeID='" + EscapeSql(typeid) + "'");
            dt = SQLDBManger.getDbHelper(DBName).Query(str.ToString()).Tables[0];
            return dt;
        }

        /// <summary>
        /// 保存客户资料
        /// </summary>
        /// <param name="typeid"></param>
        /// <param name="newPerson"></param>
        /// <param name="newTel"></param>
        /// <param name="newPhone"></param>
        /// <param name="newAddress"></param>
        /// <param name="btypeName"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int SaveModifyBtype(string typeid, string newPerson, string newTel, string newPhone, string newAddress,
            string btypeName, string DBName)
        {
            string time;
            DateTime date = DateTime.Now;
            // Local time is formatted as text and stored in Modify_Time.
            time = date.ToString("yyyy-MM-dd HH:mm:ss");
            // The placeholders are not in positional order. {3} is the typeid in the WHERE clause,
            // {4} is the phone, {5} is btypeName and {6} is the timestamp, and the argument list
            // below must keep that mapping. Every modification row with this BTypeID is updated.
            // Each one gets IS_UPLOAD=0, so it shows as not uploaded in GetModifyCustomerList.
            string sql = @"update tb_UploadMidModify set CName='{0}',Tell='{1}',Address='{2}',Phone='{4}',IS_UPLOAD=0,Modify_Time='{6}',BTypeName='{5}' where BTypeID='{3}'  ";
            sql = string.Format(sql, EscapeSql(newPerson), EscapeSql(newTel), EscapeSql(newAddress), EscapeSql(typeid), EscapeSql(newPhone), EscapeSql(btypeName), time);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        /// <summary>
        /// 客户审核
        /// </summary>
        /// <param name="cid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool CustomerCheck(string cid, string loginId, string DBName)
        {
            // A customer is marked as checked only when CUSTOMER_ID and MODIFY_LOGIN_ID both match
            // and LastModifyTime is not later than now. LastModifyTime is then set to the current
            // time.
            string sql = @"
update tb_Customer set IS_CHECK=1,LastModifyTime='{1}' where MODIFY_LOGIN_ID='{2}' 
and  LastModifyTime<='{3}' and CUSTOMER_ID='{0}'";
            // {1} and {3} each get their own DateTime.Now call, formatted to the second. The
            // method returns true when at least one row was updated.
            sql = string.Format(sql, EscapeSql(cid), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), EscapeSql(loginId), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// 批量同步客户数据
        /// </summary>
        /// <param name="typeid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool PLTJData(string typeid, string DBName)
        {
            // The result is set only by the image insert of each row, so it reflects the last row
            // processed. It stays false when no modification rows match, and the tb_Btype and
            // tb_BTypeSuperior statements change it only by throwing.
            bool isSuccess = false;
            try
            {
                string sql = string.Format(@"
select * from tb_UploadMidModify where BTypeID='{0}'",
EscapeSql(typeid));
                DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // The INSERT ... SELECT takes its rows from tb_Btype filtered by BTypeID
                        // {5}. One image row is added per matching tb_Btype row, so none is added
                        // if the type does not exist. BImageID reuses the modification's ModifyID.
                        string sqladd1 = @"insert into tb_BTypeImage(BImageID,Image1,Image2,Image3,Note,BTypeID,InputTime)
 select '{0}','{1}','{2}','{3}','{4}','{5}'";

                        string sqladd2 = @",'{6}' from tb_Btype where BTypeID='{5}'";
                        string sqlAdd = sqladd1 + sqladd2;
                        sqlAdd = string.Format(sqlAdd,
                            EscapeSql(dt.Rows[i]["ModifyID"].ToString()),
                            EscapeSql(dt.Rows[i]["Image1"].ToString()),
                            EscapeSql(dt.Rows[i]["Image2"].ToString()),
                            EscapeSql(dt.Rows[i]["Image3"].ToString()),
                            EscapeSql(dt.Rows[i]["Note"].ToString()),
                            EscapeSql(dt.Rows[i]["BTypeID"].ToString()),
                            DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        isSuccess = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlAdd) > 0 ? true : false;
                        // Copies the modification's RegionNo into CaddsCustomerNo and its
                        // SALES_LOGIN_ID into ServiceLoginID.
                        string str = @"update tb_Btype 
 set CaddsCustomerNo='{0}',ServiceLoginID='{1}' where BTypeID='{2}'";
                        str = string.Format(str, EscapeSql(dt.Rows[i]["RegionNo"].ToString()), EscapeSql(dt.Rows[i]["SALES_LOGIN_ID"].ToString()), EscapeSql(dt.Rows[i]["BTypeID"].ToString()));
                        int ret = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str);

                        // This looks for an existing superior link for the pair (BTypeID,
                        // BfatherID). An existing link has its BTypeNo and UpdateTime refreshed;
                        // otherwise a new leaf link is inserted below.
                        string sql_1 = string.Format("select BTypeID from tb_BTypeSuperior where BTypeID='{0}' and FatherID='{1}'", EscapeSql(dt.Rows[i]["BTypeID"].ToString()), EscapeSql(dt.Rows[i]["BfatherID"].ToString()));
                        DataTable bDt = SQLDBManger.getDbHelper(DBName).Query(sql_1).Tables[0];
                        string sql_2 = "";
                        if (bDt.Rows.Count > 0)
                        {
                            sql_2 = string.Format(@"update tb_BTypeSuperior set BTypeNo='{0}',UpdateTime='{1}' where BTypeID='{2}' and FatherID='{3}'", EscapeSql(dt.Rows[i]["BTypeNo"].ToString()), EscapeSql(dt.Rows[i]["Modify_time"].ToString()), EscapeSql(dt.Rows[i]["BTypeID"].ToString()), EscapeSql(dt.Rows[i]["BfatherID"].ToString()));
                            int ret2 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql_2);
                        }
                        else
                        {
                            // DBNull.ToString() yields an empty string, so a null BTypeNo, like an
                            // empty one, means no link is inserted.
                            if (dt.Rows[i]["BTypeNo"].ToString() != "")
                            {
                                sql_2 = string.Format(@"insert into tb_BTypeSuperior(PID,BTypeID,BTypeNo,FatherID,IsLeaf) values(newid(),'{0}','{1}','{2}',1)", EscapeSql(dt.Rows[i]["BTypeID"].ToString()), EscapeSql(dt.Rows[i]["BTypeNo"].ToString()), EscapeSql(dt.Rows[i]["BfatherID"].ToString()));
                                int ret3 = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql_2);
                            }
                        }
                    }
                }

            }
            catch
            {
                // An exception from any query or statement in the loop makes the method return
                // false. Statements that ran before the exception are not undone here.
                isSuccess = false;
            }
            return isSuccess;
        }

        public override DataTable GetLoginUserList(string DbName)
        {
            // Lists tb_Customer rows with KIND=2, ordered by REGION_ID.
            string sql = "select CUSTOMER_ID,CUSTOMER_NAME,SALESMAN_LEVEL,REGION_ID,Degree from tb_Customer where KIND=2 order by REGION_ID";
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        public override DataTable GetcustomerSelect(string selType, string nameORcode, int pagesize, int page, string parid,
            string DBName)
        {
            string sql = "";
            //无选择父级编码 这显示所有
            string wherestr = "";
            // With no parent id, every type is eligible. Otherwise only types linked to that
            // father through tb_Typemap are eligible.
            if (string.IsNullOrEmpty(parid))
                wherestr = @" where 1=1";
            else
                wherestr = string.Format(@" where c3.[FATHER_ID]='{0}' ", EscapeSql(parid));
            //有搜索条件
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType == "0")
                    wherestr = string.Format(@" where b.BTypeName like '{0}%' and b.[IS_HIDE]=0", EscapeSql(nameORcode));
                else if (selType == "1")

                    wherestr = string.Format(@" where b.BTypeID like '{0}%' and b.[IS_HIDE]=0 ", EscapeSql(nameORcode));
            }

            // Paging takes the top {1} rows whose BTypeID is not among the first {2} BTypeIDs.
            // This means page is the number of rows to skip, not a page number. For example,
            // pagesize 20 with page 40 returns the 41st to 60th rows in BTypeID order.
            sql = @"select  top {1}
                  b.BTypeID
                  ,b.BTypeNo
                  ,b.BTypeName
                  ,b.Address
                  ,b.Person
                  ,b.Tel
                  ,b.Mobile
                  ,b.Fax
                  ,b.RegionID
                  ,b.RegionName
                  ,SupplierIndex
                  ,CaddsCustomerNo
                  ,b.ServiceLoginID
                  ,b.Note,d.Name RegionName,d.region_no
  from tb_Btype b left join tb_irepshop s " +
                  "on b.BTypeID=s.irepshop_id left join tb_irep_region d " +
                  "on b.RegionID=d.region_id left join(tb_Typemap c3 inner join tb_Btype b2 on c3.FATHER_ID=b2.BTypeID) on(c3.CID=b.BTypeID)  {0} and  b.BTypeID not in(select top {2} b2.BTypeID from tb_Btype b2 left join tb_irepshop s2  on " +
                    "b2.BTypeID=s2.irepshop_id left join tb_irep_region d2 on b2.RegionID=d2.region_id left join (tb_Typemap tm inner join tb_Btype bs on tm.FATHER_ID=bs.BTypeID) on(tm.CID=b2.BTypeID)" +
                    " {0} order by BTypeID) order by BTypeID";
            // pagesize and page are integers, so they are formatted without escaping.
            sql = string.Format(sql, wherestr, pagesize, page);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 获取客户选中数据条数
        /// </summary>
        /// <param name="selType"></param>
        /// <param name="nameORcode"></param>
        /// <param name="parid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int GetcustomerSelect(string selType, string nameORcode, string parid,
                   string DBName)
        {
            string sql = "";
            //无选择父级编码 这显示所有
            string wherestr = "";
            // The filter is built the same way as in the paged overload, so the count and the
            // listing use identical filter text.
            if (string.IsNullOrEmpty(parid))
                wherestr = @" where 1=1";
            else
                wherestr = string.Format(@" where c3.[FATHER_ID]='{0}' ", EscapeSql(parid));
            //有搜索条件
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType == "0")
                    wherestr = string.Format(@" where b.BTypeName like '{0}%' and b.[IS_HIDE]=0", EscapeSql(nameORcode));
                else if (selType == "1")

                    wherestr = string.Format(@" where b.BTypeID like '{0}%' and b.[IS_HIDE]=0 ", EscapeSql(nameORcode));
            }

            // This counts joined rows, so a type linked to several fathers in tb_Typemap is
            // counted once per link.
            sql = @"select count(*) from tb_Btype b left join tb_irepshop s
                     on b.BTypeID=s.irepshop_id left join tb_irep_region d
                     on b.RegionID=d.region_id left join(tb_Typemap c3 inner join tb_Btype b2 on c3.FATHER_ID=b2.BTypeID) on(c3.CID=b.BTypeID)           {0} 
";
            sql = string.Format(sql, wherestr);
            // The first cell of the result is converted to an int.
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sql));
        }

        /// <summary>
        /// 获取返回客户绑定的数据
        /// </summary>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <param name="parid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetBackcustomerSelect(int pagesize, int page, string parid, string DBName)
        {
            // An empty parent id is replaced by "0".
            if (string.IsNullOrEmpty(parid))
                parid = "0";
            // Reads the session-level temp table #jqointtableVersion2, which must already exist on
            // the connection the helper uses. CID is windowed as greater than page ({1}) and at
            // most pagesize ({0}). For example, page 20 with pagesize 40 gives CIDs 21 to 40.
            // isOrange is '是' when TotalCaseNumber is non-null and non-zero, and '否' otherwise.
            string sql = string.Format(@"select a.*,case when isnull(TotalCaseNumber,0)=0 then '否' else '是' end  isOrange from 
 #jqointtableVersion2 a where 1=1 and TYPE=5 and FatherId='{2}' and  CID>{1} and CID<={0} order by CID
 ", pagesize, page, EscapeSql(parid));
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 获取返回客户绑定数据条数
        /// </summary>
        /// <param name="parid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int GetBackcustomerSelect(string parid
                   , string DBName)
        {
            if (string.IsNullOrEmpty(parid))
                parid = "0";
            // Counts the children linked to the father in tb_Typemap that exist in tb_Btype. The
            // count comes from base tables, not from the temp table, and applies no TYPE filter.
            string sql = string.Format(@"select count(*) from 
  tb_Typemap c3 inner join tb_Btype b2 on c3.CID=b2.BTypeID  where c3.FATHER_ID='{0}'", EscapeSql(parid));
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sql));
        }
    }
}
