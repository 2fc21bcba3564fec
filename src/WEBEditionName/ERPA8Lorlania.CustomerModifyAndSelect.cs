/*
 * Reads and updates customer ("btype") records and the customer changes uploaded from handheld
 * devices, using SQL batches built as strings and run against the database named by each method's
 * DBName argument. Uploads are listed with GetModifyCustomerList and opened with
 * GetUpdateCustomerImage. Uploads are approved with CustomerCheck and copied into the person,
 * btype and relation tables by PLTJData. Existing customers are loaded with UpdateBtypeModify and
 * saved with SaveModifyBtype. The two GetcustomerSelect overloads share one filter and union
 * query: one returns a page of rows and the other returns the matching total. Every
 * caller-supplied value passes through EscapeSql before it is placed inside quotes.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class ERPA8Lorlania : BaseWEBEditionName
    {

        /// <summary>
        /// Returns the upload list, narrowed by whichever filters are non-empty; an empty filter
        /// adds no condition, so passing all empties returns every upload row in the view.
        /// </summary>
        public override DataTable GetModifyCustomerList(string uploadliginid, string shnehezt, string uploadzt, string stardate, string enddate, string customerId, string loginUser,string DBName) 
        {

            DataTable dt = new DataTable();
            // Collects " AND ..." fragments; the query ends in "where 1=1" so each fragment can
            // start with AND no matter which ones are present.
            string Wheresql = string.Empty;
            StringBuilder strSql = new StringBuilder();

            if (!string.IsNullOrEmpty(uploadliginid))
            {
                Wheresql = Wheresql + " AND Upload_liginid like '%" + EscapeSql(uploadliginid) + "%' ";
            }
            // For the review filter, "1" (after trimming) selects reviewed rows and any other
            // non-empty value selects the rest; under SQL comparison rules a NULL Upload_shzt
            // matches neither branch.
            if (!string.IsNullOrEmpty(shnehezt) )
            {
                if (shnehezt.Trim() == "1")
                {
                    Wheresql = Wheresql + "  AND  Upload_shzt='1' ";
                }
                else 
                {
                    Wheresql = Wheresql + "  AND  Upload_shzt <> '1' ";
                }

            }

            // Same rule as the review filter, applied to the sync flag Upload_zt.
            if (!string.IsNullOrEmpty(uploadzt))
            {
                if (uploadzt.Trim() == "1")
                {
                    Wheresql = Wheresql + "  AND Upload_zt='1' ";
                }
                else
                {
                    Wheresql = Wheresql + "  AND Upload_zt <> '1' ";
                }

            }
            if (!string.IsNullOrEmpty(loginUser))
            {
                Wheresql = Wheresql + "  And Upload_username like '%" + EscapeSql(loginUser) + "%' ";
            }
            // Style 120 truncated to varchar(10) yields "yyyy-mm-dd", so the bound is compared as
            // text and must use that same format; because the time is cut off, both bounds include
            // their whole day.
            if (!string.IsNullOrEmpty(stardate))
            {
                Wheresql = Wheresql + "  And convert(varchar(10),Upload_date,120)>='" + EscapeSql(stardate) + "' ";
            }
            if (!string.IsNullOrEmpty(enddate))
            {
                Wheresql = Wheresql + "  and convert(varchar(10),Upload_date,120)<='" + EscapeSql(enddate) + "' ";
            }

            // Unlike the name filters, the upload id must match exactly.
            if (!string.IsNullOrEmpty(customerId))
                Wheresql = Wheresql + "  and UploadId='" + EscapeSql(customerId) + "' ";
            strSql.Append(" select  UploadId,");
            // Maps the stored codes '0' and '1' to display labels; any other code, including NULL,
            // shows as an empty string.
            strSql.Append(" case when Upload_zt='0' then '未同步' ");
            strSql.Append(" when Upload_zt='1' then '已同步' ");
            strSql.Append(" else '' end  as Upload_zt,");
            strSql.Append(" Upload_date,");
            strSql.Append(" Upload_username,");
            strSql.Append(" case when Upload_shzt='0' then '未审核' ");
            strSql.Append(" when Upload_shzt='1' then '已审核' ");
            strSql.Append(" else '' end  as Upload_shzt,");
            strSql.Append(" Upload_shname,");
            strSql.Append(" Upload_shdate,");
            strSql.Append(" Upload_ERPCBrand,");
            strSql.Append(" Upload_ERPBTypeName,");
            strSql.Append(" Upload_ERPTypeCode,");
            strSql.Append(" Upload_ERPTypeName,");
            strSql.Append(" Upload_liginid");
            strSql.Append(" from vw_Pda_selectUploadCustomerInfo where 1=1 " + Wheresql);

            dt = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];

            return dt;

        }

        /// <summary>
        /// Returns the full stored row of one upload from vw_Pda_selectUploadCustomerInfo, matched
        /// on UploadId; the returned table is empty if the id is unknown.
        /// </summary>
        public override DataTable GetUpdateCustomerImage(string id, string DBName)
        {
            string m = "select [UploadId],[Upload_username],[Upload_date],[Upload_zt],[Upload_liginid],";
            m += "[Upload_selprovince],[Upload_selcity],[Upload_selcountry],[Upload_ERPTypeCode],[Upload_ERPTypeName],";
            m += "[Upload_ERPBTypeName],[Upload_Address],[Upload_ERPPerson],[Upload_Phone],[Upload_Tel],[Upload_FCRQ],";
            m += "[Upload_ERPBrandNO],[Upload_ERPBrand],[Upload_ERPCBrandNO],[Upload_ERPCBrand],[Upload_remark],[Upload_pdazt],[Upload_shzt],";
            m += "[Upload_pdaid],[Upload_pdaty],[Upload_pdadate],[Upload_shname],[Upload_shdate],[Upload_tgzt],[Upload_tgname],[Upload_tgdate] from vw_Pda_selectUploadCustomerInfo"
                    + " where UploadId ='" + EscapeSql(id) + "' "
                    + " select count(1) as num from vw_QYUpdateCustomerImageInfo  where UploadId ='" + EscapeSql(id) + "' "
                    + " select License,DoorHeadPic,InsidePic,Other from vw_QYUpdateCustomerImageInfo where UploadId ='" + EscapeSql(id) + "' ";
            return SQLDBManger.getDbHelper(DBName).Query(m).Tables[0];
        }

        /// <summary>
        /// Removes the pending btype upload rows for an id and returns ExcueNoQuery's result, which
        /// other methods here treat as an affected-row count.
        /// </summary>
        public override int DeleteModifyBtype(string id, string DBName) 
        {
            string m = string.Format("delete from Pda_UploadBtypeInfo where UploadId ='{0}'", EscapeSql(id));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(m);
        }

        /// <summary>
        /// Loads one customer's editable fields by typeid; the left joins keep the btype row even
        /// when it has no relation, person or type rows, and those columns then come back NULL.
        /// </summary>
        public override DataTable UpdateBtypeModify(string typeid, string DBName)
        { 
           DataTable dt=new DataTable ();
          StringBuilder strSql = new StringBuilder();

          strSql.Append("select a.typeid,typename,fullname,typecode,fzr FZRXM,FZRGDH,FZRSJ,ADDRESS");
          strSql.Append(" from btype a ");
          strSql.Append(" left join Pda_BtypeRelation m on a.typeid=m.typeid ");
          strSql.Append(" left join ( select Row_Number() OVER (order BY ID)  as IndexColumn ,Personid,FZRXM,FZRGDH,FZRSJ from Personinfo ) n  on m.FZRManID=n.Personid ");
          strSql.Append(" left join (select FTypeID,uname from FtypeInfo ) as o on o.ftypeid=a.ftypeid ");
          strSql.Append(" left join (select decname,decvalue from [480072658].[dbo].[Declaration] where decglname='KHLX' ) as p on a.BType=p.decvalue ");
         
          strSql.Append("  where a.typeid='" + EscapeSql(typeid) + "'");

          dt = SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];

            return dt;
        }

        /// <summary>
        /// Writes an edited contact and customer record in one two-statement batch; the timestamp
        /// is the server process's local time.
        /// </summary>
        public override int SaveModifyBtype(string typeid, string newPerson, string newTel, string newPhone, string newAddress, string btypeName, string DBName)
        {
            DateTime dateTime = DateTime.Now;
            string dt = dateTime.ToString("yyyy-MM-dd HH:mm:ss");

            // Placeholders: {0} person, {1} landline, {2} address, {3} typeid, {4} mobile, {5}
            // customer name, {6} timestamp. The Format call below fills them in that order, not in
            // the parameter order.
            string m = @"update [480072658].[dbo].Personinfo set FZRXM='{0}' , FZRGDH='{1}' , FZRSJ='{4}' "
                + "where ID= "
                + "(select  FZRManID from Pda_BtypeRelation where typeid='{3}')"
                + "update [480072658].[dbo].Btype set typename ='{5}',[ADDRESS]='{2}' ,FZR = '{0}',TEL='{1}',fzrsj='{4}',updateby='PDA',updatedate='{6}' where typeid= '{3}'";
            m = string.Format(m, EscapeSql(newPerson), EscapeSql(newTel), EscapeSql(newAddress), EscapeSql(typeid), EscapeSql(newPhone), EscapeSql(btypeName), dt);

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(m);
        }

        /// <summary>
        /// Marks an upload as reviewed by loginId, stamps the review time and sets pdazt to 4;
        /// returns true when at least one row was updated.
        /// </summary>
        public override bool CustomerCheck(string cid,string loginId,string DBName)
         {
             DateTime dateTime = DateTime.Now;
             string sql = @"update Pda_UploadCustomerInfo set Upload_shdate='" + dateTime.ToString("yyyy-MM-dd HH:mm:ss") + "',Upload_shzt='1',Upload_shname='" + EscapeSql(loginId)
               + "',pdazt=4 ,pdatydate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where UploadId='" + EscapeSql(cid) + "' ";
             return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;
         }

     
        /// <summary>
        /// Copies one submitted customer (typeid is matched against UploadId) into Personinfo,
        /// BType and Pda_BtypeRelation, one row of the view at a time.
        /// </summary>
        public override bool PLTJData(string typeid,string DBName)
        {
            // Stays false when the view has no rows or when any statement throws, because the
            // catch below resets it.
            bool flag = false;
            try
            {
                string sessql = string.Format(@"select * from vw_PDAAddCustomerInfo where UploadId='{0}'", EscapeSql(typeid));
                DataTable session = SQLDBManger.getDbHelper(DBName).Query(sessql).Tables[0];
                string sql;

                if (session.Rows.Count > 0)
                {
                    for (int i = 0; i < session.Rows.Count; i++)
                    {
                        // Escaped once here and reused in every statement for this row.
                        string uploadId = EscapeSql(session.Rows[i]["UploadId"].ToString());

                        // The insert and the INPUTDATE update go in one batch; ClassID receives
                        // the upload id.
                        sql = @"insert Personinfo(FZRXM,LBTYPE,FZRGDH,FZRSJ,FINPUT,ClassID)"
                           + "values('" + EscapeSql(session.Rows[i]["Upload_ERPPerson"].ToString()) + "'"
                           + ",'" + EscapeSql(session.Rows[i]["Upload_ERPTypeName"].ToString()) + "'"
                           + ",'" + EscapeSql(session.Rows[i]["Upload_Tel"].ToString()) + "'"
                           + ",'" + EscapeSql(session.Rows[i]["Upload_Phone"].ToString()) + "'"
                           + ",'" + EscapeSql(session.Rows[i]["Upload_login"].ToString()) + "'"
                           + ",'" + uploadId + "'";
                        sql += ") update BType set INPUTDATE='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where typeid='" + uploadId + "'";

                        // Each loop pass overwrites flag, so the result reflects only the last
                        // row's insert batch; the later updates do not affect it.
                        flag = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0;

                        sql = @"update BType set TypeCode='" + EscapeSql(session.Rows[i]["Upload_ERPTypeCode"].ToString()) + "'"
                                   + ",Address='" + EscapeSql(session.Rows[i]["Upload_Address"].ToString()) + "'"
                                   + ",updatedate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'"
                                   + " where typeid='" + uploadId + "'";

                        int entityID = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql);

                        string fzrManId = EscapeSql(session.Rows[i]["FZRManID"].ToString());
                        // Checks whether a relation for this typeid and FZRManID pair already
                        // exists, so the same pair is updated rather than inserted twice.
                        string selsql = string.Format(@"select * from Pda_BtypeRelation where typeid='{0}' and FZRManID='{1}'", uploadId, fzrManId);
                        DataTable dt = SQLDBManger.getDbHelper(DBName).Query(selsql).Tables[0];
                        string str = "";
                        if (dt.Rows.Count > 0)
                        {
                            str = @"update Pda_BtypeRelation set ERPTypeTwoid='" + EscapeSql(session.Rows[i]["ERPTypeTwoid"].ToString()) + "'"
                           + ",ERPTypeTwoName='" + EscapeSql(session.Rows[i]["ERPTypeTwoName"].ToString()) + "'"
                           + " where typeid='" + uploadId + "' and FZRManID='" + fzrManId + "'";

                            int res = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str);

                        }
                        else
                        {
                            // A new relation is inserted only when the row carries a non-empty
                            // ERPTypeTwoid; otherwise no relation is created.
                            if (session.Rows[i]["ERPTypeTwoid"].ToString() != "")
                            {
                                str = @"Insert into Pda_BtypeRelation(typeid,ERPTypeTwoid,FZRManID) "
                               + "values('" + uploadId + "','" + EscapeSql(session.Rows[i]["ERPTypeTwoid"].ToString()) + "','" + fzrManId + "')";

                                int res = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str);
                            }
                        }
                    }
                }

            }
            catch
            {
                flag = false;
            }
            return flag;
        }


        /// <summary>
        /// Lists selectable users: one fixed row with code '000000' plus active members whose
        /// trimmed FBH starts with "HA", with one name excluded. UNION drops duplicate rows, and
        /// ordering by BH puts the digit code ahead of the "HA" codes under usual collations.
        /// </summary>
        public override DataTable GetLoginUserList(string DbName)
        {
            string sql = @" select '000000' as BH,'公司领导' as XM union  select ltrim(rtrim(FBH)) as BH,ltrim(rtrim([FXM])) as XM from ZYMemberInfo where [WORK_STATE] = '1' and ltrim(rtrim(FBH)) like 'HA%' and FXM <> '杨侠'   order by BH ";
            return SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }

        /// <summary>
        /// Returns one page of approved customers: top-level ones that meet the enum conditions,
        /// plus children whose parent is in VW_btype_four and whose BtypeLB is C4, C6 or C7.
        /// </summary>
        public override DataTable GetcustomerSelect(string selType, string nameORcode, int pagesize, int page, string parid, string DBName)
        {
            string strSql = "";

            string verifsql = "";
            // Without parid the first branch is limited to rows whose typeid is NULL; with parid
            // it leaves out that customer.
            if (string.IsNullOrEmpty(parid))
            {
                verifsql = " and a.typeid is null ";
            }
            else {
                verifsql = string.Format(" and a.typeid <>'{0}' ", EscapeSql(parid));
            }
            // A search term with selType "1" (name contains) or "2" (code prefix) replaces
            // verifsql rather than appending to it, so the parid condition then no longer applies;
            // any other selType keeps the parid condition and ignores the term.
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType == "1")
                {
                    verifsql = string.Format(@" AND (a.typename like '%{0}%')", EscapeSql(nameORcode));
                }
                else if (selType == "2")
                {
                    verifsql = string.Format(@" AND (a.typecode like '{0}%' )", EscapeSql(nameORcode));
                }
            }
            // The Enum members are concatenated directly as WHERE text, so their string values
            // must be valid SQL predicates or codes.
            strSql = @"select *  from (select Row_Number() OVER (order BY ID) as IndexColumn,a.* "
                +" from (SELECT " 
                +"TypeID ,Fullname,[TypeCode],Typename,[Status]  ,c.Name as 'typestatus' "	
                +", f.Name as BTYPE ,	TEL ,g.UName as Manager, ADDRESS 	,MOBILETEL ,h.Name AS FTYPEName ,BTYPETHREE ,	GLJZhong AS 'STATUS',ParID,i.Fullname as Parentname,"
                +"j.Name as QQXJ,k.Name as HZZD,l.Name as GJFG,n.Name as HBMD,o.Fullname as ZGS,FZR,FZRSJ,SpellCode "
                + " from btype a left join Status c on a.Status=c.Code left join Class f on a.BType= f.Code left join uinfo g on g.uid=a.Manager "
                + " left join FTypeInfo h on a.FTypeID=h.TypeID  left join btype i on a.ParID=i.typeid left join  Class j on a.Company=j.Code "
                + " left join Class k on a.CompanyType=k.Code left join Class l on a.COUNTRY=l.Code left join Class n on a.STATECITY=n.Code "
                + @" left join btype o on a.Bid=o.typeid where " + Enum.BtypeTypeLB.TKH + " And " + Enum.BtypeTypeSTATUS.YSH + verifsql
                + " UNION select b.TypeID AS ''TypeID'',b.Fullname,b.[TypeCode],b.Typename,'已审核' AS Status  ,c.Name as 'typestatus' "
                + " ,f.Name as BTYPE,b.TEL,g.UName as Manager,b.ADDRESS,b.MOBILETEL ,h.Name AS FTYPEName ,b.BTYPETHREE,b.STATUS,b.ParID,D.FullName as Parentname,"
                + " j.Name as QQXJ,k.Name as HZZD,l.Name as GJFG,n.Name as HBMD,o.Fullname as ZGS, b.FZR, b.FZRSJ,b.SpellCode "
                + " from btype b left join Status c on b.Status=c.Code left join Class f on b.BType= f.Code left join uinfo g on g.uid=b.Manager "
                + " left join FTypeInfo h on b.FTypeID=h.TypeID left join btype d on b.ParID=d.typeid  left join  Class j on b.Company=j.Code "
                + " left join Class k on b.CompanyType=k.Code left join Class l on b.COUNTRY=l.Code left join Class n on b.STATECITY=n.Code " 
                + @" left join btype o on b.Bid=o.typeid  where " + Enum.BtypeTypeSTATUS.YSH + " and  b.parid in "
                + "(select top 100 percent typeid from VW_btype_four WHERE "
                + Enum.BtypeTypeLB.TKH
                + @" )   and b.BtypeLB in ('"+Enum.BtypeTypeLB.C4+"','"+Enum.BtypeTypeLB.C6+"','"+Enum.BtypeTypeLB.C7+"') ) as english where IndexColumn between "+(page+1)
                +" and "+(page+pagesize)+" order by IndexColumn desc";
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        
        }

        /// <summary>
        /// Counts the rows that the paged overload would page through; its filter building and
        /// union must stay identical to that overload's, or totals and pages will disagree.
        /// </summary>
        public override int GetcustomerSelect(string selType, string nameORcode, string parid, string DBName)
        { 
             string strSql = "";

            string verifsql = "";
            if (string.IsNullOrEmpty(parid))
            {
                verifsql = " and a.typeid is null ";
            }
            else {
                verifsql = string.Format(" and a.typeid <>'{0}' ", EscapeSql(parid));
            }
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType == "1")
                {
                    verifsql = string.Format(@" AND (a.typename like '%{0}%')", EscapeSql(nameORcode));
                }
                else if (selType == "2")
                {
                    verifsql = string.Format(@" AND (a.typecode like '{0}%' )", EscapeSql(nameORcode));
                }
            }
            strSql = @"select top 20 count(TypeID) " 
                +" from (SELECT " 
                +"TypeID ,Fullname,[TypeCode],Typename,[Status]  ,c.Name as 'typestatus' "	
                +", f.Name as BTYPE ,	TEL ,g.UName as Manager, ADDRESS 	,MOBILETEL ,h.Name AS FTYPEName ,BTYPETHREE ,	GLJZhong AS 'STATUS',ParID,i.Fullname as Parentname,"
                +"j.Name as QQXJ,k.Name as HZZD,l.Name as GJFG,n.Name as HBMD,o.Fullname as ZGS,FZR,FZRSJ,SpellCode "
                + " from btype a left join Status c on a.Status=c.Code left join Class f on a.BType= f.Code left join uinfo g on g.uid=a.Manager "
                + " left join FTypeInfo h on a.FTypeID=h.TypeID  left join btype i on a.ParID=i.typeid left join  Class j on a.Company=j.Code "
                + " left join Class k on a.CompanyType=k.Code left join Class l on a.COUNTRY=l.Code left join Class n on a.STATECITY=n.Code "
                + @" left join btype o on a.Bid=o.typeid where " + Enum.BtypeTypeLB.TKH + " And " + Enum.BtypeTypeSTATUS.YSH + verifsql
                + " UNION select b.TypeID AS ''TypeID'',b.Fullname,b.[TypeCode],b.Typename,'已审核' AS Status  ,c.Name as 'typestatus' "
                + " ,f.Name as BTYPE,b.TEL,g.UName as Manager,b.ADDRESS,b.MOBILETEL ,h.Name AS FTYPEName ,b.BTYPETHREE,b.STATUS,b.ParID,D.FullName as Parentname,"
                + " j.Name as QQXJ,k.Name as HZZD,l.Name as GJFG,n.Name as HBMD,o.Fullname as ZGS, b.FZR, b.FZRSJ,b.SpellCode "
                + " from btype b left join Status c on b.Status=c.Code left join Class f on b.BType= f.Code left join uinfo g on g.uid=b.Manager "
                + " left join FTypeInfo h on b.FTypeID=h.TypeID left join btype d on b.ParID=d.typeid  left join  Class j on b.Company=j.Code "
                + " left join Class k on b.CompanyType=k.Code left join Class l on b.COUNTRY=l.Code left join Class n on b.STATECITY=n.Code " 
                + @" left join btype o on b.Bid=o.typeid  where " + Enum.BtypeTypeSTATUS.YSH + " and  b.parid in "
                + "(select top 100 percent typeid from VW_btype_four WHERE "
                + Enum.BtypeTypeLB.TKH
                + @" ) and b.BtypeLB in ('"+Enum.BtypeTypeLB.C4+"','"+Enum.BtypeTypeLB.C6+"','"+Enum.BtypeTypeLB.C7+"') ) as english order by count(TypeID) desc";
            // Convert.ToInt32 turns a null first cell into 0.
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql));
        }
    }

}
