/*
 * Supplies lookup lists, a product image and voucher queries for a phone-facing report interface,
 * each method building SQL text or a procedure call and running it on the database chosen by
 * DbName through SQLDBManger.getDbHelper(DbName). Most methods return a DataTable that the helper
 * fills; images returns a base64 string and GetIfAudit returns a constant. Several methods pass
 * caller values through SqlText, which doubles single quotes so the value stays inside its SQL
 * literal. Each call creates its own DataTable and command text, so no method depends on another
 * having run first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// MD类接口
    /// </summary>
    partial class PhoneBTypeApTotalReport : ReportPhoneInterface
    {
        #region 基本资料
     
        /// <summary>
        /// 获得产品报价清单
        /// </summary>
        /// <param name="DbName">数据库名称</param>
        /// <param name="PTypeID">产品编码</param>
        /// <param name="BTypeID">客户ID</param>
        /// <param name="STYPEID"></param>
        /// <returns></returns>
        public override DataTable GetPriceTrackOnLine(string DbName, string PTypeID, string BTypeID, string STYPEID)
        {
            //创建一个表格用于装数据
            DataTable dt = new DataTable();
            // PTypeID may carry several product IDs joined by '|'. After quotes are escaped, each
            // '|' becomes ',' and the next line wraps the result in quotes, so "A|B" turns into
            // 'A','B'. A null PTypeID makes SqlText return null, so the Replace call throws.
            PTypeID = SqlText(PTypeID).Replace("|", "','");
            PTypeID = "'" + PTypeID + "'";
            // The five pieces are joined in order at the concat below; with BTypeID "C01" and
            // PTypeID "A|B" the command reads EXEC p_GetPriceTrackOnLine 'C01','A','B',@STypeID;
            string[] SQLSelect = new string[5];
            SQLSelect[0] = "EXEC p_GetPriceTrackOnLine '";
            SQLSelect[1] = SqlText(BTypeID);//客户ID
            SQLSelect[2] = "',";
            SQLSelect[3] = PTypeID;//产品ID 
            SQLSelect[4] = ",@STypeID;";
            string cmdText = string.Concat(SQLSelect);

            // The helper runs the command text, fills dt with the rows and returns that table to
            // the caller.
            return SQLDBManger.getDbHelper(DbName).sql_table(cmdText.ToString(), dt);
        }      
    

        /// <summary>
        /// 获取是否走销售审核流程
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="ETypeID_"></param>
        /// <returns></returns>
        public override bool GetIfAudit(string DbName,string ETypeID_)
        {
            // Every call returns true, whatever DbName and ETypeID_ hold.
            return true;
            
        }


        /// <summary>
        /// 获取产品图片
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="ptypeid"></param>
        /// <returns></returns>
        public override string images(string DbName, string ptypeid)
        {
            // The product ID is escaped with SqlText before it is placed between the quotes of the
            // WHERE literal.
            string data = "";
            data = "select Imagedata from ba_images where PTypeID = '" + SqlText(ptypeid) + "' ";
            //创建一个表格用于获取产品图片数据
            DataTable ProductImage = new DataTable();
            string base64 = "";
            // Any exception from the query is caught and dropped, so a failed query leaves
            // ProductImage empty and the method returns "" just as when the product has no image.
            try
            {
                var result = SQLDBManger.getDbHelper(DbName).sql_table(data, ProductImage);
            }
            catch (Exception)
            {
            }
 
            // Only the first matching row is used when a product has several images.
            if (ProductImage.Rows.Count > 0)
            {
                // The cast expects Imagedata to hold a byte array; a DBNull value in that column
                // would make the cast throw InvalidCastException.
                byte[] binaryData = (byte[])(ProductImage.Rows[0]["Imagedata"]);

                // The bytes are encoded as standard base64 text, for example the three bytes 1, 2,
                // 3 become "AQID".
                base64 = Convert.ToBase64String(binaryData);
                return base64;

            }
            else
            {
                return "";
            }
        }



        /// <summary>
        /// 获取经销商车源查询类型
        /// </summary>
        /// <param name="DbName">数据库名称</param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetCYListDealers(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            string sql = "";
            // The procedure is called with no arguments, so the returned list depends only on the
            // database named by DbName.
            sql = "EXEC p_ErpFZYaoHuo00003";

            return SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);
        }

        /// <summary>
        /// 车源-规格组查询
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetSizeGroupRelationCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();

            StringBuilder strSql = new StringBuilder();
            // As with the dealer list, the procedure runs without arguments and the result depends
            // only on DbName.
            strSql.Append(" exec p_ErpFZYaoHuo00002_1 ");
           

            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }


        /// <summary>
        /// 车型配置查询
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetSizeGroupCYList(string DbName, string strWhere)
        {
            //创建一个表格用于装数据
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            // strWhere is appended as given after the opening quote, without SqlText, so the
            // caller's text forms the rest of the WHERE clause; for example G01' yields
            // PropGroupID ='G01'. Aliasing to FieldCode and FieldName gives every property list
            // the same two-column shape.
            strSql.Append(" Select PropUCode as FieldCode,PropTypeName as FieldName from ba_PropType Where PropGroupID ='" + strWhere);

            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 获取颜色查询类型
        /// </summary>
        /// <param name="DbName">数据库名称</param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetColorCYList(string DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            //创建一个表格用于装数据
            DataTable dt = new DataTable();
            // The statement is the same as in GetSizeGroupCYList, so which property list comes
            // back depends only on the group ID the caller puts in strWhere.
            strSql.Append(" Select PropUCode as FieldCode,PropTypeName as FieldName from ba_PropType Where PropGroupID ='" + strWhere);

            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 获车辆车型配置码查询类型
        /// </summary>
        /// <param name="DbName">数据库名称</param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetSIZECYList(string DbName, string strWhere)
        {
            //创建一个表格用于装数据
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            // Same statement again; only the group ID in strWhere tells this list apart from the
            // color and size-group lists.
            strSql.Append(" Select PropUCode as FieldCode,PropTypeName as FieldName from ba_PropType Where PropGroupID ='" + strWhere);

            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 产品规格条码（一物多码）查询
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetPTypeBarCodeCYList(string DbName, string strWhere)
        {
            //创建一个表格用于装数据
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            // The barcode fills both FieldCode and FieldName so the result matches the two-column
            // lookup shape, with the product ID and both size columns added.
            strSql.Append("Select a.PBarCode as FieldCode,");
            strSql.Append("a.PBarCode as FieldName,");
            strSql.Append("a.ptypeid,a.size1,a.size2 ");
            strSql.Append("from ba_PTypeBarCode a ");
            // strWhere follows the opening quote as given, as in the property lists, so the
            // caller's text must complete the product ID literal.
            strSql.Append("Where PtypeID = '" + strWhere);
            
            

            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 产品单位查询
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public override DataTable GetPTypeUnitCYList(string DbName, string strWhere)
        {
            //创建一个表格用于装数据
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            // The unit filter is escaped and passed as one quoted argument, so a value such as a'1
            // is sent as 'a''1'.
            strSql.Append("exec " + "p_ErpFZYaoHuo00006" + " '" + SqlText(strWhere) + "' ");
      
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }
        #endregion
   
        /// <summary>
        /// 查询金蝶的收入凭证
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="Vchcode"></param>
        /// <returns></returns>
        public override DataTable GetFZFZGetBillCourseDetail(string DbName, string Vchcode)
        {
            //创建一个表格用于装
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            // The leading block comment is part of the SQL text sent to the server, placed ahead
            // of the select list.
            strSql.Append("/* Dialect=SQLServer */select ");
            strSql.Append("vchcode ,FItemID ");
            strSql.Append(",FAccountDate ,FCreditAmount ");
            strSql.Append(",FDebitAmount ,FACCONTNAME ");
            strSql.Append(",FEXPLANATION ,FSupplierNo ");
            strSql.Append(",FFsupplierName ,FPayMoney ");
            strSql.Append(",FXHPayMoney ,FsaleMan ");
            strSql.Append(",FBillTypeID ,FBillNo ");
            strSql.Append(",FDate ");
            strSql.Append(",FGroup ");
            strSql.Append(",FCommitID ");
            strSql.Append(",FOutID ");
            strSql.Append(",FClosedID ");
            strSql.Append(",FAccountBook ");
            strSql.Append(",FAccountBookDefine ");
            strSql.Append(",FACCTBOOKDESC ");
            strSql.Append(",FOrgName ");
            strSql.Append(",FAttachmentNum ");
            strSql.Append(",FAMOUNTFOR ");
            strSql.Append(",FCURRENCYID ");
            strSql.Append(",FITEMNUMBER ");
            strSql.Append(",FCODE ");
            strSql.Append(",FNUMBER ");
            strSql.Append(",FDETAIL ");
            strSql.Append(",FCompanyNo ");
            strSql.Append(",FCompanyName ");
            // Rows are limited to the one voucher code given; SqlText keeps any quote in the code
            // inside the literal.
            strSql.Append(" From  v_GetFZHXCourse WHERE vchcode ='" + SqlText(Vchcode) + "'");
         
            // The view's rows for that voucher are returned in the columns listed above, in that
            // order.
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 查询凭证中心
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="BeginDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="State"></param>
        /// <param name="EtypeID_"></param>
        /// <param name="BillCode"></param>
        /// <param name="KtypeID_"></param>
        /// <param name="KtypeID2_"></param>
        /// <param name="PtypeID_"></param>
        /// <param name="SaveBeginDate"></param>
        /// <param name="SaveEnddate"></param>
        /// <param name="LoginID"></param>
        /// <param name="StypeID_"></param>
        /// <returns></returns>
        public override DataTable GetFZFZGetBillCourse(string DbName, string BeginDate, string EndDate, string State, string EtypeID_, string BillCode, string KtypeID_, string KtypeID2_, string PtypeID_, string SaveBeginDate, string SaveEnddate, string LoginID, string StypeID_)
        {
            //创建一个表格用于装数据
            DataTable dt = new DataTable();
            StringBuilder Sql_Select = new StringBuilder();
            string str_GetOutBusinessDetail = "";
            string strSqlWhere = "";
            // Each filter with non-blank text appends one " and ..." clause to strSqlWhere; a
            // blank or whitespace-only value adds nothing, and a null value makes Trim throw.
            if(BeginDate.Trim().Length > 0)
            {
                // Style 121 with varchar(10) keeps only the yyyy-mm-dd part, so times of day are
                // ignored and text order matches date order for the comparison.
                strSqlWhere = strSqlWhere + " and convert(varchar(10),a.FDate,121) >= convert(varchar(10),'" + BeginDate + "',121) ";
                                               
            }
            if(EndDate.Trim().Length > 0)
            {
                strSqlWhere = strSqlWhere + " and convert(varchar(10),a.FDate,121) <= convert(varchar(10),'" + EndDate + "',121) ";
            }

            //制单日期
            if (SaveBeginDate.Trim().Length > 0)
            {
                strSqlWhere = strSqlWhere + " and convert(varchar(10),a.SaveDate,121) >= convert(varchar(10),FSaveBeginDate,121) ";

            }
            if (SaveEnddate.Trim().Length > 0)
            {
                strSqlWhere = strSqlWhere + " and convert(varchar(10),a.SaveDate,121) <= convert(varchar(10),FSaveEnddate,121) ";
            }

            if (EtypeID_.Trim().Length > 0)
            {
                // The like pattern wraps the value in % signs, so any record whose supplier number
                // contains the text matches, not just an exact one.
                strSqlWhere = strSqlWhere + " and a.FSupplierNo like '%" + EtypeID_ + "%' ";
            }

            if (BillCode.Trim().Length > 0)
            {
                // Bill numbers are matched the same way, by any occurrence of the given text.
                strSqlWhere = strSqlWhere + " and FBillNo like '%" + BillCode + "%' ";
            }

            if (KtypeID_.Trim().Length > 0)
            {
                // Company numbers use the same contains-match as the supplier filter.
                strSqlWhere = strSqlWhere + " and a.FCompanyNo like '%" + KtypeID_ + "%' ";
            }

            if (KtypeID2_.Trim().Length > 0)
            {
                strSqlWhere = strSqlWhere + " and a.FAccountBookDefine like '%" + KtypeID2_ + "%' ";
            }

            if (KtypeID2_.Trim().Length > 0)
            {
                strSqlWhere = strSqlWhere + " and a.FACCONTNAME like '%" + KtypeID2_ + "%' ";
            }

            //岗位id
            Dictionary<string, object> parem = new Dictionary<string, object>();
            // parem holds the arguments handed to sql_table_erpfzyaohuo together with the
            // procedure name; every value is a string, and some, such as FSupplierNo, hold SQL
            // literal text like '' rather than a plain value.
            parem["GwId"] = "'GwLJ0005','Gw20191105000338','Gw20191105000340','Gw20191105000389','Gw20191105000379','Gw20191105000371','Gw20191105000399','Gw20191105000400','Gw20191105000401','Gw20191105000415','Gw20191105000406','Gw20191105000416','Gw20191123000002'";
            parem["FSupplierNo"] = "''";
            parem["BeginDate"] = BeginDate;
            parem["EndDate"] = EndDate;
            parem["FStype"] = StypeID_;
            parem["KtypeID_"] = KtypeID_;
            parem["PBrid"] = "";
            parem["State"] = State;
            parem["PtypeID_"] = PtypeID_;
            parem["EtypeID_"] = EtypeID_;
            parem["Size"] = "";
            parem["PSort"] = "";
            parem["BillCode"] = BillCode;
            parem["Remark"] = "";
            parem["RKsheetid"] = "";
            parem["KtypeID2_"] = "";
            parem["Reserve1"] = "";
            parem["Reserve2"] = "";
            parem["Reserve3"] = "";
            parem["Reserve4"] = "";
            parem["FCurrencyID"] = "''";
            parem["FEntryID"] = "";
            parem["FSourceInterID"] = "''";
            // PageIndex is fixed at "0" and PageSize is empty, whatever the caller asks for.
            parem["PageIndex"] = "0";
            parem["PageSize"] = "";
            // Of the entry-date bounds, only SaveBeginDate is placed in parem; SaveEnddate is not
            // added.
            parem["SaveBeginDate"] = SaveBeginDate;
            parem["Rksheetid1"] = "LoginID";
            parem["FacctBook"] = "";
            //调用接口获取数据
            return SQLDBManger.getDbHelper(DbName).sql_table_erpfzyaohuo("p_ErpFZYaoHuo00005",dt, parem); 

        }

        /// <summary>
        /// 转义SQL文本中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Every single quote is doubled, so "a'b" becomes "a''b" and stays one SQL literal; a
            // null value is returned as null rather than an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
