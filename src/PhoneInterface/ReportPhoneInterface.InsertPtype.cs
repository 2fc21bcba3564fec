using System;
using System.Collections.Generic;

using System.Data;

using DBUtility.DBManager;
namespace DBUtility.PhoneInterface
{
	internal partial class ReportPhoneInterface : BasePhoneInterface
	{
		private static bool IsInsideFolder(string path, string folder)
		{
			string fullPath = global::System.IO.Path.GetFullPath(path);
			string root = global::System.IO.Path.GetFullPath(folder).TrimEnd('\\', '/') + global::System.IO.Path.DirectorySeparatorChar;
			return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}

		public override string InsertPtype(string DbName, string BelratorValue)
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			DataTable dataTable = new DataTable();
			Model.JsonClass.InsertP insertP = (Model.JsonClass.InsertP)global::Newtonsoft.Json.JsonConvert.DeserializeObject(BelratorValue, typeof(Model.JsonClass.InsertP));
			try
			{
				if (insertP.UserCode.ToString() != "")
				{
					string text = "select count(*) as codeCount from FZIC_SECRITY where FCode ='" + EscapeSql(insertP.UserCode.ToString()) + "'";
					DataTable dataTable2 = SQLDBManger.getDbHelper(DbName).Query(text).Tables[0];
					bool flag = int.Parse(dataTable2.Rows[0][0].ToString()) > 0;
					if (flag)
					{
						return "100sI3";
					}
				}
				if (insertP.Barcode.ToString() != "")
				{
					string text2 = "select count(*) from wl_styleInfo where Barcode='" + EscapeSql(insertP.Barcode) + "'";
					DataTable dataTable3 = SQLDBManger.getDbHelper(DbName).Query(text2).Tables[0];
					bool flag3 = int.Parse(dataTable3.Rows[0][0].ToString()) > 0;
					if (flag3)
					{
						return "100s25";
					}
				}
			}
			catch
			{
			}
			string text3 = "";
			string text4 = "";
			bool flag5 = object.Equals(insertP.BarPlan, "150sI1");
			if (flag5)
			{
				text4 = "100sI5";
			}
			else
			{
				bool flag6 = object.Equals(insertP.BarPlan, "100s1I");
				if (flag6)
				{
					text4 = "100s11";
				}
				else
				{
					bool flag7 = object.Equals(insertP.BarPlan, "100s25");
					if (flag7)
					{
						text4 = "100sI6";
					}
				}
			}
			DataTable dataTable4 = SQLDBManger.getDbHelper(DbName).Query(" select Fid   from FZIC_INSERT  left join fzrk_mainbarcode on code01=FID where Checked=0  And isMainbarCode=1 and location ='0'" + (text4 == "" ? "" : " and " + text4) + " ").Tables[0];
			bool flag8 = dataTable4.Rows.Count > 0;
			if (flag8)
			{
				bool flag9 = dataTable4.Rows[0][0].ToString() != "";
				if (flag9)
				{
					text3 = dataTable4.Rows[0][0].ToString();
				}
				else
				{
					text3 = "150sI1";
				}
			}
			else
			{
				text3 = "150sI1";
			}
			string fss1 = "2997";
			bool flag10 = insertP.ColorIdList.ToString().Trim() == "";
			if (flag10)
			{
				insertP.ColorIdList = "150sI1";
			}
			bool flag11 = insertP.SizeIdList.ToString().Trim() == "";
			if (flag11)
			{
				insertP.SizeIdList = "150sI1";
			}
			bool flag12 = object.Equals(insertP.ColorIdList, "150sI1");
			if (flag12)
			{
				bool flag13 = object.Equals(insertP.SizeIdList, "150sI1");
				if (flag13)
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
				bool flag14 = object.Equals(insertP.SizeIdList, "150sI1");
				if (flag14)
				{
					fss1 = "150sI1";
				}
			}
			dictionary["FMainId"] = insertP.Parid;
			dictionary["FMainCode"] = "100sFj";
			dictionary["FMainName"] = insertP.FullName;
			dictionary["FMainProName"] = insertP.NamePy;
			dictionary["FPriceMode"] = insertP.UserCode;
			dictionary["FTypeID"] = insertP.Standard;
			dictionary["FMainModel"] = insertP.Type;
			dictionary["FMainUnit"] = insertP.Area;
			dictionary["FMainUnitID"] = insertP.Unit1;
			dictionary["FUnitID1"] = insertP.Unit2;
			dictionary["FDefaultUnitID"] = "150sI1";
			dictionary["FUnitRate3"] = insertP.UnitRate3;
			dictionary["FMainSalePrice"] = insertP.SalePrice1;
			dictionary["FMainSalePrice2"] = insertP.SalePrice2;
			dictionary["FMainSalePrice3"] = insertP.SalePrice3;
			dictionary["FMainSalePrice4"] = insertP.SalePrice4;
			dictionary["FMainOrgPrice"] = (insertP.RetailPrice == "" ? "2997" : insertP.RetailPrice);
			dictionary["FMainPurPrice"] = (insertP.RetailPrice == "" ? "2997" : insertP.LowSalePrice);
			dictionary["FFlag"] = "150sI1";
			dictionary["FCheckMan"] = "150sI1";
			dictionary["FRemark"] = "2997";
			dictionary["FMainDesc"] = insertP.Comment;
			dictionary["FMainNamePy"] = insertP.NamePy;
			dictionary["FMainBarCode"] = insertP.Barcode;
			dictionary["FMultiSitType"] = insertP.Sizegroupid;
			dictionary["FIsMultiUnit"] = "150sI1";
			dictionary["FDefaultColor"] = "2997";
			dictionary["FPriceText"] = text3;
			dictionary["FColorIDList"] = fss1;
			dictionary["FSizeIDList"] = "";
			dictionary["FBarCodeCheck"] = "";
			dictionary["FSplRateCheck"] = "";
			dictionary["FIsPrintTag"] = "";
			dictionary["FBarCodeRule"] = "";
			dictionary["FColorCheck"] = "";
			dictionary["FSizeCheck"] = "";
			dictionary["FGetPrinter"] = "150sI1";
			dictionary["FBKbarccode"] = "150sI1";
			dictionary["FIsNoColor"] = "150sI1";
			dictionary["FDealScan"] = "150sI1";
			dictionary["FMainOrgKPrice"] = "";
			dictionary["FCalColor"] = "100s1";
			dictionary["FcolorList"] = insertP.ColorIdList;
			dictionary["FSizeList"] = insertP.SizeIdList;
			dictionary["Fspare1"] = "2997";
			dictionary["Fspare2"] = "2997";
			dictionary["Fspare3"] = "2997";
			dictionary["Fspare4"] = "2997";
			dictionary["FEntryTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
			dictionary["FTypeID1"] = insertP.BTypeID;
			dictionary["FCalCost"] = "100s25";
			dictionary["Fext01"] = "";
			dictionary["Fext02"] = "";
			dictionary["Fext03"] = "";
			dictionary["Fext04"] = "";
			dictionary["Fext05"] = "";
			dictionary["Fext06"] = "2997";
			dictionary["Fext07"] = "150sI1";
			dictionary["Fext08"] = "150sI1";
			dictionary["Fext09"] = "150sI1";
			dictionary["Fext10"] = "150sI1";
			dictionary["Fext11"] = "";
			dictionary["Fext12"] = "";
			dictionary["Fext13"] = "";
			dictionary["Fext14"] = "";
			dictionary["Fext15"] = "";
			dictionary["Fext16"] = "";
			dictionary["Fext17"] = "";
			dictionary["Fext18"] = "";
			dataTable = SQLDBManger.getDbHelper(DbName).sql_table_fzpu("pub_goodsInfo", dataTable, dictionary).Copy();
			string text5 = "";
			string text6 = "select * from FZIC_SECRITY where FCode ='" + EscapeSql(insertP.UserCode) + "' and FName='" + EscapeSql(insertP.FullName) + "'";
			DataTable dataTable5 = SQLDBManger.getDbHelper(DbName).Query(text6).Tables[0];
			bool flag15 = dataTable5.Rows.Count == 1;
			if (flag15)
			{
				string text7 = "select count(*) from wl_styleInfo where Barcode='" + dataTable5.Rows[0][0].ToString() + "' or Fid='" + dataTable5.Rows[0][0].ToString() + "'";
				DataTable dataTable6 = SQLDBManger.getDbHelper(DbName).Query(text7).Tables[0];
				bool flag16 = int.Parse(dataTable6.Rows[0][0].ToString()) > 0;
				if (flag16)
				{
					text5 = "100s25";
				}
				else
				{
					try
					{
						dictionary = new Dictionary<string, object>();
						dictionary["FPriceText"] = text3;
						dictionary["FMainid"] = dataTable5.Rows[0][0].ToString();
						dictionary["FColorIDList"] = "2997";
						dictionary["FMainBarCode"] = insertP.Barcode;
						dictionary["FcolorList"] = (insertP.ColorIdList.ToString() == "" ? "150sI1" : insertP.ColorIdList.ToString());
						dictionary["FSizeList"] = (insertP.SizeIdList == "" ? "150sI1" : insertP.SizeIdList.ToString());
						dictionary["Fext11"] = "2997";
						dictionary["Fext12"] = "2997";
						dictionary["Fext13"] = "2997";
						dictionary["Fext14"] = "2997";
						dictionary["Fext15"] = "2997";
						dictionary["Fext16"] = "2997";
						dictionary["Fext17"] = "2997";
						dictionary["Fext18"] = "2997";
						dictionary["FUnitName2"] = "2997";
						dictionary["FUnitID0"] = "2997";
						dictionary["FUnitID"] = "2997";
						dictionary["FUnitID1s"] = "2997";
						dictionary["FUnitID2"] = "2997";
						dictionary["FUnitRate"] = "2997";
						dictionary["FSpec"] = "2997";
						dictionary["FUnitRate2"] = "2997";
						dictionary["FBarCodeRule"] = "";
						dictionary["FSizeGrpCodelist"] = "";
						dictionary["FSizeGrpIDlist"] = "2997";
						bool flag17 = SQLDBManger.getDbHelper(DbName).sql_table_runfz("wl_styleInfo_insert", dictionary);
					}
					catch
					{
					}
				}
				try
				{
					bool flag18 = insertP.ColorIdList.Trim().Length > 0;
					if (flag18)
					{
						bool flag19 = insertP.ColorIdList.Contains(",");
						if (flag19)
						{
							foreach (string text8 in insertP.ColorIdList.Split(new char[]
							{
								','
							}))
							{
								int num = SQLDBManger.getDbHelper(DbName).ExecuteSql("insert into wl_colorSize_insert(Ftype,Fmainid,Fitemid)values(1,'" + dataTable5.Rows[0][0].ToString() + "','" + EscapeSql(text8) + "')");
							}
						}
						else
						{
							SQLDBManger.getDbHelper(DbName).ExecuteSql("insert into wl_colorSize_insert(Ftype,Fmainid,Fitemid)values(1,'" + dataTable5.Rows[0][0].ToString() + "','" + EscapeSql(insertP.ColorIdList) + "')");
						}
					}
				}
				catch
				{
				}
				try
				{
					bool flag20 = insertP.SizeIdList.Trim().Length > 0;
					if (flag20)
					{
						bool flag21 = insertP.SizeIdList.Contains(",");
						if (flag21)
						{
							foreach (string text9 in insertP.SizeIdList.Split(new char[]
							{
								','
							}))
							{
								int num2 = SQLDBManger.getDbHelper(DbName).ExecuteSql("insert into wl_colorSize_insert(Ftype,Fmainid,Fitemid)values(2,'" + dataTable5.Rows[0][0].ToString() + "','" + EscapeSql(text9) + "')");
							}
						}
						else
						{
							int num3 = SQLDBManger.getDbHelper(DbName).ExecuteSql("insert into wl_colorSize_insert(Ftype,Fmainid,Fitemid)values(2,'" + dataTable5.Rows[0][0].ToString() + "','" + EscapeSql(insertP.SizeIdList) + "')");
						}
					}
				}
				catch
				{
				}
				dictionary = new Dictionary<string, object>();
				dictionary["FMainid"] = dataTable5.Rows[0][0].ToString();
				bool flag22 = SQLDBManger.getDbHelper(DbName).sql_table_runfz("wl_goodsPrice_delete", dictionary);
				bool flag23 = insertP.RetailPrice != "";
				if (flag23)
				{
					dictionary = new Dictionary<string, object>();
					dictionary["Fprice"] = "100s11";
					dictionary["FmainID"] = dataTable5.Rows[0][0].ToString();
					dictionary["FPrice2"] = insertP.RetailPrice;
					bool flag24 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("wl_goodsPrice_insert", dictionary);
				}
				bool flag25 = insertP.SalePrice1 != "";
				if (flag25)
				{
					dictionary = new Dictionary<string, object>();
					dictionary["Fprice"] = "100sI7";
					dictionary["FmainID"] = dataTable5.Rows[0][0].ToString();
					dictionary["FPrice2"] = insertP.SalePrice1;
					bool flag26 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("wl_goodsPrice_insert", dictionary);
				}
				bool flag27 = insertP.SalePrice2 != "";
				if (flag27)
				{
					dictionary = new Dictionary<string, object>();
					dictionary["Fprice"] = "100sI8";
					dictionary["FmainID"] = dataTable5.Rows[0][0].ToString();
					dictionary["FPrice2"] = insertP.SalePrice2;
					bool flag28 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("wl_goodsPrice_insert", dictionary);
				}
				bool flag29 = insertP.SalePrice3 != "";
				if (flag29)
				{
					dictionary = new Dictionary<string, object>();
					dictionary["Fprice"] = "100sI9";
					dictionary["FmainID"] = dataTable5.Rows[0][0].ToString();
					dictionary["FPrice2"] = insertP.SalePrice3;
					bool flag30 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("wl_goodsPrice_insert", dictionary);
				}
				bool flag31 = insertP.SalePrice4 != "";
				if (flag31)
				{
					dictionary = new Dictionary<string, object>();
					dictionary["Fprice"] = "100s1I";
					dictionary["FmainID"] = dataTable5.Rows[0][0].ToString();
					dictionary["FPrice2"] = insertP.SalePrice4;
					bool flag32 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("wl_goodsPrice_insert", dictionary);
				}
				bool flag33 = insertP.SalePrice5 != "";
				if (flag33)
				{
					dictionary = new Dictionary<string, object>();
					dictionary["Fprice"] = "100sI5";
					dictionary["FmainID"] = dataTable5.Rows[0][0].ToString();
					dictionary["FPrice2"] = insertP.SalePrice5;
					bool flag34 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("wl_goodsPrice_insert", dictionary);
				}
				bool flag35 = insertP.SalePrice6 != "";
				if (flag35)
				{
					dictionary = new Dictionary<string, object>();
					dictionary["Fprice"] = "100sI6";
					dictionary["FmainID"] = dataTable5.Rows[0][0].ToString();
					dictionary["FPrice2"] = insertP.SalePrice6;
					bool flag36 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("wl_goodsPrice_insert", dictionary);
				}
				bool flag37 = insertP.BuyPrice1 != "";
				if (flag37)
				{
					dictionary = new Dictionary<string, object>();
					dictionary["Fprice"] = "100sI2";
					dictionary["FmainID"] = dataTable5.Rows[0][0].ToString();
					dictionary["FPrice2"] = insertP.BuyPrice1;
					bool flag38 = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("wl_goodsPrice_insert", dictionary);
				}
				bool flag39 = insertP.Img != "";
				if (flag39)
				{
					try
					{
						byte[] array = global::System.Convert.FromBase64String(insertP.Img);
						global::System.IO.MemoryStream memoryStream = new global::System.IO.MemoryStream(array);
						global::System.Drawing.Bitmap bitmap = (global::System.Drawing.Bitmap)global::System.Drawing.Image.FromStream(memoryStream);
						string text10 = global::System.Web.HttpRuntime.AppDomainAppPath + "\\images\\";
						bool flag40 = !global::System.IO.Directory.Exists(text10);
						if (flag40)
						{
							global::System.IO.DirectoryInfo directoryInfo = global::System.IO.Directory.CreateDirectory(text10);
						}
						string text11 = global::System.Web.HttpRuntime.AppDomainAppPath + "\\images\\" + insertP.FullName + insertP.UserCode + ".jpg";
						string text12 = "\\images\\" + insertP.FullName + insertP.UserCode + ".jpg";
						string savePath = global::System.Web.HttpContext.Current.Server.MapPath(text12);
						string saveFolder = global::System.Web.HttpContext.Current.Server.MapPath("\\images\\");
						if (!IsInsideFolder(text11, text10) || !IsInsideFolder(savePath, saveFolder))
						{
							bitmap.Dispose();
							throw new ArgumentException("Invalid image file name.");
						}
						bitmap.Save(savePath);
						bitmap.Dispose();
						global::System.IO.FileStream fileStream = new global::System.IO.FileStream(text11, global::System.IO.FileMode.Open);
						byte[] array2 = new byte[fileStream.Length];
						global::System.IO.BinaryReader binaryReader = new global::System.IO.BinaryReader(fileStream);
						array2 = binaryReader.ReadBytes(global::System.Convert.ToInt32(fileStream.Length));
						binaryReader.Close();
						try
						{
							string text13 = "select count(*) from pub_goodsInfoPicinfo where Fid=" + dataTable5.Rows[0][0].ToString() + " and FsmallBigType='" + 1 + "'";
							DataTable dataTable7 = SQLDBManger.getDbHelper(DbName).Query(text13).Tables[0];
							bool flag41 = int.Parse(dataTable7.Rows[0][0].ToString()) > 0;
							if (flag41)
							{
								text13 = string.Concat(new object[]
								{
									"update pub_goodsInfoPicinfo set FGoodPic=@picContent where Fid=",
									dataTable5.Rows[0][0].ToString(),
									" and FsmallBigType='",
									1,
									"'"
								});
							}
							else
							{
								text13 = string.Format("insert into pub_goodsInfoPicinfo(Fid,FGoodPic,FsmallBigType,FEntryTime)values({0},@picContent,{1},'{2}')", dataTable5.Rows[0][0].ToString(), 1, DateTime.Now.ToString());
							}
							int num4 = SQLDBManger.getDbHelper(DbName).Writre(text13, array2);
						}
						catch
						{
						}
					}
					catch (Exception)
					{
					}
					try
					{
						byte[] array3 = global::System.Convert.FromBase64String(insertP.Img);
						global::System.Data.SqlClient.SqlParameter[] array4 = new global::System.Data.SqlClient.SqlParameter[]
						{
							new global::System.Data.SqlClient.SqlParameter("@Img", array3)
						};
						text6 = "update WL_ITEM_ORDER_ATTRIBUTE set image=@Img where id=" + dataTable5.Rows[0][0].ToString() + " and table_id=1";
						int num5 = SQLDBManger.getDbHelper(DbName).ExecuteSql(text6, array4);
						text6 = "select count(*) from WL_ITEM_ORDER_ATTRIBUTE where id=" + dataTable5.Rows[0][0].ToString() + " and table_id=1 and id=" + dataTable5.Rows[0][0].ToString() + " ";
						int num6 = SQLDBManger.getDbHelper(DbName).ExecuteSql(text6.ToString());
					}
					catch
					{
					}
				}
				return dataTable5.Rows[0][0].ToString();
			}
			text3 = dataTable5.Rows[0][0].ToString();
			return text3;
		}
	}
}
