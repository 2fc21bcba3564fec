/*
 * Creates goods records and reads period profit totals for a phone interface, using hand-built SQL
 * text run through the per-database helper returned by SQLDBManger.getDbHelper(DbName).
 * InsertPtype turns the JSON payload into an InsertP model. It looks up a family id in systype and
 * inserts a goods row filled mostly with fixed defaults. When that insert returns a row and
 * UserCode matches exactly one systype typecode, it then adds a barcode row and, if Unit1 is not
 * blank, a price row. TodayDataa returns six LocalTaxMoney sums from StockAccrualsFifo for a time
 * window in a single SELECT. Both methods pass every value they splice into SQL through SqlEscape.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using DBUtility.DBManager;
using Model.JsonClass;
using Newtonsoft.Json;

namespace DBUtility.PhoneInterface
{
    public partial class SqlPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Doubles each single quote so the value stays inside a '...' literal, e.g. O'Neil becomes
        /// O''Neil. Null comes back as null, and string concatenation then renders it as empty
        /// text.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the new goods id. It returns "" when the goods insert yields no rows, when
        /// UserCode does not match exactly one systype row, or when the barcode or price step
        /// throws. Exceptions before the try block, such as deserialization or query errors, reach
        /// the caller.
        /// </summary>
        public override string InsertPtype(string DbName, string BelratorValue)
        {
            string GoodsOid = "";
            Dictionary<string, object> dicWhere = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            // Every later step dereferences model, so a payload that deserializes to null throws
            // on the first Parid access.
            InsertP model = JsonConvert.DeserializeObject(BelratorValue, typeof(InsertP)) as InsertP;
            Dictionary<string, object> dicWhere2 = new Dictionary<string, object>();
            string bbaid = "";
            //查家族id
            string strBaby = "select typeid" +
                       " from systype where parid ='" + SqlEscape(model.Parid) + "'";
            // Only the first matching row's typeid is used. If there is none, bbaid stays "" and
            // is written as typeid and later used as the price row key.
            DataTable babyDat = SQLDBManger.getDbHelper(DbName).Query(strBaby).Tables[0];
            if (babyDat.Rows.Count > 0)
            {
                bbaid = babyDat.Rows[0][0].ToString();
            }

            // Each key names a column for the goods insert below, and each value is passed as
            // given.
            dicWhere2["typeid"] = bbaid;//家族id
            dicWhere2["parid"] = model.Parid;//品号小类id
            dicWhere2["typecode"] = model.UserCode;//品号编码
            dicWhere2["fullname"] = model.FullName;//品号名称
            dicWhere2["pname"] = model.FullName;//品号名称
            dicWhere2["spec"] = model.Standard;//规格
            dicWhere2["picfile"] = "";
            dicWhere2["picfiles"] = "";
            dicWhere2["otheradd"] = "0";//附加价
            dicWhere2["unit1"] = model.Unit1;
            dicWhere2["unit2"] = model.Unit2;
            dicWhere2["unitrate2"] = model.UnitRate2;
            dicWhere2["unit3"] = model.Unit3;
            dicWhere2["unitrate3"] = model.UnitRate3;
            dicWhere2["inoutper"] = "0";//进销比
            dicWhere2["deptid"] = "0";//使用部门
            dicWhere2["enabled"] = "";//有效性
            dicWhere2["isbp"] = "";//保平价品号
            dicWhere2["isstorebatch"] = "0";//启用库存批批次批号管理
            dicWhere2["outbatchms"] = "0";//出仓批号管理模式

            dicWhere2["barcode"] = model.Barcode;
            dicWhere2["imagefile"] = "";
            dicWhere2["spell"] = "";
            dicWhere2["uploadzp"] = "0";
            dicWhere2["namepy"] = "";
            dicWhere2["color"] = "0";
            dicWhere2["ishow"] = "0";
            dicWhere2["namewb"] = "";
            dicWhere2["useack"] = "1";
            dicWhere2["isactive"] = "0";
            dicWhere2["othernamepy"] = "";
            dicWhere2["othermwb"] = "";
            dicWhere2["fullcode"] = "";
            dicWhere2["pyname"] = model.NamePy;//py编码
            dicWhere2["wbname"] = "0";
            dicWhere2["operstr"] = "0";
            dicWhere2["castweight"] = "0";
            dicWhere2["piecenumtxt"] = "";
            dicWhere2["useallvip"] = "0";
            dicWhere2["defvip"] = "0";
            dicWhere2["mincount"] = "0";
            dicWhere2["maxcount"] = "0";
            dicWhere2["lossper"] = "0";
            dicWhere2["kgperstack"] = "0";
            dicWhere2["stackperm"] = "0";
            dicWhere2["picfilep"] = "";
            dicWhere2["supplydate"] = "2015-07-06";
            dicWhere2["rptdeptid"] = "";
            dicWhere2["unitweight"] = "";
            dicWhere2["buytype_"] = "";
            dicWhere2["deftaxper"] = "";
            dicWhere2["lastdate"] = "2015-07-06";
            dicWhere2["PackMnemonicCode"] = "";
            dicWhere2["isdot"] = "0";
            dicWhere2["isexceed"] = "0";
            dicWhere2["max_"] = "0";
            dicWhere2["min_"] = "0";
            dicWhere2["usedot"] = "0";
            dicWhere2["ispocon"] = "0";
            // dt goes in empty, and the returned table is copied. Its first cell is read further
            // down as the new goods id.
            dt = SQLDBManger.getDbHelper(DbName).sql_table_insertqf("goods", dt, dicWhere2).Copy();

            if (dt.Rows.Count > 0)
            {
                string strSql = "select typeid from systype where typecode = '" + SqlEscape(model.UserCode) + "'";
                DataTable dt2 = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
                // A typecode that matches zero rows or several rows skips both follow-up inserts
                // and leaves GoodsOid "", even though the goods row already exists.
                if (dt2.Rows.Count == 1)
                {
                    try
                    {
                        // GoodsOid is assigned inside the try block so that a failure in either
                        // following insert resets it to "".
                        GoodsOid = dt.Rows[0][0].ToString();

                        //插入条码表
                        string goodsBarCode = "insert into goodsbarcode(typeid,barcode,unitid) values('" + SqlEscape(GoodsOid)
                            + "','" + SqlEscape(model.Barcode)
                            + "','" + SqlEscape(GoodsOid)
                            + "')";
                        int result = SQLDBManger.getDbHelper(DbName).ExecuteSql(goodsBarCode);

                        // A null Unit1 throws here and is caught, so the barcode row already
                        // written stays in place while the method returns "".
                        if (model.Unit1.Trim() != "")
                        {
                            // The price row is keyed by bbaid, the family id found earlier. All
                            // fourteen price fields are inserted as quoted string literals.
                            string strInsert = "insert into goodsprice(typeid,price1,price2,price3,price4,price5,price6,price7,price8,price9,price10,topprice,lowprice,retailprice) values('" + SqlEscape(bbaid)
                                + "','" + SqlEscape(model.SalePrice1)
                                + "','" + SqlEscape(model.SalePrice2)
                                + "','" + SqlEscape(model.SalePrice3)
                                + "','" + SqlEscape(model.SalePrice4)
                                + "','" + SqlEscape(model.SalePrice5)
                                + "','" + SqlEscape(model.SalePrice6)
                                + "','" + SqlEscape(model.SalePrice7)
                                + "','" + SqlEscape(model.SalePrice8)
                                + "','" + SqlEscape(model.SalePrice9)
                                + "','" + SqlEscape(model.SalePrice10)
                                + "','" + SqlEscape(model.TopSalePrice)
                                + "','" + SqlEscape(model.LowSalePrice)
                                + "','" + SqlEscape(model.RetailPrice)
                                + "')";
                            int Result = SQLDBManger.getDbHelper(DbName).ExecuteSql(strInsert); ;
                        }
                    }
                    catch
                    {
                        // Nothing written before the exception is undone, because the goods,
                        // barcode and price inserts are separate statements with no shared
                        // transaction.
                        GoodsOid = "";
                    }
                }
            }
            return GoodsOid;
        }

        /// <summary>
        /// Returns a single-row table with six columns, one for each profit subquery.
        /// </summary>
        public override DataTable TodayDataa(string DbName, string stypeid, string StartTime, string EndTime)
        {
            // The bounds are escaped once and reused in all six subqueries.
            string start = SqlEscape(StartTime);
            string end = SqlEscape(EndTime);
            StringBuilder StringBuilders = new StringBuilder();
            StringBuilders.Append("select ");
            // SUM over no matching rows yields NULL, so a column with no rows in the window comes
            // back as DBNull rather than 0. Both bounds are strict, so rows stamped exactly at
            // StartTime or EndTime are left out.
            StringBuilders.Append("  (select sum(LocalTaxMoney) from StockAccrualsFifo where FAtid='15' and SaleOrderCode !=''");//期初结转
            StringBuilders.Append(" and CreateTime >'" + start + "' and CreateTime<'" + end + "') as receProffit,");
            StringBuilders.Append("  (select sum(LocalTaxMoney) from StockAccrualsFifo where FAtid='7' and InvoiceCode !=''");//毛利
            StringBuilders.Append(" and CreateTime >'" + start + "' and CreateTime<'" + end + "') as billProffit,");
            // A row with FAtid '7' that has both InvoiceCode and OperatCode set is counted in both
            // billProffit and operatProffit.
            StringBuilders.Append("  (select sum(LocalTaxMoney) from StockAccrualsFifo where FAtid='7' and OperatCode !=''");//业务发票
            StringBuilders.Append(" and CreateTime >'" + start + "' and CreateTime<'" + end + "') as operatProffit,");
            // This column takes only FAtid '7' rows where both codes are empty, so it never
            // overlaps billProffit or operatProffit.
            StringBuilders.Append("  (select sum(LocalTaxMoney) from StockAccrualsFifo where FAtid='7' and (OperatCode ='' and InvoiceCode='')");//收款单
            StringBuilders.Append("  and CreateTime >'" + start + "' and CreateTime<'" + end + "') as cashProffit,");
            StringBuilders.Append("  (select sum(LocalTaxMoney) from StockAccrualsFifo where FAtid='25'");//出库类单据不含税的毛利
            StringBuilders.Append("  and CreateTime >'" + start + "' and CreateTime<'" + end + "') as otherOutProffit,");
            StringBuilders.Append("  (select sum(LocalTaxMoney) from StockAccrualsFifo where FAtid='8'");//入库类单据含税的毛利
            StringBuilders.Append(" and CreateTime >'" + start + "' and CreateTime<'" + end + "') as otherInProffit");
            // Query returns a DataSet, and its first table holds the one result row.
            return SQLDBManger.getDbHelper(DbName).Query(StringBuilders.ToString()).Tables[0];
        }
    }
}
