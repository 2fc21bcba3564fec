/*
 * Builds and runs the phone-interface queries that return DataTables for visit and revisit
 * reminder lists and for product and stock lists. Each method passes its free-text arguments
 * through EscapeSqlLiteral and concatenates them into SQL text. It runs that text on the helper
 * that SQLDBManger.getDbHelper gives for the named database and returns the first result table.
 * Category id lists go through FilterIdList instead, which keeps only digits, commas and
 * whitespace. The product and stock lists first read a store-wide setting and two per-user rights,
 * and these decide which columns and rows the final query returns.
 */
using System;
using System.Data;
using DBUtility;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using DBUtility.DBManager;
namespace DBUtility.PhoneInterface
{
    public partial class ERPA8Lorlania : BasePhoneInterface
    {
        #region 许访问、回访提示
        /// <summary>
        /// Returns visited action cards of one enum type whose sname lies in the bdate to edate
        /// range and is also later than the work day that dbo.getworkday gives for ten days before
        /// today; rows with type id 15116 are left out.
        /// </summary>
        public override DataTable JsonGetXuBaifang(string DbName, string ename, string bdate, string edate) 
        {
            // Every text argument is escaped before any concatenation below, so the SQL strings
            // must only use these reassigned values.
            ename = EscapeSqlLiteral(ename);
            bdate = EscapeSqlLiteral(bdate);
            edate = EscapeSqlLiteral(edate);
            DataTable dtAlarmDetail = new DataTable();
            // version is the same scalar for every row, read from the t_rm_sp_version row with id
            // 9; atype maps actype 1 and 2 to labels and gives NULL for any other value because
            // the CASE has no ELSE.
            string sql = @"select enum,(select version from t_rm_sp_version where id=9) as version,callname as name,atel as phone,adate as birthday,actype as type,
                           adesc=dbo.get_b_ques_type_simple((SELECT b_ques_type_simple_id FROM dbo.t_rm_acttask_b
                             where id=a.Id)),atel1 as mobile,btel as otherphone,atel as phone,atype=case when actype=1 then '客户'
                           when actype=2 then '会员' end,csex as sex,addr as address from t_rm_actcard_g a
                          where IsNull(dtvisit,'')!='' and sname>dbo.getworkday(dateadd(d,-10,getdate()),-1)
                           and b_ques_type_simple_id != 15116  and iEnumType = '" + ename + "' and sname>='" + bdate + "' and sname<='" + edate + "'";

            // Query returns a DataSet and only its first table is handed back, so an empty match
            // yields an empty table rather than null.
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0]; ;
        }

        /// <summary>
        /// Collects reminder rows of one enum type whose birthday falls between bdate and edate
        /// from five sources joined with UNION ALL, so duplicates across sources are kept.
        /// </summary>
        public override DataTable JsonGetXuyifang(string DbName, string ename, string bdate, string edate)
        {
            ename = EscapeSqlLiteral(ename);
            bdate = EscapeSqlLiteral(bdate);
            edate = EscapeSqlLiteral(edate);
            DataTable dtAlarmDetail = new DataTable();

            // This first branch fixes the column names of the whole union; every later branch must
            // supply the same number of columns in the same order, since UNION ALL matches them by
            // position, not by alias.
            string sql = @"select t.nEnum, t.version,t.sname||t.callname as name, t.sphone phone,t.birthday,t.type,t.description adesc,t.mobile,t.otherphone,t.atel phone,
                           t.atype,t.sex,t.addr address  from t_rm_j_cardinfo_cc t where t.birthday between '" + bdate + "' and '" + edate + "' and iEnumType = '" + ename + "'";
            sql += " union all ";

            // Although this is a left join, the WHERE tests on te.birthday and te.iEnumType drop
            // every th row that has no matching member, so it behaves like an inner join here.
            sql += @"select te.nEnum, te.version,te.sname||te.callname as name, te.sphone phone,te.birthday,te.type,te.description adesc,te.mobile,te.otherphone,te.atel phone,
                           te.atype,te.sex,te.addr address from t_rm_j_cardinfo_h th
                  left join tm_zhk_jb_memberinfo_h te on th.cphone=te.memberno
                  where te.birthday<='" + edate + "' and te.birthday>='" + bdate + "' and te.iEnumType = '" + ename + "'";

            sql += " union all ";
            // Supplier rows take their name suffix, phone and atype from the contact table,
            // matched on fcode equal to scode.
            sql += @"select ti.nEnum,ti.version,ti.sname||tt.ftitle as name ,ti.sphone phone,ti.birthday,ti.type,ti.description adesc, ti.mobile,ti.otherphone,tt.ftel phone,
                          tt.ftype atype,ti.sex,ti.addr address from t_rm_com_contact_y tt
                          left join tm_zhk_jb_supplierinfo_h ti on tt.fcode=ti.scode
                          where ti.birthday between '" + bdate + "' and '" + edate + "' and iEnumType = '" + ename + "'";
            sql += " union all ";
            // Customer rows have no sex or second phone column, so fixed literals fill those
            // positions to keep the column count equal to the other branches.
            sql += @"select tg.nEnum,tg.version,'客户'||tg.ctitle as name,tg.cphone phone,tg.birthday,tg.type,tg.description adesc,tg.omobile mobile
                          ,'' otherphbe,tg.cphone phone, '客户' atype,'男' sex,tg.saddress address
                         from tm_zhk_jb_customerinfo_h tg
                          where tg.birthday between '" + bdate + "' and '" + edate + "' and iEnumType = '" + ename + "'";
            sql += " union all ";
            // Last source is the View_T_EnumDate view, filtered on the same enum type and birthday
            // range.
            sql += @"select tv.nEnum,tv.version,tv.sname||tv.callname as name,tv.sphone phone,tv.birthday,tv.type,tv.description adesc,tv.mobile,tv.otherphone,tv.atel phone,
                          tv.atype,tv.sex,tv.addr address from View_T_EnumDate tv
                          where tv.birthday<='" + edate + "' and tv.birthday>='" + bdate + "' and tv.iEnumType = '" + ename + "'";
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0]; ;
        }
        /// <summary>
        /// Chooses one of two SQL shapes from the state of the version row with id 9 and returns
        /// the rows of the one it runs.
        /// </summary>
        public override DataTable JsonGetWeifang(string DbName, string ename,string bdate,string edate)
        {
            ename = EscapeSqlLiteral(ename);
            bdate = EscapeSqlLiteral(bdate);
            edate = EscapeSqlLiteral(edate);
            DataTable dtAlarmDetail = new DataTable();
            string sql = "";

            //检测版本
            DataTable dttemp = SQLDBManger.getDbHelper(DbName).Query("select oea_state from t_rm_sp_version where id=9 and exists(select 1 from View_T_EnumDate t where t.birthday<='" + edate + "' and t.birthday>='" + bdate + "' and t.iEnumType = '" + ename + "')").Tables[0];
            // dttemp is empty when the version row is missing or when no View_T_EnumDate row
            // matches the enum type and range, and that case goes to the else branch below.
            if(dttemp.Rows.Count>0)
            {
                // Any state other than OEA_01 builds the classified query; OEA_01 and the empty
                // case both build the simpler query.
                if (dttemp.Rows[0][0].ToString() != "OEA_01")
                {
                    // The inner CASE gives typex a label per type id (14015, 14005, empty, or
                    // other), and the outer isnull falls back to btype when birthday is NULL.
                    sql = @"select nenum,(select version from t_rm_sp_version where id=9) version,sname||callname as name,sphone phone, isnull(birthday,btype) birthday,typex type,description adesc,mobile,otherphone,atel phone,
                       atype,sex,addr
                      from (
                      select t.nEnum, t.version,t.sname, t.callname, case when b_ques_type_simple_id=14015  then '退货'
                                                                                 when isnull(b_ques_type_simple_id,'')='' then '价格高'
                                                                                 when b_ques_type_simple_id=14005 then '财务问题' else '其他' end typex,t.sphone,t.birthday,t.type,t.description,t.mobile,t.otherphone,t.atel,
                                                                             t.atype,t.sex,t.addr,dtvisit,dtstart from View_T_EnumDate t where t.type in('缺货','退货') and t.iEnumType = '" + ename + "' and t.birthday<='" + edate + "' and t.birthday>='" + bdate + "'";

                    // This half matches sname exactly to the computed work day, requires a
                    // non-empty qty and type id 15115, and takes actype from
                    // dbo.GetEnumRelationType for the escaped ename.
                    sql += @" 
                  union all
                  select nenum, version,callname name,atel phone,adate birthday,'' type,('已购买'+ iif(actype = 2,qty ,btype )+ actype)  description,'' mobile,'' otherphone,atel, atype,csex sex,addr from (select *,datediff(day,sname,adate) as days,dbo.get_brandServicerName_by_cardCode(agcard) as servername from t_rm_actcard_g where isnull(qty,'')<>'' and IsNull(dtvisit,'')!='' and sname=dbo.getworkday(dateadd(d,-10,getdate()),-1) and sname<='" + edate + "' and sname>='" + bdate + "' and b_ques_type_simple_id=15115 and actype=[dbo].[GetEnumRelationType]('" + ename + @"'))) v where v.birthday<='" + edate + "' and v.birthday>='" + bdate + "'";
                }
                else
                {
                    // Rows are taken from View_T_EnumDate where callname is one of the two listed
                    // values, and otherphone comes from tm_kh_kqd_h through a correlated subquery
                    // on the enum number.
                    sql = @"select t.nEnum, t.version, t.sname||t.callname as name, t.sphone phone, t.type typex, t.birthday, '缺货' as type,t.description atel1, t.mobile,(select ftel1 from tm_kh_kqd_h tt where tt.enum=t.nenum) otherphone,t.atel phone,
                        t.atype,t.sex,t.addr address from View_T_EnumDate t where  t.callname in('缺货','退货') and t.iEnumType = '" + ename + "' and t.birthday<='" + edate + "' and t.birthday>='" + bdate + "'";

                    // This second half is limited only by dtvisit, the ten-day work-day bound and
                    // the 15116 exclusion, not by ename or the date range.
                    sql += @" union all
                        select enum,(select version from t_rm_sp_version where id=9) as version,callname as name,atel as phone,'' as typex,adate as birthday,actype as type,
                           adesc=dbo.get_b_ques_type_simple((SELECT b_ques_type_simple_id FROM dbo.t_rm_acttask_b
                             where id=a.Id)),atel1 as mobile,btel as otherphone,atel as phone,atype=case when actype=1 then '客户'
                           when actype=2 then '会员' end,csex as sex,addr as address from t_rm_actcard_g a
                          where IsNull(dtvisit,'')!='' and sname>dbo.getworkday(dateadd(d,-10,getdate()),-1)
                           and b_ques_type_simple_id != 15116";
                }
            }
            else
            {
                // The text here matches the OEA_01 branch, so an empty version check and the
                // OEA_01 state return the same result.
                sql = @"select t.nEnum, t.version, t.sname||t.callname as name, t.sphone phone, t.type typex, t.birthday, '缺货' as type,t.description atel1, t.mobile,(select ftel1 from tm_kh_kqd_h tt where tt.enum=t.nenum) otherphone,t.atel phone,
                        t.atype,t.sex,t.addr address from View_T_EnumDate t where  t.callname in('缺货','退货') and t.iEnumType = '" + ename + "' and t.birthday<='" + edate + "' and t.birthday>='" + bdate + "'";

                sql += @" union all
                        select enum,(select version from t_rm_sp_version where id=9) as version,callname as name,atel as phone,'' as typex,adate as birthday,actype as type,
                           adesc=dbo.get_b_ques_type_simple((SELECT b_ques_type_simple_id FROM dbo.t_rm_acttask_b
                             where id=a.Id)),atel1 as mobile,btel as otherphone,atel as phone,atype=case when actype=1 then '客户'
                           when actype=2 then '会员' end,csex as sex,addr as address from t_rm_actcard_g a
                          where IsNull(dtvisit,'')!='' and sname>dbo.getworkday(dateadd(d,-10,getdate()),-1)
                           and b_ques_type_simple_id != 15116";
            }

            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        #endregion

        #region 商品档案
        /// <summary>
        /// Lists products from view_pad_st_ptype, limited by category or by search fields; the
        /// three visibility flags decide whether the cost and price columns come back.
        /// </summary>
        public override DataTable GetPtypeList(string DBName, string loginid, string Parid, string UserCode, string FullName, string PY, string Stand, string Type)
        {
            loginid = EscapeSqlLiteral(loginid);
            UserCode = EscapeSqlLiteral(UserCode);
            FullName = EscapeSqlLiteral(FullName);
            Stand = EscapeSqlLiteral(Stand);
            Type = EscapeSqlLiteral(Type);
            string memberdiscount_visible = "";//会员折扣可见权限
            string cost_visible = ""; //成本价可见权限
            string lastpurccost_visible = "";//末次进价可见权限
            // Only the first row of tm_storagetype is read; with no rows memberdiscount_visible
            // stays empty, which later counts as not visible.
            string sql = "select classcode from tm_storagetype for update";
             DataTable dtTemp = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                if (dtTemp.Rows[0]["classcode"].ToString() == "02")
                {
                    memberdiscount_visible = "true";
                }
                else
                {
                    memberdiscount_visible = "false";
                }
            }
            // The cost right is granted only by the presence of a matching row, not by its
            // contents.
            sql = "select 1 from t_pad_st_userright where loginid='" + loginid + "' and rightname='cost_visible' and visible='True'";
            dtTemp = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dtTemp != null && dtTemp.Rows.Count != 0)
            {
                cost_visible = "true";
            }
            else
            {
                cost_visible = "false";
            }
            // Only the exact lowercase text "true" in the first row sets the flag; with no rows it
            // stays empty, which also counts as not "true".
            sql = "select lastpurccost_visible from t_pad_st_userright where loginid='" + loginid + "'";
            dtTemp = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dtTemp != null && dtTemp.Rows.Count != 0)
            {
                if (dtTemp.Rows[0]["lastpurccost_visible"].ToString() == "true")
                {
                    lastpurccost_visible = "true";
                }
                else
                {
                    lastpurccost_visible = "false";
                }
            }
            string sqlnew = "";
            string where = "";

            // Parid is cleaned by FilterIdList and used both as a parent id and as a class id
            // list.
            if (!string.IsNullOrEmpty(Parid))
            {
                where = @" and (t.pid=" + FilterIdList(Parid) + " or t.iclassId in (" + FilterIdList(Parid) + "))";
                // The id 100000 means the whole list, so it clears the category condition.
                if (Parid == "100000")//当点击全部列表的时候没有where条件
                {
                    where = "";
                }

            }
            
            // A non-empty code replaces any category condition; the four fields are matched with
            // OR, and FullName is used with like as given, without added wildcards.
            if (!string.IsNullOrEmpty(UserCode.Trim()))//输入查找条件
            {
                where = "";//输入查找条件后，无关父类的限制
                where = string.Format(@"and (t.sPtypeCode='{0}' or t.sPTypeName like '{1}' or t.sspec='{2}' or t.sclass='{3}')", UserCode, FullName, Stand, Type);
            }

            // Detailed columns appear only when the store class is 02, the last-purchase flag is
            // not "true" and the cost right is absent. Example: classcode 02, no cost_visible row
            // and lastpurccost_visible "false" build the detailed query, which is also restricted
            // to the caller's loginid. Any other mix returns the distinct basic list.
            if (memberdiscount_visible == "true" && lastpurccost_visible != "true")
            {
                if (cost_visible == "true")
                {
                    sqlnew = @"select distinct t.nenum,t.spell,t.sname,t.sunit,t.sclass,t.sspec,t.iclassId from view_pad_st_ptype t where t.seanas='0' " + where;
                }
                else
                {
                    sqlnew = @"select t.nenum,t.spell,t.sname,t.sunit,t.sclass,t.sspec,t.lastpurccost,t.plansaleprice,t.mdratio,t.fcost cost,t.iclassId from view_pad_st_ptype t where t.seanas='0' " + where + " and t.loginid='" + loginid + "'";
                }
            }
            else
            {
                sqlnew = @"select distinct t.nenum,t.spell,t.sname,t.sunit,t.sclass,t.sspec,t.iclassId from view_pad_st_ptype t where t.seanas='0' " + where;
            }
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sqlnew).Tables[0];
            return dt;
        }

        #endregion

        #region 库存列表

        /// <summary>
        /// Lists stock rows from vw_pad_st_stock that have isEnd set to '0', with the same category
        /// and visibility rules as the product list.
        /// </summary>
        public override DataTable GetStockList(string DBName, string loginid, string parid)
        {
            loginid = EscapeSqlLiteral(loginid);
            string sql = "";
            string memberdiscount_visible = "";//会员折扣可见权限
            string cost_visible = ""; //成本价可见权限
            string lastpurccost_visible = "";//末次进价可见权限
            sql = "select classcode from tm_storagetype for update";

            DataTable dtTemp = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            // The user rights are read only inside this block, so with no tm_storagetype rows all
            // three flags stay empty and the basic list is returned.
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                if (dtTemp.Rows[0]["classcode"].ToString() == "02")
                {
                    memberdiscount_visible = "true";
                }
                else
                {
                    memberdiscount_visible = "false";
                }
                sql = "select 1 from t_pad_st_userright where loginid='" + loginid + "' and rightname='cost_visible' and visible='True'";
                dtTemp = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
                if (dtTemp != null && dtTemp.Rows.Count != 0)
                {
                    cost_visible = "true";
                }
                else
                {
                    cost_visible = "false";
                }
                sql = "select lastpurccost_visible from t_pad_st_userright where loginid='" + loginid + "'";
                dtTemp = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
                if (dtTemp != null && dtTemp.Rows.Count != 0)
                {
                    if (dtTemp.Rows[0]["lastpurccost_visible"].ToString() == "true")
                    {
                        lastpurccost_visible = "true";
                    }
                    else
                    {
                        lastpurccost_visible = "false";
                    }
                }
            }

            string where = "";
            string sqlstore = "";
            // parid is cleaned by FilterIdList before it becomes part of the SQL text.
            if (!string.IsNullOrEmpty(parid))
            {
                where = @" and (t.pid=" + FilterIdList(parid) + " or t.iclassId in (" + FilterIdList(parid) + "))";
            }
            // This check sits outside the null test, but for 100000 it still clears the condition
            // as in the product list.
            if (parid == "100000")//当点击全部列表的时候没有where条件
            {
                where = "";
            }

            // Same choice as the product list: class 02, last-purchase flag not "true" and no cost
            // right give the cost and price columns for this loginid only.
            if (memberdiscount_visible == "true" && lastpurccost_visible != "true")
            {
                if (cost_visible == "true")
                {
                    sqlstore = "select distinct t.nenum,t.spell,t.spec,t.sclass,t.sname,t.nQty,t.sunit from vw_pad_st_stock t where t.isEnd='0'" + where;
                }
                else
                {
                    sqlstore = "select distinct t.nenum,t.spell,t.spec,t.sclass,t.sname,t.nQty,t.sunit,t.mdratio,t.fcost cost,t.lastpurccost,t.plansaleprice from vw_pad_st_stock t where t.isEnd='0'" + where + " and t.loginid='" + loginid + "'";
                }
            }
            else
            {
                sqlstore = "select distinct t.nenum,t.spell,t.spec,t.sclass,t.sname,t.nQty,t.sunit from vw_pad_st_stock t where t.isEnd='0'" + where;
            }
            return SQLDBManger.getDbHelper(DBName).Query(sqlstore).Tables[0];
        }

        #endregion

        /// <summary>
        /// Removes every character that is not a digit, comma or whitespace, so "12,a3 4" becomes
        /// "12,3 4"; null stays null, and input with no digits becomes an empty string.
        /// </summary>
        private static string FilterIdList(string value)
        {
            return value == null ? null : Regex.Replace(value, @"[^0-9,\s]", "");
        }

    }
}
