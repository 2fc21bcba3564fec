/*
 * Runs fixed SELECT statements over the Belrator tables for a phone client and returns each result
 * as a DataSet. Every method builds its SQL in a StringBuilder and runs it through the helper that
 * SQLDBManger.getDbHelper returns for the given database name. The class keeps no state, so its
 * methods can be called in any order. Two methods take a version string and return only newer
 * rows, for incremental loads. Two others splice a caller-supplied where fragment into the
 * statement.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text;
using System.Data.SqlClient;
using DBUtility;
using DBUtility.DBManager;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 数据访问类:RalmevelBType
    /// </summary>
    public class RalmevelBtype
    {
        /// <summary>
        /// Has no fields, so one instance can serve any number of databases; the target is chosen
        /// per call by DbName.
        /// </summary>
        public RalmevelBtype()
        { }
        #region  BasicMethod
        //经销商-右边菜单
        public DataSet Belrator_DealersSRightDealers(string DbName, string typeid)
        {
            string sqlwheres = "";
            StringBuilder strSql = new StringBuilder();
            strSql.Append("Select Name,Title,Height,Width FROM Belrator_Dealers WHERE Flag=1 AND typename=1  and FatherId=0 " + sqlwheres + " order by Number asc;");
            // Returns top-level rows (FatherId=0) that have Flag=1 and typename=1, sorted by
            // Number ascending.
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
        }
        //代理商-右边菜单
        public DataSet BelratorDealersARightDealers(string DbName, string typeid)
        {
            string sqlwheres = "";
            StringBuilder strSql = new StringBuilder();
            // Same as the dealer menu query above, except that it selects typename=2 rows.
            strSql.Append("Select Name,Title,Height,Width FROM Belrator_Dealers WHERE Flag=1 AND typename=2 and FatherId=0 " + sqlwheres + " order by Number asc;");
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
        }
        //经销商模板设置
        public DataSet BelratorDealersPRightGetCYList(string DbName, string typeid)
        {
            string sqlwheres = "";
            StringBuilder strSql = new StringBuilder();
            // Uses the typename=1 filter of the first dealer query, but also returns id and phone.
            strSql.Append("Select id,Name,Title,Height,Width,phone FROM Belrator_Dealers WHERE Flag=1 AND typename=1  and FatherId=0 " + sqlwheres + " order by Number asc;");
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
        }
        //经销商入驻-右边菜单
        public DataSet GetBelrator_DealersSysdataListDealers(string DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            // The filter is fixed at Example=3 and Type=1, so every call returns the same rows.
            strSql.Append("SELECT RelationID,Code ,NAME ,Type FROM dbo.Belrator_Sysdata WHERE Example =3 AND Type =1");
             return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
            
        }

        //经销商说明
        public DataSet BelratorDealersUserlimitGetCYList(string DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            // strWhere sits between Flag=1 and the FatherId clause, so it must be empty or begin
            // with a connective such as " and ...". Otherwise the statement does not parse.
            strSql.Append("Select id, SoftWareId, IType,Name,Title,Value,ProfessionalTitle,Honor,ProfessionalValue,HonorValue,Type,Power,State FROM Belrator_UserLimit WHERE Flag=1 " + strWhere + "   and FatherId=0 order by Number asc;");
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
        }
        //经销商代理商关联类别
        public DataSet GetBelratorSysdataCYList(string DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            // Has no WHERE or ORDER BY, so it returns the whole table in whatever order the server
            // yields.
            strSql.Append("SELECT id, RelationID, Code, Name, Type, Example, Sequence, CassID, IsReg, Flag FROM dbo.Belrator_Sysdata");
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
        }
        //公共BelratorUnitsList分店和用户
        public DataSet GebelratorusertCYList(string DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("Select id,Name,Title,Code,Height,Width FROM Belrator_Unit WHERE Flag=1   and FatherId=0 order by Number asc;");
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
        }
        //公共分店列表
        public DataSet GetBelratorUnitsCYList(string DbName, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            // Left joins keep units that have no matching area, city or province, with null titles
            // and codes. In SQL Server ascending order those nulls sort first. strWhere is
            // appended after "e.Name is not null" and needs a leading " and".
            strSql.Append("Select e.Id,e.Height,e.Width,e.Number,e.BigUnitID,e.Name,e.Title,e.Phone,p.Title as ProvinceTitle,p.Code as ProvinceCode,c.Title as CityTitle,c.Code as CityCode,a.Title as AreaTitle,a.Code as AreaCode From Belrator_Unit e  Left join Belrator_Area a on  a.Code=e.AreaCode  Left join Belrator_City c on  e.CityCode=c.Code  Left Join Belrator_Province p on  e.ProvinceCode=p.Code where e.Name is not null " + strWhere + " order by p.Number asc,p.Sequence asc,c.Number asc,c.Sequence asc,a.Number asc,a.Sequence asc");
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
        }
        //获取全部信息
        public DataSet GetAllCYLodeList(string DbName, string xiwamaxtime)
        {
            string sqlwheres = "";
            // An empty or blank string gives a full load. A null string throws on Trim.
            if (xiwamaxtime.Trim() != "")
            {
                // Parsing and re-printing the value appends only a canonical integer: " 42 "
                // becomes " and  a.recordVersion>42 ". Non-numeric text throws FormatException,
                // and values outside the long range throw OverflowException.
                long version = long.Parse(xiwamaxtime.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
                sqlwheres = " and  a.recordVersion>" + version.ToString(CultureInfo.InvariantCulture) + " ";
            }
            StringBuilder strSql = new StringBuilder();
            // Each row carries recordVersion, so the largest value returned can be passed back as
            // xiwamaxtime to fetch only later rows.
            strSql.Append("Select  a.id ,a.fatherid,a.brightest,a.number ,a.bitype as type,a.title,a.subtitle,a.bodys,a.bigimg,a.smallimg,a.smallimg2,a.otherlink,a.recordVersion, a.flag from Belrator_BType as  a Where a.feetypeid=0 and a.flag=1 and a.fatherid>0 and a.bitypeid=123" + sqlwheres);
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
        }
        //获取客户售后服务信息
        public DataSet GetAllCYCusLodeList(string DbName, string xiwamaxtime)
        {

            string sqlwheres = "";
            // Follows the same version rule as GetAllCYLodeList. Only the bitypeid filter differs.
            if (xiwamaxtime.Trim() != "")
            {
                long version = long.Parse(xiwamaxtime.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
                sqlwheres = " and  a.recordVersion>" + version.ToString(CultureInfo.InvariantCulture) + " ";
            }
            StringBuilder strSql = new StringBuilder();
            strSql.Append("Select  a.id ,a.fatherid,a.brightest,a.number ,a.bitype as type,a.title,a.subtitle,a.bodys,a.bigimg,a.smallimg,a.smallimg2,a.otherlink,a.recordVersion, a.flag from Belrator_BType as a Where a.feetypeid=0 and a.bitypeid=129 and a.flag=1 and a.fatherid>0" + sqlwheres);
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
        }
        //代理商模板设置
        public DataSet GetwltbrightCYList(string DbName, string typeid)
        {
            string sqlwheres = "";
            StringBuilder strSql = new StringBuilder();
            // Returns flag=1, isreg=3 children of one fixed parent, limited to the listed bitypeid
            // values and ordered by number.
            strSql.Append("Select a.id,a.title,a.number,a.bitypeid,a.Shows FROM Belrator_bType as a WHERE a.feetypeid=0 and  a.fatherid=3068419 and a.bitypeid in(1969703,1969702,1969701,236,35) and a.flag=1 and a.isreg=3 " + sqlwheres + "  order by a.number asc;");
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
        }
        #endregion  BasicMethod
    }
}
