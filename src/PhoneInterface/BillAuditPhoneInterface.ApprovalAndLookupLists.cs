/*
 * Serves phone-client requests for price history, pending-approval lists and master-data lists by
 * building SQL text and running it through the helper returned by SQLDBManger.getDbHelper(DbName).
 * Most methods build one query and return the result of sql_table or Query. IsNoApproved instead
 * runs a stored procedure and then issues several follow-up queries per returned row to fill in
 * added columns. Most caller values placed inside quoted literals pass through EscapeSqlLiteral,
 * which doubles single quotes. The strWhere arguments are appended as raw SQL text. No state is
 * shared between calls.
 */
using DBUtility.DBManager;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DBUtility.PhoneInterface
{
    internal partial class BillAuditPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Returns Event and MobilePrice pairs from Products_API_MultiValue for every product
        /// sharing a FileID with the given PTypeID values, limited to a single account month.
        /// STYPEID is not read.
        /// </summary>
        public override DataTable GetPriceTrackOnLine(string DbName, string PTypeID, string BTypeID, string STYPEID)
        {
            #region final
            StringBuilder strSql1 = new StringBuilder();
            // This empty table is also the result when no PTypeID is given, so callers get a table
            // with no columns rather than null.
            DataTable Taobaoata = new DataTable();
            string Join = "";

            // PTypeID must not be null, because Trim is called on it. A blank or empty value
            // leaves Join empty, and the method returns at 47 without querying.
            if (!string.IsNullOrEmpty(PTypeID.Trim().ToString()))
            {
                try
                {
                    // Splits on commas. "A1" yields one item and an equality test. "A1,B2" yields
                    // two items and IN ('A1','B2'). The single-item branch uses PTypeID untrimmed,
                    // while ToSqlLiteralList trims each item.
                    string[] PTypeIDCY = PTypeID.Split(',');
                    if (PTypeIDCY.Length == 1)
                    {
                        // The inner subquery's parenthesis is left open on purpose. It is closed,
                        // together with the outer IN, by the "))" appended at 60, so any BTypeID
                        // filter from 52 lands inside the FileID subquery.
                        Join = string.Format(@"select PTypeID from Products_API where FileID in ( select FileID from Products_API where PTypeID='{0}'"
                            , EscapeSqlLiteral(PTypeID)
                            );
                    }
                    else
                    {
                        Join = string.Format(@"select PTypeID from Products_API where FileID in ( select FileID from Products_API where PTypeID in ({0})"
                            , ToSqlLiteralList(PTypeIDCY)
                            );
                    }
                }
                catch
                {
                    // Falls back to treating the whole PTypeID as one literal.
                    Join = string.Format(@"select PTypeID from Products_API where FileID in ( select FileID from Products_API where PTypeID='{0}'"
                        , EscapeSqlLiteral(PTypeID)
                        );
                }
            }

            if (string.IsNullOrEmpty(Join))
            {
                return Taobaoata;
            }

            // BTypeID must also be non-null for the same Trim reason. When it is present, it
            // narrows which rows supply the FileIDs.
            if (!string.IsNullOrEmpty(BTypeID.Trim().ToString()))
            {
                Join += string.Format(@" and BTypeID = '{0}'", EscapeSqlLiteral(BTypeID));
            }

            strSql1 = new StringBuilder();
            strSql1.Append(@"select api.SETime as Event,api.SEValues as MobilePrice from Products_API_MultiValue api with (nolock) 
        left join Products_API pa with (nolock) on pa.PTypeID = api.PTypeID
        ");
            // Join is concatenated here without further escaping. Its parts were already escaped
            // where they were built.
            strSql1.Append(@"where  api.PTypeID in (" + Join);
            // The month is the latest System_AccountMonth row with PeriodType = 1 whose AMonth is
            // at most the current year-month. CONVERT style 112 gives yyyyMMdd, and varchar(6)
            // keeps only the yyyyMM part. AMonth is unqualified, so it resolves against whichever
            // joined table has that column.
            strSql1.Append(@")) and api.SEName = 'MobilePrice' and AMonth =(Select Top 1 AMonth FROM System_AccountMonth where AMonth <= LEFT(CONVERT(varchar(6), getdate(), 112),6) and PeriodType = 1 Order by AMonth Desc)
");
            #endregion

            return SQLDBManger.getDbHelper(DbName).sql_table(strSql1.ToString(), Taobaoata);
        }

        /// <summary>
        /// 获取提交人单据以及提交单据类型下所有的业务员和单据类型
        /// </summary>
        /// <param name="DbName">开启DB名字</param>
        /// <param name="STypeID_">公司开启门店隔离</param>
        /// <param name="billtypeid">单据类型</param>
        /// <returns></returns>
        public override DataTable GetBillDateorPerson(string DbName, string STypeID_, string billtypeid, string Etypeid, string Billid)
        {
            DataTable table = new DataTable();

            // Maps the incoming bill type: 110 becomes 601, 432 becomes 626, and 601 or 626 become
            // 1. The values 305, 335, 611 and 614 stay unchanged. Anything else, including null
            // (static string.Equals accepts null), becomes 38.
            if (string.Equals(billtypeid, "110"))
            {
                billtypeid = "601";
            }
            else if (string.Equals(billtypeid, "432"))
            {
                billtypeid = "626";
            }
            else if (string.Equals(billtypeid, "601") || string.Equals(billtypeid, "626"))
            {
                billtypeid = "1";
            }
            else if (string.Equals(billtypeid, "305"))
            {
                billtypeid = "305";
            }
            else if (string.Equals(billtypeid, "335"))
            {
                billtypeid = "335";
            }
            else if (string.Equals(billtypeid, "611"))
            {
                billtypeid = "611";
            }
            else if (string.Equals(billtypeid, "614"))
            {
                billtypeid = "614";
            }
            else
            {
                billtypeid = "38";
            }

            // Etypeid is compared against the BillType column. The mapped id appears twice in the
            // IN list, so the list acts as a single equality. billtypeid is not escaped, but it
            // can only be one of the fixed values chosen above. STypeID_ and Billid are not read.
            string[] strArr = { "SELECT * FROM wh_BillPersonSetUp wbs where wbs.BillType = '", EscapeSqlLiteral(Etypeid), "' AND wbs.BillTypeID IN ('", billtypeid, "','", billtypeid, "')" };
            string strSql = String.Concat(strArr);
            // Only the first table of the returned DataSet is used.
            table = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
            return table;
        }

        /// <summary>
        /// 获取提交单据以及审核状态都和这个条件相符的时间以及业务员（未审核的单据）
        /// </summary>
        /// <returns></returns>
        public override DataTable IsNoApproved(string DbName, string STypeID_, string editionname, string OperatorId,
                                               string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string AudState)
        {
            DataTable dtPrice = new DataTable();

            // Any AudState other than exactly "1", including null or "2", is normalised to "0"
            // before it is passed to the procedure.
            if (string.Equals(AudState, "1"))//审核状态 已经审核
            {
                AudState = "1";
            }
            else//未审核
            {
                AudState = "0";
            }
            SqlParameter[] prams;

            // Only StartDate, EndDate, OperatorId and AudState come from the caller; the other
            // procedure parameters are fixed values. STypeID_, editionname, BillCode, BillTypeID
            // and Comment are not read.
            prams = new SqlParameter[]
            {
                new SqlParameter("@S_STypeID",     "1"),
                new SqlParameter("@BillDateC",      "zz"),
                new SqlParameter("@BillDateD",      "zz"),
                new SqlParameter("@BillDatefromC",  StartDate),
                new SqlParameter("@BillDatetoD",    EndDate),
                new SqlParameter("@Buserid",        OperatorId),
                new SqlParameter("@AuditState",     AudState),
                new SqlParameter("@AuditIDC",       "1"),
                new SqlParameter("@BillHoursto",    "1"),
                new SqlParameter("@BillCodeC",      "线索"),
                new SqlParameter("@AuditID",        "1"),
                new SqlParameter("@C_MiscisCon",    ""),

            };
            dtPrice = SQLDBManger.getDbHelper(DbName).RunProcedure("p_Get_PendingList", prams, dtPrice);
            // Ensures the three string columns exist so the assignments by name further down
            // cannot fail on a result set that lacks them. ApproveETypeID is added but is not
            // filled in this method.
            if (!dtPrice.Columns.Contains("ETypeID"))
            {
                DataColumn dcOut = dtPrice.Columns.Add("ETypeID", typeof(System.String));
            }
            if (!dtPrice.Columns.Contains("AuthorETypeID"))
            {
                DataColumn dcOut = dtPrice.Columns.Add("AuthorETypeID", typeof(System.String));
            }
            if (!dtPrice.Columns.Contains("ApproveETypeID"))
            {
                DataColumn dcOut = dtPrice.Columns.Add("ApproveETypeID", typeof(System.String));
            }
            if (dtPrice.Rows.Count > 0)
            {
                // Only the first 100 procedure rows are enriched; later rows keep the added
                // columns empty. Each enriched row costs three to five extra queries.
                for (int i = 0; i < dtPrice.Rows.Count && i < 100; i++)
                {
                    // Three lookups on PublicCheckOperateLog by this row's MasterID. The first
                    // gets rows with AuditIDC 'zData_Vouch'. The second gets rows with any of
                    // three other AuditIDC values. The third gets rows with AuditState above zero.
                    string spldval = string.Format(@"select AuditState from  PublicCheckOperateLog pcol where pcol.MasterID = '{0}' and  AuditIDC = 'zData_Vouch'", EscapeSqlLiteral(dtPrice.Rows[i]["MasterID"].ToString()));

                    DataTable TableWhichHasProcessing = SQLDBManger.getDbHelper(DbName).Query(spldval).Tables[0];

                    string strs = string.Format(@"Select AuditState from PublicCheckOperateLog where MasterID='{0}' and (AuditIDC='Bdatacy' or AuditIDC='MM_XSRK1' or AuditIDC='BusData')  ", EscapeSqlLiteral(dtPrice.Rows[i]["MasterID"].ToString()));

                    DataTable Tablereal = SQLDBManger.getDbHelper(DbName).Query(strs).Tables[0];

                    string strPending = string.Format(@"Select AuditState from PublicCheckOperateLog where MasterID='{0}' and AuditState>0", EscapeSqlLiteral(dtPrice.Rows[i]["MasterID"].ToString()));

                    DataTable TablePending = SQLDBManger.getDbHelper(DbName).Query(strPending).Tables[0];

                    string CheckOperate = "";

                    // If the second lookup found rows, its first AuditState is compared with the
                    // number of zData_Vouch rows. For example, an AuditState of 2 with two
                    // zData_Vouch rows gives the fixed marker text. Otherwise the step-setting
                    // lookup runs. If only the pending lookup found rows, the step-setting lookup
                    // also runs. If neither found rows, CheckOperate stays empty.
                    if (Tablereal.Rows.Count > 0)
                    {
                        // The first AuditState value must be integer text, otherwise int.Parse
                        // throws and the whole call fails.
                        if (int.Parse(Tablereal.Rows[0]["AuditState"].ToString()) == TableWhichHasProcessing.Rows.Count)
                        {
                            CheckOperate = "是";
                        }
                        else
                        {
                            // Reads the first column of the first row from
                            // PublicCheckStepSettingBIll joined to Users, where both CheckStepNo
                            // and MasterID equal this row's MasterID. The CheckStepNo value sits
                            // outside quotes.
                            string[] spl = { "SELECT PublicCheckStepSettingBIll.UsersID from PublicCheckStepSettingBIll with(nolock) left join Users with (nolock) on Users.UsersID=PublicCheckStepSettingBIll.UsersID where CheckStepNo=", EscapeSqlLiteral(dtPrice.Rows[i]["MasterID"].ToString()), " and BillTypeID=@BillTypeID and (STypeID is null or STypeID=@STypeID) and (EmployeeID is null or EmployeeID=Users.ID) and (OldAmount <= @BillSumMny) and MasterID='", EscapeSqlLiteral(dtPrice.Rows[i]["MasterID"].ToString()), "'" };
                            string sps = string.Concat(spl);

                            DataTable spl_table = SQLDBManger.getDbHelper(DbName).Query(sps).Tables[0];

                            if (spl_table.Rows.Count > 0)
                            {
                                CheckOperate = spl_table.Rows[0][0].ToString();
                            }
                            else
                            {
                                // When no step setting matches, a fixed text marker is stored
                                // instead of a user id.
                                CheckOperate = "没有对应的审核人";
                            }
                        }
                    } else if (TablePending.Rows.Count > 0)
                    {
                        // Same step-setting lookup as 191, reached when the log has approved-state
                        // entries but none of the three AuditIDC rows.
                        string[] spl = { "SELECT PublicCheckStepSettingBIll.UsersID from PublicCheckStepSettingBIll with(nolock) left join Users with (nolock) on Users.UsersID=PublicCheckStepSettingBIll.UsersID where CheckStepNo=", EscapeSqlLiteral(dtPrice.Rows[i]["MasterID"].ToString()), " and BillTypeID=@BillTypeID and (STypeID is null or STypeID=@STypeID) and (EmployeeID is null or EmployeeID=Users.ID) and (OldAmount <= @BillSumMny) and MasterID='", EscapeSqlLiteral(dtPrice.Rows[i]["MasterID"].ToString()), "'" };

                        string sps = string.Concat(spl);
                        DataTable spl_table = SQLDBManger.getDbHelper(DbName).Query(sps).Tables[0];
                        if (spl_table.Rows.Count > 0)
                        {
                            CheckOperate = spl_table.Rows[0][0].ToString();
                        }
                        else
                        {
                            CheckOperate = "没有对应的审核人";
                        }
                    }

                    // AuthorETypeID ends up holding a UsersID from step settings, one of the fixed
                    // text markers, or an empty string.
                    dtPrice.Rows[i]["AuthorETypeID"] = CheckOperate;

                    // ETypeID is filled only for rows with a non-empty BillId. It takes the
                    // UsersID of the Type 0 user whose UsersTNA equals the row's tOperatorD. If no
                    // user matches, Rows[0] throws IndexOutOfRangeException.
                    if (!string.IsNullOrEmpty(dtPrice.Rows[i]["BillId"].ToString()))
                    {
                        string strSql = string.Format(@"select UsersID from Users where Type=0 and UsersTNA='{0}'", EscapeSqlLiteral(dtPrice.Rows[i]["tOperatorD"].ToString()));
                        DataTable dtBusData = SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
                        dtPrice.Rows[i]["ETypeID"] = dtBusData.Rows[0][0].ToString();
                    }
                }
            }

            return dtPrice;
        }


        /// <summary>
        /// Always returns true without touching the database; both arguments are ignored.
        /// </summary>
        public override bool GetIfAudit(string DbName, string ETypeID_)
        {
            return true;
        }

        /// <summary>
        /// Returns the first matching product's FPictureCloud bytes as a Base64 string, or an empty
        /// string when nothing is found.
        /// </summary>
        public override string images(string DbName, string ptypeid)
        {
            string sql = "";

            // The store id is taken from the user group of the user whose UsersID is the fixed
            // value 1, inserted without quotes. Only ptypeid comes from the caller.
            sql = string.Format(@"select FPictureCloud from Products_api where PTypeID = '{0}' and STypeID = (Select STypeID From Users u,UserGroups g where g.UserGroupsID=u.UserGroup and u.UsersID={1})", EscapeSqlLiteral(ptypeid), "1");

            DataTable Tablefft = new DataTable();

            string f = "";

            // Any query exception is discarded, which leaves Tablefft empty so the method returns
            // "". The returned table yjyy is not read. The result is read from Tablefft, so rows
            // appear only if sql_table fills the table it was given.
            try
            {
                DataTable yjyy = SQLDBManger.getDbHelper(DbName).sql_table(sql, Tablefft);
            }
            catch (Exception)
            {

            }

            if (Tablefft.Rows.Count > 0)
            {
                // The cast requires FPictureCloud to hold binary data. A DBNull in the first row
                // throws InvalidCastException.
                byte[] imgB = (byte[])Tablefft.Rows[0]["FPictureCloud"];

                 f = Convert.ToBase64String(imgB);

                return f;
            }
            else
            {
                return "";
            }

        }

        /// <summary>
        /// 收发货点表
        /// </summary>
        /// <param name="DbName">开启DB名字</param>
        /// <param name="strWhere">公司门店</param>
        /// <returns></returns>
        public override DataTable GetCYListDealers(string DbName, string strWhere)
        {
            // strWhere is not used. The fixed filter returns BType rows with IsBType = 2 and
            // DataStatus = 2. string.Format has no arguments here and the text has no braces, so
            // the text passes through unchanged.
            string strSql1 = "";
            strSql1 = string.Format(@"select BTypeID,BTypeNo,BTypeFID,BTypeCID,BTypeLevel,BTypeCode,BTypeName,BirDate,LinkMan,SubbranchType,BTypeZhuyingBM,SubbranchArea,QQ_MSN,CarID,Homepages,Price,Honesty,IntegOld,IntegNew,AddSPA,TelePhone_Man,Address,Address2,Address3,Address4,STypeID,STypeID4,BankAccount,BankName,Bank,ZipCode,LegalRepreson,RegType,RegisterDate,RegisterPrincipal,RegAmount,RegCurType,HouseType,WorkerNum,AllCashInvest,OpenDate,SpeArea,CloseDate,CarNum,RegMngAccount,TaxNum,RegOrg,Currency,ExpireDate,Endings,CheckDate,YearTime,BillFormat,AllName,BusinessArea,AllAddress,PostType,PostalCode,WorkerMngAccount,OilInvests,OpenBankCode,AccountQu,Tax,BalaType,BalaTypeDate,LastBalaDate,ApplyMngAccount,BankAccount2,BankName2,Bank2,OpenBankCode2,AccountQu2,AcceptPriceType,BilltoOutlet,PriceType,Price2,ConsumPrice,ConsumCommRate,Itemrate,Describe,Attribute,DealWay,BlackListSign,BlackListType,IntentionCustomer,VipSign,UseSign,OperatingSign,Characteristic,Monopoly,Memo,AutoCreate,DataStatus,DataProperty,ValuationMethod from Btype where IsBType=2 and DataStatus=2");
            DataTable BalaTypetable = new DataTable();
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql1.ToString(), BalaTypetable);
        }

        /// <summary>
        /// 库存明细表
        /// </summary>
        /// <param name="DbName">开启DB名字</param>
        /// <param name="strWhere">公司门店</param>
        /// <returns></returns>
        public override DataTable GetGoodsstocksCYList(string DbName, string strWhere)
        {
            // strWhere is not used. Every GoodsStock row with DataStatus = 2 is returned.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(@"select GStockID,GStockNo,GStockFID,GStockCID,GStockLevel,GStockCode,GStockName,NTypeID,NTypeID2,NTypeID3,Wholesaleprice,STypeBuyAmount,STypeBuyMny,STypeSaleAmount,STypeSaleMny,STypeRetailAmount,STypeRetailMny,STypeStockAmount,STypeTransAmount,STypeLockAmount,STypeCKSAmount,YearBuyAmount,YearBuyMny,YearSaleAmount,YearSaleMny,YearRetailAmount,YearRetailMny,YearStockAmount,YearTransAmount,YearLockAmount,YearCKSAmount,MonthBuyAmount,MonthBuyMny,MonthSaleAmount,MonthSaleMny,MonthRetailAmount,MonthRetailMny,MonthStockAmount,MonthTransAmount,MonthLockAmount,MonthCKSAmount,DayBuyAmount,DayBuyMny,DaySaleAmount,DaySaleMny,DayRetailAmount,DayRetailMny,DayStockAmount,DayTransAmount,DayLockAmount,DayCKSAmount,Memo,DataStatus,DataProperty,Column_1,Column_2,Column_3,Column_4,Column_5,Column_6,Column_7,Column_8,Column_9,Column_10,Column_11,Column_12,Column_13,Column_14,Column_15,Column_16,Column_17,Column_18,Column_19,Column_20 from GoodsStock where DataStatus=2");
            DataTable BalaTypetable = new DataTable();
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), BalaTypetable);
        }
        /// <summary>
        /// 费用科目明细表
        /// </summary>
        /// <param name="DbName">开启DB名字</param>
        /// <param name="strWhere">公司门店</param>
        /// <returns></returns>
        public override DataTable GetFeiYongCYList(string DbName, string strWhere)
        {
            // strWhere is not used. Every FeiYong row with DataStatus = 2 is returned.
            string strSql1 = "";
            strSql1 = string.Format(@"select FeiYongID, FeiYongTypeNo, FeiYongName, FeiYongName2, FeiYongTypeCode, FeiYongTypeFID, FeiYongTypeCID, FeiYongLevel, Prompt, Memo, DataStatus,Column_1, Column_2, Column_3, Column_4, Column_6, Column_7, Column_8, Column_9, Column_10, Column_11, Column_12, Column_13, Column_14, Column_15, Column_16, Column_17, Column_18, Column_19, Column_20 from FeiYong where DataStatus = 2");
            DataTable BalaTypetable = new DataTable();
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql1.ToString(), BalaTypetable);
        }

        /// <summary>
        /// 品名条码明细表
        /// </summary>
        /// <param name="DbName">开启DB名字</param>
        /// <param name="strWhere">公司门店</param>
        /// <returns></returns>
        public override DataTable GetPTypeBarCodeCYList(string DbName, string strWhere)
        {
            
            // Column names are prefixed with Products because the left join brings in
            // Products_API, which shares names such as PTypeID. FPictureCloud is returned under
            // the alias ProductPicture.
            StringBuilder strSql1 = new StringBuilder();
             strSql1.Append(@"select Products.PTypeID,Products.PTypeIDTmall,Products.PTypeCode,Products.PTypeName,Products.Barcode,Products.Barcode2,Products.Barcode3");
             strSql1.Append(@",Products.TaxID,Products.TaxID2,Products.BrandID,Products.BrandFID,Products.BrandCID,Products.STypeID4,Products.ClassType,Products.ClassType2,Products.TJClassType,Products.TJClassType2,Products.SeasonType,Products.BigType,Products.SubType,Products.TJType,Products.TJType2,Products.STypeID"
                 + @",Products.MUnitID,Products.LUnitID,Products.XSORKC,Products.JYType,Products.XSType,Products.XSTypeZDR,Products.JHrate,Products.XSrate,Products.JXRrate,Products.LSrate,Products.YHLSrate,Products.SalePriceType,Products.AddSPA,Products.CanLessPrice,Products.CanNoSNStockOut,Products.ZiZhuJM,Products.PriceUseSet,Products.IsBatchNo,Products.BatchNoType,Products.IsRetOcc,Products.IsCanConvert,Products.IsProduct,Products.SnUnitID,Products.Designer,Products.KuanFrom,Products.StorageDate,Products.Supplier,Products.FactoryID,Products.ProcessingFee,Products.OilConsumption"
                 + @",Products.Cutting,Products.Process,Products.FQCPatrolRepair,Products.FQCBackSew,Products.FQCFinal,Products.OQC,Products.A_Recorder,Products.B_Culture,Products.A_ChangeColor,Products.A_Class,Products.A_Klein,Products.A_Life,Products.A_MartinMen,Products.A_MartinWomen"
                 + @",Products.A_MountPop,Products.A_HiddenHeel,Products.A_Hawthorn,Products.A_Season,Products.A_Section,Products.A_Source,Products.CanChangePrice,Products.XFPType,Products.Memo"
                 + @",Products.FPictureCloud as ProductPicture,Products.DataStatus,Products.DataProperty,Products.Column_1,Products.Column_2,Products.Column_3,Products.Column_4,Products.Column_5,Products.Column_6"
                 + @",Products.Column_7,Products.Column_8,Products.Column_9,Products.Column_10,Products.Column_11,Products.Column_12,Products.Column_13,Products.Column_14,Products.Column_15,Products.CreateType,Products.FLocalPicture,Products.LastUpdateHour,Products.LastUpdate");
            // The "1=1" lets strWhere start with " and ...". An empty strWhere returns every
            // product. Products with no API row still appear, and a product with several API rows
            // appears once per row. strWhere may reference columns of either table.
            strSql1.Append(@" from Products left join Products_API on Products.PTypeID=Products_API.PTypeID  where   1=1 " + strWhere);
            DataTable BalaTypetable = new DataTable();
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql1.ToString(), BalaTypetable);
        }
        /// <summary>
        /// 产品单位表
        /// </summary>
        /// <param name="DbName">开启DB名字</param>
        /// <param name="strWhere">公司门店</param>
        /// <returns></returns>
        public override DataTable GetPTypeUnitCYList(string DbName, string strWhere)
        {
            StringBuilder strSql1 = new StringBuilder();
            
             // strWhere is appended after "1=1", so it must be empty or begin with a conjunction
             // such as " and PTypeID='x'".
             strSql1.Append(@"select PTypeUnitID,PTypeID,PTypeUnitGID,ConvertToM,ConvertToL,ConvertToS,MUnitPrice,LUnitPrice,SUnitPrice,MUnitSPrice,LUnitSPrice,SUnitSPrice,MUnitSPPrice,LUnitSPPrice,SUnitSPPrice,RUnitCounts,RUnitJJ,RUnitWGJJ,RUnitJJDate,Memo,Column_1, Column_2, Column_3, Column_4, Column_7, Column_8, Column_9, Column_10, Column_11, Column_12, Column_13, Column_14, Column_15, Column_16, Column_17, Column_18, Column_19, Column_20 from Products_Unit where  1=1 " + strWhere + " ");
            DataTable BalaTypetable = new DataTable();
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql1.ToString(), BalaTypetable);
        }
        /// <summary>
        /// 部门表
        /// </summary>
        /// <param name="DbName">开启DB名字</param>
        /// <param name="strWhere">公司门店</param>
        /// <returns></returns>
        public override DataTable GetDepartmentCYList(string DbName, string strWhere)
        {
            StringBuilder strSql1 = new StringBuilder();
            // strWhere goes in as the format argument, so any braces inside it are copied
            // literally rather than parsed. A null strWhere becomes an empty string.
            strSql1.AppendFormat(@"select * from Department where 1=1 {0}", strWhere);
            DataTable BalaTypetable = new DataTable();
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql1.ToString(), BalaTypetable);
        }

        /// <summary>
        /// 品名表
        /// </summary>
        /// <param name="DbName">开启DB名字</param>
        /// <param name="strWhere">公司门店</param>
        /// <returns></returns>
        public override DataTable GetPTypeCYList(string DbName, string strWhere)
        {
            StringBuilder strSql1 = new StringBuilder();
            // FPictureCloud is again aliased as ProductPicture, matching the column name returned
            // by GetPTypeBarCodeCYList.
            strSql1.Append(@"select PTypeID,PTypeIDTmall,PTypeNo,PTypeFID,PTypeCID,PTypeLevel,PTypeCode,PTypeName,Barcode,Barcode2,Barcode3,DType,CGHoles,FPictureCloud as ProductPicture,TaxID,TaxID2,BrandID,BrandFID,BrandCID");
            strSql1.Append(@",STypeID4,ClassType,ClassType2,TJClassType,TJClassType2,SeasonType,BigType,SubType,TJType,TJType2,STypeID,MUnitID,LUnitID,FMUPrice,FPrice,SaleMny,Honesty,RetailPrice,CanLessPrice,ApplyAmount,MoreThanRemind,XSORKC"
                + @",JYType,XSType,XSTypeZDR,JHrate,XSrate,JXRrate,LSrate,YHLSrate,SalePriceType,AddSPA,MinPrice,MaxPrice,CanNoSNStockOut,ZiZhuJM,PriceUseSet,IsBatchNo,BatchNoType,IsRetOcc,IsCanConvert,IsProduct,IsService,IsCard,IsGiftCard,SnUnitID"
                + @",Designer,KuanFrom,StorageDate,Supplier,FactoryID,ProcessingFee,OilConsumption,Cutting,Process,FQCPatrolRepair,FQCBackSew,FQCFinal,OQC,A_Recorder,B_Culture,A_ChangeColor,A_Class,A_Klein,A_Life"
                + @",A_MartinMen,A_MartinWomen,A_MountPop,A_HiddenHeel,A_Hawthorn,A_Season,A_Section,A_Source,CanChangePrice,XFPType,Memo,FLocalPicture,DataStatus,DataProperty,Column_1,Column_2,Column_3,Column_4,Column_5"
                + @",Column_6,Column_7,Column_8,Column_9,Column_10,Column_11,Column_12,Column_13,Column_14,Column_15,CreateType,LastUpdateHour,LastUpdate");
            // strWhere is appended as raw SQL against Products alone, so it can reference only
            // Products columns.
            strSql1.Append(@" from Products where 1=1 " + strWhere);
            DataTable BalaTypetable = new DataTable();
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql1.ToString(), BalaTypetable);
        }
        /// <summary>
        /// 往来单位表
        /// </summary>
        /// <param name="DbName">开启DB名字</param>
        /// <param name="strWhere">公司门店</param>
        /// <returns></returns>
        public override DataTable GetBTypeCYList(string DbName, string strWhere)
        {
            StringBuilder strSql1 = new StringBuilder();
            // BTypeCode and BTypeName are also returned under the aliases DealersEncoding and
            // DealersName, so clients can read the same values under either name.
            strSql1.Append(@"select BTypeID,BTypeNo,BTypeFID,BTypeCID,BTypeLevel,BTypeCode,BTypeName,BTypeCode as DealersEncoding,BTypeName as DealersName,BirDate,LinkMan,QQ_MSN,CarID,Homepages,Price,Honesty,Credit,IntegOld,IntegNew,AddSPA,Rebate,TelePhone_Man,Address,Address2,Address3,Address4,ReLink,STypeID,STypeID2,STypeID3");
            strSql1.Append(@",STypeID4,BankAccount,BankAccountName,BankName,IsBType,Bank,ZipCode,SubbranchType,SubbranchArea,LegalRepreson,RegType,RegisterDate,RegisterPrincipal,RegAmount,RegCurType,HouseType,WorkerNum,AllCashInvest,OpenDate,SpeArea,CloseDate,CarNum,RegMngAccount,TaxNum,RegOrg,Currency,ExpireDate,Endings,CheckDate,YearTime,BillFormat,AllName,BusinessArea,AllAddress,PostType,PostalCode,WorkerMngAccount,OilInvests,OpenBankCode,AccountQu,Tax,Tax2,Tax3,Tax4,Tax5,Tax6,BalaType,BalaTypeDate,LastBalaDate,ApplyMngAccount,BankAccount2,BankAccountName2,BankName2,Bank2,OpenBankCode2,AccountQu2,AcceptPriceType,BilltoOutlet,PriceType,Price2,ConsumPrice,ConsumCommRate,Itemrate,Describe,Attribute,DealWay,BlackListSign,BlackListType,IntentionCustomer,VipSign,UseSign,OperatingSign,Characteristic,Monopoly,Memo,AutoCreate,FPictureCloud,FMobileNo,FMobileName,DataStatus,DataProperty,Column_1,Column_2,Column_3,Column_4,Column_5,Column_6,Column_7"
                + @",Column_8,Column_9,Column_10,Column_11,Column_12,Column_13,Column_14,Column_15,Column_16,Column_17,Column_18,Column_19,Column_20,CreateType,O2ODataType,F_MemberAmount,LastUpdateHour,LastUpdate");

            // Unlike GetCYListDealers, no IsBType or DataStatus filter is fixed here. Any
            // narrowing must come from strWhere.
            strSql1.Append(@" from BType where 1=1 " + strWhere);
            DataTable BalaTypetable = new DataTable();
            return SQLDBManger.getDbHelper(DbName).sql_table(strSql1.ToString(), BalaTypetable);
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside '...' in T-SQL; for example,
        /// O'Neil becomes O''Neil. Null stays null, which string.Format and String.Concat insert as
        /// an empty string.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Trims, escapes and quotes each element, then joins them with commas. For example, { "
        /// a", "b'c" } gives 'a','b''c'. An empty array gives an empty string, and a null element
        /// throws on Trim.
        /// </summary>
        private static string ToSqlLiteralList(string[] values)
        {
            string[] quoted = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                quoted[i] = "'" + EscapeSqlLiteral(values[i].Trim()) + "'";
            }
            return string.Join(",", quoted);
        }
    }
}
