/*
 * Serves as the shared base for the edition classes that derive from it: it holds per-instance
 * permission flags, bill type constants and empty SQL template methods, plus helpers for recording
 * customer changes. UpdateCustomerifexists runs a parameterized count against the customer table.
 * UpdateCustomerupdate builds an INSERT into S_CustomerUpdate by concatenating values after
 * EscapeSql has doubled their single quotes. BuildInList turns a comma-separated string into
 * numbered parameters and the matching placeholder list for an IN clause. Every database call goes
 * through the helper that SQLDBManger.getDbHelper returns for the database named by the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Model;
using DBUtility.DBManager;
using System.Web;

namespace DBUtility.PhoneInterface
{
    public abstract partial class BasePhoneInterface
    {
        #region 权限
        /// <summary>
        /// 权限标志: filled by getUserPower (ref) and read by the editions' reports. One instance
        /// serves every request of its edition, so they hold the values of the last call.
        /// </summary>
        protected string PNum = "";
        protected string BNum = "";
        protected string KNum = "";
        protected string ANum = "";
        protected string SNum = "";
        protected string ENum = "";
        #endregion

        /// <summary>
        /// 版本名称: the name the edition is made under, i.e. the class name that
        /// PhoneInterfaceManger.getPhoneInterfaceVersion(editionname) creates.
        /// </summary>
        public string EditionName
        {
            // GetType() returns the runtime type, so each derived edition reports its own class
            // name rather than BasePhoneInterface.
            get { return GetType().Name; }
        }

        #region 单据类型
        // Bill types that the editions' switch statements take as case labels. Their text is not in
        // the repository, so each carries its own name.
        public const string Sing = "Sing";
        /// <summary>
        /// Each value equals its constant's name, and C# string switches compare case-sensitively,
        /// so only that exact spelling reaches the matching case label.
        /// </summary>
        public const string Mod = "Mod";
        public const string Stock = "Stock";
        public const string Err = "Err";
        #endregion

        #region SQL模板
        // SQL templates that editions start their statements with (the argument names the table
        // alias). Their text is not in the repository: declared, empty.
        public string WoolList(string alias)
        {
            // The alias argument is ignored and the empty string is returned, so a statement
            // started from any of these four templates holds only the text the caller appends
            // after it.
            return "";
        }

        public string StockList(string alias)
        {
            return "";
        }

        public string StockEmployeeList(string alias)
        {
            return "";
        }

        public string BType(string alias)
        {
            return "";
        }
        #endregion

        #region 客户修改
        /// <summary>
        /// 客户是否存在: whether the customer is already in the customer table
        /// (t_b_businesshandbook, by TypeId). Callers then record a change (UpdateCustomerupdate)
        /// instead of a new customer.
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="BTypeID"></param>
        /// <returns></returns>
        public bool UpdateCustomerifexists(string DbName, string BTypeID)
        {
            string strSql = "select count(id) from t_b_businesshandbook where TypeId=@TypeId";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // A null id is sent as DBNull, so the WHERE clause compares TypeId with NULL, which
            // matches no row; the count is then 0 and the method returns false.
            parameters["TypeId"] = (object)BTypeID ?? DBNull.Value;
            DataTable dt = SQLDBManger.getDbHelper(DbName).sql_table_cm(strSql, new DataTable(), parameters);
            // A count query returns a single row even when nothing matches, so the Rows.Count
            // guard only matters if the helper hands back an empty table; any count of 1 or more
            // gives true.
            return dt.Rows.Count > 0 && Convert.ToInt32(dt.Rows[0][0]) > 0;
        }

        /// <summary>
        /// 门店修改
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="BTypeID"></param>
        /// <param name="ETypeID"></param>
        /// <param name="OldAddress"></param>
        /// <param name="NewAddress"></param>
        /// <param name="UpdateReason"></param>
        /// <param name="Person"></param>
        /// <param name="Mobile"></param>
        /// <param name="Image1"></param>
        /// <param name="Image2"></param>
        /// <param name="Image3"></param>
        /// <param name="Longitude"></param>
        /// <param name="Latitude"></param>
        /// <param name="Distance"></param>
        /// <param name="LineID"></param>
        /// <param name="BtypeName"></param>
        /// <returns></returns>
        public bool UpdateCustomerupdate(string DbName, string BTypeID, string ETypeID, string OldAddress, string NewAddress, string UpdateReason, string Person, string Mobile, string Image1, string Image2, string Image3, string Longitude, string Latitude, string Distance, string LineID, string BtypeName, string phone, string priceType)
        {
            // Every branch below assigns flag from the insert's result, so this initial false is
            // returned only if no assignment runs.
            bool flag = false;
            string currentDate = "";

            string strSql = "";
            DateTime dt = DateTime.Now;
            // Day-only text with no time part; it is written into AddDate as a quoted literal.
            currentDate = dt.ToString("yyyy-MM-dd");

            // Every caller-supplied value that ends up in the SQL text is escaped here, before any
            // concatenation; DbName is left alone because it only selects the database helper.
            BTypeID = EscapeSql(BTypeID);
            ETypeID = EscapeSql(ETypeID);
            OldAddress = EscapeSql(OldAddress);
            NewAddress = EscapeSql(NewAddress);
            UpdateReason = EscapeSql(UpdateReason);
            Person = EscapeSql(Person);
            Mobile = EscapeSql(Mobile);
            Image1 = EscapeSql(Image1);
            Image2 = EscapeSql(Image2);
            Image3 = EscapeSql(Image3);
            Longitude = EscapeSql(Longitude);
            Latitude = EscapeSql(Latitude);
            Distance = EscapeSql(Distance);
            LineID = EscapeSql(LineID);
            BtypeName = EscapeSql(BtypeName);
            phone = EscapeSql(phone);
            priceType = EscapeSql(priceType);

            strSql = "";
            try
            {
                // The nesting branches on which of the three image strings are empty. A null image
                // is not equal to "", so it takes the non-empty branch, where string concatenation
                // writes null as an empty string.
                if ("".Equals(Image1))//第一张图片
                {

                    if ("".Equals(Image2))
                    {
                        if ("".Equals(Image3))//三张图片都没有
                        {
                            strSql = " INSERT INTO dbo.S_CustomerUpdate( CustomerName,CustomerPhone,Contacts,Telephone,Longitude,Latitude,Distance,LineID,OldAddress,NewAddress,ETypeID,UpdateReason,AddDate,Image1,Image2,Image3,Pricetype,BTypeID)";
                            // Values follow the column list in order: BtypeName goes to
                            // CustomerName, phone to CustomerPhone, Person to Contacts and Mobile
                            // to Telephone.
                            strSql += " VALUES( '" + BtypeName + "','" + phone + "','" + Person + "','" + Mobile + "','" + Longitude + "','" + Latitude + "',";
                            strSql += " '" + Distance + "','" + LineID + "','" + OldAddress + "','" + NewAddress + "',";
                            // All three image columns get '' in this branch, and every value is
                            // written as a quoted string, including the coordinates and Distance.
                            strSql += "'" + ETypeID + "','" + UpdateReason + "','" + currentDate + "','','','','" + priceType + "'";

                            strSql += ",'" + BTypeID + "')";
                            // ExecuteSql's affected-row count is turned into a bool, so one
                            // inserted row gives true and zero rows gives false.
                            flag = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql) > 0 ? true : false;
                        }
                        else
                        {
                            strSql = " INSERT INTO dbo.S_CustomerUpdate( CustomerName,CustomerPhone,Contacts,Telephone,Longitude,Latitude,Distance,LineID,OldAddress,NewAddress,ETypeID,UpdateReason,AddDate,Image1,Image2,Image3,Pricetype,BTypeID)";
                            strSql += " VALUES( '" + BtypeName + "','" + phone + "','" + Person + "','" + Mobile + "','" + Longitude + "','" + Latitude + "',";
                            strSql += " '" + Distance + "','" + LineID + "','" + OldAddress + "','" + NewAddress + "',";
                            strSql += "'" + ETypeID + "','" + UpdateReason + "','" + currentDate + "','','','" + Image3 + "','" + priceType + "'";

                            strSql += ",'" + BTypeID + "')";
                            flag = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql) > 0 ? true : false;
                        }
                    }
                    else
                    {
                        strSql = " INSERT INTO dbo.S_CustomerUpdate( CustomerName,CustomerPhone,Contacts,Telephone,Longitude,Latitude,Distance,LineID,OldAddress,NewAddress,ETypeID,UpdateReason,AddDate,Image1,Image2,Image3,Pricetype,BTypeID)";
                        strSql += " VALUES( '" + BtypeName + "','" + phone + "','" + Person + "','" + Mobile + "','" + Longitude + "','" + Latitude + "',";
                        strSql += " '" + Distance + "','" + LineID + "','" + OldAddress + "','" + NewAddress + "',";
                        strSql += "'" + ETypeID + "','" + UpdateReason + "','" + currentDate + "','','" + Image2 + "','','" + priceType + "'";

                        strSql += ",'" + BTypeID + "')";
                        flag = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql) > 0 ? true : false;
                    }

                }
                else
                {
                    if ("".Equals(Image2))
                    {
                        if ("".Equals(Image3))
                        {
                            strSql = " INSERT INTO dbo.S_CustomerUpdate( CustomerName,CustomerPhone,Contacts,Telephone,Longitude,Latitude,Distance,LineID,OldAddress,NewAddress,ETypeID,UpdateReason,AddDate,Image1,Image2,Image3,Pricetype,BTypeID)";
                            strSql += " VALUES( '" + BtypeName + "','" + phone + "','" + Person + "','" + Mobile + "','" + Longitude + "','" + Latitude + "',";
                            strSql += " '" + Distance + "','" + LineID + "','" + OldAddress + "','" + NewAddress + "',";
                            strSql += "'" + ETypeID + "','" + UpdateReason + "','" + currentDate + "','" + Image1 + "','','','" + priceType + "'";

                            strSql += ",'" + BTypeID + "')";
                            flag = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql) > 0 ? true : false;
                        }
                        else
                        {
                            strSql = " INSERT INTO dbo.S_CustomerUpdate( CustomerName,CustomerPhone,Contacts,Telephone,Longitude,Latitude,Distance,LineID,OldAddress,NewAddress,ETypeID,UpdateReason,AddDate,Image1,Image2,Image3,Pricetype,BTypeID)";
                            strSql += " VALUES( '" + BtypeName + "','" + phone + "','" + Person + "','" + Mobile + "','" + Longitude + "','" + Latitude + "',";
                            strSql += " '" + Distance + "','" + LineID + "','" + OldAddress + "','" + NewAddress + "',";
                            strSql += "'" + ETypeID + "','" + UpdateReason + "','" + currentDate + "','" + Image1 + "','','" + Image3 + "','" + priceType + "'";

                            strSql += ",'" + BTypeID + "')";
                            flag = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql) > 0 ? true : false;
                        }
                    }
                    else
                    {
                        if ("".Equals(Image3))
                        {
                            strSql = " INSERT INTO dbo.S_CustomerUpdate( CustomerName,CustomerPhone,Contacts,Telephone,Longitude,Latitude,Distance,LineID,OldAddress,NewAddress,ETypeID,UpdateReason,AddDate,Image1,Image2,Image3,Pricetype,BTypeID)";
                            strSql += " VALUES( '" + BtypeName + "','" + phone + "','" + Person + "','" + Mobile + "','" + Longitude + "','" + Latitude + "',";
                            strSql += " '" + Distance + "','" + LineID + "','" + OldAddress + "','" + NewAddress + "',";
                            strSql += "'" + ETypeID + "','" + UpdateReason + "','" + currentDate + "','" + Image1 + "','" + Image2 + "','','" + priceType + "'";

                            strSql += ",'" + BTypeID + "')";
                            flag = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql) > 0 ? true : false;
                        }
                        else
                        {
                            strSql = " INSERT INTO dbo.S_CustomerUpdate( CustomerName,CustomerPhone,Contacts,Telephone,Longitude,Latitude,Distance,LineID,OldAddress,NewAddress,ETypeID,UpdateReason,AddDate,Image1,Image2,Image3,Pricetype,BTypeID)";
                            strSql += " VALUES( '" + BtypeName + "','" + phone + "','" + Person + "','" + Mobile + "','" + Longitude + "','" + Latitude + "',";
                            strSql += " '" + Distance + "','" + LineID + "','" + OldAddress + "','" + NewAddress + "',";
                            strSql += "'" + ETypeID + "','" + UpdateReason + "','" + currentDate + "','" + Image1 + "','" + Image2 + "','" + Image3 + "','" + priceType + "'";

                            strSql += ",'" + BTypeID + "')";
                            flag = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql) > 0 ? true : false;
                        }
                    }
                }



            }
            catch
            {
                // Any exception in the try block, including a failed insert, leads here. The row
                // is inserted again with CustomerName set to '' and BtypeName left out. The column
                // list is in a different order, but the values are written in that same order, so
                // each still lands in its own column. An exception thrown by this second insert
                // goes to the caller.
                strSql = " INSERT INTO dbo.S_CustomerUpdate( CustomerName,CustomerPhone,Contacts,Telephone,Image1,Image2,Image3,Longitude,Latitude,Distance,LineID,OldAddress,NewAddress,ETypeID,UpdateReason,AddDate,Pricetype,BTypeID)";
                strSql += " VALUES( '','" + phone + "','" + Person + "','" + Mobile + "' ,'" + Image1 + "','" + Image2 + "','" + Image3 + "','" + Longitude + "','" + Latitude + "',";
                strSql += " '" + Distance + "','" + LineID + "','" + OldAddress + "','" + NewAddress + "',";
                strSql += "'" + ETypeID + "','" + UpdateReason + "','" + currentDate + "','" + priceType + "'";

                strSql += ",'" + BTypeID + "')";
                flag = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql) > 0 ? true : false;
            }
            return flag;
        }
        #endregion

        /// <summary>
        /// The prefixes must differ between calls on the same dictionary, or Add throws on a
        /// duplicate key. An empty item between commas still adds a parameter with an empty value.
        /// </summary>
        protected static string BuildInList(string values, string prefix, Dictionary<string, object> pardir)
        {
            // Collects placeholder names in input order; its count also numbers the next
            // parameter.
            List<string> names = new List<string>();
            // Calling Split on a null string throws. An empty string still yields one empty item,
            // giving a single placeholder bound to "".
            foreach (string item in values.Split(','))
            {
                // Worked example: values "'a', b" with prefix "p" adds p0="a" and p1="b" and
                // returns "@p0,@p1".
                string name = prefix + names.Count;
                // Surrounding spaces and single quotes are removed, so callers may pass either
                // quoted or bare values.
                pardir.Add(name, item.Trim().Trim('\''));
                // The dictionary key has no "@" but the returned placeholder does, so the text and
                // the parameter names stay paired by their index.
                names.Add("@" + name);
            }
            return string.Join(",", names);
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal; for example
        /// it's becomes it''s. Null is returned unchanged and later concatenates as an empty
        /// string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
