/*
 * Two jobs are done here against a database chosen by name. BillRecordSyncer reads the active
 * bill-type settings for one type id. For each setting row it copies opening records from a source
 * table into a main table and keeps a matching billtypeinfo row up to date. PromotionImporter
 * picks up unprocessed ERP documents. For each document with detail lines, it writes a promotion
 * header, a group row, per-line work rows and a tracking row, then marks the source details as
 * done; documents with no detail lines have their new header and group rows deleted again. The
 * remaining classes only add constructors and reuse what they inherit.
 */
using System;
using System.Linq;
using DBUtility.DBManager;
using System.Data;
using System.Data.SqlClient;

namespace DBUtility.WEBEditionName
{
    public class BillRecordSyncer : WebEditionRepository
    {
        public BillRecordSyncer()
        { }
        /// <param name="typeid">类型</param>
        /// <param name="DBName">数据库</param>
        /// <returns>是否提交完成</returns>
        public override bool PLTJData(string typeid, string DBName)
        {
            // Only the outcome of the last setting row's insert batch survives, because each loop
            // pass overwrites it. Statements already run before an exception are not undone here.
            bool iscommit = false;
            try
            {
                // A null typeid becomes an empty string. Doubling quotes keeps the value inside
                // one SQL literal.
                string strmaindt = " select * from commbillinfotype where typeid='" + (typeid ?? "").Replace("'", "''") + "' and isuse=1 ";
                DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strmaindt).Tables[0];
                // With no active setting rows nothing runs and the method returns false.
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // The table and column names come straight from the setting row. Each
                        // copied row gets userid '000000', inputper 1 and a fixed memo, and keeps
                        // the source billdate. Only source rows with a non-empty SourceBillCode
                        // and the same typeid are copied.
                        string strinserttable = " insert into " + dt.Rows[i]["MainTableName"].ToString() + " (" + dt.Rows[i]["StorageMainBillCode"].ToString() + ",userid,billdate,inputper,memo) select " + dt.Rows[i]["FirstColumn"].ToString() + ",'000000',billdate,1,'审核期初数据' from " + dt.Rows[i]["SourceTableName"].ToString() + " where " + dt.Rows[i]["SourceBillCode"].ToString() + "<>'' and typeid='" + dt.Rows[i]["typeid"].ToString().Replace("'", "''") + "' and isuse=1 ";
                        // Appending the date stamp lets both statements go to the database in a
                        // single ExecuteSql call.
                        strinserttable += " update commbillinfotype set datachangedate='" + DateTime.Now.ToString("yyyy-MM-dd") + "' where typeid='" + dt.Rows[i]["typeid"].ToString().Replace("'", "''") + "' and isuse=1 ";
                        iscommit = SQLDBManger.getDbHelper(DBName).ExecuteSql(strinserttable) > 0;

                        // BillTypeName is copied into memo and CheckState into check8 on the same
                        // setting rows; the returned count is not checked.
                        string str_update = " update commbillinfotype set memo='" + dt.Rows[i]["BillTypeName"].ToString().Replace("'", "''") + "',check8='" + dt.Rows[i]["CheckState"].ToString().Replace("'", "''") + "' where typeid='" + dt.Rows[i]["typeid"].ToString().Replace("'", "''") + "' and isuse=1 ";
                        int bb_int = SQLDBManger.getDbHelper(DBName).ExecuteSql(str_update);

                        string strspecialtable = " select * from billtypeinfo where typeid='" + dt.Rows[i]["typeid"].ToString().Replace("'", "''") + "' and MainTableName='" + dt.Rows[i]["BillTableName"].ToString().Replace("'", "''") + "' and isuse=1 ";
                        DataTable mytable = SQLDBManger.getDbHelper(DBName).Query(strspecialtable).Tables[0];
                        string strspecialInsert = "";
                        if (mytable.Rows.Count > 0)
                        {
                            // An existing mapping is changed only while its remark8 is null or
                            // '0'. Note that DetailBillCode is written into the
                            // StorageMainBillCode column.
                            strspecialInsert = " update billtypeinfo set DetailTableName='" + dt.Rows[i]["DetailTableName"].ToString().Replace("'", "''") + "',StorageMainBillCode='" + dt.Rows[i]["DetailBillCode"].ToString().Replace("'", "''") + "' where typeid='" + dt.Rows[i]["typeid"].ToString().Replace("'", "''") + "' and MainTableName='" + dt.Rows[i]["BillTableName"].ToString().Replace("'", "''") + "' and isnull(remark8,'0')='0'";
                            int MyBytes = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strspecialInsert);
                        }
                        else
                        {
                            // A DBNull DetailTableName also converts to an empty string, so no
                            // mapping row is inserted for it.
                            if (!string.Equals(dt.Rows[i]["DetailTableName"].ToString(), ""))
                            {
                                strspecialInsert = " insert into billtypeinfo (typeid,DetailTableName,MainTableName) values('" + dt.Rows[i]["typeid"].ToString().Replace("'", "''") + "','" + dt.Rows[i]["DetailTableName"].ToString().Replace("'", "''") + "','" + dt.Rows[i]["BillTableName"].ToString().Replace("'", "''") + "')";
                                int strv = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strspecialInsert);
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any failure is swallowed and reported only as false.
                iscommit = false;
            }
            return iscommit;
        }
    }
    /// <summary>
    /// Only a parameterless constructor is declared; all behaviour comes from WebEditionRepository.
    /// </summary>
    public class LegacyBillRecordSyncer : WebEditionRepository
    {
        public LegacyBillRecordSyncer()
        { }
    }
    /// <summary>
    /// PLTJData is inherited from BillRecordSyncer unchanged.
    /// </summary>
    public class ExtendedBillRecordSyncer : BillRecordSyncer
    {
        public ExtendedBillRecordSyncer() { }
    }
    public class PromotionImporter : WebEditionRepository
    {
        public PromotionImporter() { }
        /// <summary>
        /// 期内促销导入
        /// </summary>
        public override bool ImportPeriodPromotionData(string billCode, string staDate, string endDate1, string btypeids, string LoginId, string DBName)
        {
            // Starting with "where 1=1" lets every filter be appended with a leading "and".
            string str = "select * from [erpberpdatebase].[dbo].ErpOriginalDocumentInfo where 1=1 ";
            if (!string.IsNullOrEmpty(btypeids))
            {
                // btypeids has the form "type,flag;type,flag". Each pair adds its own AND clause.
                // Flag "1" also admits type 1013 rows marked '退', and any other flag admits type
                // 1013 rows marked '进'. An entry without a comma throws IndexOutOfRangeException,
                // which is not caught here.
                string[] types = btypeids.Split(';');
                for (int i = 0; i < types.Length; i++)
                {
                    string[] type = types[i].Split(',');
                    if (!String.Equals(type[1], "1"))
                    {
                        str += " and (type = '" + type[0].Replace("'", "''") + "' " + "or (type = '1013' and remark3 = '进') " + ")";
                    }
                    else 
                    {
                        str += " and (type = '" + type[0].Replace("'", "''") + "' " + "or (type = '1013' and remark3 = '退') " + ")";
                    }                    
                }
            }
            // Only documents whose remark8 is null or '0' are taken.
            str += " and isnull(remark8,'0')='0'";
            string strmaindt = string.Format(" select * from ( {0} ) t where 1=1 ", str);
            DataTable dt = SQLDBManger.getDbHelper(DBName).Query(strmaindt).Tables[0];
            string begindate = "";
            string enddate2 = "";
            string groupids = "";
            // With no matching documents the result is false. Otherwise it is true whatever
            // happens to each document.
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string ERPBillCode = dt.Rows[i]["berpbillcode"].ToString();
                    // Only unprocessed detail lines are read. The extra remark3 column is read
                    // back for each work row.
                    string strcsql = "select *,'' as remark3 from ErpOriginalDocumentDetail where berpbillcode='" + ERPBillCode.Replace("'", "''") + "' and isnull(remark8,'0')='0'";
                    DataTable mydt = SQLDBManger.getDbHelper(DBName).Query(strcsql).Tables[0];
                    // This id ties together the header, the group row, the work rows and the
                    // tracking row of one document.
                    string insertid = CreateNewID();
                    int result;
                    begindate = DateTime.Now.ToString("yyyy-MM-dd");
                    enddate2 = DateTime.Today.AddYears(1).ToString("yyyy-MM-dd");
                    // The group text contains no comma, so the groupcount written below is 1. The
                    // promotion runs from today to one year ahead.
                    groupids = "客户自动挂钩";
                    groupids = groupids.Replace('、', ',');
 
                    // makecount receives the number of detail lines fetched above and maketype is
                    // fixed at '5'. datatransdate is today's short date with slashes turned into
                    // dashes.
                    string strinser = string.Format(@" insert into PromotionByPeriods (rowguid,berpbillcode ,userid  ,billdate ,
 inputper ,datatransdate  ,begindate ,enddate2 ,groupcount ,groupids,maketype,makecodes,makecount,calc,isselparamcustomer) values
('{0}','{1}','{2}',getdate(),'{3}','{4}','{5}','{6}','{7}','{8}','5','{10}','{11}',0,1)"
                    , insertid, GetNewBillCode(DBName), dt.Rows[i]["btypeid"].ToString().Replace("'", "''"), (LoginId ?? "").Replace("'", "''"), DateTime.Now.ToShortDateString().Replace("/", "-")
                   ,  begindate, enddate2, groupids.Split(',').Length, groupids, "0", "0", mydt.Rows.Count, "0", DateTime.Now);

                    // The group row goes in the same batch, with parentguid pointing at the header
                    // and calc holding the current time as text.
                    strinser += " insert into PromotionByGroup (rowguid,parentguid,calc,makecode,groupname,pttypeids,promotiontypeids,ptypecodes,started,isenable,memo) values(newid(),'" + insertid + "','" + DateTime.Now.ToString() + "','0','客户自动提取促销','','',0,0,0,'') ";
                    result = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strinser);
                    // Follow-up work happens only when the helper reports a positive count for the
                    // header batch.
                    if (result > 0)
                    {
                        string instrloop = string.Empty;
                        if (mydt.Rows.Count > 0)
                        {
                            for (int j = 0; j < mydt.Rows.Count; j++)
                            {
                                // One work row is written per detail line, with an empty
                                // employeecode and state 1.
                                instrloop += string.Format(@" insert into TempCalculatePromotionByPeriodsItem(billrowguid,service_rowguid,ptypecode,customercode,employeecode,remark3,state,senddate)
 values('{0}','{1}','{2}','{3}','{4}','{5}',{6},'{7}') "
                                    , insertid, mydt.Rows[j]["rowguid"].ToString().Replace("'", "''"), mydt.Rows[j]["ptypeid"].ToString().Replace("'", "''"), mydt.Rows[j]["btypeid"].ToString().Replace("'", "''")
                                    , "", mydt.Rows[j]["remark3"].ToString().Replace("'", "''"), 1, DateTime.Now.ToString());
                            }
                            // This tracking row must come before the two updates after it in the
                            // batch, because both select their bill codes from it by mbtypeid.
                            instrloop += string.Format(@" insert into TempUpdateSuccessErpOriginalDocument(rowguid,berpbillcode,mbtypeid,billstate,senddate)
 values(NEWID(),'{1}','{0}','{2}','{3}') ", insertid, ERPBillCode.Replace("'", "''"), '0', DateTime.Now.ToString());
                            // The main document gets the header id as sequencecode, and billstate,
                            // process and remark5 are set to '0'.
                            instrloop += string.Format(@" update ErpOriginalDocumentMain set sequencecode='{0}',billstate='{1}',process='{1}',remark5='{1}',senddate='{2}'
where berpbillcode in (select berpbillcode from TempUpdateSuccessErpOriginalDocument where mbtypeid='{0}') ", insertid, '0', DateTime.Now.ToString());
                            // Setting remark8 to '1' keeps these detail lines out of the detail
                            // query on later runs.
                            instrloop += string.Format(@" update ErpOriginalDocumentDetail set remark2='{1}',remark8='1'
where berpbillcode in (select berpbillcode from TempUpdateSuccessErpOriginalDocument where mbtypeid='{0}') ", insertid, '0', DateTime.Now.ToString());
                            int detailRows = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(instrloop);
                        }
                        else
                        {
                            // A document without detail lines leaves no header or group row
                            // behind.
                            strinser = " delete from PromotionByPeriods where rowguid='" + insertid + "' ";
                            strinser += " delete from PromotionByGroup where parentguid='" + insertid + "' ";
                            int deletedRows = SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strinser);
                        }
                    }
                }
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// The product of (byte + 1) over the 16 GUID bytes wraps around in a long. The current
        /// tick count is subtracted and the result is formatted as lowercase hex. For example, if
        /// every byte were 0 the product would be 1.
        /// </summary>
        public string CreateNewID()
        {
            long i = 1;
            byte[] bts = Guid.NewGuid().ToByteArray();
            foreach (byte b in bts)
            {
                i *= ((int)b + 1);
            }
            return string.Format("{0:x}", (i - DateTime.Now.Ticks));
        }
        /// <summary>
        /// The highest stored code, minus its first four characters, is expected to be yyyyMMdd
        /// followed by a counter. For example, with D as today's yyyyMMdd, a stripped code of D +
        /// "00012" yields "OS-PRO" + D + "00013".
        /// </summary>
        private string GetNewBillCode(string DBName)
        {
            string newbillcode = string.Empty;
            DataTable maxBIllcode = GetMaxBIllcode("1", DBName);
            string maxcode;
            // An empty maximum (no codes, or DBNull) falls back to a dashed date. Its first eight
            // characters never equal today's compact date, so the counter restarts at 00001.
            if (maxBIllcode.Rows[0][0].ToString() != "")
                maxcode = maxBIllcode.Rows[0][0].ToString().Substring(4);
            else
                maxcode = DateTime.Now.ToString("yyyy-MM-dd");
            string strxcode = maxcode;
            string strcode = string.Empty;
            // A stripped code of exactly "1" leaves strcode empty, so the result is just "OS-PRO".
            if (strxcode != "1")
            {
                string start = strxcode.Substring(0, 8);
                int end = int.Parse(strxcode.Substring(8));
                if (start == DateTime.Now.ToString("yyyyMMdd"))
                {
                    end = end + 1;
                    strcode = start + end.ToString("00000");
                }
                else
                    strcode = DateTime.Now.ToString("yyyyMMdd") + "00001";

            }
            // The aggregate query returns one row, so the prefix is always added once the code
            // above has read Rows[0].
            if (maxBIllcode.Rows.Count > 0)
                newbillcode = "OS-PRO" + strcode;
            return newbillcode;
        }
        /// <summary>
        /// 查找所有类型的最大编号
        /// </summary>
        public override DataTable GetMaxBIllcode(string type, string DBName)
        {
            // The maximum is taken over ERP document codes whose modelid differs from type, plus
            // remark1 from four temp tables, combined with UNION ALL.
            string strsql = "select max(b.BillCode) as BillCode from (select berpbillcode as BillCode  from ErpOriginalDocumentInfo where modelid<>'" + (type ?? "").Replace("'", "''") + "' union all select  remark1 as BillCode  from TempCustomerInfo union all select remark1 as BillCode  from TempProductInfo union all select remark1 as BillCode from TempChangeProjectInfo union all select remark1 as BillCode from TempChangeEmployeeInfo) b";
            return SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
        }
    }
    /// <summary>
    /// These subclasses only add constructors and inherit ImportPeriodPromotionData unchanged.
    /// </summary>
    public class PromotionImportRunner : PromotionImporter
    {
        public PromotionImportRunner() { }
    }
    public class PromotionImportWorker : PromotionImporter
    {
        public PromotionImportWorker() { }
    }
    public class PromotionImportJob : PromotionImporter
    {
        public PromotionImportJob() { }
    }
    public class PromotionImportHandler : PromotionImporter
    {
        public PromotionImportHandler() { }
    }
    /// <summary>
    /// The class is internal because it has no access modifier.
    /// </summary>
    class PromotionImportAgent : PromotionImporter
    {
        public PromotionImportAgent() { }
    }
    public class CMNET148 : WebEditionRepository
    { public CMNET148() { } }
    public class GroupSyncBase : WebEditionRepository
    {
        public GroupSyncBase() { }
    }

    public class GroupSyncVariant : WebEditionRepository
    {
        public GroupSyncVariant() { }
    }
    /// <summary>
    /// The import logic comes through PromotionImportHandler from PromotionImporter.
    /// </summary>
    public class GroupPromotionImporter : PromotionImportHandler
    {
        public GroupPromotionImporter() { }
    }
    /// <summary>
    /// Only a parameterless constructor is declared; all behaviour comes from the base class.
    /// </summary>
    class ErpConnector : ERPV3DravoZo981
    {
        public ErpConnector() { }
    }
}
