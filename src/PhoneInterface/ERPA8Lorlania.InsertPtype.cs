/*
 * Registers a product sent as JSON from a phone client in the ERP database, then attaches up to
 * three units and any images to the product row that results. InsertPtype first writes a
 * column-value map through the helper's sql_table_erp for "PType". It then reads the new row's
 * InterID back from t_Item by code and name, and that id links every later unit and picture
 * statement. Image bytes are decoded, saved under the site's NewPSpec folder and read back from
 * disk. The bytes are then stored in t_personnel and t_EmpItemServiceLevel. IsInsideFolder gates
 * each image write so that it can only land under that folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Support;

namespace DBUtility.PhoneInterface
{
	public partial class ERPA8Lorlania : BasePhoneInterface
	{
		/// <summary>
		/// Returns the InterID of the matched t_Item row as a string, or "" when no row matches
		/// code and name; in that case no unit or image work is done.
		/// </summary>
		public override string InsertPtype(string DbName, string BelratorValue)
		{
			var tranid = "";
			var dic = new Dictionary<string, object>();
			var dt = new DataTable();
			// BelratorValue must be JSON for Model.JsonClass.InsertP; every later step reads its
			// fields through jindan.
			var jindan = (Model.JsonClass.InsertP)Newtonsoft.Json.JsonConvert.DeserializeObject(BelratorValue, typeof(Model.JsonClass.InsertP));

			// Keys are column names for the "PType" insert. Fields the phone does not send get
			// fixed defaults here: status "99", unit "KG", exchange rates "1" and zero quantities.
			var value = new Dictionary<string, object>();
			value.Add("isColor", "");
			value.Add("isBarcode", "");
			value.Add("isBinding", "");
			value.Add("isClothes", "");
			value.Add("StatusId", "99");
			value.Add("Pid", jindan.Parid);
			value.Add("PCode", jindan.UserCode);
			value.Add("PName", jindan.FullName);
			value.Add("NamePy", jindan.NamePy);
			value.Add("FullName", jindan.FullName);
			value.Add("Standard", jindan.Standard);
			value.Add("Knd", jindan.Type);
			value.Add("Area_BC", jindan.Area);
			value.Add("UnitId", "KG");
			value.Add("ExchRate", "1");
			value.Add("ExchRate2", "1");
			value.Add("ExchRate3", "1");
			value.Add("OrderPoint", "0");
			value.Add("Comment", jindan.Comment);
			value.Add("MaxQty", "0");
			value.Add("MinQty", "0");
			value.Add("Barcode", jindan.Barcode);
			value.Add("DiscRate", "0");
			value.Add("PDNoTxRate", "0");
			value.Add("PDTxRate", "0");
			value.Add("PurPrice", "");
			// Purchase prices fill PurPrice2–7 and sale, retail, top and low prices fill
			// PurPrice8–20, so PurPrice1 ("PurPrice") is left blank.
			value.Add("PurPrice2", jindan.BuyPrice1);
			value.Add("PurPrice3", jindan.BuyPrice2);
			value.Add("PurPrice4", jindan.BuyPrice3);
			value.Add("PurPrice5", jindan.BuyPrice4);
			value.Add("PurPrice6", jindan.BuyPrice5);
			value.Add("PurPrice7", jindan.TopBuyPrice);
			value.Add("PurPrice8", jindan.SalePrice1);
			value.Add("PurPrice9", jindan.SalePrice2);
			value.Add("PurPrice10", jindan.SalePrice3);
			value.Add("PurPrice11", jindan.SalePrice4);
			value.Add("PurPrice12", jindan.SalePrice5);
			value.Add("PurPrice13", jindan.SalePrice6);
			value.Add("PurPrice14", jindan.SalePrice7);
			value.Add("PurPrice15", jindan.SalePrice8);
			value.Add("PurPrice16", jindan.SalePrice9);
			value.Add("PurPrice17", jindan.SalePrice10);
			value.Add("PurPrice18", jindan.RetailPrice);
			value.Add("PurPrice19", jindan.TopSalePrice);
			value.Add("PurPrice20", jindan.LowSalePrice);
			value.Add("RptPrice1", "");
			value.Add("RptPrice2", "");
			value.Add("Picture1", "");
			value.Add("Picture2", "");
			value.Add("StorageAddressId", "");
			value.Add("PType", "0");
			// Some keys and default values come from StringTable lookups and are used as returned.
			value.Add(StringTable.GetString2(1291723), StringTable.GetString2(2997));
			value.Add(StringTable.GetString2(1291736), "");
			value.Add(StringTable.GetString2(1291755), StringTable.GetString2(2997));
			// A null brand id is stored as "" rather than null.
			value.Add("BrandId", jindan.BTypeID != null ? jindan.BTypeID : "");
			value.Add("SalesMode", "0");
			value.Add(StringTable.GetString2(1291798), StringTable.GetString2(2997));
			value.Add(StringTable.GetString2(1291813), StringTable.GetString2(2997));
			value.Add(StringTable.GetString2(1291830), jindan.Type);
			value.Add("Culture", "1");
			value.Add("Collar", "1");
			value.Add("Sleeve", "1");
			value.Add("DateType", "1");
			value.Add("BatchNum", "0");
			value.Add(StringTable.GetString2(1291974), "");
			value.Add(StringTable.GetString2(1292001), StringTable.GetString2(2997));
			value.Add("IoType", "0");

			// The helper receives the table name, an empty DataTable and the value map, and the
			// returned table is copied into dt.
			dt = (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName)).sql_table_erp("PType", dt, value).Copy();
			// The product is found again by code plus name, so two products sharing both would
			// make this pick whichever row comes first.
			string sql = "select InterID from t_Item where Number='" + EscapeSqlLiteral(jindan.UserCode) + "' and name='" + EscapeSqlLiteral(jindan.FullName) + "'";
			DataTable dt1;
			dt1 = (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName)).Query(sql).Tables[0];

			if (dt1.Rows.Count > 0)
			{
				tranid = dt1.Rows[0][0].ToString();


				// sql1 collects the unit statements for the product, which run together in one
				// ExecuteSql call after all three units are handled.
				string sql1 = "";
				// Unit1 is looked up by name in the unit table. If it is found, its FItemID goes
				// into both a product update (sql3) and the first unit statement (sql1).
				if (jindan.Unit1 != "")
				{
					string sql2 = StringTable.GetString2(1287996) + EscapeSqlLiteral(jindan.Unit1) + StringTable.GetString2(16329);
					DataTable dt2 = (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName)).Query(sql2).Tables[0];
					if (dt2.Rows.Count > 0)
					{
						// The same FItemID is spliced in five times, and the row is targeted by
						// code and name rather than by tranid.
						string sql3 = StringTable.GetString2(1292200) + dt2.Rows[0]["FItemID"].ToString() + StringTable.GetString2(1292261) + dt2.Rows[0]["FItemID"].ToString() + StringTable.GetString2(1292288) + dt2.Rows[0]["FItemID"].ToString() + StringTable.GetString2(1292319) + dt2.Rows[0]["FItemID"].ToString() + StringTable.GetString2(1292346) + dt2.Rows[0]["FItemID"].ToString() + StringTable.GetString2(1292375) + EscapeSqlLiteral(jindan.UserCode) + "' and name='" + EscapeSqlLiteral(jindan.FullName) + StringTable.GetString2(151433);
						int reg = (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName)).ExecuteSql(sql3);


						sql1 = StringTable.GetString2(1288089) + tranid + StringTable.GetString2(5383) + (dt2.Rows[0]["FItemID"]).ToString() + StringTable.GetString2(1287831);
					}
					else
					{
						// Unit1 is not in the table yet, so it is inserted first (its name is used
						// twice) and then queried again to obtain its new FItemID.
						string sql4 = StringTable.GetString2(1287858) + EscapeSqlLiteral(jindan.Unit1) + StringTable.GetString2(13943) + EscapeSqlLiteral(jindan.Unit1) + StringTable.GetString2(1287983);
						int reg1 = (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName)).ExecuteSql(sql4);


						sql2 = StringTable.GetString2(1287996) + EscapeSqlLiteral(jindan.Unit1) + StringTable.GetString2(16329);
						dt2 = (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName)).Query(sql2).Tables[0];
						if (dt2.Rows.Count > 0)
						{
							// If the re-query still finds nothing, sql1 stays "" and the product
							// update is skipped.
							sql1 = StringTable.GetString2(1288089) + tranid + StringTable.GetString2(5383) + (dt2.Rows[0]["FItemID"]).ToString() + StringTable.GetString2(1287831);



							// This update has two more FItemID slots than the one run when the
							// unit already existed.
							string sql3 = StringTable.GetString2(1292200) + dt2.Rows[0]["FItemID"].ToString() + StringTable.GetString2(1292261) + dt2.Rows[0]["FItemID"].ToString() + StringTable.GetString2(1292288) + dt2.Rows[0]["FItemID"].ToString() + StringTable.GetString2(1292319) + dt2.Rows[0]["FItemID"].ToString() + StringTable.GetString2(1292346) + dt2.Rows[0]["FItemID"].ToString() + StringTable.GetString2(1292416) + dt2.Rows[0]["FItemID"].ToString() + StringTable.GetString2(1292455) + EscapeSqlLiteral(jindan.UserCode) + "' and name='" + EscapeSqlLiteral(jindan.FullName) + StringTable.GetString2(151433);
							int reg = (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName)).ExecuteSql(sql3);
						}
					}
				}
				//单位2
				if (jindan.Unit2 != "")
				{
					// An empty conversion rate is set to "1" on jindan itself, so the second unit
					// counts as equal to the base unit.
					if (jindan.UnitRate2 == "")
					{
						jindan.UnitRate2 = "1";
					}
					string sql2 = StringTable.GetString2(1287996) + EscapeSqlLiteral(jindan.Unit2) + StringTable.GetString2(16329);
					DataTable dt2 = (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName)).Query(sql2).Tables[0];
					if (dt2.Rows.Count > 0)
					{
						// Appends to sql1 rather than replacing it, so the Unit1 statement is kept
						// and the rate goes into this one.
						string sql3 = sql1 + StringTable.GetString2(1288089) + tranid + StringTable.GetString2(5383) + (dt2.Rows[0]["FItemID"]).ToString() + StringTable.GetString2(1288275) + EscapeSqlLiteral(jindan.UnitRate2) + StringTable.GetString2(1288282);

						sql1 = sql3;
					}
					else
					{
						// Same create-then-reload path as for Unit1, but only sql1 is extended and
						// no product update is issued.
						string sql4 = StringTable.GetString2(1287858) + EscapeSqlLiteral(jindan.Unit2) + StringTable.GetString2(13943) + EscapeSqlLiteral(jindan.Unit2) + StringTable.GetString2(1287983);
						int reg1 = (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName)).ExecuteSql(sql4);


						string sql5 = StringTable.GetString2(1287996) + EscapeSqlLiteral(jindan.Unit2) + StringTable.GetString2(16329);
						DataTable dt3 = (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName)).Query(sql5).Tables[0];
						if (dt3.Rows.Count > 0)
						{
							string sql3 = sql1 + StringTable.GetString2(1288089) + tranid + StringTable.GetString2(5383) + (dt3.Rows[0]["FItemID"]).ToString() + StringTable.GetString2(1288275) + EscapeSqlLiteral(jindan.UnitRate2) + StringTable.GetString2(1288282);

							sql1 = sql3;
						}
					}
				}
				//单位3
				if (jindan.Unit3 != "")
				{
					// Unit3 follows the same steps as Unit2, with UnitRate3 defaulting to "1".
					if (jindan.UnitRate3 == "")
					{
						jindan.UnitRate3 = "1";
					}
					string sql2 = StringTable.GetString2(1287996) + EscapeSqlLiteral(jindan.Unit3) + StringTable.GetString2(16329);
					DataTable dt2 = (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName)).Query(sql2).Tables[0];
					if (dt2.Rows.Count > 0)
					{
						string sql3 = sql1 + StringTable.GetString2(1288089) + tranid + StringTable.GetString2(5383) + (dt2.Rows[0]["FItemID"]).ToString() + StringTable.GetString2(1288275) + EscapeSqlLiteral(jindan.UnitRate3) + StringTable.GetString2(1288282);

						sql1 = sql3;
					}
					else
					{
						string sql4 = StringTable.GetString2(1287858) + EscapeSqlLiteral(jindan.Unit3) + StringTable.GetString2(13943) + EscapeSqlLiteral(jindan.Unit3) + StringTable.GetString2(1287983);
						int reg1 = (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName)).ExecuteSql(sql4);


						string sql5 = StringTable.GetString2(1287996) + EscapeSqlLiteral(jindan.Unit3) + StringTable.GetString2(16329);
						DataTable dt3 = (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName)).Query(sql5).Tables[0];
						if (dt3.Rows.Count > 0)
						{
							string sql3 = sql1 + StringTable.GetString2(1288089) + tranid + StringTable.GetString2(5383) + (dt3.Rows[0]["FItemID"]).ToString() + StringTable.GetString2(1288275) + EscapeSqlLiteral(jindan.UnitRate3) + StringTable.GetString2(1288282);

							sql1 = sql3;
						}
					}
				}

				// Runs the collected statements in one call, in the order Unit1, Unit2, Unit3. If
				// every unit was empty or unresolved, sql1 is "".
				int rint = (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName)).ExecuteSql(sql1);

				var dt4 = new DataTable();
				// Each image row needs a "base64" column, and rows whose value trims to empty are
				// skipped.
				dt4 = ToDataTable(jindan.ImageList);
				var im = dt4.Rows.Count;
				// Tabs, newlines, carriage returns and spaces are stripped from the name so it can
				// be used in a file name. For example, "Red Tea" becomes "RedTea".
				var pName = jindan.FullName;
				pName = pName.Replace("\t", "");
				pName = pName.Replace("\n", "");
				pName = pName.Replace("\r", "");
				pName = pName.Replace(" ", "");
				pName = pName.Replace("\r\n", "");
				pName = pName.Replace("\r\n", "_");
				pName = pName.Replace("\r_\n", "_");
				pName = pName.Replace("\r_\n", "_");
				pName = pName.Replace("\r_\n", "_");
				pName = pName.Replace("\r_\n", "_");
				for (var i = 0; i < dt4.Rows.Count; i++)
				{
					if (!string.IsNullOrEmpty(dt4.Rows[i]["base64"].ToString().Trim()))
					{
						// FromBase64String throws on text that is not valid base64, and this call
						// is outside the try blocks below.
						byte[] imgBytesIn = Convert.FromBase64String(dt4.Rows[i]["base64"].ToString().Trim());
						System.IO.MemoryStream stream = new System.IO.MemoryStream(imgBytesIn);
						System.Drawing.Bitmap bitmap = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(stream);
						// The NewPSpec folder under the application root is created the first time
						// an image is saved.
						string address = System.Web.HttpRuntime.AppDomainAppPath + "NewPSpec";
						if (!System.IO.Directory.Exists(address))
						{
							System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(address);
						}
						// The file name is the cleaned name, then the code, then a 1-based index.
						// For example, "RedTea", "A01" and i = 0 give "RedTeaA011.jpg". The same
						// path is built in two forms: physical and app-relative.
						var fileName = System.Web.HttpRuntime.AppDomainAppPath + "NewPSpec/" + pName + jindan.UserCode + (i + 1) + ".jpg";
						var fileName1 = "~/NewPSpec/" + pName + jindan.UserCode + (i + 1) + ".jpg";
						var mappedFileName = System.Web.HttpContext.Current.Server.MapPath(fileName1);
						// Both forms must resolve inside NewPSpec. A name containing "..\" fails
						// this check, so that image is disposed and skipped.
						if (!IsInsideFolder(fileName, address) || !IsInsideFolder(mappedFileName, address))
						{
							bitmap.Dispose();
							stream.Dispose();
							continue;
						}
						// Saves to the mapped path, then reads the file back through the physical
						// path, so both must point at the same file.
						bitmap.Save(mappedFileName);
						bitmap.Dispose();

						// The saved file's whole content becomes the byte array passed as
						// @FPicture to both tables below.
						System.IO.FileStream pReadStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open);

						byte[] array = new byte[(int)pReadStream.Length];
						System.IO.BinaryReader r = new System.IO.BinaryReader(pReadStream);
						array = r.ReadBytes(Convert.ToInt32(pReadStream.Length));
						r.Close();

						try
						{
							// The t_personnel row is matched by tranid plus a per-image value from
							// the same image row.
							var sqlp = "select fid from t_personnel where Fhelpcode='" + tranid + StringTable.GetString2(1288534) + EscapeSqlLiteral(dt4.Rows[i][StringTable.GetString2(1288376)].ToString()) + StringTable.GetString2(4510);
							var dts = (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName)).Query(sqlp).Tables[0];
							if (dts.Rows.Count > 0)
							{
								sqlp = "update t_personnel set FPicture=@FPicture where Fhelpcode='" + tranid + StringTable.GetString2(1288696) + EscapeSqlLiteral(dt4.Rows[i][StringTable.GetString2(1288376)].ToString()) + StringTable.GetString2(4510);
							}
							else
							{
								// No existing row, so a new one is inserted for this product,
								// numbered by its row flag and stamped with the current time.
								sqlp = string.Format(StringTable.GetString2(1288731), tranid, EscapeSqlLiteral(dt4.Rows[i][StringTable.GetString2(1288376)].ToString()), DateTime.Now.ToString());
							}
							// Writre receives the SQL and the image bytes. Any exception from this
							// block is caught, so the second table and the remaining images are
							// still processed.
							var output = (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName)).Writre(sqlp, array);
						}
						catch { }

						try
						{
							// An existing t_EmpItemServiceLevel row is updated by its stored
							// FPicPath; otherwise a new one is inserted.
							var sqlp = "select FItemServiceLevelID, FPicPath from t_EmpItemServiceLevel where Fhelpcode='" + tranid + StringTable.GetString2(1289119) + EscapeSqlLiteral(dt4.Rows[i][StringTable.GetString2(1288376)].ToString().Trim());
							var dts = (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName)).Query(sqlp).Tables[0];
							if (dts.Rows.Count > 0)
							{
								sqlp = "update t_EmpItemServiceLevel set FPicture=@FPicture where Fhelpcode='" + tranid + "' and FPicPath='" + EscapeSqlLiteral(dts.Rows[0]["FPicPath"].ToString().Trim()) + "' ";
							}
							else
							{
								// The new row gets a generated file name, the byte count, and a
								// name made of the product name plus a timestamp in which each
								// dash, colon and space becomes '0'.
								sqlp = string.Format(StringTable.GetString2(1292504), tranid, GenerateId() + ".jpg", array.Length, EscapeSqlLiteral(jindan.FullName) + DateTime.Now.ToString(StringTable.GetString2(21939)).Replace('-', '0').Replace(':', '0').Replace(' ', '0') + ".jpg");
							}
							var output = (DBUtility.DBManager.SQLDBManger.getDbHelper(DbName)).Writre(sqlp, array);
						}
						catch { }
					}
				}
			}
			// tranid stays "" unless the t_Item lookup succeeded, so callers can test for "" to
			// detect that nothing was linked.
			return tranid;
		}

		/// <summary>
		/// Returns true only when path resolves to a location below folder, compared without regard
		/// to case.
		/// </summary>
		private static bool IsInsideFolder(string path, string folder)
		{
			// Normalises the folder to end in exactly one separator, so "C:\app\NewPSpecX\a.jpg"
			// does not match "C:\app\NewPSpec".
			var fullFolder = System.IO.Path.GetFullPath(folder).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
			// GetFullPath resolves "..", so "C:\app\NewPSpec\..\x.jpg" becomes "C:\app\x.jpg" and
			// fails the check.
			var fullPath = System.IO.Path.GetFullPath(path);
			return fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
		}
	}
}
