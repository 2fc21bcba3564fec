/*
 * Reads and writes product-category rows (B_Btypegroup with typetype '商品类别'), their links to Btype
 * codes in B_PtypeGroupSet, B_LimitPtypeGroupSet settings and several login tables. Each method
 * builds SQL text, embeds string arguments after passing them through EscapeSqlLiteral or
 * ToSqlLiteralList, and runs it on the helper that SQLDBManger.getDbHelper returns for DBName. The
 * paging readers run a count query first to fill the ref count, then fetch one page by ROW_NUMBER.
 * The two Check methods are separate from AddPtypeGroup and EditPtypeGroup, so a caller looks for
 * duplicates before writing.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Text;
using System.Data.SqlClient;
using zlib;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionRepository : BaseWEBEditionName
    {
        /// <summary>
        /// 商品客户折扣保存
        /// </summary>
        /// <param name="LimitValue"></param>
        /// <param name="LimitId"></param>
        /// <param name="Sort"></param>
        /// <param name="LimitType"></param>
        /// <param name="DBName"></param>
        public override bool UpdateLimitGroupSet(string LimitValue, string LimitId, string Sort, string LimitType, string DBName)
        {
            // Every row whose LimitType matches is updated, not just one; the result is true when
            // the helper reports more than zero affected rows.
            string strSql = string.Format("update B_LimitPtypeGroupSet set LimitValue='{0}',LimitId='{1}',Sort='{2}' where LimitType='{3}'", EscapeSqlLiteral(LimitValue), EscapeSqlLiteral(LimitId), EscapeSqlLiteral(Sort), EscapeSqlLiteral(LimitType));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }
        /// <summary>
        /// 商品客户折扣保存体验版专用
        /// </summary>
        /// <param name="LimitValue"></param>
        /// <param name="LimitId"></param>
        /// <param name="LimitType"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool UpdateLimitGroupSetList(string LimitValue, string LimitId, string LimitType, string DBName)
        {
            // LimitType is a comma list; full-width commas are normalised first, then each comma
            // becomes a quote-comma-quote, e.g. "A，B" turns into "A','B" and, after the next line,
            // "'A','B'" for the IN list. Escaping runs before the split, so it applies to the
            // whole list text.
            string temp = EscapeSqlLiteral(LimitType).Replace("，", ",").Replace(",", "','");
            temp = "'" + temp + "'";
            string strSql = string.Format("update B_LimitPtypeGroupSet set LimitValue='{0}',LimitId='{1}' where LimitType in ({2})", EscapeSqlLiteral(LimitValue), EscapeSqlLiteral(LimitId), temp);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }
        /// <summary>
        /// 获取商品类别
        /// </summary>
        public override DataTable GetPtypeGroup(int pagesize, int page, ref int count, string DBName)
        {
            string strCount = "select count(1) from B_Btypegroup where typetype='商品类别'";
            // The count uses the same filter as the page query below, so the caller's total
            // matches the rows that paging walks through.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strCount);          
            // page is used as a row offset, not a page number: page=20, pagesize=10 selects rn 21
            // to 30, ordered by Comment and then Sort.
            string strSql = string.Format("select c.* from (select ROW_NUMBER() OVER(order by Comment,Sort asc) AS rn,* from B_Btypegroup where typetype='商品类别') c where c.rn between {0} and {1}", (page + 1), page + pagesize);
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }
        /// <summary>
        /// 获取商品类别关联表
        /// </summary>
        /// <param name="PtypeCode"></param>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <param name="count"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetPtypeGroupSet(string PtypeCode, int pagesize, int page, ref int count, string DBName)
        {
            PtypeCode = EscapeSqlLiteral(PtypeCode);
            string strCount = string.Format(@"select count(1)
                                          from B_PtypeGroupSet a left join Btype b on a.BtypeCode=b.BtypeCode
                                          left join B_Btypegroup c on a.Ptypeid=c.typeid 
                                          where a.Ptypeid='{0}'", PtypeCode);
            // Count and page query share the same joins and Ptypeid filter, so count covers
            // exactly the rows the pages can return.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strCount);
            // {2} is the escaped PtypeCode, matched against Ptypeid; rows are numbered by a.Id,
            // and page is a row offset as in GetPtypeGroup.
            string strSql = string.Format(@"select c.* from (select ROW_NUMBER() OVER(order by a.Id asc) AS rn,a.Id,b.BtypeName,c.TypeName,c.typeid
                                          from B_PtypeGroupSet a left join Btype b on a.BtypeCode=b.BtypeCode
                                          left join B_Btypegroup c on a.Ptypeid=c.typeid 
                                          where a.Ptypeid='{2}') c where  c.rn between {0} and {1}", (page + 1), page + pagesize, PtypeCode);
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }
        /// <summary>
        /// 判断商品类型代码是否已经存在
        /// </summary>
        public override bool InsertCheckPtypeCode(string ptypeCode, string ptypeName, string DBName)
        {
            // A row counts as existing only when both code and name match under the '商品类别' type;
            // the same code with another name is not found.
            string sqlCheckLoginId = "select count(1) from B_Btypegroup where typecode='" + EscapeSqlLiteral(ptypeCode)
                                   + "' and typetype='商品类别' and typename='" + EscapeSqlLiteral(ptypeName)
                                   + "'";
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCheckLoginId)) > 0;
        }
        /// <summary>
        /// 添加商品类型信息
        /// </summary>
        public override bool AddPtypeGroup(string ptypeCode, string ptypeName, string comment, string DBName)
        {
            // New categories get fixed values: empty parent, isleaf 0 (the {2} slot is filled with
            // 0), grade 0, yn 1, creater '0'; created is DateTime.Now as text in the current
            // culture's format.
            string strSql = string.Format(@"
                insert into B_Btypegroup(typecode,typename,typetype,parent,isleaf,grade,issystem,state,comment,yn,creater,created,modifier,modified) 
                values('{0}','{1}','商品类别','',{2},0,0,0,'{3}',1,'0','{4}','','')
            ", EscapeSqlLiteral(ptypeCode), EscapeSqlLiteral(ptypeName), 0, EscapeSqlLiteral(comment), DateTime.Now.ToString());
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }
        /// <summary>
        /// 判断商品类型代码是否已经存在编辑
        /// </summary>
        public override bool EditCheckPtypeCode(string ptypeId, string ptypeCode, string ptypeName, string DBName)
        {
            // Same test as InsertCheckPtypeCode, but the row being edited is excluded by typeId,
            // so keeping its own code and name is not counted as a duplicate.
            string sqlCheckLoginId = "select count(1) from B_Btypegroup where typecode='" + EscapeSqlLiteral(ptypeCode)
                                   + "' and typetype='商品类别' and typename='" + EscapeSqlLiteral(ptypeName)
                                   + "' and typeId<>'" + EscapeSqlLiteral(ptypeId) + "'";
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlCheckLoginId)) > 0;
        }
        /// <summary>
        /// 编辑商品类型
        /// </summary>
        public override bool EditPtypeGroup(string ptypeId, string ptypeCode, string ptypeName, string comment, string DBName)
        {
            // Only code, name and comment change; type, parent and the other columns stay as they
            // were.
            string strSql = string.Format(@"
                update B_Btypegroup set typecode='{0}',typename='{1}',comment='{2}' where typeId='{3}'", EscapeSqlLiteral(ptypeCode), EscapeSqlLiteral(ptypeName), EscapeSqlLiteral(comment), EscapeSqlLiteral(ptypeId));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }
        /// <summary>
        /// 删除商品类型
        /// </summary>
        public override bool DelPtypeGroup(string ptypeId, string DBName)
        {
            // ptypeId may hold several ids separated by commas; both deletes below use the same
            // quoted list.
            string idList = ToSqlLiteralList(ptypeId);
            string strSql = "delete from B_Btypegroup where typeid in (" + idList + ")";
            // Categories and their link rows go in one batch, so the links of a removed category
            // are removed with it.
            strSql += ";delete from B_PtypeGroupSet where Ptypeid in (" + idList + ")";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }
        /// <summary>
        /// 添加商品类型关联信息
        /// </summary>
        public override bool AddPtypeGroupSet(string ptypeid, string commodityBtypeid, string DBName)
        {
            ptypeid = EscapeSqlLiteral(ptypeid);
            string insertString = commodityBtypeid;
            // Only the text before the first comma of each ';'-separated item is used as the
            // partner code (an item without a comma is the code itself); empty items are skipped.
            string[] ins = insertString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            // The WHERE clauses start with 1=1 so the loop can append conditions with " and" or "
            // or" without a first-item case for the keyword.
            string sqlDel = "delete from B_PtypeGroupSet where 1=1";
            string sqlIns = string.Format("select BtypeCode,'{0}','1','{1}' from Btype where 1=1", ptypeid, DateTime.Now);
            string strSqlOne;
            string strSqlTwo;
            // 遍历要插入的数据
            for (int i = 0; i < ins.Length; i++)
            {
                string typecode = EscapeSqlLiteral(ins[i].Split(',')[0]);
                // This one item value is compared after escaping and adds a BtypeCode<>0 condition
                // instead of an equality test; it also opens the parenthesis.
                if (typecode == "00=")
                {
                    sqlDel += string.Format(" and (BtypeCode<>{0}", 0);
                    sqlIns += string.Format(" and (BtypeCode<>{0}", 0);
                }
                else
                {
                    if (i == 0)
                    {
                        sqlDel += string.Format(" and (BtypeCode='{0}'", typecode);
                        sqlIns += string.Format(" and (BtypeCode='{0}'", typecode);
                    }
                    else
                    {
                        sqlDel += string.Format(" or BtypeCode='{0}'", typecode);
                        sqlIns += string.Format(" or BtypeCode='{0}'", typecode);
                    }
                }
            }
            // The union adds every Btype code not yet linked to this Ptypeid, so the insert links
            // the listed codes plus all unlinked ones.
            sqlIns += string.Format(") union select p.BtypeCode as BtypeCode,'{0}',1,getdate() from Btype p"
                + " where p.BtypeCode not in(select BtypeCode from B_PtypeGroupSet where Ptypeid='{0}')", ptypeid);
            strSqlOne = string.Format("{0}) and Ptypeid='{1}'", sqlDel, ptypeid);
            strSqlTwo = string.Format("insert into B_PtypeGroupSet (BtypeCode,Ptypeid,modifier,modified) {0}", sqlIns);
            // The delete runs first, so the listed codes lose their old links before the insert
            // re-adds them; only the insert's affected count decides the return value.
            int a = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlOne);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSqlTwo) > 0;
        }
        /// <summary>
        /// 获取快捷商品
        /// </summary>
        /// <returns></returns>
        public override DataTable GetFastCommodities(string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Returns the single column commodityBtypeid for QuickTab rows whose proceed is '销售'.
            sb.Append("select commodityBtypeid from QuickTab where proceed='销售'");
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        /// <summary>
        /// 删除单条商品类型关联信息
        /// </summary>
        public override bool DelPtypeGroupSet(string ptypeId, string typeid, string DBName)
        {
            // Removes one link, identified by both category id and Btype code; other links of the
            // category stay.
            string strSql = string.Format(@"delete from B_PtypeGroupSet where Ptypeid ='{0}' and BtypeCode='{1}'", EscapeSqlLiteral(ptypeId), EscapeSqlLiteral(typeid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }
        /// <summary>
        /// 删除账号权限
        /// </summary>
        public override int DeleteUserRights(string LoginID, int Num, string DBName)
        {
            LoginID = EscapeSqlLiteral(LoginID);
            StringBuilder sb = new StringBuilder();
            // Num limits only this first delete; the later statements remove every row for the
            // login.
            sb.Append("delete from B_LoginRights where LoginId='" + LoginID + "' limit " + Num + "");
            sb.Append("delete from  B_LoginShop where LoginId='" + LoginID + "'");
            sb.Append("delete from B_LoginSlipEx where LoginId='" + LoginID + "'");
            sb.Append("delete from B_LoginSlipSet where LoginId='" + LoginID + "'");
            sb.Append("delete from B_LoginSlipSetEx where LoginId='" + LoginID + "'");
            sb.Append("delete from B_LoginSlipSetOrderType where LoginId='" + LoginID + "'");
            sb.Append("delete from B_LoginSlipSetReportShow where LoginId='" + LoginID + "'");
            sb.Append("delete from B_LoginSlipSetWH where LoginId='" + LoginID + "'");
            sb.Append("delete from B_LoginSlipSetWHB where LoginId='" + LoginID + "'");
            sb.Append("delete from B_LoginSlipSetFI where LoginId='" + LoginID + "'");

            sb.Append("delete from B_LoginRightsModel where LoginId='" + LoginID + "'");
            sb.Append("delete from B_LoginRightsFunctionModel where LoginId='" + LoginID + "'");
            sb.Append("delete from B_LoginRightsReport where LoginId='" + LoginID + "'");
            sb.Append("delete from B_LoginRightsCompellInfo where LoginId='" + LoginID + "'");
            sb.Append("delete from B_LoginRightsMemory where LoginId='" + LoginID + "'");
            // The B_Login row itself is deleted only when yn=0; any row that remains is marked
            // op=2 by the next statement.
            sb.Append("delete from B_Login where LoginId='" + LoginID + "' and yn=0");
            sb.Append("update B_Login set op=2 where LoginId='" + LoginID + "'");

            // All statements are sent as one text; the return value is whatever the helper reports
            // for that batch.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        /// <summary>
        /// 判断是否重名
        /// </summary>
        /// <param name="LoginID"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int RepeatLoginID(string LoginID, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Only rows with op=0 and yn=1 count as a clash, so logins marked op=2 by
            // DeleteUserRights are not seen; all matching rows are loaded just to count them.
            sb.Append("select * from B_Login  where LoginID='" + EscapeSqlLiteral(LoginID) + "' and op=0 and yn=1");
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0].Rows.Count;
        }
        /// <summary>
        /// 在线人数验证
        /// </summary>
        /// <param name="loginsetOrIsStop"></param>
        /// <returns></returns>
        public override int OnlineVerificationAndRevOrStop(string loginsetOrIsStop, string LoginID, string OperationType, string DBName)
        {
            LoginID = EscapeSqlLiteral(LoginID);
            StringBuilder sb = new StringBuilder();
            // '单次权限' and '关闭后锁定' produce the same update: '拒绝' sets op=2, any other value sets
            // op=0.
            if (!string.IsNullOrEmpty(OperationType) && OperationType == "单次权限")
            {
                if (loginsetOrIsStop == "拒绝")
                {
                    sb.Append("update B_Login set op=2 where LoginId='" + LoginID + "'");
                }else
                    sb.Append("update B_Login set op=0 where LoginId='" + LoginID + "'");
            }
            if (!string.IsNullOrEmpty(OperationType) && OperationType == "关闭后锁定")
            {
                if (loginsetOrIsStop == "拒绝")
                {
                    sb.Append("update B_Login set op=2 where LoginId='" + LoginID + "'");
                }
                else
                    sb.Append("update B_Login set op=0 where LoginId='" + LoginID + "'");               
            }
            // For any other OperationType nothing is appended, and the helper receives an empty
            // string.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        /// <summary>
        /// Turns a comma list into quoted, escaped SQL literals for an IN clause.
        /// </summary>
        private static string ToSqlLiteralList(string values)
        {
            // Null counts as empty, and empty items are dropped: "3, 5,," gives "'3','5'".
            string[] items = (values ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = "'" + EscapeSqlLiteral(items[i].Trim()) + "'";
            }
            return string.Join(",", items);
        }
    }
}
