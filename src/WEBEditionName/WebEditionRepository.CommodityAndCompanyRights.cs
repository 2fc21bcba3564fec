/*
 * Builds SQL text to list commodity rights and company rights, runs it on the database chosen by
 * DBName, and calls a stored procedure to update those rights. Both list methods work the same
 * way. They build a filter from ParId, reuse two join fragments (lj1, lj2), and choose the query
 * shape from UserId: either the literal "-101" or the Typecode read from Rights_Temp for that
 * user. Each query is joined from a string array, and the first result table is returned. Both
 * update methods go through the procedure Rights_Update, name an inner procedure in @Proc, and
 * return 1 or 0.
 */
namespace DBUtility.WEBEditionName
{
    using DBUtility.DBManager;
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Text;

    public partial class WebEditionRepository : BaseWEBEditionName
    {
        /// <summary>
        /// Returns the distinct typecodes of commodities whose typecode equals either the largest
        /// last character or the largest first character of Date within some Rights_Temp ID group.
        /// DBName is the only input, and it only picks the connection.
        /// </summary>
        public override DataTable GetFastSetCommoditiesRights(string DBName)
        {
            StringBuilder selectString = new StringBuilder();
            selectString.Append("select distinct(typecode) from commodities where typecode in( select MAX (RIGHT(Date, 1)) from Rights_Temp group by ID ) or typecode in(select MAX(left(date,1)) from Rights_Temp group by ID)");
            // Query returns a DataSet, and only its first table is handed back, so a second result
            // set would be dropped.
            return SQLDBManger.getDbHelper(DBName).Query(selectString.ToString()).Tables[0];
        }

        /// <summary>
        /// Lists commodities with their rights for one user. sqlWhere and order are accepted but
        /// never placed into the SQL text, so they do not affect the result.
        /// </summary>
        public override DataTable GetRALMEVELCommoditiesRightsList(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            string strSql = "";
            string strParid = "";
            string strperm = "(b.Limits & 4)";
            string strcomunit = "a.CommodityUnit";
            string lj1 = "";
            string lj2 = "";
            // A non-empty ParId is passed to SqlLiteralList, and the result limits rows to the
            // typecodes of commodities whose ID is in that list.
            if (ParId != "")
            {
                strParid = " AND a.typecode in (Select distinct(typecode) from commodities where ID in( " + SqlLiteralList(ParId) + ")) ";
            }
            // Only the exact empty string reaches this branch; a null ParId fails the equality
            // test and has already taken the branch above.
            if (ParId == "")
            {
                strParid = " AND (a.builtin IS NULL OR a.builtin <>1) ";
            }
            // With the starting value this becomes "a.CommodityUnit+ '/' +a.CommodityUnit as
            // unit", so a unit of "kg" is shown as "kg/kg".
            strcomunit = strcomunit + "+ '/' +" + strcomunit + " as unit";
            strperm = "c.[Limits] ";
            // Left-joins each Rights_Temp row, together with the UserRights row for edition
            // 'CMBV13' that shares its ID and whose RightValue is the CommodityId, under the alias
            // go on go.CommodityId = a.ID. This fragment is placed into the query text more than
            // once.
            lj1 = "     Left join ( Select TypeBillCode,  a.CommodityId, a.[Limits] ,a.[FullPrice],a.[VIPPrice],   a.[Is_Used],b.LEVEL_NAME,b.LEVEL_VALUE   from   Rights_Temp a   Left Join ( Select * from UserRights where EditionName='CMBV13') c on a.ID=c.ID and  c.RightValue=a.CommodityId where 1=1   ) go on go.CommodityId=a.ID";
            // Joins the non-deleted commodities rows that share a.communitycode and have Foward =
            // 0, under the alias B.
            lj2 = "  Left Join (Select Foward,communitycode from commodities where DelFlag=0)  B on (b.communitycode =  a.communitycode  and b.Foward=0) ";
            // The literal "-101" chooses this shape without looking anything up. UserId is
            // appended as is after " where id=", with no SqlLiteral around it.
            if (UserId == "-101")
            {
                string[] strArray = new string[16];
                strArray[0] = "     Select commodityShortname as name ,a.id as id, a.typecode comtypecode  , c.Id as golist,  ";
                strArray[1] = strcomunit;
                strArray[2] = ",(select top 1 Pprice2 from Rights where commodityId=a.Id order by createtime desc) as Pprice2  , ";
                strArray[3] = strperm;
                strArray[4] = "as  perm from commodities a ";
                strArray[5] = lj1;
                strArray[6] = " ";
                strArray[7] = lj1;
                strArray[8] = "   ";
                strArray[9] = lj2;
                strArray[10] = "  AND( a.CommunityCode IS NULL OR a.CommunityCode='COMMUNITY-DS') ";
                strArray[11] = lj1;
                strArray[12] = " where id=";
                strArray[13] = UserId;
                strArray[14] = " and datasourceid is null ";
                strArray[15] = strParid;
                // string.Format with an empty argument array returns the text unchanged only while
                // it holds no braces; a '{' or '}' added to any piece would make it throw
                // FormatException.
                strSql = string.Format(string.Concat(strArray), new object[0]);
            }
            else
            {
                // Reads the user's Typecode from the Rights_Temp row for that ID whose CommodityID
                // is 'CMBV13'. Here UserId goes through SqlLiteral, and the value returned by
                // sqltoname is compared against two known codes.
                string typecode = "select Top 1 Typecode from Rights_Temp where ID=" + SqlLiteral(UserId) + " and CommodityID='CMBV13'";
                string sqlIsTypeCode = SQLDBManger.getDbHelper(DBName).sqltoname(typecode, 0);
                // CMT_LMG and CMT_XH assemble the same twelve pieces and differ only in trailing
                // whitespace, so a change to one usually has to be copied to the other.
                if (sqlIsTypeCode == "CMT_LMG")
                {
                    string[] strArray2 = new string[12];
                    // Pprice2 is multiplied by 1000 when a.code starts with '8502' or '8535',
                    // b.Code equals a.code, code1 is null or empty, and b.C_isWt is 1 while
                    // a.C_isWt is non-null. For example, c.Pprice2 of 2.5 becomes 2500. The same
                    // test appends the suffix literal to Commodityshortname. A null a.C_isWt fails
                    // both "=1" and "<>1", so neither change applies.
                    strArray2[0] = "     Select a.Commodityshortname+(Case when ((a.C_isWt =1 and b.C_isWt=1)  and  left(a.code,4) in ('8502','8535') and b.Code=a.code and (a.code1 is  null or a.code1='' )) then '(无水)' else Case when((a.C_isWt<>1  and b.C_isWt=1) and  left(a.code,4) in ('8502','8535') and b.Code =a.code  and (a.code1 is null or a.code1='' ))   then '(无水)'  else '' end end) as Commodityshortname,a.ID as Id, a.CommodityUnit as unit, Case when ((a.C_isWt =1 and b.C_isWt=1)  and  left(a.code,4) in ('8502','8535') and b.Code=a.code and (a.code1 is  null or a.code1='' )) then c.Pprice2*1000 else Case when((a.C_isWt<>1  and b.C_isWt=1) and  left(a.code,4) in ('8502','8535') and b.Code =a.code  and (a.code1 is null or a.code1='' ))   then c.Pprice2*1000  else c.Pprice2 end end as Pprice2, StockQuantity,a.TypeCode typecode,";
                    strArray2[1] = lj1;
                    strArray2[2] = "   ";
                    strArray2[3] = strcomunit;
                    strArray2[4] = ",(select top 1 Pprice2 from Rights where commodityId=a.Id order by createtime desc) as Pprice2  , ";
                    strArray2[5] = strperm;
                    strArray2[6] = "as  perm from commodities a ";
                    strArray2[7] = lj1;
                    strArray2[8] = " ";
                    strArray2[9] = lj2;
                    // The second B join matches only rows whose communitycode is 'DRAVENIX', so
                    // b.Code and b.C_isWt in the price test come from those rows.
                    strArray2[10] = ") c on a.ID=c.CommodityId   Left Join (Select Foward,communitycode,Code,C_isWt from commodities where DelFlag=0)  B on (b.communitycode = 'DRAVENIX' and b.Foward=0) ";
                    strArray2[11] = strParid;
                    strSql = string.Format(string.Concat(strArray2), new object[0]);
                }
                else if (sqlIsTypeCode == "CMT_XH")
                {
                    string[] strArray3 = new string[12];
                    strArray3[0] = "     Select a.Commodityshortname+(Case when ((a.C_isWt =1 and b.C_isWt=1)  and  left(a.code,4) in ('8502','8535') and b.Code=a.code and (a.code1 is  null or a.code1='' )) then '(无水)' else Case when((a.C_isWt<>1  and b.C_isWt=1) and  left(a.code,4) in ('8502','8535') and b.Code =a.code  and (a.code1 is null or a.code1='' ))   then '(无水)'  else '' end end) as Commodityshortname,a.ID as Id, a.CommodityUnit as unit, Case when ((a.C_isWt =1 and b.C_isWt=1)  and  left(a.code,4) in ('8502','8535') and b.Code=a.code and (a.code1 is  null or a.code1='' )) then c.Pprice2*1000 else Case when((a.C_isWt<>1  and b.C_isWt=1) and  left(a.code,4) in ('8502','8535') and b.Code =a.code  and (a.code1 is null or a.code1='' ))   then c.Pprice2*1000  else c.Pprice2 end end as Pprice2, StockQuantity,a.TypeCode typecode,";
                    strArray3[1] = lj1;
                    strArray3[2] = "   ";
                    strArray3[3] = strcomunit;
                    strArray3[4] = ",(select top 1 Pprice2 from Rights where commodityId=a.Id order by createtime desc) as Pprice2  , ";
                    strArray3[5] = strperm;
                    strArray3[6] = "as  perm from commodities a ";
                    strArray3[7] = lj1;
                    strArray3[8] = " ";
                    strArray3[9] = lj2;
                    strArray3[10] = ") c on a.ID=c.CommodityId   Left Join (Select Foward,communitycode,Code,C_isWt from commodities where DelFlag=0)  B on (b.communitycode = 'DRAVENIX' and b.Foward=0)";
                    strArray3[11] = strParid;
                    strSql = string.Format(string.Concat(strArray3), new object[0]);
                }
                else
                {
                    // Any other Typecode, including an empty or unknown one, falls through to this
                    // shape, which again appends UserId as is after " where id=".
                    string[] strArray4 = new string[16];
                    strArray4[0] = "     Select a.Commodityshortname as name ,a.id as id , a.typecode comtypecode  , c.Id as golist,  ";
                    strArray4[1] = lj1;
                    strArray4[2] = "   ";
                    strArray4[3] = strcomunit;
                    strArray4[4] = ",(select top 1 Pprice2 from Rights where commodityId=a.Id order by createtime desc) as Pprice2  , ";
                    strArray4[5] = strperm;
                    strArray4[6] = "as  perm from commodities a ";
                    strArray4[7] = lj1;
                    strArray4[8] = " ";
                    strArray4[9] = lj2;
                    strArray4[10] = "Left Join (SELECT * from ";
                    strArray4[11] = lj1;
                    strArray4[12] = " where id=";
                    strArray4[13] = UserId;
                    strArray4[14] = " and datasourceid is null ";
                    strArray4[15] = strParid;
                    strSql = string.Format(string.Concat(strArray4), new object[0]);
                }
            }
            // All three Typecode branches and the "-101" branch end here, so exactly one assembled
            // text is run.
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// Returns id and name for non-deleted commodities in the group given by PtypeCode that
        /// have a non-null, non-empty communitycode. PtypeCode passes through SqlLiteral before it
        /// is placed in the text.
        /// </summary>
        public override DataTable GetCommoditiesByGroup(string PtypeCode, string DBName)
        {
            StringBuilder selectString = new StringBuilder();
            selectString.Append(string.Format("     Select id,commodityshortname as name from commodities where groupid = {0}  and communitycode is not null and communitycode<>'' and delflag = 0", SqlLiteral(PtypeCode)));
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(selectString.ToString()).Tables[0];
            return dt;
        }

        public override int UpdateRALMEVELCommoditiesRights(string EditionName, string PCode, string PZT, string UserId, string DBName)
        {
            string proc = "Rights_UpdateRALMEVEL";
            IDataParameter[] param = new SqlParameter[] { new SqlParameter("@Proc", proc), new SqlParameter("@UserId", UserId), new SqlParameter("@BPCode", PCode), new SqlParameter("@BPZT", PZT), new SqlParameter("@EditionName", EditionName) };
            // IsRunProcedure's boolean result is mapped to 1 for true and 0 for false. Nothing
            // else about the run is returned to the caller.
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure("Rights_Update", param))
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Lists company rights keyed by community code rather than by commodity ID. As with the
        /// commodity list, sqlWhere and order never reach the SQL text.
        /// </summary>
        public override DataTable GetWTCompaniesRights(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            string strSql = "";
            string strParid = "";
            string strperm = "(b.Limits & 4)";
            string strcomname = "";
            string lj1 = "";
            string lj2 = "";
            // A non-empty ParId limits rows to the community codes of the commodities whose IDs
            // appear in the list. An empty ParId instead keeps every row that has a non-empty
            // CommunityCode.
            if (ParId != "")
            {
                strParid = " AND a.communitycode in (Select distinct(communitycode) from commodities where ID in( " + SqlLiteralList(ParId) + ")) ";
            }
            if (ParId == "")
            {
                strParid = " AND a.CommunityCode IS NOT NULL AND a.CommunityCode <> ''      ";
            }
            // CommunityName is the text after the first '-'. For 'COMMUNITY-DS', CHARINDEX gives
            // 10 and LEN gives 12, so SUBSTRING starts at 11 and takes 2 characters, giving 'DS'.
            // With no '-', CHARINDEX gives 0, so the whole code is returned.
            strcomname = "SUBSTRING(CommunityCode, CHARINDEX('-', CommunityCode, 1)+1,LEN(CommunityCode)- CHARINDEX('-', CommunityCode, 1)) as CommunityName";
            strperm = "c.[Limits] ";
            // Same as the commodity join, except that the UserRights match and the join to the
            // outer row use CommunityCode instead of CommodityId.
            lj1 = "     Left join ( Select TypeBillCode , a.CommunityCode, a.[Limits] ,a.[FullPrice],a.[VIPPrice], a.[Is_Used],b.LEVEL_NAME,b.LEVEL_VALUE   from Rights_Temp a Left Join(select * from UserRights where EditionName = 'CMBV13') c on a.ID = c.ID and c.RightValue = a.CommunityCode where 1=1 ) go on go.CommunityCode = a.communitycode ";
            lj2 = "  Left Join (Select Foward,communitycode from commodities where DelFlag=0)  B on (b.communitycode =  a.communitycode  and b.Foward=0) ";
            // For "-101" the golist and Pprice2 columns come from alias b, which is opened in
            // piece 10 and closed in piece 14.
            if (UserId == "-101")
            {
                string[] strArray = new string[16];
                strArray[0] = "     Select DISTINCT a.CommunityCode  , SUBSTRING(CommunityCode, CHARINDEX('-', CommunityCode, 1)+1,LEN(CommunityCode)- CHARINDEX('-', CommunityCode, 1)) as CommunityName,     b.Id as golist,   b.FullPrice as Pprice2, ";
                strArray[1] = lj1;
                strArray[2] = " ";
                strArray[3] = strcomname;
                strArray[4] = ",(select top 1 Pprice2 from Rights where commodityId=a.Id order by createtime desc) as Pprice2  , ";
                strArray[5] = strperm;
                strArray[6] = "as  perm from commodities a ";
                strArray[7] = lj1;
                strArray[8] = " ";
                strArray[9] = lj2;
                // Grouping by CommunityCode with max(Limits) and max(FullPrice) leaves one b row
                // per code, so the DISTINCT list is not multiplied by several rights rows for the
                // same code.
                strArray[10] = "Left Join (SELECT CommunityCode,max(Limits) [Limits],max(FullPrice)FullPrice from ";
                strArray[11] = lj1;
                strArray[12] = " where id=";
                strArray[13] = UserId;
                strArray[14] = " and CommunityCode IS NOT NULL  group by CommunityCode) b ON b.communitycode = a.communitycode ";
                strArray[15] = strParid;
                strSql = string.Format(string.Concat(strArray), new object[0]);
            }
            else
            {
                // Same Typecode lookup as in the commodity list, again keyed on CommodityID
                // 'CMBV13'.
                string typecode = "select Top 1 Typecode from Rights_Temp where ID=" + SqlLiteral(UserId) + " and CommodityID='CMBV13'";
                string sqlIsTypeCode = SQLDBManger.getDbHelper(DBName).sqltoname(typecode, 0);
                // The CMT_LMG and CMT_XH shapes both take golist and Pprice2 from alias c instead
                // of the aggregated b.
                if (sqlIsTypeCode == "CMT_LMG")
                {
                    string[] strArray2 = new string[12];
                    strArray2[0] = "     Select DISTINCT a.CommunityCode  , SUBSTRING(CommunityCode, CHARINDEX('-', CommunityCode, 1)+1,LEN(CommunityCode)- CHARINDEX('-', CommunityCode, 1)) as CommunityName,     c.Id as golist,  c.Pprice2 , ";
                    strArray2[1] = lj1;
                    strArray2[2] = " ";
                    strArray2[3] = strcomname;
                    strArray2[4] = ",(select top 1 Pprice2 from Rights where commodityId=a.Id order by createtime desc) as Pprice2  , ";
                    strArray2[5] = strperm;
                    strArray2[6] = "as  perm from commodities a ";
                    strArray2[7] = lj1;
                    strArray2[8] = " ";
                    strArray2[9] = lj2;
                    strArray2[10] = ") c on a.ID=c.CommodityId   Left Join (Select Foward,communitycode,Code,C_isWt from commodities where DelFlag=0)  B on (b.communitycode = 'DRAVENIX' and b.Foward=0) ";
                    strArray2[11] = strParid;
                    strSql = string.Format(string.Concat(strArray2), new object[0]);
                }
                else if (sqlIsTypeCode == "CMT_XH")
                {
                    string[] strArray3 = new string[12];
                    strArray3[0] = "     Select DISTINCT a.CommunityCode  , SUBSTRING(CommunityCode, CHARINDEX('-', CommunityCode, 1)+1,LEN(CommunityCode)- CHARINDEX('-', CommunityCode, 1)) as CommunityName,     c.Id as golist,  c.Pprice2 , ";
                    strArray3[1] = lj1;
                    strArray3[2] = " ";
                    strArray3[3] = strcomname;
                    strArray3[4] = ",(select top 1 Pprice2 from Rights where commodityId=a.Id order by createtime desc) as Pprice2  , ";
                    strArray3[5] = strperm;
                    strArray3[6] = "as  perm from commodities a ";
                    strArray3[7] = lj1;
                    strArray3[8] = " ";
                    strArray3[9] = lj2;
                    strArray3[10] = ") c on a.ID=c.CommodityId   Left Join (Select Foward,communitycode,Code,C_isWt from commodities where DelFlag=0)  B on (b.communitycode = 'DRAVENIX' and b.Foward=0) ";
                    strArray3[11] = strParid;
                    strSql = string.Format(string.Concat(strArray3), new object[0]);
                }
                else
                {
                    // The fallback shape assembles the same sixteen pieces as the "-101" branch,
                    // including the raw UserId after " where id=".
                    string[] strArray4 = new string[16];
                    strArray4[0] = "     Select DISTINCT a.CommunityCode  , SUBSTRING(CommunityCode, CHARINDEX('-', CommunityCode, 1)+1,LEN(CommunityCode)- CHARINDEX('-', CommunityCode, 1)) as CommunityName,     b.Id as golist,   b.FullPrice as Pprice2, ";
                    strArray4[1] = lj1;
                    strArray4[2] = " ";
                    strArray4[3] = strcomname;
                    strArray4[4] = ",(select top 1 Pprice2 from Rights where commodityId=a.Id order by createtime desc) as Pprice2  , ";
                    strArray4[5] = strperm;
                    strArray4[6] = "as  perm from commodities a ";
                    strArray4[7] = lj1;
                    strArray4[8] = " ";
                    strArray4[9] = lj2;
                    strArray4[10] = "Left Join (SELECT CommunityCode,max(Limits) [Limits],max(FullPrice)FullPrice from ";
                    strArray4[11] = lj1;
                    strArray4[12] = " where id=";
                    strArray4[13] = UserId;
                    strArray4[14] = " and CommunityCode IS NOT NULL  group by CommunityCode) b ON b.communitycode = a.communitycode ";
                    strArray4[15] = strParid;
                    strSql = string.Format(string.Concat(strArray4), new object[0]);
                }
            }
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        public override int UpdateRALMEVELCompaniesRights(string EditionName, string BCode, string BZT, string UserId, string DBName)
        {
            string proc = "Rights_UpdateBank_RALMEVEL";
            IDataParameter[] param = new SqlParameter[] { new SqlParameter("@Proc", proc), new SqlParameter("@UserId", UserId), new SqlParameter("@BPCode", BCode), new SqlParameter("@BPZT", BZT), new SqlParameter("@EditionName", EditionName) };
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure("Rights_Update", param))
            {
                return 1;
            }
            return 0;
        }
    }
}
