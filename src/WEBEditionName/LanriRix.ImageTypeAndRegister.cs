/*
 * Builds SQL text and runs it, through the helper that SQLDBManger.getDbHelper returns for the
 * given database name, for three kinds of work: a paged list of bills that have order images,
 * upkeep of the image type table in the MetaData database, and reads and updates of the SaaS
 * registration tables. Caller values are passed through EscapeSqlLiteral and placed inside quotes;
 * integer paging values are concatenated directly. The methods share no fields and fetch a helper
 * on every call. UpdataTypeName calls IsImgType first and refuses a type name that is already
 * stored.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

namespace DBUtility.WEBEditionName
{
    public partial class LanriRix : BaseWEBEditionName
    {
        /// <summary>
        /// Makes three kinds of database call in sequence: it fills count from a filtered detail
        /// query, then runs a schema step and a plugin-row step, and finally returns one page of
        /// distinct bills ordered by billid descending.
        /// </summary>
        public override DataTable GetPhotoQueryList(string bdate, string edate, string etypeid, string btypeid, string imagetype, string chk1, int pagesize, int page, ref int count, string DBName)
        {
            // Each fragment starts with " and " so it can follow a "where 1=1" clause. Empty
            // arguments add nothing, and both date bounds are inclusive.
            string strwhere = "";
            if (!string.IsNullOrEmpty(bdate))
            {
                strwhere = string.Format(" and a.billdate>='{0}'", EscapeSqlLiteral(bdate));
            }
            if (!string.IsNullOrEmpty(edate))
            {
                strwhere += string.Format(" and a.billdate<='{0}'", EscapeSqlLiteral(edate));
            }
            if (!string.IsNullOrEmpty(btypeid))
            {
                strwhere += string.Format(" and d.btypeid='{0}'", EscapeSqlLiteral(btypeid));
            }
            if (!string.IsNullOrEmpty(etypeid))
            {
                strwhere += string.Format(" and d.etypeid='{0}'", EscapeSqlLiteral(etypeid));
            }
            if (!string.IsNullOrEmpty(imagetype))
            {
                strwhere += string.Format(" and e.typeusercode='{0}'", EscapeSqlLiteral(imagetype));
            }
            string strwhere1 = string.Empty;
            // Only the exact string "chk1" selects rows whose seeunit is null or empty. Any other
            // value, null included, keeps rows where seeunit is not null, and that includes empty
            // strings.
            if (chk1 == "chk1")
            {
                strwhere1 = " and isnull(e.seeunit,'')=''";
            }
            else
                strwhere1 = " and e.seeunit is not null";
            // strwhere1 is added twice: once inside the derived table e, and once after "on
            // a.billid=e.billid", where it becomes part of that join condition.
            string sqlstr = @"select a.BillId, c.BillCode,a.Percupit,a.BillDate,e.*,c.VirtualName=isnull( (select virtualname from dbo.Division where DivisionId=a.DivisionId ),(select top 1 virtualname from dbo.Division ) ),a.Remark from OrderImgMain a inner join Opdetail b on a.BillId=B.BillId inner join stock c on b.stockid=c.stockid inner join Opertype d on a.Opertype=d.Opertype inner join
(select distinct e.seeunit,e.billid from Orderimgdetail e where 1=1 " + strwhere1 + " " + strwhere + ") e on a.billid=e.billid " + strwhere1;
            DataTable dtcount = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sqlstr).Tables[0];
            // The caller's count is the number of rows this detail query returns, with one row for
            // each joined detail line rather than for each bill.
            count = dtcount.Rows.Count;
            // Wraps the distinct BillId and Percupit pairs as a derived table named a, so the text
            // can be prefixed with "select count(*) from".
            string sqlcount = @"(select  distinct a.BillId,a.Percupit from OrderImgMain a inner join Opdetail b on a.BillId=B.BillId inner join stock c on b.stockid=c.stockid inner join Orderimgdetail e on a.BillId=e.BillId
inner join Opertype d on a.Opertype=d.Opertype where 1=1 " + strwhere1 + " " + strwhere + " " + strwhere1 + ") a ";
            StringBuilder strSql = new StringBuilder();
            string seeunit = "";
            string seeunitsql = "select seeunit from Orderimgdetail where doctype=110";
            // When the helper's sqltoname result for this probe equals "1", the seeunit and rate
            // columns are added to Orderimgdetail. The rate column is not nullable and defaults to
            // 0, so existing rows get a valid value.
            seeunit = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(seeunitsql, 0);
            if (seeunit == "1")
            {
                strSql = new StringBuilder();
                strSql.Append(@"alter table Orderimgdetail add seeunit varchar(20) NULL,rate smallint not null default((0)) ");
                bool ri = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString()) > 0;
            }
            strSql = new StringBuilder();
            // The delete and the insert are sent as one batch. The delete matches the same Table,
            // SubSystem, Entity, ClassName and AssemblyFile values that the insert writes, so
            // repeated calls replace the row instead of adding copies.
            strSql.Append("delete from MetaData where [Table]='");
            strSql.Append("BillImages");
            strSql.Append("' and SubSystem='WMS'");
            strSql.Append(" and [Entity]='AfterBillImagesSaved'");
            strSql.Append(" and ClassName='DRABEVOPlug.PhotoDistribution'");
            strSql.Append(" and AssemblyFile='DRABEVOPlug.dll'");
            strSql.Append("insert into [MetaData] ([Table], [SubSystem], [Entity], [ClassName], [AssemblyFile],[TypeID],[Phase])");
            strSql.Append(" values (");
            strSql.Append("'" + "BillImages" + "',");
            strSql.Append("'" + "WMS" + "',");
            strSql.Append("'" + "AfterBillImagesSaved" + "',");
            strSql.Append("'" + "DRABEVOPlug.PhotoDistribution" + "',");
            strSql.Append("'" + "DRABEVOPlug.dll" + "',");
            strSql.Append("'" + "QQ000000000" + "',");
            strSql.Append("2)");
            int rowsAffected = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(strSql.ToString());
            string sqltxt1 = "select count(*) from\n" + sqlcount;
            DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sqltxt1);
            // Rows are numbered from 1, so page 2 with pagesize 20 selects rows 21 to 40, and page
            // 1 selects rows 1 to 20. A page of 0 or less yields an empty or non-positive range.
            string cmdText = "declare @pagesize int set @pagesize=" + pagesize + " declare @page int set @page=" + page + @" ;with T1 as
(select *,ROW_NUMBER()over(order by billid desc) as Rows from
(select  distinct a.BillId, c.BillCode,a.Percupit,a.BillDate from OrderImgMain a inner join Opdetail b on a.BillId=B.BillId inner join stock c on b.stockid=c.stockid inner join Orderimgdetail e on a.BillId=e.BillId
inner join Opertype d on a.Opertype=d.Opertype) a )
SELECT * from T1 where Rows between (@page-1) * @pagesize + 1 and @page * @pagesize";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(cmdText.ToString()).Tables[0];
        }

        public override DataTable ImageType(string DBName)
        {
            // The three-part name MetaData..OrderImestop reads the table from the MetaData
            // database through the connection chosen by DBName.
            string strsql = string.Format(@"select typename,typeusercode from MetaData..OrderImestop");
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
        }

        public override bool UpdateImgType(string isstop, string typeusercode, string DBName)
        {
            // isstop is written as a quoted literal, so the database converts it to the column's
            // type. The method reports true when at least one row with that code was updated.
            string strsql = string.Format("update MetaData..OrderImestop set isstop='{0}' where typeusercode='{1}'", EscapeSqlLiteral(isstop), EscapeSqlLiteral(typeusercode));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strsql) > 0;
        }

        public override bool AddImgType(string typename, string DBName)
        {
            // Requires an existing row whose highest code has digits after its third character. A
            // shorter or non-numeric suffix makes int.Parse throw.
            string strsql = "select max(typeusercode) from MetaData..OrderImestop";
            string num = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell(strsql).ToString();
            string strusercode = string.Empty;
            int number = int.Parse(num.Substring(3)) + 1;
            if (number < 10)
                num = "000" + number;
            // The new code is "000" followed by the incremented number, for example a max of
            // "0005" gives Substring(3) = "5", then 6, then "0006". New rows are inserted with
            // isstop 0 and phase '1'.
            strusercode = "000" + number;
            string sqlstr = string.Format("insert into MetaData..OrderImestop(typeusercode,typename,isstop,phase)values('{0}','{1}',0,'1')", strusercode, EscapeSqlLiteral(typename));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr) > 0;
        }

        public override bool IsImgType(string typename, string DBName)
        {
            // Matches the whole type name exactly, not a prefix. The (int) cast below relies on
            // count(*) coming back as an int.
            string sqlstr = string.Format("select count(*) from MetaData..OrderImestop where typename='{0}'", EscapeSqlLiteral(typename));
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sqlstr).Tables[0];
            return ((int)dt.Rows[0][0] > 0);
        }

        public override bool UpdataTypeName(string typename, string num, string DBName)
        {
            // A name that is already stored anywhere, even on the row being renamed, makes this
            // return false without running the update.
            if (IsImgType(typename, DBName))
            {
                return false;
            }
            string sqlstr = string.Format("update MetaData..OrderImestop set typename='{0}' where typeusercode='{1}'", EscapeSqlLiteral(typename), EscapeSqlLiteral(num));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlstr) > 0;
        }

        public override bool deleteImgData(string BillId, string typeid, string DBName)
        {
            // The placeholders are in swapped order: {1} takes typeid for doctype, and {0} takes
            // BillId. True means at least one detail row was deleted.
            string sqlsrt = string.Format("delete from Orderimgdetail where doctype='{1}' and billid='{0}'", EscapeSqlLiteral(BillId), EscapeSqlLiteral(typeid));
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sqlsrt) > 0;
        }

        public override DataTable GetPhotosById(string BillId, string typename, string DBName)
        {
            string whereString = string.Empty;
            if (!string.IsNullOrEmpty(typename))
            {
                // Prefix match: typename "ab" becomes like 'ab%'.
                whereString = string.Format(" and typename like '{0}'", EscapeSqlLiteral(typename) + "%");
            }
            // The query returns at most nine detail rows for the bill.
            string sqlstr = string.Format("select top 9 * from  Orderimgdetail where billid='{0}' {1}", EscapeSqlLiteral(BillId), whereString);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sqlstr).Tables[0];
        }

        /// <summary>
        /// 获取将班本所有授权者的信息
        /// </summary>
        public override DataTable GetRALMEVELUserRegisterInfo(string DbName)
        {
            string sql = "SELECT * FROM dbo.SaaSRegisterInfo";
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
            return dt;
        }

        /// <summary>
        ///  获取将班本所有服务器信息数据
        /// </summary>
        public override DataTable GetRegisteList(string VirualName, string DbName)
        {
            // The parameter is reused to hold the filter clause. With no name, " and 1= 1" leaves
            // the query unfiltered.
            if (!string.IsNullOrEmpty(VirualName))
            {
                VirualName = string.Format(@" and virtualname like '{0}'", EscapeSqlLiteral(VirualName) + "%");
            }
            else
            {
                VirualName = " and 1= 1";
            }
            string sql = string.Format(@"SELECT * FROM dbo.SaaSRegiste WHERE 1=1 {0}", VirualName);
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }
        /// <summary>
        /// 判断该帐号是否注册
        /// </summary>
        public override string GetIfRegister(string DbName)
        {
            // Returns "0000" only when sqltoname returns "1" and the follow-up query finds a row
            // with a non-empty RegNo. Both inner branches assign the same value, so the result is
            // always either "0000" or an empty string.
            string toname = "";
            string schss = "";
            string sql = "SELECT top 1 * FROM dbo.SaaSRegisterInfo WHERE RegNo<>''";
            toname = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).sqltoname(sql, 0);
            if (toname == "1")
            {
                string registerselect = "SELECT top 1 * FROM dbo.SaaSRegisterInfo WHERE RegNo<>''";
                DataTable tabregisterselect = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(registerselect).Tables[0];
                if (tabregisterselect.Rows.Count > 0)
                {
                    if (tabregisterselect.Rows[0][0].ToString().Trim() == "")
                    {
                        schss = "0000";
                    }
                    else
                    {
                        schss = "0000";
                    }
                }
            }
            return schss;
        }

        /// <summary>
        /// 到时提交高亮显示
        /// </summary>
        public override string GetTijiao(string DbName)
        {
            // Looks at the first column of the first row whose RegNo is non-empty. It returns "1"
            // or "4" when that column holds exactly that text, and an empty string otherwise or
            // when no row exists. The same query may run up to three times.
            string tijiaomsg = "";
            string registerselect = "SELECT top 1 * FROM dbo.SaaSRegisterInfo WHERE RegNo<>''";
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(registerselect).Tables[0].Rows.Count > 0)
            {
                if (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(registerselect).Tables[0].Rows[0][0].ToString() == "1")
                {
                    tijiaomsg = "1";
                }
                else if (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(registerselect).Tables[0].Rows[0][0].ToString() == "4")
                {
                    tijiaomsg = "4";
                }
                else
                {
                    tijiaomsg = "";
                }
            }
            return tijiaomsg;
        }
        /// <summary>
        /// 查询是否已经注册
        /// </summary>
        public override bool GetRegister(string DbName)
        {
            // RegNo<>'' excludes both empty and NULL RegNo values, so true means at least one row
            // holds a real registration number.
            string registerselect = "SELECT top 1 * FROM dbo.SaaSRegisterInfo WHERE RegNo<>''";
            DataTable tabregisterselect = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(registerselect).Tables[0];
            if (tabregisterselect.Rows.Count > 0)
                return true;
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 查询所有服务信息
        /// </summary>
        public override DataTable GetAllRegisterInfo(string virtualname, string DbName)
        {
            string namesql = "";
            // The optional prefix filter on virtualname works the same way as in GetRegisteList.
            // An empty name returns every SaaSRegisterInfo row.
            if (!string.IsNullOrEmpty(virtualname))
            {
                namesql = string.Format(@" and virtualname like '{0}'", EscapeSqlLiteral(virtualname) + "%");
            }
            else
            {
                namesql = "";
            }
            string registersql = string.Format(@"SELECT * FROM dbo.SaaSRegisterInfo WHERE 1=1 {0}", namesql);
            DataTable dt = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(registersql).Tables[0];

            return dt;
        }
        /// <summary>
        /// 根据用户更新注册ID
        /// </summary>
        public override bool UpdateGetRegisterID(string Cusercode, string Company, string Sheng, string Shi, string RegisterType, string Person, string Tel, string Usercount, string Payfor, string banben, string id, string virtualname, string DbName)
        {

            // The name filter is combined with the id match, so the update only touches the row
            // with that id whose virtualname starts with the given prefix.
            string namesql = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                namesql = string.Format(@" and virtualname like '{0}'", EscapeSqlLiteral(virtualname) + "%");
            }
            else
            {
                namesql = "";
            }
            bool msgStr = false;
            string sql = "Update dbo.SaaSRegiste Set usercode='" + EscapeSqlLiteral(Cusercode) +
                "',company='" + EscapeSqlLiteral(Company) +
                "',Sheng='" + EscapeSqlLiteral(Sheng) +
                "',Shi='" + EscapeSqlLiteral(Shi) +
                "',RegisterType='" + EscapeSqlLiteral(RegisterType) +
                "',Person='" + EscapeSqlLiteral(Person) +
                "',Tel='" + EscapeSqlLiteral(Tel) +
                "',Usercount='" + EscapeSqlLiteral(Usercount) +
                "',Payfor='" + EscapeSqlLiteral(Payfor) +
                "',banben='" + EscapeSqlLiteral(banben) +
                "' Where id='" + EscapeSqlLiteral(id) + "' " + namesql + "";

            // Only a negative result from ExcueNoQuery gives false. An update that matches zero
            // rows still returns true.
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql) < 0)
                msgStr = false;
            else
                msgStr = true;
            return msgStr;


        }
        /// <summary>
        /// 保存客户注册信息
        /// </summary>
        public override bool SaveRegSoftware(string Cusercode, string Company, string Sheng, string Shi, string RegisterType, string Person, string Tel, string Usercount, string Payfor, string banben, string id, string virtualname, string DbName)
        {
            string namesql = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                namesql = string.Format(@" and virtualname like '{0}'", EscapeSqlLiteral(virtualname) + "%");
            }
            else
            {
                namesql = " and 1 = 1 ";
            }
            // Writes the same columns as UpdateGetRegisterID, but to SaaSRegisterInfo, and only to
            // the row with istop=1.
            string sql = "Update dbo.SaaSRegisterInfo Set usercode='" + EscapeSqlLiteral(Cusercode) +
                 "',company='" + EscapeSqlLiteral(Company) +
                 "',Sheng='" + EscapeSqlLiteral(Sheng) +
                 "',Shi='" + EscapeSqlLiteral(Shi) +
                 "',RegisterType='" + EscapeSqlLiteral(RegisterType) +
                 "',Person='" + EscapeSqlLiteral(Person) +
                 "',Tel='" + EscapeSqlLiteral(Tel) +
                 "',Usercount='" + EscapeSqlLiteral(Usercount) +
                 "',Payfor='" + EscapeSqlLiteral(Payfor) +
                 "',banben='" + EscapeSqlLiteral(banben) +
                 "' Where id='" + EscapeSqlLiteral(id) + "' " + namesql + "  and istop=1";
            bool msgStr = false;
            // As in UpdateGetRegisterID, matching no row still counts as success, and only a
            // negative result returns false.
            if (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExcueNoQuery(sql) < 0)
                msgStr = false;
            else
                msgStr = true;
            return msgStr;

        }
        /// <summary>
        /// 根据注册客户名称查询
        /// </summary>
        public override DataTable GetRegisterIDIstop(string virtualname, string DbName)
        {
            string namesql = "";
            if (!string.IsNullOrEmpty(virtualname))
            {
                namesql = string.Format(@" and virtualname like '{0}'", EscapeSqlLiteral(virtualname) + "%");
            }
            else
            {
                namesql = " and 1 = 1 ";
            }
            // Returns the rows with istop=1, optionally narrowed by the virtualname prefix. " and
            // 1 = 1 " keeps the text valid when no name is given.
            string sql = "SELECT * FROM dbo.SaaSRegisterInfo WHERE 1=1 " + namesql + " and istop=1";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
        }
    }
}
