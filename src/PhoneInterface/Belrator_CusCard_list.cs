/*
 * Reads and deletes rows of the Belrator_CusCard_list table. Each method builds a SQL string, gets
 * a helper for DbName from SQLDBManger and runs the statement through it. Results come back as a
 * bool, a count, a single model or a DataSet. The class holds no state and every method looks up
 * its helper on each call, so the methods can be called in any order. Rows are addressed either by
 * the integer Num column or by the text BillNumberID column.
 */
using System;
using System.Data;
using System.Text;
using System.Globalization;
using System.Data.SqlClient;
using DBUtility.DBManager;

using Model;
namespace DBUtility.PhoneInterface
{
	/// <summary>
	/// Belrator_CusCard_list
	/// </summary>
	public class Belrator_CusCard_list
	{
		public Belrator_CusCard_list()
		{}
		#region  BasicMethod
        /// <summary>
        /// 获取最大ID
        /// </summary>
		public int GetMaxId(string DbName)
		{
            // Hands the database name, the column "Num" and the table name to the helper's
            // GetMaxID, so the result is whatever that helper computes for this column.
            return SQLDBManger.getDbHelper(DbName).GetMaxID(DbName,"Num", "Belrator_CusCard_list"); 
		}

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public bool Exists(string DbName,string BillNumberID)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select count(1) from Belrator_CusCard_list");
			// A null BillNumberID becomes an empty string, and each single quote is doubled so the
			// value stays inside the literal, for example O'Neil is sent as 'O''Neil'.
			strSql.Append(" where BillNumberID='"+(BillNumberID ?? "").Replace("'", "''")+"'");
			return SQLDBManger.getDbHelper(DbName).Exists(strSql.ToString());
		}


        /// <summary>
        /// Removes every row with the given BillNumberID, which may be more than one. The result is
        /// true when at least one row was affected.
        /// </summary>
        public bool Delete(string DbName,string BillNumberID)
		{
			
			StringBuilder strSql=new StringBuilder();
			strSql.Append("delete from Belrator_CusCard_list ");
			strSql.Append(" where BillNumberID='"+(BillNumberID ?? "").Replace("'", "''")+"'");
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
        public bool DeleteList(string DbName,string Numlist )
		{
			StringBuilder ids=new StringBuilder();
			// A null Numlist is treated as empty, and splitting "" yields one empty item that
			// fails to parse. Each item is trimmed and parsed as an invariant-culture integer, and
			// any item that does not parse makes the method return false before any SQL runs.
			foreach (string item in (Numlist ?? "").Split(','))
			{
				int num;
				if (!int.TryParse(item.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out num))
				{
					return false;
				}
				if (ids.Length > 0)
				{
					ids.Append(",");
				}
				// Rebuilds the list only from the parsed numbers, for example " 3, 7,12" becomes
				// "3,7,12". Duplicate numbers are kept, and they delete nothing extra inside an IN
				// list.
				ids.Append(num.ToString(CultureInfo.InvariantCulture));
			}
			StringBuilder strSql=new StringBuilder();
			strSql.Append("delete from Belrator_CusCard_list ");
			strSql.Append(" where Num in ("+ids.ToString()+") ");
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
        /// 获得数据实体
		/// </summary>
        public Model.Belrator_CusCard_list GetModel(string DbName, int Num)
		{
			
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select  ");
			strSql.Append(" Num, BillNumberID, DetailRowID, DetailType_, PTypeID_, PTypeName, KTypeID_, KTypeID2_, UnitID_, UintNum, UintName, UintRate, PDAQty, PDAPrice, PDADiscount, PDADistPrice, Comment ");
			strSql.Append(" from Belrator_CusCard_list ");
			// Num is an int, so the appended text contains only an optional minus sign and digits.
			strSql.Append(" where Num="+Num);
			Model.Belrator_CusCard_list model=new Model.Belrator_CusCard_list();
			DataSet ds=SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
			// Only the first returned row is read. When no row matches, null is returned instead
			// of an empty model.
			if(ds.Tables[0].Rows.Count>0)
			{
				// A database NULL converts to an empty string, so such a column, like a missing
				// one, leaves the model's default value in place rather than setting an empty
				// string.
				if(ds.Tables[0].Rows[0]["Num"]!=null && ds.Tables[0].Rows[0]["Num"].ToString()!="")
				{
					// Num is parsed back from its text form.
					model.Num=int.Parse(ds.Tables[0].Rows[0]["Num"].ToString());
				}
				if(ds.Tables[0].Rows[0]["BillNumberID"]!=null && ds.Tables[0].Rows[0]["BillNumberID"].ToString()!="")
				{
					model.BillNumberID=ds.Tables[0].Rows[0]["BillNumberID"].ToString();
				}
				if(ds.Tables[0].Rows[0]["DetailRowID"]!=null && ds.Tables[0].Rows[0]["DetailRowID"].ToString()!="")
				{
					model.DetailRowID=ds.Tables[0].Rows[0]["DetailRowID"].ToString();
				}
				if(ds.Tables[0].Rows[0]["DetailType_"]!=null && ds.Tables[0].Rows[0]["DetailType_"].ToString()!="")
				{
					model.DetailType_=ds.Tables[0].Rows[0]["DetailType_"].ToString();
				}
				if(ds.Tables[0].Rows[0]["PTypeID_"]!=null && ds.Tables[0].Rows[0]["PTypeID_"].ToString()!="")
				{
					model.PTypeID_=ds.Tables[0].Rows[0]["PTypeID_"].ToString();
				}
				if(ds.Tables[0].Rows[0]["PTypeName"]!=null && ds.Tables[0].Rows[0]["PTypeName"].ToString()!="")
				{
					model.PTypeName=ds.Tables[0].Rows[0]["PTypeName"].ToString();
				}
				if(ds.Tables[0].Rows[0]["KTypeID_"]!=null && ds.Tables[0].Rows[0]["KTypeID_"].ToString()!="")
				{
					model.KTypeID_=ds.Tables[0].Rows[0]["KTypeID_"].ToString();
				}
				if(ds.Tables[0].Rows[0]["KTypeID2_"]!=null && ds.Tables[0].Rows[0]["KTypeID2_"].ToString()!="")
				{
					model.KTypeID2_=ds.Tables[0].Rows[0]["KTypeID2_"].ToString();
				}
				if(ds.Tables[0].Rows[0]["UnitID_"]!=null && ds.Tables[0].Rows[0]["UnitID_"].ToString()!="")
				{
					model.UnitID_=ds.Tables[0].Rows[0]["UnitID_"].ToString();
				}
				if(ds.Tables[0].Rows[0]["UintNum"]!=null && ds.Tables[0].Rows[0]["UintNum"].ToString()!="")
				{
					model.UintNum=ds.Tables[0].Rows[0]["UintNum"].ToString();
				}
				if(ds.Tables[0].Rows[0]["UintName"]!=null && ds.Tables[0].Rows[0]["UintName"].ToString()!="")
				{
					model.UintName=ds.Tables[0].Rows[0]["UintName"].ToString();
				}
				if(ds.Tables[0].Rows[0]["UintRate"]!=null && ds.Tables[0].Rows[0]["UintRate"].ToString()!="")
				{
					model.UintRate=ds.Tables[0].Rows[0]["UintRate"].ToString();
				}
				if(ds.Tables[0].Rows[0]["PDAQty"]!=null && ds.Tables[0].Rows[0]["PDAQty"].ToString()!="")
				{
					model.PDAQty=ds.Tables[0].Rows[0]["PDAQty"].ToString();
				}
				if(ds.Tables[0].Rows[0]["PDAPrice"]!=null && ds.Tables[0].Rows[0]["PDAPrice"].ToString()!="")
				{
					model.PDAPrice=ds.Tables[0].Rows[0]["PDAPrice"].ToString();
				}
				if(ds.Tables[0].Rows[0]["PDADiscount"]!=null && ds.Tables[0].Rows[0]["PDADiscount"].ToString()!="")
				{
					model.PDADiscount=ds.Tables[0].Rows[0]["PDADiscount"].ToString();
				}
				if(ds.Tables[0].Rows[0]["PDADistPrice"]!=null && ds.Tables[0].Rows[0]["PDADistPrice"].ToString()!="")
				{
					model.PDADistPrice=ds.Tables[0].Rows[0]["PDADistPrice"].ToString();
				}
				if(ds.Tables[0].Rows[0]["Comment"]!=null && ds.Tables[0].Rows[0]["Comment"].ToString()!="")
				{
					model.Comment=ds.Tables[0].Rows[0]["Comment"].ToString();
				}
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
		public DataSet GetList(string DbName,string strWhere)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select * ");
			strSql.Append(" FROM Belrator_CusCard_list ");
			// strWhere is appended unchanged after " where ", so it must be a complete SQL
			// condition. A blank or whitespace-only string returns all rows, and a null string
			// throws at Trim.
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
            
			return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
		}

		/// <summary>
		/// 获得前几行数据
		/// </summary>
        public DataSet GetList(string DbName, int Top, string strWhere, string filedOrder)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select ");
			// When Top is zero or negative, no top clause is added and all matching rows are
			// returned.
			if(Top>0)
			{
				strSql.Append(" top "+Top.ToString());
			}
			strSql.Append(" * ");
			strSql.Append(" FROM Belrator_CusCard_list ");
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
			// filedOrder is always appended, so an empty value leaves a bare "order by" and the
			// statement fails.
			strSql.Append(" order by " + filedOrder);
			return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
		}

		/// <summary>
		/// 获取记录总数
		/// </summary>
        public int GetRecordCount(string DbName, string strWhere)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select count(1) FROM Belrator_CusCard_list ");
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
			object obj = SQLDBManger.getDbHelper(DbName).GetSingle(strSql.ToString());
			if (obj == null)
			{
				// A null scalar from the helper is reported as a count of 0.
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
			// Only the start of orderby gets the "T." alias, so "Num desc" becomes "order by T.Num
			// desc". A blank value falls back to newest Num first, and a null value throws at
			// Trim.
			if (!string.IsNullOrEmpty(orderby.Trim()))
			{
				strSql.Append("order by T." + orderby );
			}
			else
			{
				strSql.Append("order by T.Num desc");
			}
			strSql.Append(")AS Row, T.*  from Belrator_CusCard_list T ");
			if (!string.IsNullOrEmpty(strWhere.Trim()))
			{
				strSql.Append(" WHERE " + strWhere);
			}
			strSql.Append(" ) TT");
			// ROW_NUMBER starts at 1 and BETWEEN includes both ends, so page 2 with ten rows per
			// page uses startIndex 11 and endIndex 20. The Row column is included in the returned
			// table.
			strSql.AppendFormat(" WHERE TT.Row between {0} and {1}", startIndex, endIndex);
			return SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
		}

		#endregion  BasicMethod
	}
}
