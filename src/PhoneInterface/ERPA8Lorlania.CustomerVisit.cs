/*
 * Builds SQL Server text for a phone client's customer-visit screens, runs it against the database
 * named by DbName, and returns each result as a DataTable. Every method puts its string arguments
 * through EscapeSqlLiteral and then splices them straight into the SQL text. Each call gets a
 * fresh helper from SQLDBManger.getDbHelper(DbName) at every step. The customer list first asks
 * for the caller's store position and picks one of two query shapes from the answer. The other
 * methods run a single batch or a stored procedure, and the customer-detail method serializes its
 * callers on a static lock while it creates, alters, runs and drops a shared procedure.
 */
using System;
using System.Data;
using System.Text;
using DBUtility.DBManager;
using Model;
using System.Data.SQLite;
using Aspose.Cells;
using System.Net.Sockets;
using System.Timers;
using System.Security.Cryptography;
using Newtonsoft.Json;
namespace DBUtility.PhoneInterface
{
    public partial class ERPA8Lorlania : BasePhoneInterface
    {
        /// <summary>
        /// Returns one row per customer in t_jbbtype that matches Condition. Each row carries that
        /// customer's most recent t_Visit details, picked by the highest AutoID, together with
        /// contact, staff and letter columns. ConditionType chooses the WHERE clause. The
        /// store-position lookup then decides how BelongUserFlag is worked out.
        /// </summary>
        public override DataTable GetWeiBTypeVisitList(string DbName, string LoginID, string ConditionType, string Condition)
        {
            string strWhere = "";
            StringBuilder strSql = new StringBuilder();

            DataTable dt = new DataTable();
            // LoginID and Condition are escaped once here, so every later concatenation below
            // reuses the escaped text rather than the raw arguments.
            LoginID = EscapeSqlLiteral(LoginID);
            Condition = EscapeSqlLiteral(Condition);
            // "BillNum" is a fuzzy search: the same Condition is wrapped in %...% and tried
            // against name, id, contact and phone with OR. For example, Condition "13" matches any
            // customer whose Tel contains "13". The other four types below each compare one column
            // for exact equality.
            if (ConditionType == "BillNum")
            {
                string[] sqlArray ={"(Btypename LIKE '%", Condition,
                                       "%' or Btypeid LIKE '%", Condition,
                                       "%' or Contacter like '%", Condition,
                                       "%' or Tel like '%", Condition, "%') "};
                strWhere = string.Concat(sqlArray);

            }
            else if (ConditionType == "HandAdd")//手工录入
            {
                strWhere = string.Format(" Btypeid='{0}'", Condition);
            }
            else if (ConditionType == "Btypename")//客户
            {
                strWhere = string.Format(" Btypename='{0}'", Condition);
            }
            else if (ConditionType == "Contacter")//联系人
            {
                strWhere = string.Format(" Contacter='{0}'", Condition);
            }
            else if (ConditionType == "Tel")//电话
            {
                strWhere = string.Format(" Tel='{0}'", Condition);
            }
            // This first batch only finds the caller's store position. It returns FStorePosID from
            // t_SKUserFunc rows for this staff number that have FLeaf=0, FType=0 and FState=1 and
            // a position that is not empty. The result decides which of the three query shapes
            // below is built.
            string[] sqlArray1 ={"declare @LoginID nvarchar(40),@BeginDate datetime,@EndDate datetime select @BeginDate='",
                                    DateTime.Now.ToString("yyyy-MM-dd"), "',@EndDate='",
                                    DateTime.Now.ToString("yyyy-MM-dd"), "',@LoginID='", LoginID,
                                    "' Select FStorePosID from t_SKUserFunc where FStaffNumber=@LoginID and FLeaf=0 and FType=0 " +
                                    "and FState=1 and FStorePosID not Like ''"};
            string sql1 = string.Concat(sqlArray1);
            // Only Tables[0] is read. A batch whose DECLARE and variable assignments return no
            // rows still yields the final SELECT as its first table.
            DataTable dtStorePos = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql1).Tables[0];

            if (dtStorePos.Rows.Count > 0)
            {
                // The store-position shape is used only when at least one row came back and its
                // first value is non-empty text. Both the "row but empty" case and the "no row"
                // case fall through to the simpler shape, which has the same column list.
                if (dtStorePos.Rows[0][0].ToString() != "")
                {
                    strSql.Append("declare @LoginID nvarchar(40)," +
                                "@BeginDate datetime," +
                                "@EndDate datetime," +
                                "@BTypeName nvarchar(200)," +
                                "@SZM nvarchar(200)," +
                                "@Tel nvarchar(200)," +
                                "@Contacter nvarchar(200)," +
                                "@BTypeID nvarchar(200) ");
                    strSql.Append("declare @StorePosID nvarchar(200) ");
                    strSql.Append("select @LoginID='" + LoginID + "'," +
                                "@BeginDate='" + DateTime.Now.ToString("yyyy-MM-dd") + "'," +
                                "@EndDate='" + DateTime.Now.ToString("yyyy-MM-dd") + "' ");
                    // This repeats the date assignment and then loads @StorePosID with the same
                    // filter as the first lookup. If several rows match, T-SQL leaves the variable
                    // holding the value from the last row processed.
                    strSql.Append("select @BeginDate='" + DateTime.Now.ToString("yyyy-MM-dd") + "'," +
                                "@EndDate='" + DateTime.Now.ToString("yyyy-MM-dd") + "' " +
                                "Select @StorePosID=FStorePosID from t_SKUserFunc where FStaffNumber=@LoginID and FLeaf=0 and FType=0 " +
                                "and FState=1 and FStorePosID not Like '' ");
                    // XiaCiCaiGouFlag is 1 when the latest visit date is later than NextBuyDate.
                    // Both sides fall back to the same 9999 value when null, so a missing value on
                    // either side usually gives 0. Every other visit column repeats the same "top
                    // 1 by AutoID desc" subquery against t_Visit for its own field.
                    strSql.Append("Select a.Btypeid,a.Btypename," +
                                "Isnull(Tel,'') as Tel," +
                                "case when Isnull((Select Top 1 Visitdate From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),9999)>Isnull(NextBuyDate,9999) Then 1 Else 0 End as XiaCiCaiGouFlag, " +
                                "Isnull((Select Top 1 Visitdate From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),'') as VisitDate, " +
                                "Isnull((Select Top 1 NextVisitDate From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),'') as NextVisitDate, " +
                                "Isnull((Select Top 1 NextBuyDate From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),'') as NextBuyDate, " +
                                "Isnull((Select Top 1 LinkMemIDText From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),'') as LinkMemIDText,");
                    // In this shape, a customer belongs to the user when the latest visit's
                    // LinkMemID is the FInterID of an FType=7 staff row under @StorePosID, and
                    // that row's staff number equals the login. A missing staff row becomes the
                    // text 'null', which gives 0 unless the login is literally "null".
                    strSql.Append("Isnull((Select Top 1 LinkMemID From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),0) as LinkMemID, " +
                                "case when Isnull((Select Top 1 FStaffNumber from t_SKUserFstaff with (nolock) where FType=7 AND FStateCode=@StorePosID and FInterID=isnull((select Top 1 LinkMemID from t_Visit with (nolock) where Btypeid=a.Btypeid Order by AutoId Desc),0)),'null')='" + LoginID + "' then 1 else 0 end as BelongUserFlag, ");
                    // When a customer has no visit yet, Visitor defaults to the caller's login and
                    // VisitText defaults to '到访'. New rows therefore show the caller as the
                    // visitor.
                    strSql.Append("Isnull((Select Top 1 Visitor From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),@LoginID) as Visitor, " +
                                "Isnull((Select Top 1 VisitText From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),'到访') as VisitText, " +
                                "Fposition as B_Address,Lad as ILad,Bpr as IBpr," +
                                "Isnull(Contacter,'') as Contacter," +
                                "FbillAmount as FBillAmount," +//单据月累计成交,
                                "Isnull(a.Address,'') as Address, " +
                                "Isnull(fnote,'') as Remark, " +
                                "Isnull(title.letter,'') as SZM," +
                                "[mobilePhone] as Chr," +
                                "Isnull(h.FStaffNumber,'') as BillNumber," +//联系人编号
                                "Isnull(b.FStateCode,'') as StaffID," +//联系人编号
                                "Isnull(h.FStaffName,'') as StaffName," + //联系人名称
                                "(Select Top 1 WeixinID From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc) as WeixinID," +
                                "Isnull(FUpdateTime,'')[BFUpdateTime] ");
                    // The liststr/title joins turn numbers 0 to 25 from master.dbo.spt_values
                    // (type 'P') into the letters A to Z and match them against the first
                    // character of align. SZM is '' when nothing matches. For join h, when f_101
                    // is 5 the staff row with FType=1000 and FStateCode '5' is used. When f_101 is
                    // 0 or less, the caller's own FType=7 staff row is used instead.
                    strSql.Append("From t_jbbtype as a with (nolock) " +
                                "left outer join t_jbbinfo as b with (nolock) on b.fgid=a.btypeid and b.ftype in(0,1) " +
                                "left join (select  'ABCDEFGHIJKLMNOPQRSTUVWXYZ' letterList) liststr on 1=1 " +
                                "left join (select distinct substring(letterList,number+1,1) letter from master.dbo.spt_values, liststr where type = 'P' and number<26) title on (ascii(ltrim(upper(left(align,1)))) < number) and ascii(ltrim(upper(left(align,1)))) >=64 " +
                                "left outer join t_SKUserFstaff as h with (nolock) on (f_101>0 and h.FType=1000 and h.FStateCode=convert(nvarchar(10),f_101)) OR (f_101<=0 and h.FType=7 and h.FStaffNumber=@LoginID) ");
                    // Results are ordered by Hottoptimes descending, with PYShort breaking ties.
                    // The other two shapes use the same ordering.
                    strSql.Append("Where " + strWhere + " Order By Hottoptimes Desc,PYShort ");
                }
                else
                {
                    strSql.Append("declare @LoginID nvarchar(40)," +
                                "@BeginDate datetime," +
                                "@EndDate datetime," +
                                "@BTypeName nvarchar(200)," +
                                "@SZM nvarchar(200)," +
                                "@Tel nvarchar(200)," +
                                "@Contacter nvarchar(200)," +
                                "@BTypeID nvarchar(200) ");
                    strSql.Append("select @LoginID='" + LoginID + "'," +
                                "@BeginDate='" + DateTime.Now.ToString("yyyy-MM-dd") + "'," +
                                "@EndDate='" + DateTime.Now.ToString("yyyy-MM-dd") + "' ");
                    strSql.Append("Select a.Btypeid,a.Btypename," +
                                "Isnull(Tel,'') as Tel," +
                                "case when Isnull((Select Top 1 Visitdate From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),9999)>Isnull(NextBuyDate,9999) Then 1 Else 0 End as XiaCiCaiGouFlag, " +
                                "Isnull((Select Top 1 Visitdate From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),'') as VisitDate, " +
                                "Isnull((Select Top 1 NextVisitDate From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),'') as NextVisitDate, " +
                                "Isnull((Select Top 1 NextBuyDate From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),'') as NextBuyDate, " +
                                "Isnull((Select Top 1 LinkMemIDText From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),'') as LinkMemIDText,");
                    // In the fallback shapes, a customer belongs to the user when the latest
                    // visit's LinkMemID equals @LoginID directly, with no store-position lookup. A
                    // customer with no visits compares 0 against the login.
                    strSql.Append("Isnull((Select Top 1 LinkMemID From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),0) as LinkMemID, " +
                                "Case when Isnull((Select Top 1 LinkMemID From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),0) = @LoginID then 1 Else 0 End as BelongUserFlag, ");
                    strSql.Append("Isnull((Select Top 1 Visitor From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),@LoginID) as Visitor, " +
                                "Isnull((Select Top 1 VisitText From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),'到访') as VisitText, " +
                                "Fposition as B_Address,Lad as ILad,Bpr as IBpr," +
                                "Isnull(Contacter,'') as Contacter," +
                                "FbillAmount as FBillAmount," +//单据月累计成交,
                                "Isnull(a.Address,'') as Address, " +
                                "Isnull(fnote,'') as Remark, " +
                                "Isnull(title.letter,'') as SZM," +
                                "[mobilePhone] as Chr," +
                                "Isnull(h.FStaffNumber,'') as BillNumber," +//联系人编号
                                "Isnull(b.FStateCode,'') as StaffID," +//联系人编号
                                "Isnull(h.FStaffName,'') as StaffName," + //联系人名称
                                "(Select Top 1 WeixinID From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc) as WeixinID," +
                                "Isnull(FUpdateTime,'')[BFUpdateTime] ");
                    strSql.Append("From t_jbbtype as a with (nolock) " +
                                "left outer join t_jbbinfo as b with (nolock) on b.fgid=a.btypeid and b.ftype in(0,1) " +
                                "left join (select  'ABCDEFGHIJKLMNOPQRSTUVWXYZ' letterList) liststr on 1=1 " +
                                "left join (select distinct substring(letterList,number+1,1) letter from master.dbo.spt_values, liststr where type = 'P' and number<26) title on (ascii(ltrim(upper(left(align,1)))) < number) and ascii(ltrim(upper(left(align,1)))) >=64 " +
                                "left outer join t_SKUserFstaff as h with (nolock) on (f_101>0 and h.FType=1000 and h.FStateCode=convert(nvarchar(10),f_101)) OR (f_101<=0 and h.FType=7 and h.FStaffNumber=@LoginID) ");
                    strSql.Append("Where " + strWhere);
                    strSql.Append(" Order By Hottoptimes Desc,PYShort ");
                }
            }
            else
            {
                strSql.Append("declare @LoginID nvarchar(40)," +
                            "@BeginDate datetime," +
                            "@EndDate datetime," +
                            "@BTypeName nvarchar(200)," +
                            "@SZM nvarchar(200)," +
                            "@Tel nvarchar(200)," +
                            "@Contacter nvarchar(200)," +
                            "@BTypeID nvarchar(200) ");
                strSql.Append("select @LoginID='" + LoginID + "'," +
                            "@BeginDate='" + DateTime.Now.ToString("yyyy-MM-dd") + "'," +
                            "@EndDate='" + DateTime.Now.ToString("yyyy-MM-dd") + "' ");
                strSql.Append("Select a.Btypeid,a.Btypename," +
                            "Isnull(Tel,'') as Tel," +
                            "case when Isnull((Select Top 1 Visitdate From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),9999)>Isnull(NextBuyDate,9999) Then 1 Else 0 End as XiaCiCaiGouFlag, " +
                            "Isnull((Select Top 1 Visitdate From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),'') as VisitDate, " +
                            "Isnull((Select Top 1 NextVisitDate From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),'') as NextVisitDate, " +
                            "Isnull((Select Top 1 NextBuyDate From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),'') as NextBuyDate, " +
                            "Isnull((Select Top 1 LinkMemIDText From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),'') as LinkMemIDText,");
                strSql.Append("Isnull((Select Top 1 LinkMemID From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),0) as LinkMemID, " +
                            "Case when Isnull((Select Top 1 LinkMemID From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),0) = @LoginID then 1 Else 0 End as BelongUserFlag, ");
                strSql.Append("Isnull((Select Top 1 Visitor From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),@LoginID) as Visitor, " +
                            "Isnull((Select Top 1 VisitText From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc),'到访') as VisitText, " +
                            "Fposition as B_Address,Lad as ILad,Bpr as IBpr," +
                            "Isnull(Contacter,'') as Contacter," +
                            "FbillAmount as FBillAmount," +//单据月累计成交,
                            "Isnull(a.Address,'') as Address, " +
                            "Isnull(fnote,'') as Remark, " +
                            "Isnull(title.letter,'') as SZM," +
                            "[mobilePhone] as Chr," +
                            "Isnull(h.FStaffNumber,'') as BillNumber," +//联系人编号
                            "Isnull(b.FStateCode,'') as StaffID," +//联系人编号
                            "Isnull(h.FStaffName,'') as StaffName," + //联系人名称
                            "(Select Top 1 WeixinID From t_Visit with (nolock) Where Btypeid=a.Btypeid Order By AutoID Desc) as WeixinID," +
                            "Isnull(FUpdateTime,'')[BFUpdateTime] ");
                strSql.Append("From t_jbbtype as a with (nolock) " +
                            "left outer join t_jbbinfo as b with (nolock) on b.fgid=a.btypeid and b.ftype in(0,1) " +
                            "left join (select  'ABCDEFGHIJKLMNOPQRSTUVWXYZ' letterList) liststr on 1=1 " +
                            "left join (select distinct substring(letterList,number+1,1) letter from master.dbo.spt_values, liststr where type = 'P' and number<26) title on (ascii(ltrim(upper(left(align,1)))) < number) and ascii(ltrim(upper(left(align,1)))) >=64 " +
                            "left outer join t_SKUserFstaff as h with (nolock) on (f_101>0 and h.FType=1000 and h.FStateCode=convert(nvarchar(10),f_101)) OR (f_101<=0 and h.FType=7 and h.FStaffNumber=@LoginID) ");
                strSql.Append("Where " + strWhere);
                strSql.Append(" Order By Hottoptimes Desc,PYShort ");
            }
            // The fully assembled batch runs through sql_table together with the empty DataTable
            // created at the start, and its result is returned as is.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// Looks up visit sales figures for one customer and contract period. Contracttime is
        /// matched as BeginDate and EndDate joined by a hyphen, so "0101" and "1231" look for
        /// '0101-1231'.
        /// </summary>
        public override DataTable GetBaiFangSaleReport(string DbName, string Btypeid, string BeginDate, string EndDate)
        {
            StringBuilder strSql = new StringBuilder();
            DataTable dt = new DataTable();
            Btypeid = EscapeSqlLiteral(Btypeid);
            BeginDate = EscapeSqlLiteral(BeginDate);
            EndDate = EscapeSqlLiteral(EndDate);
            strSql.Append("declare @AutoID int,@MaktName nvarchar(200),@BillAmount money,@CiLiang float,@TiJi float  ");
            // This SELECT only assigns variables and returns no rows to the caller. It also sets
            // @@RowCount to the number of matching visits whose SZM is not '签约'.
            strSql.Append(" select @AutoID=AutoID,@MaktName=MaktName,@BillAmount=BillAmount,@CiLiang=CiLiang,@TiJi=TiJi From t_Visit With (Nolock) where Btypeid='" + Btypeid + "'");
            strSql.Append(" and Contracttime='" + BeginDate + "-" + EndDate + "' ");
            strSql.Append(" and SZM<>'签约'  ");
            // @@RowCount must be read right after the assignment. When no non-'签约' visit matched,
            // the batch returns every visit for that customer and period, '签约' ones included,
            // newest AutoID first. When one did match, the batch itself produces no result set.
            strSql.Append("  if @@RowCount=0 ");
            
            strSql.Append("  begin ");
            strSql.Append("    Select BillAmount,CiLiang,TiJi,MaktName,AutoID From t_Visit With (Nolock) ");
            strSql.Append("    where Btypeid='" + Btypeid + "' and Contracttime='" + BeginDate + "-" + EndDate + "' Order By AutoID Desc ");
            strSql.Append("  End ");

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// This lock is static, so it is shared by every instance and every DbName in the process.
        /// While one call to GetBaiFangCusinfo works with cbtypeid1, every other call waits.
        /// </summary>
        private static readonly object BaiFangCusinfoProcLock = new object();

        /// <summary>
        /// 拜访业务员客户资料
        /// </summary>
        public override DataTable GetBaiFangCusinfo(string DbName, string Btypeid)
        {
            StringBuilder strSql = new StringBuilder();
            DataTable dt = new DataTable();
            StringBuilder strProc = new StringBuilder();
            lock (BaiFangCusinfoProcLock)
            {
            //判断是否存在存储过程
            string strSql1 = "select count(*) from sysobjects where xtype='p' and name='cbtypeid1'";
            // sqltoname returns the count as text, so only the exact string "0" takes the create
            // path. Any other answer assumes the procedure already exists.
            string SPExistFlag = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sqltoname(strSql1, 0);
            if (SPExistFlag == "0")
            {
                //如果存储过程不存在 则建立带参数 Btypeid 的存储过程 存储过程名字 cbtypeid1
                strProc = new StringBuilder();
                // T-SQL requires CREATE and ALTER PROCEDURE to open their own batch. For that
                // reason the stub and the real body are sent as separate ExecuteSql calls.
                // Creating a do-nothing stub first means the ALTER below always has a procedure to
                // change, whether or not one was left behind.
                strProc.Append("CREATE Procedure [cbtypeid1] @Btypeid nvarchar(200) as return 0 ");
                DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strProc.ToString());
            }
            strSql.Append("ALTER Procedure [cbtypeid1] ");
            strSql.Append("@Btypeid nvarchar(200) ");
            strSql.Append("as ");
            strSql.Append("Select * From t_jbbtype with (nolock) Where Btypeid=@Btypeid ");
            DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());

            // Btypeid is escaped and quoted as the single argument. The rows come from Tables[0]
            // of the Exec result and replace the empty dt.
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(String.Format("Exec {0} '{1}'", "cBTypeid1", EscapeSqlLiteral(Btypeid))).Tables[0];

            // The procedure is dropped after use, so the next call goes through the create path
            // again. Calls share this one procedure name, so the lock above lets one in at a time.
            // The drop result is not checked.
            string strDropSql = "drop Procedure [cbtypeid1]";
            int Result = DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strDropSql);
            }
            return dt;
        }

        /// <summary>
        /// 增加获取规划方法
        /// </summary>
        public override DataTable JsonGetGuihua(string DbName, string ename, string bdate, string edate)
        {
            DataTable dt = new DataTable();
            string[] sqlArray ={"exec _Cjiti '",EscapeSqlLiteral(ename),"','",EscapeSqlLiteral(bdate),"','",EscapeSqlLiteral(edate),"'"};
            string strSql = string.Concat(sqlArray);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }
    }
}
