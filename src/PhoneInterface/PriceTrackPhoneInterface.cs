/*
 * Answers price-tracking and bill-audit queries for a phone client against the database named by
 * DbName. The price query builds its SQL as text and escapes each caller value through
 * EscapeSqlLiteral before splicing it in. The audit methods instead pass SqlParameter objects to
 * the stored procedure named by bill_d.Q61376. Before that call, each audit method resolves
 * OperatorId to an employee ID through GetEmployeeID, which costs one extra query.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using DBUtility;
using DBUtility.DBManager;
using System.Data.SqlClient;

namespace DBUtility.PhoneInterface
{
    class PriceTrackPhoneInterface : PhoneInterfaceExtended
    {
        /// <summary>
        /// 查询商品资料 -- 价格盯盘
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="PTypeID"></param>
        /// <param name="BTypeID"></param>
        /// <param name="STYPEID"></param>
        /// <returns></returns>
        public override DataTable GetPriceTrackOnLine(string DbName, string PTypeID, string BTypeID, string STYPEID)
        {
        
          
            StringBuilder sb = new StringBuilder();
            System.Data.DataTable dt = new DataTable();

            // Collects the product and customer conditions that are appended to the end of the
            // fixed query, and stays empty when both IDs are blank.
            string filter = "";

            // PTypeID must not be null, because Trim is called on it; a value of only whitespace
            // counts as blank and adds no product condition.
            if (!"".Equals(PTypeID.Trim().ToString()))
            {
                try
                {
                    string[] ss = PTypeID.Split(',');
                    // A single ID such as "12" splits into one element and uses Q67230 plus the
                    // SType='1' condition; "12,15" splits into two and uses Q67246 with nothing
                    // added.
                    if (ss.Length == 1)
                    {
                        filter = string.Format(bill_d.Q67230, EscapeSqlLiteral(PTypeID), " and t_Type.SType='1'");
                    }
                    else
                    {
                        filter = string.Format(bill_d.Q67246, EscapeSqlLiteral(PTypeID), "");
                    }
                }
                catch
                {
                    // If anything in the branch above throws, the single-ID form is used.
                    filter = string.Format(bill_d.Q67230, EscapeSqlLiteral(PTypeID), " and t_Type.SType='1'");
                }
            }




            // BTypeID must also be non-null; when set, its condition is appended after any product
            // condition.
            if (!"".Equals(BTypeID.Trim().ToString()))
            {
                filter += " and b.BTypeID='" + EscapeSqlLiteral(BTypeID) + "'";
            }



            // The inner select takes one price per PriceManageDetail row, choosing Price to PriceE
            // for PType 1 to 5 and 0 otherwise. RANK then numbers the rows in each PType, PTypeID,
            // KTypeID and STypeID group by BillData, newest first, and top 500 caps the rows
            // returned.
            string sql = @"select  top 500 K.KTypeName,tmp1.BillDate,tmp1.FullName as BTypeName,e.name as EmployeeName,p.name,p.Barcode,p.PYCode,tmp1.UnitPrice as SPrice,tmp1.UnitPrice
        from (select t.BillID,t.BillNumber,t.TypeID,t.UnitPrice,t.BillDate,t.InputETypeID,t.FullName,t.ETypeID,t.PType,t.PTypeID
		from (select t.BillID,t.BillNumber,t.TypeID,t.UnitPrice,t.BillDate,t.InputETypeID,t_BType.FullName,t.ETypeID,
				 t_Type.Type as PType,t.PTypeID,
		               RANK() over (PARTITION BY PType,PTypeID,KTypeID,STypeID ORDER BY BillData desc) rk
			 from (select GetDate() as BillData,AutoID as BillID, 'N/A' as BillNumber, 7 as TypeID,
					CASE PType 
					WHEN 1 THEN PriceManageDetail.Price 
					WHEN 2 THEN PriceManageDetail.PriceB 
					WHEN 3 THEN PriceManageDetail.PriceC 
					WHEN 4 THEN PriceManageDetail.PriceD 
					WHEN 5 THEN PriceManageDetail.PriceE 
					ELSE 0 
				     END  AS UnitPrice,
				       GetDate() as BillDate,nvl(['DBName']."".""dbo"".getetypeid(), 0) as InputETypeID
				from PriceManageDetail) as t
			LEFT JOIN t_Type ON t_Type.ID = t.PTypeID
			LEFT JOIN t_BType ON t_BType.ID = t.BTypeID
			left join t_ptype p on p.id=t_type.ID
		) as tmp1 left join t_Employee e on e.id=tmp1.ETypeID
		left join t_PriceManage pm on tmp1.BTypeID=pm.BTypeID 
		left join t_Branch B on pm.STypeID=B.ID
		" + filter;
            return SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(),dt);
        }

       

        private string GetEmployeeID(string DbName, string OperatorId)
        {
            string sqlstring = string.Format(bill_d.Q67872, EscapeSqlLiteral(OperatorId));
            DataTable dt = SQLDBManger.getDbHelper(DbName).sql_table(sqlstring.ToString(), new DataTable());
            if (dt.Rows.Count > 0)
            {
                string ETypeID = dt.Rows[0]["ETypeID"].ToString(); //登录员工ID
                return ETypeID;
            }
            else
            {
                return "0";
            }
        }

        /// <summary>
        /// 订单审核列表    6 -- 订单   
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="STypeID_"></param>
        /// <returns></returns>
        public override DataTable IsNoApproved(string DbName, string STypeID_, string editionname ,string OperatorId, string StartDate, string EndDate,string BillCode,string BillTypeID,string Comment,string AudState)
        {
            // All three audit methods call the same procedure and differ in the @IsRedBlue,
            // @BillID and @ShowCount values they pass.
            IDataParameter[] param = new IDataParameter[6];
            param[0] = new SqlParameter("@IsRedBlue", bill_d.Q83063);
            param[1] = new SqlParameter("@BillID", bill_d.Q2074);
            param[2] = new SqlParameter("@ETypeID", GetEmployeeID(DbName, OperatorId));
            param[3] = new SqlParameter("@Sign", bill_d.Q2074);
            param[4] = new SqlParameter("@ShowCount", bill_d.Q59748);
            DataTable dt = SQLDBManger.getDbHelper(DbName).RunProcedure(bill_d.Q61376, param, new DataTable());
            // Clone copies only the schema, so ImportRow can add the selected rows with matching
            // columns while dt itself is left untouched.
            DataTable nDtNew = dt.Clone();
            DataRow[] dtrow;
            // AudState "1" keeps the rows whose AudStat is '0'; any other value, null included,
            // keeps the rows whose AudStat is neither '0' nor '4'.
            if (AudState == "1")
            {
                dtrow = dt.Select(" AudStat='0' ");
            }
            else
            {
                dtrow = dt.Select(" AudStat<>'0' and AudStat<>'4' ");
            }

            foreach (DataRow rows in dtrow)
            {
                nDtNew.ImportRow(rows);
            }
            return nDtNew;
        }

        /// <summary>
        /// 销售审核
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="STypeID_"></param>
        /// <param name="nBillID"></param>
        /// <returns></returns>
        public override bool GetReview(string DbName, string STypeID_,string OperatorId, string nBillID, string AudStat, string AudExplain, string BillIndexType, string strReturnBillCode)
        {
            // The returned table is not inspected, so the method returns true whenever the
            // procedure call does not throw.
            IDataParameter[] param = new IDataParameter[6];
            param[0] = new SqlParameter("@IsRedBlue", bill_d.Q83182);
            param[1] = new SqlParameter("@BillID", nBillID);
            param[2] = new SqlParameter("@ETypeID", GetEmployeeID(DbName, OperatorId));
            param[3] = new SqlParameter("@Sign", bill_d.Q2074);
            param[4] = new SqlParameter("@ShowCount", bill_d.Q85876);
            DataTable dt = SQLDBManger.getDbHelper(DbName).RunProcedure(bill_d.Q61376, param, new DataTable());
            return true;
        }

        /// <summary>
        /// 是否审核
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="STypeID_"></param>
        /// <param name="BillNumberId"></param>
        /// <returns></returns>
        public override bool IsAudit(string DbName, string STypeID_, string OperatorId, string BillNumberId,string BillType)
        {
            // Same call as GetReview, but with the bill number as @BillID and the Q85703 flag; it
            // likewise returns true unless the call throws.
            IDataParameter[] param = new IDataParameter[6];
            param[0] = new SqlParameter("@IsRedBlue", bill_d.Q85703);
            param[1] = new SqlParameter("@BillID", BillNumberId);
            param[2] = new SqlParameter("@ETypeID", GetEmployeeID(DbName, OperatorId));
            param[3] = new SqlParameter("@Sign", bill_d.Q2074);
            param[4] = new SqlParameter("@ShowCount", bill_d.Q85876);

            DataTable dt = SQLDBManger.getDbHelper(DbName).RunProcedure(bill_d.Q61376, param, new DataTable());

            return true;
        }
    
        /// <summary>
        /// 获取单据信息--审核人单据日期
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="Billid"></param>
        /// <returns></returns>
        public override DataTable GetBillDateorPerson(string DbName, string STypeID_, string billtypeid,string Etypeid ,string Billid)
        {
            // Only Billid reaches the query, escaped into the Q85884 template.
            string strwhere = string.Format(bill_d.Q85884, EscapeSqlLiteral(Billid));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strwhere.ToString(), new DataTable());
        }
    }
}
