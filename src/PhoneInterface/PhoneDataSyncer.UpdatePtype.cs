namespace DBUtility.PhoneInterface
{
    using DBUtility.DBManager;
    using Model.JsonClass;
    using Newtonsoft.Json;
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Drawing;
    using System.Web;
    internal partial class PhoneDataSyncer : ReportPhoneInterface
    {
        public override string UpdatePtypeFZ(string DbName, string BelratorValue)
        {
            string str = "";
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            DataTable table = new DataTable();
            UpdatePFZ pfz = (UpdatePFZ)JsonConvert.DeserializeObject(BelratorValue, typeof(UpdatePFZ));
            Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
            try
            {
                string[] textArray1 = new string[] { "SELECT COUNT(PTypeID_) FROM dbo.BAN WHERE	UserCode='", EscapeLiteral(pfz.UserCode), "' AND PTypeID_='", EscapeLiteral(pfz.PTypeID_), "' AND TypeID_='22'" };
                string str2 = string.Concat(textArray1);
                DataTable table2 = SQLDBManger.getDbHelper(DbName).Query(str2).Tables[0];
                if (int.Parse(table2.Rows[0][0].ToString()) > 0)
                {
                    return ("此品牌已经存在，请在左上角选择'商品档案-->拆分管理-->更新拆分货品'上传数据！");
                }
                string str3 = "";
                string str4 = "";
                str2 = "SELECT ClientID,Explain from dbo.TempBAN where PTypeID_='" + EscapeLiteral(pfz.PTypeID_) + "' AND TypeID_='22'";
                table2 = SQLDBManger.getDbHelper(DbName).Query(str2).Tables[0];
                if (table2.Rows.Count > 0)
                {
                    str3 = table2.Rows[0]["ClientID"].ToString();
                    str4 = table2.Rows[0]["Explain"].ToString();
                }
                string[] textArray2 = new string[] { "SELECT count(1 ) FROM dbo.PType WHERE PTypeID_='", EscapeLiteral(pfz.PTypeID_), "' AND PTypeID_='", EscapeLiteral(pfz.PTypeID_), "'" };
                str2 = string.Concat(textArray2);
                table2 = SQLDBManger.getDbHelper(DbName).Query(str2).Tables[0];
                if (int.Parse(table2.Rows[0][0].ToString()) > 0)
                {
                    return ("此编码已经存在，保存失败");
                }
                if (!string.IsNullOrEmpty(pfz.UserCode.ToString()))
                {
                    str2 = "UPDATE PType SET UserCode=@UserCode WHERE PTypeID_=@PTypeID_ AND TypeID_='22'";
                    SqlParameter[] userCodeParameters = new SqlParameter[] { new SqlParameter("@UserCode", pfz.UserCode), new SqlParameter("@PTypeID_", pfz.PTypeID_) };
                    int num2 = SQLDBManger.getDbHelper(DbName).ExecuteSql(str2, userCodeParameters);
                }
                if (!string.IsNullOrEmpty(pfz.FullName.ToString()))
                {
                    str2 = "UPDATE PType SET FullName=@FullName WHERE PTypeID_=@PTypeID_ AND TypeID_='22'";
                    SqlParameter[] fullNameParameters = new SqlParameter[] { new SqlParameter("@FullName", pfz.FullName), new SqlParameter("@PTypeID_", pfz.PTypeID_) };
                    int num3 = SQLDBManger.getDbHelper(DbName).ExecuteSql(str2, fullNameParameters);
                }
                if (!string.IsNullOrEmpty(pfz.Barcode.ToString()))
                {
                    str2 = "UPDATE PType SET Barcode=@Barcode WHERE PTypeID_=@PTypeID_ AND TypeID_='22'";
                    SqlParameter[] barcodeParameters = new SqlParameter[] { new SqlParameter("@Barcode", pfz.Barcode), new SqlParameter("@PTypeID_", pfz.PTypeID_) };
                    int num4 = SQLDBManger.getDbHelper(DbName).ExecuteSql(str2, barcodeParameters);
                }
                try
                {
                    dictionary.Clear();
                    dictionary["@userid"] = "admin";
                    dictionary["@password"] = "";
                    DataTable table3 = new DataTable();
                    table3 = SQLDBManger.getDbHelper(DbName).sql_table_updatebtype("ygz", table3, dictionary).Copy();
                    str2 = "UPDATE BAN SET TypeID_=@NewTypeID_ WHERE PTypeID_=@PTypeID_ AND TypeID_='22'";
                    SqlParameter[] banParameters = new SqlParameter[] { new SqlParameter("@NewTypeID_", table3.Rows[0][0].ToString()), new SqlParameter("@PTypeID_", pfz.PTypeID_) };
                    int num5 = SQLDBManger.getDbHelper(DbName).ExecuteSql(str2, banParameters);
                }
                catch
                {
                }
                string str5 = "";
                string s = "";
                if (pfz.BarPlan == "")
                {
                    s = "Barcode";
                }
                else if (pfz.BarPlan == "0")
                {
                    s = "Sizegroupid_";
                }
                else if (pfz.BarPlan == "3")
                {
                    s = "RestrictionID_";
                }
                DataTable table4 = SQLDBManger.getDbHelper(DbName).Query("select " + s + "')").Tables[0];
                if (table4.Rows.Count > 0)
                {
                    if (string.IsNullOrEmpty(table4.Rows[0][0].ToString()))
                    {
                        str5 = "";
                    }
                    else
                    {
                        str5 = table4.Rows[0][0].ToString();
                    }
                }
                else
                {
                    str5 = "";
                }
                string str6 = "0";
                string str7 = "";
                if (pfz.ColorIdList.Length == 0)
                {
                    if (pfz.SizeIdList.Length == 0)
                    {
                        str7 = "";
                        str6 = "0";
                    }
                    else
                    {
                        str7 = "";
                        str6 = "0";
                    }
                }
                else if (pfz.SizeIdList.Length == 0)
                {
                    str7 = "";
                    str6 = "";
                }
                else
                {
                    str7 = "";
                    str6 = "0";
                }
                string str8 = "Null";
                if (pfz.ColorIdList.ToString().Trim().Equals(""))
                {
                    pfz.ColorIdList = "";
                }
                if (pfz.SizeIdList.ToString().Trim().Equals(""))
                {
                    pfz.SizeIdList = "";
                }
                if (pfz.ColorIdList.Equals(""))
                {
                    if (pfz.SizeIdList.Equals(""))
                    {
                        str8 = "3";
                    }
                    else
                    {
                        str8 = "0";
                    }
                }
                else if (pfz.SizeIdList.Equals(""))
                {
                    str8 = "";
                }
                try
                {
                    dictionary2["@PTypeID_"] = pfz.PTypeID_;
                    dictionary2["@TypeID_"] = "020107";
                    dictionary2["@FullName"] = pfz.FullName;
                    dictionary2["@NamePy"] = pfz.NamePy;
                    dictionary2["@UserCode"] = pfz.UserCode;
                    dictionary2["@Standard"] = pfz.Standard;
                    dictionary2["@Type"] = pfz.Type;
                    dictionary2["@Area"] = pfz.Area;
                    dictionary2["@Unit1"] = pfz.Unit1;
                    dictionary2["@Unit2"] = pfz.Unit2;
                    dictionary2["@UnitRate2_"] = "";
                    dictionary2["@UnitRate2"] = pfz.UnitRate2;
                    dictionary2["@SalePrice1"] = pfz.SalePrice1;
                    dictionary2["@SalePrice2"] = pfz.SalePrice2;
                    dictionary2["@SalePrice3"] = pfz.SalePrice3;
                    dictionary2["@SalePrice4"] = pfz.SalePrice4;
                    dictionary2["@RetailPrice"] = pfz.RetailPrice == "" ? "Null" : pfz.RetailPrice;
                    dictionary2["@LowSalePrice"] = pfz.RetailPrice == "" ? "Null" : pfz.LowSalePrice;
                    dictionary2["@OrderQty"] = 1;
                    dictionary2["@IsSales_"] = 1;
                    dictionary2["@IsCost_"] = 0;
                    dictionary2["@Comment"] = pfz.Comment;
                    dictionary2["@NamePy"] = pfz.NamePy;
                    dictionary2["@Barcode"] = pfz.Barcode;
                    dictionary2["@Sizegroupid_"] = pfz.Sizegroupid;
                    dictionary2["@BarPlan"] = str7;
                    dictionary2["@CheckStandardSale_"] = 0;
                    dictionary2["@CheckStandardCost_"] = str8;
                    dictionary2["@IsAsPurchasingUnit"] = 0;
                    dictionary2["@Deleted"] = 0;
                    dictionary2["@OnlyCT_"] = 0;
                    dictionary2["@PrjID_"] = 0;
                    dictionary2["@Seal"] = str5;
                    dictionary2["@PrtLimit"] = 1;
                    dictionary2["@InValideDays"] = 0;
                    dictionary2["@CreateDate"] = 0;
                    dictionary2["@uptTime"] = 0;
                    dictionary2["@InCarID_"] = 0;
                    dictionary2["@OutCarID_"] = 0;
                    dictionary2["@GsId_"] = 0;
                    dictionary2["Explain"] = "普通商品";
                    dictionary2["@ColorIdList"] = pfz.ColorIdList;
                    dictionary2["@SizeIdList"] = pfz.SizeIdList;
                    dictionary2["@isTD"] = 0;
                    dictionary2["@Secflag"] = 0;
                    dictionary2["@Gysdj"] = 0;
                    dictionary2["@Sdlx"] = 0;
                    dictionary2["ClientID"] = str3;
                    dictionary2["@RestrictionID_"] = "";
                    dictionary2["@MaterielonCarId"] = "";
                    dictionary2["@FirsttoNextDate"] = "";
                    dictionary2["@DisableDate"] = "";
                    dictionary2["@EnableDate"] = "";
                    dictionary2["@BTypeID_"] = pfz.BTypeID_;
                    dictionary2["@IsKeyProperty_"] = 3;
                    dictionary2["@DefaultBuyTaxRate"] = 0;
                    dictionary2["@IfOpen"] = 1;
                    dictionary2["@IfTBD"] = 1;
                    dictionary2["@IfMerge"] = 1;
                    dictionary2["@IfTempFile"] = 1;
                    dictionary2["@IfPause"] = 0;
                    dictionary2["@StartDate"] = 0;
                    dictionary2["@EndDate"] = 0;
                    dictionary2["@StartChangeDate"] = 0;
                    dictionary2["@EndChangeDate"] = 0;
                    dictionary2["@LimitForEvery"] = 0;
                    dictionary2["@IsCostTips"] = 0;
                    dictionary2["@IsSaleTips"] = 0;
                    dictionary2["@IsSys_"] = 0;
                    dictionary2["@PolicyGroupid_"] = "Null";
                    dictionary2["@PolicyCost_"] = "Null";
                    dictionary2["@PolicySale_"] = "Null";
                    table = SQLDBManger.getDbHelper(DbName).sql_table_fzBanUpdate("p_FzWrite", table, dictionary2).Copy();
                    textArray1 = new string[] { "INSERT dbo.ClientBType(BTypeID_,PTypeID_) VALUES('", EscapeLiteral(pfz.BTypeID_), "','", EscapeLiteral(pfz.PTypeID_), "')" };
                    str2 = string.Concat(textArray1);
                    int num6 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(str2);
                }
                catch
                {
                    throw;
                }
                textArray1 = new string[] { "SELECT TypeID_,ClientID_,FullName,UserCode FROM dbo.Type WHERE ClientID_='1' AND DepthID_='1' AND TypeID_='", EscapeLiteral(pfz.UserCode), "' AND FullName='", EscapeLiteral(pfz.FullName), "'" };
                str2 = string.Concat(textArray1);
                DataTable table5 = SQLDBManger.getDbHelper(DbName).Query(str2).Tables[0];
                if (table5.Rows.Count == 1)
                {
                    textArray1 = new string[] { "SELECT count(1 ) FROM dbo.PType WHERE PTypeID_='", EscapeLiteral(table5.Rows[0][0].ToString()), "' AND PTypeID_='", EscapeLiteral(pfz.PTypeID_), "'" };
                    str2 = string.Concat(textArray1);
                    DataTable table6 = SQLDBManger.getDbHelper(DbName).Query(str2).Tables[0];
                    if (int.Parse(table6.Rows[0][0].ToString()) > 0)
                    {
                        str = "单品档案已经存在！不允许重复添加";
                    }
                    else
                    {
                        try
                        {
                            dictionary2 = new Dictionary<string, object>();
                            dictionary2["@ClientID_"] = str5;
                            dictionary2["@TypeID_"] = table5.Rows[0][0].ToString();
                            dictionary2["@CheckStandardCost_"] = str8;
                            dictionary2["@Barcode"] = pfz.Barcode;
                            dictionary2["@ColorIdList"] = pfz.ColorIdList.ToString().Equals("") ? "" : pfz.ColorIdList.ToString();
                            dictionary2["@SizeIdList"] = pfz.SizeIdList.Equals("") ? "" : pfz.SizeIdList.ToString();
                            dictionary2["@IfPause"] = "Null";
                            dictionary2["@StartDate"] = "Null";
                            dictionary2["@EndDate"] = "Null";
                            dictionary2["@StartChangeDate"] = "Null";
                            dictionary2["@EndChangeDate"] = "Null";
                            dictionary2["@LimitForEvery"] = "Null";
                            dictionary2["@IsCostTips"] = "Null";
                            dictionary2["@IsSaleTips"] = "Null";
                            dictionary2["@SaleLowPrice"] = "";
                            dictionary2["@SaleRate"] = "";
                            dictionary2["@Standard"] = "";
                            dictionary2["@Model_"] = "";
                            bool flag2 = SQLDBManger.getDbHelper(DbName).sql_table_runfz("p_addFz", dictionary2);
                        }
                        catch
                        {
                        }
                    }
                    try
                    {
                        if (pfz.SizeIdList.Trim().Length > 0)
                        {
                            if (pfz.SizeIdList.Contains(","))
                            {
                                string[] strArray2 = pfz.SizeIdList.Split(new char[] { ',' });
                                for (int i = 0; i < strArray2.Length; i++)
                                {
                                    string[] strArray3 = new string[] { "DELETE dbo.PTypeRes WHERE PTypeID_=@PTypeID_ AND RestrictionID_=@RestrictionID_ AND TypeID_='", table5.Rows[0][0].ToString(), "' AND Barcode=@Barcode" };
                                    SqlParameter[] resParameters = new SqlParameter[] { new SqlParameter("@PTypeID_", pfz.PTypeID_), new SqlParameter("@RestrictionID_", strArray2[i].ToString()), new SqlParameter("@Barcode", strArray2[i].ToString()) };
                                    SQLDBManger.getDbHelper(DbName).ExecuteSql(string.Concat(strArray3), resParameters);
                                }
                            }
                            else
                            {
                                string[] strArray4 = new string[] { "DELETE dbo.PTypeRes WHERE PTypeID_=@PTypeID_ AND RestrictionID_=@RestrictionID_ AND TypeID_='", table5.Rows[0][0].ToString(), "' AND Barcode=@Barcode" };
                                SqlParameter[] resParameters = new SqlParameter[] { new SqlParameter("@PTypeID_", pfz.PTypeID_), new SqlParameter("@RestrictionID_", pfz.ColorIdList), new SqlParameter("@Barcode", pfz.SizeIdList) };
                                SQLDBManger.getDbHelper(DbName).ExecuteSql(string.Concat(strArray4), resParameters);
                            }
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (pfz.SizeIdList.Trim().Length > 0)
                        {
                            if (pfz.SizeIdList.Contains(","))
                            {
                                string[] strArray2 = pfz.SizeIdList.Split(new char[] { ',' });
                                for (int i = 0; i < strArray2.Length; i++)
                                {
                                    string[] strArray6 = new string[] { "DELETE dbo.TypeDepart where TypeID_=@TypeID_ AND Barcode=@Barcode" };
                                    SqlParameter[] departParameters = new SqlParameter[] { new SqlParameter("@TypeID_", table5.Rows[0][0].ToString()), new SqlParameter("@Barcode", strArray2[i].ToString()) };
                                    SQLDBManger.getDbHelper(DbName).ExecuteSql(string.Concat(strArray6), departParameters);
                                }
                            }
                            else
                            {
                                string[] strArray7 = new string[] { "DELETE dbo.TypeDepart where TypeID_=@TypeID_ AND Barcode=@Barcode" };
                                SqlParameter[] departParameters = new SqlParameter[] { new SqlParameter("@TypeID_", table5.Rows[0][0].ToString()), new SqlParameter("@Barcode", pfz.SizeIdList) };
                                SQLDBManger.getDbHelper(DbName).ExecuteSql(string.Concat(strArray7), departParameters);
                            }
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        dictionary2 = new Dictionary<string, object>();
                        dictionary2["@DepartID_"] = pfz.PTypeID_;
                        bool flag = SQLDBManger.getDbHelper(DbName).sql_table_runfz("p_DelTypeFz", dictionary2);
                        if (pfz.RetailPrice != "")
                        {
                            dictionary2 = new Dictionary<string, object>();
                            dictionary2["@PriceItemTypeName"] = "唯品会";
                            dictionary2["@DepartID_"] = pfz.PTypeID_;
                            dictionary2["@Price"] = pfz.RetailPrice;
                            flag = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("p_AddTypeFzJg", dictionary2);
                        }
                        if (pfz.SalePrice1 != "")
                        {
                            dictionary2 = new Dictionary<string, object>();
                            dictionary2["@PriceItemTypeName"] = "原价";
                            dictionary2["@DepartID_"] = pfz.PTypeID_;
                            dictionary2["@Price"] = pfz.SalePrice1;
                            flag = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("p_AddTypeFzJg", dictionary2);
                        }
                        if (pfz.SalePrice2 != "")
                        {
                            dictionary2 = new Dictionary<string, object>();
                            dictionary2["@PriceItemTypeName"] = "档口价";
                            dictionary2["@DepartID_"] = pfz.PTypeID_;
                            dictionary2["@Price"] = pfz.SalePrice2;
                            flag = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("p_AddTypeFzJg", dictionary2);
                        }
                        if (pfz.SalePrice3 != "")
                        {
                            dictionary2 = new Dictionary<string, object>();
                            dictionary2["@PriceItemTypeName"] = "标准价";
                            dictionary2["@DepartID_"] = pfz.PTypeID_;
                            dictionary2["@Price"] = pfz.SalePrice3;
                            flag = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("p_AddTypeFzJg", dictionary2);
                        }
                        if (pfz.SalePrice4 != "")
                        {
                            dictionary2 = new Dictionary<string, object>();
                            dictionary2["@PriceItemTypeName"] = "供货价";
                            dictionary2["@DepartID_"] = pfz.PTypeID_;
                            dictionary2["@Price"] = pfz.SalePrice4;
                            flag = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("p_AddTypeFzJg", dictionary2);
                        }
                        if (pfz.SalePrice5 != "")
                        {
                            dictionary2 = new Dictionary<string, object>();
                            dictionary2["@PriceItemTypeName"] = "零售价";
                            dictionary2["@DepartID_"] = pfz.PTypeID_;
                            dictionary2["@Price"] = pfz.SalePrice5;
                            flag = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("p_AddTypeFzJg", dictionary2);
                        }
                        if (pfz.SalePrice6 != "")
                        {
                            dictionary2 = new Dictionary<string, object>();
                            dictionary2["@PriceItemTypeName"] = "零售价";
                            dictionary2["@DepartID_"] = pfz.PTypeID_;
                            dictionary2["@Price"] = pfz.SalePrice6;
                            flag = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("p_AddTypeFzJg", dictionary2);
                        }
                        if (pfz.BuyPrice1 != "")
                        {
                            dictionary2 = new Dictionary<string, object>();
                            dictionary2["@PriceItemTypeName"] = "进价";
                            dictionary2["@DepartID_"] = pfz.PTypeID_;
                            dictionary2["@Price"] = pfz.BuyPrice1;
                            flag = SQLDBManger.getDbHelper(DbName).sql_table_runfzz("p_AddTypeFzJg", dictionary2);
                        }
                    }
                    catch
                    {
                        str = "单品保存失败，请重新上传保存！";
                    }
                    if (pfz.Img != "")
                    {
                        try
                        {
                            byte[] array = Convert.FromBase64String(pfz.Img);
                            MemoryStream ms = new MemoryStream(array);
                            Bitmap image = (Bitmap)System.Drawing.Image.FromStream(ms);
                            string path = HttpRuntime.AppDomainAppPath + "img/download";
                            if (!Directory.Exists(path))
                            {
                                DirectoryInfo info = Directory.CreateDirectory(path);
                            }
                            string[] textArray3 = new string[] { HttpRuntime.AppDomainAppPath, "img/download/", Path.GetFileName(pfz.FullName), Path.GetFileName(pfz.UserCode), ".jpg" };
                            string filename = string.Concat(textArray3);
                            string[] list = new string[] { "../img/download/", Path.GetFileName(pfz.FullName), Path.GetFileName(pfz.UserCode), ".jpg" };
                            image.Save(HttpContext.Current.Server.MapPath(string.Concat(list)));
                            image.Dispose();
                            FileStream inputStream = new FileStream(filename, FileMode.Open);
                            byte[] writeBuf = new byte[inputStream.Length];
                            BinaryReader reader = new BinaryReader(inputStream);
                            writeBuf = reader.ReadBytes(Convert.ToInt32(inputStream.Length));
                            reader.Close();
                            try
                            {
                                object[] objArray2 = new object[] { "select * from picture where FileId_= ", table5.Rows[0][0].ToString(), " AND TypeID_='", 1, "'" };
                                string str10 = string.Concat(objArray2);
                                DataTable table7 = SQLDBManger.getDbHelper(DbName).Query(str10).Tables[0];
                                if (table7.Rows.Count <= 0)
                                {
                                    str10 = string.Format("INSERT dbo.picture(FileId_,FileName,TypeID_,FilePath,[Image],Mark,lastUpdate) VALUES('{0}','图片01','{1}','图片01',@img,'原始图片','{2}')", table5.Rows[0][0].ToString(), 1, DateTime.Now.ToString());
                                }
                                else
                                {
                                    object[] objArray3 = new object[] { "update picture set [Image]=@img where FileId_='", table5.Rows[0][0].ToString(), "' AND TypeID_='", 1, "'" };
                                    str10 = string.Concat(objArray3);
                                }
                                int num7 = SQLDBManger.getDbHelper(DbName).Writre(str10, writeBuf);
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
                            byte[] buffer4 = Convert.FromBase64String(pfz.Img);
                            SqlParameter[] parameterArray1 = new SqlParameter[] { new SqlParameter("@img", buffer4) };
                            textArray1 = new string[] { "select * from picture where FileId_= '", table5.Rows[0][0].ToString(), "' ORDER BY lastUpdate DESC" };
                            str2 = string.Concat(textArray1);
                            int num8 = SQLDBManger.getDbHelper(DbName).ExecuteSql(str2);
                            textArray1 = new string[] { "UPDATE Type SET ImgType=1 WHERE ClientID_='", table5.Rows[0][0].ToString(), "' AND TypeID_='", table5.Rows[0][0].ToString(), "'" };
                            str2 = string.Concat(textArray1);
                            int num9 = SQLDBManger.getDbHelper(DbName).ExecuteSql(str2, parameterArray1);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
                str = "单品保存失败，请重新上传保存！";
            }
            return str == "" ? "商品保存成功！" : str;
        }

        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
