/*
 * Reads and writes customer records and the pending customer edits stored in pdaupload, all as SQL
 * text sent to the database named by DBName. The list and detail queries merge each customer's
 * latest pending edit over the btype row, using the edited value when it is non-empty. PLTJData
 * copies pending edits into btype and employees and marks them done with uploadzt=2, which the
 * read queries then skip. The two private helpers at the end are used throughout: ToSqlInteger
 * turns id-like text into a number or NULL, and EscapeSqlText doubles single quotes inside quoted
 * literals.
 */
namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess2 : BaseWEBEditionName
    {
        /// <summary>
        /// 已修改客户列表
        /// </summary>
        public override System.Data.DataTable GetModifyCustomerList(string uploadliginid, string shnehezt, string uploadzt, string stardate, string enddate, string customerId, string loginUser, string DBName)
        {
            System.Data.DataTable jsonAllSub = new System.Data.DataTable();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            string sqlStrWhere = string.Empty;
            // The filter is built as a string of " and ..." clauses; each optional argument adds
            // one clause only when it is non-empty, so passing nothing leaves no extra filter.
            if (!System.String.IsNullOrEmpty(uploadliginid))
            {
                sqlStrWhere = sqlStrWhere + " and pda.PID =" + ToSqlInteger(uploadliginid) + " ";
            }
            if (!System.String.IsNullOrEmpty(shnehezt))
            {
                // Only the exact text "是" after trimming selects reviewed rows; any other
                // non-empty value selects rows where IsSH is not 1, and the explicit IS NULL test
                // is needed because NULL <> 1 is not true in SQL.
                if ("是".Equals(shnehezt.Trim()))
                {
                    sqlStrWhere = sqlStrWhere + " and pda.IsSH=1";
                }
                else
                {
                    sqlStrWhere = sqlStrWhere + " and (pda.IsSH <>1 or pda.IsSH IS NULL)";
                }
            }
            if (!System.String.IsNullOrEmpty(uploadzt))
            {
                // Same rule as the review flag: "是" matches uploadzt=1, and anything else matches
                // both other values and NULL.
                if ("是".Equals(uploadzt.Trim()))
                {
                    sqlStrWhere = sqlStrWhere + " and pda.uploadzt=1";
                }
                else
                {
                    sqlStrWhere = sqlStrWhere + " and (pda.uploadzt <>1 or pda.uploadzt IS NULL)";
                }
            }
            if (!System.String.IsNullOrEmpty(loginUser))
            {
                sqlStrWhere = sqlStrWhere + " and b.sysUser =" + ToSqlInteger(loginUser) + " ";
            }
            // Dates are compared as quoted text, so the caller's format decides how they compare
            // against uploadTime; the bounds are inclusive on both ends.
            if (!string.IsNullOrEmpty(stardate))
            {
                sqlStrWhere = sqlStrWhere + " and pda.uploadTime >='" + EscapeSqlText(stardate) + "'";
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                sqlStrWhere = sqlStrWhere + " and pda.uploadTime <='" + EscapeSqlText(enddate) + "'";
            }
            // A non-numeric customerId becomes "pda.cid=NULL", which matches no row in SQL.
            if (!string.IsNullOrEmpty(customerId)) sqlStrWhere = sqlStrWhere + " and pda.cid=" + ToSqlInteger(customerId) + " ";
            strSql.Append(" customerName = ");
            strSql.Append(" Telephone = ");
            strSql.Append(" CellPhone = ");
            strSql.Append(" Adress = ");
            strSql.Append(" IsUploadImg = ");
            strSql.Append(" issh = ");
            // Each output column uses the pending edit (b) when it is non-empty and otherwise
            // falls back to the stored customer (a); for IsUploadImg the edit wins only when
            // greater than 0. Inner b keeps one row per cid, the highest id, via row_number
            // partitioned by cid with rnum=1, and the built filter is appended right after that
            // condition.
            strSql.Append("case when b.typemessage is not null  and b.typemessage <> '' then b.typemessage else a.customerName end customerName,"
                                + "case when b.ExtensionPersonnel is not null  and b.ExtensionPersonnel <> '' then b.ExtensionPersonnel else a.ExtensionPersonnel end ExtensionPersonnel,"
                                + "case when b.Telephone is not null  and b.Telephone <> '' then b.Telephone else a.Telephone end Telephone,"
                                + "case when b.CellPhone is not null  and b.CellPhone <> '' then b.CellPhone else a.CellPhone end CellPhone,"
                                + "case when b.Adress is not null  and b.Adress <> '' then b.Adress else a.Adress end Adress,"
                                + "case when b.IsUploadImg is not null and b.IsUploadImg >0 then b.IsUploadImg else a.IsUploadImg end IsUploadImg,"
                                + "case when c.spsf is not null  and c.spsf <> '' then (CASE WHEN c.spsf = '新客户申请' then '是' else '否' END ) else '否'end issh from ("
                                + "select btype.Id,btype.customerName,btype.ExtensionPersonnel,btype.Telephone,btype.CellPhone,btype.Adress,case when picIsUp.IsUploadImg=1 then '是' else '否' end as IsUploadImg from btype left join (select top 1* from customersh where zt=1 order by ID desc)c on c.cid=btype.id left join(select cid, IsUploadImg from picuploadApplication where IsUpload=0) as picIsUp on picIsUp.cid=btype.id where btype.IsDelete<>0"
                                + " ) a left join  "
                                + "(select * from ( select id,cid,typemessage,ExtensionPersonnel,Telephone,CellPhone,Adress,IsUploadImg,issh,szlb,char2,byint3,byvarchar3,bytext1,byvarchar4,upload,uploadTime,uploadzt, pzt ,tjzt, shztbmtg, uploadname, fw,by4, pid ,syn,fan, typename,cname,spyj,logintime,loginip, dh ,modifydate,isDelete ,CWH ,spzt ,customerTpId ,jm,tpzt ,remark ,auto ,createtime, row_number() "
                                + "over(partition by cid order by id desc) as rnum from (select lb.id, cid, typemessage, ExtensionPersonnel,Telephone,CellPhone,Adress, IsUploadImg, '是' [issh] ,lb.* from  pdaupload lb left join customersh yw on lb.cid = yw.cid where ysid9 =0 and lb.uploadzt <> 2 "
                                + "group by lb.id, lb.cid, lb.typemessage, ExtensionPersonnel,Telephone,CellPhone,Adress, lb.* ,  IsUploadImg ,yw.*) lm ) total  where  rnum =1"
                                + sqlStrWhere
                                + ") b on  a.Id= b.cid)c  left join (select top 1 cid,dh,spzt,jm,spsf from customersh where zt= 1 order by createtime desc,ysid9 desc) d on c.Id= d.Cid  left join  "
                                + "(select IsUploadImg,IsUpload,cid from  picuploadApplication ) p on c.Id=p.cid");
            // Only the first result table is returned; an empty match still yields a table with
            // its columns and no rows.
            jsonAllSub = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            return jsonAllSub;
        }
        /// <summary>
        /// 删除客户修改信息
        /// </summary>
        public override int DeleteModifyBtype(string id, string DBName)
        {
            // Removes one pending edit row by its own id, not by customer id; a non-numeric id
            // becomes id=NULL, deletes nothing, and the method returns the affected-row count from
            // ExcueNoQuery.
            string sql = string.Format("delete from pdaupload where id={0} ", ToSqlInteger(id));

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        /// <summary>
        /// 获取客户修改的图片列表
        /// </summary>
        public override System.Data.DataTable GetUpdateCustomerImage(string id, string DBName)
        {
            //1. 获取修改图片
            string sql = "select * from uploadfile where cpid=0 and Bid=" + ToSqlInteger(id)
                            + " union select * from customeruploadfile where cpid=0 and Bid=" + ToSqlInteger(id)
                            + " union select * from customermodifyfile where cpid=0 and Bid=" + ToSqlInteger(id)
                            + " order by id desc";
            // The three tables are joined with UNION, which drops rows that are identical across
            // them, and the combined rows are sorted newest id first; a non-numeric id gives
            // Bid=NULL and so an empty table.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }


        /// <summary>
        /// 根据客户对应的ID 获取修改的数据内容
        /// </summary>
        public override System.Data.DataTable UpdateBtypeModify(string typeid, string DBName)
        {
            System.Data.DataTable jsonAllSub = new System.Data.DataTable();
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.Append(" select customerName = ");
            strSql.Append(" ExtensionPersonnel = ");
            strSql.Append(" Telephone = ");
            strSql.Append(" CellPhone = ");
            strSql.Append(" Adress = ");
            strSql.Append(" issh = ");
            strSql.Append(" uploadname = ");
            // Each column falls back to the customer's btype value through a subquery on
            // pdaupload.cid whenever the edited value is empty; IsUploadImg becomes "是" only when
            // it equals 1. Rows already pushed (uploadzt=2) are excluded, so one row comes back
            // per pending edit for that customer.
            strSql.Append("case when typemessage <> '' then typemessage else( select customerName from  btype where Id=pdaupload.cid ) "
                                + "end customerName,case when ExtensionPersonnel <> '' then ExtensionPersonnel else( select ExtensionPersonnel from  btype where Id=pdaupload.cid ) "
                                + "end,case when Telephone <> '' then Telephone else( select Telephone from  btype where Id=pdaupload.cid ) "
                                + "end,case when CellPhone <> '' then CellPhone else( select CellPhone from  btype where Id=pdaupload.cid ) "
                                + "end,case when Adress <> '' then Adress else( select Adress from  btype where Id=pdaupload.cid ) "
                                + "end,case when IsUploadImg = 1 then '是' else '否' "
                                + "end,case when spsf <> '' then (CASE WHEN spsf = '新客户申请' then '是' else '否' END) else '否' end case,case when uploadname <> '' then uploadname else '' end [uploadname]"
                                + " from pdaupload where uploadzt!=2 and cid=" + ToSqlInteger(typeid) + " ");
            jsonAllSub = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            return jsonAllSub;
        }
        /// <summary>
        /// 保存客户修改的相关内容
        /// </summary>
        public override int SaveModifyBtype(string typeid, string newPerson, string newTel, string newPhone, string newAddress, string btypeName, string DBName)
        {
            // The timestamp is local server time written as yyyy-MM-dd HH:mm:ss text into
            // modifydate.
            System.DateTime dtime = System.DateTime.Now;
            string dtime1 = dtime.ToString("yyyy-MM-dd HH:mm:ss");
            // Placeholder order differs from the SET order: {3} is the id, {4} the phone used as a
            // match condition, {5} the name and {6} the time. Because CellPhone must equal
            // newPhone, a different phone updates nothing and the method returns 0.
            string strSql = string.Format("update btype set ExtensionPersonnel='{0}',Telephone='{1}',"
                                + "Adress='{2}',modifydate='{6}',CustomerName='{5}' where id={3} and CellPhone='{4}'", EscapeSqlText(newPerson), EscapeSqlText(newTel), EscapeSqlText(newAddress), ToSqlInteger(typeid), EscapeSqlText(newPhone), EscapeSqlText(btypeName), dtime1);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
        }
        /// <summary>
        /// 客户信息推送
        /// </summary>
        public override bool CustomerCheck(string cid, string loginId, string DBName)
        {
            // Resets every customersh row for the customer: zt becomes 0, the three status columns
            // become -1, spr gets the login id, and spyj and shsj both get the current time text.
            string sql = "update customersh set zt =0,spyj='" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',tgshzt=-1,shztbmtg=-1,spzt=-1,spr='" + EscapeSqlText(loginId) + "',"
                                       + "shsj='" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where cid =" + ToSqlInteger(cid) + " ";

            // Success means at least one row changed; a customer with no customersh rows returns
            // false.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        /// 客户修改资料推送到客户信息表，行信息表,关送表
        /// </summary>
        public override bool PLTJData(string typeid, string DBName)
        {
            // Stays false when there are no pending rows, so an empty result reads as failure.
            bool isSuccess = false;
            try
            {
                // Here the customer id is sent as a quoted string rather than through
                // ToSqlInteger, so non-numeric input is escaped and compared as text.
                string sqlupLoad = "select * from pdaupload where uploadzt!=2 and cid='" + EscapeSqlText(typeid) + "'";
                System.Data.DataTable dtload = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sqlupLoad).Tables[0];
                if (dtload.Rows.Count > 0)
                {
                    // Rows are processed from the table already loaded, so later iterations still
                    // run even though the first iteration's pdaupload update already marks every
                    // row of this customer.
                    for (int i = 0; i < dtload.Rows.Count; i++)
                    {
                        //推送客户信息
                        string sqlBtype = "update btype set ExtensionPersonnel='" + EscapeSqlText(dtload.Rows[i]["ExtensionPersonnel"].ToString()) + "',CellPhone='" + EscapeSqlText(dtload.Rows[i]["CellPhone"].ToString())
                                          + "',Telephone='" + EscapeSqlText(dtload.Rows[i]["Telephone"].ToString()) + "', CustomerName='" + EscapeSqlText(dtload.Rows[i]["customerName"].ToString())
                                          + "',Adress='" + EscapeSqlText(dtload.Rows[i]["Adress"].ToString()) + "' where id='" + EscapeSqlText(dtload.Rows[i]["cid"].ToString()) + "'";
                        // Two UPDATE statements go in one batch: first the edited fields, then
                        // modifydate set to the current time.
                        sqlBtype = sqlBtype + " update btype set modifydate='" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where id='" + EscapeSqlText(dtload.Rows[i]["cid"].ToString()) + "'";
                        // isSuccess is overwritten on every row, so the final result reflects only
                        // the last row's btype update; the pdaupload and employees writes below do
                        // not affect it.
                        isSuccess = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlBtype) > 0 ? true : false;

                        // Marks all pending rows for this customer as pushed (uploadzt=2) and
                        // deleted, copying pzt and tjzt from the current row.
                        string sql = "update pdaupload set uploadzt = 2,isdelete=1,pzt='" + EscapeSqlText(dtload.Rows[i]["pzt"].ToString()) + "',tjzt='" + EscapeSqlText(dtload.Rows[i]["tjzt"].ToString())
                                     + "' where cid ='" + EscapeSqlText(dtload.Rows[i]["cid"].ToString()) + "'";
                        int result = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);

                        string sqlEmployee = "select * from employees where cid='" + EscapeSqlText(dtload.Rows[i]["cid"].ToString()) + "' and pid='" + EscapeSqlText(dtload.Rows[i]["pid"].ToString()) + "'";
                        System.Data.DataTable dtEmployee = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sqlEmployee).Tables[0];
                        string dh = "";
                        // Works as an upsert keyed on cid and pid: an existing employees row gets
                        // dh and excetionid from the edit, and a new row is inserted only when dh
                        // is non-empty.
                        if (dtEmployee.Rows.Count > 0)
                        {
                            dh = "update employees set dh='" + EscapeSqlText(dtload.Rows[i]["dh"].ToString()) + "',excetionid='" + EscapeSqlText(dtload.Rows[i]["excetionid"].ToString())
                                 + "' where cid='" + EscapeSqlText(dtload.Rows[i]["cid"].ToString()) + "' and pid='" + EscapeSqlText(dtload.Rows[i]["pid"].ToString()) + "'";
                            int u = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(dh);
                        }
                        else
                        {
                            if (dtload.Rows[i]["dh"].ToString() != "")
                            {
                                dh = "insert into employees(cid,dh,pid) values('" + EscapeSqlText(dtload.Rows[i]["cid"].ToString()) + "','" + EscapeSqlText(dtload.Rows[i]["dh"].ToString())
                                     + "','" + EscapeSqlText(dtload.Rows[i]["pid"].ToString()) + "')";
                                int u = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(dh);
                            }
                        }

                    }
                }
            }
            catch
            {
                // Any exception from a query or column lookup ends the loop and returns false;
                // statements already executed are not undone.
                isSuccess = false;
            }
            return isSuccess;
        }
        /// <summary>
        /// 客户修改页面用户下拉列表
        /// </summary>
        public override System.Data.DataTable GetLoginUserList(string DbName)
        {
            // Lists users with zt=1 and bmid=3 as Id and UserName pairs, sorted by name for the
            // drop-down.
            string sql = "select Sys_User.Id,Sys_User.UserName from  sys_user where zt=1 and bmid=3 order by UserName ";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }
        #region 客户基础表弹窗选择客户列表
        /// <summary>
        /// 客户基础表弹窗选择客户列表
        /// </summary>
        public override System.Data.DataTable GetcustomerSelect(string selType, string nameORcode, int pagesize, int page, string parid, string DBName)
        {

            string customerStrOrderBy = "";
            //客户名称
            string nameorCodeStr = "";
            // parid is inserted unchanged as an SQL condition, so callers must pass a complete,
            // valid predicate over alias p.
            if (string.IsNullOrEmpty(parid))
            {
                nameorCodeStr = " and Id in(select p.Id from btype p where p.IsDelete=1)";
            }
            else
            {
                nameorCodeStr = " and Id in(select p.Id from btype p where p.IsDelete=1 and " + parid + ")";
            }
            // When a search text and a recognised selType ("Name" or "Code") are given, this
            // replaces the IsDelete/parid filter entirely with a substring match; any other
            // selType keeps that filter.
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if ("Name".Equals(selType))
                {
                    nameorCodeStr = " and charindex('" + EscapeSqlText(nameORcode) + "',isnull(CustomerName,'')) >0";
                }
                //客户代码
                else if ("Code".Equals(selType))
                {
                    nameorCodeStr = " and charindex('" + EscapeSqlText(nameORcode) + "',isnull(CustomerCode,'')) >0";
                }
            }
            // Rows are taken from btype with Id greater than the largest id among the first rows
            // in ascending id order, and the page is then sorted by CustomerName.
            customerStrOrderBy = customerStrOrderBy + string.Format("select CustomerCode, CustomerName, Id,"
                                       + "dh,cztd,dzyx,zgs,bd,gys,kh,khh,shs,yl1,yl2,CustomerClass from btype"
                                       + " where Id>(select max(id) from "
                                       + "(select top(abs((select ({1}-{2}*{0})))) id from btype order by id asc)"
                                       + " A) order by CustomerName", nameorCodeStr, pagesize, page);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(customerStrOrderBy).Tables[0];
        }
        /// <summary>
        /// 客户基础表弹窗选择客户列表
        /// </summary>
        public override int GetcustomerSelect(string selType, string nameORcode, string parid, string DBName)
        {

            string customerStrOrderBy = "";
            //客户名称
            string nameorCodeStr = "";
            // Same filter rules as the paged overload, written against alias p so it fits the
            // count query below.
            if (string.IsNullOrEmpty(parid))
            {
                nameorCodeStr = " and  p.IsDelete=1 ";
            }
            else
            {
                nameorCodeStr = " and p.IsDelete=1 and " + parid + " ";
            }
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if ("Name".Equals(selType))
                {
                    nameorCodeStr = " and charindex('" + EscapeSqlText(nameORcode) + "',isnull(CustomerName,'')) >0";
                }
                //客户代码
                else if ("Code".Equals(selType))
                {
                    nameorCodeStr = " and charindex('" + EscapeSqlText(nameORcode) + "',isnull(CustomerCode,'')) >0";
                }
            }
            // Returns the total row count for the paging control; GetFirstCell reads the single
            // value, which Convert.ToInt32 turns into an int.
            customerStrOrderBy = customerStrOrderBy + "select count(1) from btype p where 1=1  " + nameorCodeStr + " order by CustomerName";
            return System.Convert.ToInt32(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(customerStrOrderBy));
        }
        #endregion
        #region 客户基础表弹窗选择客户列表
        /// <summary>
        /// 客户基础表弹窗选择客户列表
        /// </summary>
        public override System.Data.DataTable GetBackcustomerSelect(int pagesize, int page, string parid, string DBName)
        {
            // An empty parid becomes "1=1", so every btype row qualifies.
            if (string.IsNullOrEmpty(parid))
                parid = "1=1";

            // Pages by exclusion: the subquery takes the first page*pagesize ids in descending
            // order, and the outer query returns the next pagesize rows not among them. For
            // example, pagesize 10 and page 2 skip 20 ids and return up to 10 rows.
            string sql = string.Format("select top {0} p.Id, p.CustomerCode,p.CustomerName,"
                                       + "p.dh,p.cztd,p.dzyx,p.zgs,p.bd,p.gys,p.kh from btype p where p.Id not in ( select top {1}*{0} Id from btype  where {2} order by p.Id Desc ) and {2}", pagesize, page, parid);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 客户基础表弹窗选择客户列表
        /// </summary>
        public override int GetBackcustomerSelect(string parid, string DBName)
        {
            string nameorCodeStr = "";
            if (string.IsNullOrEmpty(parid))
            {
                nameorCodeStr = " and  p.IsDelete=1 ";
            }
            else
            {
                nameorCodeStr = " and p.IsDelete=1 and " + parid + " ";
            }
            // The count requires IsDelete<>0 and IsDelete=1 together, plus parid when given, so
            // only rows with IsDelete equal to 1 are counted.
            string sql = "select count(1) from btype p where IsDelete<>0 " + nameorCodeStr + " ";
            return System.Convert.ToInt32(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql));
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' literal, for example
        /// O'Neil becomes O''Neil; null is returned as null, which concatenates as empty text.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Parses the text as a 64-bit integer and writes it back in invariant form, so "42" stays
        /// 42. Null, empty, non-numeric or out-of-range text yields the SQL keyword NULL, and an
        /// equality test against NULL matches no rows.
        /// </summary>
        private static string ToSqlInteger(string value)
        {
            long number;
            return long.TryParse(value, out number) ? number.ToString(System.Globalization.CultureInfo.InvariantCulture) : "NULL";
        }
    }
}
