/*
 * Provides data-access methods for product type groups, their settings, commodities, draft
 * deletion, user rights and login checks, each building SQL text and running it on the helper that
 * SQLDBManger.getDbHelper returns for the DBName given in that call. String values are embedded
 * only after EscapeSql doubles their single quotes, and ids only after SqlNumber confirms they
 * parse as a long. Much of the SQL text is fetched from StringTable by numeric key and joined
 * around these values. No state is kept between calls, but AddPtypeGroupSet relies on running its
 * delete before its insert.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text;
using System.Data.SqlClient;
using DBUtility.DBManager;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class LanriRix : BaseWEBEditionName
    {

        /// <summary>
        /// 新增商品类别
        /// </summary>
        /// <param name="ptypeCode"></param>
        /// <param name="ptypeName"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool AddPtypeGroup(string ptypeCode, string ptypeName, string comment, string DBName)
        {
            
            // ParentID is always written as 0, and LastUpdateTime is DateTime.Now rendered with
            // the current culture's default format.
            string sqlStr = "INSERT INTO PTypeGroup(PtypeCode,PtypeName,[ParentID],comment,[LastUpdateTime]) VALUES ('{0}','{1}','{2}','{3}','{4}')";
            sqlStr = string.Format(sqlStr, EscapeSql(ptypeCode), EscapeSql(ptypeName), 0, EscapeSql(comment), System.DateTime.Now.ToString());
            // True only when the helper reports at least one affected row.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlStr) > 0;

        }

        /// <summary>
        /// 修改验证编码
        /// </summary>
        /// <param name="ptypeCode"></param>
        /// <param name="ptypeName"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool EditCheckPtypeCode(string ptypeId, string ptypeCode, string ptypeName, string DBName)
        {

            // Counts other rows whose code or name matches; for example, editing id 5 with code
            // A01 while id 7 holds A01 gives a count of 1, so the method returns true to signal a
            // clash. The {3} slot is filled with an empty string.
            string sqlStr = "select count(1) from PTypeGroup where ((PtypeCode='{0}') or (PtypeName='{1}')) and id<>{2} {3}";
            sqlStr = string.Format(sqlStr, EscapeSql(ptypeCode), EscapeSql(ptypeName), SqlNumber(ptypeId), string.Empty);

            // The unboxing cast assumes GetFirstCell returns an int, which SQL Server's count(1)
            // yields.
            return (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sqlStr) > 0;

        }

        /// <summary>
        /// 更新商品类别
        /// </summary>
        /// <param name="ptypeCode"></param>
        /// <param name="ptypeName"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool EditPtypeGroup(string ptypeId, string ptypeCode, string ptypeName, string comment, string DBName)
        {

            string sqlStr = "update [PTypeGroup] set PtypeCode='{0}',PtypeName='{1}',comment='{2}' where ID={3}";
            sqlStr = string.Format(sqlStr, EscapeSql(ptypeCode), EscapeSql(ptypeName), EscapeSql(comment), SqlNumber(ptypeId));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlStr) > 0;
        }

        /// <summary>
        /// 删除商品类别
        /// </summary>
        /// <param name="ptypeId"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool  DelPtypeGroup(string ptypeId, string DBName)
        {
            // Throws if ptypeId is not a whole number, so nothing is sent to the database for a
            // bad id.
            string id = SqlNumber(ptypeId);
            // Two statements sharing the same id are joined into one batch and sent in a single
            // call.
            string sqlStr = StringTable.GetString2(61188) + id + StringTable.GetString2(16329);
            sqlStr = sqlStr + StringTable.GetString2(61291) + id + StringTable.GetString2(16329);//删除商品分配
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlStr) > 0;
        }

        /// <summary>
        /// 更新商品类别设置
        /// </summary>
        /// <param name="ptypeid"></param>
        /// <param name="commodityTypeid"></param>
        /// <returns></returns>
        public override bool AddPtypeGroupSet(string ptypeid, string commodityBtypeid, string DBName)
        {
            //新方法和01的旧数据有重复，#拼接全部Bid，全部删除后在新增===========

            ptypeid = SqlNumber(ptypeid);
            // Entries are separated by ';' with empty entries dropped, and only the text before
            // the first ',' in each entry is used.
            string[] CommidtyArr = commodityBtypeid.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            string sqlDelWhereStr = StringTable.GetString2(905079);
            string sqlAddStr = string.Format(StringTable.GetString2(905174), ptypeid, System.DateTime.Now);
            string vCommidtyBtypeid, vAddIn;
            for (int i = 0; i < CommidtyArr.Length; i++)
            {
                string t = EscapeSql(CommidtyArr[i].Split(',')[0]);
                // An entry equal to this stored value adds "or 0" to both conditions instead of a
                // Bid filter.
                if (t == StringTable.GetString2(28461))
                {
                    sqlDelWhereStr = sqlDelWhereStr + string.Format(" or {0}", 0);
                    sqlAddStr = sqlAddStr + string.Format(" or {0}", 0);
                }
                else
                {
                    // Only index 0 uses the inline like clause; if the first entry took the branch
                    // above, every later entry uses the stored fragment instead.
                    if (i == 0)
                    {
                        sqlDelWhereStr = sqlDelWhereStr + string.Format(" or Bid like '%{0}%' ", t);
                        sqlAddStr = sqlAddStr + string.Format(StringTable.GetString2(905481), t);
                    }
                    else
                    {
                        sqlDelWhereStr = sqlDelWhereStr + string.Format(StringTable.GetString2(905558), t);
                        sqlAddStr = sqlAddStr + string.Format(StringTable.GetString2(905558), t);
                    } 
                  
                }
            }
            // The insert selection is limited to rows whose Move is 0 or null and whose Ptype
            // equals the validated id.
            sqlAddStr = sqlAddStr + string.Format(" where (Move=0 or MOVE is null) and Ptype={0}", ptypeid);
            vCommidtyBtypeid = string.Format(StringTable.GetString2(905919), sqlDelWhereStr, ptypeid);
            vAddIn = string.Format(StringTable.GetString2(62408), sqlAddStr);
            // The delete runs first so the insert does not add duplicates of existing pairings;
            // the method's result depends only on the insert's count.
            int rowss = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(vCommidtyBtypeid);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(vAddIn) > 0;
        }

        /// <summary>
        /// 读账
        /// </summary>
        /// <returns></returns>
        public override DataTable GetFastCommodities(string DBName)
        {
            StringBuilder SBSql = new StringBuilder();

                // Only commodities with Active = 2 are read, and a null PriceIn is returned as 0.
                SBSql.Append("select ID, ComName,ComCode,Unit, isnull(PriceIn,0) as PriceIn,IdentifyingCode from dbo.Commodity where Active = 2");

            return SQLDBManger.getDbHelper(DBName).Query(SBSql.ToString()).Tables[0];
        }


        /// <summary>
        /// 删除商品类别设置
        /// </summary>
        /// <param name="ptypeid"></param>
        /// <param name="commodityTypeid"></param>
        /// <returns></returns>
        public override bool DelPtypeGroupSet(string ptypeId, string typeid, string DBName)
        {
            // Removes one group/type pairing; both ids must parse as longs, and {2} is filled with
            // an empty string.
            string sqlStr = "delete from [PtypeGroupSet] where Pid ={0} and Bid ={1}  {2}";
            sqlStr = string.Format(sqlStr, SqlNumber(ptypeId), SqlNumber(typeid), string.Empty);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlStr) > 0;

        }




        /// <summary>
        /// 根据单号删除草稿单
        /// </summary>
        /// <param name="nub"></param>
        /// <returns></returns>
        public override int DelCollection(string nub, string DBName)
        {
            StringBuilder StrSqlInfo = new StringBuilder();
            // The draft number is escaped but not parsed, and only an empty string follows it.
            StrSqlInfo.Append(StringTable.GetString2(62752) + EscapeSql(nub) + string.Empty);

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(StrSqlInfo.ToString());
        }

        /// <summary>
        /// 根据登陆账号删除限权
        /// </summary>
        /// <param name="LoginID"></param>
        /// <returns></returns>
        public override int DeleteUserRights(string LoginID, int Num, string DBName)
        {
            StringBuilder StrSqlInfo = new StringBuilder();
            LoginID = EscapeSql(LoginID);

            // The opening statement is the only one that embeds Num.
            StrSqlInfo.Append(StringTable.GetString2(62849) + LoginID + StringTable.GetString2(405706) + Num + StringTable.GetString2(5333));

            // Each row holds two StringTable keys, a text placed before LoginID and one placed
            // after it, producing one statement per row.
            int[,] rightsStatements =
            {
                { 62938, 16329 }, { 63037, 16329 }, { 63154, 75 }, { 63253, 75 }, { 63370, 16180 },
                { 63578, 16329 }, { 63677, 16180 }, { 63907, 16329 }, { 64012, 16329 }, { 64101, 16329 },
                { 64190, 16329 }, { 64279, 16329 }, { 64368, 16329 }, { 64457, 16329 }, { 64546, 16329 },
                { 64663, 16329 }
            };
            // GetLength(0) is the row count, 16 here, so 16 statements are appended.
            for (int k = 0; k < rightsStatements.GetLength(0); k++)
            {
                StrSqlInfo.Append(StringTable.GetString2(rightsStatements[k, 0]) + LoginID + StringTable.GetString2(rightsStatements[k, 1]));
            }

            // The closing statement embeds LoginID twice.
            StrSqlInfo.Append(StringTable.GetString2(64762) + LoginID + StringTable.GetString2(64861) + LoginID + StringTable.GetString2(22884));

            // Every statement runs in one batch, and the helper's integer result is returned
            // unchanged.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(StrSqlInfo.ToString());
        }

        /// <summary>
        /// 新建账号重复验证
        /// </summary>
        /// <param name="LoginID"></param>
        /// <returns></returns>
        public override int RepeatLoginID(string LoginID, string DBName)
        {
            StringBuilder StrSqlInfo = new StringBuilder();
            StrSqlInfo.Append(StringTable.GetString2(64890) + EscapeSql(LoginID) + StringTable.GetString2(64977));

            // Returns the number of matching rows, so 0 means the login ID is not yet in use.
            return SQLDBManger.getDbHelper(DBName).Query(StrSqlInfo.ToString()).Tables[0].Rows.Count;
        }



        /// <summary>
        /// 验证账号是否停用
        /// </summary>
        /// <param name="loginsetOrIsStop">传值: 子账号验证(mainBlackExamination)/账号停用 (IsStop)</param>
        /// <param name="LoginID">账号</param>
        /// <returns></returns>
        public override int OnlineVerificationAndRevOrStop(string loginsetOrIsStop, string LoginID, string OperationType, string DBName)
        {
            StringBuilder StrSqlInfo = new StringBuilder();
            LoginID = EscapeSql(LoginID);
            // Only these two OperationType values add SQL; any other value, or null, leaves the
            // builder empty and an empty command is still passed to the helper.
            if (!string.IsNullOrEmpty(OperationType) && OperationType == "售出单")
            {
                // mainBlackExamination selects one statement, and any other value, including
                // IsStop, selects the other.
                if (loginsetOrIsStop == "mainBlackExamination")
                { StrSqlInfo.Append(StringTable.GetString2(65051) + LoginID + StringTable.GetString2(16329)); }
                else { StrSqlInfo.Append(StringTable.GetString2(65160) + LoginID + StringTable.GetString2(16329)); }
            }
            if (!string.IsNullOrEmpty(OperationType) && OperationType == "订单单")
            {
                if (loginsetOrIsStop == "mainBlackExamination")
                { StrSqlInfo.Append(StringTable.GetString2(65288) + LoginID + StringTable.GetString2(16329)); }
                else { StrSqlInfo.Append(StringTable.GetString2(65393) + LoginID + StringTable.GetString2(16329)); }
            }
                // Runs through ExcueNoQuery, so the result is the helper's count and not a value
                // read from a row.
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(StrSqlInfo.ToString());
        }


        private static string EscapeSql(string value)
        {
            // Doubling quotes turns O'Brien into O''Brien; null passes through, and string.Format
            // then writes it as empty text.
            return value == null ? null : value.Replace("'", "''");
        }

        private static string SqlNumber(string value)
        {
            // The parsed value is discarded and the original text is returned, so " 12" passes
            // with its spaces because NumberStyles.Integer allows leading and trailing whitespace
            // and a sign; null or non-numeric input throws.
            long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
            return value;
        }

    }





}
