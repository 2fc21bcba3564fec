/*
 * Reads and writes customer records and their pending edit rows in BTypeModify by building SQL
 * text and running it through the helper that SQLDBManger.getDbHelper returns for the named
 * database. Each caller-supplied string that is placed in the SQL first goes through
 * EscapeSqlValue. Pending edits are listed by GetModifyCustomerList, marked checked by
 * CustomerCheck, and applied to BType, BTypePostion and the BTypeChanged procedure by PLTJData.
 * The customer search and the customer tree queries each come as a pair: a DataTable overload for
 * one page and an int overload that counts the rows matching the same filter.
 */
using DBUtility.DBManager;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// 上传客户资料接口专用类
    /// </summary>
    public partial class WebEditionRepository : BaseWEBEditionName
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, so O'Neil
        /// becomes O''Neil. Null becomes an empty string, and DBNull also becomes empty through its
        /// ToString.
        /// </summary>
        private static string EscapeSqlValue(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Lists pending edit rows joined to the customer, its category and the creating and
        /// checking users, newest LastModifyTime first. Each filter is applied only when its
        /// argument is non-empty.
        /// </summary>
        public override DataTable GetModifyCustomerList(string uploadliginid, string shnehezt, string uploadzt, string stardate, string enddate, string customerId, string loginUser, string DBName)
        {
            DataTable dt = new DataTable();
            string criteria = string.Empty;
            StringBuilder builder = new StringBuilder();

            if (!string.IsNullOrEmpty(uploadliginid))
            {
                criteria = string.Format(" {0}  AND V.UploadLoginID='{1}'", criteria, EscapeSqlValue(uploadliginid));
            }

            if (!string.IsNullOrEmpty(shnehezt))
            {
                // A trimmed value of "1" selects rows not yet checked, and any other non-empty
                // value selects checked rows.
                if (shnehezt.Trim() == "1")
                {
                    criteria = string.Format(" {0}  and v.CheckedTime is null ", criteria);
                }
                else
                {
                    criteria = string.Format(" {0}  and v.CheckedTime is not null ", criteria);
                }
            }
            if (!string.IsNullOrEmpty(uploadzt))
            {
                // The logic is the reverse of the check filter: "1" selects rows whose upload has
                // completed, and any other value selects rows still pending.
                if (uploadzt.Trim() == "1")
                {
                    criteria = string.Format(" {0}  and v.UploadComplateTime is not null ", criteria);
                }
                else
                {
                    criteria = string.Format(" {0}  and v.UploadComplateTime is null ", criteria);
                }
            }
            if (!string.IsNullOrEmpty(loginUser))
            {
                criteria = string.Format(" {0}  and U.LoginName='{1}'", criteria, EscapeSqlValue(loginUser));
            }
            if (!string.IsNullOrEmpty(stardate))
            {
                // The dates are compared as the caller's strings, so the caller's format decides
                // how SQL Server converts them.
                criteria = string.Format(" {0}  and v.CreateTime>='{1}'", criteria, EscapeSqlValue(stardate));

            }
            if (!string.IsNullOrEmpty(enddate))
            {
                criteria = string.Format(" {0}  and v.CreateTime<='{1}'", criteria, EscapeSqlValue(enddate));

            }

            if (!string.IsNullOrEmpty(customerId)) criteria = string.Format(" {0}  and v.typeid='{1}'", criteria, EscapeSqlValue(customerId));
            builder.Append("SELECT v.CreateTime,u.LoginName as uploadLiginid,s.LoginName as checkedLoginKey , ");
            builder.Append(" v.LastModifyTime,v.CheckedTime, v.ECID, v.typeid,ISNULL( v.PrintName,b.FullName) as PrintName,v.TypeName,v.Email,  ");
            builder.Append(" v.Tel ,v.Phone,v.Address ,t.TypeName as  typename,   ");
            builder.Append(" b.PersonCharge, b.Tel as Tel2 ,b.Phone as Phone2,b.Address as Address2 ");
            builder.Append(" FROM BTypeModify V ");
            builder.Append(" left JOIN BType b on b.ID=v.TypeID ");
            builder.Append(" left join BTypeType as t on t.ID=b.TypeID");
            builder.Append(" left join userinfo as u on u.ID=v.CreateLoginID ");
            builder.Append(" left join userinfo as s on v.checkedloginkey=s.ID ");
            // b.id IS not NULL drops edit rows whose customer no longer exists in BType, so the
            // left join to BType acts as an inner join. Only rows with DisplayIndex 1 are listed.
            builder.Append(" WHERE v.DisplayIndex=1 and b.id IS not NULL");
            builder.AppendFormat("  {0}", criteria);
            builder.Append(" ORDER BY v.LastModifyTime DESC");
            // Tables[0] takes the first result set of the query.
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(builder.ToString()).Tables[0];
            return dt;
        }


        /// <summary>
        /// Removes the pending edit row or rows whose ECID matches and returns the count that
        /// ExcueNoQuery reports.
        /// </summary>
        public override int DeleteModifyBtype(string id, string DBName)
        {
            string sql = string.Format("delete from BtypeModify where ECID='{0}'", EscapeSqlValue(id));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }


        public override DataTable GetUpdateCustomerImage(string id, string DBName)
        {
            // The same id is matched in three image tables. UNION needs all three to have the same
            // number of columns and removes rows that are duplicated across them.
            string sql = ("Select * from ChangeImages as a where a.changehis='" + EscapeSqlValue(id) +
                    "' UNION Select * from CheckedImages as b where b.changehis='" + EscapeSqlValue(id) +
                    "' UNION Select * from createImages as c where c.changehis='" + EscapeSqlValue(id) + "'");

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }


        /// <summary>
        /// Only reads data: it returns every BTypeModify row for the customer, with no DisplayIndex
        /// filter. The proposed Tel, Phone and Address are shown beside the customer's current
        /// values, aliased Tel2, Phone2 and Address2.
        /// </summary>
        public override DataTable UpdateBtypeModify(string typeid, string DBName)
        {
            DataTable dt = new DataTable();
            StringBuilder builder = new StringBuilder();
            builder.Append("SELECT v.ECID, v.typeid,v.PrintName,v.TypeName,v.Email, ");
            builder.Append(" v.Tel ,v.Phone,v.Address ,t.TypeName as  typename,  ");
            builder.Append(" b.PersonCharge, b.Tel as Tel2 ,b.Phone as Phone2,b.Address as Address2,V.CreateLoginID,v.CreateTime, ");
            builder.Append(" V.UploadLoginID,v.UploadTime,V.UploadComplateTime,v.CheckedLoginkey,v.CheckedTime ");
            builder.Append("  FROM BTypeModify V ");
            builder.Append(" left JOIN BType b on b.ID=v.TypeID ");
            builder.Append(" left join BTypeType as t on t.ID=b.TypeID");
            builder.AppendFormat(" WHERE v.TypeID='{0}'", EscapeSqlValue(typeid));
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(builder.ToString()).Tables[0];
            return dt;
        }


        /// <summary>
        /// Writes the new contact details and name straight into BType and stamps LastModifyTime
        /// with the local time, for example 2024-03-05 14:07:09.
        /// </summary>
        public override int SaveModifyBtype(string typeid, string newPerson, string newTel, string newPhone, string newAddress, string btypeName, string DBName)
        {
            string sql;
            DateTime dt = DateTime.Now;
            string str = dt.ToString("yyyy-MM-dd HH:mm:ss");
            // The placeholders are out of order: argument {3} is typeid for the WHERE, {4} is
            // newPhone and {5} is btypeName.
            sql = string.Format("UPDATE BType SET PersonCharge='{0}',Tel='{1}',Address='{2}',Phone='{4}',FullName='{5}',LastModifyTime='{6}' where ID='{3}' ", EscapeSqlValue(newPerson), EscapeSqlValue(newTel), EscapeSqlValue(newAddress), EscapeSqlValue(typeid), EscapeSqlValue(newPhone), EscapeSqlValue(btypeName), str);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);
        }


        /// <summary>
        /// Records who checked the edit row and when. It returns true when at least one row was
        /// updated, so an unknown ECID gives false.
        /// </summary>
        public override bool CustomerCheck(string cid, string loginId, string DBName)
        {
            string sql;
            // DateTime.Now is read twice, so CheckedTime and CheckedConfirmTime can differ if a
            // second boundary falls between the two reads.
            sql = "update BTypeModify set CheckedLoginkey='" + EscapeSqlValue(loginId) + "'," +
                "CheckedTime='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'  " +
               ",CheckedConfirmTime='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'  where ECID='" + EscapeSqlValue(cid) + "'";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
        }


        /// <summary>
        /// For each pending edit row of the customer, it runs BTypeChanged, copies the row's
        /// contact fields into BType, and writes the address into BTypePostion. The return value is
        /// false when there are no rows or when any step throws.
        /// </summary>
        public override bool PLTJData(string typeid, string DBName)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            bool succ = false;
            try
            {
                string ssql = string.Format("SELECT * FROM BTypeModify WHERE typeid='{0}'", EscapeSqlValue(typeid));
                DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(ssql).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Fixed values are passed for the login, the flags and the computer name.
                        // Only ECID, the time and the type id come from the row, and the same type
                        // id is passed for both @TypeID and @GiftCustomerID.
                        string sSQL = "EXEC BTypeChanged"
                                 + "  @ECID='" + EscapeSqlValue(dt.Rows[i]["ECID"]) + "'"
                                  + " ,@loginId=29230"
                                  + ",@ServerTime='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'"
                                  + ",@ComputerName='慧云新版微信端客户资料维护审核'"
                                  + ",@TypeID='" + EscapeSqlValue(dt.Rows[i]["typeid"]) + "'"
                                  + ",@GiftCustomerID='" + EscapeSqlValue(dt.Rows[i]["typeid"]) + "'"
                                  + ",@RedLinesFlag=1"
                                  + " ,@CustomerGrantOutID =''"
                                  + "  ,@AgentBillFlag=0 "
                                  + ",@ConfirmDataSetFromAgent=''";
                        // succ is overwritten for each row, so the result reflects only the
                        // procedure call for the last row processed.
                        succ = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(sSQL) > 0;

                        // The same values fill both the main contact columns and the Alte*
                        // columns. A DBNull field is written as an empty string because
                        // EscapeSqlValue turns it into one.
                        string usql = "update BType set PersonCharge='" + EscapeSqlValue(dt.Rows[i]["PersonCharge"]) + "',Tel='" + EscapeSqlValue(dt.Rows[i]["Tel"]) + "',Phone='" + EscapeSqlValue(dt.Rows[i]["Phone"]) + "',Address='" + EscapeSqlValue(dt.Rows[i]["Address"]) + "',AltePerson='" + EscapeSqlValue(dt.Rows[i]["PersonCharge"]) + "',AltePhone='" + EscapeSqlValue(dt.Rows[i]["Phone"]) + "',AltePlace='" + EscapeSqlValue(dt.Rows[i]["Address"]) + "',LastModifyTime='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where id='" + EscapeSqlValue(dt.Rows[i]["typeid"]) + "'";
                        int i1 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(usql);

                        string ssql2 = "SELECT * FROM BTypePostion WHERE BTypeID='" + EscapeSqlValue(dt.Rows[i]["typeid"]) + "'and PostionKey='39441'";
                        DataTable dt2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(ssql2).Tables[0];
                        string usql2 = "";
                        // This acts as an upsert on the key '39441': an existing row always gets
                        // the new address, even an empty one.
                        if (dt2.Rows.Count > 0)
                        {
                            string sql22 = " UPDATE BTypePostion SET postionvalue='" + EscapeSqlValue(dt.Rows[i]["Address"]) + "'" +
                                ",LastModifyTime='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' " +
                                "WHERE BTypeID='" + EscapeSqlValue(dt.Rows[i]["typeid"]) + "' AND PostionKey='39441'";
                            int i2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql22);


                        }
                        else
                        {
                            // A new BTypePostion row is inserted only when the address is
                            // non-empty. A DBNull address also counts as empty here because its
                            // ToString is "".
                            if (dt.Rows[i]["Address"].ToString() != "")
                            {
                                string sql22 = "INSERT INTO BTypePostion (BTypeID,PostionKey,postionvalue, LastModifyTime ) VALUES('" + EscapeSqlValue(dt.Rows[i]["typeid"]) + "','39441','" + EscapeSqlValue(dt.Rows[i]["Address"]) + "', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' );";
                                int i2 = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql22);

                            }

                        }
                    }
                }
            }
            catch
            {
                // Statements already run for earlier rows are not undone here, so a failure
                // partway through leaves those changes in place.
                succ = false;
            }
            return succ;

        }


        public override DataTable GetLoginUserList(string DbName)
        {
            // Returns only the users whose username is in the fixed list, highest id first.
            string sql = "SELECT * FROM userinfo where username in ('zggjsdlh','sysAdmin')  order by id desc";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];

        }


        /// <summary>
        /// Returns one page of customers whose TypeID is one of the two fixed values, numbered by
        /// id descending. page is a row offset, not a page index: page=20 and pagesize=10 return
        /// RowNumber 21 to 30.
        /// </summary>
        public override DataTable GetcustomerSelect(string selType, string nameORcode, int pagesize, int page, string parid, string DBName)
        {
            #region
            string sql = @"SELECT  * FROM (Select ROW_NUMBER( ) OVER (order By a.id desc ) as RowNumber, 
               a.id,a.Name,a.Code,a.Address,a.SearchCode,a.Tel,a.TaxRate,a.FatherID       
              from ( select  id,FullName as Name,SortFlag as Code,Address,PYM as SearchCode,Tel,CASE when Taxrate is null 
              then '13'  else Taxrate end as TaxRate ,FatherID,LastModifyTime from BType
              where   TypeID in (29228,29229) ";
            #endregion
            string strWheres = "";
            if (string.IsNullOrEmpty(parid))
            {
                strWheres = "";
            }
            else
            {
                // LIKE without wildcards matches the exact FatherID, unless parid itself contains
                // % or _.
                strWheres = string.Format("   AND FatherID like '{0}'", EscapeSqlValue(parid));
            }


            if (!string.IsNullOrEmpty(nameORcode))
            {
                // Only selType values "AK1" (FullName) and "JP" (PYM) use nameORcode. Any other
                // selType ignores it.
                if (selType == "AK1")
                {
                    strWheres = string.Format("  AND FullName  LIKE'%{0}%'", EscapeSqlValue(nameORcode));
                }
                else if (selType == "JP")
                {
                    strWheres = string.Format("  AND PYM  LIKE'%{0}%'", EscapeSqlValue(nameORcode));
                }
            }

            // The filter is placed inside the inner subquery, so the rows are numbered after
            // filtering and the page window applies to the filtered set.
            sql = sql + (string.Format(@"{0} ) as a )
             as b where RowNumber between {1} and  {2}", strWheres, page + 1, page + pagesize));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }


        /// <summary>
        /// Counts the customers that the paged overload would page through. The filter is built the
        /// same way, so the two overloads stay consistent only if both are edited together.
        /// </summary>
        public override int GetcustomerSelect(string selType, string nameORcode, string parid, string DBName)
        {
            #region
            string sql = @"SELECT COUNT(a.ID)as COUNTID from(
             select id,FullName,SortFlag as Code,PYM as SearchCode from BType
             where  TypeID in (29228, 29229) ";
            #endregion
            string strWhere = "";
            if (string.IsNullOrEmpty(parid))
            {
                strWhere = "";
            }
            else
            {
                strWhere = string.Format("   AND FatherID like '{0}'", EscapeSqlValue(parid));
            }

            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType == "AK1")
                {
                    strWhere = string.Format("  AND FullName  LIKE'%{0}%'", EscapeSqlValue(nameORcode));
                }
                else if (selType == "JP")
                {
                    strWhere = string.Format("  AND PYM  LIKE'%{0}%'", EscapeSqlValue(nameORcode));
                }
            }

            sql = string.Format("{0}  {1} ) as a", sql, strWhere);

            // GetFirstCell returns the single COUNT value, which Convert.ToInt32 turns into the
            // total.
            return System.Convert.ToInt32(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql));

        }


        /// <summary>
        /// Walks the customer tree with a recursive CTE below parid, or below "root" when parid is
        /// empty, and returns one page of the nodes whose FatherID equals parid, plus the node
        /// parid itself.
        /// </summary>
        public override DataTable GetBackcustomerSelect(int pagesize, int page, string parid, string DBName)
        {
            #region
            if (string.IsNullOrEmpty(parid))
                parid = "root";
            // The anchor takes the rows whose FatherID is parid. Recursion then adds children with
            // TypeID 29229 whose FatherID starts with parid, and appends each parent id to PATH
            // joined by '--'.
            string sql = @"WITH GMT_CTE(ID, ChineseName,FatherID,DisLevel,PATH) 
                            AS (SELECT ID, FullName,FatherID,DisplayLevel,FatherID  FROM dbo.BType WHERE  FatherID='{0}'
                                  UNION ALL 
                                 SELECT a.id,a.FullName,a.FatherID,cte.DisLevel + 1,CAST(cte.Path + '--' +  cte.FatherID AS VARCHAR(100))                                
                                 FROM BType AS a  JOIN GMT_CTE AS cte ON a.FatherID = cte.id and a.FatherID LIKE '{0}%' AND a.TypeID =29229)
                                       SELECT * FROM (
                                  SELECT ChineseName,REPLACE( SUBSTRING(PATH,LEN('{0}')+3,100),'--','') as FatherID,
                                     ROW_NUMBER( ) OVER (order By DisLevel ) as RowNumber FROM GMT_CTE WHERE FatherID='{0}'UNION ALL
                                        SELECT FullName,'',6666 as RowNumber from BType where  convert(varchar(10),ID)='{0}'  )
                                 as b where RowNumber between {1} and  {2}";
            #endregion
            // {0} is used several times in the template, so the single escaped parid fills every
            // place it appears.
            sql = string.Format(sql, EscapeSqlValue(parid), page + 1, page + pagesize);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }


        /// <summary>
        /// Counts the CTE rows whose FatherID equals parid, for paging the overload above. The
        /// extra parid row with RowNumber 6666 is not included in this count.
        /// </summary>
        public override int GetBackcustomerSelect(string parid, string DBName)
        {
            #region
            if (string.IsNullOrEmpty(parid))
                parid = "root";
            // Here the anchor filter uses LIKE, while the paged overload uses =. The two give the
            // same rows when parid has no wildcard characters.
            string strWheres = string.Format(" AND  FatherID LIKE '{0}'", EscapeSqlValue(parid));
            string sql = @"WITH GMT_CTE(ID, ChineseName,FatherID,DisLevel,PATH) 
                            AS (SELECT ID, FullName,FatherID,DisplayLevel,FatherID  FROM dbo.BType WHERE 1=1 {0}
                                  UNION ALL 
                                 SELECT a.id,a.FullName,a.FatherID,cte.DisLevel + 1,CAST(cte.Path + '--' +  cte.FatherID AS VARCHAR(100))                                
                                 FROM BType AS a  JOIN GMT_CTE AS cte ON a.FatherID = cte.id and a.FatherID LIKE '{1}%' AND a.TypeID =29229)
                                  select  COUNT(ID )as COUNTID from GMT_CTE 
                                  where  FatherID  = '{1}'";
            #endregion
            string sql1 = string.Format(sql, strWheres, EscapeSqlValue(parid));
            return System.Convert.ToInt32(DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(sql1));

        }
    }
}
