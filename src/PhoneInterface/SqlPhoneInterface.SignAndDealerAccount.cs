/*
 * Builds T-SQL text for phone-side lists and reports: photos, bills by sign type, a customer bill
 * list, customer notes, and two dealer summaries. Each runs on the database named by DbName
 * through DBManager.SQLDBManger.getDbHelper. Each method turns non-empty arguments into " and ..."
 * clauses after a base condition such as "where 1=1", so any filter can be added or left out on
 * its own. Quoted argument values pass through SqlQuote first. The two dealer reports also read
 * the BNum member, and otherwise no state is shared between calls.
 */
using System;
using System.Data;
using System.Text;

namespace DBUtility.PhoneInterface
{
    public partial class SqlPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a T-SQL '...' literal, e.g.
        /// O'Neil becomes O''Neil; null stays null, which string.Concat then treats as an empty
        /// string.
        /// </summary>
        private static string SqlQuote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取照片列表
        /// </summary>
        /// <param name="DbName">数据库名称</param>
        /// <param name="bdate">起始日期</param>
        /// <param name="edate">结束日期</param>
        /// <param name="imagetype">类别</param>
        /// <param name="userid">操作人ID</param>
        /// <param name="btypeid">客户ID</param>
        /// <returns></returns>
        public override DataTable GetPhotoList(string DbName, string bdate, string edate, string imagetype, string userid, string btypeid, string sortid)
        {
            DataTable UnitTable = new DataTable();
            string sql = "";
            string Jistr = "";
            string whtrDate = "";
            // bdate, edate, btypeid, userid and imagetype are trimmed before testing, so none may
            // be null; a blank or whitespace-only value drops its filter.
            if (string.IsNullOrEmpty(bdate.Trim()) == false || string.IsNullOrEmpty(edate.Trim()) == false)
            {
                // Style 20 turns rdate into a 'yyyy-mm-dd' string, so the bounds are compared as
                // text and must use the same format; either bound may be given alone.
                whtrDate = (bdate.Trim() != "" ? string.Concat(" and Convert(varchar(10),Gallery.rdate,20) >= '", SqlQuote(bdate), "'") : "") + (edate.Trim() != "" ? string.Concat(" and Convert(varchar(10),Gallery.rdate,20) <= '", SqlQuote(edate), "'") : "");
            }
            if (string.IsNullOrEmpty(btypeid.Trim()) == false)
            {
                whtrDate = string.Concat(whtrDate, " and Gallery.Btypeid='", SqlQuote(btypeid), "'");
            }
            if (string.IsNullOrEmpty(userid.Trim()) == false)
            {
                whtrDate = string.Concat(whtrDate, " and Gallery.userid='", SqlQuote(userid), "'");
            }
            if (string.IsNullOrEmpty(imagetype.Trim()) == false)
            {
                // The image type filters on rbillid; all clauses are ANDed, so putting Jistr
                // before the other filters does not change the result.
                Jistr = string.Concat(" and Gallery.rbillid='", SqlQuote(imagetype), "'");
            }
            // Each row's path joins the stored folder, the row ID, an underscore, the sort value
            // and '.jpg', e.g. ID 15 with sort '2' gives '...15_2.jpg'; newest rows come first by
            // descending id.
            sql = string.Concat("Select Gallery.path+Convert(varchar(30),Gallery.ID)+'_'+Gallery.sort+'.jpg' as path from Gallery where 1=1  ", Jistr, whtrDate, "  order by Gallery.id Desc");

            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sql, UnitTable);
        }

        /// <summary>
        /// 根据单据性质获boss单据列表
        /// </summary>
        /// <param name="DbName">数据库名称</param>
        /// <param name="strWhere">筛选条件</param>
        /// <param name="SignType">Taking-收货 Gather-出货单</param>
        /// <returns>数据集列表</returns>
        public override DataSet GetListBySignType(string DbName, string strWhere, string SignType)
        {
            string whereSimpleTable = "";
            // string.Equals is case-sensitive, so only exactly "Taking" or "Gather" selects a
            // source table.
            if (string.Equals(SignType, "Taking"))
            {
                whereSimpleTable = " ygendTaking  ";
            }
            else if (string.Equals(SignType, "Gather"))
            {
                whereSimpleTable = " ygendShipping  ";
            }
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  ");
            // Each inline "--" SQL comment ends with \n so the text appended after it is not
            // commented out.
            strSql.Append("tbTaking.fitemid AS ID,              --编号       \n");
            strSql.Append("tbTaking.ExplainStr AS EName         --名称       \n from " + whereSimpleTable + " as tbTaking ");
            // strWhere is appended unquoted and unescaped, so it must be a complete SQL condition;
            // it must not be null because Trim is called on it.
            if (string.IsNullOrEmpty(strWhere.Trim()) == false)
            {
                strSql.Append(" where " + strWhere);
            }
            strSql.Append(" order by fitemid ");

            return DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
        }

        /// <summary>
        /// 客户业务员综合报表（客户月对账单）
        /// </summary>
        public override DataTable GetBtypeSignData(string DbName, string BeginTime, string EndTime, string EtypeId, string BtypeId, string loginid)
        {
            DataTable UnitTable = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string whereSQL = "";
            string userTable = "";
            string etypeid = "";
            // With a login, the query is tied to user rows labelled with loginid as ETypeID. If
            // EtypeId equals loginid, rows for loginid or its mapped AUserID are used. If it
            // differs, only the mapped AUserID is used. If EtypeId is empty, the ETypeD row for
            // loginid is used.
            if (string.IsNullOrEmpty(loginid) == false)
            {
                if (string.IsNullOrEmpty(EtypeId) == false)
                {
                    if (string.Equals(EtypeId, loginid))
                    {
                        etypeid = string.Concat("(select top 1  AUserID as ETypeID from ETypeDForKind where ETypeID='", SqlQuote(EtypeId), "')");
                        userTable = string.Concat(new string[] { "(select *,'", SqlQuote(loginid), "' as ETypeID from UserDefine where UserID='", SqlQuote(loginid), "' or UserID=", etypeid, ")" });
                    }
                    else
                    {
                        etypeid = string.Concat("(select top 1  AUserID as ETypeID from ETypeDForKind where ETypeID='", SqlQuote(EtypeId), "')");
                        userTable = string.Concat(new string[] { "(select *,'", SqlQuote(loginid), "' as ETypeID from UserDefine where UserID=", etypeid, ")" });
                    }
                }
                else
                {
                    userTable = string.Concat(new string[] { "(select *,'", SqlQuote(loginid), "' as ETypeID from ETypeD where EtypeID='", SqlQuote(loginid), "'", etypeid, ")" });
                }
            }
            if (string.IsNullOrEmpty(loginid) == false)
            {
                // Adds only a no-op condition; a non-empty BtypeId is what actually narrows the
                // rows.
                whereSQL = whereSQL + " and 1=1 ";
            }
            if (string.IsNullOrEmpty(BtypeId) == false)
            {
                whereSQL = whereSQL + (" and btpyeid='" + SqlQuote(BtypeId) + "'");
            }
            // XD reports the entry platform: bPlatform 1 gives '电脑' and any other value gives
            // '手机'.
            strSql.Append("	SELECT case when bPlatform=1 THEN '电脑' ELSE '手机' END as XD, tbtaking.ID as BillNumberId, tbtaking.Comment as BillName, CONVERT(VARCHAR(10),tbtaking.BillDate,120) AS DDate \n");
            strSql.Append("    FROM dbo.tbStorageR as tbtaking left join tbPeriodDForKind on tbtaking.PeriodID=tbPeriodDForKind.PeriodID \n");
            // BillDate is converted with style 120 to 'yyyy-mm-dd hh:mi:ss' text before the string
            // BETWEEN. A date-only EndTime such as 'yyyy-mm-dd' therefore leaves out later times
            // on that day. Only bills whose period has IsCreate=1 are kept.
            strSql.Append(string.Concat(new string[] { "    where tbPeriodDForKind.IsCreate=1 and Convert(varchar(20),tbtaking.BillDate,120) between '", SqlQuote(BeginTime), "' and '", SqlQuote(EndTime), "'", whereSQL, userTable, " \n" }));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), UnitTable);
        }

        /// <summary>
        /// 查看客户备注
        /// </summary>
        public override DataTable LookBTypeNote(string DbName, string LoginID, string BTypeID, string BeginDate, string EndDate, string State, string UserID)
        {
            DataTable UnitTable = new DataTable();
            string sql1 = "";
            // ToString is called on each argument, so none may be null; an empty string skips its
            // filter.
            if (BTypeID.ToString() != "")
            {
                sql1 = string.Concat(sql1, " and BTypeID='", SqlQuote(BTypeID), "' ");
            }
            if (UserID.ToString() != "")
            {
                sql1 = string.Concat(sql1, " and t.UserID='", SqlQuote(UserID), "' ");
            }
            // The bill-date range is added whenever BeginDate is non-empty, with EndDate used as
            // the upper bound.
            if (BeginDate.ToString() != "")
            {
                sql1 = string.Concat(new string[]
				{
					sql1,
					" and t.billdate between '",
					SqlQuote(BeginDate),
					"' and '",
					SqlQuote(EndDate),
					"' "
				});
            }
            if (State.ToString() != "")
            {
                sql1 = string.Concat(sql1, " and bstate='", SqlQuote(State), "' ");
            }
            // Sums rmbys per comment, rdate, user and state; daxie is UDF_ConvertM of that sum.
            // Grouping uses the full rdate while only its date part is shown, so one day can yield
            // several rows.
            string sql = "select t.Comment,CONVERT(VARCHAR(10),t.rdate,120) as billdate,sum(rmbys) rmb,t.UserName, dbo.UDF_ConvertM(sum(rmbys)) as daxie   from tbRP t left join tbExplain on t.exPlain=tbExplain.ExplainID where 1=1 " + sql1 + " group by t.Comment,t.rdate,t.userName,bstate order by t.rdate desc";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sql, UnitTable);
        }

        /// <summary>
        /// 经销商进销存汇总报表
        /// </summary>
        public override DataTable GetDealersBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId)
        {
            DataTable UnitTable = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string userSQL = "";
            string userSQL1 = "";
            // In both branches the user filters end up as the no-op " and 1=1 " or empty text.
            if (string.Equals(UserId, "00000000"))
            {
                userSQL = " and 1=1 ";
                userSQL1 = "";
            }
            else
            {
                if (string.Equals(BNum, "0"))
                {
                    userSQL = " and 1=1 ";
                    userSQL1 = "";
                }
            }
            // Most report columns are the constants 0 or null; only the customer, area and tbFF
            // fields are read from tables.
            strSql.Append("SELECT 0 as FG,tbBtypeD.BTypeName,ISNULL(v1,tbBtypeD.SortNo) AS SortNo, \n");
            strSql.Append("tbPD.PDName,tbBtypeD.BTypeID,tbBtypeD.telfax,tbBtypeD.[address],0 as SumQTY,  0 AS BCYE,tbBtypeD.balance, \n");
            strSql.Append("tbBtypeD.telfax ,0 as cjqty,0 as cjbcye ,0 as cjpbcye,0 as cjhtbcye ,0 as cjbcysye ,0 as skze , 0 as skc, 0 as pbcye \n");
            strSql.Append(",0  as czll ,0 as cjll,null as v1,null as v2 , 0 as blqty,null as fdate, 0  as cjblqty  \n"
                + ",0 as t7  ,0 as cjt7,0 as t15  ,0 as cjt15 ,0 as t30  ,0 as cjt30,0 as t45  ,0 as cjt45,0 as t60  ,0 as cjt60,0 as t99  ,0 as cjt99 \n"
                + " ,tbBtypeD.BTypeID SSCID\n"
                + ",case when ISNULL(tbFF.FR2,0)=0 then 0 else ISNULL(tbFF.FR2,0) end  as shthqty \n"
                + ",case when ISNULL(cjtbFF.FR2,0)=0 then 0 else ISNULL(cjtbFF.FR2,0) end as cjshthqty \n"
                + " , tbBtypeD.PDID,ztemp.bfilter1 \n"
                + "  from ztemp,tbBtypeD left join tbPD on tbBtypeD.pdid=tbPD.pdid \n"
                + " left join tbFF on tbBtypeD.BTypeID=tbFF.BTypeID \n"
                + " left join tbFF  as cjtbFF on tbBtypeD.BTypeID=cjtbFF.BTypeID \n");
            strSql.Append(string.Concat(" where 1=1 and isnull(ETypeName,'')<>'' ", userSQL, "  \n"));
            // A customer is kept if its ID starts with BTypeID_ or its SortNo is at least j, and
            // SortNo is above zero. For example, with BTypeID_ '0001' and j 5, ID '000102' with
            // SortNo 1 is kept, and so is ID '0002' with SortNo 7.
            strSql.Append(string.Concat(new object[] { " and (tbBtypeD.BTypeID like '", SqlQuote(BTypeID_), "%' or tbBtypeD.SortNo>=", j, ") and (tbBtypeD.SortNo > 0) ", userSQL1, " \n" }));
            // The subquery also requires the ID in tbBTypeDForKind; it refers to the outer
            // tbBtypeD.SortNo, so it is evaluated per customer row.
            strSql.Append(string.Concat(new object[] { " and tbBtypeD.BTypeID in (select BTypeID from tbBTypeDForKind where BTypeID like '", SqlQuote(BTypeID_), "%' or tbBtypeD.SortNo>=", j, ") \n" }));
            // The exact BTypeID_ match sorts first, then other IDs with that prefix, then the rest
            // by SortNo.
            strSql.Append(string.Concat(new string[] { " order by case when tbBtypeD.BTypeID='", SqlQuote(BTypeID_), "' then 0 else 1 end,case when tbBtypeD.BTypeID like '", SqlQuote(BTypeID_), "%' then 0 else 1 end,SortNo \n" }));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), UnitTable);
        }

        /// <summary>
        /// 获取进销存汇总报表
        /// </summary>
        public override DataTable GetDealersBTypeAPTotalLinearReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId)
        {
            DataTable UnitTable = new DataTable();
            StringBuilder strSql = new StringBuilder();
            string userSQLForTjNum = "";
            string userSQL = "";
            string userSQL1 = "";
            string userSQLForTD = "";

            // BTypeID_ "0" means all customers; any other value limits the subquery to that exact
            // BtypeID.
            if (string.Equals(BTypeID_, "0"))
            {
                userSQLForTjNum = " and 1=1 ";
            }
            else
            {
                userSQLForTjNum = " and BtypeID='" + SqlQuote(BTypeID_) + "'";
            }
            if (string.Equals(UserId, "00000000"))//用户ID
            {
                userSQL = " and 1=1 ";
                userSQL1 = "";
            }
            if (string.Equals(BNum, "0"))
            {
                userSQL = " and 1=1 ";
                userSQL1 = "";
            }

            strSql.Append("SELECT 0 as FG,tbBtypeD.BTypeName,ISNULL(v1,tbBtypeD.SortNo) AS SortNo, \n");
            strSql.Append("tbPD.PDName,tbBtypeD.BTypeID,tbBtypeD.telfax,tbBtypeD.[address],0 as SumQTY,  0 AS BCYE,tbBtypeD.balance, \n"
                + " tbBtypeD.telfax , 0 as cjqty, 0 as cjbcye ,0 as cjpbcye,0 as cjhtbcye ,0 as cjbcysye ,"
                + " 0 as skze , 0 as skc, 0 as pbcye \n");
            strSql.Append(",0  as czll ,0 as cjll,null as v1,null as v2 ,0 as blqty,null as fdate, 0  as cjblqty  \n"
                + ",0 as t7  ,0 as cjt7,0 as t15  ,0 as cjt15 , \n"
                + " 0 as t30  ,0 as cjt30,0 as t45  ,0 as cjt45,0 as t60  ,0 as cjt60,0 as t99  ,0 as cjt99 \n"
                + " ,tbBtypeD.BTypeID SSCID \n"
                + ",case when ISNULL(tbFF.FR2,0)=0 then 0 else ISNULL(tbFF.FR2,0) end  as shthqty \n"
                + ",case when ISNULL(cjtbFF.FR2,0)=0 then 0 else ISNULL(cjtbFF.FR2,0) end as cjshthqty \n"
                + " , tbBtypeD.PDID,ztemp.bfilter1 \n");
            // The comma join with ztemp repeats every customer row once per ztemp row and supplies
            // the bfilter1 column.
            strSql.Append(" from ztemp,tbBtypeD \n"
                + " left join tbPD on tbBtypeD.pdid=tbPD.pdid \n"
                + " left join tbFF on tbBtypeD.BTypeID=tbFF.BTypeID \n"
                + " left join tbFF  as cjtbFF on tbBtypeD.BTypeID=cjtbFF.BTypeID \n");
            strSql.Append(string.Concat(" where 1=1 and isnull(ETypeName,'')<>'' ", userSQL, "  \n"));
            strSql.Append(string.Concat(" and (tbBtypeD.SortNo > 0) ", userSQL1, " \n"));
            // Keeps only customers whose bFilter1 is even, e.g. 4 passes and 3 does not.
            strSql.Append(" and (tbBtypeD.bFilter1 % 2 = 0) \n");
            strSql.Append(string.Concat(" and tbBtypeD.BTypeID in (select BTypeID from tbBtypeD where 1=1 ", userSQLForTjNum, userSQLForTD, ") \n"));

            // Returns the table produced by the helper's sql_table for this database.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), UnitTable);
        }
    }
}
