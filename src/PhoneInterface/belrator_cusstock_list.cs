/*
 * Reads and deletes rows of the belrator_cusstock_list table in a database chosen by name. Each
 * method builds SQL text and hands it to the helper returned by SQLDBManger.getDbHelper(DbName),
 * fetched again on every call. The class holds no state, so its methods can be called in any
 * order. Key-based methods quote BillNumberID or rebuild the Num list before splicing it into SQL,
 * while the list, count and paging methods append the caller's WHERE and ORDER BY text as given.
 * GetModel maps one row to Model.belrator_cusstock_list; the other reads return a DataSet.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using DBUtility.DBManager;
using Model;
namespace DBUtility.PhoneInterface
{
	/// <summary>
	/// 数据访问类:belrator_cusstock_list
	/// </summary>
	public class belrator_cusstock_list
	{
		public belrator_cusstock_list()
		{}
		#region  BasicMethod

		/// <summary>
		/// 得到最大ID
		/// </summary>
		public int GetMaxId(string DbName)
		{
		// DbName is used twice: it picks the helper and is also passed as the helper's first
		// argument, together with the key column "Num" and the table name.
		return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).GetMaxID(DbName,"Num", "belrator_cusstock_list"); 
		}
		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public bool Exists(string DbName,string BillNumberID)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select count(1) from belrator_cusstock_list");
			// A null id becomes an empty string, and each single quote is doubled so that the
			// value stays inside the SQL string literal, e.g. O'Neil becomes 'O''Neil'.
			strSql.Append(" where BillNumberID='"+(BillNumberID ?? "").Replace("'","''")+"' ");
			return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Exists(strSql.ToString());
		}


		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(string DbName,string BillNumberID)
		{
			
			StringBuilder strSql=new StringBuilder();
			strSql.Append("delete from belrator_cusstock_list ");
			strSql.Append(" where BillNumberID='"+(BillNumberID ?? "").Replace("'","''")+"' ");
			// Every row with this BillNumberID is removed, not just one, and the method reports
			// true whenever at least one row went.
			int rows=DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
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
		public bool DeleteList(string DbName,string Numlist )
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("delete from belrator_cusstock_list ");
			// The caller's list is never used directly; only the integers that ToNumList rebuilds
			// reach the IN clause.
			strSql.Append(" where Num in ("+ToNumList(Numlist) + ")  ");
			int rows=DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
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
		/// Rebuilds a comma-separated list of integers, e.g. " 3,'7', ,12" becomes "3,7,12". Null
		/// or blank input gives an empty string.
		/// </summary>
		private static string ToNumList(string Numlist)
		{
			string[] parts = (Numlist ?? "").Split(',');
			StringBuilder sb = new StringBuilder();
			foreach (string part in parts)
			{
				// Spaces and single quotes are stripped from both ends, so quoted items such as
				// '7' are accepted.
				string p = part.Trim().Trim('\'').Trim();
				if (p.Length == 0)
				{
					continue;
				}
				// Any item that is not an integer throws FormatException, and one outside the int
				// range throws OverflowException, so no SQL is run for that list.
				int n = int.Parse(p, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
				if (sb.Length > 0)
				{
					sb.Append(",");
				}
				sb.Append(n.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}
			return sb.ToString();
		}


		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public Model.belrator_cusstock_list GetModel(string DbName,int Num)
		{
			
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select  top 1 Num,BillNumberID,DetailRowID,DetailType_,PTypeID_,PTypeName,KTypeID_,KTypeID2_,UnitID_,UintNum,UintName,UintRate,PDAQty,PDAPrice,PDADiscount,PDADistPrice,Comment from belrator_cusstock_list ");
			// Num is an int, so its decimal text is placed in the query without quoting.
			strSql.Append(" where Num="+Num+"");
			Model.belrator_cusstock_list model=new Model.belrator_cusstock_list();
			DataSet ds=DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
			if(ds.Tables[0].Rows.Count>0)
			{
				// A database NULL arrives as DBNull, whose ToString() is empty, so NULL and
				// empty-text columns both leave the model property at its default.
				if(ds.Tables[0].Rows[0]["Num"]!=null && ds.Tables[0].Rows[0]["Num"].ToString()!="")
				{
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
				// No matching row gives null rather than an empty model, so callers must check for
				// null.
				return null;
			}
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
		public DataSet GetList(string DbName,string strWhere)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select Num,BillNumberID,DetailRowID,DetailType_,PTypeID_,PTypeName,KTypeID_,KTypeID2_,UnitID_,UintNum,UintName,UintRate,PDAQty,PDAPrice,PDADiscount,PDADistPrice,Comment ");
			strSql.Append(" FROM belrator_cusstock_list ");
			// strWhere must not be null, because Trim() is called on it. It is appended as raw SQL
			// after "where".
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
			return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
		}

		/// <summary>
		/// 获得前几行数据
		/// </summary>
		public DataSet GetList(string DbName,int Top,string strWhere,string filedOrder)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select ");
			// A Top of zero or less leaves out the TOP clause, so every matching row is returned.
			if(Top>0)
			{
				strSql.Append(" top "+Top.ToString());
			}
			strSql.Append(" Num,BillNumberID,DetailRowID,DetailType_,PTypeID_,PTypeName,KTypeID_,KTypeID2_,UnitID_,UintNum,UintName,UintRate,PDAQty,PDAPrice,PDADiscount,PDADistPrice,Comment ");
			strSql.Append(" FROM belrator_cusstock_list ");
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
			// filedOrder is always appended after "order by", so it must be a valid ordering
			// expression; an empty value leaves the query incomplete.
			strSql.Append(" order by " + filedOrder);
			return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
		}

		/// <summary>
		/// 获取记录总数
		/// </summary>
		public int GetRecordCount(string DbName,string strWhere)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select count(*) FROM belrator_cusstock_list ");
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
			object obj = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).GetSingle(strSql.ToString());
			// GetSingle returning null is treated as a count of 0. Otherwise the first column of
			// the result is converted to an int.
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
		public DataSet GetListByPage(string DbName,string strWhere, string orderby, int startIndex, int endIndex)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("SELECT * FROM ( ");
			strSql.Append(" SELECT ROW_NUMBER() OVER (");
			// orderby must not be null. It is prefixed with "T.", so it must start with a column
			// of the aliased table, e.g. "Num desc" becomes "order by T.Num desc".
			if (!string.IsNullOrEmpty(orderby.Trim()))
			{
				strSql.Append("order by T." + orderby );
			}
			else
			{
				// Without an ordering, rows are numbered by BillNumberID in descending order.
				strSql.Append("order by T.BillNumberID desc");
			}
			strSql.Append(")AS Row, T.*  from belrator_cusstock_list T ");
			if (!string.IsNullOrEmpty(strWhere.Trim()))
			{
				strSql.Append(" WHERE " + strWhere);
			}
			strSql.Append(" ) TT");
			// ROW_NUMBER starts at 1 and BETWEEN includes both ends, so startIndex 11 and endIndex
			// 20 return the 11th through 20th rows. The result also carries the extra Row column
			// ahead of the table's own columns.
			strSql.AppendFormat(" WHERE TT.Row between {0} and {1}", startIndex, endIndex);
			return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
		}

		#endregion  BasicMethod
	}
}
