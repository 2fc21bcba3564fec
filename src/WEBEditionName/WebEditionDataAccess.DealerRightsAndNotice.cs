/*
 * Builds T-SQL text for dealer users, rights copying and dealer notices, then runs it through the
 * helper that SQLDBManger.getDbHelper returns for the database named by DBName. Each
 * caller-supplied string that is placed inside a SQL literal passes through EscapeSqlLiteral
 * first. The commodity, bank and branch rights updates instead hand a SqlParameter array to a
 * stored procedure. Several methods queue more than one statement in a single StringBuilder, so
 * the statements reach the server as one batch and their order matters. The notice list runs a
 * count query and then a ROW_NUMBER page query, and both are built from the same filter text.
 */
using DBUtility.DBManager;
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Text;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess : BaseWEBEditionName
    {
        public override int InsertDealerUsers(DataTable dt, string DBName)
        {
            // Both inserts for every row are gathered into one batch and sent in a single
            // ExcueNoQuery call, so the caller gets back whatever that one call returns.
            StringBuilder strSql = new StringBuilder();
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++) //插入Emp表
                {
                    // EmpName fills both FullName and Comment, and WorkDate comes from the
                    // application clock rather than the server's. Parid '002' and the other quoted
                    // values are written as fixed literals.
                    strSql.Append("insert into Emp(Parid,ID,FullName,IsBranchAdmin,WorkDate,CountKepp,Station,Comment,Tel,Valid,S_ID) " +
                                  "values('002','" + EscapeSqlLiteral(dt.Rows[i]["EmpID"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["EmpName"].ToString())
                                  + "',0,'" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "','5','" + EscapeSqlLiteral(dt.Rows[i]["EmpPosition"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["EmpName"].ToString()) + "','13943','1','LogicSys.SuperUser'); ");
                    //插入Att_Security
                    strSql.Append("Insert into Att_Security(ParId,PCode,PyCode,Valid,Comment,UserName,LoginName,UserPwd,CutOut,S_ID) VALUES('Emp','" + EscapeSqlLiteral(dt.Rows[i]["EmpID"].ToString()) + "','" + EscapeSqlLiteral(dt.Rows[i]["EmpID"].ToString()) + "','1',0,'','','1',0,'LogicSys.SuperUser');");
                }
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        public override int SetNextDealerUsers(string id, string name, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Unlike InsertDealerUsers, only four Emp columns are set here, so the others fall
            // back to whatever the table supplies for them.
            strSql.Append("INSERT INTO [Emp](Parid,ID,FullName,Valid) VALUES('002','" + EscapeSqlLiteral(id) +"','"+EscapeSqlLiteral(name)+"','1');");
            // Here PyCode takes the name, not the id, and UserName is the literal '1'. The leading
            // Emp insert ends with a semicolon, so the two statements run as one batch.
            strSql.Append( "INSERT INTO [dbo].[Att_Security] " +
                           "([ParId],[PCode],[PyCode],[Valid],[UserName],[Comment],[LoginName],[UserPwd],[CutOut],[S_ID]) " +
                            "VALUES('Emp','"+ EscapeSqlLiteral(id)+ "','"+EscapeSqlLiteral(name)+"',1,'1','0','','1','0','LogicSys.SuperUser')");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        //授权供应商选择
        public override int SetDealerProducer(string btypeid, string fullname, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Adds the supplier under ParId '006' as valid (1) and not cut out (0).
            strSql.Append("INSERT INTO [btype]([ParId],[PCode],[FullName],[Valid],[CutOut]) VALUES('006','"+EscapeSqlLiteral(btypeid)+"','"+EscapeSqlLiteral(fullname)+"',1,0);");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// 更新经销商用户权限
        /// </summary>
        public override int UpdateDealerUserRights(string LoginName, string empid, string empname, string salid, string salname, string clientid, string clientname, string password, string comment, string DBName)
        {

            StringBuilder strSql = new StringBuilder();

            // The numbered slots map as follows: PyCode takes clientname, CutOut takes clientid,
            // UserName takes empname, Comment takes empid, BtypeId takes salname, UserPwd takes
            // password and DiscountRate takes comment. The row is chosen by Parid '005' and Pcode
            // equal to LoginName.
            strSql.Append(string.Format(@"UPDATE Att_Security   SET PyCode ='{0}'
                                       ,CutOut ='{1}'
                                       ,UserName ='{2}'
                                       ,Comment ='{3}'
                                       ,BtypeId ='{4}'
                                       ,UserPwd ='{6}',DiscountRate='{7}' WHERE Parid = '005' AND Pcode = '{8}'", EscapeSqlLiteral(clientname), EscapeSqlLiteral(clientid), EscapeSqlLiteral(empname), EscapeSqlLiteral(empid), EscapeSqlLiteral(salname), EscapeSqlLiteral(salid), EscapeSqlLiteral(password), EscapeSqlLiteral(comment), EscapeSqlLiteral(LoginName)));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        //供应商授权
        public override DataTable GetRightsTableLists(string SetUserTypeID, string parid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public override DataTable GetDealerCommoditiesSelector(string sqlWhere, string order, string parid, string userid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }

        public override DataTable GetDealerBankSelector(string typeId, string UserId, string aparidd, string DBName)
        {
            DataTable dt1 = new DataTable();
            return dt1;
        }
        public override DataTable GetDealerBranchSelector(string strWhere, string order, string parid, string userid, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }
        //更新配件权限
        public override int UpdateCommoditiesRights(string EditionName, string pcode, string zt, string userid, string DBName)
        {
            var sp = "";
            // @sp is always sent as an empty string. The other four arguments are passed straight
            // to the procedure as typed parameters, not spliced into SQL text.
            SqlParameter[] p = new SqlParameter[]
            {
                new SqlParameter("@sp",sp),
                new SqlParameter("@UserId",userid),
                new SqlParameter("@pcode",pcode),
                new SqlParameter("@zt",zt),
                new SqlParameter("@EditionName",EditionName),
            };

            // The outcome of IsRunProcedure is discarded. The method returns 1 whenever this call
            // comes back without throwing.
            SQLDBManger.getDbHelper(DBName).IsRunProcedure("usp_InsertOrUpdate_Commodity_Rights", p);
            return 1;

        }
        //更新银行权限
        public override int UpdateBankRights(string EditionName, string atypeid, string zt, string userid, string DBName)
        {
            var sp = "";

            // atypeid is sent as @pcode to the same procedure that the commodity update uses, and
            // the return value is again a fixed 1.
            SqlParameter[] p = new SqlParameter[]
            {
                new SqlParameter("@sp",sp),
                new SqlParameter("@UserId",userid),
                new SqlParameter("@pcode",atypeid),
                new SqlParameter("@zt",zt),
                new SqlParameter("@EditionName",EditionName),
            };

            SQLDBManger.getDbHelper(DBName).IsRunProcedure("usp_InsertOrUpdate_Commodity_Rights", p);
            return 1;
        }
        //更新客户权限
        public override int UpdateBranchRights(string EditionName, string pcode, string zt, string userid, string DBName)
        {
            var sp = "";

            // The branch update sends the same parameter shape to the same procedure as the two
            // methods above.
            SqlParameter[] p = new SqlParameter[]
            {
                new SqlParameter("@sp",sp),
                new SqlParameter("@UserId",userid),
                new SqlParameter("@pcode",pcode),
                new SqlParameter("@zt",zt),
                new SqlParameter("@EditionName",EditionName),
            };

            SQLDBManger.getDbHelper(DBName).IsRunProcedure("usp_InsertOrUpdate_Commodity_Rights", p);
            return 1;
        }
        //获取复制经销商权限列表
        public override DataTable GetCopyDealerRightsList(string strWhere, string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }
        //复制经销商前删除
        public override int DeleteCopyRights(string loginid, string fromid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The two DELETEs are separated only by the trailing space, which T-SQL accepts as a
            // batch separator. Assigned grades are cleared for every event type, but DpmUser rows
            // are cleared only for the events that LimitSetting in the BaseDNA database lists for
            // fromid.
            strSql.Append("DELETE FROM Rgt_AssignGrade WHERE UserId='" + EscapeSqlLiteral(loginid) + "' ");
            strSql.Append("DELETE FROM Rgt_DpmUser WHERE ValidType='01' AND UserId='" + EscapeSqlLiteral(loginid) + "' AND EventType IN (SELECT Limit_Statement FROM [BaseDNA].[dbo].[LimitSetting] WHERE Event_Statement='" + EscapeSqlLiteral(fromid) + "') ");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        //复制经销商权限
        public override int CopyBasicRights(string loginid, string fromid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();

            // The target user's rows are deleted first so that the copies below replace them
            // instead of adding duplicates. Note that the AssignGrade and CommiUser deletes do not
            // filter on ValidType.
            strSql.Append("DELETE FROM Rgt_DpmUser WHERE ValidType='01' AND UserId='" + EscapeSqlLiteral(loginid) + "' " +
                          "DELETE FROM Rgt_AssignGrade WHERE UserId='" + EscapeSqlLiteral(loginid) + "' " +
                          "DELETE FROM Rgt_CommiUser WHERE UserId='" + EscapeSqlLiteral(loginid) + "' ");

            // Copies the source user's ValidType '01' grade rows under loginid. S_Time is the
            // application clock sent as text, while M_Time is the server's GETDATE().
            strSql.Append("INSERT INTO Rgt_AssignGrade (UserId,EventType,MaxGrade,DefGrade,Comment,GradeType,AccumType,S_ID,S_Time,M_ID,M_Time)" +
                                                     "SELECT '" + EscapeSqlLiteral(loginid) + "', EventType, MaxGrade, DefGrade, Comment, GradeType, AccumType,'SuperUser', '" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "','SuperUser', GETDATE() " +
                                                     "FROM Rgt_AssignGrade " +
                                                     "WHERE ValidType='01' AND UserId='" + EscapeSqlLiteral(fromid) + "' ");

            strSql.Append("INSERT INTO Rgt_CommiUser (UserId,EventType,MaxGrade,DefGrade,Comment,GradeType,AccumType,S_ID,S_Time,M_ID,M_Time)" +
                                                     "SELECT '" + EscapeSqlLiteral(loginid) + "', EventType, MaxGrade, DefGrade, Comment, GradeType, AccumType,'SuperUser', '" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "','SuperUser', GETDATE() " +
                                                     "FROM Rgt_CommiUser " +
                                                     "WHERE ValidType='01' AND UserId='" + EscapeSqlLiteral(fromid) + "' ");

            // ValidType is copied from the source row, and the WHERE clause pins it to '01'.
            strSql.Append("INSERT INTO Rgt_DpmUser (ValidType,UserId,EventType,S_ID,S_Time,M_ID,M_Time) " +
                                                    "SELECT ValidType,'" + EscapeSqlLiteral(loginid) + "',EventType,'SuperUser','" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "','SuperUser',GETDATE() " +
                                                    "FROM Rgt_DpmUser WHERE ValidType='01' AND UserId='" + EscapeSqlLiteral(fromid) + "' ");

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        //复制经销商批价权限
        public override int CopyDealerPariceRights(string loginid, string fromid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The INSERT has no column list, so the fifteen selected values must match
            // Rgt_StoreGgrade's column order exactly. The delete runs first in the same batch so
            // loginid ends up with only the copied rows.
            strSql.Append("DELETE FROM Rgt_StoreGgrade WHERE ValidType='01' AND UserId='" + EscapeSqlLiteral(loginid) + "' " +
                                          "INSERT INTO Rgt_StoreGgrade SELECT ValidType,'" + EscapeSqlLiteral(loginid) + "',StDays,StPrice,BtnSale,BtnITrf,BtnDrftS,BtnOTrf,BtnDrftE,SoftLev," +
                                          "HardLev,'SuperUser',GETDATE(),'SuperUser',GETDATE() FROM Rgt_StoreGgrade WHERE ValidType='01' AND UserId='" + EscapeSqlLiteral(fromid) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        //授权资料
        public override int UpdateDealerRights(string userid, string limittype, string limitvalue, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // limittype chooses the ValidType row whose LimitValue is replaced for this user. If
            // no row matches, nothing is inserted.
            strSql.Append("UPDATE Rgt_GradeDef SET LimitValue='" + EscapeSqlLiteral(limitvalue) + "' WHERE UserId='" + EscapeSqlLiteral(userid) + "' AND ValidType='" + EscapeSqlLiteral(limittype) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        //获取经销商售后授权
        public override DataTable GetDealerMobileTree(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }
        //授权经销商售后授权
        public override DataTable GetDealerSerTree(string DBName)
        {
            DataTable dt = new DataTable();
            return dt;
        }



        public override DataTable DealersNoticesList(int page, int pagesize, ref int count, string begindate, string enddate, string title, string DBName)
        {
            #region
            StringBuilder strWhere = new StringBuilder();
            // Both date bounds are strict (> and <). With both dates supplied, rows created
            // exactly on begindate or enddate are left out.
            if (!string.IsNullOrEmpty(begindate) && string.IsNullOrEmpty(enddate))
            {
               // Each fragment starts with "and" because it is appended after the fixed condition
               // "noticeid is not null", which is always present.
               strWhere.Append("and createtime> '"+EscapeSqlLiteral(begindate)+"'");
            }
            else if (string.IsNullOrEmpty(begindate) && !string.IsNullOrEmpty(enddate))
            {
                strWhere.Append("and createtime< '" + EscapeSqlLiteral(enddate) + "'");
            }
            else if (!string.IsNullOrEmpty(begindate) && !string.IsNullOrEmpty(enddate))
            {
                strWhere.Append("and createtime> '" + EscapeSqlLiteral(begindate) + "' and createtime< '" + EscapeSqlLiteral(enddate) + "'");
            }
            if (!string.IsNullOrEmpty(title))
            {
                strWhere.Append("and title like '%" + EscapeSqlLiteral(title) + "%' "  );
            }
            #endregion
            #region 统计记录数
            StringBuilder strCount = new StringBuilder();
            // coalesce keeps the first cell numeric, so the (int) cast always has a value to
            // unbox. count is filled before the page query runs.
            strCount.Append(@"Select coalesce(count(noticeid),0)
                                    from Notice
                                     where Notice.noticeid is not null  " + strWhere + @"
                             ");
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strCount.ToString());
            #endregion

            StringBuilder strSql = new StringBuilder();
            // Page is 1-based. With page 3 and pagesize 10, rows 21 through 30 are returned,
            // numbered newest createtime first. Index {2} puts the same filter used for the count
            // into the query.
            strSql.Append(string.Format(@"wITH tt AS
                                                      (Select ROW_NUMBER() over( order by createtime DESC) as row,noticeid,submittime, createtime, title, content, begindate, enddate, name,Remark
                                                    from Notice
                                                     where Notice.noticeid is not null  {2}
                                           ) 
                                        SELECT * FROM tt WHERE row BETWEEN(({1}- 1) * {0} + 1) AND({1} * {0}) order by row", pagesize, page, strWhere));
            // Only the first table of the returned DataSet is used.
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }
        //经销商公告发送
        public override int NewNotice(string noticeid,string title,string begindate,string enddate, string createtime,string content,string loginid,string imageBytes, string DBName)
        {
           StringBuilder strSql = new StringBuilder();
            // imageBytes is stored as an escaped string literal in NoticeImage. createtime comes
            // from the caller, while submittime is stamped from the application clock and Remark
            // is left empty.
            strSql.Append("insert into Notice(noticeid ,name ,createtime ,begindate, enddate, title,  content, NoticeImage, submittime,Remark)values('" + EscapeSqlLiteral(noticeid) + "','" + EscapeSqlLiteral(loginid) + "','" + EscapeSqlLiteral(createtime) + "','" + EscapeSqlLiteral(begindate) + "','" + EscapeSqlLiteral(enddate) + "','" + EscapeSqlLiteral(title) + "','" + EscapeSqlLiteral(content) + "','"+ EscapeSqlLiteral(imageBytes) + "','"+ System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "','')");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
    }
}
