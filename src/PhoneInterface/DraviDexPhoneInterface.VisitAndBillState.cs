using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Data;
using DBUtility.DBManager;
using Newtonsoft.Json;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Model;
namespace DBUtility.PhoneInterface
{
   public partial class DraviDexPhoneInterface:BasePhoneInterface
    {



       public override DataTable GetWeiBTypeVisitList(string DbName, string LoginID, string ConditionType, string Condition)
       {
           string whereStr = "";
           StringBuilder sb = new StringBuilder();
           DataTable dtval = new DataTable();
           // ConditionType picks which product column the filter applies to. Any other value
           // leaves whereStr empty, so nothing is narrowed.
           if (ConditionType == "PType")
           {
               // Matches either the type name itself or the first TypeID whose Chinese name equals
               // Condition within the type group with CodeClass = 2.
               whereStr = " and (PType='" + EscapeSqlText(Condition) + "' or PTypeID=(SELECT top 1 t_Type.TypeID FROM t_Type  INNER JOIN t_TypeGroup ON t_Type.TypeGroupID = t_TypeGroup.TypeGroupID WHERE t_TypeGroup.CodeClass = 2  and t_Type.TypeName_cn='" + EscapeSqlText(Condition) + "') )";
           }
           else if (ConditionType == "PBrand")
           {
               // The LIKE pattern wraps the value in % on both sides, so any substring matches.
               // Characters such as % and _ inside Condition still act as wildcards.
               whereStr = " and PBrand LIKE '%"+EscapeSqlText(Condition)+"%'";
           }
           else if (ConditionType == "PNumber")
           {
               whereStr = " and PNumber LIKE '%" + EscapeSqlText(Condition) + "%'";
           }
           else if (ConditionType == "POEnamecode")
           {
               whereStr = " and POEnamecode LIKE '%" + EscapeSqlText(Condition) + "%'";
           }
           else if (ConditionType == "PTypeID")
           {
               whereStr = " and PTypeID='" + EscapeSqlText(Condition) + "'";
           }

           // The date test keeps only month and day. CONVERT style 102 gives yyyy.mm.dd, REPLACE
           // turns it into yyyy-mm-dd, and RIGHT(...,5) keeps MM-dd, so 2023.03.07 becomes
           // "03-07". That matches today's DateTime.Now.ToString("MM-dd") in any year. Both
           // CreateDate and Date1 must fall on today's month and day.
           string sqlText = " select isnull(sum(isnull(Num1,0)),0) as Num1,isnull(sum(isnull(Num2,0)),0) as Num2 from t_Auxiliary where UsedFlag=1  and RIGHT(REPLACE(CONVERT(varchar, CreateDate, 102), '.', '-'),5) ='" + DateTime.Now.ToString("MM-dd") + "' and RIGHT(REPLACE(CONVERT(varchar, Date1, 102), '.', '-'),5) ='" + DateTime.Now.ToString("MM-dd") + "' and LoginID='" + EscapeSqlText(LoginID) + "'";
           // An aggregate with no GROUP BY returns exactly one row, even when no rows match. The
           // ISNULL wrappers turn that empty case into 0.
           DataTable dt = DBManager.SQLDBManger.getDbHelper(DbName).Query(sqlText).Tables[0];
           if (dt.Rows.Count>0)
           {
               if(dt.Rows[0][0].ToString()!="")
               {
                     sb.Append(" select  * from ( ");
                     sb.Append(" select '完成拜访' as isok,* from ( ");
                     sb.Append(" select WorkDay as [完成日期],LoginID as 业务联系人,CrmPMobileAuxiliary as 现场联系人,momo as 交流重点,SfullName as 客户名称,Number2 as [纬度],Number1 as [经度],PNmae as 产品名称,CmainPhone as [商家联系方式]  from [View_t_Auxiliary] where UsedFlag=2  and LoginID='" + EscapeSqlText(LoginID) + "' and RIGHT(REPLACE(CONVERT(varchar, CreateDate, 102), '.', '-'),5) ='" + DateTime.Now.ToString("MM-dd") + "' and RIGHT(REPLACE(CONVERT(varchar, Date1, 102), '.', '-'),5) ='" + DateTime.Now.ToString("MM-dd") + "' ");
                     // The first branch returns today's visits marked 完成拜访 together with today's
                     // UsedFlag=1 visits marked 未生成订单. UNION also drops duplicate rows between the
                     // two halves.
                     sb.Append(" ) as te union  select * from (  select '未生成订单' as isok,* from (  select WorkDay as [完成日期],LoginID as 业务联系人,CrmPMobileAuxiliary as 现场联系人,momo as 交流重点,SfullName as 客户名称,Number2 as [纬度],Number1 as [经度],PNmae as 产品名称,CmainPhone as [商家联系方式]  from [View_t_Auxiliary] where UsedFlag=1  and RIGHT(REPLACE(CONVERT(varchar, CreateDate, 102), '.', '-'),5) ='" + DateTime.Now.ToString("MM-dd") + "' and RIGHT(REPLACE(CONVERT(varchar, Date1, 102), '.', '-'),5) ='" + DateTime.Now.ToString("MM-dd") + "'");
                     sb.Append(" and LoginID='" + EscapeSqlText(LoginID) + "'");
                     // EXCEPT removes open visits whose nine columns exactly equal a UsedFlag=2
                     // row. What is left is visits with no order yet. The column count and order
                     // here must match the select above it, or SQL Server rejects the query.
                     sb.Append(" except ");
                     // whereStr narrows only the rows being subtracted, not the open visits
                     // themselves.
                     sb.Append(" select WorkDay,LoginID,CrmPMobileAuxiliary,momo,SfullName,Number2,Number1,PNmae,CmainPhone  from [View_t_Auxiliary] where UsedFlag=2  and RIGHT(REPLACE(CONVERT(varchar, CreateDate, 102), '.', '-'),5) ='" + DateTime.Now.ToString("MM-dd") + "' and RIGHT(REPLACE(CONVERT(varchar, Date1, 102), '.', '-'),5) ='" + DateTime.Now.ToString("MM-dd") + "'" + whereStr);
                     sb.Append(" ) as te2");
                     sb.Append(" ) as te1");
                     sb.Append(" ) as te3");
               }
               else
               {
                    sb.Append(" select * from ( ");
                    sb.Append(" select '未生成订单' as isok,* from ( ");
                    sb.Append(" select WorkDay as [完成日期],LoginID as 业务联系人,CrmPMobileAuxiliary as 现场联系人,momo as 交流重点,SfullName as 客户名称,Number2 as [纬度],Number1 as [经度],PNmae as 产品名称,CmainPhone as [商家联系方式]  from [View_t_Auxiliary] where UsedFlag=1  and LoginID='" + EscapeSqlText(LoginID) + "' and RIGHT(REPLACE(CONVERT(varchar, CreateDate, 102), '.', '-'),5) ='" + DateTime.Now.ToString("MM-dd") + "' and RIGHT(REPLACE(CONVERT(varchar, Date1, 102), '.', '-'),5) ='" + DateTime.Now.ToString("MM-dd") + "' ");
                    // The subtracted set here carries no date or LoginID filter. A matching
                    // completed row from any day therefore hides today's open visit.
                    sb.Append(" except ");
                    sb.Append(" select WorkDay,LoginID,CrmPMobileAuxiliary,momo,SfullName,Number2,Number1,PNmae,CmainPhone  from [View_t_Auxiliary] where UsedFlag=2 " + whereStr);
                    sb.Append(" ) as te2");
                    sb.Append(" ) as te1");
               }
           }
           else         
           {
                sb.Append(" select * from ( ");
                sb.Append(" select '未生成订单' as isok,* from ( ");
                sb.Append(" select WorkDay as [完成日期],LoginID as 业务联系人,CrmPMobileAuxiliary as 现场联系人,momo as 交流重点,SfullName as 客户名称,Number2 as [纬度],Number1 as [经度],PNmae as 产品名称,CmainPhone as [商家联系方式]  from [View_t_Auxiliary] where UsedFlag=1  and LoginID='" + EscapeSqlText(LoginID) + "' and RIGHT(REPLACE(CONVERT(varchar, CreateDate, 102), '.', '-'),5) ='" + DateTime.Now.ToString("MM-dd") + "' and RIGHT(REPLACE(CONVERT(varchar, Date1, 102), '.', '-'),5) ='" + DateTime.Now.ToString("MM-dd") + "' ");
                // UNION requires the same nine columns in the same order as the select above.
                sb.Append(" union ");
                // NOT EXISTS is not tied to the outer row. It returns either every row of the view
                // or none, depending on whether any UsedFlag=2 row passes whereStr.
                sb.Append(" select WorkDay,LoginID,CrmPMobileAuxiliary,momo,SfullName,Number2,Number1,PNmae,CmainPhone  from [View_t_Auxiliary] where  not exists(select  0 from [View_t_Auxiliary] where UsedFlag=2 " + whereStr);
                sb.Append(")");
                sb.Append(" ) as te2");
                sb.Append(" ) as te1");
           }

           return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sb.ToString(), dtval);
       }



       public override DataTable GetWeifang(string ename, string edate, string DbName)
       {
           DataTable dtval = new DataTable();
           string sqlText = "";
           string whereStr1 = "";

           string whereStr2 = "";
           string whereStr3 = "";
           if (ename.Trim()!="")
           {
               // One value of ename filters three different columns: aye, codeno and Crmden. Each
               // is used by a different part of the query below.
               whereStr1 = "and aye = '" + EscapeSqlText(ename) + "'";
               whereStr3 = "and codeno = '" + EscapeSqlText(ename) + "'";
               whereStr2 = "and Crmden = '" + EscapeSqlText(ename) + "'";
           }
           string sqlText1 = "";
           // count(0) always returns one row, so Rows.Count is 1 here.
           sqlText1 = "select count(0) from [View_t_Auxiliary] where UsedFlag=2  and RIGHT(REPLACE(CONVERT(varchar, Date1,102),'.','-'), 5)='" + EscapeSqlText(edate) + "' " + whereStr3 + "";
           System.Data.DataTable dtexit1 = DBManager.SQLDBManger.getDbHelper(DbName).Query(sqlText1.ToString()).Tables[0];
           if (dtexit1.Rows.Count > 0)
           {
               if (dtexit1.Rows[0][0].ToString() != "")
               {
                   // The CTE holds the per-django figures. The left join adds khs, a count of rows
                   // per django, and khs is null for django values that have no rows in the
                   // subquery.
                   sqlText = "with tmp_table( django, mde,   dsxfse,   dsxkhs,   dsxcps,   jxkhs,   jxcps,   jxsxl,   jxje,   xlkhs,   xlje) as (select e.django,e.mde,e.dsxfse,e.dsxkhs,e.dsxcps,e.jxkhs,e.jxcps,e.jxsxl,e.jxje,e.xlkhs,e.xlje  from View_t_Auxiliary_mobile e where e.online_offline=2 " + whereStr1 +
                             " and RIGHT(REPLACE(CONVERT(varchar, Date1,102),'.','-'), 5)='" + EscapeSqlText(edate) + "') select   t.django,TU.khs ,t.mde,t.dsxfse,t.dsxkhs,t.dsxcps,t.jxkhs,t.jxcps,t.jxsxl,t.jxje,t.xlkhs,t.xlje from tmp_table t  left join (select u.django ,count(1) khs from (" +
                             " SELECT django,e.aye from View_t_Auxiliary_mobile e where e.online_offline=2  and RIGHT(REPLACE(CONVERT(varchar, Date1,102),'.','-'), 5)='" + EscapeSqlText(edate) + "' " + whereStr2 +
                             " union" +
                             " SELECT u.django,u.codeno aye  from (" + "SELECT quyu,crmDState,delb,CrmAreaID,CrmPCountryID,m.CrmPProvince,m.CrmPCity,crmMarketID,crmGradeID,aye,ip,codeno FROM vip where delb = 1" +
                             " )as View_t_Auxiliary_mobile where 1 = 1  and RIGHT(REPLACE(CONVERT(varchar, Date1,102),'.','-'), 5)='" + EscapeSqlText(edate) + "' and crmmarketid = (select top 1 pk_id from markeT where ename='医药零售' ) and aye in" +
                             " ( select      dum99" +
                             " from (select id, dum99 = stuff((SELECT'|' +  cast(mde as varchar(100))from (select  id, code, codeid,drank, mde, paire from promoteB  t2  where t2.paire <= getdate() + 1 and t2.paire >= getdate() - 1) t3" +
                             "  where t3.id = t1.id and paire   in" +
                             "  ( select max(t7.paire) from promoteB t7 where t7.paire <=getdate() + 1 and  t7.paire >=getdate() - 1" +
                             "  and   t7.mde =(  select max(t9.mde) from promoteB t9  where t9.id = t7.id )) " +
                             " FOR xml path('')), 1, 1, '')  from (select id from markeT t   where t.pk_id = (select top 1 pk_id from markeT where ename = '医药零售')) t1)d)) u group by u.django " +
                             ")tu ON TU.django=T.django ";
               }
               else
               {
                   // This branch drops the ename and date filters from the counting subquery, so
                   // khs counts every online_offline=2 row for each django.
                   sqlText = "with tmp_table( django, mde,   dsxfse,   dsxkhs,   dsxcps,   jxkhs,   jxcps,   jxsxl,   jxje,   xlkhs,   xlje) as (select e.django,e.mde,e.dsxfse,e.dsxkhs,e.dsxcps,e.jxkhs,e.jxcps,e.jxsxl,e.jxje,e.xlkhs,e.xlje  from View_t_Auxiliary_mobile e where e.online_offline=2 " + whereStr1 +
                             " and RIGHT(REPLACE(CONVERT(varchar, Date1,102),'.','-'), 5)='" + EscapeSqlText(edate) + "') select   t.django,TU.khs ,t.mde,t.dsxfse,t.dsxkhs,t.dsxcps,t.jxkhs,t.jxcps,t.jxsxl,t.jxje,t.xlkhs,t.xlje from tmp_table t  left join (select u.django ,count(1) khs from (" +
                             " SELECT django,e.aye from View_t_Auxiliary_mobile e where e.online_offline=2 ) u group by u.django " +
                             ")tu ON TU.django=T.django ";
               }
           }
           else
           {
               sqlText = "with tmp_table( django, mde,   dsxfse,   dsxkhs,   dsxcps,   jxkhs,   jxcps,   jxsxl,   jxje,   xlkhs,   xlje) as (select e.django,e.mde,e.dsxfse,e.dsxkhs,e.dsxcps,e.jxkhs,e.jxcps,e.jxsxl,e.jxje,e.xlkhs,e.xlje  from View_t_Auxiliary_mobile e where e.online_offline=2 " + whereStr1 +
                         " and RIGHT(REPLACE(CONVERT(varchar, Date1,102),'.','-'), 5)='" + EscapeSqlText(edate) + "') select   t.django,TU.khs ,t.mde,t.dsxfse,t.dsxkhs,t.dsxcps,t.jxkhs,t.jxcps,t.jxsxl,t.jxje,t.xlkhs,t.xlje from tmp_table t  left join (select u.django ,count(1) khs from (" +
                         " SELECT django,e.aye from View_t_Auxiliary_mobile e where e.online_offline=2 ) u group by u.django " +
                         ")tu ON TU.django=T.django ";
           }
           return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sqlText.ToString(), dtval);
       }



       public override DataTable GetBelratorVipCardTypeCYList(string DbName, string strWhere)
       {

           DataTable dtval = new DataTable();
           string sqlText = "";
           // Row one is a placeholder, with prompt text and 0 for every id, for a selection list.
           // Row two puts each card type's CrmDRIC beside its name. The CrmDRIC column is null if
           // no rule has that exact name.
           sqlText = "select 0 CrmDRIC,'请选择会员卡类型' CrmDRName,0 CrmDRIC_YK,'' CrmDRName_YK,0 CrmDRIC_UT,'' CrmDRName_ut,0 CrmDRIC_YT,'' CrmDRName_YT  union select (select top 1 CrmDRIC from TCrmDepositRuleTable where CrmDRName ='普通卡'),'普通卡',(select top 1 CrmDRIC from TCrmDepositRuleTable where CrmDRName ='银卡'),'银卡',(select top 1 CrmDRIC from TCrmDepositRuleTable where CrmDRName ='钻石卡'),'钻石卡',(select top 1 CrmDRIC from TCrmDepositRuleTable where CrmDRName ='黄金卡'),'黄金卡'";
           return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sqlText.ToString(), dtval);
       }


       public override DataTable GetBelratorVipCardInfoCYList(string DbName, string strWhere)
       {

           DataTable dtval = new DataTable();
           string sqlText = "";

           // Sums Num1 and Num2 over every UsedFlag=3 row. The result is always a single row, and
           // it is 0,0 when nothing matches.
           sqlText = " select isnull(sum(isnull(Num1,0)),0) Num1,isnull(sum(isnull(Num2,0)), 0) as Num2 from t_Auxiliary where UsedFlag=3  ";
           return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sqlText.ToString(), dtval);
       }
        public override DataTable GetXuyifang(string ename, string edate, string DbName)
        {
            DataTable dtval = new DataTable();
            string sqlText = "";
            string whereStr1 = "";
            string whereStr2 = "";
            if (ename.Trim() != "")
            {
                whereStr1 = "and codeno = '" + EscapeSqlText(ename) + "' ";
                whereStr2 = "and aye = '" + EscapeSqlText(ename) + "'";
            }

            // Same shape as GetWeifang, but the codeno filter applies to the CTE and the aye
            // filter to the counting subquery.
            sqlText = "with tmp_table( django, mde,   dsxfse,   dsxkhs,   dsxcps,   jxkhs,   jxcps,   jxsxl,   jxje,   xlkhs,   xlje) as (select e.django,e.mde,e.dsxfse,e.dsxkhs,e.dsxcps,e.jxkhs,e.jxcps,e.jxsxl,e.jxje,e.xlkhs,e.xlje  from View_t_Auxiliary_mobile e where e.online_offline=2 and RIGHT(REPLACE(CONVERT(varchar, Date1,102),'.','-'), 5)='" + EscapeSqlText(edate) + "'" + whereStr1 +
                      " ) select   t.django,TU.khs ,t.mde,t.dsxfse,t.dsxkhs,t.dsxcps,t.jxkhs,t.jxcps,t.jxsxl,t.jxje,t.xlkhs,t.xlje from tmp_table t  left join (select u.django ,count(1) khs from (" +
                      " SELECT django,e.aye from View_t_Auxiliary_mobile e where e.online_offline=2  and RIGHT(REPLACE(CONVERT(varchar, Date1,102),'.','-'), 5)='" + EscapeSqlText(edate) + "'" + whereStr2 +
                      " union" +
                      " SELECT u.django,u.codeno aye  from (" + "SELECT quyu,crmDState,delb,CrmAreaID,CrmPCountryID,m.CrmPProvince,m.CrmPCity,crmMarketID,crmGradeID,aye,ip,codeno FROM vip where delb = 1" +
                      " )as View_t_Auxiliary_mobile where 1 = 1  and crmmarketid = (select top 1 pk_id from markeT where ename='医药零售' ) and aye in" +
                      " ( select      dum99" +
                      " from (select id, dum99 = stuff((SELECT'|' +  cast(mde as varchar(100))from (select  id, code, codeid,drank, mde, paire from promoteB  t2  where t2.paire <= getdate() + 1 and t2.paire >= getdate() - 1) t3" +
                      "  where t3.id = t1.id and paire   in" +
                      "  ( select max(t7.paire) from promoteB t7 where t7.paire <=getdate() + 1 and  t7.paire >=getdate() - 1" +
                      "  and   t7.mde =(  select max(t9.mde) from promoteB t9  where t9.id = t7.id )) " +
                      " FOR xml path('')), 1, 1, '')  from (select id from markeT t   where t.pk_id = (select top 1 pk_id from markeT where ename = '医药零售')) t1)d)) u group by u.django " +
                      ")tu ON TU.django=T.django ";
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sqlText.ToString(), dtval);
        }



       public override bool ifoverExists(string DbName, string billtypeid, string vchcode)
       {
           StringBuilder sqlText = new StringBuilder();
           // A query is built only for bill types 2287 and 2290.
           if (billtypeid == "2287" || billtypeid == "2290")
           {
               // CHARINDEX looks for the stored VchCode inside the supplied text plus a trailing
               // space, so this is a containment test rather than equality. For example, vchcode
               // "A1,A2" matches a stored VchCode "A1".
               sqlText.Append("select count(*) from VCHmid_H where charindex(VchCode,'" + EscapeSqlText(vchcode) + " ')>0");
           }
           bool blltrue = false;
           if (sqlText.Length == 0) return blltrue;
           DataTable dt = DBManager.SQLDBManger.getDbHelper(DbName).Query(sqlText.ToString()).Tables[0];
           if (dt.Rows.Count > 0)
           {
               // int.Parse expects the count(*) value to be a plain integer string.
               if (int.Parse(dt.Rows[0][0].ToString()) > 0)
               {
                   blltrue = true;
               }
           }
           return blltrue;
       }


       public override bool ifusedExists(string DbName, string billtypeid, string vchcode)
       {
           StringBuilder sqlText = new StringBuilder();
           if (billtypeid == "2287" || billtypeid == "2290")
           {
               // Unlike ifoverExists, this compares VchCode by exact equality.
               sqlText.Append("select count(*) from VCHmid_H where VchCode='" + EscapeSqlText(vchcode) + "'");
           }
           bool blltrue = false;
           if (sqlText.Length == 0) return blltrue;
           DataTable dt = DBManager.SQLDBManger.getDbHelper(DbName).Query(sqlText.ToString()).Tables[0];
           if (dt.Rows.Count > 0)
           {
               if (int.Parse(dt.Rows[0][0].ToString()) > 0)
               {
                   blltrue = true;
               }
           }
           return blltrue;
       }

       /// <summary>
       /// Doubles every single quote so the value stays inside its quoted SQL literal. For example,
       /// O'Neil becomes O''Neil. A null input returns null, and string concatenation turns that
       /// null into an empty string.
       /// </summary>
       private static string EscapeSqlText(string value)
       {
           return value == null ? null : value.Replace("'", "''");
       }
    }
}
