/*
 * Builds and runs two supplier report queries as SQL text for the phone interface: payables per
 * business unit, and purchase quantities and amounts grouped by business unit. Each method first
 * calls getUserPower to fill the permission values (PNum, BNum and others). It then turns them
 * into SQL fragments that limit rows to IDs listed in t_BillCompPower for the user. Every string
 * input goes through EscapeSql before concatenation, and the finished query is run through
 * getDbHelper(DbName).sql_table.
 */
using System;
using System.Web;
using Model;
using DBUtility.DBManager;
using System.Data;
using System.Text;
namespace DBUtility.PhoneInterface
{
    internal partial class ReportPhoneInterface : BasePhoneInterface
    {
        ///<summary>
        /// 获取往来单位类报表
        ///</summary>
        ///<param name="DbName">数据库名</param>
        public override DataTable GetBTypeAPTotalReport(string DbName, string STypeID_, string BTypeID_, int j,string CountNub, string UserId, string BNum)
        {
            // The BNum parameter hides any member of the same name, so it is the parameter that is
            // passed by ref here, and the later BNum checks see whatever getUserPower leaves in
            // it.
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder strBuilder = new StringBuilder();

            //供应商权限
            string sqlBWhere = "";
            //部门权限
            string sqlDWhere = "";
            //多供应商
            string sqlBippWhere = "";

            // UserId "0" gets no supplier filter, and the left join keeps bills whose DeptID has
            // no matching department.
            if (UserId == "0")
            {//admin用户对应供应商权限为空
                sqlBWhere = "";
                sqlDWhere = "left join t_Department D  on a.DeptID=D.FItemID";
            }
            else
            {
                if (BNum == "")
                {
                    sqlBWhere = "";
                    sqlDWhere = "left join t_Department D  on a.DeptID=D.FItemID";
                }
                else
                {
                    // The inner join drops bills without a matching department, and each level of
                    // the tree gets its own permission check: the parent (bb) is checked against
                    // SrcType_ 2513 and the child (b) against 2512.
                    sqlBippWhere = "and bb.BTypeID in(select ID_ from t_BillCompPower where UserID_='" + EscapeSql(UserId) + "' and SrcType_='2513')";
                    sqlBWhere = "and b.BTypeID in(select ID_ from t_BillCompPower where UserID_='" + EscapeSql(UserId) + "' and SrcType_='2512')";
                    sqlDWhere = "inner join t_Department D  on a.DeptID=D.FItemID";
                }
            }

            // The incoming j is always overwritten, so callers cannot choose it; it becomes the
            // second argument of GetTreeChildren.
            if (BTypeID_ == "0")
            {
                j = 0;
            }
            else
            {
                j = 5;
            }
            strBuilder.Append("select b.BTypeName,b.BTypeID,b.BTypeCode,bb.BTypeName+'-'+b.BTypeName as  BTypeNameAll,");
            strBuilder.Append("bb.BTypeCode+'-'+b.BTypeCode as BTypeCodeAll,b.ParentID,");
            // Style 120 formats the date as yyyy-mm-dd. The first 10 characters give today's date,
            // so qc sums ap strictly before today.
            strBuilder.Append("(select sum(ap) from V_AccountPayable where BTypeID=b.BTypeID and BegDate<convert(varchar(10),getdate(),120)) as qc,");
            // The first 8 characters plus '01' give the first day of the current month. AA and AA1
            // use the same two bounds in a different order, so they return the same value.
            strBuilder.Append("(select sum(ap) from V_AccountPayable where BTypeID=b.BTypeID and BegDate<convert(varchar(10),getdate(),120) and BegDate>=convert(varchar(8),getdate(),120)+'01') as AA,");
            strBuilder.Append("(select sum(ap) from V_AccountPayable where BTypeID=b.BTypeID and BegDate>=convert(varchar(8),getdate(),120)+'01' and BegDate<convert(varchar(10),getdate(),120)) as AA1");
            strBuilder.Append(" from t_BillType a " + sqlDWhere);
            strBuilder.Append(" inner join t_Organization C on a.OrgID=C.FItemID");
            strBuilder.Append(" left join t_BusinessType b on a.BTypeID=b.BTypeID");
            strBuilder.Append(" left join t_BusinessType bb on b.ParentID=bb.BTypeID");
            strBuilder.Append(" where a.STypeID =22527");
            // Since AND binds tighter than OR, sqlBWhere only restricts the child-subtree branch;
            // rows matched through the parent subtree skip that permission check.
            strBuilder.Append(" and (1=1");
            strBuilder.Append(string.Concat(" and b.BTypeID in(select ID from dbo.GetTreeChildren('", EscapeSql(BTypeID_), "',", j, "))"));
            strBuilder.Append(" " + sqlBWhere);
            strBuilder.Append(" or bb.BTypeID in");
            strBuilder.Append(string.Concat("(select ID from dbo.GetTreeChildren('", EscapeSql(BTypeID_), "',", j, "))"));
            strBuilder.Append(")");
            // Drops the selected unit itself while keeping its descendants. sqlBippWhere is empty
            // for admin or when BNum is empty.
            strBuilder.Append(" and (b.BTypeID<>'" + EscapeSql(BTypeID_) + "' or b.ParentID='" + EscapeSql(BTypeID_) + "') " + sqlBippWhere);
            strBuilder.Append(" order by b.BTypeCode");

            // sql_table fills dt from the query, and that table is returned.
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strBuilder.ToString(), dt);
            return dt;
        }

        /// <summary>
        /// 采购商品统计(分供应商)
        /// </summary>
        /// <param name="j">树型结构层书</param>
        public override DataTable GetProcurementGoodsStat(string DbName, string BeginDate, string EndDate, string PTypeID_, string BTypeID_, string ETypeID, string KTypeID_, string STypeID_, string DTypeID_, int j, string UserId)
        {
            getUserPower(DbName, UserId, ref PNum, ref BNum, ref KNum, ref ANum, ref SNum, ref ENum);
            DataTable dt = new DataTable();
            StringBuilder strBuilder = new StringBuilder();


            //部门权限
            string sqlDWhere = "";
            //供应商权限
            string sqlBWhere = "";
            // Each permission value is handled on its own: the department filter depends on PNum
            // and the business-unit filter on BNum.
            if (UserId == "0")
            {//admin用户对应供应商权限为空
                sqlDWhere = "";
                sqlBWhere = "";
            }
            else
            {
                if (PNum == "")
                {
                    sqlDWhere = "";
                }
                else
                {
                    sqlDWhere = "and a.DeptID in(select ID_ from t_BillCompPower where UserID_='" + EscapeSql(UserId) + "' and SrcType_='2513')";
                }
                if (BNum == "")
                {
                    sqlBWhere = "";
                }
                else
                {
                    // When both are set, the business unit is checked against SrcType_ 2510 and
                    // the product against 2511. When only BNum is set, the business unit alone is
                    // checked against 2511.
                    if (PNum == "")
                    {
                        sqlBWhere = "and a.BTypeID in(select ID_ from t_BillCompPower where UserID_='" + EscapeSql(UserId) + "' and SrcType_='2511')";
                    }
                    else
                    {
                        sqlBWhere = "and a.BTypeID in(select ID_ from t_BillCompPower where UserID_='" + EscapeSql(UserId) + "' and SrcType_='2510') and d.PTypeID in(select ID_ from t_BillCompPower where UserID_='" + EscapeSql(UserId) + "' and SrcType_='2511')";
                    }
                }
            }

            //多选时条件
            string strSTypeAll = "";
            // A blank or whitespace-only STypeID_ becomes an equality with the untrimmed value, so
            // it matches only an identical STypeID.
            if (STypeID_.ToString().Trim() == "")
            {
                strSTypeAll = "='" + EscapeSql(STypeID_) + "'";
            }
            else
            {
                // A comma list becomes an IN list. For example, "1,2,3" gives in('1' at i=0, ,'2'
                // at i=1, and ,'3') at i=2, which together make in('1','2','3'). Items are not
                // trimmed.
                string[] strArray = STypeID_.Split(',');
                if (strArray.Length == 1) { strSTypeAll = "='" + EscapeSql(STypeID_) + "'"; }
                else
                {
                    for (int i = 0; i < strArray.Length; i++)
                    {
                        if (i == 0) { strSTypeAll = strSTypeAll + "in('" + EscapeSql(strArray[i]) + "'"; }
                        else if (i == strArray.Length - 1) { strSTypeAll = strSTypeAll + ",'" + EscapeSql(strArray[i]) + "')"; }
                        else { strSTypeAll = strSTypeAll + ",'" + EscapeSql(strArray[i]) + "'"; }
                    }
                }
            }

            strBuilder.Append("select a.BTypeID,a.BTypeName,a.BTypeCode,b.BTypePName+'-'+b.BTypeName as BTypeNameAll,b.BTypePCode+'-'+b.BTypeName as BTypeCodeAll,b.ParentID,");
            // Each column sums only detail rows with one SrcType_/ATypeID_ pair, and isnull turns
            // a group with no such rows into 0.
            strBuilder.Append("isnull(sum(case when d.SrcType_ in(4014) and d.ATypeID_ =549147 then d.BillCount+d.BillAssCount else 0 end),0) as PurchaseCount,");
            strBuilder.Append("isnull(sum(case when d.SrcType_ in(4015) and d.ATypeID_ =549167 then d.Amount else 0 end),0) as PurchaseAmount,");
            strBuilder.Append("isnull(sum(case when d.SrcType_ in(4016) and d.ATypeID_ =549183 then d.BillCount+d.BillAssCount else 0 end),0) as PurchaseRCount,isnull(sum(case when d.SrcType_ in(4017) and d.ATypeID_ =549191 then d.Amount else 0 end),0) as PurchaseRAmount");
            // "where 1=1" lets sqlDWhere, which starts with "and", be appended directly after it.
            strBuilder.Append(" from v_BillDetial d inner join t_BillType a on d.BillID=a.BillID left join t_BusinessType b on a.BTypeID=b.BTypeID where 1=1 " + sqlDWhere + " and d.PTypeID in");
            strBuilder.Append(string.Concat("(select ID from dbo.GetTreeChildren('", EscapeSql(PTypeID_), "',", j, "))"));
            strBuilder.Append(" and a.STypeID=22527");
            strBuilder.Append(" " + sqlBWhere + " ");
            strBuilder.Append(" and d.STypeID" + strSTypeAll);
            // Adding 00:00:00 and 23:59:59 makes both dates inclusive for the whole day. BTypeID,
            // KTypeID and ETypeID must each match exactly.
            strBuilder.Append(" and d.BegDate>='" + EscapeSql(BeginDate) + " 00:00:00' and  d.BegDate<='" + EscapeSql(EndDate) + " 23:59:59' and d.BTypeID='" + EscapeSql(BTypeID_) + "'");
            strBuilder.Append(" and d.KTypeID='" + EscapeSql(KTypeID_) + "' and d.ETypeID='" + EscapeSql(ETypeID) + "'");
            // Keeps products in the selected subtree, and also those that are the parent of some
            // subtree node.
            strBuilder.Append(string.Concat(" and (d.PTypeID in(select ID from dbo.GetTreeChildren('", EscapeSql(PTypeID_), "',", j, "))"));
            strBuilder.Append(string.Concat(" or d.PTypeID in(select ParentID from dbo.GetTreeChildren('", EscapeSql(PTypeID_), "',", j, ")))"));
            strBuilder.Append(" group by a.BTypeID,a.BTypeName,a.BTypeCode,b.BTypePName,b.BTypeName,b.BTypePCode,b.ParentID");
            // Groups with fewer rows for other products come first. Among ties, groups with no row
            // for the selected product come before those that have one.
            strBuilder.Append(" order by sum(case when d.PTypeID='" + EscapeSql(PTypeID_) + "' then 0 else 1 end),max(case when d.PTypeID='" + EscapeSql(PTypeID_) + "' then 1 else 0 end)");
            dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sql_table(strBuilder.ToString(), dt);
            return dt;
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside its quoted SQL literal, e.g. a'b
        /// becomes a''b. A null input returns null, which string concatenation treats as empty.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
