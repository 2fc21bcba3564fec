/*
 * Registers a new goods record from a JSON request and returns either the record's key or one of
 * several fixed code strings. InsertPtype first rejects the request with a code when the user code
 * already exists in FZIC_SECRITY or the barcode already exists in wl_styleInfo. It then sends a
 * large parameter set for "pub_goodsInfo" and looks the new record up again by user code and full
 * name. When exactly one row matches, that row's first column becomes the key for the style,
 * color, size, price and image writes, and the key is returned. IsInsideFolder keeps the image
 * file inside the application's images folder. Most follow-up writes sit in empty catch blocks, so
 * a failure there is ignored and the next step still runs.
 */
using System;
using System.Collections.Generic;

using System.Data;

using DBUtility.DBManager;
namespace DBUtility.PhoneInterface
{
	internal partial class ReportPhoneInterface : BasePhoneInterface
	{
		/// <summary>
		/// Resolves both paths to absolute form and appends exactly one separator to the folder, so
		/// "C:\app\images" does not also accept "C:\app\images2\x.jpg". The comparison ignores
		/// case. Example: the path "C:\app\images\..\web.config" resolves to "C:\app\web.config",
		/// which does not start with "C:\app\images\", so the result is false.
		/// </summary>
		private static bool IsInsideFolder(string path, string folder)
		{
			string fullPath = global::System.IO.Path.GetFullPath(path);
			string root = global::System.IO.Path.GetFullPath(folder).TrimEnd('\\', '/') + global::System.IO.Path.DirectorySeparatorChar;
			return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// DbName selects the helper through SQLDBManger.getDbHelper for every query, and
		/// BelratorValue is the JSON text of an InsertP.
		/// </summary>
		public override string InsertPtype(string DbName, string BelratorValue)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			DataTable goodsTable = new DataTable();
			Model.JsonClass.InsertP insertP = (Model.JsonClass.InsertP)global::Newtonsoft.Json.JsonConvert.DeserializeObject(BelratorValue, typeof(Model.JsonClass.InsertP));
			// The catch-all covers only the two duplicate checks. Any exception in them, such as a
			// failed count parse, skips the checks and lets the insert go ahead.
			try
			{
				// A user code already present in FCode ends the method here with a fixed code,
				// before anything is written.
				if (insertP.UserCode.ToString() != "")
				{
					string codeCountSql = "select count(*) as codeCount from FZIC_SECRITY where FCode ='" + EscapeSql(insertP.UserCode.ToString()) + "'";
					DataTable codeCountTable = SQLDBManger.getDbHelper(DbName).Query(codeCountSql).Tables[0];
					if (int.Parse(codeCountTable.Rows[0][0].ToString()) > 0)
					{
						return "100sI3";
					}
				}
				// The barcode check works the same way against wl_styleInfo, but returns a
				// different code.
				if (insertP.Barcode.ToString() != "")
				{
					string barcodeCountSql = "select count(*) from wl_styleInfo where Barcode='" + EscapeSql(insertP.Barcode) + "'";
					DataTable barcodeCountTable = SQLDBManger.getDbHelper(DbName).Query(barcodeCountSql).Tables[0];
					if (int.Parse(barcodeCountTable.Rows[0][0].ToString()) > 0)
					{
						return "100s25";
					}
				}
			}
			catch
			{
			}
			string priceText = "";
			string barPlanFilter = "";
			// BarPlan selects a fragment that is appended to the FZIC_INSERT query with " and ". A
			// BarPlan matching none of the three values leaves the filter empty, and nothing is
			// appended.
			if (object.Equals(insertP.BarPlan, "150sI1"))
			{
				barPlanFilter = "100sI5";
			}
			else
			{
				if (object.Equals(insertP.BarPlan, "100s1I"))
				{
					barPlanFilter = "100s11";
				}
				else
				{
					if (object.Equals(insertP.BarPlan, "100s25"))
					{
						barPlanFilter = "100sI6";
					}
				}
			}
			// Only the first column of the first row is used. An empty value and an empty result
			// both fall back to the same fixed string.
			DataTable insertTable = SQLDBManger.getDbHelper(DbName).Query(" select Fid   from FZIC_INSERT  left join fzrk_mainbarcode on code01=FID where Checked=0  And isMainbarCode=1 and location ='0'" + (barPlanFilter == "" ? "" : " and " + barPlanFilter) + " ").Tables[0];
			if (insertTable.Rows.Count > 0)
			{
				if (insertTable.Rows[0][0].ToString() != "")
				{
					priceText = insertTable.Rows[0][0].ToString();
				}
				else
				{
					priceText = "150sI1";
				}
			}
			else
			{
				priceText = "150sI1";
			}
			// fss1 depends on which of the two lists hold the default value. Both default gives
			// "100s25", only color default gives "100s1I", only size default gives "150sI1", and
			// neither default keeps "2997". Example: ColorIdList "" with SizeIdList "3,4" becomes
			// the default color and gives "100s1I".
			string fss1 = "2997";
			// Blank or whitespace-only lists are replaced first, so the comparisons below treat
			// them the same as an explicit default.
			if (insertP.ColorIdList.ToString().Trim() == "")
			{
				insertP.ColorIdList = "150sI1";
			}
			if (insertP.SizeIdList.ToString().Trim() == "")
			{
				insertP.SizeIdList = "150sI1";
			}
			if (object.Equals(insertP.ColorIdList, "150sI1"))
			{
				if (object.Equals(insertP.SizeIdList, "150sI1"))
				{
					fss1 = "100s25";
				}
				else
				{
					fss1 = "100s1I";
				}
			}
			else
			{
				if (object.Equals(insertP.SizeIdList, "150sI1"))
				{
					fss1 = "150sI1";
				}
			}
			// The dictionary keys are the names passed with "pub_goodsInfo" to sql_table_fzpu.
			// Many entries are fixed values rather than request data.
			parameters["FMainId"] = insertP.Parid;
			parameters["FMainCode"] = "100sFj";
			parameters["FMainName"] = insertP.FullName;
			parameters["FMainProName"] = insertP.NamePy;
			parameters["FPriceMode"] = insertP.UserCode;
			parameters["FTypeID"] = insertP.Standard;
			parameters["FMainModel"] = insertP.Type;
			parameters["FMainUnit"] = insertP.Area;
			parameters["FMainUnitID"] = insertP.Unit1;
			parameters["FUnitID1"] = insertP.Unit2;
			parameters["FDefaultUnitID"] = "150sI1";
			parameters["FUnitRate3"] = insertP.UnitRate3;
			parameters["FMainSalePrice"] = insertP.SalePrice1;
			parameters["FMainSalePrice2"] = insertP.SalePrice2;
			parameters["FMainSalePrice3"] = insertP.SalePrice3;
			parameters["FMainSalePrice4"] = insertP.SalePrice4;
			// When RetailPrice is empty, both this entry and FMainPurPrice get "2997". Otherwise
			// FMainPurPrice takes LowSalePrice.
			parameters["FMainOrgPrice"] = (insertP.RetailPrice == "" ? "2997" : insertP.RetailPrice);
			parameters["FMainPurPrice"] = (insertP.RetailPrice == "" ? "2997" : insertP.LowSalePrice);
			parameters["FFlag"] = "150sI1";
			parameters["FCheckMan"] = "150sI1";
			parameters["FRemark"] = "2997";
			parameters["FMainDesc"] = insertP.Comment;
			parameters["FMainNamePy"] = insertP.NamePy;
			parameters["FMainBarCode"] = insertP.Barcode;
			parameters["FMultiSitType"] = insertP.Sizegroupid;
			parameters["FIsMultiUnit"] = "150sI1";
			parameters["FDefaultColor"] = "2997";
			parameters["FPriceText"] = priceText;
			parameters["FColorIDList"] = fss1;
			parameters["FSizeIDList"] = "";
			parameters["FBarCodeCheck"] = "";
			parameters["FSplRateCheck"] = "";
			parameters["FIsPrintTag"] = "";
			parameters["FBarCodeRule"] = "";
			parameters["FColorCheck"] = "";
			parameters["FSizeCheck"] = "";
			parameters["FGetPrinter"] = "150sI1";
			parameters["FBKbarccode"] = "150sI1";
			parameters["FIsNoColor"] = "150sI1";
			parameters["FDealScan"] = "150sI1";
			parameters["FMainOrgKPrice"] = "";
			parameters["FCalColor"] = "100s1";
			parameters["FcolorList"] = insertP.ColorIdList;
			parameters["FSizeList"] = insertP.SizeIdList;
			parameters["Fspare1"] = "2997";
			parameters["Fspare2"] = "2997";
			parameters["Fspare3"] = "2997";
			parameters["Fspare4"] = "2997";
			// The entry time is passed as a string with millisecond precision.
			parameters["FEntryTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
			parameters["FTypeID1"] = insertP.BTypeID;
			parameters["FCalCost"] = "100s25";
			parameters["Fext01"] = "";
			parameters["Fext02"] = "";
			parameters["Fext03"] = "";
			parameters["Fext04"] = "";
			parameters["Fext05"] = "";
			parameters["Fext06"] = "2997";
			parameters["Fext07"] = "150sI1";
			parameters["Fext08"] = "150sI1";
			parameters["Fext09"] = "150sI1";
			parameters["Fext10"] = "150sI1";
			parameters["Fext11"] = "";
			parameters["Fext12"] = "";
			parameters["Fext13"] = "";
			parameters["Fext14"] = "";
			parameters["Fext15"] = "";
			parameters["Fext16"] = "";
			parameters["Fext17"] = "";
			parameters["Fext18"] = "";
			// This call is outside any try, so a failure here reaches the caller and none of the
			// later steps run.
			goodsTable = SQLDBManger.getDbHelper(DbName).sql_table_fzpu("pub_goodsInfo", goodsTable, parameters).Copy();
			string result = "";
			// The record is matched on both user code and full name. The first column of the
			// matched row is the key reused by every write below.
			string sql = "select * from FZIC_SECRITY where FCode ='" + EscapeSql(insertP.UserCode) + "' and FName='" + EscapeSql(insertP.FullName) + "'";
			DataTable securityTable = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
			// The follow-up writes run only when exactly one row matches. Zero or several matches
			// fall through to the final return.
			if (securityTable.Rows.Count == 1)
			{
				// When a style row already has the key as its Barcode or Fid, the style insert is
				// skipped. The color, size, price and image steps still run.
				string styleCountSql = "select count(*) from wl_styleInfo where Barcode='" + securityTable.Rows[0][0].ToString() + "' or Fid='" + securityTable.Rows[0][0].ToString() + "'";
				DataTable styleCountTable = SQLDBManger.getDbHelper(DbName).Query(styleCountSql).Tables[0];
				if (int.Parse(styleCountTable.Rows[0][0].ToString()) > 0)
				{
					result = "100s25";
				}
				else
				{
					try
					{
						// A fresh dictionary is built for wl_styleInfo_insert. Most of its fields
						// are fixed, and only the key, price text, barcode and the two lists come
						// from the request.
						parameters = new Dictionary<string, object>();
						parameters["FPriceText"] = priceText;
						parameters["FMainid"] = securityTable.Rows[0][0].ToString();
						parameters["FColorIDList"] = "2997";
						parameters["FMainBarCode"] = insertP.Barcode;
						parameters["FcolorList"] = (insertP.ColorIdList.ToString() == "" ? "150sI1" : insertP.ColorIdList.ToString());
						parameters["FSizeList"] = (insertP.SizeIdList == "" ? "150sI1" : insertP.SizeIdList.ToString());
						parameters["Fext11"] = "2997";
						parameters["Fext12"] = "2997";
						parameters["Fext13"] = "2997";
						parameters["Fext14"] = "2997";
						parameters["Fext15"] = "2997";
						parameters["Fext16"] = "2997";
						parameters["Fext17"] = "2997";
						parameters["Fext18"] = "2997";
						parameters["FUnitName2"] = "2997";
						parameters["FUnitID0"] = "2997";
						parameters["FUnitID"] = "2997";
						parameters["FUnitID1s"] = "2997";
						parameters["FUnitID2"] = "2997";
						parameters["FUnitRate"] = "2997";
						parameters["FSpec"] = "2997";
						parameters["FUnitRate2"] = "2997";
						parameters["FBarCodeRule"] = "";
						parameters["FSizeGrpCodelist"] = "";
						parameters["FSizeGrpIDlist"] = "2997";
						bool styleInserted = SQLDBManger.getDbHelper(DbName).sql_table_runfz("wl_styleInfo_insert", parameters);
					}
					catch
					{
					}
				}
				try
				{
					// Each comma-separated color id inserts one wl_colorSize_insert row with Ftype
					// 1, and a value without commas inserts a single row. Example: "3,7" inserts
					// two rows. Because blank lists were replaced earlier, a request with no
					// colors inserts the default value as one id. Split keeps empty items, so
					// "3,,7" also inserts an empty id.
					if (insertP.ColorIdList.Trim().Length > 0)
					{
						if (insertP.ColorIdList.Contains(","))
						{
							foreach (string colorId in insertP.ColorIdList.Split(new char[]
							{
								','
							}))
							{
								int rows = SQLDBManger.getDbHelper(DbName).ExecuteSql("insert into wl_colorSize_insert(Ftype,Fmainid,Fitemid)values(1,'" + securityTable.Rows[0][0].ToString() + "','" + EscapeSql(colorId) + "')");
							}
						}
						else
						{
							SQLDBManger.getDbHelper(DbName).ExecuteSql("insert into wl_colorSize_insert(Ftype,Fmainid,Fitemid)values(1,'" + securityTable.Rows[0][0].ToString() + "','" + EscapeSql(insertP.ColorIdList) + "')");
						}
					}
				}
				catch
				{
				}
				try
				{
					// Sizes follow the same pattern with Ftype 2.
					if (insertP.SizeIdList.Trim().Length > 0)
					{
						if (insertP.SizeIdList.Contains(","))
						{
							foreach (string sizeId in insertP.SizeIdList.Split(new char[]
							{
								','
							}))
							{
								int rows = SQLDBManger.getDbHelper(DbName).ExecuteSql("insert into wl_colorSize_insert(Ftype,Fmainid,Fitemid)values(2,'" + securityTable.Rows[0][0].ToString() + "','" + EscapeSql(sizeId) + "')");
							}
						}
						else
						{
							int rows = SQLDBManger.getDbHelper(DbName).ExecuteSql("insert into wl_colorSize_insert(Ftype,Fmainid,Fitemid)values(2,'" + securityTable.Rows[0][0].ToString() + "','" + EscapeSql(insertP.SizeIdList) + "')");
						}
					}
				}
				catch
				{
				}
				// Existing prices for the key are deleted first, so the inserts below replace the
				// old prices rather than add to them. Each non-empty price field then inserts one
				// row under its own Fprice code.
				parameters = new Dictionary<string, object>();
				parameters["FMainid"] = securityTable.Rows[0][0].ToString();
				bool pricesDeleted = SQLDBManger.getDbHelper(DbName).sql_table_runfz("wl_goodsPrice_delete", parameters);
				if (insertP.RetailPrice != "")
				{
					parameters = new Dictionary<string, object>();
					parameters["Fprice"] = "100s11";
					parameters["FmainID"] = securityTable.Rows[0][0].ToString();
					parameters["FPrice2"] = insertP.RetailPrice;
					bool priceInserted = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("wl_goodsPrice_insert", parameters);
				}
				if (insertP.SalePrice1 != "")
				{
					parameters = new Dictionary<string, object>();
					parameters["Fprice"] = "100sI7";
					parameters["FmainID"] = securityTable.Rows[0][0].ToString();
					parameters["FPrice2"] = insertP.SalePrice1;
					bool priceInserted = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("wl_goodsPrice_insert", parameters);
				}
				if (insertP.SalePrice2 != "")
				{
					parameters = new Dictionary<string, object>();
					parameters["Fprice"] = "100sI8";
					parameters["FmainID"] = securityTable.Rows[0][0].ToString();
					parameters["FPrice2"] = insertP.SalePrice2;
					bool priceInserted = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("wl_goodsPrice_insert", parameters);
				}
				if (insertP.SalePrice3 != "")
				{
					parameters = new Dictionary<string, object>();
					parameters["Fprice"] = "100sI9";
					parameters["FmainID"] = securityTable.Rows[0][0].ToString();
					parameters["FPrice2"] = insertP.SalePrice3;
					bool priceInserted = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("wl_goodsPrice_insert", parameters);
				}
				if (insertP.SalePrice4 != "")
				{
					parameters = new Dictionary<string, object>();
					parameters["Fprice"] = "100s1I";
					parameters["FmainID"] = securityTable.Rows[0][0].ToString();
					parameters["FPrice2"] = insertP.SalePrice4;
					bool priceInserted = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("wl_goodsPrice_insert", parameters);
				}
				if (insertP.SalePrice5 != "")
				{
					parameters = new Dictionary<string, object>();
					parameters["Fprice"] = "100sI5";
					parameters["FmainID"] = securityTable.Rows[0][0].ToString();
					parameters["FPrice2"] = insertP.SalePrice5;
					bool priceInserted = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("wl_goodsPrice_insert", parameters);
				}
				if (insertP.SalePrice6 != "")
				{
					parameters = new Dictionary<string, object>();
					parameters["Fprice"] = "100sI6";
					parameters["FmainID"] = securityTable.Rows[0][0].ToString();
					parameters["FPrice2"] = insertP.SalePrice6;
					bool priceInserted = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("wl_goodsPrice_insert", parameters);
				}
				if (insertP.BuyPrice1 != "")
				{
					parameters = new Dictionary<string, object>();
					parameters["Fprice"] = "100sI2";
					parameters["FmainID"] = securityTable.Rows[0][0].ToString();
					parameters["FPrice2"] = insertP.BuyPrice1;
					bool priceInserted = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("wl_goodsPrice_insert", parameters);
				}
				// The image is decoded from base64, saved to disk, read back and stored in
				// pub_goodsInfoPicinfo. A second, independent block then writes the raw bytes to
				// WL_ITEM_ORDER_ATTRIBUTE.
				if (insertP.Img != "")
				{
					try
					{
						byte[] imageBytes = global::System.Convert.FromBase64String(insertP.Img);
						global::System.IO.MemoryStream memoryStream = new global::System.IO.MemoryStream(imageBytes);
						global::System.Drawing.Bitmap bitmap = (global::System.Drawing.Bitmap)global::System.Drawing.Image.FromStream(memoryStream);
						// Directory.CreateDirectory also creates any missing parent folders.
						string imageFolder = global::System.Web.HttpRuntime.AppDomainAppPath + "\\images\\";
						if (!global::System.IO.Directory.Exists(imageFolder))
						{
							global::System.IO.DirectoryInfo directoryInfo = global::System.IO.Directory.CreateDirectory(imageFolder);
						}
						// The file name is FullName followed by UserCode. Example: "Shirt" and
						// "A01" give "ShirtA01.jpg". A name containing "..\" can resolve outside
						// the folder, which the check below rejects.
						string imagePath = global::System.Web.HttpRuntime.AppDomainAppPath + "\\images\\" + insertP.FullName + insertP.UserCode + ".jpg";
						string virtualPath = "\\images\\" + insertP.FullName + insertP.UserCode + ".jpg";
						string savePath = global::System.Web.HttpContext.Current.Server.MapPath(virtualPath);
						string saveFolder = global::System.Web.HttpContext.Current.Server.MapPath("\\images\\");
						// Both the application-path form and the MapPath form are checked. The
						// exception goes to the outer catch, which skips the picture-table write
						// but not the second block.
						if (!IsInsideFolder(imagePath, imageFolder) || !IsInsideFolder(savePath, saveFolder))
						{
							bitmap.Dispose();
							throw new ArgumentException("Invalid image file name.");
						}
						bitmap.Save(savePath);
						bitmap.Dispose();
						// The bytes stored in the table come from the saved file rather than the
						// decoded input. Closing the reader also closes the file stream.
						global::System.IO.FileStream fileStream = new global::System.IO.FileStream(imagePath, global::System.IO.FileMode.Open);
						byte[] picBytes = new byte[fileStream.Length];
						global::System.IO.BinaryReader binaryReader = new global::System.IO.BinaryReader(fileStream);
						picBytes = binaryReader.ReadBytes(global::System.Convert.ToInt32(fileStream.Length));
						binaryReader.Close();
						try
						{
							// A type-1 picture row that already exists for the key is updated;
							// otherwise a new row is inserted. Both statements pass the bytes as
							// @picContent through Writre.
							string picSql = "select count(*) from pub_goodsInfoPicinfo where Fid=" + securityTable.Rows[0][0].ToString() + " and FsmallBigType='" + 1 + "'";
							DataTable picCountTable = SQLDBManger.getDbHelper(DbName).Query(picSql).Tables[0];
							if (int.Parse(picCountTable.Rows[0][0].ToString()) > 0)
							{
								picSql = string.Concat(new object[]
								{
									"update pub_goodsInfoPicinfo set FGoodPic=@picContent where Fid=",
									securityTable.Rows[0][0].ToString(),
									" and FsmallBigType='",
									1,
									"'"
								});
							}
							else
							{
								picSql = string.Format("insert into pub_goodsInfoPicinfo(Fid,FGoodPic,FsmallBigType,FEntryTime)values({0},@picContent,{1},'{2}')", securityTable.Rows[0][0].ToString(), 1, DateTime.Now.ToString());
							}
							int rows = SQLDBManger.getDbHelper(DbName).Writre(picSql, picBytes);
						}
						catch
						{
						}
					}
					catch (Exception)
					{
					}
					// This block decodes the image again, so it still runs when saving or reading
					// the file failed above.
					try
					{
						byte[] imageBytes = global::System.Convert.FromBase64String(insertP.Img);
						global::System.Data.SqlClient.SqlParameter[] sqlParams = new global::System.Data.SqlClient.SqlParameter[]
						{
							new global::System.Data.SqlClient.SqlParameter("@Img", imageBytes)
						};
						// The statement only updates, so it changes nothing when no attribute row
						// with this id and table_id 1 exists.
						sql = "update WL_ITEM_ORDER_ATTRIBUTE set image=@Img where id=" + securityTable.Rows[0][0].ToString() + " and table_id=1";
						int rows = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql, sqlParams);
						sql = "select count(*) from WL_ITEM_ORDER_ATTRIBUTE where id=" + securityTable.Rows[0][0].ToString() + " and table_id=1 and id=" + securityTable.Rows[0][0].ToString() + " ";
						int countRows = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql.ToString());
					}
					catch
					{
					}
				}
				// The key is returned on this path even when the style insert was skipped.
				return securityTable.Rows[0][0].ToString();
			}
			// When the lookup did not return exactly one row, the first column of the first row is
			// returned, which requires at least one row.
			priceText = securityTable.Rows[0][0].ToString();
			return priceText;
		}
	}
}
