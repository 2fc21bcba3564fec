/*
 * Records customer change requests from the phone client, mostly as rows in the staging table
 * T_B_BusinessHandBook_UpdateBTemp. Each statement is built as SQL text, with every value passed
 * through EscapeSqlValue, and run on the helper that SQLDBManger.getDbHelper returns for DbName.
 * UploadData decides between updating an existing staging row (UpdateCustomerifexists and
 * UpdateCustomerupdate) and inserting a new one through insertdata. fzUploadData refuses a second
 * row from the same operator for the same customer, sets the price type, then applies only the
 * fields that were supplied. GetData reads a customer's master record, and insertnewbtypeid queues
 * a customer id with upload status 'no'.
 */
namespace DBUtility.PhoneInterface
{
    using DBUtility.DBManager;
    using Model;
    using System;
    using System.Data;

    public abstract partial class BasePhoneInterface
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' literal, e.g. O'Neil
        /// becomes O''Neil; null stays null, and string concatenation then turns it into an empty
        /// literal ''.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Inserts one staging row for a customer change and returns true when the database reports
        /// at least one affected row; many columns are filled with empty strings.
        /// </summary>
        public bool insertdata(string DbName, string BTypeID, string ETypeID, string OldAddress, string NewAddress, string UpdateReason, string Person, string Mobile, string Image1, string Image2, string Image3, string Longitude, string Latitude, string Distance, string LineID, string btypename, string phone, string priceType, string oldPriceType)
        {
            bool flag = false;
            string newValue = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string cmdText = "";
            try
            {
                // The full form names 25 columns; fullname, EditionName, SCDUpDate, isUpdate and
                // isUpload are set to ''.
                cmdText = string.Concat(new object[] { "insert into T_B_BusinessHandBook_UpdateBTemp(LegalPerson,MobileNumber,TypeName,TypeId,ChangeTypeID,OldAddress,NewAddress,ModifyReason,LineId,UpdateDate,Longitude,Latitude,Distance,Operator,OperateDate,DataFlag,btypename,oldpricetype,pricetype,OperateTime,fullname,EditionName,SCDUpDate,isUpdate,isUpload) values ('", EscapeSqlValue(Person), "', '", EscapeSqlValue(Mobile), "', '', '", EscapeSqlValue(BTypeID), "', '', '", EscapeSqlValue(OldAddress), "', '", EscapeSqlValue(NewAddress), "', '", EscapeSqlValue(UpdateReason), "', '", EscapeSqlValue(LineID), "', '', '", EscapeSqlValue(Longitude), "', '", EscapeSqlValue(Latitude), "', '", EscapeSqlValue(Distance), "', '', '', '', '", 
                    EscapeSqlValue(btypename), "', '", EscapeSqlValue(oldPriceType), "', '", EscapeSqlValue(priceType), "', '', '', '','', '','')" });
                if (SQLDBManger.getDbHelper(DbName).ExecuteSql(cmdText) > 0)
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                }
            }
            catch
            {
                // Reached when the first insert throws for any reason; retries with only the first
                // 20 columns, and here btypename is written as '' while oldPriceType and priceType
                // go into oldpricetype and pricetype. An exception from this retry is not caught
                // here and reaches the caller.
                string str4 = "insert into T_B_BusinessHandBook_UpdateBTemp(LegalPerson,MobileNumber,TypeName,TypeId,ChangeTypeID,OldAddress,NewAddress,ModifyReason,LineId,UpdateDate,Longitude,Latitude,Distance,Operator,OperateDate,DataFlag,btypename,oldpricetype,pricetype,OperateTime) values ('" + EscapeSqlValue(Person) + "', '" + EscapeSqlValue(Mobile) + "', '', '" + EscapeSqlValue(BTypeID) + "', '', '" + EscapeSqlValue(OldAddress) + "', '" + EscapeSqlValue(NewAddress) + "', '" + EscapeSqlValue(UpdateReason) + "', '" + EscapeSqlValue(LineID) + "', '', '" + EscapeSqlValue(Longitude) + "', '" + EscapeSqlValue(Latitude) + "', '" + EscapeSqlValue(Distance) + "', '', '', '', '', '";
                cmdText = (str4 + EscapeSqlValue(oldPriceType) + "', '" + EscapeSqlValue(priceType) + "', '')");
                if (SQLDBManger.getDbHelper(DbName).ExecuteSql(cmdText) > 0)
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                }
            }
            return flag;
        }

        public bool UpdateCustomerinsertdatashenhe(string DbName, string pricetype, string BTypeID, string ETypeID, string OldAddress, string NewAddress, string UpdateReason, string Person, string Mobile, string Image1, string Image2, string Image3, string Longitude, string Latitude, string Distance, string LineID, string LoginID, string btypename, string phone)
        {
            bool flag = false;
            string newValue = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string cmdText = "insert into T_B_BusinessHandBook_UpdateBTemp(LegalPerson,MobileNumber,TypeName,TypeId,ChangeTypeID,OldAddress,NewAddress,ModifyReason,LineId,UpdateDate,Longitude,Latitude,Distance,Operator,OperateDate,DataFlag,Image1,Image2,Image3,OperateTime,Operatorid,pricetype,EditionName,SCDUpDate,shenhe,fullname) values ('" + EscapeSqlValue(Person) + "', '" + EscapeSqlValue(Mobile) + "', '" + EscapeSqlValue(btypename) + "', '" + EscapeSqlValue(BTypeID) + "', '', '" + EscapeSqlValue(OldAddress) + "', '" + EscapeSqlValue(NewAddress) + "', '" + EscapeSqlValue(UpdateReason) + "', '" + EscapeSqlValue(LineID) + "', '', '" + EscapeSqlValue(Longitude) + "', '" + EscapeSqlValue(Latitude) + "', '" + EscapeSqlValue(Distance) + "', '', '', '', '" + EscapeSqlValue(Image1) + "', '" + EscapeSqlValue(Image2) + "', '" + EscapeSqlValue(Image3) + "', '', '" + EscapeSqlValue(LoginID) + "','" + EscapeSqlValue(pricetype) + "', '', '','','')";
            flag = SQLDBManger.getDbHelper(DbName).ExecuteSql(cmdText) > 0;
            return flag;
        }

        /// <summary>
        /// Updates the customer's staging row if one exists, otherwise inserts one. Any exception,
        /// including one from insertdata's retry, yields false.
        /// </summary>
        public bool UploadData(string DbName, string BTypeID, string ETypeID, string OldAddress, string NewAddress, string UpdateReason, string Person, string Mobile, string Image1, string Image2, string Image3, string Longitude, string Latitude, string Distance, string LineID, string btypename, string phone, string priceType, string oldPriceType)
        {
            bool flag = false;
            try
            {
                // When the row exists but UpdateCustomerupdate returns false, the result is false
                // and no insert is attempted; oldPriceType is not passed on the update path.
                if (this.UpdateCustomerifexists(DbName, BTypeID))
                {
                    if (this.UpdateCustomerupdate(DbName, BTypeID, ETypeID, OldAddress, NewAddress, UpdateReason, Person, Mobile, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, btypename, phone, priceType))
                    {
                        flag = true;
                    }
                }
                else if (this.insertdata(DbName, BTypeID, ETypeID, OldAddress, NewAddress, UpdateReason, Person, Mobile, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, btypename, phone, priceType, oldPriceType))
                {
                    flag = true;
                }
                return flag;
            }
            catch
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Returns "new" when this operator already has a staging row for the customer, "Success"
        /// when the field updates touched at least one row, "" when they touched none, or the
        /// exception message on failure. A null Address, Mobile, Person, Phone, Comment, BTypeName
        /// or UserCode fails at its ToString call and ends in the outer catch.
        /// </summary>
        public string fzUploadData(string DbName, string EditionName, string BTypeID_, string LoginID, string Address, string Person, string Mobile, string BTypeName, string Phone, string Comment, string PriceTypeid, string UserCode)
        {
            string str = "";
            string str2 = "";
            try
            {
                string cmdText = "select count(id) from T_B_BusinessHandBook_UpdateBTemp where operatorid='" + EscapeSqlValue(UserCode) + "' and typeid='" + EscapeSqlValue(BTypeID_) + "'";
                DataTable table = SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
                // The count query returns a single cell; int.Parse reads it, so any existing row
                // for this operatorid and typeid stops the method before anything is written.
                if (int.Parse(table.Rows[0][0].ToString()) > 0)
                {
                    return "new";
                }
                // An empty price type falls back to "1" before it is used in either update below.
                if (PriceTypeid == "")
                {
                    PriceTypeid = "1";
                }
                string str4 = "select count(id) from t_b_businesshandbook where typeid= '" + EscapeSqlValue(BTypeID_) + "'";
                DataTable table2 = SQLDBManger.getDbHelper(DbName).Query(str4).Tables[0];
                // A customer already in t_b_businesshandbook gets its PriceType set directly;
                // otherwise the T_R_BType row whose id equals PriceTypeid gets ubtypeid set to
                // this customer id.
                if (int.Parse(table2.Rows[0][0].ToString()) > 0)
                {
                    str2 = "update t_b_businesshandbook set PriceType='" + EscapeSqlValue(PriceTypeid) + "' where typeid='" + EscapeSqlValue(BTypeID_) + "'";
                    SQLDBManger.getDbHelper(DbName).ExecuteSql(str2);
                }
                else
                {
                    str2 = "update T_R_BType set ubtypeid='" + EscapeSqlValue(BTypeID_) + "' where id='" + EscapeSqlValue(PriceTypeid) + "'";
                    SQLDBManger.getDbHelper(DbName).ExecuteSql(str2);
                }
                // Reuses str2 to build a batch of UPDATE statements joined by "; ", one per
                // non-empty field, all keyed on TypeId, so that a blank argument leaves the stored
                // value unchanged.
                str2 = "";
                if (!Address.ToString().Equals(""))
                {
                    str2 = str2 + "update T_B_BusinessHandBook_UpdateBTemp set OldAddress='" + EscapeSqlValue(Address) + "' where TypeId='" + EscapeSqlValue(BTypeID_) + "'; ";
                }
                if (!Mobile.ToString().Equals(""))
                {
                    str2 = str2 + "update T_B_BusinessHandBook_UpdateBTemp set MobileNumber='" + EscapeSqlValue(Mobile) + "' where TypeId='" + EscapeSqlValue(BTypeID_) + "'; ";
                }
                if (!Person.ToString().Equals(""))
                {
                    str2 = str2 + "update T_B_BusinessHandBook_UpdateBTemp set LegalPerson='" + EscapeSqlValue(Person) + "' where TypeId='" + EscapeSqlValue(BTypeID_) + "'; ";
                }
                if (!Phone.ToString().Equals(""))
                {
                    str2 = str2 + "update T_B_BusinessHandBook_UpdateBTemp set Phone='" + EscapeSqlValue(Phone) + "' where TypeId='" + EscapeSqlValue(BTypeID_) + "'; ";
                }
                if (!Comment.ToString().Equals(""))
                {
                    str2 = str2 + "update T_B_BusinessHandBook_UpdateBTemp set Comment='" + EscapeSqlValue(Comment) + "' where TypeId='" + EscapeSqlValue(BTypeID_) + "'; ";
                }
                if (!BTypeName.ToString().Equals(""))
                {
                    str2 = str2 + "update T_B_BusinessHandBook_UpdateBTemp set BTypeName='" + EscapeSqlValue(BTypeName) + "' where TypeId='" + EscapeSqlValue(BTypeID_) + "'; ";
                }
                if (!UserCode.ToString().Equals(""))
                {
                    str2 = str2 + "update T_B_BusinessHandBook_UpdateBTemp set operatorid='" + EscapeSqlValue(UserCode) + "' where TypeId='" + EscapeSqlValue(BTypeID_) + "'; ";
                }
                // The whole batch runs in one ExecuteSql call, and its combined affected count
                // decides "Success".
                int num2 = SQLDBManger.getDbHelper(DbName).ExecuteSql(str2);
                if (num2 > 0)
                {
                    str = "Success";
                }
                // Marks isUpdate with the first cell of the table that sql_table_updatebtype
                // returns for the given conditions. Any error here, such as an empty result where
                // Rows[0] throws, is swallowed and the earlier result is still returned.
                try
                {
                    System.Collections.Generic.Dictionary<string, object> Conditions = new System.Collections.Generic.Dictionary<string, object> {
                        { "filename", "t_b_businesshandbook_update" },
                        { "BillID", "" }
                    };
                    DataTable fromTable = new DataTable();
                    // Copy gives fromTable its own copy of the returned table's rows and schema.
                    fromTable = SQLDBManger.getDbHelper(DbName).sql_table_updatebtype("t_b_businesshandbook", fromTable, Conditions).Copy();
                    str2 = "update T_B_BusinessHandBook_UpdateBTemp set isUpdate='" + EscapeSqlValue(fromTable.Rows[0][0].ToString());
                    str2 = str2 + "' where typeid='" + EscapeSqlValue(BTypeID_) + "'; ";
                    // The affected count of this update is not used in the result.
                    int num3 = SQLDBManger.getDbHelper(DbName).ExecuteSql(str2);
                    return str;
                }
                catch
                {
                    return str;
                }
            }
            catch (Exception exception)
            {
                str = exception.Message;
            }
            return str;
        }

        /// <summary>
        /// Returns the first table of the query result: selected columns of the customer's master
        /// record, at most 50 rows, since LIMIT 0, 50 means offset 0 and count 50.
        /// </summary>
        public DataTable GetData(string DbName, string BTypeID)
        {
            string str2 = "select BTypeArea,LinkMan,Telephone,CommAddr,DataSource,DataPlace,DoorNO,CommName,FeeItem,PayDate,PayPlace,LaterStandard,ExStandard,BType,ActiveDate,OperatorName,OperateDate,RegisterDate,RegType,AddFlag,ExportFlag,LastCheckDate,LineId,ETypeId,CommCode,CancelReason,Longitude,Latitude,Distance,Image1,Image3,EntityType,JYTypeID,PriceType,LegalPerson,MobileNumber,TypeName,Operatorid from t_b_businesshandbook where  TypeId='" + EscapeSqlValue(BTypeID) + "' limit 0, 50";
            return SQLDBManger.getDbHelper(DbName).Query(str2).Tables[0];
        }

        /// <summary>
        /// Adds a row to t_r_coustmerupdate with an empty hostname and uploadstatus 'no', and
        /// returns true when at least one row was inserted.
        /// </summary>
        public bool insertnewbtypeid(string DbName, string Btypeid, string Lodeid, string loginid)
        {
            bool flag = false;
            string cmdText = "insert into t_r_coustmerupdate (ubtypeid,ubserverid,hostname,uploadstatus,loginid) values ('" + EscapeSqlValue(Btypeid) + "','" + EscapeSqlValue(Lodeid) + "','','no','" + EscapeSqlValue(loginid) + "')";
            return (SQLDBManger.getDbHelper(DbName).ExecuteSql(cmdText) > 0);
        }
    }
}
