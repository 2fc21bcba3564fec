/*
 * Builds SQL text for customer change requests and customer lookups, and runs it through the
 * database helper that SQLDBManger.getDbHelper returns for the DBName passed in. Upload-list
 * methods list change requests, mark them deleted and gather their image paths. UploadListShow
 * methods read and edit the pending values, and PLTJData copies them into T_Customer,
 * T_Customer_Certificate and T_Customer_Account. The remaining methods page through t_customer and
 * t_workflownodeset, each paired with a count overload that uses the same filter. Each string
 * taken from a parameter or a read-back row goes through EscapeSqlValue before being placed
 * between single quotes, and no state is kept between calls.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 自助下单II64位专用接口方法
    /// </summary>
    public partial class WebEditionDataAccess : BaseWEBEditionName
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, so O'Neil
        /// becomes O''Neil. Null stays null, and string.Format then writes it as an empty string.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Each non-empty filter adds one " and ..." clause to sqlWhere, which is appended after
        /// "delmark=0". Empty or null arguments add no condition, so calling with all filters empty
        /// lists every row that is not deleted.
        /// </summary>
        public override DataTable GetModifyCustomerList(string uploadliginid, string shnehezt, string uploadzt, string stardate, string enddate, string customerId, string loginUser, string DBName)
        {
            DataTable dt = new DataTable();
            string sqlWhere = string.Empty;
            StringBuilder strSql = new StringBuilder();

            if (!string.IsNullOrEmpty(uploadliginid))
            {
                sqlWhere = string.Format("{0} and uploadloginid='{1}'", sqlWhere, EscapeSqlValue(uploadliginid));
            }
            // Any non-empty value other than "true" (after Trim) selects 4412, so "false", "no"
            // and "True" all filter on 4412.
            if (!string.IsNullOrEmpty(shnehezt))
            {
                if (shnehezt.Trim().Equals("true"))
                {
                    sqlWhere = string.Format("{0} and checkstate=4410", sqlWhere);//审核通过
                }
                else
                {
                    sqlWhere = string.Format("{0} and checkstate=4412", sqlWhere);//审核不通过
                }
            }
            if (!string.IsNullOrEmpty(uploadzt))
            {
                if (uploadzt.Trim().Equals("true"))
                {
                    sqlWhere = string.Format("{0} and updatestate=4426", sqlWhere);//接受上传
                }
                else
                {
                    sqlWhere = string.Format("{0} and updatestate=4428", sqlWhere);//没接受上传
                }
            }
            if (!string.IsNullOrEmpty(loginUser))
            {
                sqlWhere = string.Format("{0} and loginid='{1}'", sqlWhere, EscapeSqlValue(loginUser));
            }
            // datediff(dd,creatime,stardate)<=0 keeps rows created on or after the start day. A
            // row created the day before stardate gives 1 and is excluded.
            if (!string.IsNullOrEmpty(stardate))
            {
                sqlWhere = string.Format("{0} and datediff(dd,creatime,'{1}')<=0", sqlWhere, EscapeSqlValue(stardate));
            }
            // The mirror test keeps rows created on or before the end day. Because whole days are
            // compared, the end day is included whatever its time of day.
            if (!string.IsNullOrEmpty(enddate))
            {
                sqlWhere = string.Format("{0} and datediff(dd,creatime,'{1}')>=0", sqlWhere, EscapeSqlValue(enddate));
            }
            if (!string.IsNullOrEmpty(customerId)) sqlWhere = string.Format("{0} and creater='{1}'", sqlWhere, EscapeSqlValue(customerId));

            strSql.Append(" Select l.[ID],l.[CHECKSTATE],l.[CUSTNAME],l.[CUSTPERSON],l.[CUSTADD],l.[CUSTPHONE],l.[CUSTTEL],l.[CUSTTAX],l.[CUSTSYSTEM]");
            // UPDATESTATE is returned as 0 for 4426 and 1 for anything else. The original code
            // goes out only through the UPDATESTATENAME label below.
            strSql.Append(" ,l.[CREATIME],l.[CREATER],l.[REMARK],l.[MODIFYOR],l.[MODIFYTIME],l.[LOGINID] UPLOADLOGINID,(case when l.[UPDATESTATE]=4426 then 0 else 1 end)UPDATESTATE,l.[UPDATETIME],l.[UPDATEOR]");
            strSql.Append(" ,l.[BTYPE],l.[ISSUPDATE],l.CUSTCODE,(CASE when l.UPDATESTATE=4426 THEN '接受' when l.UPDATESTATE=4424 THEN '拒绝' ELSE '未接受' END) UPDATESTATENAME");
            strSql.Append(" ,(case l.CHECKSTATE when 4412 then '审核拒绝' when 4410 then '审核通过' ELSE '未审核' END)CHECKSTATENAME");
            strSql.Append(" ,(CASE when l.ISSUPDATE=4416 then '上传认可' when l.ISSUPDATE=4418 then '上传拒绝' ELSE '未上传' END)ISSUPDATENAME");
            // sqlWhere already starts with " and", so it can follow "delmark=0" directly.
            strSql.AppendFormat(" from T_Customer_UploadList l where delmark=0 {0}", sqlWhere);
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            return dt;
        }

        /// <summary>
        /// Marks the row deleted by setting delmark=1 instead of removing it. Every listing in this
        /// class filters on delmark=0, so the row disappears from them. Returns the affected-row
        /// count, which is 0 when the id does not match.
        /// </summary>
        public override int DeleteModifyBtype(string id, string DBName)
        {
            string sql = string.Format("update [T_Customer_UploadList] set[delmark]=1 where id='{0}'", EscapeSqlValue(id));

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        public override DataTable GetUpdateCustomerImage(string id, string DBName)
        {
            // Joins three result sets with UNION ALL. Two come from T_Customer_UploadList, one per
            // KeyType, with one row per file name built from a site-absolute path and a relative
            // "../" path. The third comes from T_Customer_UploadListShow, where attView fills both
            // columns. The same id is matched against LicenceKey and ClientCode.
            string sql = string.Format(" select '/upload/image/UpdateCustomer/' +max(InnerID)+documentsRenameFileName viewbig,'../upload/image/UpdateCustomer/' +max(InnerID)+documentsRenameFileName viewsmall"
                + " from T_Customer_UploadList where LicenceKey='{0}' and KeyType=4504 and delmark=0  group by documentsRenameFileName"
                + " UNION ALL"
                + " select '/upload/image/UpdateCustomer/' +max(InnerID)+documentsRenameFileName viewbig,'../upload/image/UpdateCustomer/' +max(InnerID)+documentsRenameFileName viewsmall"
                + " from T_Customer_UploadList where LicenceKey='{0}' and KeyType=4506 and delmark=0  group by documentsRenameFileName"
                + " UNION ALL"
                + " select attView viewbig,attView viewsmall from T_Customer_UploadListShow where ClientCode = '{0}'"
                , EscapeSqlValue(id));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }



        /// <summary>
        /// Reads the pending change rows for one client from T_Customer_UploadListShow. A null tel
        /// becomes '' and a null type becomes 0. FLAG is labelled 开户信息 for Type 4508 and 税务登记
        /// otherwise, and the right2/right3/right5 columns are exposed as fullPath, saveFloderName
        /// and fileName.
        /// </summary>
        public override DataTable UpdateBtypeModify(string typeid, string DBName)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();

            strSql.Append(" select ClientCode,isnull(tel,'')tel,person,address,tax,bankname ,(case when Type=4508 then '开户信息' else '税务登记' end)FLAG ");
            strSql.Append(" ,legalrepresent,legaladdress ,csname,parentname,phone,remark");
            strSql.Append(" ,new_tel,new_person,new_address,new_phone");
            strSql.Append(" ,isnull(type,0)type ,right5 fileName,right2 fullPath,right3 saveFloderName ");
            strSql.AppendFormat(" from T_Customer_UploadListShow where ClientCode='{0}'", EscapeSqlValue(typeid));
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            return dt;
        }


        /// <summary>
        /// Writes only the four new_* columns of the show rows for this client. Those are the
        /// values that UpdateBtypeModify later returns. Returns how many rows were updated.
        /// </summary>
        public override int SaveModifyBtype(string typeid, string newPerson, string newTel, string newPhone, string newAddress, string btypeName, string DBName)
        {
            string strdate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Placeholders are numbered out of order: {3} is the client code and {4} is newPhone.
            string strSql = string.Format(" Update T_Customer_UploadListShow set new_person='{0}',new_tel='{1}',new_address='{2}',new_phone='{4}' where ClientCode='{3}'", EscapeSqlValue(newPerson), EscapeSqlValue(newTel), EscapeSqlValue(newAddress), EscapeSqlValue(typeid), EscapeSqlValue(newPhone), EscapeSqlValue(btypeName), strdate);

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
        }


        /// <summary>
        /// Copies UploadLoginName into modifyUserName, stamps modifyTime and CheckTime with the
        /// current local time and records loginId. Returns true when at least one T_Customer row
        /// matched cid.
        /// </summary>
        public override bool CustomerCheck(string cid, string loginId, string DBName)
        {
            string sql = "";
            sql = string.Format(" Update T_Customer set modifyUserName=UploadLoginName "
                                       + ",modifyTime='{0}'"
                                       + ",RecentlyModifiedBy = '{1}'"
                                       + ",CheckTime='{2}'"
                                       + " where clientcode='{3}'"
                                       , DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                                       , EscapeSqlValue(loginId)
                                       , DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                                       , EscapeSqlValue(cid));

            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;
        }



        /// <summary>
        /// For each show row of the client, runs in order: certificate fields plus a T_Customer
        /// modifier stamp, then the legal representative fields, then the bank account upsert keyed
        /// on ClientCode and Account. The statements are sent one call at a time.
        /// </summary>
        public override bool PLTJData(string typeid, string DBName)
        {
            bool isOk = false;
            try
            {
                string strSql = string.Format(" Select * from T_Customer_UploadListShow where ClientCode='{0}'", EscapeSqlValue(typeid));
                DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
                // With no show rows, nothing is written and the method returns false.
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // EndRegisterDate from the show row goes into NewLABTime. The certificate
                        // row is found by tablename='T_Customer' and tableid set to the client
                        // code.
                        string strSqlH = string.Format(" Update T_Customer_Certificate Set StartLicenseDate='{1}',EndLicenseDate='{2}'"
                                                + ",LicenceNo='{3}',C1From='{4}',NewLABTime='{5}' where tablename='T_Customer' and tableid='{0}'"
                                                , EscapeSqlValue(dt.Rows[i]["ClientCode"].ToString())
                                                , EscapeSqlValue(dt.Rows[i]["startLicenseDate"].ToString())
                                                , EscapeSqlValue(dt.Rows[i]["endLicenseDate"].ToString())
                                                , EscapeSqlValue(dt.Rows[i]["LicenceNo"].ToString())
                                                , EscapeSqlValue(dt.Rows[i]["C1From"].ToString())
                                                , EscapeSqlValue(dt.Rows[i]["EndRegisterDate"].ToString()));
                        // The T_Customer stamp is appended to the same command text, so both
                        // statements go through one ExcueNoQuery call and their combined count
                        // decides isOk.
                        strSqlH = string.Format("{0} update T_Customer set ModifyUserName='征集部办',RecentlyModifiedBy = '征集部办',ModifyTime='{1}'"
                                                + " where ClientCode='{2}'"
                                                , strSqlH
                                                , DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                                                , EscapeSqlValue(dt.Rows[i]["ClientCode"].ToString()));
                        // isOk is overwritten for every row, so the result reflects only the last
                        // show row's first batch. Later statements in the loop do not change it.
                        isOk = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlH) > 0 ? true : false;

                        strSqlH = string.Format(" update T_Customer set LegalRepresent='{1}',LegalAddress='{2}'"
                                                + " where ClientCode='{0}'"
                                                , EscapeSqlValue(dt.Rows[i]["ClientCode"].ToString())
                                                , EscapeSqlValue(dt.Rows[i]["LegalRepresent"].ToString())
                                                , EscapeSqlValue(dt.Rows[i]["LegalAddress"].ToString()));
                        int T = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlH);

                        strSqlH = string.Format(" Select * from T_Customer_Account where ClientCode='{0}'"
                                                 + " and Account='{1}'", EscapeSqlValue(dt.Rows[i]["ClientCode"].ToString()), EscapeSqlValue(dt.Rows[i]["Account"].ToString()));
                        DataTable dtH = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSqlH).Tables[0];
                        string modlyH = "";
                        // An existing account row for this client and account number gets its bank
                        // name and remark updated. Otherwise a new account row is inserted.
                        if (dtH.Rows.Count > 0)
                        {
                            strSqlH = string.Format(" update T_Customer_Account set BankName='{1}',bankreadme='{2}'"
                                                 + " where ClientCode='{0}' and Account='{3}'"
                                                  , EscapeSqlValue(dt.Rows[i]["ClientCode"].ToString())
                                                  , EscapeSqlValue(dt.Rows[i]["BankName"].ToString())
                                                  , EscapeSqlValue(dt.Rows[i]["bankreadme"].ToString())
                                                  , EscapeSqlValue(dt.Rows[i]["Account"].ToString()));
                            modlyH = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlH).ToString();
                        }
                        else
                        {
                            // The insert is skipped when BankName is empty, so a show row with no
                            // bank name never creates an account.
                            if (!dt.Rows[i]["BankName"].ToString().Equals(""))
                            {
                                strSqlH = string.Format(" insert into T_Customer_Account(ClientCode,BankName,Account)"
                                                    + " values('{0}','{1}','{2}')"
                                                    , EscapeSqlValue(dt.Rows[i]["ClientCode"].ToString())
                                                    , EscapeSqlValue(dt.Rows[i]["BankName"].ToString())
                                                    , EscapeSqlValue(dt.Rows[i]["Account"].ToString()));
                                modlyH = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlH).ToString();
                            }

                        }
                    }
                }
            }
            catch
            {
                // Any exception from any statement turns the result into false. Statements already
                // run before the failure are not undone here.
                isOk = false;
            }
            return isOk;
        }

        /// <summary>
        /// Lists the users that are not deleted and have kehu=1, returning code, name, sex and
        /// enabled flag.
        /// </summary>
        public override DataTable GetLoginUserList(string DbName)
        {
            string strSql = "Select empcode,empname,empsex,enabled from dbo.usersname where delmark=0 and kehu=1";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// Returns a window of t_customer numbered by sid. The int arguments are used as row
        /// bounds: rows with num greater than pagesize and at most page. For example, pagesize=20
        /// and page=40 return rows 21 to 40.
        /// </summary>
        public override DataTable GetcustomerSelect(string selType, string nameORcode, int pagesize, int page, string parid, string DBName)
        {

            string strSql = "";

            string sqlWhere = "";
            // With no parid, rows are limited to the two tablename values. Otherwise they are
            // limited to children of parid.
            if (string.IsNullOrEmpty(parid))
            {
                sqlWhere = "and (tablename='t_branchbtype' or tablename='T_Customer_CskzServiceChange')";
            }
            else
            {
                sqlWhere = string.Format(" and parid = '{0}'", EscapeSqlValue(parid));
            }
            // For "code", the text is matched exactly against f3. For "name", it is matched as a
            // substring of f1. Any other selType adds nothing.
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (string.Equals(selType, "code"))
                {
                    sqlWhere = string.Format(" and f3='{0}'", EscapeSqlValue(nameORcode));
                }
                else if (string.Equals(selType, "name"))
                {
                    sqlWhere = string.Format(" and f1 like '%{0}%'", EscapeSqlValue(nameORcode));
                }
            }

            // The filter goes inside the numbered subquery, so numbering counts only matching rows
            // and the outer bounds page through the filtered set.
            strSql = string.Format(" select t.* from (select ROW_NUMBER() over(order by sid asc) num,f3 CLIENTCODE,f1 CLIENTNAME,parid PARENTCLIENTCODE,Zj CITYLEVELNAME "
                                        + ",youxiao YJ,zk KJZKSTATES,jd CSZKJGLX from t_customer "
                                        + " where 1=1 {0})t where t.num>{1} and t.num<={2} order by t.num asc"
                                    , sqlWhere, pagesize, page);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// Counts the rows for the same filters as the paged overload, for use as the paging total.
        /// Unlike the paged query, this count also requires delmark=0.
        /// </summary>
        public override int GetcustomerSelect(string selType, string nameORcode, string parid, string DBName)
        {
            string strSql = "";
            string sqlWhere = "";
            if (string.IsNullOrEmpty(parid))
            {
                sqlWhere = "and (tablename='t_branchbtype' or tablename='T_Customer_CskzServiceChange')";
            }
            else
            {
                sqlWhere = string.Format(" and parid = '{0}'", EscapeSqlValue(parid));
            }
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (string.Equals(selType, "code"))
                {
                    sqlWhere = string.Format(" and f3='{0}'", EscapeSqlValue(nameORcode));
                }
                else if (string.Equals(selType, "name"))
                {
                    sqlWhere = string.Format(" and f1 like '%{0}%'", EscapeSqlValue(nameORcode));
                }
            }
            // GetFirstCell returns the single count(*) cell, which Convert.ToInt32 turns into the
            // int result.
            strSql = string.Format("select count(*) from t_customer where delmark=0 {0}", sqlWhere);
            return Convert.ToInt32(DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql));
        }

        /// <summary>
        /// Pages through t_workflownodeset rows whose right1 equals parid, numbered by left3. It
        /// uses the same row-bound meaning of pagesize and page as GetcustomerSelect.
        /// </summary>
        public override DataTable GetBackcustomerSelect(int pagesize, int page, string parid, string DBName)
        {
            // An empty or null parid is replaced by "0", so the top level is read when no parent
            // is given.
            if (string.IsNullOrEmpty(parid)) parid = "0";
            string strSql = string.Format(" select t.* from (select ROW_NUMBER() over(order by left3 asc) num,right3 Nodeid,right4 ParentNodeid,right5 NodeName,left4 "
                                        + " from t_workflownodeset where right1='{2}')t where t.num>{0} and t.num<={1} order by t.num asc", pagesize, page, EscapeSqlValue(parid));
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// Total for GetBackcustomerSelect's paged overload, with the same "0" default for parid.
        /// </summary>
        public override int GetBackcustomerSelect(string parid, string DBName)
        {
            if (string.IsNullOrEmpty(parid)) parid = "0";
            string strSql = string.Format("select count(*) from t_workflownodeset where right1='{0}'", EscapeSqlValue(parid));
            return Convert.ToInt32(DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql));
        }
    }
}
