/*
 * Reads and deletes rows of the Belrator_BillIndex_List table by building SQL text and running it
 * through a helper fetched on each call from DBManager.SQLDBManger.getDbHelper(DbName), so every
 * method works against the database named by its first argument. Single-key lookups and deletes
 * quote string keys by doubling single quotes, and DeleteList first normalizes its comma list
 * through QuoteList. GetModel maps one row onto a Model.Belrator_BillIndex_List. The list, count
 * and paging methods append their where and order text as given, so callers must pass valid SQL
 * fragments. No state is kept between calls.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using DBUtility.DBManager;

using Model;//Please add references
namespace DBUtility.PhoneInterface
{
	/// <summary>
	/// 数据访问类:Belrator_BillIndex_List
	/// </summary>
	public class Belrator_BillIndex_List
	{
		public Belrator_BillIndex_List()
		{}
		#region BasicMethod

		/// <summary>
		/// 得到最大ID
		/// </summary>
		public int GetMaxId(string DbName)
		{
		// Passes the column Num and the table name to the helper's GetMaxID; DbName is used both
		// to pick the helper and as that call's first argument.
		return DBManager.SQLDBManger.getDbHelper(DbName).GetMaxID(DbName,"Num", "Belrator_BillIndex_List"); 
		}

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public bool Exists(string DbName,string BillNumberID)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select count(1) from Belrator_BillIndex_List");
			// A null BillNumberID is treated as empty text, and each single quote is doubled, so
			// O'Neil is sent as 'O''Neil'.
			strSql.Append(" where BillNumberID='"+(BillNumberID ?? "").Replace("'", "''")+"'");
			return DBManager.SQLDBManger.getDbHelper(DbName).Exists(strSql.ToString());
		}


		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(string DbName,string BillNumberID)
		{
			
			StringBuilder strSql=new StringBuilder();
			strSql.Append("delete from Belrator_BillIndex_List ");
			strSql.Append(" where BillNumberID='"+(BillNumberID ?? "").Replace("'", "''")+"' ");
			// The delete matches every row with this BillNumberID, so duplicates are all removed
			// in one call.
			int rows=DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
			// True when at least one row was removed, false when nothing matched.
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
		/// Numlist is a comma-separated list of BillNumberID values, bare or already wrapped in
		/// single quotes; QuoteList turns it into the IN list.
		/// </summary>
		public bool DeleteList(string DbName,string Numlist )
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("delete from Belrator_BillIndex_List ");
			strSql.Append(" where BillNumberID in ("+QuoteList(Numlist) + ")  ");
			int rows=DBManager.SQLDBManger.getDbHelper(DbName).ExecuteSql(strSql.ToString());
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
		/// Splits on commas, trims each item, skips blanks and quotes each item exactly once. For
		/// example, " a, 'b''c' ,,d" becomes 'a','b''c','d': the wrapped item is unwrapped to b'c
		/// and then requoted.
		/// </summary>
		internal static string QuoteList(string list)
		{
			StringBuilder sb = new StringBuilder();
			foreach (string part in (list ?? "").Split(','))
			{
				string item = part.Trim();
				if (item.Length == 0)
				{
					continue;
				}
				// The length check keeps a lone ' from counting as a wrapped item; it falls
				// through and is emitted as ''''.
				if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
				{
					// Undoing the doubled quotes here stops the requote on the last line of the
					// loop from doubling them a second time.
					item = item.Substring(1, item.Length - 2).Replace("''", "'");
				}
				if (sb.Length > 0)
				{
					sb.Append(",");
				}
				sb.Append("'" + item.Replace("'", "''") + "'");
			}
			return sb.ToString();
		}

		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public Model.Belrator_BillIndex_List GetModel(string DbName,int Num)
		{
			
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select Num,BillNumberID,DetailRowID,DetailType_,PTypeID_,PTypeName,KTypeID_,KTypeID2_,UnitID_,UintNum,UintName,UintRate,PDAQty,PDAPrice,PDADiscount,PDADistPrice,Comment from Belrator_BillIndex_List ");
			// Num is an int, so it is concatenated as a bare numeric literal with no quoting.
			strSql.Append(" where Num="+Num);
			Model.Belrator_BillIndex_List model=new Model.Belrator_BillIndex_List();
			DataSet ds=DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
			// Returns null when no row has this Num; otherwise only the first row is read.
			if(ds.Tables[0].Rows.Count>0)
			{
				// Each column is copied only when its text is non-empty, and DBNull.ToString()
				// gives "", so NULL columns leave the model property at its default. Num is the
				// only column parsed to int; all others stay strings.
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
			strSql.Append(" FROM Belrator_BillIndex_List ");
			// strWhere must not be null because Trim is called on it; blank or whitespace means no
			// filter.
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
			return DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
		}

		/// <summary>
		/// 获得前几行数据
		/// </summary>
		public DataSet GetList(string DbName, int Top,string strWhere,string filedOrder)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select ");
			// A Top of zero or less omits TOP, so all matching rows come back.
			if(Top>0)
			{
				strSql.Append(" top "+Top.ToString());
			}
			strSql.Append(" Num,BillNumberID,DetailRowID,DetailType_,PTypeID_,PTypeName,KTypeID_,KTypeID2_,UnitID_,UintNum,UintName,UintRate,PDAQty,PDAPrice,PDADiscount,PDADistPrice,Comment ");
			strSql.Append(" FROM Belrator_BillIndex_List ");
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
			// filedOrder is always appended after "order by", so callers must supply it.
			strSql.Append(" order by " + filedOrder);
			return DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
		}

		/// <summary>
		/// 获取记录总数
		/// </summary>
		public int GetRecordCount(string DbName,string strWhere)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select count(1) FROM Belrator_BillIndex_List ");
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
			object obj = DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).GetSingle(strSql.ToString());
			// A null result from GetSingle is reported as 0.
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
			// orderby is prefixed with "T.", so it must begin with a column of this table. For
			// example, "Num asc" becomes "order by T.Num asc"; when blank, rows are numbered with
			// the highest Num first.
			if (!string.IsNullOrEmpty(orderby.Trim()))
			{
				strSql.Append("order by T." + orderby );
			}
			else
			{
				strSql.Append("order by T.Num desc");
			}
			// The outer query returns the extra Row column alongside every table column.
			strSql.Append(")AS Row, T.*  from Belrator_BillIndex_List T ");
			if (!string.IsNullOrEmpty(strWhere.Trim()))
			{
				strSql.Append(" WHERE " + strWhere);
			}
			strSql.Append(" ) TT");
			// ROW_NUMBER starts at 1 and BETWEEN includes both ends, so startIndex 11 and endIndex
			// 20 return ten rows, the second page of ten.
			strSql.AppendFormat(" WHERE TT.Row between {0} and {1}", startIndex, endIndex);
			return DBManager.SQLDBManger.getDbHelper(DbName).Query(strSql.ToString());
		}
		#endregion  BasicMethod
	}
}
