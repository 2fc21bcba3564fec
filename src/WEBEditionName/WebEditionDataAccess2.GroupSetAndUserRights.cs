/*
 * Builds raw SQL text and runs it through a helper that SQLDBManger.getDbHelper picks by database
 * name for each call. It covers product group assignments, a quick-order product list, collection
 * deletion and the per-login rights rows in nboUserRights2. Caller strings are either
 * quote-doubled by EscapeSqlValue and wrapped in single quotes, or checked by RequireSqlLiteral
 * and inserted bare. Most methods send one batched command and return the helper's affected count
 * or first result table; AddPtypeGroupSet sends a delete and then an insert.
 */
using System;
using System.Linq;
using System.Text;
using System.Globalization;
using DBUtility.DBManager;
using System.Data;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess2 : BaseWEBEditionName
    {
        /// <summary>
        /// 批量设置商品组
        /// </summary>
        public override bool AddPtypeGroupSet(string ptypeid, string commodityBtypeid, string DBName)
        {
            // Doubling single quotes keeps ptypeid inside the quoted literals of both statements
            // below.
            ptypeid = EscapeSqlValue(ptypeid);
            // Only the text before the first comma of an entry is used as the group id; an entry
            // with no comma is used whole, and empty entries are skipped.
            string[] arrygid = commodityBtypeid.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            string deSql = "Delete from PtypeGroupSet where ";
            string inSql = string.Format("insert into PtypeGroupSet(PtypeId,typeid,isLastData) values('{0}','30489ba1-3c57-4daf-af5b-ea00023262d9','{1}'),", ptypeid, DateTime.Now);
            for (int i = 0; i < arrygid.Length; i++)
            {
                // The id is escaped only after splitting, so for the input "abc,x;def" the ids
                // used are "abc" and "def".
                string gid = EscapeSqlValue(arrygid[i].Split(',')[0]);
                // An entry equal to the constant id also written as typeid in the inserts takes
                // this branch and writes 0 instead of its own id.
                if (gid == "30489ba1-3c57-4daf-af5b-ea00023262d9")
                {
                    deSql += string.Format("PtypeId='{0}' and ", 0);
                    inSql += string.Format("PtypeId='{0}' and ", 0);
                }
                else if (i == 0)
                {
                    deSql += string.Format("PtypeId='{0}' or ", gid);
                    inSql += string.Format("PtypeId='{0}' or ", gid);
                }
                else
                {
                    deSql += string.Format("PtypeId='{0}' or ", gid);
                    inSql += string.Format("PtypeId='{0}' or ", gid);
                }
            }
            inSql += string.Format("('{0}','30489ba1-3c57-4daf-af5b-ea00023262d9',getdate())", ptypeid);
            // The collected conditions are joined to a final typeid test on ptypeid, so entries a
            // and b give "Delete from PtypeGroupSet where PtypeId='a' or PtypeId='b' or
            // typeid='<ptypeid>'".
            string strDel = string.Format("{0} typeid='{1}'", deSql, ptypeid);
            string strIn = string.Format("insert into PtypeGroupSet(PtypeId,typeid,isLastData) select t.PtypeId,'30489ba1-3c57-4daf-af5b-ea00023262d9', t.isLastData from (select * from (values{0})) t(PtypeId,typeid,isLastData)", inSql);
            // The delete runs first as its own command, and the result is true only when the
            // insert affects at least one row.
            int del = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strDel);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strIn) > 0;
        }

        /// <summary>
        /// 快捷点菜-商品
        /// </summary>
        public override DataTable GetFastCommodities(string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // row_number ranks each product's ptypeGR rows by Price4 descending. Only products
            // whose TP1 is shorter than three characters are kept. Group names come from groups
            // with PGroupFlagTypeUse 0, Status 0, isLastData on or after 1900-01-01 and fullname
            // not '0'.
            sb.Append("select distinct p.Id,p.Bdm,p.fullname,p.unitname1,p.Price4,row_number() over(partition by p.ptypeid order by m.Price4 desc) as pric,ox.shortname AS Spno,ptypeGroupSet.GroupName as Gname FROM ptype p left join ptypeGR m on p.id=m.ptypeId left join(SELECT  ptypeGroupSet.* FROM PtypeGroupSet ptypeGroupSet LEFT JOIN PtypeGroup PtypeGroup ON PtypeGroup.Id = ptypeGroupSet.PtypeId   WHERE PtypeGroup.PGroupFlagTypeUse = 0 and ptypeGroupSet.isLastData >='1900-01-01 00:00:00' and PtypeGroup.Status =0)a on a.PtypeId=p.id left join  (SELECT ptypeGroupSet.typeid,ptypeGroupSet.PtypeId,PtypeGroup.fullname as GroupName FROM PtypeGroupSet ptypeGroupSet LEFT JOIN PtypeGroup PtypeGroup ON PtypeGroup.Id = ptypeGroupSet.PtypeId   WHERE PtypeGroup.PGroupFlagTypeUse = 0 and ptypeGroupSet.isLastData >='1900-01-01 00:00:00' and PtypeGroup.Status =0 and PtypeGroup.fullname!='0') ptypeGroupSet on ptypeGroupSet.PtypeId=p.id left join ptypemore ox on ox.ptypeid=p.id where len(p.TP1)<3  order by spno asc,Gname asc,pric desc,p.Price4 desc");
            // Only the first table of the returned set is used.
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }

        /// <summary>
        /// 删除商品组
        /// </summary>
        public override bool DelPtypeGroupSet(string ptypeId, string typeid, string DBName)
        {
            // Both values go in unquoted, so callers pass a number or a whole quoted literal such
            // as 5 or N'abc'. Anything else throws ArgumentException before any SQL runs.
            string strDel = string.Format("Delete from PtypeGroupSet where PtypeId={0} and typeid={1}", RequireSqlLiteral(ptypeId), RequireSqlLiteral(typeid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strDel) > 0;
        }

        /// <summary>
        /// 删除集合
        /// </summary>
        public override int DelCollection(string nub, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // The same literal rule applies to nub, and the raw affected-row count is returned.
            sb.Append(string.Format("{0}{1}{2}", "delete from pggr where ptypeid =", RequireSqlLiteral(nub), " "));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        /// <summary>
        /// 删除用户对订货下单权限表
        /// </summary>
        public override int DeleteUserRights(string LoginID, int Num, string DBName)
        {
            // The escaped id is reused in every statement of the batch.
            LoginID = EscapeSqlValue(LoginID);
            StringBuilder sb = new StringBuilder();
            // The statements form one batch, so the trailing and leading spaces keep them apart.
            // Num is an int and is placed without quotes.
            sb.Append("delete from nboUserRights2 where usersid='" + LoginID + "' and supplyNum=" + Num + " ");
            sb.Append("update nboUserRights2 set variable1=null where variable1='" + LoginID + "' ");
            sb.Append("update nboUserRights2 set variable2=null where variable2='" + LoginID + "' ");
            sb.Append("update nboUserRights2 set variable3=null where variable3='" + LoginID + "'");
            sb.Append(" update nboUserRights2 set variable4=null where variable4='" + LoginID + "'");
            // The sub rows are found through UserCreateSet ids converted to 36-character strings.
            // This must run before the UserCreateSet rows for this user are deleted later in the
            // batch.
            sb.Append(" delete from userCreateSetSub where userCreateSetId in (select convert(nvarchar(36), Id) from UserCreateSet where UserId='" + LoginID + "') ");
            sb.Append("update nboUserRights2 set variable7=null where variable7='" + LoginID + "' ");
            // This reads userCreateSetSub rows keyed by the login id itself, so it must come
            // before the delete of those rows further down.
            sb.Append("delete from nboUserRights2 where BtypeId in (select valueStr from userCreateSetSub where userCreateSetId='" + LoginID + "') ");
            sb.Append("update nboUserRights2 set variable9=null where variable9='" + LoginID + "' ");
            sb.Append("update nboUserRights2 set variable13=null where variable13='" + LoginID + "' ");
            sb.Append("update nboUserRights2 set variable15=null where variable15='" + LoginID + "' ");
            sb.Append("update nboUserRights2 set variable16=null where variable16='" + LoginID + "' ");
            sb.Append("update nboUserRights2 set variable31=null where variable31='" + LoginID + "' ");
            sb.Append("update nboUserRights2 set variable33=null where variable33='" + LoginID + "' ");
            sb.Append("update nboUserRights2 set variable57=null where variable57='" + LoginID + "' ");
            sb.Append("delete from userCreateSetSub where userCreateSetId='" + LoginID + "' ");
            sb.Append("delete from UserCreateSet where UserId='" + LoginID + "' ");
            // This also removes rows whose usersid starts with the login id and a comma. For login
            // u1 it matches "u1,shop" but not "u10".
            sb.Append("delete from nboUserRights2 where usersid='" + LoginID + "' or usersid like '" + LoginID + ",%'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        /// <summary>
        /// Counts rows whose usersid contains the login id anywhere, so "u1" also matches "u10" and
        /// "xu1". Any % or _ in the id acts as a LIKE wildcard.
        /// </summary>
        public override int RepeatLoginID(string LoginID, string DBName)
        {
            LoginID = EscapeSqlValue(LoginID);
            StringBuilder sb = new StringBuilder();
            sb.Append("select * from nboUserRights2 where usersid like '%" + LoginID + "%'");
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0].Rows.Count;
        }

        /// <summary>
        /// OperationType "OnlineVerification" sets variable33 and "RevOrStop" sets variable57. A
        /// loginsetOrIsStop of "是" writes 0; any other value, null included, writes 1. Any other
        /// OperationType leaves the command text empty.
        /// </summary>
        public override int OnlineVerificationAndRevOrStop(string loginsetOrIsStop, string LoginID, string OperationType, string DBName)
        {
            LoginID = EscapeSqlValue(LoginID);
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(OperationType) && OperationType.Equals("OnlineVerification"))       // 在线核算
            {
                if (loginsetOrIsStop == "是")
                {
                    // With two empty arguments the format call returns the first string unchanged.
                    sb.Append(string.Format("{0}{1}{2}", "update nboUserRights2 set variable33=0 where usersid='" + LoginID + "' ", "", ""));
                }
                else
                {
                    sb.Append(string.Format("{0}{1}{2}", "update nboUserRights2 set variable33=1 where usersid='" + LoginID + "' ", "", ""));
                }
            }
            if (!string.IsNullOrEmpty(OperationType) && OperationType.Equals("RevOrStop"))    // 反审冻结
            {
                if (loginsetOrIsStop == "是")
                {
                    sb.Append(string.Format("{0}{1}{2}", "update nboUserRights2 set variable57=0 where usersid='" + LoginID + "' ", "", ""));
                }
                else
                {
                    sb.Append(string.Format("{0}{1}{2}", "update nboUserRights2 set variable57=1 where usersid='" + LoginID + "' ", "", ""));
                }
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        /// <summary>
        /// Doubling each single quote lets the value sit inside a quoted literal. Null stays null,
        /// which concatenation then inserts as nothing.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// The value is trimmed and returned unchanged if it is a plain invariant decimal such as
        /// "-12.5"; "1,000" and "1e3" fail this test. Otherwise it must be one single-quoted
        /// literal, optionally prefixed by N. Null and everything else throw.
        /// </summary>
        private static string RequireSqlLiteral(string value)
        {
            if (value != null)
            {
                string v = value.Trim();
                decimal number;
                if (decimal.TryParse(v, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
                {
                    return v;
                }
                // Only the N is dropped, so the body starts at the opening quote.
                string body = v.StartsWith("N'", StringComparison.OrdinalIgnoreCase) ? v.Substring(1) : v;
                // Once every doubled quote pair is removed, no quote may remain inside. So
                // 'O''Brien' passes, but 'a'b' fails because it would end the literal early.
                if (body.Length >= 2 && body[0] == '\'' && body[body.Length - 1] == '\''
                    && body.Substring(1, body.Length - 2).Replace("''", "").IndexOf('\'') < 0)
                {
                    return v;
                }
            }
            throw new ArgumentException("Value must be a single SQL literal.");
        }
    }
}
