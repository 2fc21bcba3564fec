/*
 * Runs SQL against the database named by DbName through SQLDBManger.getDbHelper to store product
 * display images, build a permission-filtered product cost report, summarise orders and sub-orders
 * over a time window, create a customer through the CrtBType stored procedure, and total stock
 * quantities in base units. Caller text is written into SQL literals after SqlLiteral doubles its
 * single quotes, while numbers and fixed fragments are concatenated directly. GetCostReport calls
 * getUserPower before it reads ANum, because that call fills the permission fields. AddBtype
 * chains the stored procedure with follow-up audit, location and line writes that depend on the
 * new id it returns.
 */
namespace DBUtility.PhoneInterface
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Runtime.CompilerServices;
    using System.Text;

    public partial class LanriRix : BasePhoneInterface
    {
        /// <summary>
        /// 插入商品详情展示图片
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="typeid"></param>
        /// <param name="image"></param>
        /// <param name="i"></param>
        public void InsertHHPtypeImg(string DbName, string typeid, byte[] image, int i)
        {
            // The image bytes are not part of the SQL text and are handed to Writre separately; i
            // goes in unquoted as ImgIndex, and OprTime is DateTime.Now formatted by its
            // culture-dependent ToString.
            string cmdText = string.Format("insert into PtypeImg_HH (PtypeID,ImgIndex,OprTime) values ('{0}',{1},'{2}')", SqlLiteral(typeid), i, DateTime.Now.ToString());
            DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Writre(cmdText, image);
        }

        public override DataTable GetCostReport(string DbName, string STypeid, string StartTime, string EndTime, string Etypeid_, string ATypeID_, string loginid)
        {
            // The permission fields are filled by ref here, and ANum is read below to choose the
            // visibility rule, so this call has to come first.
            this.getUserPower(DbName, loginid, ref this.PNum, ref this.BNum, ref this.KNum, ref this.ANum, ref this.SNum, ref this.ENum);
            StringBuilder builder = new StringBuilder();
            string parid = "";
            string corderid = "";
            // Three visibility rules apply: admin sees every row with the raw B_TypeID, ANum "106"
            // sees every row with Etypeid reported as B_TypeID, and anyone else gets a mapped
            // B_TypeID from HHPC_BdHyFun and only rows updated by users whose role Parid is the
            // login id.
            if (string.Equals(loginid, "admin"))
            {
                corderid = "A.B_TypeID as B_TypeID";
                parid = "";
            }
            else
            {
                if (string.Equals(this.ANum, "106"))
                {
                    corderid = "A.Etypeid as B_TypeID";
                    parid = "";
                }
                else
                {
                    corderid = "(select cy.etypeid from HHPC_BdHyFun cy where cy.AddTypeID = a.B_TypeID and cy.HyType = 0) as B_TypeID";
                    parid = " and A.Updater in (select UserID from HHCore_Role where Parid = '" + SqlLiteral(loginid) + "')";
                }
            }
            // An empty price-type id falls back to "GetPtypePriceType", which becomes the Resv1
            // key looked up in the E subquery below.
            if (ATypeID_ == "")
            {
                ATypeID_ = "GetPtypePriceType";
            }
            builder.Append("SELECT * FROM (SELECT ");
            builder.Append("A.B_TypeID as BTypeID,");
            builder.Append("A.S_TypeID as STypeID,");
            builder.Append("A.P_TypeID as PTypeID,");
            builder.Append("A.K_TypeID as KTypeID,");
            builder.Append("A.C_TypeID as CTypeID,");
            builder.Append("A.A_TypeID as ATypeID,");
            builder.Append("'' as ETypeID,");
            builder.Append("A.OprNO,A.OprTime,A.Updater,A.UpdateTime,A.O_TypeID,A.GatherBType,");
            builder.Append("(select RealName from HHKC_Power where UserID = A.Updater) as Updaters,");
            builder.Append("(select FullName from HHKC_Login where UserCode = A.Updater) as UpdatersName,");
            builder.Append("(select TypeName from HHPC_BT_Type where TypeTable = 'KC' and TypeID = A.K_TypeID) as KTypeName,");
            builder.Append("(select TypeName from HHPC_BT_Type where TypeTable = 'ST' and TypeID = A.S_TypeID) as STypeName,");
            // The result carries both BTypeID (raw) and B_TypeID (chosen by the rule above), while
            // ETypeID is always an empty string.
            builder.Append("(select top 1 TypeName from HHPC_BT_Type where TypeTable = 'BT' and TypeID = A.B_TypeID) as BTypeName," + corderid);
            // Only products with GatherBType = 0 are listed; parid is empty for admin and ANum
            // "106", so no updater filter is added for them.
            builder.Append(" FROM hhpc_ptype A WHERE A.GatherBType = 0 " + parid);
            // T is cross-joined with the one-row subquery E, so every product row gets the same
            // ETypeName, which is '无' when no matching parameter row exists.
            builder.Append(") T,");
            builder.Append("(SELECT (case when (select Max(RepTypeName) from HHPC_BT_Parameter where RepType=1 and Resv1='" + SqlLiteral(ATypeID_) + "' and Resv2 = 1) is null then '无' else (select top 1 RepTypeName from HHPC_BT_Parameter where RepType=1 and Resv1='" + SqlLiteral(ATypeID_) + "' and Resv2 = 1) end) as ETypeName");
            builder.Append(") E");
            builder.Append(" ORDER BY T.OprTime DESC");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(builder.ToString()).Tables[0];
        }

        public override DataTable TodayDataa(string DbName, string stypeid, string StartTime, string EndTime)
        {
            // Both bounds are escaped once and reused in every subquery; they are compared with
            // OprTime inclusively at both ends.
            StartTime = SqlLiteral(StartTime);
            EndTime = SqlLiteral(EndTime);
            StringBuilder builder = new StringBuilder();
            builder.Append("SELECT");
            builder.Append(" Count(OrderID) AS zhiorders,");
            builder.Append(" Sum(F_Amount) AS zhiamount,");
            builder.Append(" Sum(B_ArriveAmount) AS r,");
            builder.Append("(SELECT Count(OrderID) FROM HHPC_Order WHERE OprTime >= '" + StartTime + "' AND OprTime <= '" + EndTime + "' ");
            builder.Append(") AS kaiorders,");
            // These four state counts and sums have no time filter and cover all orders, unlike
            // firmedorders below, which counts state 6 only inside the window.
            builder.Append("(SELECT Count(OrderID) FROM HHPC_Order WHERE State = '6') AS jinfirmedorders,");
            builder.Append("(SELECT SUM(F_Amount) FROM HHPC_Order WHERE State = '6') AS crfirmedorders,");
            builder.Append("(SELECT Count(OrderID) FROM HHPC_Order WHERE State = '4') AS jinorders,");
            builder.Append("(SELECT SUM(F_Amount) FROM HHPC_Order WHERE State = '4') AS jinamount,");
            builder.Append("(SELECT Count(OrderID) FROM HHPC_Order WHERE OprTime >= '" + StartTime + "' AND OprTime <= '" + EndTime + "' ");
            builder.Append("AND State = '6') AS firmedorders");
            builder.Append(",");
            // b and a sum arrival amounts over every sub-order in the window, without the
            // exclusions applied to the outer order rows.
            builder.Append("(SELECT Sum(B_ArriveAmount) FROM HHPC_SubOrder WHERE HHPC_SubOrder.OprTime >= '" + StartTime + "' AND HHPC_SubOrder.OprTime <= '" + EndTime + "') AS b,");
            builder.Append("(SELECT Sum(A_ArriveAmount) FROM HHPC_SubOrder WHERE HHPC_SubOrder.OprTime >= '" + StartTime + "' AND HHPC_SubOrder.OprTime <= '" + EndTime + "') AS a");
            builder.Append(" FROM HHPC_Order WHERE (OprTime >= '" + StartTime + "')");
            // NOT applies to the comparison, so an order is dropped only when exactly one
            // in-window sub-order has B arrival and no A arrival; for example, an order with two
            // such sub-orders counts 2, not 1, and is kept.
            builder.Append(" AND (OprTime <= '" + EndTime + "') AND NOT (SELECT Count(OrderID) FROM HHPC_SubOrder WHERE HHPC_SubOrder.OrderID = HHPC_Order.OrderID");
            builder.Append(" AND HHPC_SubOrder.OprTime >= '" + StartTime + "' ");
            builder.Append("AND HHPC_SubOrder.OprTime <= '" + EndTime + "' AND A_ArriveAmount = 0 AND B_ArriveAmount > 0) = 1");
            // The mirror exclusion drops orders with exactly one in-window sub-order that has A
            // arrival but no B arrival.
            builder.Append(" AND NOT (SELECT Count(OrderID) FROM HHPC_SubOrder WHERE HHPC_SubOrder.OrderID = HHPC_Order.OrderID AND HHPC_SubOrder.OprTime >= '" + StartTime + "' ");
            builder.Append("AND HHPC_SubOrder.OprTime <= '" + EndTime + "' AND A_ArriveAmount > 0 AND B_ArriveAmount = 0) = 1");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(builder.ToString()).Tables[0];
        }

        public override string AddBtype(string DbName, string editionname, string Parid, string UserCode, string FullName, string TelAndAddress, string LinkMan1, string LinkMobile1, string LinkTel1, string LinkComment1, string pricetype, string ETypeID, string UpdateReason, string Image1, string Image2, string Image3, string Longitude, string Latitude, string Distance, string LineID, string loginid, string GatherBTypeID)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            DataTable table = new DataTable();
            // Arguments are mapped to the CrtBType procedure's parameter names; Mobile takes
            // LinkTel1, CPhone takes LinkMobile1 and CLinkTel takes LinkComment1, and most other
            // fields are fixed to "" or "0".
            parameters["PTypeID"] = Parid;
            parameters["Cname"] = FullName;
            parameters["Cusername"] = UserCode;
            // UserCode is cut to the first six characters of FullName; a ten-character name keeps
            // only its first six.
            parameters["UserCode"] = FullName.Length > 6 ? FullName.Substring(0, 6) : FullName;
            parameters["CActCode"] = GetChineseSpell.Convert(FullName);
            parameters["CTrafficRoute"] = TelAndAddress;
            parameters["Mobile"] = LinkTel1;
            parameters["ELongitude"] = "";
            parameters["CPhone"] = LinkMobile1;
            parameters["FaxCode"] = "";
            parameters["PostCode"] = "";
            parameters["Cperson"] = LinkMan1;
            parameters["CIsEnable"] = "";
            parameters["CComment"] = "";
            // CIsAudit is only sent for the HHIIHUNAN edition, so other editions pass one
            // parameter fewer.
            if (string.Equals(editionname, "HHIIHUNAN"))
            {
                parameters["CIsAudit"] = "";
            }
            parameters["BankCode"] = "";
            parameters["IntProfiles"] = "";
            parameters["BankName"] = "";
            parameters["CNIDCode"] = "0";
            parameters["OffiDate"] = "0";
            parameters["LicenseDate"] = "0";
            parameters["CertDate"] = "0";
            parameters["EMail"] = "";
            parameters["CJuristicPerson"] = "0";
            parameters["EqpMoney"] = "0";
            parameters["ELatitude"] = "";
            parameters["CLinkTel"] = LinkComment1;
            parameters["CNearCustomer"] = "0";
            parameters["CInvoiceType"] = "D";
            parameters["CActlNo"] = "";
            parameters["CCreditTemplate"] = "";
            parameters["IntPayMonth"] = "0";
            table = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table_hh("CrtBType", table, parameters);
            // Column 0 of the first row is the new customer id and column 1 a second value; an id
            // of "0" marks no customer created. An empty result table throws here, before the try
            // block.
            string s = table.Rows[0][0].ToString().Trim();
            string str2 = table.Rows[0][1].ToString().Trim();
            table.Dispose();
            // Any exception from the follow-up writes is swallowed by the empty catch, so the id
            // from the procedure is still returned even if those writes did not finish.
            try
            {
                BasePhoneInterface localizedPhoneInterfaceVersion;
                if (!"0".Equals(s))
                {
                    // The edition-specific interface handles the existence check and update, while
                    // the insert path runs on this instance.
                    localizedPhoneInterfaceVersion = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                    if (localizedPhoneInterfaceVersion.UpdateCustomerifexists(DbName, s))
                    {
                        localizedPhoneInterfaceVersion.UpdateCustomerupdate(DbName, s, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, FullName, LinkMobile1, pricetype);
                    }
                    else
                    {
                        this.UpdateCustomerinsertdatashenhe(DbName, "", s, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, loginid, FullName, LinkMobile1);
                    }
                    // Location is saved only when Longitude is non-empty; a null Longitude throws
                    // here, lands in the catch, and also skips the line step below.
                    if (!"".Equals(Longitude.ToString()))
                    {
                        this.savedata(DbName, s, Longitude, Latitude);
                    }
                    if (!string.IsNullOrEmpty(LineID))
                    {
                        this.insertnewbtypeid(DbName, s, LineID, loginid);
                    }
                }
            }
            catch
            {
            }
            // On failure ("0") the second column is returned instead of the id, so callers get
            // either the new id or that value.
            return (("0" == s) ? str2 : s);
        }

        public override DataTable GetStockGoodsNumber(string DbName, string KTypeid, string PTypeid)
        {
            string str = "";
            StringBuilder builder = new StringBuilder();
            if (!"".Equals(PTypeid.ToString().Trim()))
            {
                // The product filter is a prefix match on TypeIDPath, so the given type and every
                // type whose path starts with it are included.
                str = str + " and A.P_TypeID in (select TypeID from HHPC_bt_Type where TypeTable='PT' and TypeIDPath like '" + SqlLiteral(PTypeid) + "%')";
            }
            if (!"".Equals(KTypeid.ToString().Trim()))
            {
                str = str + " AND A.K_TypeID = '" + SqlLiteral(KTypeid) + "'";
            }
            // Each quantity is converted to base units through the matching GoodUnit row's
            // ConvertRate, which counts as 1 when the left join finds no row; 3 units at rate 12
            // add 36.
            builder.Append("select sum(A.S_ALLQty*isnull((HHPC_GoodUnit.ConvertRate),1)) as S_ALLQty,");
            builder.Append("sum(A.S_CYQty*isnull((HHPC_GoodUnit.ConvertRate),1)) as S_CYQty,");
            builder.Append("sum(A.S_HPQty*isnull((HHPC_GoodUnit.ConvertRate),1)) as S_HPQty,");
            builder.Append("sum(A.S_PGQty*isnull((HHPC_GoodUnit.ConvertRate),1)) as S_PGQty,");
            builder.Append("sum(A.S_BFQty*isnull((HHPC_GoodUnit.ConvertRate),1)) as S_BFQty,");
            builder.Append("sum(A.S_ZSQty*isnull((HHPC_GoodUnit.ConvertRate),1)) as S_ZSQty,");
            builder.Append("sum(A.S_ZGQty*isnull((HHPC_GoodUnit.ConvertRate),1)) as S_ZGQty,");
            builder.Append("sum(A.S_XSQty*isnull((HHPC_GoodUnit.ConvertRate),1)) as S_XSQty,");
            // The S_YCQty sum is returned under the alias S_TCQty.
            builder.Append("sum(A.S_YCQty*isnull((HHPC_GoodUnit.ConvertRate),1)) as S_TCQty ,");
            // Sales plus CY minus HP is multiplied by the unit conversion rate here; rows where sales plus
            // CY minus HP is zero or negative add 0 rather than reducing the total.
            builder.Append("sum(case when S_XSQty + S_CyQty- S_HpQty <= 0 then 0 else (S_XSQty + S_CyQty- S_HpQty)*isnull((HHPC_GoodUnit.ConvertRate),1) end ) as S_KCYQty from HHPC_Stock A LEFT OUTER JOIN  HHPC_GoodUnit ON A.P_TypeID = HHPC_GoodUnit.PTypeID AND A.U_TypeID = HHPC_GoodUnit.TypeID");
            // The constant 1=1 lets each optional filter start with AND whether or not any filter
            // was added.
            builder.Append(" where 1=1 " + str);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(builder.ToString()).Tables[0];
        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL literal, for example
        /// a'b becomes a''b; null is returned as null.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
