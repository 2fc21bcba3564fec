using System.Data;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// The jobs that editions override. An edition that does not support a job answers with the
    /// empty value of its type: an empty DataTable or DataSet, "" or false.
    /// </summary>
    public abstract partial class BasePhoneInterface
    {
        public virtual string AddBtype(string DbName, string editionname, string Parid, string UserCode, string FullName, string TelAndAddress, string LinkMan1, string LinkMobile1, string LinkTel1, string LinkComment1, string pricetype, string ETypeID, string UpdateReason, string Image1, string Image2, string Image3, string Longitude, string Latitude, string Distance, string LineID, string loginid, string GatherBTypeID)
        {
            return "";
        }

        public virtual bool Belrator_PriceType_BasicInfoData_FillSqlite(string DbName, string connectstr, string typeid, string EditionName)
        {
            return false;
        }

        public virtual DataTable BillBodyPTypeCheckSerial(Model.JsonClass.BillBodyPTypeCheckSerialObject back)
        {
            return new DataTable();
        }

        public virtual DataTable GetATypeCYList(string DbName, string strWhere)
        {
            return new DataTable();
        }

        public virtual DataTable GetATypeTotalDetailList(string DbName, string BeginDate, string EndDate, string STypeID_, string ATypeID_, string UserID, ref DataTable dtTotal)
        {
            return new DataTable();
        }

        public virtual DataTable GetBTypeAPTotalLinerReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId, string BNum)
        {
            return new DataTable();
        }

        public virtual DataTable GetBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string CountNub, string UserId, string BNum)
        {
            return new DataTable();
        }

        public virtual DataTable GetBTypeCYList(string DbName, string strWhere)
        {
            return new DataTable();
        }

        public virtual DataTable GetBaiFangCusinfo(string DbName, string Btypeid)
        {
            return new DataTable();
        }

        public virtual DataTable GetBaiFangSaleReport(string DbName, string Btypeid, string BeginDate, string EndDate)
        {
            return new DataTable();
        }

        public virtual DataTable GetBelratorLatitudeCYList(string DbName, string strWhere)
        {
            return new DataTable();
        }

        public virtual DataTable GetBelratorVipCardInfoCYList(string DbName, string strWhere)
        {
            return new DataTable();
        }

        public virtual DataTable GetBelratorVipCardTypeCYList(string DbName, string strWhere)
        {
            return new DataTable();
        }

        public virtual DataTable GetBillDateorPerson(string DbName, string STypeID_, string billtypeid, string Etypeid, string Billid)
        {
            return new DataTable();
        }

        public virtual DataTable GetBillLookFujin(string DbName, string BillNumberID)
        {
            return new DataTable();
        }

        public virtual DataTable GetBtypeSignData(string DbName, string BeginTime, string EndTime, string EtypeId, string BtypeId, string loginid)
        {
            return new DataTable();
        }

        public virtual DataTable GetCYListDealers(string DbName, string strWhere)
        {
            return new DataTable();
        }

        public virtual DataTable GetColorCYList(string DbName, string strWhere)
        {
            return new DataTable();
        }

        public virtual DataTable GetCostReport(string DbName, string STypeid, string StartTime, string EndTime, string Etypeid_, string ATypeID_, string loginid)
        {
            return new DataTable();
        }

        public virtual DataTable GetCostReport(string DbName, string STypeid, string StartTime, string EndTime, string Etypeid_, string ATypeID_, string loginid, string ANum)
        {
            return new DataTable();
        }

        public virtual DataTable GetCustomerList(string DBName, string loginid, string parid, string usercode, string fullname, string tel, string py)
        {
            return new DataTable();
        }

        public virtual DataTable GetDealersBTypeAPTotalLinearReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId)
        {
            return new DataTable();
        }

        public virtual DataTable GetDealersBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j, string UserId)
        {
            return new DataTable();
        }

        public virtual DataTable GetDepartmentCYList(string DbName, string strWhere)
        {
            return new DataTable();
        }

        public virtual DataTable GetDepartmentList(string DBName, string loginid, string Parid)
        {
            return new DataTable();
        }

        public virtual DataTable GetEmployeeCYList(string DbName, string strWhere)
        {
            return new DataTable();
        }

        public virtual DataTable GetEmployeeList(string DBName, string loginid, string parid)
        {
            return new DataTable();
        }

        public virtual DataTable GetFZFZGetBillCourse(string DbName, string BeginDate, string EndDate, string State, string EtypeID_, string BillCode, string KtypeID_, string KtypeID2_, string PtypeID_, string SaveBeginDate, string SaveEnddate, string LoginID, string StypeID_)
        {
            return new DataTable();
        }

        public virtual DataTable GetFZFZGetBillCourseDetail(string DbName, string Vchcode)
        {
            return new DataTable();
        }

        public virtual DataTable GetFZSaleDetailReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum)
        {
            return new DataTable();
        }

        public virtual DataTable GetFZSaleDetaillxReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum)
        {
            return new DataTable();
        }

        public virtual DataTable GetFZStockAreaReportList(string DbName, string LoginID, string STypeID_, string KTypeID_, string PTypeID_, int j, ref DataTable kdt, ref DataTable dts)
        {
            return new DataTable();
        }

        public virtual DataTable GetFZVipCardConsumptionDetail(string DBName, string LoginID, string BillType, string BillID)
        {
            return new DataTable();
        }

        public virtual DataTable GetFeiYongCYList(string DbName, string strWhere)
        {
            return new DataTable();
        }

        public virtual DataTable GetGetBillCodeFromGrasp(string DbName, string LoginID, string nWork, string BillType, string oldBillCode, string BillDate)
        {
            return new DataTable();
        }

        public virtual DataTable GetGoodsNumber(string DbName, string KTypeid, string PTypeid)
        {
            return new DataTable();
        }

        public virtual DataTable GetGoodsstocksCYList(string DbName, string strWhere)
        {
            return new DataTable();
        }

        public virtual bool GetIfAudit(string DbName, string ETypeID_)
        {
            return false;
        }

        public virtual DataSet GetListBySignType(string DbName, string strWhere, string SignType)
        {
            return new DataSet();
        }

        public virtual DataTable GetListFZ(string DbName, string editionname, string stypeid, string StartTime, string EndTime, string type, string LoginID, ref DataTable atypeDt, ref DataTable dts)
        {
            return new DataTable();
        }

        public virtual DataTable GetListTrack(string DbName, string KTypeid, string PTypeid, string JobNumber, string BeginDate, string EndDate, string LoginId)
        {
            return new DataTable();
        }

        public virtual DataTable GetMonthSaleInfo(string DbName, string StypeId, string Cmode, string Operatorid)
        {
            return new DataTable();
        }

        public virtual DataTable GetNoApproved(string DbName, string STypeID_, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string AudState)
        {
            return new DataTable();
        }

        public virtual DataTable GetPTypeBarCodeCYList(string DbName, string strWhere)
        {
            return new DataTable();
        }

        public virtual DataTable GetPTypeCYList(string DbName, string strWhere)
        {
            return new DataTable();
        }

        public virtual DataTable GetPTypeCargoReport(Model.JsonClass.GetPTypeCargoReportObject back)
        {
            return new DataTable();
        }

        public virtual DataTable GetPTypeInfoList(string DBName, string loginid, string Condition, string Parid, string KTypeID)
        {
            return new DataTable();
        }

        public virtual DataTable GetPTypePriceList(string DBName, string LoginID, string PTypeID, string UnitID)
        {
            return new DataTable();
        }

        public virtual DataTable GetPTypeSaleReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, int j, string UserId, string Num, string BNum, string DTypeID_, string ENum, string KNum, int NotZreo)
        {
            return new DataTable();
        }

        public virtual DataTable GetPTypeUnitCYList(string DbName, string strWhere)
        {
            return new DataTable();
        }

        public virtual DataTable GetPTypeUnitList(string DBName, string LoginID, string PTypeID)
        {
            return new DataTable();
        }

        public virtual DataTable GetPayableList(string DbName, string STypeID_, string starttime, string endtime, string BTypeID_)
        {
            return new DataTable();
        }

        public virtual DataTable GetPayableListfz(string DbName, string STypeID_, string starttime, string endtime, string BTypeID_, ref DataTable dtTotal)
        {
            return new DataTable();
        }

        public virtual DataTable GetPhotoList(string DbName, string bdate, string edate, string imagetype, string userid, string btypeid, string sortid)
        {
            return new DataTable();
        }

        public virtual DataTable GetPriceTrack(string DbName, string BTypeID_, string PTypeID_, string UCode, string UintRate)
        {
            return new DataTable();
        }

        public virtual DataTable GetPriceTrackOnLine(string DbName, string PTypeID, string BTypeID, string STYPEID)
        {
            return new DataTable();
        }

        public virtual DataTable GetProcurementGoodsStat(string DbName, string BeginDate, string EndDate, string PTypeID_, string BTypeID_, string ETypeID, string KTypeID_, string STypeID_, string DTypeID_, int j, string UserId)
        {
            return new DataTable();
        }

        public virtual DataTable GetProcurementSupplierStat(string DbName, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string DTypeID_, int j, string UserId)
        {
            return new DataTable();
        }

        public virtual DataTable GetProductionBillDetail(string DbName, string LoginID, string BillId)
        {
            return new DataTable();
        }

        public virtual DataTable GetProductionBillList(string DbName, string LoginID, string BeginDate, string EndDate, string BillCode, string WTypeID_, string PTypeID_, string ScanBar, string Comment)
        {
            return new DataTable();
        }

        public virtual DataTable GetPtypeList(string DBName, string loginid, string Parid, string UserCode, string FullName, string PY, string Stand, string Type)
        {
            return new DataTable();
        }

        public virtual DataTable GetRalvetix(string ename, string edate, string DbName)
        {
            return new DataTable();
        }

        public virtual DataTable GetReceivableList(string DbName, string STypeID_, string starttime, string endtime, string BTypeID_)
        {
            return new DataTable();
        }

        public virtual DataTable GetReceivableListfz(string DbName, string STypeID_, string starttime, string endtime, string BTypeID_, ref DataTable dtTotal)
        {
            return new DataTable();
        }

        public virtual bool GetReview(string DbName, string STypeID_, string OperatorId, string nBillID, string AudStat, string AudExplain, string BillIndexType, string strReturnBillCode)
        {
            return false;
        }

        public virtual DataTable GetSIZECYList(string DbName, string strWhere)
        {
            return new DataTable();
        }

        public virtual DataTable GetSTypeCYList(string DbName, string strWhere)
        {
            return new DataTable();
        }

        public virtual DataTable GetSTypeList(string DBName, string loginid, string parid)
        {
            return new DataTable();
        }

        public virtual DataTable GetSaleDetailReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum, int NotZreo)
        {
            return new DataTable();
        }

        public virtual DataTable GetSaleDetaillxReport(string DbName, string SortID, string STypeID_, string BeginDate, string EndDate, string KTypeID_, string PTypeID_, string ETypeID, string BTypeID_, string UserId, string PNum, string BNum, string ENum)
        {
            return new DataTable();
        }

        public virtual DataTable GetSaleInfo(string DbName, string StypeId, string Cmode, string Operatorid)
        {
            return new DataTable();
        }

        public virtual DataTable GetSaleOrderPTypeDetailReport(string DbName, string LoginID, string BeginDate, string EndDate, string JHBeginDate, string JHEndDate, string STypeID_, string KTypeID_, string BTypeID_, string ETypeID_, string PTypeID_, int CountNub, int NotZreo, int j)
        {
            return new DataTable();
        }

        public virtual DataTable GetSaleOrderPTypeSumReport(string DbName, string LoginID, string BeginDate, string EndDate, string JHBeginDate, string JHEndDate, string STypeID_, string KTypeID_, string BTypeID_, string ETypeID_, string PTypeID_, int CountNub, int NotZreo, int j)
        {
            return new DataTable();
        }

        public virtual DataTable GetSaleTotalReport(string DbName, string stypeid, string BeginDate, string EndDate)
        {
            return new DataTable();
        }

        public virtual DataTable GetSerial(string DbName, string STypeID_, string KtypeId, string Serial)
        {
            return new DataTable();
        }

        public virtual DataTable GetSerialBill(string DbName, string STypeID_, string BillNumberId, string BillType, string IsBusiness, string PtypeId)
        {
            return new DataTable();
        }

        public virtual DataTable GetSerialStock(string DbName, string STypeID_, string KtypeId, string PtypeId)
        {
            return new DataTable();
        }

        public virtual DataTable GetSerialTrackOnLine(string DbName, string STypeID_, string PTypeSerial)
        {
            return new DataTable();
        }

        public virtual DataTable GetSizeGroupCYList(string DbName, string strWhere)
        {
            return new DataTable();
        }

        public virtual DataTable GetSizeGroupRelationCYList(string DbName, string strWhere)
        {
            return new DataTable();
        }

        public virtual DataTable GetSplit(string DbName, string STYPEID_, string OperatorId, string BillNumberId, string BillIndexType, string jj)
        {
            return new DataTable();
        }

        public virtual DataTable GetStockARTotalReport(string DbName, string stypeid, string KTypeID_, string Loginid)
        {
            return new DataTable();
        }

        public virtual DataTable GetStockCYList(string DbName, string strWhere)
        {
            return new DataTable();
        }

        public virtual DataTable GetStockCargoReport(string DbName, string KTypeID_, string LoginID, string CargoID)
        {
            return new DataTable();
        }

        public virtual DataTable GetStockGoodsNumber(string DbName, string KTypeid, string PTypeid)
        {
            return new DataTable();
        }

        public virtual DataTable GetStockList(string DBName, string loginid, string parid)
        {
            return new DataTable();
        }

        public virtual DataTable GetStockMXReport(string DbName, string KTypeID_, string PTypeID_, string ColorID, string SizeID, int j, string LoginID, string PNum, string KNum, int NotZreo, string STypeID_)
        {
            return new DataTable();
        }

        public virtual DataTable GetStockReport(string DbName, string SortID, string KTypeID_, string PTypeID_, string STypeID_, int j, string UserId, int NotZreo)
        {
            return new DataTable();
        }

        public virtual string GetTimes(string DbName)
        {
            return "";
        }

        public virtual DataTable GetTodaySaleInfo(string DbName, string StypeId, string Cmode, string Operatorid)
        {
            return new DataTable();
        }

        public virtual DataTable GetVipCard(string DbName, string VipCardCode, string VipCardName, string VipCardPhone, string BeginDate, string EndDate, string STypeID_, string CardType, string CardZT)
        {
            return new DataTable();
        }

        public virtual DataTable GetVipCardBirthday(string DbName, string STypeID_, string BeginDate, string EndDate)
        {
            return new DataTable();
        }

        public virtual DataTable GetVipCardConsumption(string DbName, string VipCardCode, string LoginId, string StratDate, string EndDate, string CardType, string VipCardName, string VipCardPhone)
        {
            return new DataTable();
        }

        public virtual DataTable GetVipCardRecharge(string DbName, string VipCardCode, string LoginId, string StratDate, string EndDate)
        {
            return new DataTable();
        }

        public virtual DataTable GetWeiBTypeVisitList(string DbName, string LoginID, string ConditionType, string Condition)
        {
            return new DataTable();
        }

        public virtual DataTable GetWeifang(string ename, string edate, string DbName)
        {
            return new DataTable();
        }

        public virtual DataTable GetXNStockAreaReport(string DbName, string SortID, string STypeID_, string KTypeID_, string PTypeID_, string KNum, string PNum, string LoginID)
        {
            return new DataTable();
        }

        public virtual DataTable GetXNStockReport(string DbName, string SortID, string STypeID_, string KTypeID_, string PTypeID_, int j, string UserId, string PNum, string KNum)
        {
            return new DataTable();
        }

        public virtual DataTable GetXuyifang(string ename, string edate, string DbName)
        {
            return new DataTable();
        }

        public virtual bool IfEXistsBillcode(string DbName, string billnumberid, string billtypeid)
        {
            return false;
        }

        public virtual string InsertPtype(string DbName, string BelratorValue)
        {
            return "";
        }

        public virtual string InsertVipCard(string DbName, Model.InsertVip back)
        {
            return "";
        }

        public virtual DataTable IsAndits(string DbName, string STypeID_, string OperatorId, string BillNumberId, string BillIndexType)
        {
            return new DataTable();
        }

        public virtual DataTable IsApproved(string DbName, string STypeID_, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string IfAudit)
        {
            return new DataTable();
        }

        public virtual bool IsAudit(string DbName, string STypeID_, string OperatorId, string BillNumberId, string BillType)
        {
            return false;
        }

        public virtual DataTable IsNoApproved(string DbName, string STypeID_, string editionname, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment, string AudState)
        {
            return new DataTable();
        }

        public virtual DataTable JsonGetGuihua(string DbName, string ename, string bdate, string edate)
        {
            return new DataTable();
        }

        public virtual DataTable JsonGetWeifang(string DbName, string ename, string bdate, string edate)
        {
            return new DataTable();
        }

        public virtual DataTable JsonGetXuBaifang(string DbName, string ename, string bdate, string edate)
        {
            return new DataTable();
        }

        public virtual DataTable JsonGetXuyifang(string DbName, string ename, string bdate, string edate)
        {
            return new DataTable();
        }

        public virtual DataTable LookBTypeNote(string DbName, string LoginID, string BTypeID, string BeginDate, string EndDate, string State, string UserID)
        {
            return new DataTable();
        }

        public virtual DataTable TodayDataa(string DbName, string stypeid, string StartTime, string EndTime)
        {
            return new DataTable();
        }

        public virtual string UpdatePtype(string DbName, string BelratorValue)
        {
            return "";
        }

        public virtual string UpdatePtypeFZ(string DbName, string BelratorValue)
        {
            return "";
        }

        public virtual string VipCardRecharge(string DbName, string CardNO, string ETypeID_, string STypeID_, string PayAtypeID_, string PayMoney, string Preferential, string Comment, string LoginID, string BillCode)
        {
            return "";
        }

        public virtual bool ifDataTrue(string DbName, string billnumberid, string BillTypeID)
        {
            return false;
        }

        public virtual bool ifoverExists(string DbName, string billtypeid, string vchcode)
        {
            return false;
        }

        public virtual bool ifusedExists(string DbName, string billtypeid, string vchcode)
        {
            return false;
        }

        public virtual bool ifztExists(string DbName, string billtypeid, string vchcode)
        {
            return false;
        }

        public virtual string images(string DbName, string ptypeid)
        {
            return "";
        }
    }
}
