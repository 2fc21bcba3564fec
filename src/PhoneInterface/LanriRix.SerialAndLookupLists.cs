/*
 * Answers the phone interface's requests for serial numbers, price tracking, audit lists, product
 * images and lookup lists, each against one database. Each override gets its helper from
 * DBManager.SQLDBManger.getDbHelper(DbName) and returns a DataTable or a string. Serial and audit
 * lookups mostly call stored procedures through RunProcedure with SqlParameter arrays. Stock,
 * tracking, image and list queries are built as text, with caller values joined in, and run
 * through sql_table or Query. The methods share no fields, so they can be called in any order.
 */
using System;
using System.Linq;
using System.Text;
using System.Data ;
using System.Data.SqlClient;
using DBUtility;

namespace DBUtility.PhoneInterface
{
    public partial class LanriRix : BasePhoneInterface
    {
        /// <summary>
        /// IsBusiness picks the procedure: "10" runs usp_getPHSerial, "9" runs usp_getSalveSerial
        /// with parameters chosen by BillType, and any other value returns the new empty table.
        /// </summary>
        public override DataTable GetSerialBill(string DbName, string STypeID_, string BillNumberId, string BillType, string IsBusiness, string PtypeId)
        {
            DataTable dt = new DataTable();
            string strBusiness = IsBusiness;

            if (strBusiness == "10")
            {
                SqlParameter[] Paras ={
                                          new SqlParameter("@FNumber", BillNumberId),
                                          new SqlParameter("@PtypeId", PtypeId),
                                          };

                // RunProcedure is given dt and its return value is assigned back, so the caller
                // receives whatever table the helper hands out.
                dt = DBManager.SQLDBManger.getDbHelper(DbName).RunProcedure("usp_getPHSerial", Paras, dt);
            }
            else if (strBusiness == "9")
            {
                string strWhere = "";
                SqlParameter[] Paras = null;
                // BTS and BTC send only bill number and product id; BTJ and BTB add @IBusinessType
                // 7, and BTW adds 8.
                if (BillType == "BTS" || BillType == "BTC")
                {
                    Paras = new SqlParameter[] {
                                          new SqlParameter("@FNumber", BillNumberId),
                                          new SqlParameter("@PtypeId", PtypeId),
                                          };
                }
                else if (BillType == "BTJ" || BillType == "BTB")
                {
                    Paras = new SqlParameter[] {
                                          new SqlParameter("@FNumber", BillNumberId),
                                          new SqlParameter("@PtypeId", PtypeId),
                                          new SqlParameter("@IBusinessType", 7),
                                          };
                }
                else if (BillType == "BTW")
                {
                    Paras = new SqlParameter[] {
                                          new SqlParameter("@FNumber", BillNumberId),
                                          new SqlParameter("@PtypeId", PtypeId),
                                          new SqlParameter("@IBusinessType", 8),
                                          };
                }
                // A BillType outside the five codes leaves Paras null, so strWhere, which no
                // branch fills, is passed to sql_table as SQL text; its return is not assigned, so
                // the dt created above is returned.
                if (Paras != null)
                {
                    dt = DBManager.SQLDBManger.getDbHelper(DbName).RunProcedure("usp_getSalveSerial", Paras, dt);
                }
                else
                {
                    DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strWhere.ToString(), dt);
                }
            }
            return dt;
        }

        public override System.Data.DataTable GetSerialStock(string DbName, string STypeID_, string KtypeId, string PtypeId)
        {
            DataTable dt = new DataTable();
            string strWhere = "";

            //判断仓库不为空
            if (KtypeId != "")
            {
                // Only the empty string skips a clause; string.Concat treats null as empty, so a
                // null id still appends "  and b.FOrgID=" with nothing after it.
                strWhere = string.Concat(strWhere, "  and b.FOrgID=", KtypeId, "");
            }
            //判断批次不为空
            if (STypeID_ != "")
            {
                strWhere = string.Concat(strWhere, "  and b.FSTypeID=", STypeID_, "");
            }

            string strSql = "";
            strSql = string.Concat("exec usp_getLSSNumber @ptypeId=", PtypeId, "}3", strWhere);
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// The serial is placed unquoted into the exec text, followed by "}3", and sql_table's
        /// table is returned.
        /// </summary>
        public override System.Data.DataTable GetSerialTrackOnLine(string DbName, string STypeID_, string PTypeSerial)
        {
            DataTable dt = new DataTable();
            string strSql = "";
            strSql = string.Concat("exec usp_getSSNumber @serialNumber=", PTypeSerial, "}3");
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        public override System.Data.DataTable GetSerial(string DbName, string STypeID_, string KtypeId, string Serial)
        {
         
                    // The cast to object makes the SqlParameter(string, object) overload take 0 as
                    // a value; a bare literal 0 would bind to the SqlDbType overload instead.
                    SqlParameter[] Paras ={
                                              new SqlParameter("@FSerial", Serial),
                                              new SqlParameter("@ktypeId", KtypeId),
                                              new SqlParameter("@loginType", (object)0),
                                              };
                DataTable dt = new DataTable();
                return DBManager.SQLDBManger.getDbHelper(DbName).RunProcedure("usp_getSSerial", Paras, dt);
            }

        public override System.Data.DataTable GetPriceTrackOnLine(string DbName, string PTypeID, string BTypeID, string STYPEID)
        {
            StringBuilder strSql = new StringBuilder();

            DataTable dt = new DataTable();

            string STrackWhere = "";
            string BTrackWhere = "";
            //商品内码
            if (PTypeID.Trim().ToString() != "")
            {
                try
                {
                    string[] P_ID = PTypeID.Split(',');
                    // One element means no ASCII comma: "3" gives " and t3.FPTypeID=3", while
                    // "3,4" gives " and t3.FPTypeID in(3,4)".
                    if (P_ID.Length == 1)
                    {
                        STrackWhere = string.Concat(" and t3.FPTypeID=", PTypeID, "");
                        BTrackWhere = string.Concat(" and t14.FPTypeID=", PTypeID, "");
                    }
                    else
                    {
                        STrackWhere = string.Concat(" and t3.FPTypeID in(", PTypeID, ")");
                        BTrackWhere = string.Concat(" and t14.FPTypeID in(", PTypeID, ")");
                    }

                    // Only clauses holding an ASCII comma get rewritten: single quotes doubled,
                    // double quotes turned into single quotes, full-width commas turned into ASCII
                    // commas.
                    if (STrackWhere.Contains(','))
                    {
                        STrackWhere = STrackWhere.Replace("'", "''").Replace("\"", "'").Replace("，", ",");
                        BTrackWhere = BTrackWhere.Replace("'", "''").Replace("\"", "'").Replace("，", ",");
                    }

                }
                catch
                {
                    // If anything in the try block throws, the plain equality clauses are used
                    // instead.
                    STrackWhere = string.Concat(" and t3.FPTypeID=", PTypeID, "");
                    BTrackWhere = string.Concat(" and t14.FPTypeID=", PTypeID, "");
                }
            }
            //客户内码
            if (BTypeID.Trim().ToString() != "")
            {
                // The customer id is appended to STrackWhere only; BTrackWhere keeps just the
                // product clause.
                STrackWhere = string.Concat(STrackWhere, "  and t2.FBrandID=", BTypeID, "");
            }
            // Replaces the builder from the start of the method, so the command starts from empty.
            strSql = new StringBuilder();
            strSql.Append(string.Concat("exec usp_getPDFBrand @STrackWhere=", BTypeID, ",@btrackwhere="));
            strSql.Append(" @dateType=1,");
            strSql.Append(" @FType=0,");
            strSql.Append(" @isAuditing=1,");
            strSql.Append(" @FSetAuditing=2");

            // Query returns a DataSet; only its first result table is handed back.
            return DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
        }

        public override System.Data.DataTable IsNoApproved(string DbName, string STypeID_,string editionname, string OperatorId, 
            string StartDate, string EndDate, string BillCode, string BillTypeID,string Comment,string AudState)
        {
            DataTable dt = new DataTable();
            // "全部" (all) is sent as an empty @FSetAuditing; any other state passes through
            // unchanged.
            if (AudState=="全部")
            {
                AudState = "";
            }
            //指定审核人
            SqlParameter[] Paras ={
                                      new SqlParameter("@Operator", "auditor01"),
                                      new SqlParameter("@Pwd", ""),
                                      new SqlParameter("@Userid", OperatorId),
                                      new SqlParameter("@EditionName", "全部"),
                                      new SqlParameter("@FSetAuditing", AudState), 
                                      new SqlParameter("@FBillCode", BillCode), 
                                      };
            dt = DBManager.SQLDBManger.getDbHelper(DbName).RunProcedure("usp_AuditingFSetAuditing", Paras, dt);
            return dt;
        }

        public override bool GetIfAudit(string DbName, string ETypeID_)
        {
            // Returns true for every database and operator without querying anything.
            return true;
        }

        /// <summary>
        /// 获取图片信息
        /// </summary>
        /// <param name="DbName">数据库名</param>
        /// <param name="ptypeid">商品内码</param>
        public override string images(string DbName, string ptypeid)
        {
            string strSql = "";
            // The product id goes unquoted into the exec text, followed by "}3".
            strSql = string.Concat("exec usp_phpic @FItemID=", ptypeid, "}3");
            DataTable dt = new DataTable();

            string imgDatastr = "";
            // Any exception from the query is swallowed, leaving dt empty, so a failed query and a
            // product without a picture both end in "noImage".
            try
            {
                DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql, dt);
            }
            catch (Exception)
            {
            }

            if (dt.Rows.Count > 0)
            {
                // Only the first row's FData is used; a DBNull value there makes the byte[] cast
                // throw InvalidCastException.
                byte[] imgData = (byte[])dt.Rows[0]["FData"];

                // The bytes are returned as Base64 text so they can travel as a string; "noImage"
                // is the sentinel for the empty case.
                imgDatastr = Convert.ToBase64String(imgData);
                return imgDatastr;
            }
            else
            {
                return "noImage";
            }
        }

        public override DataTable GetCYListDealers(string DbName, string strWhere)
        {
            string strSql = "";
            // strWhere is not applied; every t_User row is returned with these columns, the same
            // query GetFeiYongCYList runs.
            strSql = "SELECT FUserID, FEmpID, FName, FGender, FOperatorID, FContact, FTel, FMobile, FBirthday, FEmail, FAddress, FDescription, FChecked, FClose, FRemark, FHandset FROM t_User";
            DataTable dt = new DataTable();
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        public override DataTable GetGoodsstocksCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            // Returns only the FPTypeID column of inventory rows whose FPTypeID is above zero,
            // with duplicates kept.
            strSql.Append("select FPTypeID from ICInventoryQR where FPTypeID > 0  ");
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        public override DataTable GetBelratorVipCardTypeCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            string strSql = "";
            // Card types come back ordered by FItemID, and strWhere is not applied.
            strSql = "SELECT [FItemID],[FNumber],[Fname],[FType] FROM [t_VipCardType] order by FItemID";
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        public override DataTable GetBelratorVipCardInfoCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            string strSql = "";
            // Rows are ordered by FID, which SQL Server allows even though FID is not in the
            // select list.
            strSql = "SELECT [FNumber],[FEmpID],[FVipCardTypeID],[FCreateDate],[FLastDate],[FBirthday]"
                        +",[FIntegration],[FBalance],[FDiscount],[FPassWord],[FWebPassWord],[FEMail],[FAddress]"
                        +",[FContactPhone],[FCellPhone],[FIDCard],[FSex],[FRecommendedBy],[FDescription],[FCoordinate],[FPointRate]"
                        +",[FClose],[FLocked],[FCurrencyID],[FBuyLimit],[FSalesmanID]"
                        +" FROM [t_VIPCard] order by FID";
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        public override DataTable GetFeiYongCYList(string DbName, string strWhere)
        {
            string strSql = "";
            DataTable dt = new DataTable();
            // Same t_User column list as GetCYListDealers, again without strWhere.
            strSql = "SELECT FUserID, FEmpID, FName, FGender, FOperatorID, FContact, FTel, FMobile, FBirthday, FEmail, FAddress, FDescription, FChecked, FClose, FRemark, FHandset FROM t_User";
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        public override DataTable GetATypeCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            string strSql = "";
            // strWhere follows the table name directly, so it must be empty or begin with its own
            // WHERE clause.
            strSql = string.Concat("SELECT ATypeID from SysAccountingInfo ", strWhere, "");
            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }


        /// <summary>
        /// 商品条码
        /// </summary>
        public override System.Data.DataTable GetPTypeBarCodeCYList(string DbName, string strWhere)
        {


            DataTable dt = new DataTable();
            StringBuilder strSql = new StringBuilder();
            // "WHERE 1=1" lets callers pass strWhere as a run of " and ..." clauses or as empty.
            // WITH(NOLOCK) reads without shared locks, so rows from uncommitted transactions can
            // appear.
            strSql.Append(string.Concat("SELECT * FROM View_PTypeBarCode WITH(NOLOCK) WHERE 1=1 ", strWhere, "  "));

            return DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }
    }
}
