/*
 * Reads and changes permission groups, permission entries, per-user assignments, menu trees and a
 * few product, supplier and employee records, in a database picked on each call by DBName through
 * SQLDBManger.getDbHelper. Each method builds one SQL string by concatenation or string.Format and
 * hands it to the helper's ExcueNoQuery, Query or GetFirstCell. The methods keep no state of their
 * own, so calls can come in any order. Text placed inside quoted literals goes through EscapeSql
 * first, while ids are inserted as given. AddFastSetRightsGroup only builds an update statement,
 * which the caller then runs through UpdateFastSetRightsGroup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Data;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess2:BaseWEBEditionName
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubling each single quote keeps the text inside its SQL literal, so O'Neil becomes
            // O''Neil. Null passes through unchanged, and concatenation or string.Format then
            // renders it as empty text.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 删除并设置商品图片
        /// </summary>
        /// <param name="ptypeid">商品Ptypeid</param>
        /// <param name="count">图片的id</param>
        /// <returns></returns>
        public override int DeleteCommoditiesPhotoes(string ptypeid, string count, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // The value passed as ptypeid is written into photoid on the row whose ptypeid equals
            // count. The returned row count is what the method gives back when no follow-up
            // statement is chosen.
            sb.Append("update Ptype set photoid = " + ptypeid + " where ptypeid = " + count);
            int result = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());

            //查看还有没有商品
            StringBuilder bul = new StringBuilder();
            bul.Append("select * from ptype where idorder = "+ptypeid );
            // The number of Ptype rows whose idorder equals ptypeid decides the next step. Two
            // rows and one row each choose a follow-up statement, and any other count returns the
            // first update's result.
            int a = SQLDBManger.getDbHelper(DBName).Query(bul.ToString()).Tables[0].Rows.Count;
            StringBuilder bul1 = new StringBuilder();
            // With two rows, the marker values 999999 and 333333 in count pick the follow-up
            // statement. Any other count returns the first update's result without running a
            // second statement.
            if (a == 2)
            {
                //如果删除的是当前图片
                if (count == "999999")
                {
                    bul1.Append("delete ptype where ptypeid =" + ptypeid + 
                        " update ptype set idorder = " +ptypeid +
                        " where ptypeid=");
                }
                else if (count == "333333")
                {
                    bul1.Append("update ptype set idorder = " + ptypeid + " where ptypeid=");
                }
                else {
                    //如果删除的是正图
                    return result;
                }
            }
            else if(a == 1)
            {
                bul1.Append("update ptype set idorder = "+ptypeid+" where ptypeid=");
            }
            else 
            {
                return result;
            }
            // When a follow-up statement is run, its affected row count replaces the first
            // update's result as the return value.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(bul1.ToString());
        }

        /// <summary>
        /// 是否开启库存标准
        /// </summary>
        /// <returns></returns>
        public override string IsStockStandards(string DBName)
        {
            string sql = "select AppTag,SyncTimeID from Repair where SyncTimeID=1011";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            // Returns AppTag from the first row with SyncTimeID 1011, or an empty string when
            // there is no such row. With no ORDER BY, the database decides which row comes first
            // if several match.
            if (dt.Rows.Count>0)
            {
                return dt.Rows[0]["AppTag"].ToString();
            }
            return "";
        }

        /// <summary>
        /// 修改所属供应商
        /// </summary>
        /// <returns></returns>
        public override int SetProducer(string btypeid, string fullname, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // Updates Binding rows whose POSKindID is among the PBindingIDs linked to fullname
            // through POSTypeID or POServTypeID, and whose POSAffiliatedID already equals btypeid.
            // Both values are inserted unquoted.
            sb.Append("update Binding set POSBTypeID=" + btypeid+
                " where POSKindID = (select distinct(PBindingID) from PBinding where POSTypeID=" + fullname +
                 " UNION select distinct(PBindingID) from PBinding where POServTypeID=" + fullname +
                 ") and POSAffiliatedID=" + btypeid);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }

        /// <summary>
        /// 批量导入提成人员
        /// </summary>
        public override int PLImportEmploee(string DBName, ref string fullName, string etypeid)
        {
            // etypeid holds entries separated by ';', and the part before the first ',' of each
            // entry is taken. For "5,a;7,b" the clause becomes " and ','+ETypesets+',' like
            // '%,5,%' or ','+ETypesets+',' like '%,7,%'". Because AND binds tighter than OR, a row
            // matches if (ETypeID>0 and its set contains 5) or its set contains 7.
            string where = string.Empty;
            if (!string.IsNullOrEmpty(etypeid))
            {
                // RemoveEmptyEntries drops empty pieces such as the one after a trailing ';', so
                // "5,a;" gives one entry.
                string[] split = etypeid.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < split.Length; i++)
                {
                    // An entry with no comma is used whole, so "5" yields 5.
                    string etype = split[i].Split(',')[0];
                    // The id 0 adds an OR test on BillName instead of a set-membership test.
                    if (etype == "0")
                    { where = where + string.Format(@" or BillName={0}", 0); }
                    else
                    {
                        // The and/or choice follows the entry's index, not whether a clause was
                        // already added. For "0;5", the 5 clause therefore starts with or.
                        if (i == 0)
                        {
                            where = where + string.Format("  and ','+ETypesets+',' like '%,{0},%'", EscapeSql(etype));
                        }
                        else
                        {
                            where = where + string.Format(@"  or  ','+ETypesets+',' like '%,{0},%'", EscapeSql(etype));
                        }

                    }
                }
            }
            string sql = string.Format(@"select* from Etype where ETypeID>0  {0}", where);
            DataTable dataTb = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            int count = 0;
            if (dataTb.Rows.Count > 0)
            {
                DataTable dt = new DataTable();
                sql = string.Empty;
                string caption = string.Empty;
                for (int i = 0; i < dataTb.Rows.Count; i++)
                {
                    // The employee is looked up again by ETypeID. When the lookup finds the row,
                    // its FullName is added to the caller's list and caption gets a trailing
                    // comma.
                    string EmSql = "select FullName from Etype where EtypeID=" + dataTb.Rows[i]["ETypeID"].ToString() + "";
                    dt=  SQLDBManger.getDbHelper(DBName).Query(EmSql).Tables[0];
                    if (dt.Rows.Count>0)
                    {
                        fullName += dataTb.Rows[i]["FullName"].ToString() + ",";
                        caption = dataTb.Rows[i]["ETypeID"].ToString()+",";
                    }
                    else
                    {
                        caption = dataTb.Rows[i]["ETypeID"].ToString();
                    }
                    // Statements for all rows are joined into one batch and sent in a single
                    // ExcueNoQuery call after the loop.
                    sql = @"" + sql + @"
                        insert into EType(caption,BillName,ETypeID,ETypeHTML,CreateTime,UserID,ETypesets,CategoryType,PosType,CountType,MasterID,Manager,
                        Linkman,CityID,Address,Postalcodes,PhoneNo,MobliePhoneNo,homepage,Email,ParentID,Comment)select '"+caption+@"',BillName,"+dataTb.Rows[i]["FullName"].ToString() + @",ETypeHTML," + dataTb.Rows[i]["ETypeHTML"].ToString() + @",UserID,ETypesets,CategoryType,PosType,CountType,MasterID,Manager,
                        Linkman,CityID,Address,Postalcodes,PhoneNo,MobliePhoneNo,homepage,Email,ParentID,Comment from EType where ETypesets like '" + caption + "'";
                    // After each copy insert, rows still lacking a caption receive the caption and
                    // a timestamp in fixed yyyy-MM-dd HH:mm:ss form.
                    sql = sql + @"
                        update EType set caption='" + caption + @"',CreateTime='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where caption is null";
                }
                // Drops the trailing comma, so "Ann,Bo," becomes "Ann,Bo". Any text the caller
                // already had in fullName stays in front.
                if (!string.IsNullOrEmpty(fullName)) fullName = fullName.Remove(fullName.Length - 1, 1);
                int a = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
                // The count returned is the number of Etype rows matched by the first query, not
                // the number of rows changed by the batch.
                count = dataTb.Rows.Count;
            }
            return count;
        }

        /// <summary>
        /// 判断用户是否有银行权限
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override string IsUserPower(string DBName)
        {
            string sql = "select AppTag from Repair where SyncTimeID=1011";
            // Uses the same SyncTimeID 1011 row as IsStockStandards, but reads the value through
            // the helper's sqltoname call.
            return SQLDBManger.getDbHelper(DBName).sqltoname(sql, 0);
        }

        /// <summary>
        /// 判断用户是否有客户权限
        /// </summary>
        public override DataTable IsUserLimit(string loginid, string DBName)
        {
            // Returns every users column for the escaped login id, or an empty table when it is
            // unknown.
            string sql = "select * from users where UserID='" + EscapeSql(loginid) + "'";
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 获取权限组列表
        /// </summary>
        /// <returns></returns>
        public override DataTable GetRALMEVELUserRightsList(int page, int pagesize,ref int count, string DBName)
        {
            // The total uses the same filter as the page query, so the count and the paged rows
            // agree.
            string countStr = "select count(*) from limits where SubID=25530 and (FullName like '%首页%' or FullName like '%单据%')";
            count= (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(countStr);
            // page is used directly as the OFFSET row count, not as a page number. For example,
            // pagesize 10 and page 20 return rows 21 to 30 in LimitID order, which the outer query
            // then sorts again by GroupID.
            string sql = string.Format(@"
                            select t3.* from 
                            (select t1.limitid as GroupID,FullName from limits t1 where SubID=25530 and 
                            (FullName like '%首页%' or FullName like '%单据%') 
	                            order by T1.LimitID
	                            LIMIT {0} OFFSET {1} )t3
                            order by t3.GroupID
                            ",pagesize,page,"");
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 查询用户是否已经设置权限组
        /// </summary>
        /// <returns></returns>
        public override DataTable GetisstopUserRegister(string typeid, string VirualName, string DBName)
        {
            string chackType = "";
            // With VirualName given, the inner join keeps only kinds whose PBindingID appears
            // under VirualName's bindings. Otherwise, the left join plus IS NULL keeps kinds that
            // have no PBinding for typeid.
            if (!string.IsNullOrEmpty(VirualName))
            {
                chackType = @" inner join (
                                select PBindingID,POSTypeID from Pbinding where POSTypeID in(
                                   select distinct(PBindingID) from Pbinding where POSTypeID=" + VirualName + @")) factable
                                   on factable.PBindingID=t3.POSKindID and factable.POSTypeID=t3.POSTYPEID ";
            }
            else
            {
                chackType = "left join  Pbinding POSTypeB on POSTypeB.PBindingID = t3.POSKindID and POSTypeB.POSTypeID = '89132' where t3.POSTypeID is null";
            }
            // The rows chosen are inserted into limitJudge. The statement goes through Query, and
            // its table is returned to the caller.
            string sql = @"insert into limitJudge(POSKindID,POSTypeID)
                select  t3.POSKindID,t3.POSTypeID from 
	
            (select POSKindID, t1.POSTypeID,t2.POSTypeID as POST from
            (select distinct(POSKindID) from IBinding where POSTypeID=" + typeid +
            @" and POSKindID!=1012 and POSKindID!=1129) as t1
            left join PBinding as t2 on t1.POSKindID=t2.PBindingID and t2.POSTypeID=" + typeid +
            @") t3 " + chackType;
            System.Data.DataTable dis = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return dis;
        }

        /// <summary>
        /// 绑定手机模式
        /// </summary>
        /// <param name="loginid">useid</param>
        /// <param name="guid">手机模式guid</param>
        /// <returns></returns>
        public override bool updateBindingPnoneMode(string loginid,string guid, string DBName)
        {
            string sql = "update quanxianfenpei set PhonePatternGUID='"+ EscapeSql(guid) + "' where UserID='"+ EscapeSql(loginid) + "'";
            // Returns true when at least one quanxianfenpei row for the user was updated.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql)>0;
        }

        /// <summary>
        /// 删除原来的手机绑定
        /// </summary>
        /// <param name="loginid"></param>
        /// <returns></returns>
        public override bool delBindingPnoneMode(string loginid,string DBName)
        {
            // Clears the binding by storing an empty string, not null. The result is false when
            // the user has no quanxianfenpei row.
            string sql = "update quanxianfenpei set PhonePatternGUID='' where UserID='"+ EscapeSql(loginid) + "'";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }
        /// <summary>
        /// 快速设置权限组-权限组列表
        /// </summary>
        /// <returns></returns>
        public override DataTable GetRightsGroup(string DBName,int pagesize,int page,ref int count)
        {
            // A fixed extra row with GroupID 999999 is added to the real groups with union all
            // before paging. That row can then appear on a page.
            string sql = string.Format(@"select t2.* from 
                                        (select T1.*,ROWNUM RN from( 
                                            select LimitID as GroupID,limits.* from limits where SubID =25530  
                                        union all 
                                            select 999999 as GroupID,'无权限组' as 编号,'' as 名称,'',''  
                                        FROM DUAL) T1) T2 
                                        LIMIT {0} OFFSET {1}"
                                        , pagesize, page);
            // The +1 counts that extra row, so four groups give a count of 5.
            string countSql = string.Format("select count(*)+1 from limits where SubID=25530 ");
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(countSql);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 权限列表
        /// </summary>
        /// <returns></returns>
        public override DataTable GetRALMEVELRightsSetting(int page, int pagesize,ref int count
            ,string strWhere, string DBName)
        {
            // strWhere is appended to both the count and the page query after SubID=25531. It must
            // therefore be empty or begin with a connector such as " and ".
            string countStr = "select count(*) from limits  where SubID=25531 "+ strWhere;
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(countStr);
            StringBuilder sql = new StringBuilder();
            // Ordering by LimitID keeps the OFFSET paging stable between calls.
            sql.Append(string.Format(@"select limitid as ID,FullName,Comment from limits  where SubID=25531 {0} 
                ORDER BY LimitID LIMIT {1} OFFSET {2}", strWhere, pagesize,page));
            return SQLDBManger.getDbHelper(DBName).Query(sql.ToString()).Tables[0];
        }
        /// <summary>
        /// 判断该权限组是否存在
        /// </summary>
        /// <param name="limitCode"></param>
        /// <param name="limitName"></param>
        /// <returns></returns>
        public override bool ExistLimitGroup(string limitCode, string limitName, string DBName)
        {
            // Matches any Limits row with the same code or the same name, in any SubID. A single
            // clash on either value is enough to return true.
            string sql = string.Format(@"select count(*) from Limits where (LimitCode='{0}' or FullName='{1}')",EscapeSql(limitCode), EscapeSql(limitName));
            return (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql) > 0;
        }

        /// <summary>
        /// 修改权限组
        /// </summary>
        /// <param name="LimitId"></param>
        /// <param name="limitCode"></param>
        /// <param name="limitName"></param>
        /// <param name="comment"></param>
        /// <returns></returns>
        public override bool EditLimitGroup(string LimitId,
                    string limitCode, string limitName, string comment, string DBName)
        {
            // Returns true when the row with that LimitID exists and was updated.
            string sql = string.Format(@"update limits set LimitCode='{0}',FullName='{1}',Comment='{2}' 
                    where LimitID={3}",EscapeSql(limitCode), EscapeSql(limitName), EscapeSql(comment), LimitId);
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// 删除权限组
        /// </summary>
        /// <returns></returns>
        public override bool DelLimitGroup(string id, string DBName)
        {
            string sql = string.Format(@"delete from Limits where LimitID={0}", id);
            // LimitsDesc rows are removed only after a Limits row was actually deleted. The second
            // delete's row count does not affect the true result.
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0)
            {
                sql = string.Format(@"delete from LimitsDesc where LimitID={0}", id);
                SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取WLT服务端菜单表
        /// </summary>
        /// <returns></returns>
        public override DataTable GetRALMEVELMobileTreeList(string DBName)
        {
            StringBuilder strsql = new StringBuilder();
            // MainPage is 'Main.aspx' when RunTimeURL is 1, and 'WEBMain.aspx' otherwise,
            // including when the left join finds no MobileMenusType row. The left joins keep menus
            // that lack a client or type.
            strsql.Append("Select t1.MenuID,t1.ParentID as PMenuID,t3.Caption as BName, case when t4.RunTimeURL=1 then  'Main.aspx' else 'WEBMain.aspx' end as MainPage,t1.SheetUrl,t1.Caption,t4.MenuName,t1.MenuType,t1.ImageType from MobileMenus t1 " +
                " left join MobileClients t3 on t1.MobileClientID=t3.MobileClientID" +
                " left join MobileMenusType t4 on t1.MenuType = t4.ID");
            return SQLDBManger.getDbHelper(DBName).Query(strsql.ToString()).Tables[0];
        }

        /// <summary>
        /// 添加权限组
        /// </summary>
        /// <param name="limitCode"></param>
        /// <param name="limitName"></param>
        /// <param name="comment"></param>
        /// <returns></returns>
        public override bool AddLimitGroup(string limitCode, string limitName, string comment, string DBName)
        {
            // CreateTime is written with DateTime.Now.ToString(), whose text follows the current
            // culture.
            string insertSql = string.Format(@"insert into limits(LimitCode,FullName,Comment,CreateTime,UserID,ParentID,ChildCount,
                         ChildType,SortWeight,SubID,Editor,ImageID,State,tableTag) values
                         ('{0}','{1}','{2}','{3}',12,25530,0,0,0,0,12,0,1,0)", EscapeSql(limitCode), EscapeSql(limitName), EscapeSql(comment), DateTime.Now.ToString());
            bool state = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(insertSql) > 0;
            if (state)
            {
                // The matching LimitsDesc row is found by LimitCode. If several limits share that
                // code, one row is inserted for each. The method's result then reflects this
                // second insert.
                string sql = string.Format(@"insert into LimitsDesc(LimitID) select LimitID from limits where LimitCode='{0}'"
                                        ,EscapeSql(limitCode));
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
            }
            return state;
        }

        /// <summary>
        /// ExistEditLimitGroup
        /// </summary>
        /// <param name="LimitId"></param>
        /// <param name="limitCode"></param>
        /// <param name="limitName"></param>
        /// <returns></returns>
        public override bool ExistEditLimitGroup(string LimitId, string limitCode, string limitName, string DBName)
        {
            // Works like ExistLimitGroup but excludes the group being edited, so keeping its own
            // code or name is not counted as a clash.
            string sql = string.Format(@"select count(*) from Limits where (LimitCode='{0}' or FullName='{1}') and LimitID !={2}",
                EscapeSql(limitCode), EscapeSql(limitName), LimitId);
            return (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql) > 0;
        }

        /// <summary>
        /// 获取WLT服务端菜单列表
        /// </summary>
        /// <returns>WLT服务端菜单</returns>
        public override DataTable GetRALMEVELServTreeList(string DBName)
        {
            StringBuilder strsql = new StringBuilder();
            // SheetHeads rows are aliased into the same MenuID/PMenuID shape as the mobile menu
            // tree.
            strsql.Append("Select t1.SheetID as MenuID,t1.ParentID as PMenuID, t1.MainPage, t1.SheetURL,t1.Caption,t1.Note,t1.NoteH,t1.NoteW from SheetHeads t1");
            return SQLDBManger.getDbHelper(DBName).Query(strsql.ToString()).Tables[0];
        }

        /// <summary>
        /// GetFastSetRightsGroup
        /// </summary>
        /// <returns></returns>
        public override DataTable GetFastSetRightsGroup(string DBName)
        {
            StringBuilder strsql = new StringBuilder();
            // Returns every group with SubID 25530, without paging.
            strsql.Append("SELECT LimitID as ID,FullName FROM limits WHERE SubID =25530");
            return SQLDBManger.getDbHelper(DBName).Query(strsql.ToString()).Tables[0];
        }

        /// <summary>
        /// 根据权限组ID获取权限列表
        /// </summary>
        /// <returns></returns>
        public override DataTable GetRightsByRightsGroupId(string id, string DBName)
        {
            StringBuilder strsql = new StringBuilder();
            strsql.Append("select distinct(LimitID) from LimitsDesc where LimitID="+ id +" and Option<>如何区分按钮权限组");
            return SQLDBManger.getDbHelper(DBName).Query(strsql.ToString()).Tables[0];
        }

        /// <summary>
        /// 生成快速设置权限组的SQL
        /// </summary>
        /// <returns></returns>
        public override string AddFastSetRightsGroup(string userid, string limitType,string limitValue)
        {
            StringBuilder strsql = new StringBuilder();
            // limitType "1" sets LimitID on every quanxianfenpei row of the user. Any other value
            // is matched as the current LimitID, so only rows holding that id change.
            if (limitType == "1")
            {
                strsql.Append("update quanxianfenpei set LimitID=" + limitValue + " where UserID=" + userid + "");
            }
            else
            {
                strsql.Append("update quanxianfenpei set LimitID=" + limitValue + " where UserID=" + userid+" and LimitID = "+ limitType + "");
            }
            // The statement is only returned, not run. Callers pass it to
            // UpdateFastSetRightsGroup.
            return strsql.ToString();
        }

        /// <summary>
        /// UpdateFastSetRightsGroup
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public override int UpdateFastSetRightsGroup(string sql, string DBName)
        {
            // Runs the given SQL unchanged and returns the affected row count.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        /// <summary>
        /// 价格权限查询
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public override DataTable GetRALMEVELPriceRightsList(string userid, string DBName)
        {
            StringBuilder strsql = new StringBuilder();
            // value2 holds the user's UserID when the users row exists, and null otherwise. The
            // joins to users and limitvalues are left joins, so a quanxianfenpei row without a
            // match is still returned.
            strsql.Append("select CheckValue as value0,CheckID as value1," +
                "factable.CheckID2 as value2 from quanxianfenpei t1 " +
                "left join(select UserID as CheckID2,UserID as LimitValue from users where UserID="+ userid+ ")factable" +
                " on factable.LimitValue = t1.userid left join limitvalues t2 on t1.limitvalue=t2.limitvalue where t1.UserID=" + userid);
            return SQLDBManger.getDbHelper(DBName).Query(strsql.ToString()).Tables[0];
        }
    }
}
