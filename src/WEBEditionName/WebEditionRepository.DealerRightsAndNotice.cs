/*
 * Reads and writes dealer rights, dealer lists and dealer notices by building SQL text and running
 * it through the database helper picked by DBName. The dealer selector and tree methods return the
 * first table of a query. The rights updates pass a fixed rights kind, plus the caller's values,
 * to the stored procedure sp_AuthorityEdit. The copy methods first delete the target login's rows
 * and then copy the source login's rows under the target id in one command batch, so running them
 * again replaces the data rather than adding to it. The notice methods page, count and insert rows
 * of Management_Dealer_Notices.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionRepository : BaseWEBEditionName
    {

         /// <summary>
           /// 业务员所能查看的所有经销商列表
           /// </summary>
           /// <param name="strWhere"></param>
           /// <param name="order"></param>
           /// <param name="parid"></param>
           /// <param name="userid"></param>
           /// <param name="DBName"></param>
           /// <returns></returns>
           public override DataTable GetDealerBranchSelector(string strWhere, string order, string parid, string userid, string DBName)
           {
               // The SQL text is chosen by two inputs: whether parid is empty, and whether userid
               // is "0" or, if not, which CompanyID that user has.
               string strSql = "";
               string pwhere = "";
               string dealerstr = "";
               string rolestr = "";
               string dealerstr2 = "";
               string dealerstr1 = "";

               // A non-empty parid becomes a pcategory equality filter. Its value is wrapped by
               // SqlLiteral instead of being pasted in raw.
               if (parid != "")//如果不是经销商登录的 再加判断                  
               {
                   pwhere = "pcategory=" + SqlLiteral(parid);
               }

               // When parid is empty, pwhere holds a comma-wrapped list in place of an equality
               // test, and that text goes into the same slot of the query.
               if (parid == "")
               {
                   pwhere = ",1,2,4,";

               }

               // These column and alias names are fixed for every branch. rolestr stays empty
               // throughout, so every place it is spliced adds nothing.
               dealerstr = "dealerid";
               dealerstr2 = "sys.parid";
               dealerstr1 = "t2.ID";

               // userid "0" takes a path that needs no role lookup. Any other id first reads that
               // user's CompanyID.
               if (userid == "0")
               {
                   string[] strTablelist = { "select t2.ParName+'-'+t3.parname as cid,t1.dealerid,t1.dealer from Select_Dealer as t1 INNER JOIN  (select *,patindex('%'+parid+'%','", rolestr, ",", dealerstr1
                                              ,")) as Istatus from [Select_Dealer] WHERE ",dealerstr,"!=0)as sys left join Select_Dealer as t3 on ",dealerstr,"') from(select *",dealerstr2,",0 as Istatus from [Select_Dealer] WHERE ",dealerstr," = t3.",userid,"  where sys.Istatus>0) t2 on t1.",pwhere,"=t2.dealerid ORDER BY t2.Prirequerytype,t2.ParName,t3.parname,t1.DealerQz,t1.Dealer",dealerstr1};
   
                   // The pieces are joined and then passed through string.Format with no
                   // arguments. The joined text must therefore contain no brace characters, or the
                   // call throws FormatException.
                   strSql = string.Format(string.Concat(strTablelist), new object[0]);
               }
               else
               {
                   // The user id goes through SqlLiteral. The value sqltoname returns for this
                   // query is compared as a string below.
                   string sql1 = "SELECT CompanyID FROM [dbo].[RT_Role_Member] WHERE UserID=" + SqlLiteral(userid) + "";
                   string companyid = DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(sql1, 0);

                   // CompanyID "14", "24" and any other value each build a different query text. A
                   // user with no role row goes to the last branch.
                   if (companyid == "14")
                   {   
                       string[] strTablelist = { "select t2.ParName+'-'+t3.parname as cid,t1.dealerid,t1.dealer from Select_Dealer as t1 INNER JOIN  (select *,patindex('%'+parid+'%','", dealerstr, "') from(select *", rolestr
                                              ,",",dealerstr1,")) as Istatus from [Select_Dealer] WHERE ",dealerstr,"!=0)as sys left join Select_Dealer as t3 on ",dealerstr2,",(SELECT dbo.fn_GetDealerZdmx('",pwhere,"=t2.dealerid ORDER BY t2.Prirequerytype,t2.ParName,t3.parname,t1.DealerQz,t1.Dealer",dealerstr1};
   
                       strSql = string.Format(string.Concat(strTablelist), new object[0]);
                   }
                   else if (companyid == "24")
                   {
                       string[] strTablelist = { "select t2.ParName+'-'+t3.parname as cid,t1.dealerid,t1.dealer from Select_Dealer as t1 INNER JOIN  (select *,patindex('%'+parid+'%','", dealerstr, "') from(select *", rolestr
                                              ,",",dealerstr1,")) as Istatus from [Select_Dealer] WHERE ",dealerstr,"!=0)as sys left join Select_Dealer as t3 on ",dealerstr2,",0  as Istatus from [Select_Dealer] WHERE ",pwhere,"=t2.dealerid ORDER BY t2.Prirequerytype,t2.ParName,t3.parname,t1.DealerQz,t1.Dealer",dealerstr1};

                       strSql = string.Format(string.Concat(strTablelist), new object[0]);
                   }
                   else
                   {
                       string[] strTablelist = { "select t2.ParName+'-'+t3.parname as cid,t1.dealerid,t1.dealer from Select_Dealer as t1 INNER JOIN  (select *,patindex('%'+parid+'%','", dealerstr, "') from(select *", rolestr
                                              ,",",dealerstr1,")) as Istatus from [Select_Dealer] WHERE ",dealerstr,"!=0)as sys left join Select_Dealer as t3 on ",dealerstr2,",(SELECT dbo.fn_GetDealerRights(",dealerstr," = t3.",userid,"  where sys.Istatus>0) t2 on t1.",pwhere,"=t2.dealerid ORDER BY t2.Prirequerytype,t2.ParName,t3.parname,t1.DealerQz,t1.Dealer",dealerstr1};
   
                       strSql = string.Format(string.Concat(strTablelist), new object[0]);
                   }
               }
               // Only the first table of the result is returned, so the column list cid, dealerid
               // and dealer of the built query defines the output.
               return DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
           }

         public override int UpdateCommoditiesRights(string EditionName,string pcode, string zt, string userid, string DBName)
         {
             // The fname value tells sp_AuthorityEdit which rights kind to change. The three
             // update methods differ only in this value and in what they pass as @pcode.
             string fname = "AttributeAuthority";
             IDataParameter[] parameters = {
                        new SqlParameter("@fname", fname),
                        new SqlParameter("@userid", userid),
              			  new SqlParameter("@pcode", pcode),
               				new SqlParameter("@zt", zt),
                           new SqlParameter("@EditionName", EditionName)
                       };
             // All five values go to the procedure as typed parameters, so none of them is spliced
             // into SQL text.
             bool isOk = DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure("sp_AuthorityEdit", parameters);
               if (isOk) return 1;
               return 1;
         }
           //修改银行账户
         public override int UpdateBankRights(string EditionName, string atypeid, string zt, string userid, string DBName)
         {

               // For bank rights the account type id is passed in the @pcode slot, with the rights
               // kind SetOnAccountAuthority.
               string fname = "SetOnAccountAuthority";
               IDataParameter[] parameters = {
                        new SqlParameter("@fname", fname),
                        new SqlParameter("@userid", userid),
              			  new SqlParameter("@pcode", atypeid),
               				new SqlParameter("@zt", zt),
                           new SqlParameter("@EditionName", EditionName)
                       };
               bool isOk = DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure("sp_AuthorityEdit", parameters);
               if (isOk) return 1;
               return 1;
         }


           /// <summary>
           /// 修改修改经销商权限
           /// </summary>
           /// <param name="pcode"></param>
           /// <param name="zt"></param>
           /// <param name="userid"></param>
           /// <param name="DBName"></param>
           /// <returns></returns>
           public override int UpdateBranchRights(string EditionName, string pcode, string zt, string userid, string DBName)
           {
               // Dealer or unit rights use the kind UnitAuthority and pass pcode unchanged.
               string fname = "UnitAuthority";
               IDataParameter[] parameters = {
                        new SqlParameter("@fname", fname),
                        new SqlParameter("@userid", userid),
              			  new SqlParameter("@pcode", pcode),
               				new SqlParameter("@zt", zt),
                           new SqlParameter("@EditionName", EditionName)
                       };
             bool isOk = DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure("sp_AuthorityEdit", parameters);
               if (isOk) return 1;
               return 1;
           }

         /// <summary>
           /// 经销商 权限
           /// </summary>
           /// <returns></returns>
           public override DataTable GetCopyDealerRightsList(string strWhere, string DBName)
           {
               // Left joins keep every dealer row. A dealer with no RT_Role_Member row still
               // appears, but with null UserID, Status and comname.
               StringBuilder strSql = new StringBuilder();
               // strWhere is a single UserType value, not a where clause. It goes through
               // SqlLiteral and is compared for equality.
               strSql.Append(@"Select t1.DealerQz,t1.Dealer,t1.dealerid, UserID,Status,t2.name as comname from select_dealer  AS t1 LEFT JOIN [RT_Role_Member] AS t3 ON t1.dealerid=t3.dealerid LEFT JOIN RT_Role AS t2 ON t3.attrid=t2.attrid where UserType=" + SqlLiteral(strWhere) + "  ORDER BY t1.ParName,t1.DealerQz,t1.Dealer");
                return DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
           }

         //清空复制数据
           public override int DeleteCopyRights(string loginid, string fromid, string DBName)
           {
               // Both statements are sent as one batch. The delete clears the login's rows in
               // Comodity_Branch_Price before the insert runs.
               StringBuilder strSql = new StringBuilder();
               strSql.Append(@"DELETE FROM [Comodity_Branch_Price] WHERE dealerid=" + SqlLiteral(loginid) + @"
                          ");

               // The insert writes one row with parent 0, businessname set to loginid and dealerid
               // set to fromid.
               strSql.Append(@"insert into Select_Dealer_Price(parent,businessname,dealerid) select 0," + SqlLiteral(loginid) + "," + SqlLiteral(fromid));
               return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
           }

           //复制基础权限
           public override int CopyBasicRights(string loginid, string fromid, string DBName)
           {
               // Each of the three tables is cleared for loginid before the inserts. A repeated
               // copy therefore does not duplicate rows, and a source with no rows leaves the
               // target with none.
               StringBuilder strSql = new StringBuilder();
               // Role rows keep every source column except UserID and AddDate. Funds rows take
               // loginid as DealerID and the current time as ModifyTime. Limit rows get a fresh
               // newId() key, a fixed Limit_State of 2 and the source row's ID in ReferenceId. All
               // timestamps use the local clock in the format yyyy-MM-dd HH:mm:ss.
               strSql.Append(@"DELETE FROM [dbo].[RT_Role_Member] WHERE UserID=" + SqlLiteral(loginid) + @"
                               DELETE FROM [dbo].[Maindata_Dealer_Funds] WHERE DealerID=" + SqlLiteral(loginid) + @"
                               DELETE FROM [dbo].[Maindata_Dealer_Funds_Limit] WHERE DealerId=" + SqlLiteral(loginid) + @"
                               INSERT INTO [dbo].[RT_Role_Member]
(attrid
,issys
,Channel
,startdate
,enddate
,Status
,lock_flag
,DealerID
,DealerCompanyID
,DealerUserID
,UserPower
,UserID
,AddDate
)   
select attrid,issys,Channel ,startdate
,enddate
,Status
,lock_flag
,DealerID
,DealerCompanyID
,DealerUserID
,UserPower
," + SqlLiteral(loginid) + @",'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @"'
from RT_Role_Member where UserID=" + SqlLiteral(fromid) + @"
                               INSERT INTO [dbo].[Maindata_Dealer_Funds]
(DealerCompanyID,AccountBalance,YesWorth,GenTime,Opinion,Reason,State,Creater,Modifier,DealerID,ModifyTime)
select DealerCompanyID,AccountBalance,YesWorth,GenTime,Opinion,Reason,State,Creater,Modifier," + SqlLiteral(loginid) + @",'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @"'
from [Maindata_Dealer_Funds] where DealerID=" + SqlLiteral(fromid) + @"
                               INSERT INTO [dbo].[Maindata_Dealer_Funds_Limit]
(ID
,DealerUserId
,LimitId
,Limit_Money
,Limit_Creater
,Limit_Modifier
,Limit_State
,Limittype
,ReferenceId
,Remark
,DealerId
,Limit_CreateTime)select newId(),ddf.DealerUserId,ddf.LimitId
,ddf.Limit_Money,ddf.Limit_Creater,ddf.Limit_Modifier,2
,ddf.Limittype,ddf.ID,ddf.Remark
," + SqlLiteral(loginid) + @",'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @"'
from [Maindata_Dealer_Funds_Limit] ddf where ddf.DealerId=" + SqlLiteral(fromid) + @"     
                               ");
               // The return value is whatever ExcueNoQuery reports for the whole batch.
               return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
           }
           //复制经销商平台数据
           public override int CopyDealerPariceRights(string loginid, string fromid, string DBName)
           {
               // The target's Select_Dealer_Price rows are replaced by copies of the source's
               // rows. Only dealerid changes; parent and businessname are copied as they are.
               StringBuilder strSql = new StringBuilder();
               strSql.Append(@"DELETE FROM Select_Dealer_Price WHERE dealerid=" + SqlLiteral(loginid) + @"
                          insert into Select_Dealer_Price(parent,businessname,dealerid)
                          select parent,businessname," + SqlLiteral(loginid) + @"
                          from Select_Dealer_Price where dealerid=" + SqlLiteral(fromid) + @""
                          );
               return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
           }


           //更新DMS账户信用
           public override int UpdateDealerRights(string userid, string limittype, string limitvalue, string DBName)
          {
               // Every limit row matching both the user and the limit type gets the new amount. If
               // no row matches, nothing is inserted.
               StringBuilder strSql = new StringBuilder();
               strSql.Append(@" UPDATE [dbo].[Maindata_Dealer_Funds_Limit] SET Limit_Money=" + SqlLiteral(limitvalue) + @" where DealerUserId=" + SqlLiteral(userid) + @" and Limittype=" + SqlLiteral(limittype) + @"
                          ");



               return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
           }
        //    手机经销商系列 (GroupID IN (4,16,5)) 并且权限的定义尽量与编辑界面保持一致
        public override DataTable GetDealerMobileTree(string DBName)
        {
            /*手机客户端经销商*/
            StringBuilder strSql = new StringBuilder();
            // parent is the first businessname that starts with the dealer's id followed by a
            // comma. With no ORDER BY, the row chosen is not fixed when several match, and parent
            // is null when none match. Dealers without a DealerQz are left out.
            strSql.Append(@"SELECT   (select top 1 businessname from select_dealer_price where
                        businessname like dealerid+',%'
                        
                       )as parent, DealerId as business, DealerQz
                          FROM dbo.Select_Dealer
                          WHERE       0=0 and dealerqz is not null
                           and GroupID IN (4,16,5) ORDER BY PriRequeryType,parname,DealerQz
                          
                         
                          
");

            // The rows come ordered by PriRequeryType, parname and DealerQz, which sets the order
            // in which tree nodes appear.
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
            
        }
        //车系树
        public override DataTable GetDealerSerTree(string DBName)
        {
            StringBuilder strSql = new StringBuilder();

            // Only level-0 rows of PTYPE 3 with PSTATE 1 are read. parent is an empty string so
            // each row is a root, and type is the constant 'parenter'.
            strSql.Append(@"SELECT       '' as parent, PARNAME AS business,ID as id, 'parenter' AS type
FROM         dbo.PARA_GENERAL
WHERE    PTYPE=3 AND PARLEVEL=0 AND PSTATE =1 ORDER BY PID DESC,ORDERSN");



            return DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];

        }


        //公告管理
        public override DataTable DealersNoticesList(int page, int pagesize, ref int count, string begindate, string enddate, string title, string DBName)
        {
            StringBuilder wheressql = new StringBuilder();
            // Style 120 turns CreateTime into yyyy-mm-dd text, so dates are compared as strings by
            // day. For example, begindate "2020-01-05" keeps a notice created 2020-01-05 23:59.
            // Inputs must use the same format to compare correctly.
            if (!string.IsNullOrEmpty(begindate) && string.IsNullOrEmpty(enddate))
            {
                wheressql.Append(" and convert(char(10),CreateTime,120)>='" + begindate.Replace("'", "''") + "'");
            }
            else if (string.IsNullOrEmpty(begindate) && !string.IsNullOrEmpty(enddate))
            {
                wheressql.Append(" and convert(char(10),CreateTime,120)<='" + enddate.Replace("'", "''") + "'");
            }
            else if (!string.IsNullOrEmpty(begindate) && !string.IsNullOrEmpty(enddate))
            {
                wheressql.Append(" and convert(char(10),CreateTime,120)>='" + begindate.Replace("'", "''") + "' and convert(char(10),CreateTime,120)<='" + enddate.Replace("'", "''") + "'");
            }
            // With no title the filter is like '%%', which matches every non-null Title but still
            // leaves out rows whose Title is null.
            if (!string.IsNullOrEmpty(title))
            {
                wheressql.Append(" and Title like'%" + title.Replace("'", "''") + "%'");
            }
            else
            {
                wheressql.Append(" and Title like'%%'");
            }

            // The count uses the same filter as the page query, so count is the total number of
            // matches, not the size of the page.
            StringBuilder countSql = new StringBuilder();
            countSql.Append(@" SELECT  count(*) FROM  [Management_Dealer_Notices] WHERE 1=1 " + wheressql);
            // The first cell is cast straight to int. SQL Server returns count(*) as int, so the
            // cast matches that type.
            count = (int)DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(countSql.ToString());

            StringBuilder strSql = new StringBuilder();
            // The rows are numbered by CreateTime descending, and the page is the TOP pagesize
            // rows after pagesize*(page-1). For example, page 3 with pagesize 10 keeps RowNumber
            // above 20, giving rows 21 to 30, and page 1 starts after 0.
            strSql.Append(string.Format(@"
                            SELECT TOP {0} NoticeID ,Title ,Begin_Date ,End_Date ,CreateTime ,Content ,CreaterId ,ImageBytes FROM (
                             SELECT ROW_NUMBER() OVER (ORDER BY CreateTime desc ) AS RowNumber, NoticeID ,Title ,Begin_Date ,End_Date ,CreateTime ,Content ,CreaterId ,ImageBytes  FROM ( SELECT [NoticeID], [Title], [Begin_Date], [End_Date], [CreateTime], [Content], [CreaterId], [ImageBytes] FROM  [Management_Dealer_Notices] WHERE 1=1 {2}  
                             ) AS M
                             ) AS N                         
                              WHERE RowNumber >({0})*({1}-1) 
                             ", pagesize, page, wheressql));

            return DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        /// <summary>
        /// Every value is written as quoted text, and IsSystem is always 1.
        /// </summary>
        public override int NewNotice(string noticeid, string title, string begindate, string enddate, string createtime, string content, string loginid, string imageBytes, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // A null argument becomes an empty string and single quotes are doubled before
            // splicing. For example, O'Neil is stored through the literal 'O''Neil'.
            strSql.Append(@"insert into Management_Dealer_Notices(NoticeID,CreaterId,CreateTime,Begin_Date,End_Date,Title,Content,ImageBytes,IsSystem) 
                        values('" + (noticeid ?? "").Replace("'", "''") + "','" + (loginid ?? "").Replace("'", "''") + "','" + (createtime ?? "").Replace("'", "''") + "','" + (begindate ?? "").Replace("'", "''") + "','" + (enddate ?? "").Replace("'", "''") + "','" + (title ?? "").Replace("'", "''") + "','" + (content ?? "").Replace("'", "''") + "','" + (imageBytes ?? "").Replace("'", "''") + "',1)");
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
    }
}
