/*
 * Builds and runs one aggregate SQL query over RawMaterial rows whose LookType is '租赁' (lease),
 * then returns the first table of the result. The inner query counts and sums PrintSum and
 * PrintingPrice per calendar day, Printer, GoodsGenera, DataIsDel and RawAddtime. It keeps only
 * rows whose RawAddtime is the latest of its day for that Printer, and the outer query joins goods
 * and [user]. The text is assembled from string arrays whose pieces depend on parid, on whether
 * userid equals one fixed literal, and otherwise on the string returned by a lookup query run
 * first. Both the lookup and the final query go through getDbHelper(DBName), so they use the same
 * database.
 */
using System;
using System.Data;
using System.Text;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 租赁系统后台数据接口SQL语句类
    /// </summary>
    public partial class CustomerDataProvider : BaseWEBEditionName
    {                 
        /// <summary>
        /// parid picks the parwhere fragment, userid picks which query text is built and is written
        /// into its filter, and DBName selects the helper for both queries.
        /// </summary>
        public override DataTable GetDealerCommoditiesSelector(string sqlWhere, string order, string parid, string userid, string DBName)
        {
            // These locals hold text fragments spliced into the arrays below; each starts empty,
            // so any left untouched adds nothing to the query.
            string selectsql = "";
            string parwhere = "";
            string goodstable = "";
            string orderstr_as_ri = "";
            string loginid = "";
            string restype = "";
            // Together with the next test, a null or empty parid gives the RelateType subquery and
            // any other value gives the Parent_ID comparison. A null parid passes this test as
            // well, but the next test overwrites its result.
            if (parid != "" || parid == null)
            {
                // Concat treats the trailing null as empty text, so for example parid "7" yields
                // the fixed comparison text followed directly by EscapeSqlValue("7"), with no
                // space in between.
                parwhere = string.Concat("and M99.Parent_ID = RelateType.Oid", EscapeSqlValue(parid), (string)null);
            }
            if (parid == "" || parid == null)
            {
                // This subquery is correlated on A.GoodsGenera and selects the RelateType oids
                // whose Parent_ID is that genus.
                parwhere = @"                    (select oid from RelateType         
                    where Parent_ID =A.GoodsGenera                
                    )  ";
            }
            // These are fixed fragments: goodstable and loginid go into the inner WHERE, and
            // orderstr_as_ri follows the inner select list. restype stays empty in every branch,
            // so its slots add nothing.
            goodstable = "a";
            orderstr_as_ri = "h.Oid";
            loginid = "getLoginName(a.Printer)";
            restype = "";
            // The string == comparison is exact and case-sensitive. On a match no lookup query
            // runs, and the userid written into the text is that literal itself.
            if (userid == "HaHyx3x9MFpCjkYPLOTzpg==")
            {
                // The pieces are joined in array order; the outer filter keeps rows where Printer
                // equals userid or o.PlaceUserID is in the result of parwhere.
                string[] strarray = {
                    "\r\n                    select * from (select \r\n                    COUNT( PrintSum) AS 租赁物资数目,\r\n                    SUM( PrintSum*PrintingPrice) AS PrintSumSum,\r\n                    SUM( PrintSum) AS PrintSum,\r\n                    SUM( PrintingPrice) AS PrintingPriceSUM,\r\n                    RawAddtime,\r\n                    Oid as Printer ,          \r\n                    GoodsGenera,\r\n                    DataIsDel\r\n\r\n                    from RawMaterial\r\n                    where \r\n                    RawAddtime in (select max(RawAddtime) from RawMaterial group by YEAR(RawAddtime),month(RawAddtime),day(RawAddtime),Printer)\r\n                    ",
                    orderstr_as_ri,
                    null,
                    restype,
                    @"                    from 
                    RawMaterial inner join GoodsBZ on GoodsBZ.Gid = RawMaterial.GoodsGenera 
                    inner join RelateType on RelateType.Oid = RawMaterial.GoodsGenera
                    where ",
                    goodstable,
                    "and LookType='租赁'",
                    goodstable,
                    "  ",
                    loginid,
                    @"  group by YEAR(RawAddtime),month(RawAddtime),day(RawAddtime),Printer,GoodsGenera,DataIsDel,RawAddtime ) h
                inner join  goods o
                on h.GoodsGenera  = o.goodsbzid
                left join [user] on h.Printer = [user].Userid
                ",
                    goodstable,
                    " and ( ",
                    userid,
                    " ) and (Printer='", userid, "' or o.PlaceUserID in (",
                    parwhere,
                    " ))",
                    restype
                };
                // Concat turns each null element into empty text. string.Format with no arguments
                // still parses braces, so "{{" becomes "{", and a lone brace or "{0}" anywhere in
                // the pieces throws FormatException; the same holds for the other three branches.
                selectsql = string.Format(string.Concat(strarray), new object[0]);
            }
            else
            {
                // The lookup text unions three selects from [User] rows where UserID equals
                // PlaceUserID, with userid passed through EscapeSqlValue each time it appears.
                StringBuilder strd = new StringBuilder();
                strd.Append(string.Concat(@" 
                select OidPath from [User] where UserID=PlaceUserID 
                and OidPath is not null and OidPath <>'' '", EscapeSqlValue(userid), @"' ) 
                union 
                select OidPath from [User] where UserID=PlaceUserID and userid='", EscapeSqlValue(userid), @"' and (OidPath is null or OidPath ='')
                union
                select '''' + userid +''''
                "));
                // The lookup runs through the same DBName helper. Its returned string ("null",
                // empty, or anything else) only chooses among the three texts below and is not
                // itself written into the final query.
                string sqlwhere = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(strd.ToString(), 0);
                if (sqlwhere == "null")
                {
                    // In this branch no userid filter is added, and parwhere follows the joins
                    // directly.
                    string[] strarray = {
                        "\r\n                    select * from (select \r\n                    COUNT( PrintSum) AS 租赁物资数目,\r\n                    SUM( PrintSum*PrintingPrice) AS PrintSumSum,\r\n                    SUM( PrintSum) AS PrintSum,\r\n                    SUM( PrintingPrice) AS PrintingPriceSUM,\r\n                    RawAddtime,\r\n                    Oid as Printer ,          \r\n                    GoodsGenera,\r\n                    DataIsDel\r\n                    from RawMaterial\r\n                    where \r\n                    RawAddtime in (select max(RawAddtime) from RawMaterial group by YEAR(RawAddtime),month(RawAddtime),day(RawAddtime),Printer)",
                        goodstable,
                        "  ",
                        orderstr_as_ri,
                        null,
                        restype,
                        @"                    from 
                    RawMaterial inner join GoodsBZ on GoodsBZ.Gid = RawMaterial.GoodsGenera 
                    inner join RelateType on RelateType.Oid = RawMaterial.GoodsGenera
                    where ",
                        goodstable,
                        "and LookType='租赁'",
                        loginid,
                        @"                    group by YEAR(RawAddtime),month(RawAddtime),day(RawAddtime),Printer,GoodsGenera,DataIsDel,RawAddtime ) h
                inner join  goods o
                on h.GoodsGenera  = o.goodsbzid
                left join [user] on h.Printer = [user].Userid
                ",
                        parwhere,
                        " ))",
                        restype
                    }; 
                    // The result is the same as the empty-lookup branch below, apart from
                    // whitespace.
                    selectsql = string.Format(string.Concat(strarray), new object[0]);
                }
                else if (sqlwhere == "")
                {
                    // This array matches the "null" branch apart from indentation, so an empty
                    // lookup result gives the same query.
                    string[] strarray = { 
                        "\r\n                        select * from (select \r\n                        COUNT( PrintSum) AS 租赁物资数目,\r\n                        SUM( PrintSum*PrintingPrice) AS PrintSumSum,\r\n                        SUM( PrintSum) AS PrintSum,\r\n                        SUM( PrintingPrice) AS PrintingPriceSUM,\r\n                        RawAddtime,\r\n                        Oid as Printer ,          \r\n                        GoodsGenera,\r\n                        DataIsDel\r\n                        from RawMaterial\r\n                        where \r\n                        RawAddtime in (select max(RawAddtime) from RawMaterial group by YEAR(RawAddtime),month(RawAddtime),day(RawAddtime),Printer)",
                        goodstable,
                        "  ",
                        orderstr_as_ri,
                        null,
                        restype,
                        @"                    from 
                    RawMaterial inner join GoodsBZ on GoodsBZ.Gid = RawMaterial.GoodsGenera 
                    inner join RelateType on RelateType.Oid = RawMaterial.GoodsGenera
                    where ",
                        goodstable,
                        "and LookType='租赁'",
                        loginid,
                        @"                         group by YEAR(RawAddtime),month(RawAddtime),day(RawAddtime),Printer,GoodsGenera,DataIsDel,RawAddtime ) h
                    inner join  goods o
                    on h.GoodsGenera  = o.goodsbzid
                    left join [user] on h.Printer = [user].Userid
                    ",
                        parwhere,
                        " ))",
                        restype
                    };
                    // As in the other branches, null elements become empty and braces are still
                    // parsed by Format.
                    selectsql = string.Format(string.Concat(strarray), new object[0]);
                }
                else
                {
                    // Any other lookup result adds the userid filter, here with userid passed
                    // through EscapeSqlValue. Printer must then equal userid, or o.PlaceUserID
                    // must be in the result of parwhere.
                    string[] strarray = { 
                        "\r\n                        select * from (select \r\n                        COUNT( PrintSum) AS 租赁物资数目,\r\n                        SUM( PrintSum*PrintingPrice) AS PrintSumSum,\r\n                        SUM( PrintSum) AS PrintSum,\r\n                        SUM( PrintingPrice) AS PrintingPriceSUM,\r\n                        RawAddtime,\r\n                        Oid as Printer ,          \r\n                        GoodsGenera,\r\n                        DataIsDel\r\n                        from RawMaterial\r\n                        where \r\n                        RawAddtime in (select max(RawAddtime) from RawMaterial group by YEAR(RawAddtime),month(RawAddtime),day(RawAddtime),Printer)",
                        goodstable,
                        "  ",
                        orderstr_as_ri,
                        null,
                        restype,
                        @"                    from 
                    RawMaterial inner join GoodsBZ on GoodsBZ.Gid = RawMaterial.GoodsGenera 
                    inner join RelateType on RelateType.Oid = RawMaterial.GoodsGenera
                    where ",
                        goodstable,
                        "and LookType='租赁'",
                        loginid,
                        @"                         group by YEAR(RawAddtime),month(RawAddtime),day(RawAddtime),Printer,GoodsGenera,DataIsDel,RawAddtime ) h
                    inner join  goods o
                    on h.GoodsGenera  = o.goodsbzid
                    left join [user] on h.Printer = [user].Userid
                    ",
                        goodstable,
                        " and ( '",
                        EscapeSqlValue(userid),
                        "' ) and (Printer='", EscapeSqlValue(userid), "' or o.PlaceUserID in (",
                        parwhere,
                        " ))",
                        restype
                    }; 
                    selectsql = string.Format(string.Concat(strarray), new object[0]);
                }
            }
            // Runs the assembled text on the DBName database and returns only the first table of
            // the result.
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(selectsql).Tables[0];
        }
    }
}
