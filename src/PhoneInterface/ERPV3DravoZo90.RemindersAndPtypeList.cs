/*
 * Each method builds SQL text from caller strings passed through EscapeSqlValue, runs it with the
 * helper that SQLDBManger.getDbHelper returns for the named database, and returns the first table
 * of the result. The three visit-report methods read different sources: meeting rows counted per
 * BTypeID, summed report and call figures, and sale orders checked against an employee code. The
 * two product-list methods share one pattern: lookups on tbEmployee and tbChkPerson set three
 * flags, an optional filter fragment is built, and the flags pick which tbPType query gets that
 * fragment appended. No state is kept between calls.
 */
using System;
using System.Data;
using DBUtility.DBManager;
namespace DBUtility.PhoneInterface
{
    public partial class ERPV3DravoZo90:BasePhoneInterface
    {

        #region 寻商
        /// <summary>
        /// Counts meeting-person rows per BTypeID in the date range. mid is the highest meetid in
        /// each group and totalFreq is the row count. The join uses only the single row that Top 1
        /// returns from tbCustomerOrderType, so ename is matched against that row's odertypeOneName
        /// alone.
        /// </summary>
        public override DataTable JsonGetXuBaifang(string DbName, string ename, string bdate, string edate)
        {
            DataTable data = new DataTable();
            // The fragment starts with "and" because it is appended after "where 1=1". BETWEEN
            // includes both bdate and edate.
            string Sqlwhere = "and  e.odertypeOneName='" + EscapeSqlValue(ename) + "' and  a.BillDate between '" + EscapeSqlValue(bdate) + "' and '" + EscapeSqlValue(edate) + "'";
            string Sql = null;
            Sql = "SELECT * FROM (Select b.BTypeID,max(a.meetid) mid,count(1) totalFreq  From tbxsMeetInfo  a  INNER join (Select * from tbxsMeetPerson where 1=1 )  b on a.meetid=b.meetid  "
                + " INNER JOIN  " 
                + "  (Select Top 1  *  From tbCustomerOrderType  ) e  "
                + " On a.odertypeone = e.odertypeOneId where 1=1 " + Sqlwhere + " group by b.BTypeID)  f ";

            return SQLDBManger.getDbHelper(DbName).Query(Sql).Tables[0];
        }
        #endregion
        #region 寻意方
        /// <summary>
        /// Union All of two parts. The first sums JH, LL and XS from tpInverstReport for PhoneID =
        /// ename. It keeps only BTypeIds with an active Highclass 1, SType 10 manager and adds
        /// SName and fullname by left joins. The second sums JH and LL from tpBuyCall for PhoneName
        /// = ename. It drops any BTypeid found anywhere in tpInverstReport, whatever its date.
        /// Meetnum is JH plus LL, so JH 3 and LL 2 give 5.
        /// </summary>
        public override DataTable JsonGetXuyifang(string DbName, string ename, string bdate, string edate)
        {
            DataTable data = new DataTable();
            // CONVERT with style 120 to varchar(10) keeps only yyyy-mm-dd, so an edate of a given
            // day includes rows from any time on that day. Plain convert(decimal) in the first
            // part has scale 0 and rounds fractions, so JH 2.6 counts as 3. The second part's
            // decimal(18,2) keeps two places.
            string Sql = @"Select * from
                          (Select Distinct * From (Select f.BTypeId, f.BTypeName,'' as CountryName,0 debtamount,convert(decimal,convert(decimal,JH))+ convert(decimal,LL) Meetnum,
convert(decimal,XS) sumFreq,0 sumNum,0 debtAmount,'' fullname,'' SName
FROM
(Select Max(b.BTypeId) BTypeId,a.phoneid,Sum(a.JH) JH,Sum(a.LL) LL,Sum(a.XS) XS  From tpInverstReport a inner join tbmanager b on a.Btypeid=b.btypeid where CONVERT(varchar(10), a.addtime, 120) between '" + EscapeSqlValue(bdate) + "' and '" + EscapeSqlValue(edate) + "' And a.PhoneID='" + EscapeSqlValue(ename) + @"' 
                                        Group By PhoneID,a.btypeid ) A
                                    inner Join
                                        (Select b.BTypeId,Max(b.BTypeName) BTypeName from tbManager b Where 
                                        b.Highclass = 1 And b.MUserId <> 0 And  b.State = 1 And b.SType = 10 Group By b.BTypeID ) f 
                                         on  a.BTypeId=f.BTypeId 
                                        )
                                         A left outer join 
                                         (Select b.SName,b.BTypeId from tbmanager b Where b.Highclass = 1 
                                         And b.MUserId <> 0 And  b.State = 1 And b.SType = 10 Group By b.BTypeID,sname ) g
                             on A.BTypeId=g.BTypeId left outer join
                              (SELECT BTypeId,MAX(d.fullname) fullname FROM  dbo.tbmanager  d   WHERE d.highclass=1 AND d.STYPE=0 GROUP BY BTypeId) e
                                    ON A.BTypeId=e.BTypeId )AAA
                                    Union All
Select * From (Select BTypeId, BTypeName,'' as CountryName,0 debtamount,convert(decimal(18,2),convert(decimal(18,2),JH))+convert(decimal(18,2),LL) Meetnum,0 sumFreq,0 sumNum,0 debtAmount,
'' fullname,SName From (Select BTypeId, BTypeName,0 debtamount,SUM(convert(decimal(18,2),JH))JH,SUM(convert(decimal(18,2),LL))LL,0 sumFreq,0 sumNum,0 debtAmount,'' fullname,'' SName 
From  tpBuyCall where CONVERT(varchar(10), AddTime, 120) between '" + EscapeSqlValue(bdate) + "' and '" + EscapeSqlValue(edate) + "' And PhoneName='" + EscapeSqlValue(ename) + @"' 
                                        Group By PhoneName,BTypeID,Btypename,debtAmount,fullname,Sname ) A
                                    Where NOT EXISTS (Select R.BTypeid From tpInverstReport R where R.Btypeid = A.BTypeid ))AA
                        Order By BTypeId";
  
            return SQLDBManger.getDbHelper(DbName).Query(Sql).Tables[0];
        }
        #endregion
        #region 寻未访商
        /// <summary>
        /// Picks one of three queries. The first lookup decides whether ename is an employee with a
        /// sale order, as BUserCode, dated inside the range. The result columns differ by branch:
        /// BTypeId, SName and UserName in the first, BTypeId, SName and fullname in the others.
        /// </summary>
        public override DataTable JsonGetWeifang(string DbName, string ename, string bdate, string edate)
        {
            DataTable data = new DataTable();
            string sql = "";
            // Returns ename's UserCode only when an order exists with bdate <= BillDate <= edate.
            // Zero rows means the code is unknown or has no order in range.
            string Sql_ = "SELECT a.UserCode FROM tbEmployee a WHERE Exists (Select 1 From tbSaleOrder s Where s.BUserCode=a.UserCode And s.BillDate <= '" + EscapeSqlValue(edate) + "' And s.BillDate >= '" + EscapeSqlValue(bdate) + "') And a.UserCode='" + EscapeSqlValue(ename) + "'";
            DataTable _DT = SQLDBManger.getDbHelper(DbName).Query(Sql_).Tables[0];
            if (_DT.Rows.Count > 0)
            {
                // A NULL UserCode reads as an empty string through ToString, which sends control
                // to the fallback query.
                if (_DT.Rows[0][0].ToString() != "")
                {
                    //当前访商
                    sql = @"SELECT A.BTypeId, MAX(d.SName) SName, C.UserName FROM tbSaleOrder A 
                            INNER JOIN dbo.tbManager d on d.BTypeId=A.BTypeId LEFT OUTER JOIN 
                            dbo.V_tbManagerPersonType c ON d.BTypeId=c.BTypeId 
                            WHERE 1=1 AND A.Btypeid = d.BTypeId and A.BUserCode='" + EscapeSqlValue(ename) + @"' 
                            And A.BillDate <= '" + EscapeSqlValue(edate) + "' And A.BillDate >= '" + EscapeSqlValue(bdate) + @"'
                            group by A.BTypeId, C.UserName";
                    // UNION, not UNION ALL, removes duplicate rows between the two parts. This
                    // part lists customers from sale order entries in range that are linked to
                    // ename through V_tbManagerPersonType with SType 0. It excludes any BTypeId
                    // that appears on a sale order in the same range.
                    sql += @"  UNION SELECT B.BTypeID,b.BTypeName,b.UserName FROM
                             (Select Distinct b.BTypeId From tbSaleOrder a inner join tbSaleOrderEntry b on a.VchCode=b.ParID 
                             Where a.BillDate <= '" + EscapeSqlValue(edate) + "' And a.BillDate >= '" + EscapeSqlValue(bdate) + @"' And Exists (Select distinct btypeid from tbManager where SType=10 and State=1 and exists 
                             (Select 1 From tbManager a WHERE a.SType=10 and a.BTypeId=tbManager.BTypeID
                             ))) a inner join V_tbManagerPersonType b On a.BTypeId=b.BTypeId inner join V_tbManagerPersonType c
                             On Not Exists (Select BTypeID from tbmanager where SType=2 and BTypeid = a.BTypeID) where b.SType=0 and b.UserCode='" + EscapeSqlValue(ename) + @"' 
                             And b.BTypeId Not In (Select BTypeId From tbSaleOrder Where BillDate <= '" + EscapeSqlValue(edate) + "' And BillDate >= '" + EscapeSqlValue(bdate) + @"')
                             ";

                }
                else
                {
                    // The outer WHERE a.BTypeId=0 limits the result to rows whose BTypeId is 0.
                    // The inner filter already keeps only SType 10 customers that have orders from
                    // ename in range.
                    sql = @"SELECT a.BTypeId,MAX(a.SName) SName,MAX(a.fullname) fullname 
FROM (SELECT a.BTypeId,a.SName,b.fullname FROM dbo.tbManager a LEFT OUTER JOIN 
(Select BTypeId,MAX(EName) fullname from tbManager Where Highclass = 1 And MUserId <> 0 And  State = 1 And SType=0 
Group by BTypeId) b 
 ON a.BTypeId=b.BTypeId
WHERE 1=1 AND a.STYPE=10 AND a.BTypeId In (Select BTypeId From tbSaleOrder Where BUserCode='" + EscapeSqlValue(ename) + "' And BillDate <= '" + EscapeSqlValue(edate) + "' And BillDate >= '" + EscapeSqlValue(bdate) + @"')) a
WHERE a.BTypeId=0 GROUP BY a.BTypeId";
                }
            }
            else
            {
                // Same SQL as the blank-code branch, so both fallbacks return the same columns.
                sql = "SELECT a.BTypeId,MAX(a.SName) SName,MAX(a.fullname) fullname FROM (SELECT a.BTypeId,a.SName,b.fullname FROM dbo.tbManager a LEFT OUTER JOIN (Select BTypeId,MAX(EName) fullname from tbManager Where Highclass = 1 And MUserId <> 0 And  State = 1 And SType=0 Group by BTypeId) b  ON a.BTypeId=b.BTypeId WHERE 1=1 AND a.STYPE=10 AND a.BTypeId In (Select BTypeId From tbSaleOrder Where BUserCode='" + EscapeSqlValue(ename) + "' And BillDate <= '" + EscapeSqlValue(edate) + "' And BillDate >= '" + EscapeSqlValue(bdate) + "')) a WHERE a.BTypeId=0 GROUP BY a.BTypeId";
            }

            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }
        #endregion

        #region 根据员工code获取员工可以定制的资料范围
        /// <summary>
        /// Returns active AuxPty 1 items from tbPType, always with Status '1'. Three lookups decide
        /// whether the list is narrowed to items with DEtailNum &gt; 0 owned by loginid or by no
        /// one. Parid or a text search can further filter the rows.
        /// </summary>
        public override DataTable GetPtypeList(string DBName, string loginid, string Parid, string UserCode, string FullName, string PY, string Stand, string Type)
        {
            string KTypeState = "";
            string BTypeState = "";
            string ETypeState = "";

            // Max over every employee, not just loginid. An aggregate without GROUP BY returns one
            // row even on an empty table. Its NULL then reads as "", so KTypeState becomes 0.
            string sql = "Select Max(IsK) IsK,Max(IsB) IsB,Max(IsE) IsE From tbEmployee";
            System.Data.DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

            if (dt != null && dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["IsK"].ToString() == "Y") KTypeState = "1"; else KTypeState = "0";
            }

            // BTypeState is 1 when any tbChkPerson row points at a KTypeID of an active SType 3 or
            // 4 manager whose BTypeID equals loginid.
            sql = "Select IsState From tbChkPerson Where S_KTypeID In (" +
                "Select KTypeID From tbManager Where State = 1 And SType In (3,4) And BTypeID = '" + EscapeSqlValue(loginid) + "')";
            dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

            if (dt != null && dt.Rows.Count > 0) BTypeState = "1"; else BTypeState = "0";

            // IsE is compared with "1", while IsK above is compared with "Y". If loginid has no
            // row, Max gives NULL and ETypeState becomes 0.
            sql = "Select Max(IsB) as IsB,Max(IsE) As IsE From tbEmployee Where UserCode = '" + EscapeSqlValue(loginid) + "'";
            dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

            if (dt != null && dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["IsE"].ToString() == "1") ETypeState = "1"; else ETypeState = "0";
            }

            string query = "";
            sql = "";

            // Matches items filed under Parid in tbProp or the item whose ID is Parid itself. A
            // Parid of "1" clears the filter, so every category is listed.
            if (!string.IsNullOrEmpty(Parid))
            {
                sql += "And (PTypeID In (Select PTypeID From tbProp Where ParID = '" + EscapeSqlValue(Parid) + "') Or PTypeID = '" + EscapeSqlValue(Parid) + "') ";

                if (Parid == "1") sql = "";
            }

            // Replaces rather than extends the Parid fragment, so a text search ignores Parid.
            // Each LIKE uses its own parameter, and PY is matched against Type. An empty parameter
            // makes a '%%' pattern that matches every non-null value, which opens the whole OR
            // group.
            if (!string.IsNullOrEmpty(UserCode.Trim()))
            {
                sql = "And (1 = 0 ";

                sql += "Or UserCode Like '%" + EscapeSqlValue(UserCode) + "%' ";
                sql += "Or FullName Like '%" + EscapeSqlValue(FullName) + "%' ";
                sql += "Or Standard Like '%" + EscapeSqlValue(Stand) + "%' ";
                sql += "Or PY Like '%" + EscapeSqlValue(Type) + "%') ";

            }

            // Only KTypeState 1 with ETypeState other than 1 can narrow the list. Then BTypeState
            // 1 lifts the DEtailNum and EmpID limits, while BTypeState 0 keeps them. Example:
            // flags K=1, E=0, B=0 select the EmpID-restricted query.
            if (KTypeState == "1" && ETypeState != "1")
            {
                if (BTypeState == "1")
                {
                    query = "Select '1' As Status,PTypeID,UserCode,FullName,Standard From tbPType Where State = 1 And AuxPty = 1 " + sql;
                }
                else
                {
                    // convert(int, DEtailNum) fails the whole query if any value it reaches cannot
                    // convert to int.
                    query = @"Select '1' As Status,PTypeID,UserCode,FullName,Standard From tbPType 
                          where 1=1 and convert(int,DEtailNum)>0 And State = 1 And AuxPty = 1 " + sql + " And (EmpID = '" + EscapeSqlValue(loginid) + "' Or EmpID = 0)";
                }
            }
            else
            {
                query = "Select '1' As Status,PTypeID,UserCode,FullName,Standard From tbPType Where State = 1 And AuxPty = 1 " + sql;
            }

            return SQLDBManger.getDbHelper(DBName).Query(query).Tables[0];
        }

        #endregion

        #region 获取仓库对应的商品
        /// <summary>
        /// Same flag pattern as GetPtypeList, with two differences: every branch requires DEtailNum
        /// &gt; 0, and the restricted branch also needs ETypeID = 0. There is no text search; parid
        /// is always applied unless it is "1".
        /// </summary>
        public override DataTable GetStockList(string DBName, string loginid, string parid)
        {
            string KTypeState = "";
            string BTypeState = "";
            string ETypeState = "";

            string sql = "Select Max(IsK) IsK,Max(IsB) IsB,Max(IsE) IsE From tbEmployee";
            System.Data.DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

            // The second and third lookups run only inside this block. If it is skipped,
            // BTypeState and ETypeState stay "", and ETypeState != "1" still holds.
            if (dt != null && dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["IsK"].ToString() == "Y") KTypeState = "1"; else KTypeState = "0";

                sql = "Select IsState From tbChkPerson Where S_KTypeID In (" +
                    "Select KTypeID From tbManager Where State = 1 And SType In (3,4) And BTypeID = '" + EscapeSqlValue(loginid) + "')";
                dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

                if (dt != null && dt.Rows.Count > 0) BTypeState = "1"; else BTypeState = "0";

                sql = "Select Max(IsB) as IsB,Max(IsE) As IsE From tbEmployee Where UserCode = '" + EscapeSqlValue(loginid) + "'";
                dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];

                if (dt != null && dt.Rows.Count > 0)
                {
                    if (dt.Rows[0]["IsE"].ToString() == "1") ETypeState = "1"; else ETypeState = "0";
                }
            }

            sql = "";
            string query = "";

            // The leading "1 = 0 Or" lets both alternatives join as ORs. Items under parid in
            // tbProp or the item parid itself qualify.
            sql += "And (1 = 0 Or PTypeID In (Select PTypeID From tbProp Where ParID = '" + EscapeSqlValue(parid) + "') Or PTypeID = '" + EscapeSqlValue(parid) + "')";

            if (parid == "1") sql = "";

            if (KTypeState == "1" && ETypeState != "1")
            {
                if (BTypeState == "1")
                {
                    query = @"Select '1' as Status,PTypeID,UserCode,FullName,Standard From tbPType where 1=1 and convert(int,DEtailNum)>0 
                          And State = 1 And AuxPty = 1 " + sql;
                }
                else
                {
                    // This is the only branch that limits by ETypeID = 0 and by EmpID, which must
                    // equal loginid or 0.
                    query = @"Select  '1' as Status,PTypeID,UserCode,FullName,Standard From tbPType where 1=1 and convert(int,DEtailNum)>0
                          And (State = 1 And AuxPty = 1 And ETypeID = 0) " + sql + " And (EmpID = '" + EscapeSqlValue(loginid) + "' Or EmpID = 0)";
                }
            }
            else
            {
                query = @"Select '1' as Status,PTypeID,UserCode,FullName,Standard From tbPType where 1=1 and convert(int,DEtailNum)>0 
                          And State = 1 And AuxPty = 1 " + sql;
            }

            return SQLDBManger.getDbHelper(DBName).Query(query).Tables[0];
        }

        #endregion
    }
}
