/*
 * Reads image-display and sales-report rows from the SQL Server database named by DbName, and runs
 * a few delete and insert commands there, by building SQL text and passing it to the helper from
 * SQLDBManger.getDbHelper. The image lookups pick one of two display tables from a type code, then
 * filter by employee type, goods type, date or one id column. The two sales-report methods first
 * sum a column of emi to choose a branch, then read grouped rows from SaleMini; the list method
 * also runs the SaleMini creation script on each call. Caller strings go through EscapeSqlLiteral
 * and are placed in single quotes, while table names come only from fixed literals, and no state
 * is kept between calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Web;
using Model;
using System.Dynamic;
using System.Linq;
using DBUtility.DBManager;
using DBUtility.WEBEditionName;
using ICSharpCode.SharpZipLib.Zip;
using System.Data.SQLite;
using ICSharpCode.SharpZipLib.Core;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionRepository : BaseWEBEditionName
    {
        /// <summary>
        /// Returns the chosen table's rows whose ETYPEID is found in ET by whole comma-separated
        /// items: ET's ETYPEID is wrapped in commas and tested against ',value,', so for value A01
        /// a stored 'A01' or 'B02,A01' matches but 'A012' does not.
        /// </summary>
        public override DataTable GetImageByEmpDetail(string ETYPEID, string choosetype,string DbName)
        {
            string cw = "";
            // Only the exact code "001" selects ImageShowType001; every other code selects
            // ImageShowType002, and a null code throws on the Equals call.
            if (choosetype.Equals("001"))
            {
                cw = "ImageShowType001";
            }
            else
            {
                cw = "ImageShowType002";
            }

            var sqlWhere = string.Concat("ETYPEID in (select ETYPEID from ET where ',' + ETYPEID + ',' LIKE '%,", EscapeSqlLiteral(ETYPEID), ",%')");

            // ptrvalid1 comes back a second time under the alias ptr beside all of the table's
            // columns, and Tables[0] is the single select's result.
            return SQLDBManger.getDbHelper(DbName).Query("select a.*,[ptrvalid1] as ptr from [" + cw + "] a " +
                       "where " + sqlWhere).Tables[0];
        }



        public override DataTable GetImageByTypeDetail(string TYPEID, string choosetype,string DbName)
        {
            string cw = "";
            if (choosetype.Equals("001"))
            {
                cw = "ImageShowType001";
            }
            else
            {
                cw = "ImageShowType002";
            }

            // Same whole-item comma match as the employee-type lookup, here against TYPE.TYPEID.
            var sqlWhere = string.Concat("TYPEID in (select TYPEID from TYPE where ',' + TYPEID + ',' LIKE '%,", EscapeSqlLiteral(TYPEID), ",%')");

            return SQLDBManger.getDbHelper(DbName).Query("select a.*,[ptrvalid1] as ptr from [" + cw + "] a " +
                       "where " + sqlWhere).Tables[0];
        }

        /// <summary>
        /// Keeps rows whose validity window holds the given date; SQL BETWEEN is inclusive, so a
        /// date equal to ptrdate1 or ptrdate2 also matches.
        /// </summary>
        public override DataTable GetImageByDateDetail(string Date, string choosetype,string DbName)
        {
            string cw = "";
            if (choosetype.Equals("001"))
            {
                cw = "ImageShowType001";
            }
            else
            {
                cw = "ImageShowType002";
            }

            var sqlWhere = "('" + EscapeSqlLiteral(Date) + "' between ptrdate1 and [ptrdate2])";

            return SQLDBManger.getDbHelper(DbName).Query("select a.*,[ptrvalid1] as ptr from [" + cw + "] a " +
                       "where " + sqlWhere).Tables[0];
        }

        /// <summary>
        /// pagetype picks the column compared exactly with id: Name and Stock both use ENO,
        /// ProductNum uses GNO and BarCode uses BARCODE, while dateType makes the same "001" table
        /// choice as the other lookups.
        /// </summary>
        public override DataTable GetPhotoDetailDataUrl(string id, string dateType,string pagetype,string DbName)
        {
            string sqlString = string.Empty;
            if (pagetype.Equals("Name"))//姓名
            {
                string cw = "";
                if (dateType.Equals("001"))
                {
                    cw = "ImageShowType001";
                }
                else
                {
                    cw = "ImageShowType002";
                }

                var sqlWhere = "ENO ='" + EscapeSqlLiteral(id) + "'";

                sqlString = "select a.*,[ptrvalid1] as ptr from [" + cw + "] a " +
                " where " + sqlWhere;
            }
            else if (pagetype.Equals("ProductNum"))//货号
            {
                string cw = "";
                if (dateType.Equals("001"))
                {
                    cw = "ImageShowType001";
                }
                else
                {
                    cw = "ImageShowType002";
                }

                var sqlWhere = "GNO ='" + EscapeSqlLiteral(id) + "'";


                sqlString = "select a.*,[ptrvalid1] as ptr from [" + cw + "] a " +
                                       "where " + sqlWhere;
            }
            else if (pagetype.Equals("BarCode"))//条码
            {
                string cw = "";
                if (dateType.Equals("001"))
                {
                    cw = "ImageShowType001";
                }
                else
                {
                    cw = "ImageShowType002";
                }

                var sqlWhere = "BARCODE ='" + EscapeSqlLiteral(id) + "'";


                sqlString = "select a.*,[ptrvalid1] as ptr from [" + cw + "] a " +
                                       "where " + sqlWhere;
            }
            else if (pagetype.Equals("Stock"))// 仓库
            {
                string cw = "";
                if (dateType.Equals("001"))
                {
                    cw = "ImageShowType001";
                }
                else
                {
                    cw = "ImageShowType002";
                }

                var sqlWhere = "ENO ='" + EscapeSqlLiteral(id) + "'";


                sqlString = "select a.*,[ptrvalid1] as ptr from [" + cw + "] a " +
                                       "where " + sqlWhere;
            }
            // When pagetype is none of the four values, sqlString is still empty here.
            return SQLDBManger.getDbHelper(DbName).Query(sqlString).Tables[0];
        }

        /// <summary>
        /// Returns the ptr column of every BASEEN row, with no filter.
        /// </summary>
        public override DataTable RefreshImage(string DbName)
        {
            string sqlString = "Select ptr from BASEEN";
            return SQLDBManger.getDbHelper(DbName).Query(sqlString).Tables[0];
        }


        /// <summary>
        /// Deletes UploadPicList rows of type 15, narrowed by ENO when num is non-empty and by
        /// TYPEID when typeid is non-empty, so with both empty or null every type-15 row goes. For
        /// num E1 and an empty typeid the text is "Delete from UploadPicList where type=15  and ENO
        /// = 'E1'".
        /// </summary>
        public override int DeleteImage(string typeid, string num, string DbName)
        {
            string sqlWhere = string.Empty;
            if (!string.IsNullOrEmpty(num))
                sqlWhere = string.Format(" and ENO = '{0}'", EscapeSqlLiteral(num));

            // Appending with += ANDs the TYPEID test after the ENO test when both are given.
            if (!string.IsNullOrEmpty(typeid))
                sqlWhere += string.Format(" and TYPEID = '{0}'", EscapeSqlLiteral(typeid));

            string Sql = string.Format("Delete from UploadPicList where type=15 {0}", sqlWhere);
            return SQLDBManger.getDbHelper(DbName).ExcueNoQuery(Sql);
        }

        /// <summary>
        /// 显示是否是高级模式
        /// </summary>
        public override bool isHighModle(string DbName)
        {
            string sql = "SELECT [ptrvalid1] FROM ZD_Config WHERE ZDID ='IsHeightedModle' AND sort =0";
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            // True only when the first row's ptrvalid1 reads exactly "1"; no row, a NULL value
            // (empty text) or any other text such as "0" gives false.
            if (dt != null && dt.Rows.Count > 0) { if (dt.Rows[0]["ptrvalid1"].ToString().Equals("1")) return true; else return false; }
            else { return false; }
        }

        /// <summary>
        /// Returns one page of grouped sales bills from SaleMini and sets count to the number of
        /// distinct bill id and date pairs under the same filters; empty filter arguments add no
        /// condition.
        /// </summary>
        public override DataTable GetSaleReportPriceList(string stardate, string enddate, string userid, string btypeId, int pagesize, int page, ref int count,string DbName)
        {
            var builder = new StringBuilder();
            var sql = "";
            //判断是否有SaleMini表
            var createBuilder = new StringBuilder();
            createBuilder.Append(@"
			-- <summary>      
			-- Author:<Zalnezo>      
			-- Create date: <20170524>      
			-- Description: <迷你销售记录表>      
			-- </summary>      
			CREATE TABLE SaleMini    
			(    
			  mrecid int IDENTITY(1,1) NOT NULL,    
			  Mbillid int NOT NULL,    
			  Mbilldate datetime not null,    
			  Musers int NULL,    
			  MtypenameId int NULL,    
			  Cstypeid int NULL,    
			  Coutstock int NULL,    
			  Billtypeid int NULL    
			) ON [PRIMARY]");
            // The defaults and both indexes are added only when the create call returns
            // the exact success text. sqltoname gives the first cell of a result row, and CREATE
            // TABLE gives none (nor does a failed one), so they are not run, and cannot fail on
            // the later calls that find the table there.
            var dt = SQLDBManger.getDbHelper(DbName).sqltoname(createBuilder.ToString(),0);
            if (dt != "操作成功")
            {
            }
            else
            {
                builder = new StringBuilder();
                // The defaults and both nonclustered indexes go to the server as one batch through
                // ExecuteSql.
                builder.Append(@"ALTER TABLE dbo.SaleMini ADD 
				CONSTRAINT DF_SaleMini_mrecid DEFAULT (0) FOR mrecid,
				CONSTRAINT DF_SaleMini_Mbillid DEFAULT (0) FOR Mbillid,
				CONSTRAINT DF_SaleMini_Mbilldate DEFAULT (getdate()) FOR Mbilldate,");
                builder.Append(@"
				CONSTRAINT DF_SaleMini_Musers DEFAULT (0) FOR Musers,
				CONSTRAINT DF_SaleMini_MtypenameId DEFAULT (0) FOR MtypenameId,
				CONSTRAINT DF_SaleMini_Cstypeid DEFAULT (0) FOR Cstypeid,
				CONSTRAINT DF_SaleMini_Coutstock DEFAULT (0) FOR Coutstock,
				CONSTRAINT DF_SaleMini_Billtypeid DEFAULT (0) FOR Billtypeid;");
                builder.Append(@" 
                CREATE NONCLUSTERED INDEX billid_date ON dbo.SaleMini ( 
				Mbillid
				, Mbilldate 
				) WITH( PAD_INDEX = OFF,FILLFACTOR = 100 ,SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, STATISTICS_NORECOMPUTE = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY];
				");
                // The index on Mbillid allows SaleMini to hold several rows per bill id.
                builder.Append(@"
                CREATE NONCLUSTERED INDEX billid ON dbo.SaleMini (
				Mbillid 
				) WITH( PAD_INDEX = OFF,FILLFACTOR = 100 ,SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, STATISTICS_NORECOMPUTE = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY];
				");
                var count2 = SQLDBManger.getDbHelper(DbName).ExecuteSql(builder.ToString());
            }
            //读取销售记录表
            sql = @"SELECT sum(convert(bigint, - tj)) ztj FROM emi WHERE billtype in (13021,13024) and rkrq between '2009-05-06' and convert(nvarchar(10),GETDATE(),120)";

            // An aggregate with no GROUP BY yields one row even when no emi row matches; its ztj
            // is then NULL, whose text is empty.
            DataTable dt2 = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            string strtj = string.Empty;
            string minDate = string.Empty;
            string maxDate = string.Empty;
            if (dt2.Rows.Count > 0)
            {
                string ztj = dt2.Rows[0]["ztj"].ToString();

                // Split(',')[0] keeps the text before the first comma, or all of it when there is
                // none.
                strtj = ztj.Split(',')[0];
                // minDate and maxDate are both appended to one WHERE, so the date and Cstypeid
                // tests appear twice and AND to the same result, while the user test goes only
                // into maxDate. With stardate s and userid 5 they read " and Mbilldate >= 's'" and
                // " and Mbilldate >= 's' and users='5'".
                if (!string.IsNullOrEmpty(stardate))
                {
                    minDate = string.Format(" and Mbilldate >= '{0}'", EscapeSqlLiteral(stardate));
                    maxDate = string.Format(" and Mbilldate >= '{0}'", EscapeSqlLiteral(stardate));
                }
                if (!string.IsNullOrEmpty(enddate))
                {
                    minDate += string.Format(" and Mbilldate <= '{0}'", EscapeSqlLiteral(enddate));
                    maxDate += string.Format(" and Mbilldate <= '{0}'", EscapeSqlLiteral(enddate));
                }
                if (!string.IsNullOrEmpty(userid))
                {
                    maxDate += string.Format(" and users='{0}'", EscapeSqlLiteral(userid));
                }

                if (!string.IsNullOrEmpty(btypeId))
                {
                    minDate += string.Format(" and Cstypeid = '{0}'", EscapeSqlLiteral(btypeId));
                    maxDate += string.Format(" and Cstypeid = '{0}'", EscapeSqlLiteral(btypeId));
                }

                // A total reading exactly "0" takes this branch; any other text, including the
                // empty text of a NULL sum, first runs a second emi sum below.
                if (strtj == "0" || dt2.Rows[0]["ztj"].ToString().Contains("E+"))
                {
                    // Groups SaleMini rows of MtypenameId 26 into one row per bill, date, user,
                    // Cstypeid and bill type, with ytj the negated sum of Coutstock; only
                    // placeholders 2 and 3 appear, so pagesize and page are not used in this text.
                    sql = string.Format(@"						
												SELECT TOP 100 PERCENT * FROM (
											SELECT MbillId billid,MbillDate rkrq,Users,Cstypeid SUB2,-SUM(Coutstock) ytj,Billtypeid billtype FROM SaleMini
											WHERE MtypenameId=26 {2} {3}
											GROUP BY MbillId,MbillDate,users,Cstypeid,Billtypeid 
											) t
										order by billid desc", pagesize, page, minDate, maxDate);
                    // Numbers the grouped rows by rkrq, newest first, and keeps rows
                    // pagesize*(page-1)+1 through pagesize*page: pagesize 20 and page 3 keep rows
                    // 41 to 60, and a page of 0 or less keeps none.
                    sql = "with s as(select row_number() over(order by rkrq desc ) as newrow, * from (" + sql + ") t)"
                        + string.Format(@"select * from s where newrow between {0} * ({1} - 1) + 1 and {0} * {1}", pagesize, page);
                    // count is taken from all matching distinct bill id and date pairs across
                    // every page, not from the rows of this page.
                    var datetemp = string.Format(@"select * from (SELECT DISTINCT MbillId,MbillDate
											FROM SaleMini
											WHERE MtypenameId=26 {0} {1} )d", minDate, maxDate);
                    DataTable dt3 = SQLDBManger.getDbHelper(DbName).Query(datetemp).Tables[0];
                    count = dt3.Rows.Count;
                }
                else
                {
                    sql = @"SELECT sum(convert(bigint, - tj)) ztj FROM emi WHERE billtype between '13215' and '13217' and rkrq between '2009-05-06' and convert(nvarchar(10),GETDATE(),120)";
                    dt2 = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                    string strztj = string.Empty;
                    if (dt2.Rows.Count > 0)
                    {
                        string ztjValue = dt2.Rows[0]["ztj"].ToString();

                        strztj = ztjValue.Split(',')[0];


                        // Placeholders 3 and 4 take minDate and maxDate, so this text matches the
                        // first branch's page query.
                        sql = string.Format(@"						
												SELECT TOP 100 PERCENT * FROM (
											SELECT MbillId billid,MbillDate rkrq,Users,Cstypeid SUB2,-SUM(Coutstock) ytj,Billtypeid billtype FROM SaleMini
											WHERE MtypenameId=26 {3} {4}
											GROUP BY MbillId,MbillDate,users,Cstypeid,Billtypeid 
											) t
										order by billid desc", pagesize, page, strztj, minDate, maxDate);
                        sql = "with s as(select row_number() over(order by rkrq desc ) as newrow, * from (" + sql + ") t)"
                        + string.Format(@"select * from s where newrow between {0} * ({1} - 1) + 1 and {0} * {1}", pagesize, page);
                        var datetemp = string.Format(@"select * from (SELECT DISTINCT MbillId,MbillDate
											FROM SaleMini
											WHERE MtypenameId=26 {0} {1} )d", minDate, maxDate);
                        DataTable dt3 = SQLDBManger.getDbHelper(DbName).Query(datetemp).Tables[0];
                        count = dt3.Rows.Count;
                    }
                }
                // The paged bill rows replace the emi total in dt2, and that table is returned.
                dt2 = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            }

            return dt2;
        }

        /// <summary>
        /// Returns one bill's SaleMini lines of MtypenameId 26, with recid as mrecid plus 100000
        /// (mrecid 7 gives 100007), bstype as the negated Coutstock and tj as the negated sum per
        /// group, left-joined to type-1 ptr rows on ETNO = eno. pricetax is ptrvalid3, or '1' when
        /// no ptr row matches or the value is NULL. The same emi totals as in the list method pick
        /// the branch.
        /// </summary>
        public override DataTable GetSaleReportPriceDetail(string billid,string DbName)
        {
            //读取销售记录表

            var sql = @"SELECT sum(convert(bigint, - tj)) ztj FROM emi WHERE billtype in (13021,13024) and rkrq between '2009-05-06' and convert(nvarchar(10),GETDATE(),120)";

            DataTable dt2 = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            string strtj = string.Empty;
            if (dt2.Rows.Count > 0)
            {
                string ztj = dt2.Rows[0]["ztj"].ToString();

                strtj = ztj.Split(',')[0];

                if (strtj == "0" || dt2.Rows[0]["ztj"].ToString().Contains("E+"))
                {
                    sql = string.Format(@"select *, ISNULL(p.ptrvalid3,'1') as pricetax from 
											(
												SELECT mrecid +100000 recid,Mbillid billid,Mbilldate rkrq,MtypenameId u_typename,Cstypeid SUB2,-Coutstock bstype,Users users,
												-sum(Coutstock) tj,M.Billtypeid billtype,ETNO,''remark from SaleMini M                                              
												WHERE Mbillid='{0}' and MtypenameId=26
												GROUP BY mrecid,MbillId,MbillDate,MtypenameId,Users,Cstypeid,Coutstock,billtypeid,ETNO
											) d left join ptr p on d.ETNO=p.eno
                                     and p.[type]=1", EscapeSqlLiteral(billid));
                }
                else
                {
                    sql = @"SELECT sum(convert(bigint, - tj)) ztj FROM emi WHERE billtype between '13215' and '13217' and rkrq between '2009-05-06' and convert(nvarchar(10),GETDATE(),120)";
                    dt2 = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                    string strztj = string.Empty;
                    if (dt2.Rows.Count > 0)
                    {
                        string ztjValue = dt2.Rows[0]["ztj"].ToString();

                        strztj = ztjValue.Split(',')[0];

                        // billid fills placeholder 1; the result has the same text as the first
                        // branch.
                        sql = string.Format(@"
												select *, ISNULL(p.ptrvalid3,'1') as pricetax from 
											(
                                                SELECT mrecid +100000 recid,Mbillid billid,Mbilldate rkrq,MtypenameId u_typename,Cstypeid SUB2,-Coutstock bstype,Users users,
												-sum(Coutstock) tj,M.Billtypeid billtype,ETNO,''remark from SaleMini M                                              
												WHERE Mbillid='{1}' and MtypenameId=26
												GROUP BY mrecid,MbillId,MbillDate,MtypenameId,Users,Cstypeid,Coutstock,billtypeid,ETNO
											) d left join ptr p on d.ETNO=p.eno
											 and p.[type]=1", strztj, EscapeSqlLiteral(billid));
                    }
                }
                // The detail rows replace the emi total in dt2 before it is returned.
                dt2 = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            }
            return dt2;
        }

        /// <summary>
        /// Inserts billid into checkBillList and returns true when the helper reports a value above
        /// zero; nothing is read first, so each call attempts a new insert.
        /// </summary>
        public override bool IsCheckReport(string billid, string DbName) {
            var sqlString = string.Format("INSERT INTO checkBillList(BillID) VALUES('{0}')", EscapeSqlLiteral(billid));
            return SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sqlString) > 0 ? true : false;
        }

        /// <summary>
        /// Holds eight string settings as public fields with no initial values, so each is null
        /// until assigned.
        /// </summary>
        private sealed class SettingsRecord
        {
            public string DefaultStock;
            public string UsePriceTrack;
            public string IfNewDataUpdate;
            public string DefaultPriceWay;
            public string Defaultpriceset;
            public string UserPower;
            public string StockStandards;
            public string IsDefaultPrice;
        }
    }
}
