/*
 * Overrides four phone-interface queries and one insert from ERPV3DravoZo91, each against the
 * database that SQLDBManger.getDbHelper(DbName) returns for the given account set. GetCostReport
 * builds a two-part UNION ALL report over Food_Order and Food_OrderTemp. It narrows rows by date
 * range, posted status, department and employee, and QuoteIdList turns comma-separated id strings
 * into quoted SQL literals for it. AddBtype writes a new t_Btype row from a field dictionary,
 * looks up a name in t_Account, and passes that name to the edition's customer methods and to the
 * location and line helpers. GetFeiYongCYList and GetATypeCYList return fixed lookup lists, and
 * GetNoApproved maps a bill-type code to an id list before calling the Food_GetBillNoApproved
 * stored procedure.
 */
using System;
using System.Collections.Generic;

using System.Text;
using System.Data;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 接口都写在这里面
    /// </summary>
    public class ERPV3DravoZo92 : ERPV3DravoZo91
    {
        #region 成本类慢减少

        /// <summary>
        /// 成本类慢减少 成本报表
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="STypeid">1</param>
        /// <param name="StartTime">开始时间</param>
        /// <param name="EndTime">截至时间</param>
        /// <param name="Etypeid_">部门id 没有随便传个</param>
        /// <param name="ATypeID_">职员id 没有随便传个</param>
        /// <param name="loginid">登陆用户</param>
        /// <returns></returns>
        public override DataTable GetCostReport(string DbName, string STypeid, string StartTime, string EndTime, string Etypeid_, string ATypeID_, string loginid, string ANum)
        {
            StringBuilder strSql = new StringBuilder();
            // getUserPower receives PNum, BNum, KNum, ANum, SNum and ENum by ref, so it can
            // overwrite the caller's ANum before the ANum test below reads it.
            getUserPower(DbName, loginid, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            // Doubling single quotes keeps each date inside the quoted literals in the WHERE text,
            // and a null date becomes an empty string.
            StartTime = (StartTime ?? "").Replace("'", "''");
            EndTime = (EndTime ?? "").Replace("'", "''");
            string wher = "";
            string wher1 = "";
            string wher11 = "";
            if (loginid == "20591")
            {
                wher = "EmpID=";
                wher1 = "";
            }
            // Chooses two pieces of text: wher, which trails the first SELECT's conditions, and
            // wher1, which is wrapped in parentheses in the second SELECT.
            if (ANum == "0")
            {
                wher = "EmpID=";
                wher1 = "";
            }
            else
            {
                wher = "EtypeID in";
                wher1 = "\t\tEtypeID    in    " + loginid + "";
            }
            // An empty employee list becomes '' so that every IN (...) clause still gets one
            // literal. QuoteIdList then strips the outer quotes and wraps the empty text again,
            // which gives '' once more.
            if (ATypeID_ == "")
            {
                ATypeID_ = "''";
            }
            ATypeID_ = QuoteIdList(ATypeID_);
            wher11 = "";
            string Det = "";
            DataTable newdt = new DataTable();
            // Takes the first AccountID from t_SubjectRelationCost. If the table has no rows, Det
            // stays empty and the join on p becomes AccountID=NULL, which matches no row.
            string AccountIDstr = "select top 1 AccountID from t_SubjectRelationCost";
            newdt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(AccountIDstr).Tables[0];
            if (newdt.Rows.Count > 0)
            {
                Det = newdt.Rows[0][0].ToString();

            }
            // Without a department filter, el.EtypeID is limited to departments present in
            // Food_EmployeeCheckTran. Otherwise it is limited to the given comma-separated list,
            // quoted by QuoteIdList.
            if (Etypeid_ == "")
            {
                wher11 = @" AND  el.EtypeID  IN  (SELECT EtypeID from Food_EmployeeCheckTran) ";
            }
            else
            {
                wher11 = @" AND  el.EtypeID  IN (" + QuoteIdList(Etypeid_) + ")";
            }
            // First SELECT: posted orders with StartTime <= Date < EndTime, keeping type 4021
            // lines with positive Amount and type 4022 lines with negative Amount, joined to
            // department and account names.
            strSql.Append("  select  No ,BillID,Convert(varchar(10),c.Date,120)  as  Date  ,AccountName , Price , ETypeIDStr , EmpIDStr , DescriptionBS , CardBigMoney ,UpOrDown , TChk ,EName ,Male ,PhoneNum ,ConsumptionIntegral   from Food_Order as c  ");
            strSql.Append("inner join Food_OrderTemp as d  on  d. Food_OrderID =c.Food_OrderID ");
            strSql.Append("left JOIN    (SELECT  EtypeID,Ename   FROM  t_Department)m  on  m.EtypeID  =c.DepID  ");
            strSql.Append("left JOIN    (SELECT EmpID ,EtypeID   FROM   Food_EmployeeCheckTran   WHERE   EmpID in (" + ATypeID_ + ")  or  AccepterID in (" + ATypeID_ + "))  el   ON   el.EtypeID = c.DepID  ");
            strSql.Append("left JOIN    (SELECT EmpID ,Ename   FROM   t_Account ) h   ON   c.AccountID = h.EmpID   ");
            strSql.Append("left JOIN    (SELECT EmpID ,Ename as EName   FROM   t_Account   WHERE   EmpID in (" + ATypeID_ + "))  n   ON   n.EmpID = c.EmpID  ");
            strSql.Append("LEFT JOIN    (SELECT AccountID,No as Code ,AccountName  FROM  t_Account)e   on   e.AccountID=c.AccountID ");
            strSql.Append("left  join t_Account as p on p.AccountID=" + (Det == "" ? "NULL" : Det) + "   "); //左链接 因为账户可能为空
            strSql.Append(" WHERE   c.Date>='" + StartTime + "'  AND    c.Date<'" + EndTime + "'  ");
            strSql.Append("  AND     c.BillStatus='Post' ");
            strSql.Append(" and ((c.BillTypeID=4021 and d.Amount>0)or(c.BillTypeID=4022 and d.Amount<0)) ");
            // Appended after AND in this order: wher first, then wher11, which itself begins with
            // AND.
            strSql.Append("  AND     " + wher);
            strSql.Append("  " + wher11 + "  ");
            // The second SELECT is joined with UNION ALL, so duplicates are kept. Its column list
            // must match the first SELECT's in count and order.
            strSql.Append(" union all  select  No ,BillID,Convert(varchar(10),c.Date,120)  as  Date  ,AccountName , Price , ETypeIDStr , EmpIDStr , DescriptionBS , CardBigMoney ,UpOrDown , TChk ,EName ,Male ,PhoneNum ,ConsumptionIntegral   from Food_Order as c  inner join Food_OrderTemp as d  on  d. Food_OrderID =c.Food_OrderID ");
            strSql.Append("left JOIN    (SELECT EmpID ,EtypeID   FROM   Food_EmployeeCheckTran   WHERE   EmpID in (" + ATypeID_ + "))  el   ON   el.EtypeID = c.DepID  ");
            strSql.Append("LEFT JOIN    (SELECT EmpID ,Ename as  OperLoginName  FROM   t_Account       WHERE         (t_Account.EmpID <  0)                 OR            (t_Account.EmpID >= 100000))            i   ON   c.OperatorID = i.EmpID ");
            strSql.Append(" LEFT JOIN (SELECT EtypeID , Ename as WaiterName FROM t_Department)j     ON    j.EtypeID = c.EmpID  ");
            // This part keeps bills of type 4021 or 4022 whatever the sign of Amount. It is
            // limited to orders whose EmpID is in the employee list and to the bracketed wher1
            // condition.
            strSql.Append(" WHERE   (" + wher1 + ")   AND   c.Date>='" + StartTime + "'  AND    c.Date<'" + EndTime + "'  AND   c.EmpID in (" + ATypeID_ + ") ");
            strSql.Append("  AND     c.BillStatus='Post'  and  (c.BillTypeID=4021 or c.BillTypeID=4022) ");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), new DataTable());
        }

        /// <summary>
        /// Splits on commas, trims each item, removes one surrounding pair of single quotes if
        /// present, doubles any quotes left inside, and wraps the item in quotes again. For
        /// example, "12, '34',a'b" becomes '12','34','a''b', and null or an empty item becomes ''.
        /// </summary>
        private static string QuoteIdList(string ids)
        {
            string[] parts = (ids ?? "").Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                string p = parts[i].Trim();
                // The length check stops a lone ' from counting as both the opening and the
                // closing quote. That input is doubled and wrapped instead, giving four quote
                // characters.
                if (p.Length >= 2 && p.StartsWith("'") && p.EndsWith("'"))
                {
                    p = p.Substring(1, p.Length - 2);
                }
                parts[i] = "'" + p.Replace("'", "''") + "'";
            }
            return string.Join(",", parts);
        }

        #endregion
        /// <summary>
        /// 添加新顾客
        /// </summary>
        /// <param name="DbName">账套</param>
        /// <param name="editionname">版本名称</param>
        /// <param name="Parid">父id</param>
        /// <param name="UserCode">顾客编码</param>
        /// <param name="FullName">客人全名</param>
        /// <param name="TelAndAddress">地址</param>
        /// <param name="LinkMan1">联系人</param>
        /// <param name="LinkMobile1">联系电话</param>
        /// <param name="LinkTel1">电话</param>
        /// <param name="LinkComment1">备注</param>
        /// <param name="pricetype">价格类型</param>
        /// <param name="ETypeID">员工Id</param>
        /// <param name="UpdateReason"></param>
        /// <returns></returns>
        public override string AddBtype(string DbName, string editionname, string Parid, string UserCode, string FullName, string TelAndAddress, string LinkMan1, string LinkMobile1, string LinkTel1, string LinkComment1, string pricetype, string ETypeID, string UpdateReason, string Image1, string Image2, string Image3, string Longitude, string Latitude, string Distance, string LineID, string loginid, string GatherBTypeID)
        {
            // The keys name t_Btype columns for sql_table_cm. Fields the caller does not supply
            // get empty strings or fixed defaults.
            Dictionary<string, object> dicBill = new Dictionary<string, object>();
            DataTable dtt = new DataTable();
            dicBill["ParID"] = Parid;
            dicBill["BillTypeID"] = "5002";
            dicBill["Code"] = UserCode;
            dicBill["FullName"] = FullName;
            // ShortName holds the first six characters of FullName. FullName is dereferenced here
            // and at the quote doubling below, so it must not be null.
            dicBill["ShortName"] = (FullName.Length > 6 ? FullName.Substring(0, 6) : FullName);
            dicBill["TaxCode"] = "";
            dicBill["Address"] = TelAndAddress;
            dicBill["Email"] = "";
            dicBill["WebSite"] = "";
            dicBill["Bank"] = "";
            dicBill["BankAccount"] = "";
            dicBill["DisRate1"] = "1";
            dicBill["DisRate2"] = "1";
            dicBill["Commission"] = LinkComment1;
            dicBill["ExchRate"] = "0";
            dicBill["IsNextLevel"] = "2";
            dicBill["BillRate"] = "1.00";
            dicBill["BillTerms"] = "1.00";
            dicBill["Linkman1"] = LinkMan1;
            dicBill["Tel11"] = "";
            dicBill["Tel12"] = "";
            dicBill["Tel13"] = "";
            dicBill["Tel14"] = "";
            dicBill["Tel15"] = "";
            dicBill["Fax1"] = "";
            dicBill["Job1"] = "";
            // Tel11 was set to an empty string above, and this later assignment replaces it, so
            // the stored value is LinkTel1.
            dicBill["Tel11"] = LinkTel1;
            dicBill["Department1"] = "0";
            dicBill["Tel21"] = "";
            dicBill["Tel22"] = "";
            dicBill["Tel23"] = "";
            dicBill["Tel24"] = "";
            dicBill["Mobile1"] = LinkMobile1;
            dicBill["Hobby1"] = "";
            dicBill["Birthday1"] = "";
            dicBill["Linkman2"] = "";
            dicBill["Tel31"] = "";
            dicBill["Tel32"] = "";
            dicBill["Department2"] = "0";
            dicBill["Birthday2"] = "1900-01-01";
            dicBill["Job2"] = "";
            dicBill["Tel41"] = "";
            dicBill["Tel42"] = "";
            dicBill["Tel43"] = "";
            dicBill["Fax4"] = "";
            dicBill["Mobile2"] = "";
            dicBill["Hobby2"] = "";
            dicBill["Linkman3"] = "";
            dicBill["CreditDate"] = System.DateTime.Now.ToString();
            dicBill["CreditAmount"] = "0";
            dicBill["CreditAmountUsed"] = "0";
            dicBill["TelphoneFormat"] = GetChineseSpell.Convert(FullName);
            dicBill["UFlag"] = "1";
            dicBill["DataSource"] = "";
            dicBill["Priority"] = "1";
            dicBill["AccountTitle"] = "";
            dicBill["IsIntegral"] = "1";
            dicBill["IntegralInitDate"] = "";
            dicBill["IntegralStopDate"] = "";
            dicBill["PaymentType"] = "";
            dicBill["IntegralFix"] = "1";
            dicBill["GatherBTypeID"] = GatherBTypeID;
            dicBill["Integral"] = "1";
            dicBill["PrimitiveIntegral"] = "1";
            dicBill["CreditRemark"] = "";
            // The follow-up steps run only when sql_table_cm returns at least one row. Otherwise
            // AuditorMan stays empty and is returned as it is.
            dtt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_cm("t_Btype", dtt, dicBill).Copy();
            string AuditorMan = "";
            if (dtt.Rows.Count > 0)
            {
                DbHelperSQL demo = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName);
                // Reads Ename from t_Account where No equals UserCode and FullName matches. Both
                // values have their quotes doubled, and a null UserCode becomes an empty string.
                AuditorMan = demo.sqltoname("select  Ename from  t_Account  where  No='" + (UserCode ?? "").Replace("'", "''") + "' and  FullName='" + FullName.Replace("'", "''") + "'", 0);
                if (GatherBTypeID == "")
                {
                    int ee = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql("update t_Btype set PriceType=" + AuditorMan + " where PriceType=" + AuditorMan + "");
                }
                // Any exception from the edition calls, the location save or the line insert is
                // swallowed, so the caller still receives AuditorMan.
                try
                {
                    // The follow-up steps are skipped when the lookup returns "0".
                    if (AuditorMan != "0")
                    {
                        // editionname chooses the edition object. UpdateCustomerifexists then
                        // decides between that edition's UpdateCustomerupdate and this class's
                        // UpdateCustomerinsertdatashenhe.
                        BasePhoneInterface demoBra = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                        if (demoBra.UpdateCustomerifexists(DbName, AuditorMan))
                        {
                            demoBra.UpdateCustomerupdate(DbName, AuditorMan, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, FullName, LinkMobile1, pricetype);
                        }
                        else
                        {
                            UpdateCustomerinsertdatashenhe(DbName, "", AuditorMan, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, loginid, FullName, LinkMobile1);
                        }
                        // savedata stores Longitude and Latitude for AuditorMan, and it runs only
                        // when Longitude is non-empty.
                        if (Longitude.ToString() != "")
                        {
                            bool isre = savedata(DbName, AuditorMan, Longitude, Latitude);
                        }
                        // insertnewbtypeid links AuditorMan to LineID, and it runs only when
                        // LineID is neither null nor empty.
                        if (LineID != null && LineID != "")
                        {
                            bool islineid = insertnewbtypeid(DbName, AuditorMan, LineID, loginid);
                        }
                    }
                }
                catch { }
                // Both return paths give AuditorMan. It is empty when no row came back from the
                // insert.
                return AuditorMan;
            }
            return AuditorMan;
        }
        #region 费用 报账



        /// <summary>
        /// 费用
        /// </summary>
        /// <returns></returns>
        public override DataTable GetFeiYongCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            string strSql = "";
            // Lists t_Btype rows with UFlag 18, StopStatus 0 and a non-zero IntroducerID.
            // Punct_Fixed values 1 to 4 become fixed Chinese labels in Re, and any other value
            // gets the default label.
            strSql = "select No,FullName,(case when Punct_Fixed=1 then N'定额内' when Punct_Fixed=2 then N'定额外' when Punct_Fixed=3 then N'现金' when Punct_Fixed=4 then N'提成 '  else  N'标  准'  end) as  Re     from  t_Btype where  UFlag=18 and    StopStatus=0     and    IntroducerID<>0";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 部门
        /// </summary>
        /// <returns></returns>
        public override DataTable GetATypeCYList(string DbName, string strWhere)
        {
            DataTable dt = new DataTable();
            string strSql = "";
            // Lists t_Account rows whose EmpID appears as an AccountID in Food_Account, returning
            // No, Ename as Re, and correlationNo.
            strSql = "select No,( Ename ) as Re , correlationNo   from  t_Account where EmpID in (select AccountID from Food_Account)";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strSql.ToString(), dt);
        }

        /// <summary>
        /// 获取一个月未报账的单据
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="STypeID_"></param>
        /// <param name="OperatorId"></param>
        /// <param name="StartDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="BillCode"></param>
        /// <param name="BillTypeID"></param>
        /// <param name="Comment"></param>
        /// <returns></returns>
        public override DataTable GetNoApproved(string DbName, string STypeID_, string OperatorId, string StartDate, string EndDate, string BillCode, string BillTypeID, string Comment,string AudState)
        {
            // Billtype.GetBillTypeid maps the incoming code using EditionName. If it returns
            // blank, the raw code is kept and "0" becomes empty. Otherwise the mapped value
            // replaces BillTypeID.
            string BillTypeID1 = Billtype.GetBillTypeid(BillTypeID, EditionName);
            if (BillTypeID1.Trim() == "")
            {
                if (BillTypeID == "0")
                {
                    BillTypeID = "";
                }
                BillTypeID1 = BillTypeID;
            }
            else
            {
                BillTypeID = BillTypeID1;
            }

            // Codes "1", "2", "5", "6" and "7" become quoted id lists, so "5" becomes '1206'. The
            // whole list is then passed as one string in @BillTypeID.
            if (BillTypeID == ("1"))
            {
                BillTypeID = ("'7', '8', '32', '33', '1209', '1233'");
            }
            if (BillTypeID == ("2"))
            {
                BillTypeID = ("'37', '38', '22', '4005', '4006'");
            }
            if (BillTypeID == ("5"))
            {
                BillTypeID = ("'1206'");
            }
            if (BillTypeID == ("6"))
            {
                BillTypeID = ("'7320'");
            }
            if (BillTypeID == "7")
            {
                BillTypeID = ("'3204'");
            }
            IDataParameter[] parameters = new IDataParameter[8];
            // Each value is bound as a named SqlParameter. RunProcedure runs
            // Food_GetBillNoApproved with this array, and its result is returned through dt.
            parameters[0] = new System.Data.SqlClient.SqlParameter("@OperatorId", OperatorId);
            parameters[1] = new System.Data.SqlClient.SqlParameter("@StartDate", StartDate);
            parameters[2] = new System.Data.SqlClient.SqlParameter("@EndDate", EndDate);
            parameters[3] = new System.Data.SqlClient.SqlParameter("@BillCode", BillCode);
            parameters[4] = new System.Data.SqlClient.SqlParameter("@BillTypeID", BillTypeID);
            parameters[5] = new System.Data.SqlClient.SqlParameter("@Comment", Comment);
            parameters[6] = new System.Data.SqlClient.SqlParameter("@AudState", AudState);
            DataTable dt = new DataTable();
          
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).RunProcedure("Food_GetBillNoApproved", parameters, dt);
        }

        #endregion
    }
}
