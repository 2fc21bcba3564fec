/*
 * Reads product stock rows from the v_stocklist view, joined with v_typestock and Ptype_Extend,
 * and also reads and maintains per-customer product alarm limits. Each method picks its database
 * through DBManager.SQLDBManger.getDbHelper(DBName) and builds SQL text by concatenation. Filter
 * values and ids are wrapped by QuoteSqlValue before they are placed in that text. GetPtypeStock
 * empties Ptype_Stock, refills it from the filtered query and then pages over it, so calls on the
 * same database share that table. GetExcelPtypeStock runs a similar filtered query and returns
 * every row at once under Chinese column headers.
 */
using Model;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// SyraNix  水果V8.1带生鲜专业版
    /// </summary>
    public partial class SyraNixV81 : BaseWEBEditionName
    {
        /// <summary>
        /// Returns one page of filtered stock rows and sets count through the ref parameter. Those
        /// rows are first copied into the Ptype_Stock table, and the page is then read back from
        /// it.
        /// </summary>
        public override DataTable GetPtypeStock(string StartTime, string EndTime, string cusid, string empid, int pageSize, int page, ref int count, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Starts empty, and each filter appends text beginning with " and ". The result can
            // then follow "where ptypeName is not null" directly, and an empty string adds no
            // condition.
            string str_where = "";
            if (!string.IsNullOrEmpty(StartTime))
            {
                // Every filter value passes through QuoteSqlValue, so it reaches the SQL text as
                // a quoted string literal.
                str_where = string.Concat(str_where, " and addtime>= ", QuoteSqlValue(StartTime), "");
            }
            if (!string.IsNullOrEmpty(EndTime))
            {
                str_where = string.Concat(str_where, " and addtime<= ", QuoteSqlValue(EndTime), "");
            }
            if (!string.IsNullOrEmpty(cusid))
            {
                str_where = string.Concat(str_where, " and cusid like ", QuoteSqlValue(cusid), "");

            }
            if (!string.IsNullOrEmpty(empid))
            {
                str_where = string.Concat(str_where, " and empid like ", QuoteSqlValue(empid), "");
            }
            strSql.Append("SELECT  id ,cusName ,ptypeName, pspec, pUnits, stock_qty, begPrice, sellPrice, stock_sum as stock_sum1, outprice, warn_stock, sell_qty, profit, ptypeid ,plate_code,plate_num,");
            // summoney sums sellPrice-outprice over every v_stocklist row with the same ptypeName,
            // not only the filtered rows. aaa counts the Ptype rows with that name that have
            // isWeight=1.
            strSql.Append("(SELECT SUM(sellPrice-outprice) FROM [dbo].[v_stocklist] as t WHERE t.ptypeName=v_stocklist.ptypeName) summoney,(select count(1) from Ptype where Ptype.Ptypename=v_stocklist.ptypeName and Ptype.isWeight=1) as aaa,");
            strSql.Append("(select top 1 t.CiqName from Ptype as t where t.isWeight=1 and t.Ptypename=v_stocklist.Ptypename ) as aaa1,PtypeStockSum,AvgPrice,ptype_type_id,");
            // LastInQty here is the sum of the view's LastInQty and LastInPresentQty, rounded to
            // two decimals. For example, 10.5 plus 2.25 gives 12.75.
            strSql.Append("CONVERT(decimal(18,2),(LastInQty+LastInPresentQty)) as LastInQty,LastInPrice,CONVERT(decimal(18,2),InPutTodayQty)  as InPutTodayQty, EndTime, FourthBirthday, Coefficient1, Coefficient2, PtypeWeight, producing_area, ptype_letter, ptype_order, ptype_alias, userDefined1, userDefined2, userDefined3,");
            strSql.Append("ptype_color, color_type, custPrice, state, tallage, code_upc, LAY_AttrOne, AttrTwo, AttrThree, AttrFour, trim ,pimg,CONVERT(decimal(18,2),InPutYesterdayQty) InPutYesterdayQty,OutPutTodayQty , OutPutYesterdayQty");
            strSql.Append(",NearYearSellNum");
            strSql.Append(" FROM  v_stocklist left join v_typestock on v_typestock.id=v_stocklist.ptypeid ");
            strSql.Append(string.Concat(" left join Ptype_Extend on Ptype_Extend.ptype_id=v_stocklist.ptypeId   where  ptypeName is not null ", str_where));
            strSql.Append(" Order by stock_sum DESC");
            StringBuilder strStock = new StringBuilder();
            // sqltoname returns column 0 of the result as a string, so the branch below compares
            // it with the text "0".
            string sqll = string.Format("select count(1) from sysobjects where name='Ptype_Stock'");
            string num = DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(sqll, 0);
            if (num == "0")
            {
                strStock = new StringBuilder();
                strStock.Append("ALTER TABLE v_stocklist ADD NearYearSellNum"); //---上年同期(销售数量)
                bool hh = DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strStock.ToString()) > 0;
            }
            strStock = new StringBuilder();
            // Removes every row left by an earlier call before the insert, so the table holds only
            // this call's filtered result.
            strStock.Append("delete from Ptype_Stock");
            int rows = DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strStock.ToString());

            // Prefixing the SELECT with "insert into Ptype_Stock" copies the filtered,
            // stock_sum-ordered rows into the table. The column list must therefore match
            // Ptype_Stock's columns in order.
            string strSql0 = string.Concat("insert into Ptype_Stock ", strSql.ToString());
            DataSet ds = DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql0);
            // The total is counted over the whole v_stocklist view, with none of the filters above
            // applied.
            string sqlCount = "SELECT count(1) as count from v_stocklist";
            DataTable dtCount = DBManager.SQLDBManger.getDbHelper(DBName).Query(sqlCount).Tables[0];
            count = int.Parse(dtCount.Rows[0][0].ToString());

            // Numbers the staged rows by id and keeps rows pageSize*(page-1)+1 through
            // pageSize*page. For example, pageSize 20 and page 3 give rows 41 to 60. A page past
            // the end returns an empty table.
            string sqlstr = "declare @pageSize int = " + pageSize + " declare @page int = " + page + " select * from (select Row_Number() OVER (Order by id) as rownumber,* from Ptype_Stock) as bb where bb.rownumber between @pageSize*(@page-1)+1 and @pageSize*@page";
            DataTable dtt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sqlstr.ToString()).Tables[0];
            return dtt;
        }

        //根据品种Id获取品种配置
        public override DataTable GetPtypeById(string typeId, string DBName)
        {
            // Returns every Ptype_Extend row for the given product id, and an empty table if there
            // are none.
            string sql = string.Format("select * from Ptype_Extend where ptype_id={0}", QuoteSqlValue(typeId));
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        //删除品种预警上限预警下限为空
        public override bool DelPtypeAlarmSetNull(string DBName)
        {
            // AND binds tighter than OR, so a row is deleted when both limits are NULL or when
            // both are 0. The method returns true only if at least one row was removed.
            string sql = "DELETE FROM Customer_Ptype WHERE alarm_up IS NULL AND alarm_down IS NULL OR alarm_up = 0 AND alarm_down = 0";
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        //根据客户取品种的预警上下限
        public override DataTable GetCusPtypeAlarmSet(string btypeid, string ptypeid, string DBName)
        {
            // Finds the customer's extension row. The first match's id is reused; otherwise a new
            // row is created below.
            string sql = string.Format("select * from Customer_Extend where btype_id={0}", QuoteSqlValue(btypeid));
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            string cusExtendId = string.Empty;
            if (dt.Rows.Count > 0)
            {
                cusExtendId = dt.Rows[0]["id"].ToString();
            }
            else
            {
                // A fresh id from GenerateId is inserted together with the quoted btypeid.
                cusExtendId = GenerateId();
                sql = string.Concat("INSERT INTO Customer_Extend(id,btype_id)VALUES(", cusExtendId, ",", QuoteSqlValue(btypeid), ")");
                int i = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
            }
            string btypeStr = "";
            if (!string.IsNullOrEmpty(btypeid))
            {
                btypeStr = string.Concat("btypeid=", QuoteSqlValue(btypeid), "");
            }
            string plexp = string.Empty;
            string sqlstr = string.Empty;
            DataTable ptypedt = new DataTable();
            // With no product list, the method returns the joined rows for this customer that have
            // alarm_state = 1.
            if (string.IsNullOrEmpty(ptypeid))
            {
                sqlstr = string.Format(@"select * from Ptype_Extend left join Customer_Ptype on Customer_Ptype.ptype_id=Ptype_Extend.ptype_id WHERE {0} AND alarm_state = 1",
                    btypeStr);
                ptypedt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sqlstr).Tables[0];
                return ptypedt;
            }
            else
            {
                // ptypeid is a list of entries separated by ';'. Each entry holds a product id
                // followed by a comma and other text, for example "12,a;34,b".
                string[] ptypestr = ptypeid.Split(';');

                for (int i = 0; i < ptypestr.Length; i++)
                {
                    // Keeps the text before the first comma. An entry with no comma makes IndexOf
                    // return -1, and Substring then throws ArgumentOutOfRangeException.
                    string str = ptypestr[i].Substring(0, ptypestr[i].IndexOf(','));
                    if (string.IsNullOrEmpty(str))
                    {
                        // An entry that starts with a comma, such as ",a", becomes a condition on
                        // ptype_id 0.
                        plexp = string.Concat(plexp, string.Format("Customer_Ptype.ptype_id = {0}", 0));
                    }
                    else
                    {
                        if (i == 0)
                        {
                            plexp = string.Concat(plexp, string.Format("Customer_Ptype.ptype_id = {0}", QuoteSqlValue(str)));
                        }
                        else
                        {
                            plexp = string.Concat(plexp, string.Format("Customer_Ptype.ptype_id = {0}", QuoteSqlValue(str)));
                        }
                    }
                }

                // Reads the customer's Customer_Ptype rows that match the conditions built above.
                string psql = string.Format("select * from Customer_Ptype where {0} and btypeid = {1}", plexp, QuoteSqlValue(btypeid));
                DataTable paletypedt = DBManager.SQLDBManger.getDbHelper(DBName).Query(psql).Tables[0];
                if (paletypedt.Rows.Count > 0)
                {
                    string inssql = string.Empty;
                    // Appends one INSERT statement per matched row and sends them all in one
                    // ExcueNoQuery call.
                    for (int k = 0; k < paletypedt.Rows.Count; k++)
                    {
                        inssql = string.Concat(inssql, " INSERT INTO Ptype_Extend(id,btype_id,cus_extend_id,ptype_id)VALUES(", cusExtendId, ",", paletypedt.Rows[k]["ptype_id"].ToString(), ")");
                    }
                    int num = DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(inssql);
                }
                // The returned result is the same customer query as the branch without a product
                // list, run after the inserts.
                sqlstr = string.Format(@"select * from Ptype_Extend left join Customer_Ptype on Customer_Ptype.ptype_id=Ptype_Extend.ptype_id WHERE {0} AND alarm_state = 1",
                    btypeStr);
                ptypedt = DBManager.SQLDBManger.getDbHelper(DBName).Query(sqlstr).Tables[0];
                return ptypedt;
            }

        }


        /// <summary>
        /// excel 导出（所有列出，自行设置列）
        /// </summary>
        /// <param name="StartTime">开始时间</param>
        /// <param name="EndTime">截至时间</param>
        /// <param name="cusid">客户ID</param>
        /// <param name="empid">职工ID</param>
        /// <param name="DBName">数据库名</param>
        /// <returns></returns>
        public override DataTable GetExcelPtypeStock(string StartTime, string EndTime, string cusid, string empid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            string str_where = "";
            if (!string.IsNullOrEmpty(StartTime))
            {
                str_where = string.Concat(str_where, " and addtime>= ", QuoteSqlValue(StartTime), "");
            }
            if (!string.IsNullOrEmpty(EndTime))
            {
                str_where = string.Concat(str_where, " and addtime<= ", QuoteSqlValue(EndTime), "");
            }
            if (!string.IsNullOrEmpty(cusid))
            {
                str_where = string.Concat(str_where, " and cusid like ", QuoteSqlValue(cusid), "");

            }
            if (!string.IsNullOrEmpty(empid))
            {
                str_where = string.Concat(str_where, " and empid like ", QuoteSqlValue(empid), "");
            }
            // Uses the same filter and ordering as GetPtypeStock but selects fewer columns. This
            // query does not touch Ptype_Stock.
            strSql.Append("SELECT ptypeid as 品种编号, ptypeName as 品种名称, pspec as 产地, ptype_color as 品种颜色, color_type as 颜色类型, pUnits as 单位, stock_qty as 数量, stock_sum as 总金额, sellPrice as 报价, outprice as 价格 ");
            // cast(... as int) drops the fraction from the quantities; for example, 12.75 becomes
            // 12. LastInQty here is the view's value alone, without LastInPresentQty.
            strSql.Append(",cast(LastInQty as int) as 昨日库存量,LastInPrice as 昨日库存金额,cast(InPutTodayQty as int) as 今日购入量,cast(InPutYesterdayQty as int) as 昨日购入量,cast(OutPutTodayQty as int) as 今日销售量 ,cast(OutPutYesterdayQty as int) as 昨日销售量");
            strSql.Append(" FROM   v_stocklist left join v_typestock on v_typestock.id=v_stocklist.ptypeid ");
            strSql.Append(string.Concat(" left join Ptype_Extend on Ptype_Extend.ptype_id=v_stocklist.ptypeId   where  ptypeName is not null ", str_where));
            strSql.Append(" Order by stock_sum DESC");
            DataSet ds = DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString());
            DataTable dt= ds.Tables[0];
            return dt;
        }

        /// <summary>
        /// Doubles every embedded single quote and wraps the value in quotes, so a'b becomes
        /// 'a''b'. A null input returns null, and in string concatenation null adds nothing.
        /// </summary>
        private static string QuoteSqlValue(string value)
        {
            return value == null ? null : string.Concat("'", value.Replace("'", "''"), "'");
        }

    }



}
