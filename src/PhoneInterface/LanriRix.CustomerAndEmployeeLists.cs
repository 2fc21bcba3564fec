/*
 * Builds and runs SQL queries that return item, settlement-object, employee and department lists
 * as DataTables, each through the database helper picked by DBName. The first three list methods
 * repeat a permission probe. A count on Systbl0002 for ConstHelper.ServerCode sets zxt, and two
 * Systbl0012 lookups for loginid under fixed menu codes set bxsg and quanXian. Those flags decide
 * whether the base query is narrowed to rows tied to loginid. Every caller-supplied value passes
 * through SqlSafe before it is spliced into the SQL text, and GetSTypeList returns null.
 */
using System;
using System.Data;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    public partial class LanriRix: BasePhoneInterface
    {
        //获得物品列表   
        public override DataTable GetStockList(string DBName, string loginid, string parid)
        {
            // zxt, bxsg and quanXian start empty and later hold "是" or "否". In this method the two
            // role lookups run only inside the Systbl0002 block, so if that query returns no table
            // or no rows, all three flags stay empty and the query below runs unrestricted.
            string zxt = "";
            string bxsg = "";
            string quanXian = "";
            // count(*) yields one row even when nothing matches, so the row check below mainly
            // guards a null table; the count value alone decides zxt.
            string sql1 = "select count(*) from syserp2.dbo.Systbl0002 where servercode='" + ConstHelper.ServerCode + "'";
            DataTable dt1 = SQLDBManger.getDbHelper(DBName).Query(sql1).Tables[0];
            if (dt1 != null && dt1.Rows.Count != 0)
            {
                if (dt1.Rows[0][0].ToString() == "0")
                {
                    zxt = "是"; //如果连接的是主系统表
                }
                else
                {
                    zxt = "否";//连接的子系统表
                }

                // bxsg becomes "是" when any row exists for loginid under this menu code, whatever
                // rolestcode holds.
                string sql = "SELECT rolestcode FROM  syserp2.dbo.Systbl0012  where servercode = '" + ConstHelper.ServerCode + "' and userid='" + SqlSafe(loginid) + "' and menucode='xt010027'";
                DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
                if (dt != null && dt.Rows.Count != 0)
                {
                    bxsg = "是";
                }
                else
                {
                    bxsg = "否";
                }

                // quanXian reads only the first row's rolestcode and needs exactly "是". With no
                // row it stays empty, which the branch below treats the same as "否".
                sql = "select rolestcode from syserp2.dbo.Systbl0012  where servercode='" + ConstHelper.ServerCode + "' and userid='" + SqlSafe(loginid) + "' and menucode='wz020002'";
                dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
                if (dt != null && dt.Rows.Count != 0)
                {
                    if (dt.Rows[0]["rolestcode"].ToString().Equals("是"))
                    {
                        quanXian = "是";
                    }
                    else
                    {
                        quanXian = "否";
                    }
                }
            }

            // fil starts as a single space so each appended fragment is separated from the WHERE
            // clause before it.
            string fil = " ";
            string sqlText = "";
            // A parid of "0101" gives maintype = '0101' or lbstcode like '0101%', so items whose
            // category code starts with that prefix are included too. A null parid concatenates as
            // empty text, leaving lbstcode like '%'.
            fil = fil + "and (wz020xd.maintype = '" + SqlSafe(parid) + "' or mp36.lbstcode like '" + SqlSafe(parid) + "%') ";
            // This fixed code drops the category filter entirely, so the list covers every item
            // for the server.
            if (parid == "00000000")
            {
                fil = " ";
            }

            // Some columns are selected twice under new aliases (n1indate as enddate, n1qckc as
            // n1jckc and nbegckc), and dbnum is the constant 0. The left joins keep items that
            // have no category, customer or mp01 row, leaving those columns null.
            string selectText = "select wz020xd.servercode,wz020xd.stcode,wz020xd.stname,wz020xd.locstname,wz020xd."
                        + "stspec,wz020xd.mgunit,mp01.ancode,mp36.lbcodetext maintype,wz020xd.purbzwb, fixprice, "
                        + "n1indate, n1indate enddate, embargoed, df01.ancode cscode,memo, dhdate, bzperiod, "
                        + "n1qckc, n1qckc n1jckc, n1qckc nbegckc,n2qckc,n1szdj,n1qcjj,n1qcjt,n1jgst, 0 dbnum,"
                        + " wz020xd.stlist, wz020xd.pricebdyear, wz020xd.pricebdmonth, wz020xd.pricebdday,"
                        + "wz020xd.upordown,"
                        + "wz020xd.updownxs,wz020xd.abcinv,wz020xd.manlist,wz020xd.useman"
                        + "   from wz020xd left outer join mp36 on wz020xd.maintype=mp36.lbstcode "
                        + "left outer join df01 on wz020xd.custid=df01.empcode left outer join mp01 on wz020xd.stcode=mp01.stcode "
                        + "where wz020xd.servercode ='" + ConstHelper.ServerCode + "' ";

            // Only the combination zxt "是", quanXian not "是" and bxsg "否" narrows the rows. Every
            // other combination, including empty flags, returns the full filtered list.
            if (zxt == "是" && quanXian != "是")
            {
                if (bxsg == "是")
                {
                    sqlText = selectText + fil;
                }
                else
                {
                    // useman is matched by substring, so loginid "12" keeps rows whose useman is
                    // "A12,B3" and also "112".
                    sqlText = selectText + fil + " and wz020xd.useman like '%" + SqlSafe(loginid) + "%' ";
                }
            }
            else
            {
                sqlText = selectText + fil;
            }

            // Tables[0] takes the first result set of the query.
            DataTable dt2 = SQLDBManger.getDbHelper(DBName).Query(sqlText).Tables[0];
            return dt2;
        }
        //获得结算对象列表  
        /// <param name="parid">部门ID</param>
        /// <param name="usercode">编号</param>
        /// <param name="fullname">名称</param>
        /// <param name="tel">电话</param>
        /// <param name="py">拼音</param>
        public override DataTable GetCustomerList(string DBName, string loginid, string parid, string usercode, string fullname, string tel, string py)
        {
            // Unlike GetStockList, the two Systbl0012 lookups run even when the Systbl0002 query
            // gives no rows. So bxsg is always set here, while zxt may stay empty, which disables
            // the per-user narrowing.
            string zxt = "";
            string bxsg = "";
            string quanXian = "";
            string sql1 = "select count(*) from syserp2.dbo.Systbl0002 where servercode='" + ConstHelper.ServerCode + "'";
            DataTable dt1 = SQLDBManger.getDbHelper(DBName).Query(sql1).Tables[0];
            if (dt1 != null && dt1.Rows.Count != 0)
            {
                if (dt1.Rows[0][0].ToString() == "0")
                {
                    zxt = "是"; //如果连接的是主系统表
                }
                else
                {
                    zxt = "否";//连接的子系统表
                }
            }

            string sql = "SELECT rolestcode FROM  syserp2.dbo.Systbl0012  where servercode = '" + ConstHelper.ServerCode + "' and userid='" + SqlSafe(loginid) + "' and menucode='xt010027'";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count != 0)
            {
                bxsg = "是";
            }
            else
            {
                bxsg = "否";
            }

            sql = "select rolestcode from syserp2.dbo.Systbl0012  where servercode='" + ConstHelper.ServerCode + "' and userid='" + SqlSafe(loginid) + "' and menucode='wz020002'";
            dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count != 0)
            {
                if (dt.Rows[0]["rolestcode"].ToString().Equals("是"))
                {
                    quanXian = "是";
                }
                else
                {
                    quanXian = "否";
                }
            }

            string SQLText = "";
            string fil = " ";
            // With parid null or empty, no department filter applies. attrib is matched as a
            // comma-wrapped list: parid "05" hits attrib ",03,05," but not "05," unless bpid
            // equals "05".
            if (!string.IsNullOrEmpty(parid))
            {
                fil = fil + "and (covwflag = 'false' or covwflag is null) and (attrib like '%," + SqlSafe(parid) + ",%' or bpid = '" + SqlSafe(parid) + "') and (bpdel='false' or bpdel is null) ";
                if (parid == "00000000")
                {
                    fil = " ";
                }
            }
            // A non-blank usercode replaces any department filter built above with a code search.
            // usercode must be non-null because Trim is called on it, and fullname, tel and py
            // must be non-null once this branch runs.
            if (!string.IsNullOrEmpty(usercode.Trim()))
            {
                // Here covwflag must equal 'false' exactly, so rows with a null covwflag, which
                // the department filter above keeps, are dropped in a code search.
                fil = " ";
                // An empty fullname gives like '%%', which still excludes rows whose memo is null.
                // Likewise, tel and py only match a non-null custoth8.
                fil = fil + "and df01.covwflag = 'false'  and df01.empcode like '" + SqlSafe(usercode.Trim()) + "%' and df01.memo like '%" + SqlSafe(fullname.Trim()) + "%' and (custoth8  like '%" + SqlSafe(tel.Trim()) + "%' or custoth8  like '" + SqlSafe(py.Trim()) + "%') ";
            }
            // UNPIVOT turns each listed df01 column into its own (fldcode, value) row. The casts
            // to nvarchar(255) give the listed columns the single common type UNPIVOT requires.
            // source1 rows are left-joined to every source2 row holding an equal value. ap010 is
            // then joined on fldcode = asearch, which attaches that field's ap010 columns,
            // including the asorder used for sorting.
            string selectText = " SELECT ISNULL(pt02.pttname,'') pttname2,ap010.ancode ap010code,ap010.fieldes,ap010.txtcontent,"
                    + "ap010.txtisnull,ap010.txtisread,  ap010.txttype, ap010.txtunit,ap010.txtly,ap010.txtzdx, df01.* ,"
                   + " df50.paytext,sp01.emname   FROM  ( SELECT source1.* FROM ( SELECT  pttcode, fldcode, txtvalue FROM (  SELECT df01.empcode,df01.supperid,df01.bpid,df01.custid pttcode,cast(df01.addr as nvarchar(255)) addr,   cast(df01.custoth1 as nvarchar(255)) custoth1, cast(df01.custoth2 as nvarchar(255)) custoth2,df01.custoth3,cast(df01.custoth4 as nvarchar(255)) custoth4,  cast(df01.custoth5 as nvarchar(255)) custoth5,df01.custoth6, cast(df01.custoth7 as nvarchar(255)) custoth7, cast(df01.custoth8 as nvarchar(255)) custoth8,cast(df01.custoth9 as nvarchar(255)) custoth9, cast(df01.custoth10 as nvarchar(255)) custoth10,cast(df01.custoth11 as nvarchar(255)) custoth11, df01.custoth12,cast(df01.custoth13 as nvarchar(255)) custoth13, cast(df01.custoth14 as nvarchar(255)) custoth14,df01.custoth15,cast(df01.custoth16 as nvarchar(255)) custoth16, cast(df01.custoth17 as nvarchar(255)) custoth17,cast(df01.custoth18 as nvarchar(255)) custoth18, df01.custoth19,cast(df01.custoth20 as nvarchar(255)) custoth20, cast(df01.custoth21 as nvarchar(255)) custoth21,cast(df01.custoth22 as nvarchar(255)) custoth22, cast(df01.custoth23 as nvarchar(255)) custoth23,cast(df01.custoth24 as nvarchar(255)) custoth24, df01.custoth25,cast(df01.custoth26 as nvarchar(255)) custoth26, cast(df01.custoth27 as nvarchar(255)) custoth27,cast(df01.custoth28 as nvarchar(255)) custoth28, df01.custoth29,cast(df01.custoth30 as nvarchar(255)) custoth30, cast(df01.custoth31 as nvarchar(255)) custoth31,cast(df01.custoth32 as nvarchar(255)) custoth32, cast(df01.custoth33 as nvarchar(255)) custoth33,cast(df01.custoth34 as nvarchar(255)) custoth34, df01.custoth35,cast(df01.custoth36 as nvarchar(255)) custoth36, cast(df01.custoth37 as nvarchar(255)) custoth37,cast(df01.custoth38 as nvarchar(255)) custoth38, df01.custoth39,cast(df01.custoth40 as nvarchar(255)) custoth40, cast(df01.custoth41 as nvarchar(255)) custoth41,cast(df01.custoth42 as nvarchar(255)) custoth42, cast(df01.custoth43 as nvarchar(255)) custoth43,cast(df01.custoth44 as nvarchar(255)) custoth44, df01.custoth45,cast(df01.custoth46 as nvarchar(255)) custoth46, cast(df01.custoth47 as nvarchar(255)) custoth47,cast(df01.custoth48 as nvarchar(255)) custoth48, df01.custoth49,cast(df01.custoth50 as nvarchar(255)) custoth50 , df01.note1, df01.note2, df01.note3, df01.note4,df01.note5, df01.note6, df01.note7, df01.note8,df01.note9, df01.note10, df01.note11, df01.note12,df01.note13, df01.note14, df01.note15, df01.note16,df01.note17, df01.note18, df01.note19, df01.note20 FROM df01 ) dd UNPIVOT ( txtvalue FOR fldcode IN ( [Empcode],Supperid,BPId, [Custoth1], [Custoth2], [Custoth3], [Custoth4], [Custoth5], [Custoth6], [Custoth7], [Custoth8], [Custoth9], [Custoth10],[Custoth11], [Custoth12], [Custoth13], [Custoth14], [Custoth15], [Custoth16], [Custoth17],[Custoth18], [Custoth19], [Custoth20], [Custoth21], [Custoth22],[Custoth23], [Custoth24], [Custoth25], [Custoth26], [Custoth27], [Custoth28],[Custoth29], [Custoth30], [Custoth31], [Custoth32], [Custoth33], [Custoth34], [Custoth35],[Custoth36], [Custoth37], [Custoth38], [Custoth39], [Custoth40], [Custoth41], [Custoth42],[Custoth43], [Custoth44], [Custoth45], [Custoth46], [Custoth47],[Custoth48], [Custoth49], [Custoth50], [note1], [note2], [note3], [note4],[note5], [note6], [note7], [note8], [note9], [note10], [note11], [note12],[note13], [note14], [note15], [note16], [note17], [note18], [note19], [note20],[Addr] ) ) upivot ) source1 LEFT JOIN ( SELECT df01.custid, pttcode, fldcode, pttv ctvalue FROM (  SELECT  custid, custoth1, custoth2, custoth3, custoth4, custoth5, custoth6, custoth7,custoth8, custoth9, custoth10, custoth11, custoth12, custoth13, custoth14, custoth15,custoth16, custoth17, custoth18, custoth19, custoth20, custoth21, custoth22,custoth23, custoth24, custoth25, custoth26, custoth27, custoth28, custoth29,custoth30, custoth31, custoth32, custoth33, custoth34, custoth35, custoth36,custoth37, custoth38, custoth39, custoth40, custoth41, custoth42, custoth43,custoth44, custoth45, custoth46, custoth47, custoth48, custoth49, custoth50,supperid, bpid FROM df01 ) dd UNPIVOT ( pttv  FOR fldcode IN ( [supperid], BPID, [Custoth1], [Custoth2], [Custoth3], [Custoth4], [Custoth5], [Custoth6], [Custoth7], [Custoth8], [Custoth9], [Custoth10], [Custoth11], [Custoth12], [Custoth13], [Custoth14], [Custoth15], [Custoth16], [Custoth17],[Custoth18], [Custoth19], [Custoth20], [Custoth21], [Custoth22],[Custoth23], [Custoth24], [Custoth25], [Custoth26], [Custoth27], [Custoth28],[Custoth29], [Custoth30], [Custoth31], [Custoth32], [Custoth33], [Custoth34], [Custoth35],[Custoth36], [Custoth37], [Custoth38], [Custoth39], [Custoth40], [Custoth41], [Custoth42],[Custoth43], [Custoth44], [Custoth45], [Custoth46], [Custoth47], [Custoth48], [Custoth49], [Custoth50] ) ) upivot ) source2 ON ( ISNULL(source1.txtvalue, '') =ISNULL( source2.ctvalue, '') ) WHERE source1.pttcode IS NOT NULL ) df01 LEFT JOIN syserp1.dbo.ap010 ap010 ON df01.fldcode = ap010.asearch   left outer join df50 on df01.custid =df50.paytj1 left outer join sp01 on df01.empcode=sp01.proid  where servercode='" + ConstHelper.ServerCode + "' ";

            // The rule is the same as in GetStockList, but the narrowed case keeps only rows whose
            // supperid equals loginid exactly, and every branch sorts by ap010.asorder.
            if (zxt == "是" && quanXian != "是")
            {
                if (bxsg == "是")
                {
                    SQLText = selectText + fil + " order by ap010.asorder ";
                }
                else
                {
                    SQLText = selectText + fil + " and df01.supperid = '" + SqlSafe(loginid) + "' order by ap010.asorder ";
                }
            }
            else
            {
                SQLText = selectText + fil + " order by ap010.asorder ";
            }

            DataTable dt2 = SQLDBManger.getDbHelper(DBName).Query(SQLText).Tables[0];
            return dt2;
        }

        //获得职员列表   
        public override DataTable GetEmployeeList(string DBName, string loginid, string parid)
        {
            // Repeats the flag probe of GetCustomerList, with the same two menu codes, so the same
            // three flags steer the employee query.
            string zxt = "";
            string bxsg = "";
            string quanXian = "";
            string sql1 = "select count(*) from syserp2.dbo.Systbl0002 where servercode='" + ConstHelper.ServerCode + "'";
            DataTable dt1 = SQLDBManger.getDbHelper(DBName).Query(sql1).Tables[0];
            if (dt1 != null && dt1.Rows.Count != 0)
            {
                if (dt1.Rows[0][0].ToString() == "0")
                {
                    zxt = "是"; //如果连接的是主系统表
                }
                else
                {
                    zxt = "否";//连接的子系统表
                }
            }

            string sql = "SELECT rolestcode FROM  syserp2.dbo.Systbl0012  where servercode = '" + ConstHelper.ServerCode + "' and userid='" + SqlSafe(loginid) + "' and menucode='xt010027'";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count != 0)
            {
                bxsg = "是";
            }
            else
            {
                bxsg = "否";
            }

            sql = "select rolestcode from syserp2.dbo.Systbl0012  where servercode='" + ConstHelper.ServerCode + "' and userid='" + SqlSafe(loginid) + "' and menucode='wz020002'";
            dt = SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count != 0)
            {
                if (dt.Rows[0]["rolestcode"].ToString().Equals("是"))
                {
                    quanXian = "是";
                }
                else
                {
                    quanXian = "否";
                }
            }

            var fil = " ";
            var SQLText = "";
            // Unlike the customer list, this department filter is built even for a null or empty
            // parid. That gives attrib like '%,,%' or bpid = '', which matches only rows holding
            // those exact values.
            fil = fil + "and (isnull(covwflag,'false')='false') and (attrib like '%," + SqlSafe(parid) + ",%' or bpid = '" + SqlSafe(parid) + "') and (bpdel = 'false' or bpdel is null) ";
            if (parid == "00000000")
            {
                fil = " ";
            }

            // WHERE 1=1 lets each appended fragment start with "and". isworking is cast to text,
            // and a null becomes '1'.
            var selectText = "  SELECT User_Id UnitId ,empcode, ename, enamee, usertype, eleader, ddept paytj9,card ssbzh,"
                          + " idcard, sex, Birthday, ISNULL(cast(isworking as nvarchar(10)), '1') isworking, bpid,  enumber, yxgddh, tel_office,zcr, regcode, regoth  ,email, mtel, note, note1,  note2, paytj4, paytj3  ,"
                          + "level, dcode , isagent, work_date,  jg ,national  , nation  , favourite ,  marstate, cardtype, homescopetj,  telhome  , OpenID2, OpenIDQJ1, OpenIDQJ2, OpenIDQJ3, OpenIDQJ4, sp01code"
                          + "     FROM sp01 WHERE 1=1 ";

            // In the narrowed case, the user sees only the sp01 row whose empcode equals loginid.
            if (zxt == "是" && quanXian != "是")
            {
                if (bxsg == "是")
                {
                    SQLText = selectText + fil;
                }
                else
                {
                    SQLText = selectText + fil + " and empcode = '" + SqlSafe(loginid) + "' ";
                }
            }
            else
            {
                SQLText = selectText + fil;
            }

            var dt2 = SQLDBManger.getDbHelper(DBName).Query(SQLText).Tables[0];
            return dt2;
        }
        public override DataTable GetDepartmentList(string DBName, string loginid, string Parid)
        {
            // Parid is matched anywhere inside smartpath, so "0102" selects a path such as
            // "01/0102/010203", and the childrenid test drops the department whose id equals Parid
            // itself. Rows with a nonzero xdx or a covwflag other than 'false' are excluded, and a
            // null Parid leaves smartpath like '%%'.
            var sqlText = "  select * from hr01 where  isnull(xdx,0)=0 and (isnull(covwflag,'false') = 'false') and smartpath like '%" + SqlSafe(Parid) + "%' and childrenid <> '" + SqlSafe(Parid) + "' order by childrencode  ";

            var dt2 = SQLDBManger.getDbHelper(DBName).Query(sqlText).Tables[0];
            return dt2;

        }
        public override DataTable GetSTypeList(string DBName, string loginid, string parid)
        {
            // Returns null rather than an empty table, so callers must test for null before
            // reading rows.
            return null;
        }

        private static string SqlSafe(string value)
        {
            // Doubles each single quote, so "it's" becomes "it''s" and stays inside its quoted
            // literal. null returns null, which string concatenation then renders as empty text.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
