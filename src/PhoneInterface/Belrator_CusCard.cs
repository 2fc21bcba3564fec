/*
 * Reads and deletes rows of the Belrator_CusCard table in a database picked by name. Each method
 * builds a SQL string, gets a helper from SQLDBManger.getDbHelper(DbName) for that call and runs
 * the query through it, so no state is kept between calls and no call order is needed. Text keys
 * are either written into the SQL as quoted literals with their quotes doubled or passed as a
 * parameter, while integer keys are concatenated as digits. GetModel copies the first matching row
 * into a Model.Belrator_CusCard, using that class's tab_ column-name constants, and the list
 * methods hand back the raw DataSet.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using DBUtility.DBManager;
namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 数据访问类:Belrator_CusCard
    /// </summary>
    public class Belrator_CusCard
    {
        public Belrator_CusCard()
        { }
        #region  BasicMethod

        /// <summary>
        /// Returns the Comment column of the first row whose BillNumberID matches, or an empty
        /// string when no row matches, so callers cannot tell a missing bill from a bill with an
        /// empty comment.
        /// </summary>
        public string gETsTATE(string DbName, string BillNumberID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select Comment FROM [Belrator_CusCard] where ");
            // A null BillNumberID becomes an empty literal, and each single quote is doubled so
            // the value stays inside the quotes, e.g. A'1 becomes the condition
            // BillNumberID='A''1'.
            strSql.Append(string.Format("{0}='{1}'", Model.Belrator_CusCard.tab_BillNumberID, (BillNumberID ?? "").Replace("'", "''")));
            // Only the first table of the returned DataSet is read, and only its first row and
            // first column are used below.
            DataTable dt = SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
            string zt = "";
            if (dt.Rows.Count > 0)
            {
                // A database NULL reads back as DBNull, whose ToString gives an empty string, so a
                // NULL comment also comes back as "".
                zt = dt.Rows[0][0].ToString();
            }
            return zt;
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool Exists(string DbName,string BillNumberID)
        {
            StringBuilder strSql = new StringBuilder();
            // count(1) returns one number for the rows matching the literal built below, and the
            // helper's Exists turns that query into the boolean.
            strSql.Append("select count(1) from [Belrator_CusCard] where ");
            strSql.Append(string.Format("{0}='{1}'", Model.Belrator_CusCard.tab_BillNumberID, (BillNumberID ?? "").Replace("'", "''")));
            return SQLDBManger.getDbHelper(DbName).Exists(strSql.ToString());
        }


        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(string DbName, int Num)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from [Belrator_CusCard] ");
            // Num is an int, so only digits and an optional minus sign can reach the SQL text.
            strSql.Append(" where Num=" + Num + "");
            // rows counts every deleted row, so any value above zero reports success and zero
            // means no row had this Num.
            int rows = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            if (rows > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(string DbName, string BillNumberID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from [Belrator_CusCard] ");
            // Unlike the lookups above, this key travels as a VarChar parameter rather than as
            // text inside the SQL.
            strSql.Append(" where BillNumberID=@BillNumberID");
            SqlParameter[] parameters = {
					new SqlParameter("@BillNumberID", SqlDbType.VarChar)			};
            parameters[0].Value = BillNumberID;
            int rows = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString(), parameters);
            // Every row sharing the BillNumberID is removed, and true is returned when at least
            // one was deleted.
            if (rows > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 批量删除数据
        /// </summary>
        public bool DeleteList(string DbName,string Numlist)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from [Belrator_CusCard] ");
            StringBuilder numIn = new StringBuilder();
            // Numlist must be non-null, and each comma-separated piece must parse as an int, or
            // int.Parse throws before any SQL runs; an empty string or a doubled comma such as
            // "3,,7" yields an empty piece and throws.
            foreach (string item in Numlist.Split(','))
            {
                if (numIn.Length > 0)
                {
                    numIn.Append(",");
                }
                // Each piece is rebuilt from its parsed number, so " 3, 7,12" becomes "3,7,12"
                // inside the IN list.
                numIn.Append(int.Parse(item.Trim()));
            }
            strSql.Append(" where Num in ("+numIn.ToString() + ")  ");
            // Returns true if at least one listed Num was deleted, even when other numbers in the
            // list matched no row.
            int rows = SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
            if (rows > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public Model.Belrator_CusCard GetModel(string DbName, int Num)
        {
            
            StringBuilder strSql=new StringBuilder();
            strSql.Append("select  ");
            // The column list fixes what is read. BillSta is selected but has no assignment below.
            strSql.Append(" Num,BillNumberID,LoginId,LoginName,UserTypeID,UserFullName,LoginDate,BillDate,BillType,BillTypeID,BTypeID_,KTypeID_,KTypeID2_,ETypeID_,DTypeID_,PreferenceMoney,PayATypeID_,PayATypeName,PayMoney,PriceTrack,Comment,State,BillSta ");
            strSql.Append(" from [Belrator_CusCard]");
            // Num is concatenated as an int, and the row's Num column name comes from the model's
            // tab_Num constant.
            strSql.Append(" where " + Model.Belrator_CusCard.tab_Num + "=" + Num + "");
            Model.Belrator_CusCard model = new Model.Belrator_CusCard();
     
            System.Data.DataSet ds = SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
            // An empty result returns null rather than an empty model, so callers must check for
            // null.
            if (ds.Tables[0].Rows.Count > 0)
            {

                // A NULL column arrives as DBNull, not null; its ToString is empty, so the
                // empty-string test is what skips NULL columns and leaves the model's default
                // value.
                if (ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_Num] != null && ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_Num].ToString() != "")
                {
                    // Num is read from the database but stored on the model as its string form.
                    model.Num = ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_Num].ToString();
                }
                if (ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_BillNumberID] != null && ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_BillNumberID].ToString() != "")
                {
                    model.BillNumberID = ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_BillNumberID].ToString();
                }
                if (ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_LoginId] != null && ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_LoginId].ToString() != "")
                {
                    model.LoginId = ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_LoginId].ToString();
                }
                if (ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_LoginName] != null && ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_LoginName].ToString() != "")
                {
                    model.LoginName = ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_LoginName].ToString();
                }
                if (ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_UserTypeID] != null && ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_UserTypeID].ToString() != "")
                {
                    model.UserTypeID = ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_UserTypeID].ToString();
                }
                if (ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_UserFullName] != null && ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_UserFullName].ToString() != "")
                {
                    model.UserFullName = ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_UserFullName].ToString();
                }
                if (ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_LoginDate] != null && ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_LoginDate].ToString() != "")
                {
                    // LoginDate is the only field converted; DateTime.Parse uses the current
                    // culture to read the value's string form and throws if that text cannot be
                    // parsed.
                    model.LoginDate = DateTime.Parse(ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_LoginDate].ToString());
                }
                if (ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_BillDate] != null && ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_BillDate].ToString() != "")
                {
                    model.BillDate = ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_BillDate].ToString();
                }
                if (ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_BillType] != null && ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_BillType].ToString() != "")
                {
                    model.BillType = ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_BillType].ToString();
                }
                if (ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_BillTypeID] != null && ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_BillTypeID].ToString() != "")
                {
                    model.BillTypeID = ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_BillTypeID].ToString();
                }
                if (ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_BTypeID_] != null && ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_BTypeID_].ToString() != "")
                {
                    model.BTypeID_ = ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_BTypeID_].ToString();
                }
                if (ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_KTypeID_] != null && ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_KTypeID_].ToString() != "")
                {
                    model.KTypeID_ = ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_KTypeID_].ToString();
                }
                if (ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_KTypeID2_] != null && ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_KTypeID2_].ToString() != "")
                {
                    model.KTypeID2_ = ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_KTypeID2_].ToString();
                }
                if (ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_ETypeID_] != null && ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_ETypeID_].ToString() != "")
                {
                    model.ETypeID_ = ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_ETypeID_].ToString();
                }
                if (ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_DTypeID_] != null && ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_DTypeID_].ToString() != "")
                {
                    model.DTypeID_ = ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_DTypeID_].ToString();
                }
                if (ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_PreferenceMoney] != null && ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_PreferenceMoney].ToString() != "")
                {
                    model.PreferenceMoney = ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_PreferenceMoney].ToString();
                }
                if (ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_PayATypeID_] != null && ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_PayATypeID_].ToString() != "")
                {
                    model.PayATypeID_ = ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_PayATypeID_].ToString();
                }
                if (ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_PayATypeName] != null && ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_PayATypeName].ToString() != "")
                {
                    model.PayATypeName = ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_PayATypeName].ToString();
                }
                if (ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_PayMoney] != null && ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_PayMoney].ToString() != "")
                {
                    model.PayMoney = ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_PayMoney].ToString();
                }
                if (ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_PriceTrack] != null && ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_PriceTrack].ToString() != "")
                {
                    model.PriceTrack = ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_PriceTrack].ToString();
                }
                if (ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_Comment] != null && ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_Comment].ToString() != "")
                {
                    model.Comment = ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_Comment].ToString();
                }
                if (ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_State] != null && ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_State].ToString() != "")
                {
                    model.State = ds.Tables[0].Rows[0][Model.Belrator_CusCard.tab_State].ToString();
                }

                // Only the first row is mapped even if more rows match the filter.
                return model;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataSet GetList(string DbName, string strWhere)
        {
            StringBuilder strSql=new StringBuilder();
            strSql.Append("select * ");
            strSql.Append(" FROM [Belrator_CusCard] ");
            // strWhere must not be null, since Trim is called on it; an empty or all-space string
            // returns the whole table.
            if (strWhere.Trim()!="")
            {
                // strWhere is appended unchanged after WHERE, so it must be a complete SQL
                // condition.
                strSql.Append(" where "+strWhere);
            }
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
        }
        /// <summary>
        /// 获得前几行数据
        /// </summary>
        public DataSet GetList(string DbName, int Top,string strWhere,string filedOrder)
        {
            StringBuilder strSql=new StringBuilder();
            strSql.Append("select ");
            // Top of zero or less adds no TOP clause, so every matching row is returned.
            if(Top>0)
            {
                strSql.Append(" top "+Top.ToString());
            }
            strSql.Append(" * ");
            strSql.Append(" FROM [Belrator_CusCard] ");
            if (strWhere.Trim()!="")
            {
                strSql.Append(" where "+strWhere);
            }
            // filedOrder is always appended after ORDER BY, so it must hold at least one column,
            // or the query text ends at ORDER BY and is invalid.
            strSql.Append(" order by " + filedOrder);
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
        }

        /// <summary>
        /// 获取记录总数
        /// </summary>
        public int GetRecordCount(string DbName, string strWhere)
        {
            StringBuilder strSql=new StringBuilder();
            strSql.Append("select count(1) FROM [Belrator_CusCard] ");
            // As in GetList, a null strWhere throws, and an empty one counts every row.
            if(strWhere.Trim()!="")
            {
                strSql.Append(" where "+strWhere);
            }
            object obj = SQLDBManger.getDbHelper(DbName).GetSingle(strSql.ToString());
            // GetSingle can give null, which is mapped to 0; otherwise the count is converted with
            // Convert.ToInt32.
            if (obj == null)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt32(obj);
            }
        }
        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        public DataSet GetListByPage(string DbName, string strWhere, string orderby, int startIndex, int endIndex)
        {
            StringBuilder strSql=new StringBuilder();
            strSql.Append("SELECT * FROM ( ");
            strSql.Append(" SELECT ROW_NUMBER() OVER (");
            // orderby must not be null, since Trim is called before the emptiness test.
            if (!string.IsNullOrEmpty(orderby.Trim()))
            {
                // Only the first column gets the T. prefix, e.g. orderby "BillDate desc" gives
                // "order by T.BillDate desc".
                strSql.Append("order by T." + orderby );
            }
            else
            {
                // With no orderby given, rows are numbered from the highest Num down.
                strSql.Append("order by T.Num desc");
            }
            // ROW_NUMBER starts at 1 and numbers rows after the WHERE filter below, so Row
            // positions count only matching rows.
            strSql.Append(")AS Row, T.*  from [Belrator_CusCard] T ");
            if (!string.IsNullOrEmpty(strWhere.Trim()))
            {
                strSql.Append(" WHERE " + strWhere);
            }
            strSql.Append(" ) TT");
            // BETWEEN includes both ends, so for page 2 with 10 rows per page a caller passes 11
            // and 20 to get the 11th through 20th rows.
            strSql.AppendFormat(" WHERE TT.Row between {0} and {1}", startIndex, endIndex);
            // The result also carries the extra Row column next to every table column.
            return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
        }

        #endregion  BasicMethod
    }
}
