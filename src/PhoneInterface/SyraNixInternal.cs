/*
 * Provides phone-interface database operations for several interface versions. SyraNixV82
 * overrides two operations. AddBtype writes a customer row to t_btype through the helper for the
 * named database, reads the customer id back from P_ZhiDanPool, and passes that id to the
 * edition's BasePhoneInterface to update or insert the customer's details, coordinates and line.
 * GetPriceTrackOnLine builds one SQL batch over price-track periods and sales totals. Each
 * caller-supplied value placed into SQL text here goes through EscapeSql, alone or through
 * ToSqlInList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility.DBManager;
using Newtonsoft.Json;
namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// SyraNixInterface
    /// </summary>
    public class SyraNixV82 : SyraNixV81
    {
     public SyraNixV82()
     {
     }

     /// <summary>
     /// Doubles each single quote so the value can sit inside a quoted SQL literal, so ab'c becomes
     /// ab''c; null becomes an empty string.
     /// </summary>
     private static string EscapeSql(string value)
     {
         return value == null ? "" : value.Replace("'", "''");
     }

     /// <summary>
     /// Turns a comma-separated value into a quoted, escaped IN list: "7,8" becomes '7','8'. Items
     /// are not trimmed, so "7, 8" gives '7',' 8'.
     /// </summary>
     private static string ToSqlInList(string value)
     {
         return string.Join(",", value.Split(',').Select(s => "'" + EscapeSql(s) + "'").ToArray());
     }
     
     /// <summary>
     /// Returns the resolved customer id, or an empty string when none is found. The id comes from
     /// P_ZhiDanPool, not from the t_btype write.
     /// </summary>
     public override string AddBtype(string DbName, string editionname, string Parid, string UserCode, string FullName, string TelAndAddress, string LinkMan1,
              string LinkMobile1, string LinkTel1, string LinkComment1, string pricetype, string ETypeID, string UpdateReason,
              string Image1, string Image2, string Image3, string Longitude, string Latitude, string Distance, string LineID, string loginid, string GatherBTypeID)
     {
         Dictionary<string, object> paramList = new Dictionary<string, object>();//参数
          DataTable dataTable = new DataTable();//map表
         string maxid = "";
            string sql_maxid = string.Format("select max(id) as id from t_btype ");
            DataTable dtmaxid = DBManager.SQLDBManger.getDbHelper(DbName).Query(sql_maxid).Tables[0];
            // maxid stays empty when no row comes back, and a NULL maximum on an empty table also
            // gives an empty string through ToString.
            if (dtmaxid.Rows.Count > 0)
            {
                maxid = dtmaxid.Rows[0][0].ToString();
            }

         // If GatherBTypeID matches the code of a non-deleted t_btype row, it is replaced by that
         // row's id; otherwise the value passed in is kept.
         string GatherBTypeIDtoid = string.Format(@"select id from t_btype where (isdelete=0 or isdelete is null)  and code='{0}'", EscapeSql(GatherBTypeID));
         DataTable dtGatherBTypeIDtoid = DBManager.SQLDBManger.getDbHelper(DbName).Query(GatherBTypeIDtoid).Tables[0];
         if(dtGatherBTypeIDtoid.Rows.Count>0)
         {
             GatherBTypeID = dtGatherBTypeIDtoid.Rows[0][0].ToString();
         }
         // The keys are t_btype column names for the helper. Most are blank or zero, and id
         // carries the current maximum read above.
         paramList["id"] = maxid;
         paramList["parentid"] = Parid;
         paramList["code"] = UserCode;
         paramList["name"] = FullName;
         paramList["fullname"] = FullName;
         paramList["shortname"] = "";
         paramList["address"] = TelAndAddress;
         paramList["headman"] = "";
         paramList["person"] = LinkMan1;
         paramList["payway"] = "";
         paramList["balancetype"] = "";
         paramList["state"] = "";
         paramList["bateflag"] = 0;
         paramList["cardflag"] = 0;
         paramList["ifinclude"] = 0;
         paramList["note"] = LinkComment1;
         paramList["placard"] = FullName;
         paramList["lastmodity"] = "";
         paramList["version"] = "";
         paramList["isdelete"] = "";
         paramList["btypetype"] = "";
         paramList["idparentpath"] = "";
         paramList["idpricename"] = "";
         paramList["pricename"] = "";
         paramList["linktel1"] = LinkTel1;
         paramList["parentpath"] = "";
         paramList["pricetype"] = "";
         paramList["lasttradedate"] = "";
         paramList["idpricenamea"] = FullName;
         paramList["pricenamea"] = "";
         paramList["foreground"] = "";
         paramList["shopno"] = "";
         paramList["linkmobile1"] = "";
         paramList["ETypeID"] = "";
         paramList["ETypeName"] = "";
         paramList["sign"] = "";
         paramList["area"] = "";
         paramList["quota"] = 0;
         paramList["keyman"] = 0;
         paramList["creditday"] = 0;
         paramList["sendpriority"] = 0;
         paramList["gatherbtypeid"] = GatherBTypeID;
         string NTypeID = "";
         // Only whether the copied result has rows matters here: it gates the id lookup.
         dataTable = DBManager.SQLDBManger.getDbHelper(DbName).sql_table_food82("t_btype", dataTable, paramList).Copy();
         if (dataTable.Rows.Count > 0)
         {
             // Matches UserCode exactly and FullName as a substring of StoreCode. If the helper
             // returned no rows, NTypeID stays empty.
             string sql_name="select BTypeID as id from P_ZhiDanPool where UserCode='"+EscapeSql(UserCode)+"' and StoreCode like '%"+EscapeSql(FullName)+"%'";
             NTypeID = DBManager.SQLDBManger.getDbHelper(DbName).sqltoname(sql_name,0);
            
         }

        
            // Exceptions from the edition calls below are caught and ignored, so a resolved id is
            // still returned. Exceptions from the queries above propagate to the caller.
            try
            {
                if (NTypeID == "")
                {
                    return "";
                }
                else
                {
                    BasePhoneInterface v = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    // Existing details for this customer id are updated, otherwise inserted; both
                    // boolean results are ignored.
                    if (v.UpdateCustomerifexists(DbName, NTypeID))
                    {
                        if (v.UpdateCustomerupdate(DbName, NTypeID, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, FullName, LinkMobile1, pricetype))
                        {
                        }
                    }
                    else
                    {
                        if (v.UpdateCustomerinsertdatashenhe(DbName, "", NTypeID, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID,loginid, FullName, LinkMobile1))
                        {
                        }
                    }
                    // Coordinates are saved only when a longitude was given. A null Longitude
                    // throws here and is absorbed by the catch.
                    if (Longitude.ToString() != "")
                        savedata(DbName, NTypeID, Longitude, Latitude);

                    // Links the customer to the given line; the result is not used.
                    if (!string.IsNullOrEmpty( LineID))
                    {
                      bool res_lineidsql= insertnewbtypeid(DbName, NTypeID, LineID, loginid);
                    }

                }
            }
            catch
            {
             
            }
            return NTypeID;
        
     }
     /// <summary>
     /// Returns one result table from a single batch. The rows are an optional marker row, then
     /// term rows for the selected price items, each carrying sales aggregates.
     /// </summary>
     public override DataTable GetPriceTrackOnLine(string DbName, string PTypeID, string BTypeID, string STYPEID)
     {
         StringBuilder sql = new StringBuilder();
         DataTable dt1 = new DataTable();
         string objsqlp = "";
         string objsqlm = "SELECT NULL";

         // For "5", objsqlp selects price items whose parentid is 5, and objsqlm selects the
         // Portraiture of non-deleted item 5. For "5,6", both use parentid IN ('5','6') and drop
         // the isdelete filter.
         if (PTypeID.Trim().ToString() != "")
         {
             try
             {
                 string str = PTypeID;
                 string[] strS = str.Split(',');
                 if (strS.Length == 1)
                 {
                     objsqlp = string.Format("SELECT id FROM t_PriceItem WHERE parentid='{0}'", EscapeSql(PTypeID));
                     objsqlm = string.Format("SELECT Portraiture FROM t_Item WHERE (isdelete=0 or isdelete IS NULL) AND id='{0}'", EscapeSql(PTypeID));
                 }
                 else
                 {
                     objsqlp = string.Format("SELECT id FROM t_PriceItem WHERE parentid IN({0})", ToSqlInList(PTypeID));
                     objsqlm = string.Format("SELECT Portraiture FROM t_Item WHERE parentid IN({0})", ToSqlInList(PTypeID));
                 }
             }
             catch
             {
                 objsqlp = string.Format("SELECT id FROM t_PriceItem WHERE parentid='{0}'", EscapeSql(PTypeID));
                 objsqlm = string.Format("SELECT Portraiture FROM t_Item WHERE (isdelete=0 or isdelete IS NULL) AND id='{0}'", EscapeSql(PTypeID));
             }
         }
         if (BTypeID.Trim().ToString() != "")
         {
             // The customer's own t_PriceItem row is added to the set with UNION ALL.
             objsqlp = string.Format("{0}SELECT id FROM t_PriceItem WHERE id='{1}'", objsqlp == "" ? "" : objsqlp + " UNION ALL ", EscapeSql(BTypeID));
         }
         // SELECT NULL keeps IN(...) syntactically valid when neither id was given. IN (NULL)
         // matches no row, so the term branches then return nothing; objsqlm defaults the same
         // way.
         if (objsqlp == "") objsqlp = "SELECT NULL";

         // When the customer is not listed in S_PriceTrackBtypeOnLine, the first result row carries
         // Execute '1' and no term data, ahead of the term rows, which carry Execute 0.
         sql.Append("SELECT '1' [Execute], NULL StartTime, NULL EndTime, NULL SumCount, NULL SumCountCost, NULL SumMoney, NULL CDAvgPrice, NULL FinishAvgPrice, NULL lastDate, NULL CreateDate");

         // The customer id is checked against the PTypeID column for entries with PType 7.
         sql.Append(string.Format(@" WHERE NOT EXISTS (SELECT 1 FROM S_PriceTrackBtypeOnLine WHERE PTypeID='{0}' AND PType=7)"
         , EscapeSql(BTypeID)));

         sql.Append(@" UNION ALL
");
         // Only SumCount is limited to departments from objsqlm. The other aggregates cover the
         // whole t_SaleOrder table, so every term row in this branch carries the same totals.
         sql.Append(string.Format(@"SELECT '0' [Execute]
          , StartTime, EndTime,
            SumCount = (SELECT SUM(dbo.t_SaleOrder.SumCount) FROM dbo.t_SaleOrder WHERE DepartmentID IN({0})),", objsqlm));

         sql.Append(@"
            SumCountCost = (SELECT SUM(dbo.t_SaleOrder.SumCountCost)  FROM dbo.t_SaleOrder),
            SumMoney = (SELECT SUM(dbo.t_SaleOrder.SumMoney)  FROM dbo.t_SaleOrder),
            CDAvgPrice = (SELECT AVG(dbo.t_SaleOrder.SumMoney)  FROM dbo.t_SaleOrder),
            FinishAvgPrice = (SELECT AVG(dbo.t_SaleOrder.SumMoney) FROM dbo.t_SaleOrder),
            lastDate = (SELECT MAX(dbo.t_SaleOrder.modifydate) FROM dbo.t_SaleOrder),
            CreateDate
          ");

         sql.Append(@"
          FROM (SELECT StartTime, CreateDate, EndTime,TypeIDB, TypeIDP
        FROM dbo.S_PriceTrackOnLine WITH (NOLOCK)");

         // Takes periods with Inperiod 1, IsDelete 0 and BatchState 0 that start before a fixed
         // cutoff. The rp_SaleOut branch below takes those starting after it.
         sql.Append(@"
        WHERE StartTime<'2015-01-01' AND Inperiod=1 AND IsDelete=0 AND BatchState=0");

         sql.Append(string.Format(@"
        AND (TypeID<>'' AND TypeID IN({0}))
        ) TABLE_a", objsqlp));

         // Keeps only periods whose TypeIDP belongs to S_TypeGroup group 51.
         sql.Append(@"
JOIN (
SELECT TypeID 
FROM S_TypeGroup WHERE GroupFlag=51 )TABLE_b  ON TABLE_a.TypeIDP=TABLE_b.TypeID");

         // Plain UNION is evaluated after the UNION ALL above, so it removes duplicate rows from
         // the whole combined result.
         sql.Append(@"
UNION");
         // Totals come from rp_SaleOut. FinishAvgPrice becomes 0 when it has no rows, and lastDate
         // falls back to the period's StartTime.
         sql.Append(@"
select 0 [Execute], StartTime, EndTime,
SumCount = (SELECT SUM(FSaleCount) FROM dbo.rp_SaleOut),
SumCountCost = (SELECT SUM(FSaleCount1)  FROM dbo.rp_SaleOut),
SumMoney = (SELECT SUM(FSaleMoney)  FROM dbo.rp_SaleOut),
CDAvgPrice = (SELECT AVG(FSalePrice) FROM dbo.rp_SaleOut),
FinishAvgPrice = (SELECT ISNULL(AVG(rp_SaleOut.FSalePrice),0)   FROM dbo.rp_SaleOut),
lastDate = (SELECT ISNULL(MAX(dbo.rp_SaleOut.TheDate),StartTime)   FROM dbo.rp_SaleOut),
CreateDate");

         sql.Append(string.Format(@"
          FROM  (SELECT StartTime, CreateDate, EndTime,TypeIDB, TypeIDP
        FROM dbo.S_PriceTrackOnLine WITH (NOLOCK)
        WHERE StartTime>'2015-01-01' AND Inperiod=1 and IsDelete=0 AND BatchState=0
        AND (TypeID<>'' AND TypeID IN({0}", objsqlp));

         // Closes the IN list, the AND group and the derived table opened above.
         sql.Append(@"))) TABLE_a");

         sql.Append(@"

        JOIN (SELECT TypeID  FROM   S_TypeGroup WHERE GroupFlag=51) TABLE_b      ON TABLE_a.TypeIDP=TABLE_b.TypeID");

         return  DBManager.SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt1);
     }
    }
     /// <summary>
    /// 过渡类函数
    /// </summary>
    public class SyraNixV85 : SyraNixV81
    {
        /// <summary>
        /// Adds no members, so this class takes all its behaviour from SyraNixV81 unchanged; the
        /// SyraNixV82 overrides do not apply to it.
        /// </summary>
        public SyraNixV85()
        {
        }
    }

    /// <summary>
    /// 过度类函数
    /// </summary>
    public class SyraNixV94 : SyraNixV85
    {
        /// <summary>
        /// Adds nothing to SyraNixV85, so it also behaves as SyraNixV81 rather than SyraNixV82.
        /// </summary>
        public SyraNixV94()
        {
        }
    }
   
}
