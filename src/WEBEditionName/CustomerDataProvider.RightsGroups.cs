/*
 * Adds to the customer data provider the queries for product photos, system settings, producer and
 * employee rows in BType, phone binding on Emploees, and rights groups kept in XtLimit. Every
 * method builds SQL text and runs it on the helper that DBManager.SQLDBManger.getDbHelper returns
 * for the given DBName. No state is kept between calls. String values are inserted through
 * EscapeSql, and numeric ids through SqlInteger, which throws before any SQL runs when the text is
 * not an integer. The paged lists fill the ref count with a separate count query, then take rows
 * page+1 to page+pagesize, so page is a row offset and not a page number.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace DBUtility.WEBEditionName
{
    public partial class CustomerDataProvider : BaseWEBEditionName
    {
        /// <summary>
        /// 删除商品相册
        /// </summary>
        /// <param name="ptypeid"></param>
        /// <param name="count"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int DeleteCommoditiesPhotoes(string ptypeid, string count, string DBName)
        {
            // Both inputs are checked here, so a bad id throws ArgumentException before the delete
            // runs. SqlInteger turns "007" into "7", but the branches below compare the raw count
            // text, so "01" matches neither "1" nor "2".
            string ptypeidValue = SqlInteger(ptypeid);
            string countValue = SqlInteger(count);
            StringBuilder strbul = new StringBuilder();
            strbul.Append("DELETE from PType_PType where pTypeId=" + ptypeidValue + " and PhotoIndex=" + countValue + ";");
            // j is the delete's affected-row count. It is returned only when no pType update
            // follows.
            int j = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strbul.ToString());

            StringBuilder strsql = new StringBuilder();
            strsql.Append("select gaolemb from pType where pTypeId=" + ptypeidValue + ";");
            // i is the number of rows this select returns for the product, not the number of
            // filled photo columns.
            int i = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strsql.ToString()).Tables[0].Rows.Count;

            StringBuilder strb = new StringBuilder();
            // Two rows with count "1" shifts dizhi2 into gaolemb and dizhi3 into dizhi2, and count
            // "2" copies gaolemb into dizhi2. One row always copies dizhi2 into gaolemb. Any other
            // row count, or any other count text with two rows, returns the delete result.
            if (i == 2)
            {
                if (string.Equals(count, "1"))
                {
                    // The order matters: gaolemb must take dizhi2 before dizhi2 is overwritten
                    // with dizhi3.
                    strb.Append("UPDATE pType set gaolemb=dizhi2 where pTypeId=" + ptypeidValue + ";" +
                        "UPDATE pType set dizhi2=dizhi3 where pTypeId=" + ptypeidValue + ";");
                }
                else if (string.Equals(count, "2"))
                {
                    strb.Append("UPDATE pType set dizhi2=gaolemb where pTypeId=" + ptypeidValue + ";");
                }
                else
                {
                    return j;
                }
            }
            else if (i == 1)
            {
                strb.Append("UPDATE pType set gaolemb=dizhi2 where pTypeId=" + ptypeidValue + ";");
            }
            else
            {
                return j;
            }

            // When an update runs, the caller gets this batch's result instead of the delete count
            // j.
            int x = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strb.ToString());
            return x;
        }

        /// <summary>
        /// 是否开启批发库存管理
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override string IsStockStandards(string DBName)
        {
            string sql = "select StockStandards from systemConfig Where tabName='systemConfig'";
            System.Data.DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            // Only the first matching config row is read. An empty string comes back when there is
            // no row, and also when the value is NULL, because DBNull converts to "".
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0]["StockStandards"].ToString();
            }
            return "";
        }

        /// <summary>
        /// 批量添加厂商
        /// </summary>
        /// <param name="btypeid">往来单位Id</param>
        /// <param name="fullname">厂商名称</param>
        /// <param name="DBName">连接字符串Key</param>
        /// <returns></returns>
        public override int SetProducer(string btypeid, string fullname, string DBName)
        {
            StringBuilder strsql = new StringBuilder();
            // The row matching both id and name gets ctypeid '145' only if no other BType row with
            // the same fullname already has it. The result is 0 when the name is taken or nothing
            // matches.
            strsql.Append("UPDATE BType SET ctypeid='145' WHERE BTypeId='" + EscapeSql(btypeid) + "' AND fullname='" + EscapeSql(fullname) + "' AND NOT exists ");
            strsql.Append("(SELECT btypeid FROM BType WHERE fullname='" + EscapeSql(fullname) + "' AND ctypeid='145' AND BTypeId<>'" + EscapeSql(btypeid) + "'); ");
            int i = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql.ToString());
            return i;
        }

        /// <summary>
        /// Reads the BType rows with ctypeid 146, limited by the ids in etypeid, and queues one new
        /// BType row and one BTypeTel row for each. fullName collects the names whose phone is
        /// already on file. The method returns the number of source rows.
        /// </summary>
        public override int PLImportEmploee(string DBName, ref string fullName, string etypeid)
        {
            string sqlWhere = string.Empty;
            if (!string.IsNullOrEmpty(etypeid))
            {
                // Entries are split on ';' and the id is the text before the first ','. For
                // example "12,x;a,y;30" yields "(12=BType.BtypeId) or (0=BType.BtypeId) or
                // (30=BType.BtypeId)". Empty entries are dropped.
                string[] idArr = etypeid.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < idArr.Length; i++)
                {
                    string eidStr = idArr[i].Split(',')[0];
                    if (eidStr.Equals("a"))
                    {
                        // The entry "a" stands for id 0. Any other id goes through SqlInteger, so
                        // a non-numeric entry throws.
                        sqlWhere += string.Format(i == 0 ? "({0}=BType.BtypeId)" : " or ({0}=BType.BtypeId)", 0);
                    }
                    else
                    {
                        if (i == 0)
                        {
                            sqlWhere += string.Format("({0}=BType.BtypeId)", SqlInteger(eidStr));
                        }
                        else
                        {
                            sqlWhere += string.Format(" or ({0}=BType.BtypeId)", SqlInteger(eidStr));
                        }
                    }
                }
            }

            // isnull turns a missing phone into ''. The scalar subquery must find at most one
            // BTypeTel row per BType, because SQL Server rejects the statement otherwise.
            string strsql = string.Format("select FullName,isnull((select phonehm from BTypeTel where BTypeId=BType.BTypeId),'') phonehm from BType where BType.ctypeid=146 {0}", string.IsNullOrEmpty(sqlWhere) ? string.Empty : " and (" + sqlWhere + ")");
            System.Data.DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
            int i1 = 0;
            if (dt.Rows.Count > 0)
            {
                System.Data.DataTable jdt = new System.Data.DataTable();
                strsql = string.Empty;
                string pwdd = string.Empty;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // If any BType already has this phone in BTypeTel, the name is reported in
                    // fullName and the stored password and TelName get an "a" suffix, so "123"
                    // becomes "123a".
                    string sql = "select Btype.*,BTypeTel.* from Btype left join BTypeTel on Btype.Btypeid=BTypeTel.Btypeid where BTypeTel.Phonehm='" + EscapeSql(dt.Rows[i]["phonehm"].ToString()) + "';";
                    jdt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
                    if (jdt.Rows.Count > 0)
                    {
                        fullName += dt.Rows[i]["FullName"].ToString() + ";";
                        pwdd = dt.Rows[i]["phonehm"].ToString() + "a";
                    }
                    else
                    {
                        pwdd = dt.Rows[i]["phonehm"].ToString();
                    }

                    // The statements build up into one batch. BillId is MAX+1 worked out at each
                    // insert, and the BTypeTel row links to MAX(BTypeId) at that moment, so it
                    // must come straight after its BType insert. The phone goes into comment, and
                    // pyszm comes from dbo.chineseToPinYin.
                    strsql += "insert into BType(BTypeId,BillId,ManageTypeId,OperaTime,CType,BalanceDate,BankId,cTypeId,pwd,fullname,comment,pyszm,BClear,xj,salemoney,ysmoney,BEmpld,BIsCredits,SalesAreaId,GradeBTId,HyName)values(0,(select ISNULL(MAX(BillId),0)+1 from Btype ),1,getdate(),'进销存','1990-01-01',0,146,'" + EscapeSql(pwdd) + "','" + EscapeSql(dt.Rows[i]["FullName"].ToString()) + "','" + EscapeSql(dt.Rows[i]["phonehm"].ToString()) + "',dbo.chineseToPinYin('" + EscapeSql(dt.Rows[i]["FullName"].ToString()) + "'),0,0,0,0,0,0,0,0,'')";
                    strsql += " insert into BTypeTel(RecordId,BTypeId,ctypeid,TelName,notetel) values(newid(),(select ISNULL(MAX(BTypeId),0) from BType ),146,'" + EscapeSql(pwdd) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "');";
                }

                // This drops the trailing ';'. fullName is appended to rather than reset, so any
                // text the caller passed in stays in front.
                if (!string.IsNullOrEmpty(fullName))
                    fullName = fullName.Remove(fullName.Length - 1, 1);

                // The return value is the number of source rows (i1), not this batch's result.
                int j = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql);
                i1 = dt.Rows.Count;
            }

            return i1;
        }

        /// <summary>
        /// 查询用户权限
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override string IsUserPower(string DBName)
        {
            // Reads pace for the fixed code 'N131011', and the helper's sqltoname produces the
            // returned string.
            string sql = "Select pace from XtLimit where Code='N131011'";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(sql, 0);
        }

        /// <summary>
        /// 获取权限分组信息
        /// </summary>
        /// <param name="loginid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override System.Data.DataTable IsUserLimit(string loginid, string DBName)
        {
            // Returns pace for every limit linked to the user with VipTypeId 0 or 1. There can be
            // several rows.
            string strsql = "SELECT pace FROM xtlimit LEFT JOIN UserGroupVip ON xtlimit.LimitId=UserGroupVip.limitId WHERE EMPID='" + EscapeSql(loginid) + "' AND VipTypeId IN(0,1)";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
        }

        /// <summary>
        /// 获取权限数据列表
        /// </summary>
        /// <param name="DBName"></param>
        public override System.Data.DataTable GetRALMEVELUserRightsList(int page, int pagesize, ref int count, string DBName)
        {
            string strsql = "select count(id) from _V_RALMEVELUserLimit";
            // count is the total over the whole view, no matter which page is asked for.
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strsql);

            StringBuilder strb = new StringBuilder();
            // page=20 with pagesize=10 returns rows 21 to 30, newest Id first. pagesize 0 gives an
            // empty table.
            strb.Append(string.Format("select emName, HyName, GradeName, empId, mTypeId from ( select ROW_NUMBER() OVER(Order By Id DESC) AS rowid,* from _V_RALMEVELUserLimit ) t where rowid>={0} and rowid<={1}", page + 1, page + pagesize));

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strb.ToString()).Tables[0];
        }

        /// <summary>
        /// 是否开启快速注册
        /// </summary>
        /// <param name="DBName"></param>
        public override System.Data.DataTable GetisstopUserRegister(string typeid, string VirualName, string DBName)
        {
            string str = "";
            // With a name given, hyName is matched by substring and stopped users are kept; % or _
            // in the name act as LIKE wildcards. Without a name, only rows where isstop is not 1
            // are listed. Either way, users linked in UserGroupVip with VipTypeId 1 for the same
            // typeid are left out.
            if (!string.IsNullOrEmpty(VirualName))
            {
                str = " and hyName LIKE '%" + EscapeSql(VirualName) + "%'";
            }
            else
            {
                str = " and isstop<>1";
            }
            string sql = "select empid,typeid,username,password,PasswordExpiredTime,BalanceDate,phone,address,isstop,BankID,pcount,vipid_TM,XFe,XFs,JFe,JFs,JFLeiji,XFLeiji,logincount,emName emName,ctypeId,pyszm,comment,InsertTime,BEmpld,HyName,IsOwnCollection,DeleteComputerCode,Balance,DataRowVersion from Emploees where typeid=" + SqlInteger(typeid) + " and empid not in(select empid from UserGroupVip where  VipTypeId=1 and typeid=" + SqlInteger(typeid) + ")" + " " + str + " order by empId desc,Isstop asc ";

            System.Data.DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return dt;
        }

        /// <summary>
        /// loginid must be an integer. The result is true when at least one Emploees row took the
        /// GUID and the bound flag.
        /// </summary>
        public override bool updateBindingPnoneMode(string loginid, string guid, string DBName)
        {
            #region 绑定手机
            //根据人员id修改绑定手机状态
            string strsql = "update Emploees set RegisTer_GUID='" + EscapeSql(guid) + "',isNoteBound=1 where empID=" + SqlInteger(loginid) + ";";

            string sql = strsql;
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
            #endregion
        }

        public override bool delBindingPnoneMode(string loginid, string DBName)
        {
            // Only isNoteBound is set to NULL. RegisTer_GUID keeps its value.
            string sql = "UPDATE emploees SET isNoteBound=NULL WHERE empid=" + SqlInteger(loginid) + ";";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        public override System.Data.DataTable GetRightsGroup(string DBName, int pagesize, int page, ref int count)
        {
            // Only top-level groups (pid '') are counted and paged, ordered by Code. With page=0
            // and pagesize=15 the result is rows 1 to 15.
            string strsql = string.Format("select * from (select ROW_NUMBER() OVER(Order By Code ASC) AS rowid,limitId id,Code,VipExplain,comment,InsertTime,CodeName from XtLimit where pid='') t where rowid>={0} and rowid<={1}", page + 1, page + pagesize);
            string strCount = string.Format("select count(limitid) from XtLimit where pid=''", new object[0]);
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strCount);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
        }

        public override System.Data.DataTable GetRALMEVELRightsSetting(int page, int pagesize, ref int count, string strWhere, string DBName)
        {
            // strWhere is added as written to both the count and the page query after "where 1=1".
            // It must therefore be empty or start with " and", for example " and Pid=''", and the
            // total matches the filtered rows.
            string strCount = "select count(LimitId) from XtLimit where 1=1 " + strWhere;
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strCount);

            StringBuilder strb = new StringBuilder();
            strb.Append(string.Format("select * from (select ROW_NUMBER() OVER(Order By Code ASC) AS rowid,limitId id,Code,VipExplain,comment,InsertTime,CodeName from XtLimit where 1=1 " + strWhere + ") t where rowid>={0} and rowid<={1}", page + 1, page + pagesize));

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strb.ToString()).Tables[0];
        }

        public override bool ExistLimitGroup(string limitCode, string limitName, string DBName)
        {
            // True when any group already uses the code or the name.
            string strsql = string.Format("select count(LimitId) from XtLimit where Code='{0}' or VipExplain='{1}'", EscapeSql(limitCode), EscapeSql(limitName));
            return (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strsql) > 0;
        }

        public override bool EditLimitGroup(string LimitId, string limitCode, string limitName, string comment, string DBName)
        {
            // True when the update changed at least one row. Duplicate checks belong to
            // ExistEditLimitGroup and are not made here.
            string strSql = string.Format("UPDATE XtLimit SET code='{0}',VipExplain='{1}',comment='{2}' WHERE limitId='{3}'", EscapeSql(limitCode), EscapeSql(limitName), EscapeSql(comment), EscapeSql(LimitId));

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }

        public override bool DelLimitGroup(string id, string DBName)
        {
            string strSql = string.Format("delete from XtLimit where limitId='{0}'", EscapeSql(id));
            // UserGroupVip links are removed only after the group row was deleted. The result is
            // true even when no links existed.
            if(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0)
            {
                strSql = string.Format("delete from UserGroupVip where limitId='{0}'", EscapeSql(id));
                int i = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
                return true;
            }
            return false;
        }

        public override System.Data.DataTable GetRALMEVELMobileTreeList(string DBName)
        {
            StringBuilder strb = new StringBuilder();
            // Root nodes of ToolsHTree, with Code serving as both id and pid and CodeName as the
            // node text.
            strb.Append("select th.Code id, th.createUserId, th.Code, th.Code pid,th.CodeName text from ToolsHTree th where th.Pid=''");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strb.ToString()).Tables[0];
        }

        public override bool AddLimitGroup(string limitCode, string limitName, string comment, string DBName)
        {
            // InsertTime is DateTime.Now formatted with the current culture. After the insert,
            // CodeName and Pid are copied from the ToolsHTree node with the same Code. The result
            // reflects that copy, so it can be false even though the row was inserted.
            string strSql = string.Format("insert into XtLimit (Code,VipExplain,comment,InsertTime) values ('{0}','{1}','{2}','{3}')", EscapeSql(limitCode), EscapeSql(limitName), EscapeSql(comment), System.DateTime.Now.ToString());
            bool b = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
            if (b)
            {
                strSql = string.Format(@"UPDATE XtLimit SET XtLimit.CodeName=th.Text,XtLimit.Pid=th.Pid FROM XtLimit RIGHT JOIN ToolsHTree th ON XtLimit.Code=th.Code WHERE th.Code='{0}'", EscapeSql(limitCode));
                return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
            }
            return b;
        }

        public override bool ExistEditLimitGroup(string LimitId, string limitCode, string limitName, string DBName)
        {
            // Like ExistLimitGroup, but the group being edited does not count as a clash.
            string strSql = string.Format("select count(*) from XtLimit where (Code='{0}' or VipExplain='{1}') and LimitId<>'{2}'", EscapeSql(limitCode), EscapeSql(limitName), EscapeSql(LimitId));
            return (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql) > 0;
        }

        public override System.Data.DataTable GetRALMEVELServTreeList(string DBName)
        {
            StringBuilder strb = new StringBuilder();
            // Same shape as GetRALMEVELMobileTreeList, read from ToolsHTree1 instead.
            strb.Append("select th.Code id, th.createUserId, th.Code, th.Code pid,th.CodeName text from ToolsHTree1 th where th.Pid=''");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strb.ToString()).Tables[0];
        }

        public override System.Data.DataTable GetFastSetRightsGroup(string DBName)
        {
            StringBuilder strb = new StringBuilder();
            // Takes five XtLimit rows whose code is seven characters long. With no ORDER BY, SQL
            // Server does not define which five.
            strb.Append("select top 5 * from XtLimit where len(code)=7");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strb.ToString()).Tables[0];
        }

        public override System.Data.DataTable GetRightsByRightsGroupId(string id, string DBName)
        {
            StringBuilder strb = new StringBuilder();
            // Returns the seven-character-code rows that share the code of the given group id. A
            // group whose own code is a different length yields nothing.
            strb.Append("select * from XtLimit where code in(select Code from XtLimit where limitId='" + EscapeSql(id) + "') and len(code)=7");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strb.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取集团权限更新sql语句
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="limitType"></param>
        /// <param name="limitValue"></param>
        /// <returns></returns>
        public override string AddFastSetRightsGroup(string userid, string limitType, string limitValue)
        {
            // No database call is made here; the method only returns a filter fragment that starts
            // with " and". userid "5", limitType "3" and limitValue "9" give " and ((isnode=1 and
            // Scope='BSC' and limitId=9) or id=5 or (isnode=0 and Scope='BSC' and TypeID=3))".
            // limitType "1" is written as TypeID=0 instead.
            StringBuilder strb = new StringBuilder();
            if (string.Equals(limitType, "1"))
            {
                strb.Append(" and ((isnode=1 and Scope='BSC' and limitId=" + SqlInteger(limitValue) + ") or id=" + SqlInteger(userid) + " or (isnode=0 and Scope='BSC' and TypeID=0))");
            }
            else
            {
                strb.Append(" and ((isnode=1 and Scope='BSC' and limitId=" + SqlInteger(limitValue) + ") or id=" + SqlInteger(userid) + " or (isnode=0 and Scope='BSC' and TypeID=" + SqlInteger(limitType) + "))");
            }
            return strb.ToString();
        }

        public override int UpdateFastSetRightsGroup(string sql, string DBName)
        {
            // Runs the given SQL text unchanged and returns the helper's affected-row result.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        public override System.Data.DataTable GetRALMEVELPriceRightsList(string userid, string DBName)
        {
            StringBuilder strb = new StringBuilder();
            // One fixed base row (TypeID '0') carrying the user's emName is joined by UNION ALL
            // with the D_ExpandType rows for the user's typeid, and the result is sorted by
            // typeid.
            strb.Append("SELECT * FROM (SELECT emName,'0' TypeID,'基础数据' TypeName FROM emploees WHERE empid='" + EscapeSql(userid) + "'");
            strb.Append("UNION ALL ");
            strb.Append("SELECT HyName emName,typeid,TypeName FROM D_ExpandType WHERE typeid IN (SELECT typeid FROM emploees WHERE empid='" + EscapeSql(userid) + "')) pp ORDER BY pp.typeid ASC");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strb.ToString()).Tables[0];
        }

        private static string EscapeSql(string value)
        {
            // Doubles single quotes so the value stays inside a quoted literal: O'Brien becomes
            // O''Brien. null comes back as null, which string concatenation turns into empty
            // quotes.
            return value == null ? null : value.Replace("'", "''");
        }

        private static string SqlInteger(string value)
        {
            long number;
            // Allows surrounding whitespace and a leading sign, so " +12 " becomes "12". Null,
            // empty text, decimals and values outside the long range throw.
            if (!long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                throw new ArgumentException("Value must be an integer.", "value");
            return number.ToString(CultureInfo.InvariantCulture);
        }
    }
}
