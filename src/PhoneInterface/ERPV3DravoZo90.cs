using DBUtility.DBManager;
using Model;
using Model.JsonClass;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Web;

namespace DBUtility.PhoneInterface
{
	public partial class ERPV3DravoZo90 : BasePhoneInterface
	{
		public override string UpdatePtype(string DbName, string BelratorValue)
		{
			try
			{
				UpdateP updateP = (UpdateP)JsonConvert.DeserializeObject(BelratorValue, typeof(UpdateP));
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append("update pType set Description = '" + EscapeSqlValue(updateP.Comment) + "',FullName='" + EscapeSqlValue(updateP.FullName) + "',NamePY = '" + EscapeSqlValue(updateP.NamePy) + "',Barcode='" + EscapeSqlValue(updateP.Barcode) + "',UseCode = '" + EscapeSqlValue(updateP.UserCode) + "',Standard = '" + EscapeSqlValue(updateP.Standard) + "',Type = '" + EscapeSqlValue(updateP.Type) + "',Area = '" + EscapeSqlValue(updateP.Area) + "'  where PtypeID = '" + EscapeSqlValue(updateP.PtypeID) + "'");
				int affectedRecords = SQLDBManger.getDbHelper(DbName).ExecuteSql(stringBuilder.ToString());
				stringBuilder = new StringBuilder();
				stringBuilder.Append("update pType set SalePrice1 = '" + EscapeSqlValue(updateP.SalePrice1.Trim()) + "' ,SalePrice2 = '" + EscapeSqlValue(updateP.SalePrice2.Trim()) + "' ,SalePrice3 = '" + EscapeSqlValue(updateP.SalePrice3.Trim()) + "' ,SalePrice4 = '" + EscapeSqlValue(updateP.SalePrice4.Trim()) + "' ,SalePrice5 = '" + EscapeSqlValue(updateP.SalePrice5.Trim()) + "' ,SalePrice6 = '" + EscapeSqlValue(updateP.SalePrice6.Trim())
					+ "',SalePrice7 = '" + EscapeSqlValue(updateP.SalePrice7.Trim()) + "' ,SalePrice8 = '" + EscapeSqlValue(updateP.SalePrice8.Trim()) + "' ,SalePrice9 = '" + EscapeSqlValue(updateP.SalePrice9.Trim()) + "' ,SalePrice10 = '" + EscapeSqlValue(updateP.SalePrice10.Trim()) + "' ,RetailPrice='" + EscapeSqlValue(updateP.RetailPrice.Trim()) + "',TopSalePrice='" + EscapeSqlValue(updateP.TopSalePrice.Trim()) + "',LowSalePrice='" + EscapeSqlValue(updateP.LowSalePrice.Trim()) + "' where PtypeID = '" + EscapeSqlValue(updateP.PtypeID) + "'");
				int affectedRecords2 = SQLDBManger.getDbHelper(DbName).ExecuteSql(stringBuilder.ToString());
				string text = "";
				if (updateP.Unit1 != "")
				{
					text = "SELECT UnitID FROM pType WHERE PtypeID = '" + EscapeSqlValue(updateP.PtypeID) + "' and UnitID='" + EscapeSqlValue(updateP.Unit1) + "'";
					int affectedRecords3 = SQLDBManger.getDbHelper(DbName).ExecuteSql(text.ToString());
					string sql = "select UnitID from ptUnit where UnitID='" + EscapeSqlValue(updateP.Unit1) + "'";
					DataTable dataTable = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
					if (dataTable.Rows.Count > 0)
					{
						sql = "select UnitID from ptUnit where PtypeID='" + EscapeSqlValue(updateP.PtypeID) + "' and UnitID='" + EscapeSqlValue(updateP.Unit1) + "'";
						DataTable dataTable2 = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
						if (dataTable2.Rows.Count > 0)
						{
						}
						else
						{
							text = string.Concat(new string[]
							{
								"update ptUnit set Sel=0 where PtypeID ='",
								EscapeSqlValue(updateP.PtypeID),
								"' and UnitID='",
								EscapeSqlValue(dataTable.Rows[0]["UnitID"].ToString()),
								"' and Sel=1"
							});
							int affectedRecords4 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(text);
						}
					}
					else
					{
						stringBuilder = new StringBuilder();
						stringBuilder.Append("insert into ptUnit(UnitID,UnitName,TransferType,Rate) values('" + EscapeSqlValue(updateP.Unit1) + "','" + EscapeSqlValue(updateP.Unit1) + "','" + "M" + "','" + "1" + "')");
						affectedRecords3 = SQLDBManger.getDbHelper(DbName).ExecuteSql(stringBuilder.ToString());
						sql = "select UnitID from ptUnit where UnitID='" + EscapeSqlValue(updateP.Unit1) + "'";
						DataTable dataTable3 = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
						if (dataTable3.Rows.Count > 0)
						{
							text = string.Concat(new string[]
							{
								"update ptUnit set Sel=0 where PtypeID ='",
								EscapeSqlValue(updateP.PtypeID),
								"' and UnitID='",
								EscapeSqlValue(dataTable3.Rows[0]["UnitID"].ToString()),
								"' and Sel=1"
							});
							affectedRecords3 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(text);
						}
					}
				}
				if (updateP.Unit2 != "")
				{
					if (updateP.UnitRate2 == "")
					{
						updateP.UnitRate2 = "1";
					}
					string sql = "select UnitID from ptUnit where UnitID='" + EscapeSqlValue(updateP.Unit2) + "'";
					DataTable dataTable2 = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
					if (dataTable2.Rows.Count > 0)
					{
						sql = "select UnitID from ptUnit where PtypeID='" + EscapeSqlValue(updateP.PtypeID) + "' and UnitID='" + EscapeSqlValue(updateP.Unit2) + "'";
						DataTable dataTable4 = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
						if (!(dataTable4.Rows.Count > 0))
						{
							text = string.Concat(new string[]
							{
								string.Empty,
								"insert into ptUnit(PtypeID,UnitID,UnitName,TransferType,Rate) values('",
								EscapeSqlValue(updateP.PtypeID),
								"','",
								EscapeSqlValue(dataTable2.Rows[0]["UnitID"].ToString()),
								"','",
								EscapeSqlValue(dataTable2.Rows[0]["UnitID"].ToString()),
								"','M','",
								EscapeSqlValue(updateP.UnitRate2),
								"')"
							});
							object obj = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(text);
						}
					}
					else
					{
						stringBuilder = new StringBuilder();
						stringBuilder.Append("insert into ptUnit(UnitID,UnitName,TransferType,Rate) values('" + EscapeSqlValue(updateP.Unit2) + "','" + EscapeSqlValue(updateP.Unit2) + "','" + "M" + "','" + "1" + "')");
						object obj2 = SQLDBManger.getDbHelper(DbName).ExecuteSql(stringBuilder.ToString());
						sql = "select UnitID from ptUnit where UnitID='" + EscapeSqlValue(updateP.Unit2) + "'";
						DataTable dataTable5 = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
						if (!(dataTable2.Rows.Count > 0))
						{
							text = string.Concat(new string[]
							{
								string.Empty,
								"insert into ptUnit(PtypeID,UnitID,UnitName,TransferType,Rate) values('",
								EscapeSqlValue(updateP.PtypeID),
								"','",
								EscapeSqlValue(dataTable5.Rows[0]["UnitID"].ToString()),
								"','",
								EscapeSqlValue(dataTable5.Rows[0]["UnitID"].ToString()),
								"','M','",
								EscapeSqlValue(updateP.UnitRate2),
								"')"
							});
							object obj3 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(text);
						}
					}
				}
				if (updateP.Unit3 != "")
				{
					if (updateP.UnitRate3 == "")
					{
						updateP.UnitRate3 = "1";
					}
					string sql = "select UnitID from ptUnit where UnitID='" + EscapeSqlValue(updateP.Unit3) + "'";
					DataTable dataTable2 = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
					if (dataTable2.Rows.Count > 0)
					{
						sql = "select UnitID from ptUnit where PtypeID='" + EscapeSqlValue(updateP.PtypeID) + "' and UnitID='" + EscapeSqlValue(updateP.Unit3) + "'";
						DataTable dataTable6 = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
						if (!(dataTable6.Rows.Count > 0))
						{
							text = string.Concat(new string[]
							{
								string.Empty,
								"insert into ptUnit(PtypeID,UnitID,UnitName,TransferType,Rate) values('",
								EscapeSqlValue(updateP.PtypeID),
								"','",
								EscapeSqlValue(dataTable2.Rows[0]["UnitID"].ToString()),
								"','",
								EscapeSqlValue(dataTable2.Rows[0]["UnitID"].ToString()),
								"','M','",
								EscapeSqlValue(updateP.UnitRate3),
								"')"
							});
							object obj4 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(text);
						}
					}
					else
					{
						stringBuilder = new StringBuilder();
						stringBuilder.Append("insert into ptUnit(UnitID,UnitName,TransferType,Rate) values('" + EscapeSqlValue(updateP.Unit3) + "','" + EscapeSqlValue(updateP.Unit3) + "','" + "M" + "','" + "1" + "')");
						object obj5 = SQLDBManger.getDbHelper(DbName).ExecuteSql(stringBuilder.ToString());
						sql = "select UnitID from ptUnit where UnitID='" + EscapeSqlValue(updateP.Unit3) + "'";
						DataTable dataTable8 = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
						if (dataTable8.Rows.Count > 0)
						{
							text = string.Concat(new string[]
							{
								string.Empty,
								"insert into ptUnit(PtypeID,UnitID,UnitName,TransferType,Rate) values('",
								EscapeSqlValue(updateP.PtypeID),
								"','",
								EscapeSqlValue(dataTable8.Rows[0]["UnitID"].ToString()),
								"','",
								EscapeSqlValue(dataTable8.Rows[0]["UnitID"].ToString()),
								"','M','",
								EscapeSqlValue(updateP.UnitRate3),
								"')"
							});
							object obj6 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(text);
						}
					}
				}
				DataTable dataTable9 = new DataTable();
				dataTable9 = ToDataTable(updateP.ImageList);
				int num = dataTable9.Rows.Count;
				for (int i = 0; i < dataTable9.Rows.Count; i++)
				{
					if (!string.IsNullOrEmpty(dataTable9.Rows[i]["Image"].ToString().Trim()))
					{
						if (!IsPlainFileName(updateP.FullName + updateP.UserCode + dataTable9.Rows[i]["PtypeID"].ToString() + ".jpg"))
						{
							continue;
						}
						byte[] array = Convert.FromBase64String(dataTable9.Rows[i]["Image"].ToString().Trim());
						MemoryStream stream = new MemoryStream(array);
						Bitmap bitmap = (Bitmap)System.Drawing.Image.FromStream(stream);
						string text3 = HttpRuntime.AppDomainAppPath + "\\images";
						if (!Directory.Exists(text3))
						{
							DirectoryInfo directoryInfo = Directory.CreateDirectory(text3);
						}
						string fileName = HttpRuntime.AppDomainAppPath + "\\images" + "\\" + updateP.FullName + updateP.UserCode + dataTable9.Rows[i]["PtypeID"].ToString() + ".jpg";
						string str = "\\images" + "\\" + updateP.FullName + updateP.UserCode + dataTable9.Rows[i]["PtypeID"].ToString() + ".jpg";
						bitmap.Save(System.Web.HttpContext.Current.Server.MapPath(str));
						bitmap.Dispose();
						FileStream fileStream = new FileStream(fileName, FileMode.Open);
						byte[] array2 = new byte[fileStream.Length];
						BinaryReader binaryReader = new BinaryReader(fileStream);
						array2 = binaryReader.ReadBytes(Convert.ToInt32(fileStream.Length));
						binaryReader.Close();
						try
						{
							string sql = "select * from pImage where PtypeID='" + EscapeSqlValue(updateP.PtypeID) + "' and Type=4 and Image='" + EscapeSqlValue(dataTable9.Rows[i]["PtypeID"].ToString()) + "'";
							DataTable dataTable10 = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
							if (dataTable10.Rows.Count > 0)
							{
								sql = "update pImage set Type=0 where PtypeID='" + EscapeSqlValue(updateP.PtypeID) + "' and Type=4 and Image='" + EscapeSqlValue(dataTable9.Rows[i]["PtypeID"].ToString()) + "'";
							}
							else
							{
								sql = string.Format("insert into pImage(PtypeID,Image,Type,LastUpdateTime) values('{0}','{1}',0,'{2}')", EscapeSqlValue(updateP.PtypeID), EscapeSqlValue(dataTable9.Rows[i]["PtypeID"].ToString()), DateTime.Now.ToString());
							}
							int num2 = SQLDBManger.getDbHelper(DbName).Writre(sql, array2);
						}
						catch
						{
						}
						try
						{
							string sql = "select DiyStr from pDiy where PtypeID = '" + EscapeSqlValue(updateP.PtypeID) + "' and DiyID = '" + EscapeSqlValue(dataTable9.Rows[i]["PtypeID"].ToString().Trim()) + "'";
							DataTable dataTable11 = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
							if (dataTable11.Rows.Count > 0)
							{
								sql = "update pDiy set Status=0 where PtypeID = '" + EscapeSqlValue(updateP.PtypeID) + "' and DiyStr ='" + EscapeSqlValue(dataTable11.Rows[0]["DiyStr"].ToString().Trim()) + "'";
							}
							else
							{
								sql = string.Format("insert pDiy(PtypeID,DiyID,DiyStr,Type,PressKey,Status,LastUpdateTime,DiyPictureText,Sort,Purview,Visibility) values ('{0}','0128','',0,'',0,'{1}','',0,'1','1')", EscapeSqlValue(updateP.PtypeID), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
							}
							int num3 = SQLDBManger.getDbHelper(DbName).Writre(sql, array2);
						}
						catch
						{
						}
					}
				}
			}
			catch
			{
			}
			return "OK";
		}

		private static bool IsPlainFileName(string name)
		{
			return !string.IsNullOrEmpty(name) && name.IndexOfAny(new char[] { '\\', '/', ':' }) < 0 && Path.GetFileName(name) == name;
		}
	}
}
