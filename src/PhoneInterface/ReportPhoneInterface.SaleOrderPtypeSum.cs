/*
 * Builds and runs one SQL query for a sales-order summary report by product, and returns the
 * result as a DataTable. getUserPower runs first and fills the shared PNum, BNum and KNum flags,
 * which decide the permission fragments stockCom, sqlXPF, bCom and warehouse. The optional date,
 * employee, customer and supplier filters are collected next. Text from StringTable, those
 * fragments and the caller's values are then appended in a fixed order. The query goes to the
 * helper for DbName, and only STypeID is passed as a bound parameter.
 */
using System.Collections.Generic;
using System.Text;
using System.Data;
using DBUtility.DBManager;
using Model;
using Support;

namespace DBUtility.PhoneInterface
{
    partial class ReportPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// PTypeID_ and j are inserted into the query text in several places, together with the
        /// begin and end dates; NotZreo set to 1 adds one more trailing clause.
        /// </summary>
        public override System.Data.DataTable GetSaleOrderPTypeSumReport(string DbName, string LoginID, string BeginDate, string EndDate, string JHBeginDate, string JHEndDate, string STypeID_, string KTypeID_, string BTypeID_, string ETypeID_, string PTypeID_, int CountNub, int NotZreo, int j)
        {
            // Must run before any clause is built, because every permission branch below reads the
            // flags that this call fills by reference.
            getUserPower(DbName, LoginID, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            LoginID = SqlText(LoginID);
            PTypeID_ = SqlText(PTypeID_);
            System.Data.DataTable dt = new System.Data.DataTable();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            System.Text.StringBuilder strSql = new StringBuilder();
            string stockCom = "";
            string bCom = "";
            string warehouse = "";
            string skrdb = "";
            string sqltpye = "";
            string sqlXPF = "";
            // For this one customer value only stockCom is set, so bCom, warehouse and sqlXPF stay
            // empty strings and are appended to the query as empty text.
            if (BTypeID_ == "20964")
            {
                stockCom = "v";
            }
            else
            {
                // A PNum of "1" gets the fixed "v" fragment; any other value gets a fragment bound
                // to LoginID, and also fills sqlXPF, which is appended near the end of the query.
                if (PNum == "1")
                {
                    stockCom = "v";
                }
                else
                {
                    stockCom = StringTable.GetString2(1349101) + LoginID + "''";
                    sqlXPF = StringTable.GetString2(1395364) + LoginID + "''";
                }
                // The customer clause has three outcomes: "1=1" when BNum is "1", one LoginID
                // fragment when only PNum is "1", and otherwise a fragment that repeats LoginID
                // twice.
                if (BNum == "1")
                {
                    bCom = "1=1";
                }
                else
                {
                    if (PNum == "1")
                    {
                        bCom = StringTable.GetString2(2301898) + LoginID + StringTable.GetString2(150291);
                    }
                    else
                    {
                        // Builds the text from five pieces in order: fragment, LoginID, fragment,
                        // LoginID, closing fragment.
                        string[] tempBCom = new string[5];
                        tempBCom[0] = StringTable.GetString2(2302021);
                        tempBCom[1] = LoginID;
                        tempBCom[2] = StringTable.GetString2(1395773);
                        tempBCom[3] = LoginID;
                        tempBCom[4] = StringTable.GetString2(150291);
                        bCom = string.Concat(tempBCom);
                    }
                }
                // PNum is checked before KNum, so PNum "1" gives "1=1" whatever KNum holds.
                if (PNum == "1")
                {
                    warehouse = "1=1";
                }
                else if (KNum == "1")
                {
                    warehouse = StringTable.GetString2(2302574) + LoginID + StringTable.GetString2(1389901);
                }
                else
                {
                    string[] tempWarehouse = new string[5];
                    tempWarehouse[0] = StringTable.GetString2(2302714);
                    tempWarehouse[1] = LoginID;
                    tempWarehouse[2] = StringTable.GetString2(2302934);
                    tempWarehouse[3] = LoginID;
                    tempWarehouse[4] = StringTable.GetString2(1389901);
                    warehouse = string.Concat(tempWarehouse);
                }
            }
            // Each non-empty filter appends its condition to skrdb in the order shown, and empty
            // ones add nothing. skrdb is later placed right after the sales date range.
            if (!string.IsNullOrEmpty(JHBeginDate))
            {
                skrdb = skrdb + "TBSaleOrders.Date  >= " + JHBeginDate + "''";
            }
            if (!string.IsNullOrEmpty(JHEndDate))
            {
                skrdb = skrdb + "TBSaleOrders.Date < " + JHEndDate + "''";
            }
            if (!string.IsNullOrEmpty(ETypeID_))
            {
                skrdb = skrdb + "TBPType.ETypeID = " + ETypeID_ + "''";
            }
            if (!string.IsNullOrEmpty(BTypeID_))
            {
                skrdb = skrdb + "TBSaleOrders.BTypeID = " + BTypeID_ + "''";
            }
            // When a supplier is given, skrdb is rebuilt with its earlier text first and a
            // supplier subquery after it. A fragment is also added to sqltpye, which goes in front
            // of bCom.
            if (!string.IsNullOrEmpty(STypeID_))
            {
                sqltpye = sqltpye + StringTable.GetString2(2303141);
                string[] tempsqlTpye=new string[6];
                tempsqlTpye[0]=skrdb;
                tempsqlTpye[1]=" ( (SELECT [FullName] FROM [dbo].[TBSupplier] where STypeID=";
                tempsqlTpye[2]="@STypeID";
                tempsqlTpye[3]="  and FullName like ";
                tempsqlTpye[4]="@STypeID";
                // Both @STypeID markers in the text read this one entry; when STypeID_ is empty,
                // the dictionary passed to the helper stays empty.
                parameters["STypeID"] = STypeID_;
                tempsqlTpye[5]=StringTable.GetString2(2303330);
                skrdb = string.Concat(tempsqlTpye);
            }
            // The order of the appends decides the final SQL, so fragments must not be reordered
            // without their surrounding text.
            strSql.Append(StringTable.GetString2(2303377));
            strSql.Append(StringTable.GetString2(2435158));
            strSql.Append(StringTable.GetString2(2435296));
            strSql.Append(StringTable.GetString2(1370180) + stockCom);
            strSql.Append(StringTable.GetString2(2435590) + PTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(2304110));
            strSql.Append(StringTable.GetString2(2304175));
            strSql.Append(StringTable.GetString2(2435689));
            strSql.Append(StringTable.GetString2(2435798));
            strSql.Append(StringTable.GetString2(2304555));
            strSql.Append(StringTable.GetString2(2304693));
            strSql.Append(StringTable.GetString2(2304776) + sqltpye + bCom);
            strSql.Append(StringTable.GetString2(2435988) + BeginDate + StringTable.GetString2(325824) + EndDate + StringTable.GetString2(4510) + skrdb);
            strSql.Append(StringTable.GetString2(2436073) + PTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(2436215));
            strSql.Append(StringTable.GetString2(2305206) + PTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(2305305));
            strSql.Append(StringTable.GetString2(2436282));
            strSql.Append(StringTable.GetString2(2436363) + warehouse + StringTable.GetString2(2436428));
            // Only a non-empty KTypeID_ adds the warehouse clause, which inserts the value twice.
            // A null value also passes this check, unlike the IsNullOrEmpty checks above.
            if (KTypeID_ != "")
            {
                strSql.Append(StringTable.GetString2(2436549) + KTypeID_ + StringTable.GetString2(2305580) + KTypeID_ + StringTable.GetString2(2305625));
            }
            strSql.Append(StringTable.GetString2(2436592));
            strSql.Append(StringTable.GetString2(2436774));
            strSql.Append(StringTable.GetString2(2306085) + PTypeID_ + StringTable.GetString2(1352015) + j + StringTable.GetString2(193504));
            strSql.Append(StringTable.GetString2(2306164) + PTypeID_ + StringTable.GetString2(1702760) + PTypeID_ + StringTable.GetString2(1353973) + sqlXPF);
            // Only the exact value 1 adds this clause; any other number leaves it out.
            if (NotZreo == 1)
            {
                strSql.Append(StringTable.GetString2(2306304));
            }
            // The helper receives the finished text, the empty table and the parameter dictionary,
            // and its returned table is the method's result.
            dt = SQLDBManger.getDbHelper(DbName).sql_table_cm(strSql.ToString(), dt, parameters);
            return dt;
        }
    }
}
