/*
 * Reads and updates customer records and their pending change requests. Each method builds SQL
 * text with values passed through EscapeSqlValue and runs it through the helper returned by
 * SQLDBManger.getDbHelper for the named database. Change requests live in
 * Erp_BaseType_Btype_Modify: the list and image queries read them, CustomerCheck stamps review and
 * confirmation, and PLTJData copies one request onto the customer row in Erp_BaseType_Btype, its
 * attachment rows and its mall entry. The two GetcustomerSelect overloads apply the same filter,
 * one returning a page of rows and the other the total count, so a pager calls both with matching
 * arguments.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DBUtility.DBManager;
using Model;

namespace DBUtility.WEBEditionName
{
    public partial class CustomerDataProvider : BaseWEBEditionName
    {
        /// <summary>
        /// 查找客户记录
        /// </summary>
        /// <param name="uploadliginid">上传人用户ID</param>
        /// <param name="shnehezt">审核状态</param>
        /// <param name="uploadzt">确认状态</param>
        /// <param name="stardate">申请开始时间</param>
        /// <param name="enddate">申请结束时间</param>
        /// <param name="customerId">客户id</param>
        /// <param name="loginUser">登录用户</param>
        /// <param name="DBName">数据库名称</param>
        /// <returns></returns>
        public override DataTable GetModifyCustomerList(string uploadliginid, string shnehezt, string uploadzt, string stardate, string enddate,
                                                    string customerId ,string loginUser, string DBName)
        {
            DataTable dt = new DataTable();
            // Each fragment added to where begins with " and ", so it can follow the fixed "where
            // 1=1" in the final statement; if no filter is given, where stays empty and every
            // change row is returned.
            string where = string.Empty;
            System.Text.StringBuilder strsql = new System.Text.StringBuilder();
            // Both uploadliginid and loginUser filter m.UploadLoginId, and both conditions apply
            // together; if they hold different values, no row can match.
            if (!string.IsNullOrEmpty(uploadliginid))
            {
                where += " and m.UploadLoginId='" + EscapeSqlValue(uploadliginid) + "'";
            }
            if (!string.IsNullOrEmpty(shnehezt))
            {
                // "1" (after trimming) selects reviewed rows, meaning CheckTime is set; any other
                // non-empty value, such as "0", selects rows not yet reviewed; an empty value
                // skips the filter.
                if (shnehezt.Trim() == "1")
                {
                    where += " and m.CheckTime is not null";
                }
                else
                {
                    where += " and m.CheckTime is null";
                }
            }
            if (!string.IsNullOrEmpty(uploadzt))
            {
                // Works the same way as the review filter, but on ConfirmTime: "1" means confirmed
                // and any other non-empty text means not confirmed.
                if (uploadzt.Trim() == "1")
                {
                    where += " and m.ConfirmTime is not null";
                }
                else
                {
                    where += " and m.ConfirmTime is  null";
                }
            }
            if (!string.IsNullOrEmpty(loginUser))
            {
                where += " and m.UploadLoginId='" + EscapeSqlValue(loginUser) + "'";
            }
            // The date text is pasted in as a literal and compared by the database against
            // UploadDate, so it must be in a form the database can convert.
            if (!string.IsNullOrEmpty(stardate))
            {
                where += " and m.UploadDate >= '" + EscapeSqlValue(stardate) + "' ";
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                where += " and m.UploadDate <= '" + EscapeSqlValue(enddate) + "' ";
            }
            // This filter tests the joined c.TypeID, so once it is set, change rows with no
            // matching customer (null from the left join) drop out.
            if (!string.IsNullOrEmpty(customerId))
                where += " and c.TypeID='" + EscapeSqlValue(customerId) + "'";
            // The requested name m.BTypeName is aliased mBTypeName, which keeps it separate from
            // the customer's current c.BTypeName in the same row.
            strsql.Append("select m.ChangeID,m.TypeID,c.BTypeName,c.Code,c.BTypeID,m.BTypeName ");
            strsql.Append("as mBTypeName,m.PersonName,m.PersonTel,m.PersonPhone,m.PersonAdress,");
            strsql.Append("m.LinkCreditUrl,m.LinkAuthUrl,m.LinkAreaUrl,");
            strsql.Append("m.CheckAdvise,m.UploadLoginId,m.UploadDate,m.CheckPeopleId,m.CheckTime");
            strsql.Append(" from Erp_BaseType_Btype_Modify m");
            // The left join keeps a change row even when its customer row is absent; the c columns
            // are then null.
            strsql.Append(" left join Erp_BaseType_Btype c on c.TYPEID=m.TypeID");
            strsql.AppendFormat(" where 1=1 {0} ", where);
            dt = SQLDBManger.getDbHelper(DBName).Query(strsql.ToString()).Tables[0];
            return dt;
        }

        /// <summary>
        /// 删除修改记录
        /// </summary>
        /// <param name="id"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DeleteModifyBtype(string id, string DBName)
        {
            // Removes the change request whose ChangeID equals id and returns the value reported
            // by ExcueNoQuery.
            string sql = string.Format("Delete from Erp_BaseType_Btype_Modify where ChangeID='{0}'", EscapeSqlValue(id));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        /// <summary>
        /// 查找修改图片
        /// </summary>
        /// <param name="id"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetUpdateCustomerImage(string id, string DBName)
        {
            // Three selects joined by union all give up to three rows for one ChangeID: credit,
            // area and signing. Column names come from the first select only. The description
            // column holds the label text when the link is null and an empty string otherwise. An
            // unknown id gives no rows.
            string sql = "select LinkCreditUrl as '征信图片',(case when LinkCreditUrl is null then '征信' else ''";
            sql += " end) as '征信文档描述',ChangeID as '流水号' from Erp_BaseType_Btype_Modify where ChangeID='" + EscapeSqlValue(id) + "'";
            sql += " union all select LinkAreaUrl as '区域图片',(case when LinkAreaUrl is null ";
            sql += "then '区域' else '' end) as '区域文档描述',ChangeID as '流水号' from Erp_BaseType_Btype_Modify where ChangeID='" + EscapeSqlValue(id) + "'";
            sql += " union all select LinkAuthUrl as '客户签约图片',(case when ";
            sql += "LinkAuthUrl is null then '客户签约' else '' end) as '客户签约文档描述',ChangeID as '流水号'";
            sql += " from Erp_BaseType_Btype_Modify where ChangeID='" + EscapeSqlValue(id) + "'";
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 查询修改客户资料
        /// </summary>
        /// <param name="typeid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable UpdateBtypeModify(string typeid, string DBName)
        {
            DataTable dt = new DataTable();
            System.Text.StringBuilder strsql = new System.Text.StringBuilder();
            // The Chinese aliases become the column names of the returned DataTable.
            strsql.Append("select m.ChangeID as '流水号',c.BTypeID as '客户编码',m.UploadLoginId as '上传客户用户账号',tb.LoginName as '账户名',");
            strsql.Append("c.BTypeName as '客户名',m.PersonName as '联系人',m.PersonTel as '联系电话',m.PersonPhone as '手机号码',");
            strsql.Append("m.PersonAdress as '客户地址'");
            strsql.Append(" from Erp_BaseType_Btype_Modify m");
            // The inner join with Sys_Users drops change rows whose UploadLoginId matches no user.
            // The later filter on c.TYPEID also drops rows whose customer is missing.
            strsql.Append(" left join Erp_BaseType_Btype c on c.TYPEID=m.TypeID inner join Sys_Users tb on tb.USERID=m.UploadLoginId");
            strsql.Append(" where 1=1");
            strsql.AppendFormat(" and c.TYPEID='{0}'", EscapeSqlValue(typeid));
            dt = SQLDBManger.getDbHelper(DBName).Query(strsql.ToString()).Tables[0];
            return dt;
        }

        /// <summary>
        ///  修改修改客户资料
        /// </summary>
        /// <param name="typeid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int SaveModifyBtype(string typeid,string newPerson,string newTel,string newPhone,string newAddress,
                                           string btypeName,string DBName)
        {
            DateTime dt = DateTime.Now;
            string date = dt.ToString("yyyy-MM-dd HH:mm:ss");
            // Placeholder order differs from argument order: {3} (typeid) goes to the WHERE
            // clause, and {4} and {5} fill PersonPhone and BTypeName. Keep this mapping when
            // adding columns. date is built here, so it is not escaped.
            string sql = string.Format("update Erp_BaseType_Btype set PersonName='{0}',PersonTel='{1}',PersonAdress='{2}',PersonPhone='{4}',BTypeName='{5}',UpdateTime='{6}' where TYPEID='{3}'", EscapeSqlValue(newPerson), EscapeSqlValue(newTel), EscapeSqlValue(newAddress), EscapeSqlValue(typeid), EscapeSqlValue(newPhone), EscapeSqlValue(btypeName), date);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        /// <summary>
        /// 修改审核状态
        /// </summary>
        /// <param name="cid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool CustomerCheck(string cid,string loginId, string DBName)
        {
            // CheckTime and ConfirmTime each read DateTime.Now separately, so they can differ by a
            // second. The result is true when at least one row was updated, and false for an
            // unknown cid.
            string sql = " update Erp_BaseType_Btype_Modify set CheckTime='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',CheckPeopleId='" + EscapeSqlValue(loginId) + "',ConfirmTime = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where ChangeID='" + EscapeSqlValue(cid) + "'";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;
        }

        /// <summary>
        /// 修改客户资料
        /// </summary>
        /// <param name="typeid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool PLTJData(string typeid, string DBName)
        {
            // res starts as false, so a ChangeID that matches no request returns false without
            // touching anything.
            bool res = false;
            try
            {
                // The parameter named typeid is compared with ChangeID, so callers pass a change
                // request id, not a customer id.
                string sql = " select TYPEID,ChangeID,BTypeName,PersonName,PersonTel,PersonPhone,PersonAdress,UploadDate,CustomerId,MallName,MallIsShow from Erp_BaseType_Btype_Modify where ChangeID='" + EscapeSqlValue(typeid) + "' ";
                DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // The requested name is written to both BTypeName and BTypeFullName. The
                        // UpdateTime statement that follows is joined with ';' and sent in the
                        // same call.
                        sql = " update Erp_BaseType_Btype set BTypeName='" + EscapeSqlValue(dt.Rows[i]["BTypeName"].ToString()) + "'," +
                                                                         "BTypeFullName='" + EscapeSqlValue(dt.Rows[i]["BTypeName"].ToString()) + "'," +
                                                                         "PersonName='" + EscapeSqlValue(dt.Rows[i]["PersonName"].ToString()) + "'," +
                                                                         "PersonTel='" + EscapeSqlValue(dt.Rows[i]["PersonTel"].ToString()) + "'," +
                                                                         "PersonPhone='" + EscapeSqlValue(dt.Rows[i]["PersonPhone"].ToString()) + "'," +
                                                                         "PersonAdress='" + EscapeSqlValue(dt.Rows[i]["PersonAdress"].ToString()) + "'" +
                              " where TYPEID = '" + EscapeSqlValue(dt.Rows[i]["TYPEID"].ToString()) + "' ";
                        sql += ";update Erp_BaseType_Btype set UpdateTime='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where TYPEID='" + EscapeSqlValue(dt.Rows[i]["TYPEID"].ToString()) + "' ";
                        // res reflects only this customer update for the last row processed; the
                        // attachment and mall steps below never change it.
                        res = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;
                        //修改原有资料 修改客户附件表
                        sql = "update  Erp_SysBaseFiles set LinkID ='" + EscapeSqlValue(dt.Rows[i]["ChangeID"].ToString()) + "',";
                        sql += " CreateTime = '" + EscapeSqlValue(dt.Rows[i]["UploadDate"].ToString()) + "' ";
                        sql += " where TypeID = '" + EscapeSqlValue(dt.Rows[i]["TYPEID"].ToString()) + "' ";
                        SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
                        //修改商城
                        sql = " select MallId from MallManage where MallId='" + EscapeSqlValue(dt.Rows[i]["TYPEID"].ToString()) + "' and CustomerId='" + EscapeSqlValue(dt.Rows[i]["CustomerId"].ToString()) + "' ";
                        // An existing mall is identified by MallId equal to the customer TYPEID
                        // together with CustomerId.
                        DataTable mallDt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
                        if (mallDt.Rows.Count > 0)
                        {
                            // If the mall exists, its name and visibility are overwritten with the
                            // request's values, even when MallName is empty.
                            sql = "update MallManage set MallName='" + EscapeSqlValue(dt.Rows[i]["MallName"].ToString()) + "',MallIsShow='" + EscapeSqlValue(dt.Rows[i]["MallIsShow"].ToString()) + "' where MallId='" + EscapeSqlValue(dt.Rows[i]["TYPEID"].ToString()) + "' and CustomerId='" + EscapeSqlValue(dt.Rows[i]["CustomerId"].ToString()) + "' ";
                            SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
                        }
                        else
                        {
                            // A new mall row is added only when the request has a non-empty
                            // MallName. It is inserted with fixed values MallIsAuto 1, MallIsShow
                            // 0 and MallCreateType 0, not with the request's MallIsShow.
                            if (dt.Rows[i]["MallName"].ToString() != "")
                            {
                                sql = "insert into MallManage (MallId,MallName,CustomerId,MallIsAuto,MallIsShow,MallCreateType) values('" + EscapeSqlValue(dt.Rows[i]["TYPEID"].ToString()) + "','" + EscapeSqlValue(dt.Rows[i]["MallName"].ToString()) + "','" + EscapeSqlValue(dt.Rows[i]["CustomerId"].ToString()) + "',1,0,0)";
                                SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any exception makes the result false. Statements that already ran before the
                // exception are not undone by this method.
                res = false;
            }
            return res;
        }

        /// <summary>
        /// 获取登录用户 下拉框
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override DataTable GetLoginUserList(string DbName)
        {
            // Returns only users whose recordstate is 0, as id and login name pairs.
            string strSql = "select USERID,LoginName from Sys_Users where recordstate=0";
            return SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 查询客户列表
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetcustomerSelect(string selType, string nameORcode, int pagesize, int page, string parid, string DBName)
        {
            //构建查询语句
            string strSelect = @"SELECT * FROM ";
            string strFrom = "";
            // With no parid, every customer with recordstate 0 qualifies; otherwise only children
            // of that parent qualify.
            if (string.IsNullOrEmpty(parid))
            {
                strFrom = " where WL.recordstate = 0";
            }
            else
            {
                strFrom = " where WL.recordstate = 0  and WL.btype_parid ='" + EscapeSqlValue(parid) + "'";
            }
            // A search with selType "1" (name) or "2" (code) replaces strFrom entirely, so the
            // parid filter is dropped. Any other selType keeps the parid clause and ignores
            // nameORcode. The collation makes the LIKE case-sensitive but accent-insensitive.
            if (!String.IsNullOrEmpty(nameORcode))
            {
                if (selType == "1")
                {
                    strFrom = " where WL.recordstate = 0 and WL.BTypeName LIKE '%" + EscapeSqlValue(nameORcode) + "%' COLLATE Chinese_PRC_CS_AI_WS";
                }
                else if (selType == "2")
                {
                    strFrom = " where WL.recordstate = 0 and WL.BTypeID LIKE '%" + EscapeSqlValue(nameORcode) + "%' COLLATE Chinese_PRC_CS_AI_WS";
                }
            }

            // strFrom is placed inside this subquery, so row numbers are assigned by btypeid after
            // filtering, and the outer BETWEEN picks the page from the filtered rows.
            string strInner = "(SELECT ROW_NUMBER() Over (Order By WL.btypeid) as ROWNUMBER, WL.TYPEID, WL.BTypeName ,WL.BTypeID,WL.biztype, WL.btype_parid,Erp_BaseType_Btype_Parent.btype_par_value, Erp_BaseType_Btype_Parent.PartypeID,isnull(WL.BTypeState,0) as BTypeState,isnull(WL.ApplyMallState,0) as ApplyMallState FROM dbo.Erp_BaseType_Btype AS WL Left JOIN  Erp_BaseType_Btype_Parent ON WL.btype_parid = Erp_BaseType_Btype_Parent.TYPEID ";

            // page is a row offset, not a page index. For example, page 20 with pagesize 10
            // selects row numbers 21 to 30, and page 0 selects 1 to pagesize.
            string strWhere = ") as A WHERE (A.ROWNUMBER between " + (page + 1)
            + " and " + (page + pagesize) + ")";

            strSelect = strSelect + strInner + strFrom + strWhere;

            return SQLDBManger.getDbHelper(DBName).Query(strSelect).Tables[0];
        }

        /// <summary>
        ///  查询客户列表(总数)
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int GetcustomerSelect(string selType, string nameORcode, string parid, string DBName)
        {
            //构建查询语句
            string strSelect = "";
            string strFrom = "";
            // The filter rules repeat the paged overload exactly, so the count matches the rows
            // that paging can reach; change both together.
            if (string.IsNullOrEmpty(parid))
            {
                strFrom = " where WL.recordstate = 0";
            }
            else
            {
                strFrom = " where WL.recordstate = 0  and WL.btype_parid ='" + EscapeSqlValue(parid) + "'";
            }
            if (!String.IsNullOrEmpty(nameORcode))
            {
                if (selType == "1")
                {
                    strFrom = " where WL.recordstate = 0 and WL.BTypeName LIKE '%" + EscapeSqlValue(nameORcode) + "%' COLLATE Chinese_PRC_CS_AI_WS";
                }
                else if (selType == "2")
                {
                    strFrom = " where WL.recordstate = 0 and WL.BTypeID LIKE '%" + EscapeSqlValue(nameORcode) + "%' COLLATE Chinese_PRC_CS_AI_WS";
                }
            }
            // Counts rows of the same inner query used for paging; ROW_NUMBER does not affect the
            // count.
            strSelect = strSelect + "select count(A.btypeid)  from (SELECT ROW_NUMBER() Over (Order By WL.btypeid) as ROWNUMBER, WL.TYPEID, WL.BTypeName ,WL.BTypeID,WL.biztype, WL.btype_parid,Erp_BaseType_Btype_Parent.btype_par_value, Erp_BaseType_Btype_Parent.PartypeID,isnull(WL.BTypeState,0) as BTypeState,isnull(WL.ApplyMallState,0) as ApplyMallState FROM dbo.Erp_BaseType_Btype AS WL Left JOIN  Erp_BaseType_Btype_Parent ON WL.btype_parid = Erp_BaseType_Btype_Parent.TYPEID " + strFrom + ") as A";
            // GetFirstCell returns the single count value, which is converted to int.
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strSelect));
        }
    }
}
