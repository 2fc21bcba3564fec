/*
 * Data-access overrides for one database edition, each building a SQL string with EscapeSqlLiteral
 * around caller values and running it through the helper that SQLDBManger.getDbHelper returns for
 * the named database. Three groups share tables: per-customer product alarm rows in
 * CusPtypeAlarmSet, attendance staff and settings in Kaoqinclient and KaoqinSetTime, and promotion
 * bills in BillPromotion and its CX tables. KaoqinSetTime is kept as one settings row:
 * SaveAttendanceData and UpdateLatitudeLongitude write it and GetAttendanceSetting reads it back.
 * DelPrmnotionData sets BillPromotion.isactive to 1, and GetPromoRule lists only rows whose
 * isactive is 0, so a deleted promotion drops out of that list.
 */
using System;
using System.Linq;
using System.Text;
using DBUtility.DBManager;
using System.Data;
namespace DBUtility.WEBEditionName
{
   public partial class SyraNixV81 : BaseWEBEditionName
    {
        /// <summary>
        /// 修改特殊产品
        /// </summary>
        /// <param name="btypeid"></param>
        /// <param name="fieldValue"></param>
        /// <param name="fieldValue2"></param>
        /// <param name="type"></param>
        /// <param name="billnumberid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdatePtypeAlarmSetValue(string btypeid, string fieldValue, string fieldValue2, string type, string billnumberid, string DBName)
        {
            string strSql="";
            // The type literal picks which columns change: "保质期" writes fieldValue to qtysx and
            // fieldValue2 to qtyipsx, while "低价" and "高价" each write fieldValue to one column and
            // ignore fieldValue2.
            if(type.Equals("保质期"))
            {
                strSql = "Update CusPtypeAlarmSet set " + "qtysx='" + EscapeSqlLiteral(fieldValue) + "',qtyipsx='" + EscapeSqlLiteral(fieldValue2) + "' where btypeid='" + EscapeSqlLiteral(btypeid) + "'and billnumberid='" + EscapeSqlLiteral(billnumberid) + "'";
            }
            else if (type.Equals("低价"))
            {
                strSql = "Update CusPtypeAlarmSet set " + "disentg='" + EscapeSqlLiteral(fieldValue) + "' where btypeid='" + EscapeSqlLiteral(btypeid) + "'and billnumberid='" + EscapeSqlLiteral(billnumberid) + "'";
            }
            else if (type.Equals("高价"))
            {
                strSql = "Update CusPtypeAlarmSet set " + "lastamt='" + EscapeSqlLiteral(fieldValue) + "' where btypeid='" + EscapeSqlLiteral(btypeid) + "'and billnumberid='" + EscapeSqlLiteral(billnumberid) + "'";
            }
            // The result is the value ExcueNoQuery returns for the update, passed to the caller
            // unchanged rather than turned into a bool.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
        }


        /// <summary>
        /// 删除特殊产品
        /// </summary>
        /// <param name="btypeid"></param>
        /// <param name="billnumberid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override bool DelCusPtypeAlarmSet(string btypeid, string billnumberid, string DBName)
        {
            // Both billnumberid and btypeid must match, so only the rows of one customer under one
            // bill are removed; the caller gets true when the helper reports at least one affected
            // row.
            string strSql = "delete from  CusPtypeAlarmSet where " + "billnumberid='" + EscapeSqlLiteral(billnumberid) + "'and btypeid='" + EscapeSqlLiteral(btypeid) + "'";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }

        /// <summary>
        /// 查询单个客户特殊产品
        /// </summary>
        /// <param name="btypeid"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable CheckCusPtypeAlarmSet(string btypeid, string DBName)
        {
            // The query has top 1 and no order by, so when a customer has several alarm rows whose
            // type is not '0', which row comes back is up to the database. The Billmain date is
            // wrapped in isnull so a row with no matching bill still gets an empty tdate rather
            // than null.
            string strSql = string.Format(@"select top 1 Btype.Name as BName,Ptype.Number as PNumber,Ptype.Name as PName,Ptype.Spec,Unit.Name as UName,qtysx,qtyipsx,disentg,lastamt,[percent],period,PriceCost.Price as PriceCost,isnull(Billmain.date,'') as tdate,CPT.billnumberid from 
CusPtypeAlarmSet as CPT
Left join Btype on Btype.ID=CPT.btypeid
Left join Ptype on Ptype.ID=CPT.ptypeid
Left join Unit on Unit.ID=Ptype.UnitID
Left join PriceCost on PriceCost.PtypeId=Ptype.ID
Left join Billmain on Billmain.id = CPT.billnumberid
where CPT.type <> '0' and CPT.btypeid='{0}'", EscapeSqlLiteral(btypeid));
            DataTable tp = SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            return tp;
        }

        /// <summary>
        /// 获取考勤模版人员数据
        /// </summary>
        /// <returns></returns>
        public override DataTable GetPersonList(string DBName)
        {
            // The != comparison also leaves out people whose jobnumber is NULL, since a NULL
            // comparison is never true in SQL.
            string strSql = @"select LoginID,LoginName from Personnel where  jobnumber !='0'";
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 判断LoginID是否存在
        /// </summary>
        /// <returns></returns>
        public override int IsHavePerson(string LoginID, string DBName)
        {
            string strSql = "select * from Kaoqinclient where LoginID='" + EscapeSqlLiteral(LoginID) + "'";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            // The value is a row count, not a flag: 0 means the LoginID is absent, and a LoginID
            // stored more than once gives a count above 1.
            return dt.Rows.Count;
        }

        /// <summary>
        /// 导入人员
        /// </summary>
        /// <returns></returns>
        public override int SavePersonData(string[] LoginID, string[] LoginName, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // LoginName is read at the same index as LoginID, so it must have at least as many
            // entries as LoginID. Each pair is written as a delete and then an insert, all in one
            // batch. A LoginID that repeats in the array therefore ends with a single row holding
            // the last name given.
            for (int i = 0; i < LoginID.Length; i++)
            {
                strSql.Append("delete from  Kaoqinclient where LoginID='" + EscapeSqlLiteral(LoginID[i]) + "'");
                // Lastdate uses the format yyyy-MM-dd HH:mm:ss:fff, with a colon before the
                // milliseconds, and every timestamp written in this file uses the same format.
                strSql.Append(";insert into Kaoqinclient(LoginID,LoginName,Lastdate) values('" + EscapeSqlLiteral(LoginID[i]) + "','" + EscapeSqlLiteral(LoginName[i]) + "','"
                                    + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + "');");
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// 删除人员信息(根据LoginID)
        /// </summary>
        /// <param name="LoginID"></param>
        /// <returns></returns>
        public override int DelPersonData(string LoginID, string DBName)
        {
            // Rows whose type is empty or NULL do not satisfy type != '', so they stay even when
            // the LoginID matches.
            string strSql = "delete from  Kaoqinclient where LoginID='" + EscapeSqlLiteral(LoginID) + "' and type != '' ";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql);
        }

        /// <summary>
        /// 保存考勤数据
        /// </summary>
        /// <param name="KaoqinWeeks"></param>
        /// <param name="KaoqinBeginTime"></param>
        /// <param name="KaoqinEndTime"></param>
        /// <param name="KaoqinLAteTime"></param>
        /// <param name="KaoqinLAteTime2"></param>
        /// <param name="KaoqinoverTime"></param>
        /// <param name="KaoqinoverTime2"></param>
        /// <param name="Kaoqincompanyaddress"></param>
        /// <param name="kaoqincompanylat"></param>
        /// <param name="Kaoqinrange"></param>
        /// <param name="ifPhoto"></param>
        /// <returns></returns>
        public override bool SaveAttendanceData(string KaoqinWeeks, string KaoqinBeginTime, string KaoqinEndTime, string KaoqinLAteTime, string KaoqinLAteTime2, string KaoqinoverTime, string KaoqinoverTime2, string Kaoqincompanyaddress, string kaoqincompanylat, string Kaoqinrange, string ifPhoto, string DBName)
        {
            bool flag = false;
            string strSql = "select count(id) from KaoqinSetTime";
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            // The count comes back as a single cell and is compared as text. With no rows yet the
            // settings are inserted; otherwise the update below runs.
            if (dt.Rows[0][0].ToString() == "0")
            {
                strSql = "insert into KaoqinSetTime(KaoqinWeeks,KaoqinEndTime,KaoqinLAteTime,KaoqinLAteTime2,KaoqinoverTime,KaoqinoverTime2,Kaoqincompanyaddress,kaoqincompanylat,KaoqinBeginTime,Lastdate,Kaoqinrange,ifPhoto) values('"
                    + EscapeSqlLiteral(KaoqinWeeks) + "','" + EscapeSqlLiteral(KaoqinEndTime) + "','" + EscapeSqlLiteral(KaoqinLAteTime) + "','" + EscapeSqlLiteral(KaoqinLAteTime2) + "','"
                    + EscapeSqlLiteral(KaoqinoverTime) + "','" + EscapeSqlLiteral(KaoqinoverTime2) + "','" + EscapeSqlLiteral(Kaoqincompanyaddress) + "','" + EscapeSqlLiteral(kaoqincompanylat) + "','"
                    + EscapeSqlLiteral(KaoqinBeginTime) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + "','" + EscapeSqlLiteral(Kaoqinrange) + "','" + EscapeSqlLiteral(ifPhoto) + "')";
                flag = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
            }
            else
            {
                // The update has no where clause, so it rewrites every KaoqinSetTime row. This
                // keeps the table as one shared settings row that GetAttendanceSetting reads with
                // top 1.
                strSql = "update KaoqinSetTime set KaoqinWeeks='" + EscapeSqlLiteral(KaoqinWeeks) + "',KaoqinEndTime='" + EscapeSqlLiteral(KaoqinEndTime) + "',KaoqinLAteTime='" + EscapeSqlLiteral(KaoqinLAteTime)
                    + "',KaoqinLAteTime2='" + EscapeSqlLiteral(KaoqinLAteTime2) + "',KaoqinoverTime='" + EscapeSqlLiteral(KaoqinoverTime) + "',KaoqinoverTime2='" + EscapeSqlLiteral(KaoqinoverTime2)
                    + "',Kaoqincompanyaddress='" + EscapeSqlLiteral(Kaoqincompanyaddress) + "',kaoqincompanylat='" + EscapeSqlLiteral(kaoqincompanylat) + "',KaoqinBeginTime='" + EscapeSqlLiteral(KaoqinBeginTime)
                    + "',Lastdate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + "',Kaoqinrange='" + EscapeSqlLiteral(Kaoqinrange) + "',ifPhoto='" + EscapeSqlLiteral(ifPhoto) + "'";
                flag = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
            }
            return flag;
        }

        /// <summary>
        /// 保存经纬度数据
        /// </summary>
        /// <returns></returns>
        public override bool UpdateLatitudeLongitude(string DBName, string lonLat)
        {
            string strSql = "select count(id) from KaoqinSetTime";
            string txtSql = string.Empty;
            // count(id) comes back from SQL Server as an int, so the unboxing cast matches the
            // stored type.
            if ((int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql) > 0)
            {
                // When any KaoqinSetTime row exists, the coordinates are written to the
                // KaoqinSetTime row; otherwise a new Kaoqinclient row holding only the coordinates
                // is inserted.
                txtSql = string.Format("update KaoqinSetTime set longitudelatitude='{0}'", EscapeSqlLiteral(lonLat));
            }
            else
            {
                txtSql = string.Format("insert into Kaoqinclient(longitudelatitude,Lastdate) values('{0}','{1}')", EscapeSqlLiteral(lonLat), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff"));
            }

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(txtSql) > 0;
        }

        /// <summary>
        /// 考勤人员显示
        /// </summary>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetAttendanceSetting(string DBName)
        {
            // Each of the three derived tables yields one row, and they are cross-joined. The
            // result has one row when KaoqinSetTime has data and none when it is empty.
            // IsHaveLoginID counts all Kaoqinclient rows, while IsHaveJobnumber counts only those
            // whose type is not empty, the same rows DelPersonData is allowed to remove.
            string strSql = @"select m.KaoqinWeeks as KaoqinWeeks,m.KaoqinBeginTime as KaoqinBeginTime,m.KaoqinEndTime as KaoqinEndTime,m.KaoqinLAteTime as KaoqinLAteTime,m.KaoqinLAteTime2 as KaoqinLAteTime2,m.KaoqinoverTime as KaoqinoverTime,m.KaoqinoverTime2 as KaoqinoverTime2,m.longitudelatitude as longitudelatitude,
                              m.Kaoqincompanyaddress as Kaoqincompanyaddress,m.kaoqincompanylat as kaoqincompanylat,m.Lastdate as Lastdate,isnull(c.LoginCount,0) as IsHaveLoginID,isnull(d.jobnumberCount,0) as IsHaveJobnumber,m.Kaoqinrange as KaoqinRange,m.ifPhoto as ifPhoto
                              from (select top 1 * from KaoqinSetTime) as m,
                              (select count(id) as LoginCount from Kaoqinclient ) as c,
                              (select count(id) as jobnumberCount from Kaoqinclient where type !='' ) as d";
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }



        //延保促销
        public bool CreatePromoBtype(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            string result = "0";
            string checkSql = "select top 1 type from CusPtypeAlarmSet where btypeid='0'";
            // The first type found on the btypeid '0' rows is the gate: if it is "保质期" nothing is
            // copied and the method returns true at once.
            result = SQLDBManger.getDbHelper(DBName).GetFirstCell(checkSql).ToString();
            if (result.Equals("保质期"))
            {
                return true;
            }

            strSql = new StringBuilder();
            // The '0' rows of type '3-门店延保服务' are deleted before the copy, so running this again
            // replaces them instead of duplicating them.
            strSql.Append("delete from  CusPtypeAlarmSet where btypeid='0'  and type='3-门店延保服务';");
            strSql.Append("INSERT INTO CusPtypeAlarmSet(uniqueidentifier,btypeid,ptypeid,qtysx,qtyipsx,disentg,lastamt,[percent],period,synctime,type,bianceng,Lastdate)");
            // Each copied row keeps the alarm values of its source, stores the source row's id in
            // uniqueidentifier, and gets btypeid '0', an empty bianceng and the server's current
            // time as Lastdate.
            strSql.Append(" select id,'0',ptypeid,qtysx,qtyipsx,disentg,lastamt,[percent],period,synctime,'3-门店延保服务','',getdate()");
            strSql.Append(" from dbo.CusPtypeAlarmSet");
            // Source rows are those whose btypeid is the ID of the Btype row with type '客户'.
            strSql.Append(" where btypeid=(select ID from dbo.Btype where type = '客户')");
            strSql.Append(" and type = '3-门店延保服务'");

            int iRow = SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());
            // The method returns true whatever row count the batch reports.
            return true;
        }

        //延保查询单据概要设置
        public override DataTable GetPromoRule(string ptypeId, string strDateLD, string endDateLD, string strDateCX, string endDateCX, int pageSize, int page, ref int counts, string DBName)
        {
            string WhereString = string.Empty;

            // Each filter is added only when its argument is non-empty, so with all five empty the
            // fixed conditions in the query are the only ones. The LD dates test the
            // BillPromotionCX range (q) and the CX dates test the BillPromotion range (a).
            if (!string.IsNullOrEmpty(ptypeId))
            {
                WhereString += string.Format(" and a.ptypeid= '{0}'", EscapeSqlLiteral(ptypeId));
            }

            //促销起始日期
            if (!string.IsNullOrEmpty(strDateLD))
            {
                WhereString += string.Format(" and q.strdate >= '{0}' ", EscapeSqlLiteral(strDateLD));
            }

            //促销截止日期
            if (!string.IsNullOrEmpty(endDateLD))
            {
                WhereString += string.Format(" and q.enddate <= '{0}'", EscapeSqlLiteral(endDateLD));
            }

            //供应商促销起始
            if (!string.IsNullOrEmpty(strDateCX))
            {
                WhereString += string.Format(" and a.strdate >= '{0}'", EscapeSqlLiteral(strDateCX));
            }

            //供应商促销截止
            if (!string.IsNullOrEmpty(endDateCX))
            {
                WhereString += string.Format(" and a.enddate <= '{0}'", EscapeSqlLiteral(endDateCX));
            }


            // Rows are numbered by Id, and the window filter compares KeyId with page+1 and
            // page+pageSize. This makes page a row offset, not a page number: page=20 and
            // pageSize=10 give the bounds 21 and 30.
            string strSql = string.Format(@"select [KeyId] = ROW_NUMBER() OVER (ORDER BY [Id]),* from
(select m.qty1,m.Qty2,m.Coefficient,m.billcode,u.Name as UnitName,a.id as Id,a.strQty,a.strDate,a.endDate,a.btypeid,a.ptypeid,b.name as BName,c.number as PNumber,c.name as PName,c.spec as Spec,q.strdate as QStrDate,q.enddate as QEnddate
from BillPromotion a 
left join Btype b on a.btypeid=b.id
left join Ptype c on a.ptypeid=c.id
left join BillPromotionCX q on a.PromotionId=q.PromotionId 
Left join BillPromotionCXExt  as m on  m.id = a.entryid 
Left join Unit  u on  u.id = m.unitid
where a.BillKindType=12 and a.billcode is not null and a.isactive = 0 and q.isclosed=0 and q.isactive = 1 and a.isclosed = 0 and a.status='2' 
{0}
)TT where [KeyId] >= ({1}) AND [KeyId] <= ({2})", WhereString, page + 1, page + pageSize);



            // The count query repeats the same joins and filters. Because of the top 1000 in its
            // inner select, counts never goes above 1000 even when more promotions match.
            string strCount = string.Format(
                @"   select count(*) as a from 
(select top 1000 m.qty1,m.Qty2,m.Coefficient,m.billcode,u.Name as UnitName,a.id as Id,a.strQty,a.strDate,a.endDate,a.btypeid,a.ptypeid,b.name as BName,c.number as PNumber,c.name as PName,c.spec as Spec,q.strdate as QStrDate,q.enddate as QEnddate
from BillPromotion a 
left join Btype b on a.btypeid=b.id
left join Ptype c on a.ptypeid=c.id
left join BillPromotionCX q on a.PromotionId=q.PromotionId 
Left join BillPromotionCXExt  as m on  m.id = a.entryid 
Left join Unit  u on  u.id = m.unitid
where a.BillKindType=12 and a.billcode is not null and a.isactive = 0 and q.isclosed=0 and q.isactive = 1 and a.isclosed = 0 and a.status='2' 
{0}
)TT", WhereString);

            // counts is set through the ref parameter before the page query runs.
            counts = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(strCount);
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];

        }

        /// <summary>
        /// 导入延保单据
        /// </summary>
        /// <returns></returns>
        public override bool ImportPeriodPromotionData(string billCode, string staDate, string endDate1, string btypeids, string LoginId, string DBName)
        {
            return false;
        }


        /// <summary>
        /// 促销管理删除特殊所有与BiiPromotionCX关联的表
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public override bool DelPrmnotionData(string Id, string DBName)
        {
            // The BillPromotion rows are kept and only marked with isactive = 1 and a new
            // lastdate. Rows for the same id in the five related tables are deleted outright, all
            // in a single batch.
            string strSql = "update BillPromotion set isactive = 1," + "lastdate='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + "'" + " where PromotionId='" + EscapeSqlLiteral(Id) + "';";

            strSql = strSql + "delete from BillPromotionCX where PromotionId='" + EscapeSqlLiteral(Id) + "';";
            strSql = strSql + "delete from BillPromotionCXExt where PromotionId='" + EscapeSqlLiteral(Id) + "';";
            strSql = strSql + "delete from BillPromotionCXImgUrl where PromotionId='" + EscapeSqlLiteral(Id) + "';";
            strSql = strSql + "delete from CusPromotionSetCac where BillPromotionId='" + EscapeSqlLiteral(Id) + "';";
            strSql = strSql + "delete from CusPtypeAlarmSet where billnumberid='" + EscapeSqlLiteral(Id) + "';";

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
        }

        /// <summary>
        /// 根据客户或members判断是否有这个单据
        /// </summary>
        /// <returns></returns>
        public override DataTable GetMaxBIllcode(string type, string DBName)
        {
            // The type is compared as a quoted string against BillKindType. Only bill codes ending
            // in the literal '一次经营' qualify, and the one with the latest strdate is returned.
            string strSql = "select top 1 billcode from BillPromotion where BillKindType = '" + EscapeSqlLiteral(type) + "' and  billcode like '%一次经营' order by strdate desc";

            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 去除不属于自己的客户
        /// </summary>
        /// <param name="btypeid"></param>
        /// <param name="billNid"></param>
        /// <returns></returns>
        public bool GetNoClient(string btypeid, string billNid, string DBName)
        {
            try
            {
                // btypeid is a ';'-separated list of entries, each holding a comma; only the text
                // before the first comma is used as the customer id. An entry with no comma, such
                // as an empty entry after a trailing ';', makes Substring throw, and the catch
                // below turns that into false.
                string[] arrBtypeids = btypeid.Split(char.Parse(";"));
                string strSqlSha = @"select * from CusPromotionSetCac where";
                // Each id becomes a != condition, and the conditions are joined with "and" after
                // the first. The input "12,a;0,b" produces " btypeid != '12' and btypeid != '0'".
                for (int i = 0; i < arrBtypeids.Length; i++)
                {
                    string newBtypeId = arrBtypeids[i].Substring(0, arrBtypeids[i].IndexOf(','));
                    // An entry of "0" writes its condition without a leading "and" only when it is
                    // the first entry.
                    if (newBtypeId.Equals("0"))
                    {
                        strSqlSha += string.Format(i == 0 ? @" btypeid != '{0}'" : @" and btypeid != '{0}'", 0);
                    }
                    else if (i == 0)
                    {
                        strSqlSha += string.Format(@" btypeid != '{0}'", EscapeSqlLiteral(newBtypeId));
                    }
                    else
                    {
                        strSqlSha +=
                            string.Format(@" and btypeid != '{0}'", EscapeSqlLiteral(newBtypeId));
                    }
                }
                // Together with the bill id, the select finds the cached rows of this promotion
                // whose customer is not in the list.
                strSqlSha = strSqlSha + " and BillPromotionId ='" + EscapeSqlLiteral(billNid) + "'";
                DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strSqlSha).Tables[0];
                if (dt == null || dt.Rows.Count < 1)
                {
                    //返回客户数据为空时也插入，防止出现报错
                    return true;
                }
                else
                {
                    //执行剔除批量sql
                    //批量删除
                    string strDeleteSql = string.Empty;
                    // A delete is built for each row found, keyed on bill id, userId, ptypeid and
                    // btypeid, so only those exact cache rows go. The batch returns true when the
                    // helper reports at least one affected row.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        strDeleteSql = strDeleteSql + string.Format(@" delete from  CusPromotionSetCac where BillPromotionId = '{0}' and userId ='{1}' and ptypeid = '{2}' and btypeid = '{3}';",
                            EscapeSqlLiteral(billNid), EscapeSqlLiteral(Convert.ToString(dt.Rows[i]["userId"])), EscapeSqlLiteral(Convert.ToString(dt.Rows[i]["ptypeid"])), EscapeSqlLiteral(Convert.ToString(dt.Rows[i]["btypeid"])));
                    }
                    return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strDeleteSql) > 0;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
