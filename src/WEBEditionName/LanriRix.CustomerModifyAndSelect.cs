/*
 * Lists, reads and writes customer-edit records by building SQL text with each caller value passed
 * through EscapeSqlLiteral, then running it on the helper that SQLDBManger.getDbHelper returns for
 * the database name given to that call. The list, picture and detail queries read the btypemodify
 * and picture tables. The save, delete and check methods run a single UPDATE and report the
 * affected row count or whether any row matched. PLTJData copies one logged edit batch into btype
 * and two btypemodify tables, stamping cgsj so the rows then pass the list query's uploaded
 * filter. The methods share no fields, and each one asks getDbHelper for its helper on its own.
 */
using DBUtility.DBManager;
using System;
using System.Linq;
using System.Text;

namespace DBUtility.WEBEditionName
{
    public partial class LanriRix : BaseWEBEditionName
    {
        /// <summary>
        /// 编辑基础资料 客户查询
        /// </summary>
        /// <param name="uploadliginid"></param>
        /// <param name="shnehezt"></param>
        /// <param name="uploadzt"></param>
        /// <param name="stardate"></param>
        /// <param name="enddate"></param>
        /// <param name="customerId"></param>
        /// <param name="loginUser"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetModifyCustomerList(string uploadliginid, string shnehezt, string uploadzt, string stardate, string enddate, string customerId, string loginUser, string DBName)
        {
            System.Data.DataTable dt = new System.Data.DataTable();

            // Each optional filter adds a fragment beginning with " and ", so the fragments chain
            // after the fixed "where 1=1" in any combination; with every argument empty, only the
            // uploaded clause and the ordering apply.
            string wheresql = string.Empty;
            StringBuilder sbsql = new StringBuilder();
            if (!string.IsNullOrEmpty(uploadliginid))
            {
                // Substring match: uploadliginid "A1" adds " and whyl_code like '%A1%'", which
                // matches any code containing A1.
                wheresql = wheresql + " and whyl_code like '%" + EscapeSqlLiteral(uploadliginid) + "%'";
            }
            if (!string.IsNullOrEmpty(shnehezt))
            {
                // After trimming, only "1" selects reviewed rows; any other non-empty value, such
                // as "0" or "2", selects rows whose ishc is null or an empty string.
                if (shnehezt.Trim().Equals("1"))
                {
                    wheresql = wheresql + " and ishc='1'";   //已审核
                }
                else
                {
                    wheresql = wheresql + " and (ishc is null or ishc='')";  //未审核
                }
            }
            if (!string.IsNullOrEmpty(uploadzt))
            {
                // Same pattern for upload state: a trimmed "1" requires cgsj to be present, and
                // any other non-empty value requires it to be null.
                if (uploadzt.Trim().Equals("1"))
                {
                    wheresql = wheresql + " and cgsj is not null";   //已上传
                }
                else
                {
                    wheresql = wheresql + " and cgsj is null";  //未上传
                }
            }
            if (!string.IsNullOrEmpty(loginUser))
            {
                wheresql = wheresql + " and person_logid like '%" + EscapeSqlLiteral(loginUser) + "%'";
            }
            if (!string.IsNullOrEmpty(stardate))
            {
                // Both date bounds are strict and are compared as quoted literals, so a row whose
                // cgsj equals stardate or enddate exactly is excluded.
                wheresql = wheresql + " and cgsj>'" + EscapeSqlLiteral(stardate) + "'";
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                wheresql = wheresql + " and cgsj<'" + EscapeSqlLiteral(enddate) + "'";
            }
            if (!string.IsNullOrEmpty(customerId)) wheresql = wheresql + " and btype_code like '%" + EscapeSqlLiteral(customerId) + "%'";
            sbsql.Append(" select id_code,whyl_code,btype_code ");
            sbsql.Append(" ,btype_nnme ");
            sbsql.Append(" ,r_name,tel,address,shr_person ");
            sbsql.Append(" ,shr_tel,shr_address ");
            sbsql.Append(" ,ishc,cgsj,shsj ");
            sbsql.Append(" ,person_logid,title_code ");
            // This clause is appended after the optional filters unless the not-uploaded filter is
            // chosen, so otherwise only rows with a non-empty cgsj are returned. Rows are sorted by
            // review time, newest first, with
            // unreviewed rows (null shsj) treated as empty and placed last, then by upload time.
            sbsql.Append(" from whEWEBEIDT.[dbo].btypemodify where 1=1 " + wheresql + ((string.IsNullOrEmpty(uploadzt) || uploadzt.Trim().Equals("1")) ? @" AND  (ISNULL(cgsj,'')<>'')" : "") + @" ORDER BY ISNULL(SHSJ,'') DESC,ISNULL(CGSJ,'') DESC ");
            // The statement is a single SELECT, so the first table of the returned set holds all
            // matching rows.
            dt = SQLDBManger.getDbHelper(DBName).Query(sbsql.ToString()).Tables[0];
            return dt;
        }
        /// <summary>
        /// 审核删除
        /// </summary>
        /// <param name="id">单号</param>
        /// <returns></returns>
        public override int DeleteModifyBtype(string id, string DBName)
        {
            // No row is removed: the rows whose id_code matches get clear set to 0, and the
            // helper's affected-row count is returned, which is 0 when nothing matched.
            var sqlText = string.Format(@"
UPDATE  dbo.btypemodify
SET     clear = 0
WHERE   id_code = '{0}'
                              ", EscapeSqlLiteral(id));

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlText);
        }
        /// <summary>
        /// 审核图片
        /// </summary>
        /// <param name="id"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetUpdateCustomerImage(string id, string DBName)
        {
            // The same id is checked against RelationBillID in three tables. UNION drops
            // duplicates, so a picture name found in more than one table comes back once.
            string sql = "select PictureName from pictures where RelationBillID='" + EscapeSqlLiteral(id)
                          + "' union select PictureName FROM dbo.btype WHERE RelationBillID='" + EscapeSqlLiteral(id) + "' union select PictureName FROM dbo.ProEditApplyPicture where RelationBillID='" + EscapeSqlLiteral(id) + "'";
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 修改客户信息查询
        /// </summary>
        /// <param name="typeid"></param>
        /// <returns></returns>
        public override System.Data.DataTable UpdateBtypeModify(string typeid, string DBName)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            StringBuilder sbfilesql = new StringBuilder();
            sbfilesql.Append(" select id_code,whyl_code");
            // btype_code is returned as varchar(100), so callers receive a text column whatever
            // the stored type is.
            sbfilesql.Append(",convert(varchar(100),btype_code) as btype_code ");
            sbfilesql.Append(" ,btype_nnme ");
            sbfilesql.Append(" ,r_name,tel,address,shr_person ");
            sbfilesql.Append(" ,shr_tel,shr_address ");
            sbfilesql.Append(" ,ishc,cgsj,shsj ");
            sbfilesql.Append(" ,person_logid,title_code ");
            // Unlike the list query, this one matches btype_code exactly and also returns the
            // phone column.
            sbfilesql.Append(" ,phone from whEWEBEIDT.[dbo].btypemodify where 1=1 and btype_code='" + EscapeSqlLiteral(typeid) + "'");
            dt = SQLDBManger.getDbHelper(DBName).Query(sbfilesql.ToString()).Tables[0];
            return dt;
        }
        /// <summary>
        /// 保存修改客户档案
        /// </summary>
        /// <param name="typeid">单号</param>
        /// <param name="newPerson">新联系人</param>
        /// <param name="newTel">新联系人电话</param>
        /// <param name="newPhone">新手机</param>
        /// <param name="newAddress">新地址</param>
        /// <param name="btypeName">人物名</param>
        /// <returns></returns>
        public override int SaveModifyBtype(string typeid, string newPerson, string newTel, string newPhone, string newAddress, string btypeName, string DBName)
        {
            // One local timestamp, formatted as yyyy-MM-dd HH:mm:ss, is written to rqsj so the
            // change time is recorded.
            var datetimeString = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // The placeholders are not in argument order: {3} is typeid and selects rows by
            // sheetno, {4} is newPhone, and btypeName is written to the btype_name column.
            var sqlText = string.Format(@"UPDATE  dbo.btype
        SET     r_name = '{0}',
                tel = '{1}' ,
                address = '{2}' ,
                phone = '{4}' ,
                btype_name = '{5}' ,
                rqsj='{6}'
        WHERE   sheetno = '{3}'", EscapeSqlLiteral(newPerson), EscapeSqlLiteral(newTel), EscapeSqlLiteral(newAddress), EscapeSqlLiteral(typeid), EscapeSqlLiteral(newPhone), EscapeSqlLiteral(btypeName), datetimeString);

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlText);
        }
        /// <summary>
        /// 判断是否编辑客户档案
        /// </summary>
        /// <param name="cid"></param>
        /// <param name="loginId"></param>
        /// <returns></returns>
        public override bool CustomerCheck(string cid, string loginId, string DBName)
        {
            string sqlText = string.Empty;
            // DateTime.Now is read twice, so editdate and getdate are formatted separately and can
            // differ by a second when the clock ticks between them.
            sqlText = @"
update whei_bmodulelog set 
isedited='Y',
editdate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @"',
editor='" + EscapeSqlLiteral(loginId) + @"',
getdate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @"'
 where logtype='btype' and billid='" + EscapeSqlLiteral(cid) + "'";

            // Returns true when at least one log row with logtype 'btype' and the given billid was
            // updated, and false when none matched.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlText) > 0;
        }
        /// <summary>
        /// 客户批量导入
        /// </summary>
        /// <param name="typeid"></param>
        /// <returns></returns>
        public override bool PLTJData(string typeid, string DBName)
        {
            // bll is overwritten on each loop pass, so the result reflects only the btype update
            // of the last log row. It stays false when the log holds no rows for typeid.
            bool bll = false;
            try
            {
                /*客户主表数据查询 start*/
                StringBuilder sqlw46255 = new StringBuilder();
                // Every log row with this id_code drives three steps in turn: update btype, upsert
                // whEWEBEIDT-side btypemodify, then upsert wheihz.dbo.btypemodify.
                sqlw46255.Append("select * from WHEI_BMODIFYBTYPELOG where 1=1 and id_code ='" + EscapeSqlLiteral(typeid) + "'");
                string busqlForb取数据sql填单ByHeadTypeFilltxt = sqlw46255.ToString();
                System.Data.DataTable dt_46255 = SQLDBManger.getDbHelper(DBName).Query(busqlForb取数据sql填单ByHeadTypeFilltxt).Tables[0];
                /*客户主表数据查询 end*/


                if (dt_46255.Rows.Count > 0)
                {
                    for (int i = 0; i < dt_46255.Rows.Count; i++)
                    {
                        /*客户档案数据更新 start*/
                        var btypesql = @"
UPDATE  dbo.btype
SET     r_name = '" + EscapeSqlLiteral(dt_46255.Rows[i]["r_name"].ToString()) + @"' ,
        address = '" + EscapeSqlLiteral(dt_46255.Rows[i]["address"].ToString()) + @"' ,
        phone = '" + EscapeSqlLiteral(dt_46255.Rows[i]["phone"].ToString()) + @"' ,
        btype_nnme = '" + EscapeSqlLiteral(dt_46255.Rows[i]["btype_nnme"].ToString()) + @"' ,
        title_code = '" + EscapeSqlLiteral(dt_46255.Rows[i]["title_code"].ToString()) + @"' ,
        btype_code = '" + EscapeSqlLiteral(dt_46255.Rows[i]["btype_code"].ToString()) + @"'";
                        // The WHERE uses the same btype_code value as the SET, so btype_code is
                        // rewritten with itself and only rows already carrying that code change.
                        btypesql = btypesql + @" ,
        rqsj = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @"'
WHERE   btype_code = '" + EscapeSqlLiteral(dt_46255.Rows[i]["btype_code"].ToString()) + @"'";
                        // True when at least one btype row had this code, for example 1 row
                        // updated gives true and 0 gives false.
                        bll =  (SQLDBManger.getDbHelper(DBName).ExecuteSql(btypesql) > 0) ? true : false;
                        /*客户档案数据更新 end*/

                        /*客户档案数据查询 start*/
                        string btypesql1 = "select * from whEWEBEIDT.dbo.btypemodify where btype_code = '" + EscapeSqlLiteral(dt_46255.Rows[i]["btype_code"].ToString()) + @"'";
                        // The lookup reads whEWEBEIDT.dbo.btypemodify, while the following write
                        // targets dbo.btypemodify on the connection chosen by DBName.
                        System.Data.DataTable dtbtype1 = SQLDBManger.getDbHelper(DBName).Query(btypesql1).Tables[0];
                        string btypesql2 = "";
                        /*客户档案数据查询 end*/
                        {
                            // The first column of the first matching row is parsed as an integer.
                            // A positive value leads to an update, and no row or a value of 0 or
                            // less leads to an insert. A non-numeric or empty value makes
                            // int.Parse throw, which ends the whole loop through the catch with
                            // false.
                            if (dtbtype1.Rows.Count > 0 && int.Parse(dtbtype1.Rows[0][0].ToString()) > 0)
                            {
                                 // Updates every btypemodify row with this btype_code and stamps
                                 // cgsj with the current time, so the rows count as uploaded in
                                 // GetModifyCustomerList.
                                 btypesql2 = @"
UPDATE  dbo.btypemodify
SET     whyl_code = '" + EscapeSqlLiteral(dt_46255.Rows[i]["whyl_code"].ToString()) + @"' ,
        person_logid = '" + EscapeSqlLiteral(dt_46255.Rows[i]["person_logid"].ToString()) + @"' ,
        cgsj = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @"'
WHERE   btype_code = '" + EscapeSqlLiteral(dt_46255.Rows[i]["btype_code"].ToString()) + @"'";
                            }
                            else
                            {
                                 // The inserted row carries only the code, login fields and cgsj,
                                 // so ishc stays null and the row lists as uploaded but
                                 // unreviewed.
                                 btypesql2 = @"
INSERT  INTO dbo.btypemodify
        ( whyl_code, person_logid, btype_code, cgsj )
VALUES  ( '" + EscapeSqlLiteral(dt_46255.Rows[i]["whyl_code"].ToString()) + "', '"
        + EscapeSqlLiteral(dt_46255.Rows[i]["person_logid"].ToString()) + "', '"
        + EscapeSqlLiteral(dt_46255.Rows[i]["btype_code"].ToString()) + "', '"
        + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' )";
                            }
                        }
                        // When no btypemodify row matched, btypesql2 holds the insert at this
                        // point.
                        int executeNum23725 = SQLDBManger.getDbHelper(DBName).ExecuteSql(btypesql2);


                        /*客户点修改点填写地方*/
                        string strSql46285 = @"select * 
        from wheihz.dbo.btypemodify where btype_code='"
        + EscapeSqlLiteral(dt_46255.Rows[i]["btype_code"].ToString()) + "' and id_code='"
        + EscapeSqlLiteral(dt_46255.Rows[i]["id_code"].ToString()) + "'";
                        //查询 
                        System.Data.DataTable dt46285 = SQLDBManger.getDbHelper(DBName).Query(strSql46285).Tables[0];

                        string isql46285 = "";
                        // This table is matched on both btype_code and id_code, so an existing row
                        // for the same customer under another id_code does not count as a match.
                        if (dt46285.Rows.Count > 0)
                        {
                            // Only tel and shr_tel are refreshed here; the other fields of the log
                            // row were written by the earlier steps.
                            isql46285 = @"
UPDATE  wheihz.dbo.btypemodify
SET     tel = '" + EscapeSqlLiteral(dt_46255.Rows[i]["tel"].ToString()) + @"' ,
        shr_tel = '" + EscapeSqlLiteral(dt_46255.Rows[i]["shr_tel"].ToString()) + @"'
WHERE   btype_code='" + EscapeSqlLiteral(dt_46255.Rows[i]["btype_code"].ToString()) + "' and id_code='"
        + EscapeSqlLiteral(dt_46255.Rows[i]["id_code"].ToString()) + "'";
                            int executeNum46285 = SQLDBManger.getDbHelper(DBName).ExecuteSql(isql46285);
                        }
                        else
                        {
                            // A new row is inserted only when the log row's tel is non-empty, and
                            // it does not carry shr_tel; a log row with an empty tel leaves this
                            // table untouched.
                            if (dt_46255.Rows[i]["tel"].ToString() != "")
                            {
                                isql46285 = @"
INSERT  INTO wheihz.dbo.btypemodify
        ( btype_code, tel, id_code )
VALUES  ( '" + EscapeSqlLiteral(dt_46255.Rows[i]["btype_code"].ToString()) + "', '"
        + EscapeSqlLiteral(dt_46255.Rows[i]["tel"].ToString()) + "', '"
        + EscapeSqlLiteral(dt_46255.Rows[i]["id_code"].ToString()) + "' )";
                                int executeNum46343 = SQLDBManger.getDbHelper(DBName).ExecuteSql(isql46285);
                            }
                        }
                        /*客户点修改点填写地方 end*/
                    }
                }
            }
            catch
            {
                // Any exception in any step, including a failed statement or a bad parse, returns
                // false. The method opens no transaction, so statements already run for earlier
                // log rows remain applied.
                bll = false;
            }
            return bll;
        }
        /// <summary>
        /// 获取登陆用户
        /// </summary>
        /// <returns></returns>
        public override System.Data.DataTable GetLoginUserList(string DbName)
        {
            // The table is named with its database, so every call returns the full login list, two
            // columns per user, whatever connection DbName selects.
            var sqlText = "select wbs_logid,wbs_wxDesn from wheisystem.dbo.who_bscwbs";
            return SQLDBManger.getDbHelper(DbName).Query(sqlText).Tables[0];
        }
        /// <summary>
        /// 查询客户资料
        /// </summary>
        /// <param name="selType"></param>
        /// <param name="nameORcode"></param>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetcustomerSelect(string selType, string nameORcode, int pagesize, int page, string parid, string DBName)
        {
            string getsql = "";
            string wheresql = "";
            // With no parid, the base clause matches every row; otherwise the rows are limited to
            // that title_code.
            if (string.IsNullOrEmpty(parid))
            {
                wheresql = " where  1=1  ";   
            }
            else
            {
                wheresql = " where title_code='" + EscapeSqlLiteral(parid) + "'";
            }
            // When a search term is given with selType "1" or "2", wheresql is replaced rather
            // than extended, so the parid filter is dropped: parid "X", selType "1" and nameORcode
            // "A" give only btype_code like '%A%'. Any other selType keeps the parid clause and
            // ignores the term.
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType == "1")                                        //客户编码
                {
                    wheresql = " where btype_code like '%" + EscapeSqlLiteral(nameORcode) + "%' ";
                }
                else if (selType == "2")                                   //客户名称
                {
                    wheresql = " where r_name like '%" + EscapeSqlLiteral(nameORcode) + "%' ";
                }
            }
            // The id column numbers rows by c_id, while the page itself is sorted by modification
            // time, then creation time (nulls treated as 1900/1/1), then code. Argument {1}, the
            // OFFSET, receives page (a row offset), and {2}, the FETCH count, receives pagesize.
            getsql = getsql + string.Format(@"select  ROW_NUMBER() OVER(ORDER BY c_id)'id',btype_code
      ,btype_name
      ,r_name,tel,address,company_tel 
      ,phone,fax,flag_person
      ,qz,chat,email,open_date
      ,birthday,ross,province,city,
      country,credit_title,btype_sex
      ,marital_status,work_tle
      ,comp_name,title_name,title_code
  FROM dbo.btype {0} order by ISNULL(modify_timestamp,'1900/1/1') desc,ISNULL(create_timestamp,'1900/1/1') desc,btype_code asc    OFFSET {1}  ROWS FETCH FIRST {2}  ROWS ONLY"
            , wheresql, page, pagesize );
            // SQL Server rejects a negative OFFSET and a FETCH count of zero or less, so page must
            // be at least 0 and pagesize at least 1.
            return SQLDBManger.getDbHelper(DBName).Query(getsql).Tables[0];
        }
    }
}
