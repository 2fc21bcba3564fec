/*
 * Builds a per-organization receivable list for one company and branch code, and gives each row an
 * opening balance and a running closing balance. Three queries run against the database named by
 * DbName: the period rows, a seed value, and the rows counted before the period. The seed and the
 * earlier rows are folded into one opening figure, then each period row adds its own amount to a
 * running total. Every string argument passes through EscapeSqlLiteral before it is put into the
 * SQL text.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

namespace DBUtility.PhoneInterface
{
    public partial class ERPA8Lorlania : BasePhoneInterface
    {
        public override DataTable GetReceivableList(string DbName, string STypeID_, string starttime, string endtime, string BTypeID_)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            // Each result row is one d.FNAME, so parent prices and outstanding XYYE are summed
            // across organizations sharing a name, while fnumber and forder take the maximum.
            strSql.Append("  select  d.fname as fname,sum(i.fauxtaxpriceBD) as fauxtaxpriceBD,sum(a.XYYE) as XYYE,max(i.fnumber) as fnumber,max(i.forder) as forder from t_Organization d ");
            strSql.Append(" left join ");
            strSql.Append(" ( ");
            // XYYE per customer is total FAUXTAX minus total FAUXTAXPRICE over receivables with
            // MATCHSTATUS 0 or 1 dated on or after a fixed cutoff.
            strSql.Append(" select de.FCUSTCOMID,SUM(de.FAUXTAX)-sum(de.FAUXTAXPRICE) as XYYE from[dbo].[T_AR_RECEIVABLE] de where MATCHSTATUS in(0, 1) and FBIZDATE >= '2015-07-01 00:00:00' group by de.FCUSTCOMID ");
            strSql.Append(" ) a on d.fitemid = a.FCUSTCOMID ");
            strSql.Append(" left join t_Organization i on d.fparentid=i.fitemid ");
            strSql.Append("  left join v_bd_customer c on c.FCUSTID = d.FItemID ");
            strSql.Append(" where 1=1 and d.fitemclassid in(1,4) ");
            strSql.Append(" and d.fnumber<> i.fnumber ");

            // The branch code must equal d.flongnumber once '<', '.' and '!' become commas and it
            // is trimmed. The row must also sit under a root organization (fitemid equal to
            // fparentid) whose long number prefixes its own, with DEPENDENCE null or zero.
            strSql.Append(" and exists(select 1 from t_Organization b where  '" + EscapeSqlLiteral(BTypeID_) + "' in (trim(replace(replace(replace(d.flongnumber,'<',','),'.',','),'!',',')))  and d.flongnumber like b.flongnumber+'%' and b.fitemid=b.fparentid and isnull(d.DEPENDENCE,0)=0) ");
            strSql.Append(" and d.FCOMPANYno='" + EscapeSqlLiteral(STypeID_) + "' ");

            //财务和客户对账截止日期
            strSql.Append(" and i.forder <= (select max(forder)  from t_organization where '" + EscapeSqlLiteral(endtime) + "' >=FBEGINVALIDDATE and '" + EscapeSqlLiteral(starttime) + "'<=FENDVALIDDATE ");
            strSql.Append(")");

            strSql.Append(" group by d.FNAME ");
            strSql.Append(" order by d.FNAME ");
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);

            // Fetches the Fnumber of the organization matching both the branch code and the
            // company number, and this value seeds the opening balance.
            string strSql1 = "  select  Fnumber from t_Organization where 1=1 and ( '" + EscapeSqlLiteral(BTypeID_) + "' in (trim(replace(replace(replace(flongnumber,'<',','),'.',','),'!',','))) ) and fnumber = '" + EscapeSqlLiteral(STypeID_) + "' ";

            DataTable dt1 = new DataTable();
            dt1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql1, dt1);


            System.Text.StringBuilder strSqlb = new System.Text.StringBuilder();
            strSqlb.Length = 0;

            strSqlb.Append("select d.fname,i.FAUXTAXPRICEBD,a.XYYE ");
            strSqlb.Append(" ,max(i.forder)forder,max(d.fnumber) as fnumber  from t_Organization d ");
            strSqlb.Append(" left join ");
            strSqlb.Append(" ( ");
            // This XYYE has no date cutoff, and the rows are grouped by price and balance instead
            // of being summed per name.
            strSqlb.Append(" select de.FCUSTCOMID,SUM(de.FAUXTAX)-sum(de.FAUXTAXPRICE)as XYYE from[dbo].[T_AR_RECEIVABLE] de where MATCHSTATUS in(0, 1) group by  de.FCUSTCOMID  ");
            strSqlb.Append(" ) a on d.fitemid = a.FCUSTCOMID ");
            strSqlb.Append(" left join t_Organization i on d.fparentid=i.fitemid ");
            strSqlb.Append(" left join v_bd_customer c on c.FCUSTID = d.FItemID ");
            strSqlb.Append(" where '" + EscapeSqlLiteral(BTypeID_) + "' in (trim(replace(replace(replace(d.flongnumber,'<',','),'.',','),'!',',')))  and d.fitemclassid in(1,4) ");
            strSqlb.Append(" and d.FCOMPANYno='" + EscapeSqlLiteral(STypeID_) + "' ");
            strSqlb.Append(" and d.fnumber <> i.fnumber ");
            // Only organizations valid from before starttime bound forder here, so these rows form
            // the part that goes before the period.
            strSqlb.Append("and i.forder <= (select max(forder) as forder  from t_organization where 1=1");
            strSqlb.Append(" and '" + EscapeSqlLiteral(starttime) + "' >=FBEGINVALIDDATE ");
            strSqlb.Append(")");
            strSqlb.Append("group by d.fname,i.FAUXTAXPRICEBD,a.XYYE,i.forder");

            DataTable dt2 = new DataTable();
            dt2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSqlb.ToString(), dt2);
         

            decimal chusq = 0;
            decimal shengq = 0;
            decimal qiand = 0;
            // Columns are added only when they are absent, which avoids a duplicate-name failure
            // if the result already has them.
            if (!dt.Columns.Contains("DFfsq"))
            {
                DataColumn dayan = dt.Columns.Add("DFfsq", typeof(decimal));
            }
            if (!dt.Columns.Contains("DFfjd"))
            {
                DataColumn dayan = dt.Columns.Add("DFfjd", typeof(decimal));
            }

            if (dt1.Rows.Count > 0)
            {
                // An empty first value leaves the seed at zero, and a non-numeric one makes
                // decimal.Parse throw.
                if (dt1.Rows[0][0].ToString() != "")
                {
                    qiand = decimal.Parse(dt1.Rows[0][0].ToString());
                }

            }
            // Opening balance is the fetched seed plus, for every earlier row, FAUXTAXPRICEBD
            // minus XYYE. A null XYYE counts as zero; a null FAUXTAXPRICEBD makes decimal.Parse throw.
            foreach (DataRow dr in dt2.Rows)
            {
                qiand += decimal.Parse(dr["FAUXTAXPRICEBD"].ToString()) - (dr["XYYE"] == DBNull.Value ? 0m : decimal.Parse(dr["XYYE"].ToString()));
            }

            // Example: a seed of 100 and one earlier row of 50 and 20 give an opening of 130, so a
            // period row of 40 and 10 gets DFfjd 160 and DFfsq 130.
            chusq = qiand;
            foreach (DataRow dr in dt.Rows)
            {
                // The total carries across rows in FNAME order, so each DFfjd includes every
                // preceding row.
                qiand += decimal.Parse(dr["FAUXTAXPRICEBD"].ToString()) - (dr["XYYE"] == DBNull.Value ? 0m : decimal.Parse(dr["XYYE"].ToString()));


                dr["DFfjd"] = qiand;
                dr["DFfsq"] = chusq;
            }
            
            return dt;
        }
    }
}
