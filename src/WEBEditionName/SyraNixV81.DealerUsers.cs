/*
 * Reads and writes dealer-related rows for one database chosen per call through
 * SQLDBManger.getDbHelper(DBName). The rows live in the ptype and btype tables and in userstable,
 * with product detail joined from Brand and BTypeEx. Each method builds its SQL as one text
 * string: text values go inline after EscapeSqlLiteral, numbers through SqlNumber, id lists
 * through ToSqlInList, and some ids as SqlParameter values. The methods keep no shared state and
 * need no call order. Selects return the first table of the result, writes return the helper's
 * integer result, and the ptype inserts check for an existing id first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DBUtility.DBManager;
using System.Data;
using System.Data.SqlClient;

namespace DBUtility.WEBEditionName
{    
    public partial class SyraNixV81 : BaseWEBEditionName
    {
        /// <summary>
        /// Parses customerid as semicolon-separated "id,flag" pairs and returns the matching ptype
        /// rows ordered by pid. Every pair must contain a comma, since bt[1] is read for each one.
        /// Example: "5,1;7,0" builds BTypeList "5,7," and then "5,7" after TrimEnd, because both
        /// branches append only the id.
        /// </summary>
        public override System.Data.DataTable GetCustomerById(string customerid, string DBName)
        {
            StringBuilder str = new StringBuilder();
            string BTypeList = string.Empty;
            // An empty customerid leaves this as a zero-length array, so the loop below does not
            // run; otherwise Split replaces it.
            string[] BtypeStr = new string[customerid.Length];
            if (!String.IsNullOrEmpty(customerid))
            {
                BtypeStr = customerid.Split(';');
            }
            else
            {
                // With no ids given, the query falls back to the single id 1.
                BTypeList = "1";
            }

            for (int i = 0; i < BtypeStr.Length; i++)
            {
                string[] bt = BtypeStr[i].Split(',');
                if (bt[1] == "1")
                {
                    BTypeList = BTypeList + bt[0] + ",";
                }
                else
                {
                    BTypeList = BTypeList + bt[0] + ",";
                }
            }
            // Drops the trailing comma left by the last appended id.
            BTypeList = BTypeList.TrimEnd(',');
            // A number of '1' maps to one fixed label and any other value to a second label,
            // returned in the number column.
            str.Append(string.Format(" select bt.id,bt.fullname,case bt.number when '1' then '样例详情' else '样例用户' end number from ptype bt where bt.id in({0}){1}", ToSqlInList(BTypeList), " order by bt.pid "));
            return SQLDBManger.getDbHelper(DBName).Query(str.ToString()).Tables[0];
        }

        /// <summary>
        /// Builds one batch of conditional inserts, one per row of dt (columns fId, fName,
        /// fStatus), and runs it in a single call. The NOT EXISTS clause skips any row whose fId is
        /// already in ptype, so rerunning the same table adds nothing. An empty table sends an
        /// empty batch to the helper.
        /// </summary>
        public override int InsertDealerUsers(DataTable dt, string DBName)
        {
            StringBuilder str = new StringBuilder();

            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // fName fills both FULLNAME and COMMENT. PRANK 0, PID and PATH -100 and NUMBER
                    // '0' are fixed, and CDATE is this process's local clock formatted as text.
                    str.Append("insert into PTYPE(ID,FULLNAME,PRANK,PID,PATH,CDATE,STATUS,COMMENT,NUMBER) select " + SqlNumber(dt.Rows[i]["fId"].ToString()) + ",'" + EscapeSqlLiteral(dt.Rows[i]["fName"].ToString()) + "',0,-100,-100,'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "', " + SqlNumber(dt.Rows[i]["fStatus"].ToString()) + ",'" + EscapeSqlLiteral(dt.Rows[i]["fName"].ToString()) + "','0'");
                    str.Append("from DUAL where not exists (	select* from ptype c where c.id = " + SqlNumber(dt.Rows[i]["fId"].ToString()) + ");");

                }
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str.ToString());
        }

        /// <summary>
        /// Creates the ptype row for this id if it is missing (PRANK 1, PID 1, today's date), then
        /// always sets its fullname. On an existing row the net effect is a rename. The insert runs
        /// before the update so that a first call still ends with the given name.
        /// </summary>
        public override int SetNextDealerUsers(string id, string name, string DBName)
        {
            StringBuilder str = new StringBuilder();
            str.Append("insert into ptype(ID,FULLNAME,PRANK,PID,PATH,CDATE,STATUS,COMMENT,NUMBER)");
            str.Append("select @id,'" + EscapeSqlLiteral(name) + "', 1, 1, -100,CURDATE(),1,'" + EscapeSqlLiteral(name) + "','0'");
            str.Append("from DUAL where not exists(SELECT ID FROM ptype WHERE ID=@id);");
            str.Append("update ptype set fullname='" + EscapeSqlLiteral(name) + "' where id=@id;");
            return SQLDBManger.getDbHelper(DBName).ExecuteSql(str.ToString(), new SqlParameter("@id", id));
        }

        /// <summary>
        /// Adds a btype row with customertype 1 under parent 1. There is no existence check here,
        /// so calling twice with one id attempts a second insert.
        /// </summary>
        public override int SetDealerProducer(string btypeid, string fullname, string DBName)
        {
            StringBuilder str = new StringBuilder();
            str.Append("insert into btype (id,fullname,prank,pid,path,cdate,status,customertype) ");
            str.Append("select @btypeid,'" + EscapeSqlLiteral(fullname) + "',1,1,-100,now(),1,1 from dual ");
            return SQLDBManger.getDbHelper(DBName).ExecuteSql(str.ToString(), new SqlParameter("@btypeid", btypeid));
        }

        /// <summary>
        /// Rewrites the client, employee, salesperson, password and comment fields of the
        /// userstable row whose loginname matches. The three ids travel as parameters and the names
        /// and text are escaped inline. The password is stored exactly as passed.
        /// </summary>
        public override int UpdateDealerUserRights(string LoginName, string empid, string empname, string salid, string salname, string clientid, string clientname, string password, string comment, string DBName)
        {
            StringBuilder str = new StringBuilder();
            str.Append(string.Format("update userstable set clientname='{0}',clientid=@clientid,empname='{1}',empid=@empid,salname='{2}',salid=@salid,pass='{3}',comment='{4}' where  loginname='{5}';", EscapeSqlLiteral(clientname), EscapeSqlLiteral(empname), EscapeSqlLiteral(salname), EscapeSqlLiteral(password), EscapeSqlLiteral(comment), EscapeSqlLiteral(LoginName)));
            return SQLDBManger.getDbHelper(DBName).ExecuteSql(str.ToString(), new SqlParameter("@clientid", clientid), new SqlParameter("@empid", empid), new SqlParameter("@salid", salid));
        }

        /// <summary>
        /// Returns active btype rows (status '1') with their ptype name as the ptype column and
        /// markettotalsell as note. A non-blank parid filters on b.pathinfo, and a non-blank
        /// SetUserTypeID limits bt.pid to that list. Both arguments must be non-null because they
        /// are trimmed; whitespace-only values add no filter.
        /// </summary>
        public override DataTable GetRightsTableLists(string SetUserTypeID, string parid, string DBName)
        {
            StringBuilder str = new StringBuilder();
            StringBuilder strwhere = new StringBuilder();
            StringBuilder agwhere = new StringBuilder();
            agwhere.Append(" and h.commoditytype>0 ");
            if (parid.Trim() != "")
            {
                strwhere.Append(string.Format(" and b.pathinfo='{0}' ", EscapeSqlLiteral(parid)));
            }
            // Both branches build the same select; only the content of strwhere differs.
            if (SetUserTypeID.Trim() != "")
            {
                strwhere.Append(string.Format(" and bt.pid in({0}) ", ToSqlInList(SetUserTypeID)));
                str.Append("select DISTINCT b.id,b.fullname,b.prank,b.standard,bt.fullname ptype,b.markettotalsell note from btype b left join ptype bt on bt.id=b.pid ");
                str.Append("where 1=1 and b.status='1' " + strwhere + agwhere + "");
            }
            else
            {
                str.Append("select DISTINCT b.id,b.fullname,b.prank,b.standard,bt.fullname ptype,b.markettotalsell note from btype b left join ptype bt on bt.id=b.pid ");
                str.Append("where 1=1 and b.status='1' " + strwhere + agwhere);
            }
            return SQLDBManger.getDbHelper(DBName).Query(str.ToString()).Tables[0];
        }

        /// <summary>
        /// Returns product rows for a selector. sqlWhere and order are inserted as raw SQL:
        /// sqlWhere must be a valid condition, since it directly follows "where", and order must be
        /// a full clause or empty. Which of three query variants runs depends on userid and on the
        /// user's current level.
        /// </summary>
        public override DataTable GetDealerCommoditiesSelector(string sqlWhere, string order, string parid, string userid, string DBName)
        {
            string Query = "";
            string strUserCp = "";
            string strCp = "";
            string strKh = "";
            string strCplj = "";
            string strOnBoard = "";

            if (!string.IsNullOrEmpty(parid))
            {
                strUserCp = string.Format(" and bt.pid in({0}) ", ToSqlInList(parid));
            }
            // A null or empty parid replaces the category filter with a no-op condition.
            if (parid == "" || parid == null)
            {
                strUserCp = " and 1=1 ";
            }
            // Extra product-detail columns shared by all three query variants.
            strCp = ", c.chandiname,c.healthnum,c.giveregion,c.batchnum,bt.fullname as new_ptype,c.hthan,c.hpic,c.ffb2bsupplynum,c.yhsynum, h.volume, h.weight,c.daystosaveid,c.daystosave,bt.daystobusiness, h.introduce ";
            strKh = " and h.commoditytype not in (-1,0) ";
            strCplj = " ";
            strOnBoard = "  and h.onboard=1 ";
            // User id 1 gets the broad query. It returns status 1 or 2 products, uses a left join
            // on ptype so items without a category remain, and applies no onboard filter.
            if (userid == "1")
            {
                Query = @"select b.id,b.fullname,b.cptrademark as barcode,b.barcode as barcode2,bt.fullname as ptype,b.standard,b.prank,b.basicunit,c.regulationsdg regulations,
                bd.fullname as deny,c.cplength,c.cpwidth,c.cpheight,c.cpbusinesslength,c.cpbusinesswidth,c.cpbusinessheight,c.cpvolume,c.cpweight,c.processplace,c.cpunit,c.cpenglishname," + strCplj + strCp + ",b.maxstock,b.minstock,b.updated,b.price,b.approvalnum,b.approvaldate,bt.nid,b.updatenum  from btype b left join ptype bt on bt.id = b.pid left join Brand bd on bd.id=b.brandid left join BTypeEx c on c.BTypeId=b.ID where " + sqlWhere + " and b.status in (1,2) " + strUserCp + " " + order + " ";
            }
            else
            {
                StringBuilder strjs = new StringBuilder();
                // Looks up the level id of the user's current appointment, requiring both the hr
                // row and its hr2 record to be current.
                strjs.Append(" select h2.levelid from hr h inner join hr2 h2 on h2.id = h.appointsid where h2.isnow=1 and h.isnow=1 and h.userid=@userid");
                string fuserid = SQLDBManger.getDbHelper(DBName).sqltoname(strjs.ToString(), 0, new Dictionary<string, object> { { "@userid", userid } });
                // Levels 115 and 9 get the same broad query as user 1.
                if (fuserid == "115")
                {
                    Query = @"select b.id, b.fullname,b.cptrademark as barcode,b.barcode as barcode2,bt.fullname as ptype,b.standard,b.prank,b.basicunit,c.regulationsdg regulations,
                    bd.fullname as deny,c.cplength,c.cpwidth,c.cpheight,c.cpbusinesslength,c.cpbusinesswidth,c.cpbusinessheight,c.cpvolume,c.cpweight,c.processplace,c.cpunit,c.cpenglishname," + strCplj + strCp + ",b.maxstock,b.minstock,b.updated,b.price,b.approvalnum,b.approvaldate,bt.nid,b.updatenum     from btype b left join ptype bt on bt.id = b.pid left join Brand bd on bd.id=b.brandid left join BTypeEx c on c.BTypeId=b.ID where " + sqlWhere + " and b.status in (1,2) " + strUserCp + " " + order + " ";
                }
                else if (fuserid == "9")
                {
                    Query = @"select b.id, b.fullname,b.cptrademark as barcode,b.barcode as barcode2,bt.fullname as ptype,b.standard,b.prank,b.basicunit,c.regulationsdg regulations,
                    bd.fullname as deny,c.cplength,c.cpwidth,c.cpheight,c.cpbusinesslength,c.cpbusinesswidth,c.cpbusinessheight,c.cpvolume,c.cpweight,c.processplace,c.cpunit,c.cpenglishname," + strCplj + strCp + ",b.maxstock,b.minstock,b.updated,b.price,b.approvalnum,b.approvaldate,bt.nid,b.updatenum     from btype b left join ptype bt on bt.id = b.pid left join Brand bd on bd.id=b.brandid left join BTypeEx c on c.BTypeId=b.ID where " + sqlWhere + " and b.status in (1,2) " + strUserCp + " " + order + " ";
                }
                else
                {
                    // Every other user gets an inner join on ptype, which drops products with no
                    // matching category, plus the onboard condition.
                    Query = @"select b.id,b.fullname,b.cptrademark as barcode,b.barcode as barcode2,bt.fullname as ptype,b.standard,b.prank,b.basicunit,c.regulationsdg regulations,
                    bd.fullname as deny,c.cplength,c.cpwidth,c.cpheight,c.cpbusinesslength,c.cpbusinesswidth,c.cpbusinessheight,c.cpvolume,c.cpweight,c.processplace,c.cpunit,c.cpenglishname," + strCplj + strCp + ",b.maxstock,b.minstock,b.updated,b.price,b.approvalnum,b.approvaldate,bt.nid,b.updatenum     from btype b inner join ptype bt on bt.id = b.pid left join Brand bd on bd.id=b.brandid left join BTypeEx c on c.BTypeId=b.ID where " + sqlWhere + " and b.status in (1,2) " + strOnBoard + "  " + strUserCp + " " + order + " ";
                }
            }
            // Runs whichever variant was built and returns its first table.
            return SQLDBManger.getDbHelper(DBName).Query(Query).Tables[0];
        }
    }
}
