/*
 * Reads and writes the SQL Server tables behind stock alarm settings, a stock movement report,
 * login persons and attendance settings. Every method builds its T-SQL as text and runs it on the
 * helper that DBManager.SQLDBManger.getDbHelper returns for the DBName argument. Caller values
 * pass through EscapeSqlValue, and column names pass through QuoteIdentifier. GetCusPtypeAlarmSet
 * is the only method that chains several statements: it ensures a settings row exists, may copy
 * field rows into it, then rereads the table. Every other method sends one statement or one batch
 * and returns its rows, its count, or whether that count is above zero.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace DBUtility.WEBEditionName
{
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {

        /// <summary>
        /// Returns the CusPtypeAlarmSet rows for btypeid after making sure one exists for it. When
        /// ptypeid is given, it is a ';'-separated list of segments, and the text before each
        /// segment's first ',' is used as a column name. Each segment, including an empty trailing
        /// one, must contain a comma, or Substring throws ArgumentOutOfRangeException.
        /// </summary>
        public override DataTable GetCusPtypeAlarmSet(string btypeid, string ptypeid,string DBName)
        {

            string sqlcusalarm = @"select * from CusPtypeAlarmSet where btypeid='" + EscapeSqlValue(btypeid) + "'";


            // Only the first matching row's cusalarmsetid is reused; any later matching rows are
            // ignored.
            DataTable dtexist = DBManager.SQLDBManger.getDbHelper(DBName).Query(sqlcusalarm).Tables[0];

            string cusalarmsetid = string.Empty;
            if (dtexist.Rows.Count > 0)
            {
                //已经存在
                cusalarmsetid = dtexist.Rows[0]["cusalarmsetid"].ToString();



            }
            else
            {
                //不存在
                cusalarmsetid = GenerateId();
                // The new row carries only the id and btypeid; the same id is reused by the copy
                // step further down.
                sqlcusalarm = @"insert into CusPtypeAlarmSet(cusalarmsetid,btypeid)values('" + cusalarmsetid + "','" + EscapeSqlValue(btypeid) + "')";

                int resultone = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlcusalarm);

            }


            string cus = "";

            // With an empty btypeid no filter is added, so the final reads return every row of the
            // table, while the lookup above still matches btypeid=''.
            if (!string.IsNullOrEmpty(btypeid))
            {
                cus = string.Format("and btypeid='{0}'", EscapeSqlValue(btypeid));
            }
            string sqlsel = string.Empty;
            string strcolumns = string.Empty;

            DataTable dtcol = new DataTable();

            // Without ptypeid the method returns here and skips both the column query and the copy
            // step.
            if (string.IsNullOrEmpty(ptypeid))
            {
                sqlsel = string.Format(@"Select * from CusPtypeAlarmSet where 1=1 {0}", cus);
                dtcol = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sqlsel).Tables[0];
                return dtcol;

            }


            //增加该字段值报警最大最小值
            string[] sqlfieldsArrInAUTOCODESET = ptypeid.Split(';');
            for (int j = 0; j < sqlfieldsArrInAUTOCODESET.Length; j++)
            {
                // Example: for "AlarmMax,1;AlarmMin,2" the names are AlarmMax at j=0 and AlarmMin
                // at j=1, and both get the wrapped form below.
                string strSub = sqlfieldsArrInAUTOCODESET[j].Substring(0, sqlfieldsArrInAUTOCODESET[j].IndexOf(','));
                if (strSub == "AlarmMin")
                {

                    // The CASE turns any positive value into NULL and IsNULL shows NULL as '无', so
                    // 5 comes out as '无' and -3 as '-3'. The alias keeps the column's own name.
                    strcolumns = strcolumns + string.Format(@" IsNULL(cast((case when  {0} >0 then null else {0} end ) as nvarchar(50)),'无')  as {0},", QuoteIdentifier(strSub));

                }
                else
                {


                    // Apart from AlarmMin, only the first segment's column is wrapped; later
                    // columns are selected raw. Every piece ends with a comma, which the fixed
                    // column list that follows completes.
                    if (j == 0)
                    {
                        strcolumns = strcolumns + string.Format(" IsNULL(cast((case when  {0} >0 then null else {0} end ) as nvarchar(50)),'无')  as {0},", QuoteIdentifier(strSub));
                    }
                    else
                        strcolumns = strcolumns + string.Format("{0},", QuoteIdentifier(strSub));
                }
            }

            // btypeid doubles as the businesstype filter in both joins, and rows are ordered by
            // windex descending, then autocodesetid. A settings row with no matching alarm shows
            // descript '正常(系统默认)' and windex 0.
            sqlsel = string.Format(@"select {0} B.cusalarmid ,(case when eg.descript is null then '正常(系统默认)' else eg.descript END) as descript
,B.cusalarmsetid,ISNULL(windex,0) as windex,CusPtypeAlarmSet.btypeid,CusPtypeAlarmSet.SQLTABLEFIELD from CusPtypeAlarmSet 
left join (select ptypeid,autocodesetid,descript,windex from CusPtypealarm inner join  (select cusalarmid,businesstype,windex from CusPtypealarmBtype where businesstype='{1}') A on
CusPtypealarm.cusalarmid=A.cusalarmid  
) eg on CusPtypeAlarmSet.ptypeid=eg.ptypeid left join CusPtypealarmBtype B on eg.cusalarmid=B.cusalarmid and B.businesstype='{1}'
 order by  B.windex desc ,eg.autocodesetid asc", strcolumns, EscapeSqlValue(btypeid));


            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sqlsel).Tables[0];
            if (dt.Rows.Count > 0)
            {
                string sqlsAlarm = string.Empty;
                // Builds one batch with an insert per result row, each pairing the shared
                // cusalarmsetid with that row's SQLTABLEFIELD. The batch runs in a single
                // ExcueNoQuery call, and only when rows came back.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sqlsAlarm = sqlsAlarm + "insert into CusPtypeAlarmSet(cusalarmsetid,SQLTABLEFIELD)values('" + cusalarmsetid + "','" + EscapeSqlValue(dt.Rows[i]["SQLTABLEFIELD"].ToString()) + "');";


                };

                int resul = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlsAlarm);
            }

            // Rereads with the same filter as the early return, so both paths return the same
            // shape of table.
            sqlsel = string.Format(@"Select * from CusPtypeAlarmSet where 1=1 {0}", cus);
            dtcol = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sqlsel).Tables[0];
            return dtcol;

        }



        /// <summary>
        /// Builds one report row per STOCK btypeid, with customer, salesperson and department names
        /// joined in. Each non-empty argument adds a condition that narrows the rows before
        /// grouping.
        /// </summary>
        public override DataTable GetExcelPtypeStock(string StartTime, string EndTime, string cusid, string empid,string DBName)
        {

            StringBuilder sqlAppend = new StringBuilder();

            string allselect = "";

            if (!string.IsNullOrEmpty(StartTime))
            {

                // Both date bounds are inclusive and are passed to SQL as given, without parsing
                // here.
                allselect = allselect + " and A.SDATE>='" + EscapeSqlValue(StartTime) + "'";
            }
            if (!string.IsNullOrEmpty(EndTime))
            {

                allselect = allselect + " and A.SDATE<='" + EscapeSqlValue(EndTime) + "'";
            }

            if (!string.IsNullOrEmpty(cusid))
            {

                allselect = allselect + " and A.BTYPE='" + EscapeSqlValue(cusid) + "'";
            }
            if (!string.IsNullOrEmpty(empid))
            {

                allselect = allselect + " and A.STOCKPERSON='" + EscapeSqlValue(empid) + "'";
            }
            sqlAppend.Append(" select isnull(A.btypeid,'未填写')as ID ,");

            // These placeholder columns yield '' only when a group holds a row whose ptypeid is
            // '', and NULL otherwise. They keep the result's column set and order fixed.
            sqlAppend.Append(" max(CASE A.ptypeid WHEN '' THEN ''END) as 物料编号 ,");

            sqlAppend.Append("    max(CASE A.ptypeid WHEN '' THEN ''END) as 物料简码 ,");

            sqlAppend.Append("    max(CASE A.ptypeid WHEN '' THEN ''END) as 物料名称 ,");

            sqlAppend.Append("    max(CASE A.ptypeid WHEN '' THEN ''END) as 属性1 ,");

            sqlAppend.Append("   max(CASE A.ptypeid WHEN '' THEN ''END) as 属性2 ,");

            sqlAppend.Append("  max(CASE A.ptypeid WHEN '' THEN ''END) as 型号规格 , ");

            // Constant label columns such as this one, and the 报警信息 columns further down, sit
            // beside the value columns they name.
            sqlAppend.Append(" '库存数量' as 物料类型 ,  ");

            sqlAppend.Append(" max(CASE A.ptypeid WHEN '' THEN ''END) as 条码,");    //条码

            // Each TYPE code feeds only the column named in its alias, and max keeps the non-NULL
            // text per group. For 期初结存, ONHAND is negated when it comes from the second code.
            sqlAppend.Append("   max(CASE TYPE WHEN '-105' THEN CONVERT(varchar(10),ISNULL(ONHAND,0))   WHEN '-505' THEN CONVERT(varchar(10),-ISNULL(ONHAND,0)) END) as 期初结存,");   //期初结存

            sqlAppend.Append("  max(CASE TYPE WHEN '-1106' THEN CONVERT(varchar(10),ISNULL(AMOUNT,0)) END) as 采购入库,");   //采购入库

            sqlAppend.Append("  max(CASE TYPE WHEN '-306' THEN CONVERT(varchar(10),ISNULL(AMOUNT,0)) END) as 销售退货,");   //销售退货

            sqlAppend.Append("  max(CASE TYPE WHEN '-1107' THEN CONVERT(varchar(10),ISNULL(AMOUNT,0)) END) as 盘点盘盈,");   //盘点盘盈

            sqlAppend.Append("  max(CASE TYPE WHEN '-1108' THEN CONVERT(varchar(10),ISNULL(AMOUNT,0)) END) as 其他入库,");    //其他入库

            sqlAppend.Append("  max(CASE TYPE WHEN '-406' THEN CONVERT(varchar(10),ISNULL(AMOUNT,0)) END) as 采购退货,");   //采购退货

            sqlAppend.Append("  max(CASE TYPE WHEN '-205' THEN CONVERT(varchar(10),ISNULL(AMOUNT,0)) END) as 销售出货,");    //销售出货

            sqlAppend.Append("   max(CASE TYPE WHEN '-507' THEN CONVERT(varchar(10),ISNULL(AMOUNT,0)) END) as 盘点盘亏,");    //盘点盘亏

            sqlAppend.Append("  max(CASE TYPE WHEN '-508' THEN CONVERT(varchar(10),ISNULL(AMOUNT,0)) END) as 其他出库,");     //其他出库


            sqlAppend.Append(" max(CASE A.ptypeid WHEN '' THEN ''END) as 库存数量,");


            sqlAppend.Append(" max(CASE A.ptypeid WHEN '' THEN ''END) as 不良品数量,");

            sqlAppend.Append(" max(CASE A.ptypeid WHEN '' THEN ''END) as 报检合格数量,");

            sqlAppend.Append(" '最大库量' AS 报警信息,");

            sqlAppend.Append(" max(CASE A.ptypeid WHEN '' THEN ''END) AS 最大库存量,");

            sqlAppend.Append(" '最小库量' AS 报警信息1,");

            sqlAppend.Append(" max(CASE A.ptypeid WHEN '' THEN ''END) AS 最小库存量,");

            sqlAppend.Append(" '最大采购量' AS 报警信息2,");

            sqlAppend.Append(" max(CASE A.ptypeid WHEN '' THEN ''END) AS 最大采购量,");

            sqlAppend.Append(" '最大销售量' AS 报警信息3,");

            sqlAppend.Append(" max(CASE A.ptypeid WHEN '' THEN ''END) AS 最大销售量,");

            sqlAppend.Append(" '最大生产量' AS 报警信息4,");

            sqlAppend.Append(" max(CASE A.ptypeid WHEN '' THEN ''END) AS 最大生产量, ");

            sqlAppend.Append(" '最小采购量' AS 报警信息5,");

            sqlAppend.Append(" max(CASE A.ptypeid WHEN '' THEN ''END) AS 最小采购量,");

            sqlAppend.Append(" '最小销售量' AS 报警信息6,");

            sqlAppend.Append(" max(CASE A.ptypeid WHEN '' THEN ''END) AS 最小销售量,");

            sqlAppend.Append(" '最小生产量' AS 报警信息7,");

            sqlAppend.Append(" max(CASE A.ptypeid WHEN '' THEN ''END) AS 最小生产量, ");

            sqlAppend.Append(" '客户' AS 报警信息8,");

            sqlAppend.Append("  isnull(C.descript,'未填写') AS 客户, ");

            sqlAppend.Append(" '业务员' AS 报警信息9, ");

            sqlAppend.Append(" Isnull(D.empname,'未填写') AS 业务员,  ");

            sqlAppend.Append(" '部门' AS 报警信息10,");

            sqlAppend.Append("  isnull(E.deptname,'未填写') AS 部门 from STOCK AS A    ");

            // C is joined on BTYPE, D on SALESTYPE, and E through D's deptid, so a missing
            // employee also leaves 部门 as '未填写'.
            sqlAppend.Append(" left join BCUSTYPE C ON A.BTYPE=C.CUSTYPEID  left join employee D on D.empid=A.SALESTYPE  left join department E on D.deptid=E.deptid        where 1=1 " + allselect);

            // Grouping includes the three joined names, so one btypeid with differing names yields
            // separate rows.
            sqlAppend.Append("  GROUP BY A.BTYPEID,C.descript ,D.empname, E.deptname ORDER BY ID ASC ");

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sqlAppend.ToString()).Tables[0];
        }


        /// <summary>
        /// 出入库更改预警设置--SAVE Cusproductalarmset
        /// </summary>
        public override int UpdatePtypeAlarmSetValue(string btypeid, string fieldValue, string fieldValue2, string type, string billnumberid, string DBName)
        {
            // An unrecognised type leaves sql empty, and that empty string is still passed to
            // ExcueNoQuery.
            string sql = "";

            // Only type B writes fieldvalue2, and N and S build the same statement. Rows are
            // matched on btypeid and billnumberid together.
            if (type == "B")
            {
                sql = @"update Cuspalarmset set fieldvalue='" + EscapeSqlValue(fieldValue) + "',fieldvalue2='" + EscapeSqlValue(fieldValue2) + "' where btypeid='" + EscapeSqlValue(btypeid) + "' and billnumberid='" + EscapeSqlValue(billnumberid) + "'";
            }
            else if (type == "N")
            {
                sql = @"update Cuspalarmset set fieldvalue='" + EscapeSqlValue(fieldValue) + "' where btypeid='" + EscapeSqlValue(btypeid) + "' and billnumberid='" + EscapeSqlValue(billnumberid) + "'";
            }
            else if (type == "S")
            {
                sql = @"update Cuspalarmset set fieldvalue='" + EscapeSqlValue(fieldValue) + "' where btypeid='" + EscapeSqlValue(btypeid) + "' and billnumberid='" + EscapeSqlValue(billnumberid) + "'";
            }
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }

        /// <summary>
        /// 删除档案
        /// </summary>
        public override bool DelCusPtypeAlarmSet(string btypeid, string billnumberid, string DBName)
        {
            // Removes every Cuspalarmset row matching both keys. The method returns true only when
            // ExcueNoQuery reports more than zero.
            string sql = "delete Cuspalarmset where billnumberid ='" + EscapeSqlValue(billnumberid) + "' and btypeid ='" + EscapeSqlValue(btypeid) + "'";

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }

        /// <summary>
        /// 判断是否已经建立参数设置
        /// </summary>
        public override DataTable CheckCusPtypeAlarmSet(string btypeid, string DBName)
        {
            //在出入库预警单 点击供应商获取  
            string sql = string.Format(@"select * from CusPtypeAlarmSet where btypeid='{0}'", EscapeSqlValue(btypeid));
            // An empty table means no settings exist yet for btypeid.
            DataTable dtsysbillset = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            return dtsysbillset;
        }




        public override DataTable GetPersonList(string DBName)
        {
            // There is no ORDER BY, so which 200 persons come back is left to the database.
            string strSql = "select top 200 Loginid, LoginName   from Person ";

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }
        public override int IsHavePerson(string LoginID, string DBName)
        {
            string sql = string.Format(@"select * from Person where Loginid='{0}'", EscapeSqlValue(LoginID));

            DataTable dtkaoqin = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

            // Returns the number of Person rows with that Loginid, or 0 when there are none.
            return dtkaoqin.Rows.Count;
        }
        /// <summary>
        /// Replaces each login: for index i it deletes any Person row with LoginID[i], then inserts
        /// it again with LoginName[i], so LoginName must be at least as long as LoginID. The whole
        /// batch goes to ExcueNoQuery in one call, and an empty array sends an empty string.
        /// </summary>
        public override int SavePersonData(string[] LoginID, string[] LoginName, string DBName)
        {
            StringBuilder sql = new StringBuilder();
            for (int i = 0; i < LoginID.Length; i++)
            {
                sql.Append(string.Format(@"delete Person where Loginid='{0}'", EscapeSqlValue(LoginID[i])));
                // HireDate is the local time of the call in yyyy-MM-dd HH:mm:ss; every other
                // column gets the fixed values written in the statement.
                sql.Append(@"insert into Person(Loginid,LoginName,HireDate,LoginKind,FastPwd,ExpireDate,LockOn,Salesorder,Salesorderpw,Cuspricepeopertyiskey,Cusotherclandingissucceed,IsUpdateByInte,Startusing,ExpireDate2)
 values('" + EscapeSqlValue(LoginID[i]) + @"','" + EscapeSqlValue(LoginName[i]) + @"','" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @"',
',',1,'2048-01-01',1,1,1,1,1,1,1,'2048-01-01');");
            }

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql.ToString());
        }
        public override int DelPersonData(string LoginID, string DBName)
        {
            // Deletes every Person row with this Loginid and returns the count ExcueNoQuery
            // reports.
            string sql = string.Format(@"Delete Person  where Loginid='{0}'", EscapeSqlValue(LoginID));


            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }


        /// <summary>
        /// Saves the attendance settings record. ifPhoto is stored in UserData1, and the first
        /// column gets the current time on both insert and update.
        /// </summary>
        public override bool SaveAttendanceData(string KaoqinWeeks, string KaoqinBeginTime, string KaoqinEndTime, string KaoqinLAteTime, string KaoqinLAteTime2, string KaoqinoverTime, string KaoqinoverTime2,
    string Kaoqincompanyaddress, string kaoqincompanylat, string Kaoqinrange, string ifPhoto, string DBName)
        {
            bool ifsucess = false;

            string sql = @"select top 1 KaoqinWeeks from KaoqinSet";

            // Expects KaoqinSet to hold at least one row; on an empty table Rows[0] throws
            // IndexOutOfRangeException.
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];


            // A stored KaoqinWeeks of "0" triggers an insert of a new row; any other value updates
            // the existing settings instead.
            if (dt.Rows[0][0].ToString()=="0")
            {

                



                string insertSql = @"insert into Kaoqinset(KaoqinWeeks,
KaoqinEndTime,KaoqinLAteTime,KaoqinLAteTime2,KaoqinoverTime,
KaoqinoverTime2,Kaoqincompanyaddress,kaoqincompanylat,KaoqinBeginTime,first,Kaoqinrange,UserData1)
   values('" + EscapeSqlValue(KaoqinWeeks) + @"','" + EscapeSqlValue(KaoqinEndTime) + @"','" + EscapeSqlValue(KaoqinLAteTime) + @"','" + EscapeSqlValue(KaoqinLAteTime2) + @"','" + EscapeSqlValue(KaoqinoverTime) + @"','" + EscapeSqlValue(KaoqinoverTime2) + @"','" +
   EscapeSqlValue(Kaoqincompanyaddress) + @"','" + EscapeSqlValue(kaoqincompanylat) + @"','" + EscapeSqlValue(KaoqinBeginTime) + @"','" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @"','" + EscapeSqlValue(Kaoqinrange) + @"','" + EscapeSqlValue(ifPhoto) + @"')";

                ifsucess = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(insertSql) > 0;

            }
            else
            {



                // The update has no WHERE clause, so it rewrites every KaoqinSet row.
                string updateSql = @"update  Kaoqinset set  KaoqinWeeks='" + EscapeSqlValue(KaoqinWeeks) + @"',
KaoqinEndTime='" + EscapeSqlValue(KaoqinEndTime) + @"',KaoqinLAteTime='" + EscapeSqlValue(KaoqinLAteTime) + @"',KaoqinLAteTime2='" + EscapeSqlValue(KaoqinLAteTime2) + @"',
KaoqinoverTime='" + EscapeSqlValue(KaoqinoverTime) + @"',
KaoqinoverTime2='" + EscapeSqlValue(KaoqinoverTime2) + @"',Kaoqincompanyaddress='" +
                    EscapeSqlValue(Kaoqincompanyaddress) + @"',kaoqincompanylat='" + EscapeSqlValue(kaoqincompanylat) + @"',KaoqinBeginTime='"
                    + EscapeSqlValue(KaoqinBeginTime) + "',first='" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',Kaoqinrange='" + EscapeSqlValue(Kaoqinrange) + "',UserData1='" + EscapeSqlValue(ifPhoto) + "'";

                ifsucess = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(updateSql) > 0;

            }

            // True when the executed insert or update affected at least one row.
            return ifsucess;



        }

        public override bool UpdateLatitudeLongitude(string DBName, string lonLat)
        {

            string sql = @"select top 1 KaoqinWeeks from KaoqinSet";

            string sqlwh = string.Empty;


            // Reads the same KaoqinWeeks cell through GetFirstCell. A value above zero updates
            // kaoqincompanylat on every row; otherwise a new row is inserted holding only the
            // location and the current time.
            if ((int)DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql) > 0)
            {

                sqlwh = string.Format(@"update  Kaoqinset set kaoqincompanylat='{0}'", EscapeSqlValue(lonLat));
            }
            else {
                sqlwh = string.Format(@"insert into Kaoqinset(kaoqincompanylat,first)   
   values('{0}','{1}')", EscapeSqlValue(lonLat), System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

            }

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlwh) > 0;


        }


        /// <summary>
        /// Brackets a column name for T-SQL and doubles any ']', so "a]b" becomes "[a]]b]".
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }
    }
}
