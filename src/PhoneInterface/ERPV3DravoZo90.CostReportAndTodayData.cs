/*
 * Builds report data for phone clients: an ID generator, a reflection-based list-to-DataTable
 * converter, and two queries over STOCKCHK whose SQL is assembled by string concatenation, with
 * date strings passed through EscapeSqlLiteral. GetCostReport first calls getUserPower, which
 * fills the shared fields PNum to ENum; ANum then decides which classid values and login filter
 * apply. TodayDataa sends several aggregate SELECTs in one batch and returns the first result
 * table.
 */
using DBUtility;
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Text;
using System.Data.OleDb;
using DBUtility.DBManager;
using System.Collections;
using System.Collections.Generic;
using Aspose.Cells;
using System.Security.Cryptography;
using System.Reflection;
using System.Reflection.Emit;
using Model;
using System.IO.Compression;

namespace DBUtility.PhoneInterface
{
    public partial class ERPV3DravoZo90 : BasePhoneInterface
    {
        public string GenerateId()
        {
            // The 16 GUID bytes are multiplied in as (byte + 1), so a zero byte cannot zero the
            // product; the long wraps silently under default unchecked arithmetic. If every byte
            // were zero the product would be 1, and 1 minus the current ticks is negative, which
            // "x" formats as 16 hex digits of its two's-complement form.
            long i = 1;
            byte[] buffer = Guid.NewGuid().ToByteArray();

            foreach (byte b in buffer)
            {
                i *= ((int)b + 1);
            }

            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        /// <summary>
        ///  将任意类型的集合转换为DataTable
        /// </summary>
        /// <param name="list">任意类型的IList</param>
        /// <returns>DataTable</returns>
        public static DataTable ToDataTable(IList list)
        {

            // An empty list gives a table with no columns and no rows.
            DataTable result = new DataTable();

            if (list.Count > 0)
            {
                // Columns come only from the first element's type, so every element must expose
                // the same properties for GetValue to work.
                PropertyInfo[] propertys = list[0].GetType().GetProperties();
                foreach (PropertyInfo pi in propertys)
                {
                    // DataColumn cannot take a Nullable<T> type, so int? becomes an int column.
                    result.Columns.Add(pi.Name, Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType);
                }

                for (int i = 0; i < list.Count; i++)
                {
                    ArrayList tempList = new ArrayList();
                    foreach (PropertyInfo pi in propertys)
                    {
                        object obj = pi.GetValue(list[i], null);
                        tempList.Add(obj);
                    }
                    object[] array = tempList.ToArray();
                    // Values are in the same order as the columns, and passing true accepts the
                    // row so it is loaded as Unchanged.
                    result.LoadDataRow(array, true);
                }
            }
            return result;
        }

        //获取成本表
        public override DataTable GetCostReport(string DbName, string STypeid, string StartTime, string EndTime, string Etypeid_, string ATypeID_, string loginid)
        {
            // Must run before ANum is read below.
            getUserPower(DbName, loginid, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            StringBuilder sb = new StringBuilder();
            DataTable dt;
            string zzidSql;
            string zzid_ = "";
            #region 判断类别权限
            string cls = "";
            string scode = "";
            // admin gets classes 1 to 4 with no login filter; ANum "98765" gets classes 2 to 4
            // with no filter; any other user gets classes 1 to 4 limited to rows with their own
            // loginid.
            if (loginid == "admin")
            {
                cls = "1,2,3,4";
                scode = "";
            }
            else
            {
                if (ANum == "98765")
                {
                    cls = "2,3,4";
                    scode = "";

                }
                else
                {
                    cls = "1,2,3,4";
                    scode = " and t.loginid='" + EscapeSqlLiteral(loginid) + "'";
                }

            }
            #endregion
            // ATypeID_ is pasted in as a raw WHERE condition, so callers pass a SQL fragment;
            // empty falls back to all four classes.
            if (ATypeID_ == "")
            {
                ATypeID_ = "t.classid in(1,2,3,4)";
            }
            StartTime = EscapeSqlLiteral(StartTime);
            EndTime = EscapeSqlLiteral(EndTime);
            dt = new DataTable();
            zzidSql = "select max(djh) from STOCKCHK WITH(NOLOCK)";
            // An aggregate always returns one row; when the table is empty MAX is NULL, and
            // DBNull.ToString() gives "", so the djh branch matches only rows whose djh is ''.
            dt = SQLDBManger.getDbHelper(DbName).Query(zzidSql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                zzid_ = dt.Rows[0][0].ToString();
            }
            sb.Append(" select t.ETypeID,e.unitname ,t.datetime ,");  //结存日期
            // For example currstock 10, bsph 2 and bffph 1 report as 7.
            sb.Append(" t.STypeID,t.sname, t.mtypeid,t.mname,t.classid,t.classname ,t.gcode,t.gname ,t.yfdj,t.gg,t.sourceph, t.currstock-t.bsph-t.bffph as currstock ,t.stockbj ,");
            sb.Append(" t.bsph ,t.shch,t.shdh ,t.bscbdj_ori,t.bscbdj+t.exchangebscbdj   as bscbdj ,t.bscbmoney_ori  ,t.bscbmoney+t.exchangebscbmoney as bscbmoney	,");
            // The derived table is a UNION ALL of five branches, so a row matching more than one
            // branch appears more than once.
            sb.Append(" t.kctzcbdj,t.kctzcbmoney ,t.jbsr,t.jbje ,t.bffph,t.exchangebscbdj ,t.exchangebscbmoney from ( select t.* from STOCKCHK t WITH(NOLOCK) where " + ATypeID_ + " and isnull(t.ordertype,0)=0 union all select t.* from STOCKCHK t WITH(NOLOCK) where " + ATypeID_ + " and isnull(t.ordertype,0)=71");
            sb.Append(" union all");
            sb.Append(" select t.* from STOCKCHK t WITH(NOLOCK) where " + ATypeID_ + " and isnull(t.ordertype,0)=4");
            sb.Append(" union all");
            sb.Append(" select t.* from STOCKCHK t WITH(NOLOCK) where t.djh='" + zzid_ + "'");
            sb.Append(" and t.datetime>='" + StartTime + "' and t.datetime<='" + EndTime + "'");
            sb.Append(" and t.currstock>0 ");
            sb.Append(" union all select t.* from STOCKCHK t WITH(NOLOCK) ");
            sb.Append(" where t.classid in(" + cls);
            sb.Append(")" + scode + " and t.datetime>='" + StartTime + "' and t.datetime<='" + EndTime + "'");
            // The outer WHERE applies ATypeID_ again, so rows from the djh and class branches are
            // filtered by it too. The left join keeps rows that have no matching ETypeID and
            // leaves unitname null.
            sb.Append(" ) t left join STOCKCHK e WITH(NOLOCK) on t.ETypeID=e.TypeID where " + ATypeID_ + " ");
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
        }

        public override DataTable TodayDataa(string DbName, string stypeid, string StartTime, string EndTime)
        {
            StartTime = EscapeSqlLiteral(StartTime);
            EndTime = EscapeSqlLiteral(EndTime);

            StringBuilder sb = new StringBuilder();
            /*采购数量*/
            sb.Append("select sum(CASE when p.ordertype=11 then -sl.orderqty else sl.orderqty END) as JinRuQty ");
            sb.Append(" from STOCKCHK p WITH(NOLOCK) ");
            sb.Append("  inner join STOCKCHK sl WITH(NOLOCK) on sl.TypeID=p.TypeID ");
            // BETWEEN includes both StartTime and EndTime.
            sb.Append(" where p.ETypeID='1' and p.classid='1'  and p.datetime between '" + StartTime + "' and '" + EndTime + "'");
            /*采购退货数量*/
            sb.Append("\r\n select sum(CASE when p.ordertype=11 then -sl.orderqty else sl.orderqty END) as ChuTuiQty from STOCKCHK p WITH(NOLOCK) inner join STOCKCHK sl WITH(NOLOCK) on sl.TypeID=p.TypeID ");
            // ordertype is fixed at 71 here, so the CASE never negates.
            sb.Append(" where  p.ETypeID='2' and p.classid='1'  and p.datetime between '" + StartTime + "' and '" + EndTime + "' and p.ordertype=71 ");
            /*客户退货数量*/
            sb.Append("\r\n select sum(CASE when p.ordertype=11 then -sl.stock_qty else sl.stock_qty END) as TuiQty from STOCKCHK p WITH(NOLOCK) inner join STOCKCHK sl WITH(NOLOCK) on sl.TypeID=p.TypeID ");
            sb.Append(" where  p.ETypeID='1' and p.classid='3' and p.stypeid<>'18125'  and p.datetime between '" + StartTime + "' and '" + EndTime + "' and p.ordertype=71 ");
            /*采购金额*/
            sb.Append("\r\n select sum(CASE when p.ordertype=11 then -sl.yfje else sl.yfje END) as YMoney ");
            sb.Append(" from STOCKCHK p WITH(NOLOCK) inner join STOCKCHK sl WITH(NOLOCK) on sl.TypeID=p.TypeID ");
            sb.Append(" where p.ETypeID='1' and p.classid='1'  and p.datetime between '" + StartTime + "' and '" + EndTime + "' ");
            /*销售数量*/
            sb.Append("\r\n select sum(CASE when p.ordertype=11 then -sl.stock_qty else sl.stock_qty END) as XiaoshouQty ");
            sb.Append(" from STOCKCHK p WITH(NOLOCK) inner join STOCKCHK sl WITH(NOLOCK) on sl.TypeID=p.TypeID ");
            sb.Append(" where p.ETypeID='1' and p.classid='3' and p.stypeid<>'18125'    and p.datetime between '" + StartTime + "' and '" + EndTime + "'");
            /*产出数量*/
            sb.Append("\r\n select sum(CASE when p.ordertype=11 then -sl.stock_qty else sl.stock_qty END) as ChanQty from STOCKCHK p WITH(NOLOCK) inner join STOCKCHK sl WITH(NOLOCK) on sl.TypeID=p.TypeID ");
            sb.Append(" where p.ETypeID='1' and p.classid='3' and p.stypeid<>'18125'  and p.datetime between '" + StartTime + "' and '" + EndTime + "'");
            /*其它仓库出库数量*/
            sb.Append("\r\n select sum(CASE when p.ordertype=11 then -sl.orderqty else sl.orderqty END) as ChuckQty from STOCKCHK p WITH(NOLOCK) inner join STOCKCHK sl WITH(NOLOCK) on sl.TypeID=p.TypeID ");
            sb.Append(" where p.ETypeID='1' and p.classid='4' and p.stypeid<>'18125'  and p.datetime between '" + StartTime + "' and '" + EndTime + "'");

            // Each SELECT in the batch produces its own result set; only Tables[0], holding
            // JinRuQty, is returned.
            return SQLDBManger.getDbHelper(DbName).Query(sb.ToString()).Tables[0];
        }
    }
}
