/*
 * Builds SQL text for dealer logins, users, clients, producers, rights lists and commodity
 * selection, and runs each statement through the helper that DBManager.SQLDBManger.getDbHelper
 * returns for the given database name. Each method assembles its own text, partly from
 * StringTable.GetString2 pieces. It then passes that text to ExcueNoQuery for an int, or to Query
 * for the first DataTable. The methods share no state and need no call order. Only
 * GetDealerCommoditiesSelector makes an extra round trip, through sqltoname, before it picks its
 * final query.
 */
using System;
using System.Data;
using System.Text;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class ERPA8Lorlania:BaseWEBEditionName 
    {
        /// <summary>
        /// loginset picks the table searched by h_kld01: "1" reads b_client_list and "2" reads
        /// b_employee. Any other value leaves the builder empty, so an empty string is passed to
        /// ExcueNoQuery.
        /// </summary>
        public override int DealerLoginSet(string loginid, string loginset,string DBName)
        {
            StringBuilder strSql = new StringBuilder();
     
            if (loginset == "1")
            {
                strSql.Append("select h_kld01 from b_client_list where b_client_list.h_kld01='" + EscapeSqlLiteral(loginid) + "'");
            
            }
            else if (loginset == "2") {
                strSql.Append("select h_kld01 from b_employee where h_kld01='" + EscapeSqlLiteral(loginid) + "'");
         
            }

       
        
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        
        }

        /// <summary>
        /// Same shape as DealerLoginSet, but loginid is matched against the kucun column. isstop
        /// "1" targets b_client_list, "2" targets b_employee, and any other value sends an empty
        /// string.
        /// </summary>
        public override int DealerIsStop(string loginid, string isstop, string DBName)
        {
            StringBuilder strSql = new StringBuilder();

            if (isstop == "1")
            {
                strSql.Append("select kucun from b_client_list where kucun='" + EscapeSqlLiteral(loginid) + "'");

            }
            else if (isstop == "2")
            {
                strSql.Append("select kucun from b_employee where kucun='" + EscapeSqlLiteral(loginid) + "'");

            }



            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());

        }



        public override int DelDealerEditions(string num, string loginid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // num goes into the IN list as given, so it must already be comma-separated IDs; for
            // example "3,7" gives where ID in (3,7).
            strSql.Append("Update dg_editions set roleid='" + EscapeSqlLiteral(loginid) + "',charge=0 where ID in (" + num + ")");
            // A second statement made of two string-table pieces around loginid is appended
            // directly after the update, so both run in one ExcueNoQuery call.
            strSql.Append(StringTable.GetString2(313652) + loginid + StringTable.GetString2(75));
        
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// customerid is a semicolon-separated list of entries. The first comma field of each entry
        /// picks a subquery, and the subqueries are chained with union into id.
        /// </summary>
        public override DataTable GetCustomerById(string customerid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            string id = string.Empty;

            string[] strIDs = new string[0];
            if (!string.IsNullOrEmpty(customerid))
            {
                strIDs = customerid.Split(';');
            }
            else
            {
                // With no customerid the loop does not run, and the subquery is just the users
                // with powerexamine=1.
                id = "select ID from users where powerexamine=1";
            }
            for (int i = 0; i < strIDs.Length; i++)
            {
                string values = strIDs[i];
                string[] splstr = values.Split(',');
                // Entry type "4" reads from yg_checkout. Any other type code is passed as the
                // second argument of sysGetECGSalesTypeAndName.
                if (splstr[0] == "4")
                {
                    id = id + " select users from yg_checkout where ecid=@ecid   union";
                }
                else
                {
                    id = id + "select HYKJZT2.dbo.sysGetECGSalesTypeAndName(@ecid," + splstr[0] + ",0) as suren union";
                }


            }
            if (strIDs.Length > 0)
            {
                // Drops the last two characters of the accumulated text, but only when the loop
                // added entries; the powerexamine query is left whole.
                id = id.Remove((id.Length - 2), 2);
            }
            strSql.Append(StringTable.GetString2(313794));
            strSql.Append("isnull(txt3,'') as txt,isnull(name1,'') as wldwmc from [PriviVio].[dbo].Web_UserInfo ");
            strSql.Append(StringTable.GetString2(314360));
            // Joining on 1=1 repeats every outer row once for each row the subquery returns.
            strSql.Append("left join (" + id + ") as ow on 1=1 ");
            


            // Only the first table of the result set is returned.
            return DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        public override int InsertDealerUsers(DataTable dt, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // An empty table skips the loop, leaving the text empty; otherwise every row adds two
            // inserts to one batch that runs in a single call.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    strSql.Append("Insert users (ID,mima,exname,usertype,explory,rqsj,vectory,realname,powerorder,powerexamine,txt1) Values (");
                    // Cells are read with ToString, so a DBNull cell is written as an empty
                    // string.
                    strSql.Append("'" + dt.Rows[i]["FullName"].ToString() + "','cmanletian','");
                    strSql.Append(dt.Rows[i][StringTable.GetString2(315147)].ToString() + StringTable.GetString2(315166));
                    // The date comes from the local clock at call time, formatted yyyy/MM/dd.
                    strSql.Append(DateTime.Now.ToString("yyyy/MM/dd"));
                    strSql.Append("','Administrators','");
                    strSql.Append(dt.Rows[i][StringTable.GetString2(96681)].ToString() + "','1','2','" + dt.Rows[i][StringTable.GetString2(315147)].ToString() + "','1');");
                    // The second insert adds another users row for the same FullName, with
                    // FullName as both ID and realname.
                    strSql.Append("Insert users (ID,realname,powerorder,txt1) Values (");
                    strSql.Append("'" + dt.Rows[i]["FullName"].ToString() + "','" + dt.Rows[i]["FullName"].ToString() + "','1','1');");
                }
            }
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// 保存客商ID
        /// </summary>
        public override int SetNextDealerUsers(string id, string name, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // id is written without quotes into h_kld01, so it must be numeric text, while name is
            // quoted. Txt15 is "4" followed by id, a string-table piece and name, and bm5 gets
            // sxrp.
            strSql.Append("Insert b_client_list (h_kld01,h_kam13,Txt15,bm5) Values (");
            strSql.Append("" + id + ",'"+name+"','4" + id + StringTable.GetString2(315914) + name); 
            strSql.Append("','sxrp');");

         
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }
        /// <summary>
        /// 建立厂商ID
        /// </summary>
        public override int SetDealerProducer(string btypeid, string fullname, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // btypeid goes unquoted into h_kld01 and fullname into m2_type, and sxrp always
            // receives '1'.
            strSql.Append("Insert b_employee (h_kld01,m2_type,sxrp) Values (");
            strSql.Append("" + btypeid + ",'" + fullname + "','");
            strSql.Append("1');");


            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }


        public override int UpdateDealerUserRights(string LoginName, string empid, string empname, string salid, string salname, string clientid, string clientname, string password, string comment, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // The format indexes do not follow parameter order. clientid {1} goes to btypeid,
            // clientname {0} to btype, empid {3} to salesid, empname {2} to salesname, salid {5}
            // to supplyid and salname {4} to supply. Check this map, not the argument list, before
            // changing arguments.
            strSql.Append(string.Format("Update users set btypeid={1},btype={0},salesid={3},salesname='{2}',supplyid={5},supply='{4}',mima='{6}',comment='{7}' where ID='{8}'", clientname,clientid,empname,empid,salname,salid,password,comment,LoginName));
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        public override DataTable GetRightsTableLists(string SetUserTypeID, string parid, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            StringBuilder strSql2 = new StringBuilder();
            StringBuilder strSql3 = new StringBuilder();
            strSql3.Append("select ID from users where powerorder=2");
            // Calling Trim on a null parid or SetUserTypeID throws a NullReferenceException.
            if (parid.Trim() != "")
            {
                // strSql2 collects optional and-filters on ParentID and UserTypeID, which are
                // placed before the users subquery text.
                strSql2.Append(" and ParentID = " + parid + "");
            }
            if (SetUserTypeID.Trim() != "")
            {
                strSql2.Append(" and UserTypeID=" + SetUserTypeID + " ");
                // The closing string-table tail differs depending on whether SetUserTypeID is
                // blank.
                strSql.Append("select * from (" + strSql2.ToString() + strSql3.ToString() + StringTable.GetString2(317480));
            }
            else
            {
                strSql.Append("select * from (" + strSql2.ToString() + strSql3.ToString() + StringTable.GetString2(317801));
            }

            return DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取所有的商品选择记录
        /// </summary>
        public override DataTable GetDealerCommoditiesSelector(string sqlWhere, string order, string parid, string userid, string DBName)
        {
            string strSql = "";
            string stock = "";
            string defaultsql = "";
            string picturesql = "";
            string wareSql = "";
            string wssale = "";
            parid = EscapeSqlLiteral(parid);
            userid = EscapeSqlLiteral(userid);
            // stock holds the extra filter. A non-empty parid adds a 客户 match to the 数量<>0
            // condition, and an empty parid keeps only 数量<>0.
            if (parid != "" || parid == null)
            {
                stock = " and 数量<>0" + " AND 客户 = '" + parid + "' ";
            }
            if (parid == "" || parid == null)
            {
                stock = " and 数量<>0";
            }
            // These four fixed names are spliced between string-table fragments in every branch
            // below.
            wssale = "uuid";
            defaultsql = "stop";
            picturesql = "pic";
            wareSql = "wld";
            // userid "4" skips the type lookup and builds its query directly from userid and
            // stock.
            if (userid == "4")
            {
                strSql = string.Format(StringTable.GetString2(317834) + defaultsql + StringTable.GetString2(39101) + wareSql + StringTable.GetString2(39120) + wssale
                    + StringTable.GetString2(39143) + wssale + StringTable.GetString2(39158) + picturesql + StringTable.GetString2(317883) + wssale
                    + StringTable.GetString2(39329) + userid + StringTable.GetString2(39364) + stock + StringTable.GetString2(39411) + wareSql);
            }
            else
            {
                // For any other userid, a lookup built around userid is read through sqltoname at
                // index 0. Its text result picks one of three query shapes: "1", "2" or anything
                // else.
                strSql += StringTable.GetString2(318047) + userid + StringTable.GetString2(39533);
                string type = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(strSql, 0);
                if (type == "1")
                {
                    strSql = string.Format(StringTable.GetString2(39576) + wssale + StringTable.GetString2(39158) + defaultsql + StringTable.GetString2(39101) + wareSql
                        + StringTable.GetString2(39120) + wssale + StringTable.GetString2(39143) + picturesql + StringTable.GetString2(39627) + stock
                        + StringTable.GetString2(39411) + wareSql);
                }
                else if (type == "2")
                {
                    strSql = string.Format(StringTable.GetString2(39734) + wssale + StringTable.GetString2(39158) + defaultsql + StringTable.GetString2(39101) + wareSql
                        + StringTable.GetString2(39120) + wssale + StringTable.GetString2(39143) + picturesql + StringTable.GetString2(39787) + stock
                        + StringTable.GetString2(39411) + wareSql);
                }
                else
                {
                    // The fallback shape is the only one in this branch that embeds userid in the
                    // final query.
                    strSql = string.Format(StringTable.GetString2(39734) + wssale + StringTable.GetString2(39158) + defaultsql + StringTable.GetString2(39101) + wareSql
                        + StringTable.GetString2(39120) + wssale + StringTable.GetString2(39143) + picturesql + StringTable.GetString2(318162) + wssale
                        + StringTable.GetString2(39329) + userid + StringTable.GetString2(39364) + stock + StringTable.GetString2(39411) + wareSql);
                }
            }


            // Returns the first table of whichever query was built.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }
    }
}
