/*
 * Dealer rights and dealer notice data access for this partial class, as overrides of
 * BaseWEBEditionName. Each method builds a SQL batch or a stored-procedure call and runs it
 * through the helper that DBManager.SQLDBManger.getDbHelper returns for its DBName argument. The
 * methods keep no shared state, so they can be called independently and in any order. The
 * rights-tree methods read menu or product-class rows and mark which ones a user holds in
 * dmcommodityrights. The copy methods duplicate one user's authority rows onto another user, and
 * the three update methods hand changes to one shared stored procedure. The notice methods count,
 * page through and insert rows of dmnoticesdealer.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace DBUtility.WEBEditionName
{
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {
        #region 经销商权限数据
        /// <summary>
        /// 获取经销商机构选择树
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="parid"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        public override DataTable GetDealerBranchSelector(string strWhere, string order, string parid, string userid, string DBName)
        {
            // Assembles one SQL batch that fills #temp with a node for each dmempowmenu row whose
            // type starts with '1', each placed at the root (parentid '0'). The branches below
            // differ only in whether the joined rights rows are limited to the given userid.
            string strsql = "";
            string type = "";
            string at = "";
            string aid = "";
            string name = "";
            string namestring = "";
            // A non-empty parid selects the DEALER unit type. A null parid also lands here,
            // because null != "" is true and the second test then fails, so only an exactly empty
            // parid yields BRANCH.
            if (parid != "")
            {
                // For an int-based enum, GetHashCode returns the member's numeric value, so type
                // holds that number as text. It is later used both as the comid filter in the
                // rights subquery and as the attachment column of every node.
                type = EnumKeyWord.EUNITTYPE.DEALER.GetHashCode().ToString();
            }
            if (parid == "")
            {
                type = EnumKeyWord.EUNITTYPE.BRANCH.GetHashCode().ToString();
            }
            // This value is written into the actionid column of every node row.
            at = EnumKeyWord.ACTION.GOODSRIGHT.ToString();
            aid = EnumKeyWord.ATTACHEMENT.DEALER.ToString();
            name = EnumKeyWord.STATUS.NAME.ToString();
            namestring = EnumKeyWord.STATUS.NAMESTRING.ToString();
            // There are three cases. The SUPER caller sees only rights rows under its own userid.
            // A caller whose dmempowmenu sta comes back as SUPERSTRING or ONE sees the rights rows
            // of every user for that comid. Anyone else sees only their own rows.
            if (userid == EnumKeyWord.STATUS.SUPER.ToString())
            {
                // A menu row typed '101' that has a matching type in the joined rights gets expand
                // '1', sta 'true' and the fixed actionname label. A row '102' without a match gets
                // '0', 'false' and an empty actionname. The distinct subquery stops several rights
                // rows for one type from producing duplicate nodes.
                strsql = string.Format(@"create table #temp(
                                             branchid varchar(18),
                                             name varchar(50),
                                             namestring varchar(400),
                                             parentid varchar(18),
                                             actionid varchar(50),
                                             actionname varchar(50),
                                             attachname char(1),
                                             attachment char(1),
                                             expand char(1),
                                             sta nvarchar(20)
                                             ) 
                                             insert into #temp(branchid,name,namestring,parentid,actionid,actionname,attachname,attachment,expand,sta) 
                                             select  m.type as branchid,cmname as name,m.type as namestring,'0' as parentid,'{0}' as actionid,
                                             case when isnull(b.type,'')=m.type then '后台权限编辑' else '' end as actionname,''  as attachname,'{1}' as attachment
                                             ,case when isnull(b.type,'')=m.type then '1' else '0' end as expand
                                             ,case when isnull(b.type,'')=m.type then 'true' else 'false' end as sta 
                                             from dmempowmenu as m left join (select distinct type from dmcommodityrights where comid='{1}' and userid='{2}') as b 
                                             on m.type=b.type where 1=1 and m.type like '1%';", at, type, userid);
            }
            else
            {
                // Looks up the sta of the dmempowmenu row whose type equals the user id, with
                // isnull turning a null sta into '0'. The comparisons below decide on that text.
                string sqlstring = CommonFunc.StringFormat(@"select isnull(sta,'0') as sta from dmempowmenu where 1=1 and type='{0}' ", userid);
                // The lookup runs on the same DBName database that the tree batch will use.
                string superstring = DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(sqlstring, 0);
                // The SUPERSTRING branch and the ONE branch build the same batch, with no userid
                // condition in the rights subquery.
                if (superstring == EnumKeyWord.STATUS.SUPERSTRING.ToString())
                {
                    strsql = string.Format(@"create table #temp(
                                             branchid varchar(18),
                                             name varchar(50),
                                             namestring varchar(400),
                                             parentid varchar(18),
                                             actionid varchar(50),
                                             actionname varchar(50),
                                             attachname char(1),
                                             attachment char(1),
                                             expand char(1),
                                             sta nvarchar(20)
                                             ) 
                                             insert into #temp(branchid,name,namestring,parentid,actionid,actionname,attachname,attachment,expand,sta) 
                                             select  m.type as branchid,cmname as name,m.type as namestring,'0' as parentid,'{0}' as actionid,
                                             case when isnull(b.type,'')=m.type then '后台权限编辑' else '' end as actionname,''  as attachname,'{1}' as attachment
                                             ,case when isnull(b.type,'')=m.type then '1' else '0' end as expand
                                             ,case when isnull(b.type,'')=m.type then 'true' else 'false' end as sta 
                                             from dmempowmenu as m left join (select distinct type from dmcommodityrights where comid='{1}') as b 
                                             on m.type=b.type where 1=1 and m.type like '1%';", at, type);
                }
                else if (superstring == EnumKeyWord.STATUS.ONE.ToString())
                {
                    strsql = string.Format(@"create table #temp(
                                             branchid varchar(18),
                                             name varchar(50),
                                             namestring varchar(400),
                                             parentid varchar(18),
                                             actionid varchar(50),
                                             actionname varchar(50),
                                             attachname char(1),
                                             attachment char(1),
                                             expand char(1),
                                             sta nvarchar(20)
                                             ) 
                                             insert into #temp(branchid,name,namestring,parentid,actionid,actionname,attachname,attachment,expand,sta) 
                                             select  m.type as branchid,cmname as name,m.type as namestring,'0' as parentid,'{0}' as actionid,
                                             case when isnull(b.type,'')=m.type then '后台权限编辑' else '' end as actionname,''  as attachname,'{1}' as attachment
                                             ,case when isnull(b.type,'')=m.type then '1' else '0' end as expand
                                             ,case when isnull(b.type,'')=m.type then 'true' else 'false' end as sta 
                                             from dmempowmenu as m left join (select distinct type from dmcommodityrights where comid='{1}') as b 
                                             on m.type=b.type where 1=1 and m.type like '1%';", at, type);
                }
                else
                {
                    // This is the default case, taken for any sta that the two checks above do not
                    // match. As in the SUPER case, the rights subquery is restricted to rows of
                    // this userid.
                    strsql = string.Format(@"create table #temp(
                                             branchid varchar(18),
                                             name varchar(50),
                                             namestring varchar(400),
                                             parentid varchar(18),
                                             actionid varchar(50),
                                             actionname varchar(50),
                                             attachname char(1),
                                             attachment char(1),
                                             expand char(1),
                                             sta nvarchar(20)
                                             ) 
                                             insert into #temp(branchid,name,namestring,parentid,actionid,actionname,attachname,attachment,expand,sta) 
                                             select  m.type as branchid,cmname as name,m.type as namestring,'0' as parentid,'{0}' as actionid,
                                             case when isnull(b.type,'')=m.type then '后台权限编辑' else '' end as actionname,''  as attachname,'{1}' as attachment
                                             ,case when isnull(b.type,'')=m.type then '1' else '0' end as expand
                                             ,case when isnull(b.type,'')=m.type then 'true' else 'false' end as sta 
                                             from dmempowmenu as m left join (select distinct type from dmcommodityrights where comid='{1}' and userid='{2}') as b 
                                             on m.type=b.type where 1=1 and m.type like '1%';", at, type, userid);
                }
            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
        }
        /// <summary>
        /// 修改商品版权
        /// </summary>
        /// <param name="EditionName"></param>
        /// <param name="pcode"></param>
        /// <param name="zt"></param>
        /// <returns></returns>
        public override int UpdateCommoditiesRights(string EditionName, string pcode, string zt, string userid, string DBName)
        {
            // Forwards the change to the stored procedure v_operationCompanysDealer, with @sort
            // set to DEALERID. The bank-account and branch methods below call the same procedure
            // with only a different @sort value, so the procedure alone decides what each value
            // updates.
            string at = EnumKeyWord.ACTION.DEALERID.ToString();
            // zt is passed through unchanged as @sta, and pcode carries the item code as @pcode.
            System.Data.IDataParameter[] parameters = {
                    new System.Data.SqlClient.SqlParameter("@sort",at),
                    new System.Data.SqlClient.SqlParameter("@userid", userid ),
					new System.Data.SqlClient.SqlParameter("@pcode",pcode),
					new System.Data.SqlClient.SqlParameter("@sta",zt),
                    new System.Data.SqlClient.SqlParameter("@EditionName",EditionName)
           };
            bool isSuccess = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure(EnumKeyWord.PROCEDURE.v_operationCompanysDealer.ToString(), parameters);
            if (isSuccess)
                return 1;
            else
                return 1;
        }
        /// <summary>
        /// 修改资金账号的版权
        /// </summary>
        /// <param name="EditionName"></param>
        /// <param name="atypeid"></param>
        /// <param name="zt"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        public override int UpdateBankRights(string EditionName, string atypeid, string zt, string userid, string DBName)
        {
            // Makes the same procedure call as UpdateCommoditiesRights, but with @sort set to
            // BANKNUM. The account type id travels in @pcode.
            string at = EnumKeyWord.ATTACHEMENT.BANKNUM.ToString();
            System.Data.IDataParameter[] parameters = {
                    new System.Data.SqlClient.SqlParameter("@sort",at),
                    new System.Data.SqlClient.SqlParameter("@userid", userid ),
					new System.Data.SqlClient.SqlParameter("@pcode",atypeid),
					new System.Data.SqlClient.SqlParameter("@sta",zt),
                    new System.Data.SqlClient.SqlParameter("@EditionName",EditionName)
           };
            bool isSuccess = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure(EnumKeyWord.PROCEDURE.v_operationCompanysDealer.ToString(), parameters);
            if (isSuccess)
                return 1;
            else
                return 1;
        }
        /// <summary>
        /// 修改组织架构的版权
        /// </summary>
        /// <param name="EditionName"></param>
        /// <param name="pcode"></param>
        /// <param name="zt"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        public override int UpdateBranchRights(string EditionName, string pcode, string zt, string userid, string DBName)
        {
            // Calls the same procedure again, this time with @sort set to DEALER. Here pcode
            // identifies the organisation node.
            string at = EnumKeyWord.ACTION.DEALER.ToString();
            System.Data.IDataParameter[] parameters = {
                    new System.Data.SqlClient.SqlParameter("@sort",at),
                    new System.Data.SqlClient.SqlParameter("@userid", userid ),
					new System.Data.SqlClient.SqlParameter("@pcode",pcode),
					new System.Data.SqlClient.SqlParameter("@sta",zt),
                    new System.Data.SqlClient.SqlParameter("@EditionName",EditionName)
           };
            bool isSuccess = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure(EnumKeyWord.PROCEDURE.v_operationCompanysDealer.ToString(), parameters);
            if (isSuccess)
                return 1;
            else
                return 1;
        }
        /// <summary>
        /// 获取复制的用户版权列表
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetCopyDealerRightsList(string strWhere, string DBName)
        {
            // strWhere is appended verbatim after "where 1=1", so it must be empty or begin with "
            // and ...". Grouping on all three selected columns drops duplicate rows, and dealerid
            // is exposed under the column name userid.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(CommonFunc.StringFormat(@"select id,dealerid as userid,name from dmdealeruser where 1=1 {0} group by id,dealerid,name;", strWhere));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 删除版权
        /// </summary>
        /// <param name="loginid"></param>
        /// <param name="fromid"></param>
        /// <returns></returns>
        public override int DeleteCopyRights(string loginid, string fromid, string DBName)
        {
            // Builds a two-statement batch: first a select of comid values for commodities whose
            // istype is not 'Y' and whose code is listed in ProductNoRights for the dealer rights
            // page, then an insert.
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.Append(CommonFunc.StringFormat(@"select comid from dmcommodity where isnull(istype,'')<>'Y' and com in
                                                                (select ProdcutCode from ProductNoRights where pagename like '%/ERP/DealerRights/DealerRightsManage.aspx%');", loginid));
            // The insert fills only logpeopleid, from loginid, and userid, from fromid. Every
            // other dmcommodityrights column takes its default.
            strSql.Append(CommonFunc.StringFormat(@"insert into dmcommodityrights(logpeopleid,userid)"));
            strSql.Append(CommonFunc.StringFormat(@"values('{0}','{1}')", loginid, fromid));
            // ExcueNoQuery runs the whole batch as one command, and its integer result is returned
            // as is.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// 复制至用户的基本权限
        /// </summary>
        /// <param name="loginid"></param>
        /// <param name="fromid"></param>
        /// <returns></returns>
        public override int CopyBasicRights(string loginid, string fromid, string DBName)
        {
            // Copies every dmbuserauthority row of fromid to loginid with a single
            // insert...select. Nothing removes loginid's existing rows first, so calling this
            // twice leaves two copies of each code.
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.Append(CommonFunc.StringFormat(@"insert into dmbuserauthority(logpeopleid,approver,updatedate,actiondate,code,itemname,userid)"));
            // {0} fills logpeopleid, approver and userid, and {1} fills both date columns. All
            // copied rows therefore share one timestamp string, taken once before the query runs,
            // while code and itemname come from the source rows. If fromid has no rows, nothing is
            // inserted.
            strSql.Append(CommonFunc.StringFormat(@"select '{0}' as logpeopleid,'{0}' as approver,'{1}' as updatedate,'{1}' as actiondate,code,itemname,'{0}' as userid
                                 from dmbuserauthority where userid='{2}'", loginid, DateTime.Now.ToString(EnumKeyWord.Format.yyyyMMddHHmmss), fromid));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// 复制至用户的零售价权限
        /// </summary>
        /// <param name="loginid"></param>
        /// <param name="fromid"></param>
        /// <returns></returns>
        public override int CopyDealerPariceRights(string loginid, string fromid, string DBName)
        {
            // Follows the same copy pattern for dmdealerpriceauthority, carrying only code across
            // from fromid's rows. loginid fills both logpeopleid and userid, and repeated calls
            // add repeated rows.
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.Append(CommonFunc.StringFormat(@"insert into dmdealerpriceauthority(logpeopleid,code,userid)"));
            strSql.Append(CommonFunc.StringFormat(@"select '{0}' as logpeopleid,code,'{0}' as userid
                                 from dmdealerpriceauthority where userid='{1}'", loginid, fromid));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// 更新经销商的交易权限
        /// </summary>
        /// <returns></returns>
        public override int UpdateDealerRights(string userid, string limittype, string limitvalue, string DBName)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            // Only rows that match both userid and dealerrights = limittype are changed, and if
            // none match, nothing is updated. limitvalue is written as a quoted text value.
            strSql.Append(CommonFunc.StringFormat(@"update dmdealeruser set limitvalue='{0}' where userid='{1}' and dealerrights='{2}'", limitvalue, userid, limittype));
            // Returns the helper's result for the update statement.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        #endregion
        #region  APP经销商权限
        /// <summary>
        /// 获取经销商权限树
        /// </summary>
        /// <returns></returns>
        public override DataTable GetDealerMobileTree(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The first statement copies vyproductclass rows with showgroup '1' into #temp
            // unchanged. #temp2 then receives one row whose columns are each filled by
            // dbo.f_treeList, given a root prefix, the rights table name and a filter fragment.
            // The doubled quotes escape single quotes inside the SQL literal, so f_treeList
            // receives text such as AND x.[COM] = 'ORDERBOTTOM' AND y.[vystaid] = '0#SM#FC'.
            // [LOGINID] is passed on as literal text.
            strSql.Append(@"create table #temp(vystaid nvarchar(18),vyownerid nvarchar(18),vyname nvarchar(100),vyproductshortno nvarchar(100)
                                  ,vyparentid nvarchar(200),vyclassname nvarchar(200),vystringsort nvarchar(4000),sta nvarchar(20),expand nvarchar(20))
                                  insert into #temp(vystaid,vyownerid,vyname,vyproductshortno,vyparentid,vyclassname,vystringsort,sta,expand)
                                  SELECT vystaid,vyownerid,vyname,vyproductshortno,vyparentid,vyclassname,vystringsort,sta,expand FROM vyproductclass where showgroup='1'
                                  ;create table #temp2(nullint int identity(1,1),customerPrice nvarchar(max),customerOrder nvarchar(max),[statistics] nvarchar(max),shopNotice nvarchar(max)
                                  ,shopMessage nvarchar(max),customerMessage nvarchar(max),platformReward nvarchar(max),effectInventption nvarchar(max)
                                  ,cashBalance nvarchar(max),calculateTheBonus nvarchar(max),transSet nvarchar(max),legalTrans nvarchar(max),premotionApp nvarchar(3000));
                                  insert into #temp2(customerPrice,customerOrder,[statistics],shopNotice,shopMessage,customerMessage,platformReward,effectInventption,
                                             cashBalance,calculateTheBonus,transSet,legalTrans,premotionApp)
                                  values(dbo.f_treeList('0#SM','dmcommodityrights','AND x.USERid=[LOGINID] AND x.[COM] = ''ORDERBOTTOM'' AND y.[vystaid] = ''0#SM#FC'''),
                                         dbo.f_treeList('0#SM','dmcommodityrights','AND x.USERid=[LOGINID] AND x.[COM] = ''ORDERORDER'' AND y.[vystaid] = ''0#SM#FB'''),
                                         dbo.f_treeList('0#SM','dmcommodityrights','AND x.USERid=[LOGINID] AND x.[COM] = ''ORDERPROMOTION'' AND y.[vystaid] = ''0#SM#FE''') ,
                                         dbo.f_treeList('0#SM','dmcommodityrights','AND x.USERid=[LOGINID] AND x.[COM] = ''ORDERMETOO'' AND y.[vystaid] = ''0#SM#AM'''),
                                         dbo.f_treeList('0#SM','dmcommodityrights','AND x.USERid=[LOGINID] AND x.[COM] = ''ORDERORDERBACK'' AND y.[vystaid] = ''0#SM#AG'''),
                                         dbo.f_treeList('0#SM','dmcommodityrights','AND x.USERid=[LOGINID] AND x.[COM] = ''ORDERCOMMONLY'' AND y.[vystaid] = ''0#SM#FA'''),
                                         dbo.f_treeList('0#SM','dmcommodityrights','AND x.USERid=[LOGINID] AND x.[COM] = ''ORDERWITHDRAWING'' AND y.[vystaid] = ''0#SM#AJ'''),
                                         dbo.f_treeList('0#SM','dmcommodityrights','AND x.USERid=[LOGINID] AND x.[COM] = ''ORDERREMARKETING'' AND y.[vystaid] = ''0#SM#AI'''),
                                         dbo.f_treeList('0#SM','dmcommodityrights','AND x.USERid=[LOGINID] AND x.[COM] = ''ORDERIMAGE'' AND y.[vystaid] = ''0#SM#AH'''),
                                         dbo.f_treeList('0#RM','dmcommodityrights','AND x.USERid=[LOGINID] AND x.[COM] = ''ORDERBRANCH'' AND y.[vystaid] = ''0#RM#MA'''),
                                         dbo.f_treeList('0#RM','dmcommodityrights','AND x.USERid=[LOGINID] AND x.[COM] = ''ORDERVOTE'' AND y.[vystaid] = ''0#RM#MB'''),
                                         dbo.f_treeList('0#FM','dmcommodityrights','AND x.USERid=[LOGINID] AND x.[COM] = ''ORDERPROMOTIONAPP'' AND y.[vystaid] = ''0#FM#GF'''))
                                  select * from #temp;select * from #temp2;");
            // Query yields one table per select in the batch, and index 0 holds the rows selected
            // from #temp.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取经销商售后权限树
        /// </summary>
        /// <returns></returns>
        public override DataTable GetDealerSerTree(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Has the same shape as GetDealerMobileTree, but loads the product classes with
            // showgroup '5'. #temp2 holds a single f_treeList column for the EXPRESS filter under
            // 0#FM#TH.
            strSql.Append(@"create table #temp(vystaid nvarchar(18),vyownerid nvarchar(18),vyname nvarchar(100),vyproductshortno nvarchar(100)
                                  ,vyparentid nvarchar(200),vyclassname nvarchar(200),vystringsort nvarchar(4000),sta nvarchar(20),expand nvarchar(20))
                                  insert into #temp(vystaid,vyownerid,vyname,vyproductshortno,vyparentid,vyclassname,vystringsort,sta,expand)
                                  SELECT vystaid,vyownerid,vyname,vyproductshortno,vyparentid,vyclassname,vystringsort,sta,expand FROM vyproductclass where showgroup='5';
                                  create table #temp2(nullint int identity(1,1),aftRepairExpress nvarchar(max));
                                  insert into #temp2(aftRepairExpress)
                                  values(dbo.f_treeList('0#FM','dmcommodityrights','AND x.USERid=[LOGINID] AND x.[COM] = ''EXPRESS'' AND y.[vystaid] = ''0#FM#TH''')) 
                                  select * from #temp;select * from #temp2;");
            // As above, index 0 holds the #temp rows, which are the showgroup '5' product classes.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        #endregion
        #region 商家公告
        /// <summary>
        /// 公告列表
        /// </summary>
        /// <returns></returns>
        public override DataTable DealersNoticesList(int page, int pagesize, ref int count, string begindate, string enddate, string title, string DBName)
        {
            // Builds one filter fragment that both the count query and the page query use, so the
            // reported count always describes the same filtered set the pages come from.
            StringBuilder strWhere = new StringBuilder();
            // datediff(day,begindate,X) counts the day boundaries from begindate to X. A result of
            // 0 or less keeps notices whose begindate falls on or after X's day. With only an end
            // date, 0 or more keeps those on or before that day.
            if (!string.IsNullOrEmpty(begindate) && string.IsNullOrEmpty(enddate))
            {
                strWhere.Append(CommonFunc.StringFormat(@" and datediff(day,begindate,'{0}')<=0 ", begindate));
            }
            else if (string.IsNullOrEmpty(begindate) && !string.IsNullOrEmpty(enddate))
            {
                strWhere.Append(CommonFunc.StringFormat(@" and datediff(day,begindate,'{0}')>=0 ", enddate));
            }
            else if (!string.IsNullOrEmpty(begindate) && !string.IsNullOrEmpty(enddate))
            {
                // With both dates given, the plain comparisons include both ends. With neither
                // date, no date filter is added.
                strWhere.Append(CommonFunc.StringFormat(@" and begindate>='{0}' and begindate<='{1}' ", begindate, enddate));
            }

            if (!string.IsNullOrEmpty(title))
            {
                // The title filter is a substring match: any notice whose title contains the given
                // text anywhere is kept.
                strWhere.Append(CommonFunc.StringFormat(@" and title like '%{0}%'", title));
            }
            else
            {
                strWhere.Append(@" ");
            }

            StringBuilder strSqlC = new StringBuilder();
            strSqlC.Append(string.Concat(@"select count(1) from dmnoticesdealer where 1=1 ", strWhere));
            // The total is written to the ref parameter before the page is fetched, and
            // GetFirstCell's result is cast directly to int.
            count = (int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strSqlC.ToString());

            StringBuilder strSql = new StringBuilder();
            // Rows are numbered by ID descending. Keeping number > pagesize * (page - 1) and
            // taking the top pagesize rows gives one page. For page 3 and pagesize 10 the filter
            // is number > 20, giving rows 21 to 30. Page 1 gives number > 0, and page 0 gives
            // number > -10, which also starts at row 1.
            strSql.Append(string.Format(@"select top {0} * from(select * from (select *,ROW_NUMBER() OVER(order by ID desc) AS number from (select * from dmnoticesdealer where 1=1 {2}) as t) as t where
                                      number > {0} * ({1} - 1)) as t", pagesize, page, strWhere));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="noticeid"></param>
        /// <param name="title"></param>
        /// <param name="begindate"></param>
        /// <param name="enddate"></param>
        /// <param name="createtime"></param>
        /// <param name="content"></param>
        /// <param name="loginid"></param>
        /// <returns></returns>
        public override int NewNotice(string noticeid, string title, string begindate, string enddate, string createtime, string content, string loginid, string imageBytes, string DBName)
        {
            // Unlike the other statements here, every value is passed as a SqlParameter, so quotes
            // in title or content need no escaping. createtime comes from the caller, while
            // updatedate is taken from the application clock at call time.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(@"insert into dmnoticesdealer(noticeid,logpeopleid,createtime,begindate,enddate,title,content,imageBytes,updatedate)values(");
            strSql.Append(@"@noticeid,@loginid,@createtime,@begindate,@enddate,@title,@content,@imageBytes,@updatedate)");
            // imageBytes is bound as a string parameter like the other fields. The helper's
            // ExecuteSql result is returned to the caller.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString(), new SqlParameter("@noticeid", noticeid), new SqlParameter("@loginid", loginid), new SqlParameter("@createtime", createtime),
                new SqlParameter("@begindate", begindate), new SqlParameter("@enddate", enddate), new SqlParameter("@title", title), new SqlParameter("@content", content),
                new SqlParameter("@imageBytes", imageBytes), new SqlParameter("@updatedate", DateTime.Now.ToString(EnumKeyWord.Format.yyyyMMddHHmmss)));
        }
        #endregion
    }
}
