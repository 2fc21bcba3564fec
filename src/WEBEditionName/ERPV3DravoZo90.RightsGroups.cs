/*
 * Builds SQL text by string concatenation and runs it against the database picked by DBName
 * through SQLDBManger.getDbHelper, covering product picture removal, producer renaming, importing
 * employees into tSort, user permission lookups, phone binding, and management of permission
 * groups in tOffsetRights and their tree links in tOffsetRightsTreeList. Every user-supplied value
 * except strWhere and the SQL passed to UpdateFastSetRightsGroup goes through EscapeSqlLiteral
 * before being placed inside quotes. The paged queries treat page as a zero-based row offset and
 * return rows page+1 through page+pagesize of a ROW_NUMBER ordering, while a separate count query
 * fills the ref count. Multi-step methods issue each step as its own call to the helper.
 */
using System;
using System.Data;
using System.Text;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {

        //删除商品图片
        public override int DeleteCommoditiesPhotoes(string ptypeid, string count, string DBName)
        {
            // The picture row for the given PicOrder is deleted first, and the surviving rows are
            // counted afterwards, so RowCount reflects what is left after the delete.
            StringBuilder strsql = new StringBuilder();
            strsql.Append("delete from tPType_Picture where PTypeID ='" + EscapeSqlLiteral(ptypeid) + "' and PicOrder ='" + EscapeSqlLiteral(count) + "' ");
            int resultInt = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql.ToString());

            StringBuilder strsql1 = new StringBuilder();
            strsql1.Append("select PTypeID from tPType_Picture where PTypeID ='" + EscapeSqlLiteral(ptypeid) + "' ");
            int RowCount = SQLDBManger.getDbHelper(DBName).Query(strsql1.ToString()).Tables[0].Rows.Count;

            StringBuilder strsql2 = new StringBuilder();

            // With two rows left, count decides how they are rearranged; the result is the
            // affected count of that follow-up statement, not of the delete.
            if (RowCount == 2)////二张图片
            {
                if (count == "1")////烙印要删除 要把原图换过来
                {
                    // Both updates run in one batch and their order matters: the OriginalUrl copy
                    // must target PicOrder=2 before the second update renumbers that row to 1.
                    strsql2.Append("update tPType_Picture set OriginalUrl  =PicAddress where PTypeID ='" + EscapeSqlLiteral(ptypeid) + "' and PicOrder=2 ;update tPType_Picture set PicOrder=1 where PTypeID ='" + EscapeSqlLiteral(ptypeid) + "' and PicOrder=2 ");
                }
                else if (count == "2")/////原图删除 要把烙印替换过来 用烙印图片替换原始图片 删除烙印图片
                {
                    // Removing picture 2 copies OriginalUrl into PicAddress on the PicOrder=1 row
                    // itself.
                    strsql2.Append("update tPType_Picture set PicAddress  =OriginalUrl where PTypeID ='" + EscapeSqlLiteral(ptypeid) + "' and PicOrder=1 ");
                }
                else
                {
                    // Any count other than "1" or "2" skips the follow-up and reports only the
                    // delete's affected rows.
                    return resultInt;
                }
            }
            else if (RowCount == 1)////1张图片
            {
                // With a single row left, its PicAddress is blanked instead of being deleted.
                strsql2.Append("update tPType_Picture set PicAddress  =''  where PTypeID ='" + EscapeSqlLiteral(ptypeid) + "'  ");
            }
            else////没有的情况
            {
                // Zero rows, or more than two, also return the delete's affected count with no
                // follow-up.
                return resultInt;
            }

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql2.ToString());

        }


        /// <summary>
        /// Returns the string "OK" when SetTable holds CodeNum E6_Type_3 with CodeValue '01', and
        /// an empty string when no such row exists.
        /// </summary>
        public override string IsStockStandards(string DBName)
        {

            string sql = "select  ok='OK' from SetTable where CodeNum='E6_Type_3' and CodeValue='01'";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0]["ok"].ToString();
            }
            else
                return "";

        }

        /// <summary>
        /// 修改商品生产厂家
        /// </summary>

        public override int SetProducer(string btypeid, string fullname, string DBName)
        {
            var strsql = new StringBuilder();
            // The tSort update has where 1=2 and matches no rows, so only the t_BType update
            // changes data; it sets both FullName and Name to fullname.
            strsql.Append("update tSort set lastupdatetime=GETDATE(),ptoido='" + EscapeSqlLiteral(btypeid) + "' " +
                          "where 1=2;update  t_BType set FullName='" + EscapeSqlLiteral(fullname) + "',Name='" + EscapeSqlLiteral(fullname) + "' where BTypeID='" + EscapeSqlLiteral(btypeid) + "'");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql.ToString());
        }


        #region 财务平台导入用户：

        /// <summary>
        /// Loads active employees of the listed types, inserts one tSort row per employee in one
        /// batch, and returns how many employees were found; fullName collects loginids of
        /// employees whose name already had a tSort entry.
        /// </summary>
        public override int PLImportEmploee(string DBName, ref string fullName, string etypeid)
        {
            string ruleCodeEtype = ""; string sql = "";
            if (!string.IsNullOrEmpty(etypeid))
            {
                // etypeid is a ';'-separated list whose entries carry the type id before the first
                // comma, e.g. "3,a;-1,b" yields the ids "3" and "-1".
                var arrayT = etypeid.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < arrayT.Length; i++)
                {
                    var typeid = arrayT[i].Split(',')[0];
                    if (string.Equals(typeid, "-1"))//情况一：类别为-1，导入数据的EtypeID为0
                    {
                        // A type id of -1 is turned into EtypeID='0' instead of being used as
                        // given.
                        ruleCodeEtype = string.Concat(ruleCodeEtype, string.Format("EtypeID='{0}' or ", 0));
                    }
                    else
                    {
                        // Both branches append the same OR clause, so an id's position in the list
                        // does not change the filter.
                        if (i == 0)//如果是第一个类型，则直接赋值
                        {
                            ruleCodeEtype = string.Concat(ruleCodeEtype, string.Format("EtypeID='{0}' or ", EscapeSqlLiteral(typeid)));

                        }
                        else //不是第一个类型则先取原来的值再加新的值
                        {
                            ruleCodeEtype = string.Concat(ruleCodeEtype, string.Format("EtypeID='{0}' or ", EscapeSqlLiteral(typeid)));
                        }
                    }
                }
            }
            // The OR chain always ends with 1=2, so an empty or null etypeid selects no employees;
            // for "3,a;-1,b" the filter is EtypeID='3' or EtypeID='0' or 1=2.
            sql = string.Format(@"select * from mEmployee_All where isstop=0 and ({0} 1=2)", ruleCodeEtype);


            var dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            var count = 0;
            if (dt.Rows.Count > 0)
            {
                DataTable dt2 = new DataTable();
                sql = string.Empty; var fullnamenew = string.Empty;

                for (int i = 0; i < dt.Rows.Count; i++)
                {

                    // Looks for an existing tSort row with titleoid=0 whose ptoid is the Sort
                    // value of any mEmployee sharing this employee's name.
                    var existed = string.Format(@"select  * from tSort where titleoid=0 and
                                    ptoid in
                                    (select SOrt from mEmployee where name='{0}')", EscapeSqlLiteral(dt.Rows[i]["name"].ToString()));
                    dt2 = SQLDBManger.getDbHelper(DBName).Query(existed).Tables[0];
                    if (dt2.Rows.Count > 0)
                    {
                        // On a match the loginid is appended with a trailing comma and the new
                        // entry is named with "(1)" added, e.g. "Li" becomes "Li(1)".
                        fullName = string.Concat(fullName, dt.Rows[i]["loginid"].ToString(), ",");
                        fullnamenew = string.Concat(dt.Rows[i]["name"].ToString(), "(1)");
                    }
                    else
                        fullnamenew = dt.Rows[i]["name"].ToString();


                    // CobName and fullname get the chosen name, ptoid the loginid, CPtoID the
                    // EmployeeID, and CTitleOID the id of the tSort row whose fullname is the
                    // fixed sales code label; creatTime is the server time as style-21 text.
                    sql = string.Concat(sql, string.Format(@"insert into tSort 
                    (Titleoid,CobName,ptoid,CPtoID,fullname,NumCode,CInterVal,bNumCode,bCInterVal,pNumCode,pCInterVal,creatTime,lastupdatetime,CTitleOID,CYear ,DbVer)

                VALUES
                (0,'{0}','{1}','{2}','{0}'
                ,0 ,0,0,0,0,0
                 ,(select CONVERT(varchar(100), GETDATE(), 21)),1 
                ,(select id from tSort where fullname='销售编码')
                ,year(getdate()),0 )
                 ;", EscapeSqlLiteral(fullnamenew), EscapeSqlLiteral(dt.Rows[i]["loginid"].ToString()), EscapeSqlLiteral(dt.Rows[i]["EmployeeID"].ToString())));
                    // Right after the insert, creatTime on every Titleoid=0 row with this CobName
                    // is overwritten with the client clock in yyyy-MM-dd HH:mm:ss form.
                    sql = string.Concat(sql, string.Format(@"update tSort set creatTime='{1}' where CobName='{0}' and Titleoid=0 ;",
                        EscapeSqlLiteral(fullnamenew), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
                }
                // Drops the final character, which is the trailing comma left by the last appended
                // loginid.
                if (!string.IsNullOrEmpty(fullName))
                    fullName = fullName.Remove(fullName.Length - 1, 1);

                // All inserts and updates built in the loop are sent as a single batch; the method
                // still returns the number of selected employees, not the rows affected.
                int resultInt = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);///先执行语句
                count = dt.Rows.Count;

            }

            return count;
        }


        /// <summary>
        /// 查询用户权限（加载权限用户列表）
        /// </summary>
        /// <returns></returns>
        public override string IsUserPower(string DBName)
        {

            // Lists active employees whose oflag is 'o_limit'; the helper's sqltoname turns the
            // result into the returned string.
            var sql = "select loginid,name  from mEmployee where isstop=0 and oflag='o_limit'";
            return SQLDBManger.getDbHelper(DBName).sqltoname(sql, 0);

        }

        /// <summary>
        /// 根据员工登录名查询权限数据
        /// </summary>
        /// <returns></returns>
        public override DataTable IsUserLimit(string loginid, string DBName)
        {

            // Returns every sLimitTable row for the login, one per limit type stored.
            string sql = string.Format("select * from sLimitTable where loginid='{0}'", EscapeSqlLiteral(loginid));

            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

        }

        #endregion

        #region 专用权限管理

        /// <summary>
        /// 获得用户权限列表
        /// </summary>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public override DataTable GetRALMEVELUserRightsList(int page, int pagesize, ref int count, string DBName)
        {

            //获得总数
            var _sql = "SELECT count(mEmployee.LoginID) from mEmployee where mEmployee.isstop=0";
            // The total counts all active employees regardless of the requested page.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(_sql);
            //获得列表数据
            var strSql = new StringBuilder();
            // Rows are numbered by loginid descending; page=20 and pagesize=10 return rows 21 to
            // 30.
            strSql.Append(string.Format(@"SELECT * from (SELECT  mEmployee.loginid, mEmployee.EmployeeID, mEmployee.Name,employeeNo,rowSelect=ROW_NUMBER() over (order by mEmployee.loginid desc) from mEmployee where mEmployee.isstop=0 ) tt where tt.rowSelect between {0} and {1}",
                page + 1, page + pagesize));

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];

        }


        /// <summary>
        /// 获取员工列表
        /// </summary>
        /// <returns></returns>
        public override DataTable GetisstopUserRegister(string typeid, string VirualName, string DBName)
        {
            string sqlstr = "";
            if (!string.IsNullOrEmpty(VirualName))
            {
                // With VirualName given, only the relation rows of that login's EmployeeID are
                // used to widen the type filter; otherwise every relation row counts.
                sqlstr = "EmployeeID=(select EmployeeID from mEmployee where loginid='" + EscapeSqlLiteral(VirualName) + "')";
            }
            else
            {
                sqlstr = "1=1";
            }



            // An employee matches when its EtypeID equals typeid, when typeid is '0' (so '0'
            // returns all active employees), or when its EtypeID is a SmallEtypeID in the chosen
            // relation rows; Name and LoginId are then space-padded to 100 and 800 characters
            // before being returned.
            string sql = @"declare @sqls table (Name  nvarchar(100),LoginId varchar(800));
                            declare @i int
                            declare @sqlstr varchar(7000)
                            insert into @sqls(Name,LoginId ) select Name,LoginId from mEmployee where ( EtypeID='" + EscapeSqlLiteral(typeid) + "' or '0'='" + EscapeSqlLiteral(typeid) + @"' or EtypeID in (SELECT SmallEtypeID as EtypeID from  tEmployee_EtypeRelation where 
                     " + sqlstr + @")) and mEmployee.isstop=0 
                            set @i=0
                            update @sqls set Name=Name+space(100-len(Name))    update @sqls set LoginId=LoginId+space(800-len(LoginId))
                            select *  from @sqls ";


            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return dt;
        }

        /// <summary>
        /// 绑定手机设备
        /// </summary>
        /// <param name="loginid"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        public override bool updateBindingPnoneMode(string loginid, string guid, string DBName)
        {
            // Marks the login as bound to a mobile device, stores the device guid and the bind
            // time; true when at least one row was updated.
            string sql = string.Format(@"update mEmployee set ismobile=1 ,DeviceID ='{0}',bindTime=getdate() where loginid='{1}'", EscapeSqlLiteral(guid), EscapeSqlLiteral(loginid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// 解绑手机设备
        /// </summary>
        /// <param name="loginid"></param>
        /// <returns></returns>
        public override bool delBindingPnoneMode(string loginid, string DBName)
        {
            // Unbinding clears only ismobile; DeviceID and bindTime keep their last values.
            string sql = string.Format(@"update mEmployee set ismobile=0  where loginid='{0}'", EscapeSqlLiteral(loginid));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }


        /// <summary>
        /// 查询权限分组
        /// </summary>
        /// <param name="DBName"></param>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public override DataTable GetRightsGroup(string DBName, int pagesize, int page, ref int count)
        {
            // Groups are numbered newest lastmodifytime first and sliced by the same page+1 to
            // page+pagesize range as the other paged queries.
            var sql =
                string.Format(@"select OffsetLimit.id as LimitId,OffsetLimit.code as LimitCode,OffsetLimit.offsetname as LimitName,OffsetLimit.comment as Limitcomment,OffsetLimit.lastmodifytime from 
                            (SELECT  rowSelect=ROW_NUMBER() over (order by OffsetLimit.lastmodifytime desc,OffsetLimit.lastmodifytime desc)
                                     ,OffsetLimit.id, OffsetLimit.code , OffsetLimit.offsetname, OffsetLimit.comment, OffsetLimit.lastmodifytime  
                            FROM  tOffsetRights as OffsetLimit ) OffsetLimit where OffsetLimit.rowSelect between {0} and {1}", page + 1, page + pagesize);

            var sqlCount =
                string.Format("SELECT  count(1) as  count from tOffsetRights OffsetLimit ", "");
            // count covers every tOffsetRights row, independent of the page requested.
            count = (int)SQLDBManger.getDbHelper(DBName)
                .GetFirstCell(sqlCount);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 获取权限设置数据(单据打印权限)
        /// </summary>
        /// <returns></returns>
        public override DataTable GetRALMEVELRightsSetting(int page, int pagesize, ref int count, string strWhere, string DBName)
        {

            //获得总数
            string _sql = string.Concat("SELECT count(NAME) from sOffsetRights ", strWhere);
            // strWhere is inserted as-is into both the count and the list query, so it must be
            // empty or a complete clause starting with WHERE.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(_sql);
            //获得列表数据
            StringBuilder strSql = new StringBuilder();
            // Ordering by CHARINDEX(',',Property) places Property values without a comma (position
            // 0) before those containing one, then sorts by Property.
            strSql.Append(string.Format(string.Concat(@"SELECT * from (SELECT Property,NAME,Memo,rowSelect= ROW_NUMBER() OVER (ORDER BY  CHARINDEX(',',Property),Property)  from sOffsetRights ", strWhere, " ) tt  where tt.rowSelect between {0} and {1}"),
                page + 1, page + pagesize));

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 判断权限类型是否存在
        /// </summary>
        /// <param name="limitCode"></param>
        /// <returns></returns>
        public override bool ExistLimitGroup(string limitCode, string limitName, string DBName)
        {
            // A group counts as existing when either its code or its name is already used by any
            // row.
            var sql = string.Format(@"select count(0) from  tOffsetRights where code='{0}' or offsetname='{1}'",
                EscapeSqlLiteral(limitCode), EscapeSqlLiteral(limitName));
            return (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql) > 0;
        }

        /// <summary>
        /// 修改权限类型组
        /// </summary>
        /// <param name="limitCode"></param>
        /// <param name="limitName"></param>
        /// <param name="comment"></param>
        /// <param name="LimitId"></param>
        /// <returns></returns>
        public override bool EditLimitGroup(string LimitId, string limitCode, string limitName, string comment, string DBName)
        {
            // Updates the group with the given id and stamps lastmodifytime with the server time;
            // true when a row was changed.
            var sql = string.Format(
                @"update tOffsetRights set code='{0}',offsetname='{1}',comment='{2}',lastmodifytime=getdate() where id='{3}'",
                EscapeSqlLiteral(limitCode), EscapeSqlLiteral(limitName), EscapeSqlLiteral(comment), EscapeSqlLiteral(LimitId));

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// 删除权限类型组
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public override bool DelLimitGroup(string id, string DBName)
        {
            // The comma list is turned into quoted values, e.g. "3, 5,,7" becomes '3','5','7'.
            var idList = ToSqlInList(id);
            var sql = string.Format(@"delete from tOffsetRights where id in ({0})", idList);
            //删除权限类型组关联表数据
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0)
            {
                // Tree links are removed only after at least one group row was deleted, and true
                // is returned whatever this second delete affects.
                sql = string.Format(@"delete from tOffsetRightsTreeList where GroupId in ({0})", idList);
                var a = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
                return true;
            }
            else  //表示删除失败
            {
                return false;
            }

        }


        /// <summary>
        /// 获取pos菜单树形结构（除服务权限）
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetRALMEVELMobileTreeList(string DBName)
        {
            // Excludes the seven ids that GetRALMEVELServTreeList returns, so the two trees
            // together cover all of sPos_WinFormTreeList.
            var strSql = new StringBuilder();
            strSql.Append(
                @"select id,comment as title,parentid from sPos_WinFormTreeList 
where Id not in (151,155,161,105,107,109,157)");

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];

        }

        public override bool AddLimitGroup(string limitCode, string limitName, string comment, string DBName)
        {
            // lastmodifytime is written from DateTime.Now.ToString(), so its text form follows the
            // current culture.
            var strSql = string.Format(@"insert into tOffsetRights(code,offsetname,comment,lastmodifytime) 
values('{0}','{1}','{2}','{3}')", EscapeSqlLiteral(limitCode), EscapeSqlLiteral(limitName), EscapeSqlLiteral(comment), DateTime.Now.ToString());
            var res = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
            if (res)
            {
                //关联tOffsetRightsTreeList
                strSql = string.Format(
                    @"insert into tOffsetRightsTreeList (GroupId,TreeId,GroupName) 
select Id,ParentId,'{0}' from sPos_WinFormTreeList where CHARINDEX(','+CONVERT(varchar(20),ParentId)+',',
',14,15,16,28,29,51,',')<=0 and parentid<>0
union all 
select Id,Id,'{0}' from sPos_WinFormTreeList where CHARINDEX(','+Convert(varchar(20),Id)+',',
',14,15,16,28,29,51,',')>0 and mobileClient<>1", EscapeSqlLiteral(limitCode));
                // The result reflects only this link insert; the group row stays inserted even
                // when no link rows are added.
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
            }
            else
                return res;
        }

        /// <summary>
        /// 修改正式判断权限类型是否存在
        /// </summary>
        /// <param name="LimitId"></param>
        /// <param name="limitCode"></param>
        /// <param name="limitName"></param>
        /// <returns></returns>
        public override bool ExistEditLimitGroup(string LimitId, string limitCode, string limitName, string DBName)
        {
            // Same duplicate test as ExistLimitGroup but ignores the row being edited, so keeping
            // its own code or name is allowed.
            var sql = string.Format(@"select count(0) from  tOffsetRights where (code='{0}' or offsetname='{1}') and id<>'{2}'", EscapeSqlLiteral(limitCode), EscapeSqlLiteral(limitName), EscapeSqlLiteral(LimitId));
            return (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql) > 0;
        }

        /// <summary>
        /// 获取pos菜单树形结构（仅服务权限）
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetRALMEVELServTreeList(string DBName)
        {
            var strSql = new StringBuilder();
            // Returns only the seven ids that GetRALMEVELMobileTreeList leaves out.
            strSql.Append(
                @"select id,comment as title,parentid from sPos_WinFormTreeList where id in (151,155,161,105,107,109,157) ");

            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];

        }

        #endregion





        #region 权限快速设置


        /// <summary>
        /// 获取权限类型（查询条件快速设置的）
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetFastSetRightsGroup(string DBName)
        {
            var strSql = new StringBuilder();
            // Lists every group's id and name, without paging or ordering.
            strSql.Append(@"select id,offsetname from tOffsetRights  ");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];

        }

        /// <summary>
        /// 根据权限id获取当前条件权限
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public override DataTable GetRightsByRightsGroupId(string id, string DBName)
        {
            var strSql = new StringBuilder();
            strSql.Append("select * from tOffsetRights where id='" + EscapeSqlLiteral(id) + "' ");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];

        }

        /// <summary>
        /// 添加设置用户权限
        /// </summary>
        /// <returns></returns>
        public override string AddFastSetRightsGroup(string userid, string limitType, string limitValue)
        {
            var sql = new StringBuilder();
            // Only builds the update text without running it; the caller passes it to
            // UpdateFastSetRightsGroup together with DBName. The SPrice branch produces the same
            // statement the general branch would for limitType 'SPrice'.
            if (string.Equals(limitType, "SPrice"))
                sql.Append("update sLimitTable set limitname='" + EscapeSqlLiteral(limitValue) + "' where loginid='" + EscapeSqlLiteral(userid) + "' and limitType='SPrice'");
            else
                sql.Append("update sLimitTable set limitname='" + EscapeSqlLiteral(limitValue) + "' where loginid='" + EscapeSqlLiteral(userid) +
                           "' and limitType='" + EscapeSqlLiteral(limitType) + "'");

            return sql.ToString();
        }

        public override int UpdateFastSetRightsGroup(string sql, string DBName)
        {
            // Runs whatever SQL text it receives and returns the helper's affected-row count.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        #endregion

        #region 进销存权限

        /// <summary>
        /// 获得进销存的权限
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public override DataTable GetRALMEVELPriceRightsList(string userid, string DBName)
        {
            StringBuilder strsql1 = new StringBuilder();
            // Each group gets LimitType '1' when its offsetId appears in the comma list held in
            // LimitName of the first sLimitTable row for the login, e.g. list "3,15" with offsetId
            // 5 gives '0' because ",5," is not in ",3,15,". A fixed extra row carries the SPrice
            // limitname, or 0 when the user has none.
            strsql1.Append(@"select OffsetName as LimitName,
case when CHARINDEX(','+convert(varchar(50),offsetId)+',',(select top 1 ','+LimitName+',' from sLimitTable where  loginid='" + EscapeSqlLiteral(userid) + @"'))>0 then 
'1' else '0' end  as LimitType
from tOffsetRights 
union all select '保价权限' as LimitName,isnull((select top 1 limitname from sLimitTable where  loginid='" + EscapeSqlLiteral(userid) + @"' and limittype='SPrice'),0) as LimitType");

            return SQLDBManger.getDbHelper(DBName).Query(strsql1.ToString()).Tables[0];

        }

        #endregion

        private static string EscapeSqlLiteral(string value)
        {
            // Doubles every single quote so the value can sit inside a quoted literal; a null
            // stays null and becomes empty text when concatenated or formatted.
            return value == null ? null : value.Replace("'", "''");
        }

        private static string ToSqlInList(string ids)
        {
            // Null or empty input yields an empty list; blank entries are dropped and each
            // remaining id is trimmed, escaped and quoted.
            var parts = (ids ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = "'" + EscapeSqlLiteral(parts[i].Trim()) + "'";
            }
            return string.Join(",", parts);
        }

    }
}
