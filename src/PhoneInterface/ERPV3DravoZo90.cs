/*
 * Applies a product edit, sent as JSON, to the database named by DbName. The JSON is deserialized
 * into UpdateP. The pType row's text fields and then its price fields are rewritten. Up to three
 * named units are made to exist in ptUnit and are linked to the product. Each base64 image is then
 * saved as a file under the site's images folder, read back, and its bytes are written to pImage
 * and pDiy. Every statement is built by concatenation with values passed through EscapeSqlValue,
 * and every call gets its helper from SQLDBManger.getDbHelper(DbName); IsPlainFileName gates which
 * images are written to disk.
 */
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
		/// <summary>
		/// Each statement runs as its own call, so an exception partway leaves the earlier updates
		/// in place. The empty outer catch turns any failure into the same "OK" reply a full
		/// success gives.
		/// </summary>
		public override string UpdatePtype(string DbName, string BelratorValue)
		{
			try
			{
				// Malformed JSON throws here into the outer catch before any statement runs.
				UpdateP updateP = (UpdateP)JsonConvert.DeserializeObject(BelratorValue, typeof(UpdateP));
				StringBuilder sqlBuilder = new StringBuilder();
				// Payload names differ from column names: Comment goes to Description and UserCode
				// to UseCode. An unknown PtypeID matches no row and raises nothing.
				sqlBuilder.Append("update pType set Description = '" + EscapeSqlValue(updateP.Comment) + "',FullName='" + EscapeSqlValue(updateP.FullName) + "',NamePY = '" + EscapeSqlValue(updateP.NamePy) + "',Barcode='" + EscapeSqlValue(updateP.Barcode) + "',UseCode = '" + EscapeSqlValue(updateP.UserCode) + "',Standard = '" + EscapeSqlValue(updateP.Standard) + "',Type = '" + EscapeSqlValue(updateP.Type) + "',Area = '" + EscapeSqlValue(updateP.Area) + "'  where PtypeID = '" + EscapeSqlValue(updateP.PtypeID) + "'");
				int affectedRecords = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlBuilder.ToString());
				sqlBuilder = new StringBuilder();
				// Trim is called on every price, so a null price throws after the text update has
				// already run, skipping prices, units and images. Prices are written as quoted
				// text, leaving conversion to the database.
				sqlBuilder.Append("update pType set SalePrice1 = '" + EscapeSqlValue(updateP.SalePrice1.Trim()) + "' ,SalePrice2 = '" + EscapeSqlValue(updateP.SalePrice2.Trim()) + "' ,SalePrice3 = '" + EscapeSqlValue(updateP.SalePrice3.Trim()) + "' ,SalePrice4 = '" + EscapeSqlValue(updateP.SalePrice4.Trim()) + "' ,SalePrice5 = '" + EscapeSqlValue(updateP.SalePrice5.Trim()) + "' ,SalePrice6 = '" + EscapeSqlValue(updateP.SalePrice6.Trim())
					+ "',SalePrice7 = '" + EscapeSqlValue(updateP.SalePrice7.Trim()) + "' ,SalePrice8 = '" + EscapeSqlValue(updateP.SalePrice8.Trim()) + "' ,SalePrice9 = '" + EscapeSqlValue(updateP.SalePrice9.Trim()) + "' ,SalePrice10 = '" + EscapeSqlValue(updateP.SalePrice10.Trim()) + "' ,RetailPrice='" + EscapeSqlValue(updateP.RetailPrice.Trim()) + "',TopSalePrice='" + EscapeSqlValue(updateP.TopSalePrice.Trim()) + "',LowSalePrice='" + EscapeSqlValue(updateP.LowSalePrice.Trim()) + "' where PtypeID = '" + EscapeSqlValue(updateP.PtypeID) + "'");
				int priceRecords = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlBuilder.ToString());
				string unitSql = "";
				// Only the empty string skips the unit blocks; a null unit compares unequal and
				// enters them.
				if (updateP.Unit1 != "")
				{
					unitSql = "SELECT UnitID FROM pType WHERE PtypeID = '" + EscapeSqlValue(updateP.PtypeID) + "' and UnitID='" + EscapeSqlValue(updateP.Unit1) + "'";
					int unitRecords = SQLDBManger.getDbHelper(DbName).ExecuteSql(unitSql.ToString());
					// Checks whether the unit exists anywhere in ptUnit, whatever product it
					// belongs to.
					string sql = "select UnitID from ptUnit where UnitID='" + EscapeSqlValue(updateP.Unit1) + "'";
					DataTable unitTable = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
					if (unitTable.Rows.Count > 0)
					{
						// When the product already has this unit, the empty branch leaves ptUnit
						// untouched.
						sql = "select UnitID from ptUnit where PtypeID='" + EscapeSqlValue(updateP.PtypeID) + "' and UnitID='" + EscapeSqlValue(updateP.Unit1) + "'";
						DataTable productUnitTable = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
						if (productUnitTable.Rows.Count > 0)
						{
						}
						else
						{
							// Clears Sel from 1 to 0 only on rows matching both this product and
							// the unit found above.
							unitSql = string.Concat(new string[]
							{
								"update ptUnit set Sel=0 where PtypeID ='",
								EscapeSqlValue(updateP.PtypeID),
								"' and UnitID='",
								EscapeSqlValue(unitTable.Rows[0]["UnitID"].ToString()),
								"' and Sel=1"
							});
							int selRecords = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(unitSql);
						}
					}
					else
					{
						// An unknown unit is created as a row with no PtypeID, its name equal to
						// its ID, TransferType 'M' and Rate 1.
						sqlBuilder = new StringBuilder();
						sqlBuilder.Append("insert into ptUnit(UnitID,UnitName,TransferType,Rate) values('" + EscapeSqlValue(updateP.Unit1) + "','" + EscapeSqlValue(updateP.Unit1) + "','" + "M" + "','" + "1" + "')");
						unitRecords = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlBuilder.ToString());
						// Reads the new row back so the ID used below is the one the database
						// stored.
						sql = "select UnitID from ptUnit where UnitID='" + EscapeSqlValue(updateP.Unit1) + "'";
						DataTable newUnitTable = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
						if (newUnitTable.Rows.Count > 0)
						{
							unitSql = string.Concat(new string[]
							{
								"update ptUnit set Sel=0 where PtypeID ='",
								EscapeSqlValue(updateP.PtypeID),
								"' and UnitID='",
								EscapeSqlValue(newUnitTable.Rows[0]["UnitID"].ToString()),
								"' and Sel=1"
							});
							unitRecords = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(unitSql);
						}
					}
				}
				// Unit2 and Unit3 are linked to the product with their own rate, unlike Unit1. An
				// empty rate becomes "1", so Unit2 "box" with UnitRate2 "" is linked with Rate
				// '1', while "12" is stored as '12'.
				if (updateP.Unit2 != "")
				{
					if (updateP.UnitRate2 == "")
					{
						updateP.UnitRate2 = "1";
					}
					string sql = "select UnitID from ptUnit where UnitID='" + EscapeSqlValue(updateP.Unit2) + "'";
					DataTable unitTable = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
					if (unitTable.Rows.Count > 0)
					{
						sql = "select UnitID from ptUnit where PtypeID='" + EscapeSqlValue(updateP.PtypeID) + "' and UnitID='" + EscapeSqlValue(updateP.Unit2) + "'";
						DataTable productUnitTable = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
						// A link row carrying PtypeID and the rate is added only when this product
						// has no row for the unit yet.
						if (!(productUnitTable.Rows.Count > 0))
						{
							unitSql = string.Concat(new string[]
							{
								string.Empty,
								"insert into ptUnit(PtypeID,UnitID,UnitName,TransferType,Rate) values('",
								EscapeSqlValue(updateP.PtypeID),
								"','",
								EscapeSqlValue(unitTable.Rows[0]["UnitID"].ToString()),
								"','",
								EscapeSqlValue(unitTable.Rows[0]["UnitID"].ToString()),
								"','M','",
								EscapeSqlValue(updateP.UnitRate2),
								"')"
							});
							object linkRecords = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(unitSql);
						}
					}
					else
					{
						// Same creation as for Unit1: a product-less ptUnit row is inserted first,
						// then re-read before linking.
						sqlBuilder = new StringBuilder();
						sqlBuilder.Append("insert into ptUnit(UnitID,UnitName,TransferType,Rate) values('" + EscapeSqlValue(updateP.Unit2) + "','" + EscapeSqlValue(updateP.Unit2) + "','" + "M" + "','" + "1" + "')");
						object newUnitRecords = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlBuilder.ToString());
						sql = "select UnitID from ptUnit where UnitID='" + EscapeSqlValue(updateP.Unit2) + "'";
						DataTable newUnitTable = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
						if (!(unitTable.Rows.Count > 0))
						{
							unitSql = string.Concat(new string[]
							{
								string.Empty,
								"insert into ptUnit(PtypeID,UnitID,UnitName,TransferType,Rate) values('",
								EscapeSqlValue(updateP.PtypeID),
								"','",
								EscapeSqlValue(newUnitTable.Rows[0]["UnitID"].ToString()),
								"','",
								EscapeSqlValue(newUnitTable.Rows[0]["UnitID"].ToString()),
								"','M','",
								EscapeSqlValue(updateP.UnitRate2),
								"')"
							});
							object linkRecords = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(unitSql);
						}
					}
				}
				// Mirrors the Unit2 steps with Unit3 and UnitRate3; here the link insert depends
				// on the re-read row being found.
				if (updateP.Unit3 != "")
				{
					if (updateP.UnitRate3 == "")
					{
						updateP.UnitRate3 = "1";
					}
					string sql = "select UnitID from ptUnit where UnitID='" + EscapeSqlValue(updateP.Unit3) + "'";
					DataTable unitTable = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
					if (unitTable.Rows.Count > 0)
					{
						sql = "select UnitID from ptUnit where PtypeID='" + EscapeSqlValue(updateP.PtypeID) + "' and UnitID='" + EscapeSqlValue(updateP.Unit3) + "'";
						DataTable productUnitTable = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
						if (!(productUnitTable.Rows.Count > 0))
						{
							unitSql = string.Concat(new string[]
							{
								string.Empty,
								"insert into ptUnit(PtypeID,UnitID,UnitName,TransferType,Rate) values('",
								EscapeSqlValue(updateP.PtypeID),
								"','",
								EscapeSqlValue(unitTable.Rows[0]["UnitID"].ToString()),
								"','",
								EscapeSqlValue(unitTable.Rows[0]["UnitID"].ToString()),
								"','M','",
								EscapeSqlValue(updateP.UnitRate3),
								"')"
							});
							object linkRecords = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(unitSql);
						}
					}
					else
					{
						sqlBuilder = new StringBuilder();
						sqlBuilder.Append("insert into ptUnit(UnitID,UnitName,TransferType,Rate) values('" + EscapeSqlValue(updateP.Unit3) + "','" + EscapeSqlValue(updateP.Unit3) + "','" + "M" + "','" + "1" + "')");
						object newUnitRecords = SQLDBManger.getDbHelper(DbName).ExecuteSql(sqlBuilder.ToString());
						sql = "select UnitID from ptUnit where UnitID='" + EscapeSqlValue(updateP.Unit3) + "'";
						DataTable newUnitTable = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
						if (newUnitTable.Rows.Count > 0)
						{
							unitSql = string.Concat(new string[]
							{
								string.Empty,
								"insert into ptUnit(PtypeID,UnitID,UnitName,TransferType,Rate) values('",
								EscapeSqlValue(updateP.PtypeID),
								"','",
								EscapeSqlValue(newUnitTable.Rows[0]["UnitID"].ToString()),
								"','",
								EscapeSqlValue(newUnitTable.Rows[0]["UnitID"].ToString()),
								"','M','",
								EscapeSqlValue(updateP.UnitRate3),
								"')"
							});
							object linkRecords = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(unitSql);
						}
					}
				}
				DataTable imageTable = new DataTable();
				// Each row of ImageList is expected to carry an "Image" column holding base64 data
				// and a "PtypeID" column. That value becomes the file name suffix, the Image key
				// in pImage and the DiyID looked up in pDiy.
				imageTable = ToDataTable(updateP.ImageList);
				int imageCount = imageTable.Rows.Count;
				for (int i = 0; i < imageTable.Rows.Count; i++)
				{
					// Rows with blank image data are skipped without touching the database.
					if (!string.IsNullOrEmpty(imageTable.Rows[i]["Image"].ToString().Trim()))
					{
						// The file name is FullName + UserCode + row PtypeID + ".jpg". For
						// example, "Tea" + "T01" + "3" gives "TeaT013.jpg". A name containing a
						// path separator or colon makes that row be skipped silently.
						if (!IsPlainFileName(updateP.FullName + updateP.UserCode + imageTable.Rows[i]["PtypeID"].ToString() + ".jpg"))
						{
							continue;
						}
						// Invalid base64 throws a FormatException, and data that is not an image
						// throws when the Bitmap is built. Either one reaches the outer catch, so
						// the remaining images are not processed.
						byte[] imageBytes = Convert.FromBase64String(imageTable.Rows[i]["Image"].ToString().Trim());
						MemoryStream stream = new MemoryStream(imageBytes);
						Bitmap bitmap = (Bitmap)System.Drawing.Image.FromStream(stream);
						string imageFolder = HttpRuntime.AppDomainAppPath + "\\images";
						if (!Directory.Exists(imageFolder))
						{
							DirectoryInfo createdFolder = Directory.CreateDirectory(imageFolder);
						}
						// Two paths name the file: the bitmap is saved through Server.MapPath of
						// the relative path, and read back through the absolute path built from
						// AppDomainAppPath.
						string fileName = HttpRuntime.AppDomainAppPath + "\\images" + "\\" + updateP.FullName + updateP.UserCode + imageTable.Rows[i]["PtypeID"].ToString() + ".jpg";
						string str = "\\images" + "\\" + updateP.FullName + updateP.UserCode + imageTable.Rows[i]["PtypeID"].ToString() + ".jpg";
						bitmap.Save(System.Web.HttpContext.Current.Server.MapPath(str));
						bitmap.Dispose();
						// The whole saved file is read into fileBytes; its length is cast to
						// Int32. Closing the BinaryReader also closes the FileStream under it.
						FileStream fileStream = new FileStream(fileName, FileMode.Open);
						byte[] fileBytes = new byte[fileStream.Length];
						BinaryReader binaryReader = new BinaryReader(fileStream);
						fileBytes = binaryReader.ReadBytes(Convert.ToInt32(fileStream.Length));
						binaryReader.Close();
						// This try and the next one swallow their own errors, so a failed pImage
						// write still lets pDiy and later images run.
						try
						{
							// An existing Type 4 row for this product and key is switched to Type
							// 0; otherwise a Type 0 row is inserted. In both cases fileBytes is
							// handed to Writre with the statement.
							string sql = "select * from pImage where PtypeID='" + EscapeSqlValue(updateP.PtypeID) + "' and Type=4 and Image='" + EscapeSqlValue(imageTable.Rows[i]["PtypeID"].ToString()) + "'";
							DataTable pImageTable = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
							if (pImageTable.Rows.Count > 0)
							{
								sql = "update pImage set Type=0 where PtypeID='" + EscapeSqlValue(updateP.PtypeID) + "' and Type=4 and Image='" + EscapeSqlValue(imageTable.Rows[i]["PtypeID"].ToString()) + "'";
							}
							else
							{
								// The timestamp here uses the default DateTime.ToString, whose
								// format follows the current culture.
								sql = string.Format("insert into pImage(PtypeID,Image,Type,LastUpdateTime) values('{0}','{1}',0,'{2}')", EscapeSqlValue(updateP.PtypeID), EscapeSqlValue(imageTable.Rows[i]["PtypeID"].ToString()), DateTime.Now.ToString());
							}
							int imageRecords = SQLDBManger.getDbHelper(DbName).Writre(sql, fileBytes);
						}
						catch
						{
						}
						try
						{
							// Looks up a pDiy row by DiyID equal to the image key, then reuses its
							// DiyStr to choose which rows get Status 0.
							string sql = "select DiyStr from pDiy where PtypeID = '" + EscapeSqlValue(updateP.PtypeID) + "' and DiyID = '" + EscapeSqlValue(imageTable.Rows[i]["PtypeID"].ToString().Trim()) + "'";
							DataTable diyTable = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
							if (diyTable.Rows.Count > 0)
							{
								sql = "update pDiy set Status=0 where PtypeID = '" + EscapeSqlValue(updateP.PtypeID) + "' and DiyStr ='" + EscapeSqlValue(diyTable.Rows[0]["DiyStr"].ToString().Trim()) + "'";
							}
							else
							{
								// When no row matches, a row with the fixed DiyID '0128' and
								// default column values is inserted, stamped in yyyy-MM-dd
								// HH:mm:ss format.
								sql = string.Format("insert pDiy(PtypeID,DiyID,DiyStr,Type,PressKey,Status,LastUpdateTime,DiyPictureText,Sort,Purview,Visibility) values ('{0}','0128','',0,'',0,'{1}','',0,'1','1')", EscapeSqlValue(updateP.PtypeID), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
							}
							int diyRecords = SQLDBManger.getDbHelper(DbName).Writre(sql, fileBytes);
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
			// Reached on success and after any swallowed exception alike.
			return "OK";
		}

		private static bool IsPlainFileName(string name)
		{
			// A name passes only if it is non-empty, has no backslash, slash or colon, and
			// Path.GetFileName returns it unchanged. "TeaT013.jpg" passes, while "..\\x.jpg" fails
			// on the backslash.
			return !string.IsNullOrEmpty(name) && name.IndexOfAny(new char[] { '\\', '/', ':' }) < 0 && Path.GetFileName(name) == name;
		}
	}
}
