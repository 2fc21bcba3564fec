/*
 * Creates a customer or store record and reads stock rows through a per-database SQL helper
 * fetched with SQLDBManger.getDbHelper(DbName). AddBtype inserts into BaseSclient and re-reads the
 * new BTypeID by UserCode and FullName. It then backfills GatherBTypeID and files a customer
 * update or approval entry, coordinates and line membership, ignoring any exception from those
 * follow-up steps. GetStockGoodsNumber builds one filter fragment and repeats it in each branch of
 * a UNION query. It adds a StockToTemporary branch only when that table exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility.DBManager;
using DBUtility.PhoneInterface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using System.Data.SQLite;

namespace DBUtility.PhoneInterface
{
    public partial class ERPA8Lorlania : BasePhoneInterface
    {
        #region 门店建档
        /// <summary>
        /// 门店建档
        /// </summary>
        /// <param name="DbName"></param>
        /// <returns></returns>
        public override string AddBtype(string DbName, string editionname, string Parid, string UserCode, string FullName, string TelAndAddress, string LinkMan1, string LinkMobile1,
            string LinkTel1, string LinkComment1, string pricetype, string ETypeID, string UpdateReason, string Image1, string Image2, string Image3,
            string Longitude, string Latitude, string Distance, string LineID, string loginid, string GatherBTypeID)
        {
            // Each key is handed with the table name to sql_table_cm. Apart from the caller's
            // values, the keys hold fixed placeholders such as "0" or empty strings.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param["INumber"] = Parid;
            param["SType"] = "1";
            param["UserCode"] = UserCode;
            param["FullName"] = FullName;
            // Names longer than six characters are cut. For example "ABCDEFGHIJ" gives "ABCDEF",
            // while a name of six or fewer characters is kept whole.
            param["ShortName"] = FullName.Length <= 6 ? FullName : FullName.Substring(0, 6);
            param["Contact"] = string.Empty;
            param["TelAndAddress"] = TelAndAddress;
            param["FAX"] = string.Empty;
            param["Bank"] = string.Empty;
            param["SendAddress"] = string.Empty;
            param["AccountNo"] = string.Empty;
            param["State"] = "0";
            param["DefaultCheck"] = "0";
            param["Remark"] = LinkComment1;
            param["DefaultSMan"] = "0";
            param["ValidFlag"] = "1";
            param["OrderFromPrice"] = "0";
            param["OrderToPrice"] = "0";
            // The caller's LinkTel1 is stored under LYCustomerID, while the key named LinkTel1
            // below is set empty.
            param["LYCustomerID"] = LinkTel1;
            param["LYDianPu"] = string.Empty;
            param["ODDate"] = string.Empty;
            param["DefDept"] = string.Empty;
            param["TaxGroupID"] = string.Empty;
            param["SmallGatherCount"] = string.Empty;
            param["PayCondition"] = string.Empty;
            param["SaleMoney"] = string.Empty;
            param["LinkManCode1"] = LinkMan1;
            param["LinkMan"] = "0";
            param["Linktel"] = string.Empty;
            param["LinkTel1"] = string.Empty;
            param["LinkFax1"] = string.Empty;
            param["LinkMan2"] = string.Empty;
            param["LinkMobile1"] = LinkMobile1;
            param["LinkMobile2"] = string.Empty;
            param["LinkTel2"] = string.Empty;
            param["LinkFax2"] = string.Empty;
            param["LinkMan3"] = string.Empty;
            param["LinkMobile3"] = string.Empty;
            param["LinkTel3"] = "0";
            param["LinkFax3"] = "0";

            param["Radix1"] = string.Empty;
            param["Radix2"] = string.Empty;
            param["Radix3"] = string.Empty;
            param["Radix4"] = string.Empty;
            param["Radix5"] = string.Empty;
            param["Radix6"] = string.Empty;
            param["Radix7"] = string.Empty;
            param["Radix8"] = string.Empty;
            // The timestamp uses the server's current culture format, because no format string is
            // given.
            param["InsertTime"] = DateTime.Now.ToString();
            param["LineFlag"] = "0";
            param["AttributeFlag"] = "0";
            // JPCode is derived from FullName, so it changes whenever the name does.
            param["JPCode"] = GetChineseSpell.Convert(FullName);
            param["UpdateCustomerStaName"] = "0";
            param["UpdateCustomerStaDate"] = "";
            param["UpdateCustomerResult"] = "0";
            param["UpdateCustomerStaTime"] = "";
            param["RegionStaName"] = "0";
            param["RegionStaDate"] = "";
            param["RegionResult"] = "";
            param["RegionStaTime"] = string.Empty;
            param["CheckStaName"] = "0";
            param["GatherBTypeID"] = GatherBTypeID;
            param["BlendName"] = "0";
            param["DiscountID"] = "0";
            DataTable distTable = new DataTable();
            // The result is copied before use, and any returned row is taken as a successful
            // insert.
            distTable = SQLDBManger.getDbHelper(DbName).sql_table_cm("BaseSclient", distTable, param).Copy();
            string BtypeID = "";
            // When the insert yields no rows, the method returns an empty string and no follow-up
            // step runs.
            if (distTable.Rows.Count > 0)
            {
                // The new ID is found by the UserCode and FullName pair, with single quotes
                // doubled for SQL. A null UserCode is matched as an empty string.
                BtypeID = SQLDBManger.getDbHelper(DbName).sqltoname(string.Concat(new string[]{"select BTypeID from BaseSclient where UserCode='",
                              (UserCode ?? "").Replace("'", "''"), "' and FullName='", FullName.Replace("'", "''"), "'"
                          }), 0);
                // An empty GatherBTypeID makes the store gather to itself. With BTypeID 1234 the
                // statement becomes "update BaseSclient set GatherBTypeID=1234 where
                // BTypeID=1234".
                if (GatherBTypeID == "")
                {
                   int result = SQLDBManger.getDbHelper(DbName).ExecuteSql(string.Concat(new string[]{"update BaseSclient set GatherBTypeID="
                       ,BtypeID,
                       " where  BTypeID=",BtypeID
                   }));
                }

                // Every follow-up step sits in this try, so a failure in any of them is swallowed
                // and the ID is still returned.
                try
                {
                    // A lookup result of "error" is treated as not found, and all follow-up steps
                    // are skipped.
                    if (BtypeID == "error")
                    { }
                    else
                    {
                        // The existence check and the update go through the implementation chosen
                        // by editionname. The insert branch below calls this class's own method.
                        BasePhoneInterface phoneInterfaceVersion = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                        if (phoneInterfaceVersion.UpdateCustomerifexists(DbName, BtypeID))
                        {
                            // TelAndAddress and LinkMobile1 are each passed for two parameters.
                            // The boolean result is not acted on.
                            if (phoneInterfaceVersion.UpdateCustomerupdate(DbName, BtypeID, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1,
                                Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, FullName, LinkMobile1, pricetype))
                            { }
                        }
                        else
                        {
                            if (UpdateCustomerinsertdatashenhe(DbName, "", BtypeID, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1,
                                Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, loginid, FullName, LinkMobile1))
                            { }
                        }
                        // Coordinates are saved only when a longitude was supplied.
                        if (Longitude.ToString() != "")
                        {
                            bool SaveBTypeIDLongLat = savedata(DbName, BtypeID, Longitude, Latitude);
                        }

                        //属于某条线路下 ,客户生成业务线关系表
                        if (!string.IsNullOrEmpty(LineID))
                        {
                            // The line relation is created only when a LineID is given, using the
                            // login ID of the caller.
                            bool isInsert = insertnewbtypeid(DbName, BtypeID, LineID, loginid);
                        }

                    }
                }
                catch { }
                // The ID is returned even if some follow-up records were not written.
                return BtypeID;
            }
            else
            {
                return BtypeID;
            }
        }
        #endregion

        /// <summary>
        /// 获取商品总库存
        /// </summary>
        /// <param name="DbName">数据库名称</param>
        /// <param name="PTypeid">查询条件类型</param>
        /// <returns>DataTable</returns>
        public override DataTable GetStockGoodsNumber(string DbName, string KTypeid, string PTypeid)
        {
            //参数查询条件
            string param = "";
            //SQL变量参数
            StringBuilder sql = new StringBuilder();
            // Each non-empty argument adds an AND clause with quotes doubled. For example PTypeid
            // "P01" adds " and a.PTypeid='P01' ". A null argument throws here.
            if (PTypeid.ToString().Trim() != "")
            {
                param = string.Concat(param, " and a.PTypeid='",
                    PTypeid.Replace("'", "''"),
                    "' ");
            }

            // When both arguments are given, both clauses are ANDed, so rows must match the
            // product and the warehouse.
            if (KTypeid.ToString().Trim() != "")
            {
                param = string.Concat(param, " and a.KTypeid='", KTypeid.Replace("'", "''"), "' ");
            }

            // The quantity column takes 开单数量 when the bill's PTypeID is 10 or 20, and 系统数量
            // otherwise.
            sql.Append("select b.TStatus,b.OddNumber,b.BillDate,b.BTypeID,c.FullName,");
            sql.Append("(Case ");
            sql.Append("    When b.PTypeID=10 Then 开单数量 ");
            sql.Append("     When b.PTypeID=20 Then 开单数量 ");
            sql.Append(" Else 系统数量 ");
            sql.Append("End) As 库存数量 ");
            sql.Append(" from StockDetail a ");
            sql.Append(" left join StockBill b on a.BID=b.BID and a.BDate=b.BDate ");
            sql.Append(" left join BaseSclient c on b.BTypeID=c.BTypeID ");
            // "where 1=1" lets the fragment always begin with " and", even when it is empty.
            sql.Append(string.Concat(" where 1=1 ", param));
            // sys.tables is the SQL Server catalog. The second branch is added only when the
            // lookup does not return "error".
            if (SQLDBManger.getDbHelper(DbName).sqltoname("select * from sys.tables  where name='StockToTemporary'", 0) != "error")
            {
                // UNION, not UNION ALL, so identical rows from different branches appear once.
                sql.Append(" union ");
                sql.Append("select b.TStatus,b.OddNumber,b.BillDate,b.BTypeID,c.FullName,");
                sql.Append("(Case ");
                sql.Append("    When b.PTypeID=10 Then 开单数量 ");
                sql.Append("     When b.PTypeID=20 Then 开单数量 ");
                sql.Append(" Else 系统数量 ");
                sql.Append("End) As 库存数量 ");
                sql.Append(" from StockToTemporary a ");
                sql.Append(" left join StockBill b on a.BID=b.BID and a.BDate=b.BDate ");
                sql.Append(" left join BaseSclient c on b.BTypeID=c.BTypeID ");
                sql.Append(string.Concat(" where 1=1 ", param));
            }
            // This branch reads StockDetail rows whose InitialBID is set but has no match in
            // StockBillTypeInitial.
            sql.Append(" union ");
            // The CASE compares the constant 15 with each listed value. None of them is 15, so the
            // CASE yields null and isnull turns it into '库存'.
            sql.Append("select  isnull((Case  ");
            sql.Append("          When 15=10  Then '转库中间态1' ");
            sql.Append("  When 15=20  Then '盘点报溢中间态中间态1' ");
            sql.Append("   When 15=205 Then '盘点报损中间态1' ");
            sql.Append("  When 15=40  Then '转库期初中间态1' ");
            sql.Append("       When 15=80  Then '盘点报溢期初中间态1' ");
            sql.Append("  When 15=240 Then '盘报溢初期中间态1' ");
            sql.Append(" 	When 15=30  Then '成本调价中间态1' ");
            sql.Append("  When 15=70  Then '成本价初期中间态1' ");
            sql.Append(" When 15=210 Then '成本价中间态1'  ");
            sql.Append("  When 15=65  Then '成本价初期中间态1' ");
            sql.Append("  When 15=55  Then '组装拆卸中间态1' ");
            sql.Append("  When 15=90  Then '组装拆卸初期中间态1' ");
            sql.Append("   When 15=215 Then '组装拆卸中间态1' ");
            sql.Append(" When 15=250 Then '组装拆卸初始中间态1' ");
            sql.Append(" end),'库存') as TStatus, ");
            sql.Append("a.BID as OddNumber,a.BDate as BillDate,a.BTypeID,d.FullName,");
            sql.Append("(Case ");
            sql.Append("    When c.PTypeID=10 Then 开单数量 ");
            sql.Append("     When c.PTypeID=20 Then 开单数量 ");
            sql.Append(" Else 系统数量 ");
            sql.Append("End) As 库存数量 ");
            sql.Append("from StockDetail a ");
            sql.Append("left join StockBillTypeInitial b on a.InitialBID=b.BillTypeID ");
            // This join matches on BID alone, unlike the earlier branches, which also match BDate.
            sql.Append("left join StockBill c on a.BID=c.BID ");
            sql.Append("left join BaseSclient d on c.BTypeID=d.BTypeID ");
            sql.Append("where a.InitialBID is not null ");
            // The same fragment filters on alias a, which here is StockDetail again.
            sql.Append(string.Concat("and a.InitialBID not in (select BillTypeID from StockBillTypeInitial) ", param));
            // Only the first result table is returned, and it holds the combined rows of every
            // branch.
            DataSet sqltoDs = SQLDBManger.getDbHelper(DbName).Query(sql.ToString());
            return sqltoDs.Tables[0];
        }
    }
}
