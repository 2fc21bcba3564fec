namespace DBUtility.PhoneInterface
{
    using DBUtility.DBManager;
    using Model.JsonClass;
    using Newtonsoft.Json;
    using Support;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Web;

    internal class ErpPhoneService : ERPV3DravoZo981
    {
        public override DataTable GetATypeTotalDetailList(string DbName, string BeginDate, string EndDate, string STypeID_, string ATypeID_, string UserID, ref DataTable dtTotal)
        {
            base.getUserPower(DbName, UserID, ref this.PNum, ref this.BNum, ref this.KNum, ref this.ANum, ref this.SNum, ref this.ENum);
            StringBuilder builder = new StringBuilder();
            string str2 = "";
            string str6 = StringTable.GetString2(1972954) + EscapeSql(ATypeID_) + StringTable.GetString2(3548);
            DataTable table = new DataTable();
            table = SQLDBManger.getDbHelper(DbName).sql_table(str6, table);
            if (table.Rows.Count > 0)
            {
                ATypeID_ = table.Rows[0][0].ToString();
            }
            if (UserID == StringTable.GetString2(39039))
            {
                str2 = StringTable.GetString2(3522);
            }
            if (this.ANum == StringTable.GetString2(13187))
            {
                str2 = StringTable.GetString2(3522);
            }
            else
            {
                str2 = StringTable.GetString2(1973061);
            }
            builder.Append(StringTable.GetString2(1973419));
            builder.Append(StringTable.GetString2(1379926));
            builder.Append(StringTable.GetString2(1380120));
            builder.Append(StringTable.GetString2(1380352));
            builder.Append(StringTable.GetString2(1973637));
            builder.Append(StringTable.GetString2(1973857));
            builder.Append(StringTable.GetString2(1380962));
            builder.Append(StringTable.GetString2(1381140));
            builder.Append(StringTable.GetString2(1381384));
            builder.Append(StringTable.GetString2(1381598));
            builder.Append(StringTable.GetString2(1974207));
            builder.Append(StringTable.GetString2(1974589) + EscapeSql(ATypeID_) + StringTable.GetString2(1382172));
            builder.Append(StringTable.GetString2(1382215));
            builder.Append(StringTable.GetString2(1382342));
            builder.Append(StringTable.GetString2(1382486) + str2 + StringTable.GetString2(1382573));
            builder.Append(StringTable.GetString2(1974741));
            builder.Append(StringTable.GetString2(1382870));
            builder.Append(StringTable.GetString2(1382961));
            builder.Append(string.Concat(new string[] { StringTable.GetString2(1383004), EscapeSql(BeginDate), StringTable.GetString2(1383087), EscapeSql(EndDate), StringTable.GetString2(1383126) }));
            builder.Append(StringTable.GetString2(1383153));
            builder.Append(StringTable.GetString2(1383361));
            builder.Append(StringTable.GetString2(1383589));
            return SQLDBManger.getDbHelper(DbName).sql_table(builder.ToString(), new DataTable());
        }

        public override string InsertPtype(string DbName, string BelratorValue)
        {
            string parid = "";
            DataTable dt = new DataTable();
            InsertP p = (InsertP)JsonConvert.DeserializeObject(BelratorValue, typeof(InsertP));
            Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
            dictionary2[StringTable.GetString2(1290696)] = "";
            dictionary2[StringTable.GetString2(1290721)] = "";
            dictionary2[StringTable.GetString2(1290750)] = "";
            dictionary2[StringTable.GetString2(1290779)] = "";
            dictionary2[StringTable.GetString2(1290810)] = StringTable.GetString2(1290823);
            dictionary2[StringTable.GetString2(256774)] = p.Parid;
            dictionary2[StringTable.GetString2(249565)] = p.UserCode;
            dictionary2[StringTable.GetString2(29313)] = p.FullName;
            dictionary2[StringTable.GetString2(1290834)] = p.NamePy;
            dictionary2[StringTable.GetString2(1290847)] = p.FullName;
            dictionary2[StringTable.GetString2(1290856)] = p.Standard;
            dictionary2[StringTable.GetString2(1290873)] = p.Type;
            dictionary2[StringTable.GetString2(1290882)] = p.Area;
            dictionary2[StringTable.GetString2(1290891)] = StringTable.GetString2(13187);
            dictionary2[StringTable.GetString2(1290910)] = StringTable.GetString2(2997);
            dictionary2[StringTable.GetString2(1290929)] = StringTable.GetString2(2997);
            dictionary2[StringTable.GetString2(1290948)] = StringTable.GetString2(2997);
            dictionary2[StringTable.GetString2(1290979)] = StringTable.GetString2(2997);
            dictionary2[StringTable.GetString2(29576)] = p.Comment;
            dictionary2[StringTable.GetString2(1291006)] = StringTable.GetString2(2997);
            dictionary2[StringTable.GetString2(1291031)] = StringTable.GetString2(2997);
            dictionary2[StringTable.GetString2(1291054)] = p.Barcode;
            dictionary2[StringTable.GetString2(1291073)] = StringTable.GetString2(2997);
            dictionary2[StringTable.GetString2(1291090)] = StringTable.GetString2(2997);
            dictionary2[StringTable.GetString2(1291113)] = StringTable.GetString2(2997);
            dictionary2[StringTable.GetString2(1291132)] = "";
            dictionary2[StringTable.GetString2(1291143)] = p.BuyPrice1;
            dictionary2[StringTable.GetString2(1291168)] = p.BuyPrice2;
            dictionary2[StringTable.GetString2(1291193)] = p.BuyPrice3;
            dictionary2[StringTable.GetString2(1291218)] = p.BuyPrice4;
            dictionary2[StringTable.GetString2(1291243)] = p.BuyPrice5;
            dictionary2[StringTable.GetString2(1291268)] = p.TopBuyPrice;
            dictionary2[StringTable.GetString2(1291291)] = p.SalePrice1;
            dictionary2[StringTable.GetString2(1291318)] = p.SalePrice2;
            dictionary2[StringTable.GetString2(1291345)] = p.SalePrice3;
            dictionary2[StringTable.GetString2(1291372)] = p.SalePrice4;
            dictionary2[StringTable.GetString2(1291399)] = p.SalePrice5;
            dictionary2[StringTable.GetString2(1291426)] = p.SalePrice6;
            dictionary2[StringTable.GetString2(1291453)] = p.SalePrice7;
            dictionary2[StringTable.GetString2(1291480)] = p.SalePrice8;
            dictionary2[StringTable.GetString2(1291507)] = p.SalePrice9;
            dictionary2[StringTable.GetString2(1291534)] = p.SalePrice10;
            dictionary2[StringTable.GetString2(1232637)] = p.RetailPrice;
            dictionary2[StringTable.GetString2(1291563)] = p.TopSalePrice;
            dictionary2[StringTable.GetString2(1291588)] = p.LowSalePrice;
            dictionary2[StringTable.GetString2(1291613)] = "";
            dictionary2[StringTable.GetString2(1291624)] = "";
            dictionary2[StringTable.GetString2(1291637)] = "";
            dictionary2[StringTable.GetString2(1291660)] = "";
            dictionary2[StringTable.GetString2(1291685)] = "";
            dictionary2[StringTable.GetString2(1291702)] = "";
            dictionary2[StringTable.GetString2(1291723)] = StringTable.GetString2(2997);
            dictionary2[StringTable.GetString2(1291736)] = "";
            dictionary2[StringTable.GetString2(1291755)] = StringTable.GetString2(2997);
            dictionary2[StringTable.GetString2(1291770)] = p.BTypeID;
            dictionary2[StringTable.GetString2(1291785)] = "";
            dictionary2[StringTable.GetString2(1291798)] = StringTable.GetString2(2997);
            dictionary2[StringTable.GetString2(1291813)] = StringTable.GetString2(2997);
            dictionary2[StringTable.GetString2(1291830)] = p.Type;
            dictionary2[StringTable.GetString2(1291859)] = StringTable.GetString2(13187);
            dictionary2[StringTable.GetString2(1291880)] = StringTable.GetString2(13187);
            dictionary2[StringTable.GetString2(1291903)] = StringTable.GetString2(13187);
            dictionary2[StringTable.GetString2(1291922)] = StringTable.GetString2(13187);
            dictionary2[StringTable.GetString2(1291943)] = "";
            dictionary2[StringTable.GetString2(1291974)] = StringTable.GetString2(13187);
            dictionary2[StringTable.GetString2(1292001)] = StringTable.GetString2(2997);
            dictionary2[StringTable.GetString2(1292030)] = StringTable.GetString2(2997);
            dictionary2[StringTable.GetString2(1558899)] = StringTable.GetString2(2997);
            dictionary2[StringTable.GetString2(1558918)] = StringTable.GetString2(14213);
            dictionary2[StringTable.GetString2(1558931)] = StringTable.GetString2(2997);
            dictionary2[StringTable.GetString2(1558942)] = StringTable.GetString2(2997);
            dictionary2[StringTable.GetString2(1558839)] = StringTable.GetString2(13187);
            dictionary2[StringTable.GetString2(1558868)] = StringTable.GetString2(13187);
            dictionary2[StringTable.GetString2(1558957)] = StringTable.GetString2(13187);
            dictionary2[StringTable.GetString2(1558988)] = StringTable.GetString2(13187);
            dictionary2[StringTable.GetString2(1559019)] = StringTable.GetString2(2997);
            dictionary2[StringTable.GetString2(1559060)] = StringTable.GetString2(2997);
            dictionary2[StringTable.GetString2(1559087)] = StringTable.GetString2(2997);
            dictionary2[StringTable.GetString2(1559118)] = StringTable.GetString2(2997);
            dictionary2[StringTable.GetString2(1559133)] = StringTable.GetString2(2997);
            dt = SQLDBManger.getDbHelper(DbName).sql_table_V1(StringTable.GetString2(1292057), dt, dictionary2).Copy();
            string str2 = string.Concat(new string[] { StringTable.GetString2(1292084), EscapeSql(p.UserCode), StringTable.GetString2(1292167), EscapeSql(p.FullName), StringTable.GetString2(3548) });
            DataTable table2 = SQLDBManger.getDbHelper(DbName).Query(str2).Tables[0];
            if (table2.Rows.Count == 1)
            {
                parid = table2.Rows[0][0].ToString();
                string str3 = StringTable.GetString2(13187);
                string cmdText = StringTable.GetString2(1287996) + EscapeSql(p.Unit1) + StringTable.GetString2(16329);
                DataTable table3 = SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
                if (table3.Rows.Count > 0)
                {
                    str3 = table3.Rows[0][StringTable.GetString2(1287816)].ToString();
                }
                string str5 = "";
                if (p.Unit1 != "")
                {
                    string str6 = StringTable.GetString2(1287996) + EscapeSql(p.Unit1) + StringTable.GetString2(16329);
                    DataTable table4 = SQLDBManger.getDbHelper(DbName).Query(str6).Tables[0];
                    if (table4.Rows.Count > 0)
                    {
                        string[] args = new string[15];
                        args[0] = StringTable.GetString2(1292200);
                        args[1] = table4.Rows[0][StringTable.GetString2(1287816)].ToString();
                        args[2] = StringTable.GetString2(1292261);
                        args[3] = table4.Rows[0][StringTable.GetString2(1287816)].ToString();
                        args[4] = StringTable.GetString2(1292288);
                        args[5] = table4.Rows[0][StringTable.GetString2(1287816)].ToString();
                        args[6] = StringTable.GetString2(1292319);
                        args[7] = table4.Rows[0][StringTable.GetString2(1287816)].ToString();
                        args[8] = StringTable.GetString2(1292346);
                        args[9] = table4.Rows[0][StringTable.GetString2(1287816)].ToString();
                        args[10] = StringTable.GetString2(1559146);
                        args[11] = EscapeSql(p.UserCode);
                        args[12] = StringTable.GetString2(1292167);
                        args[13] = EscapeSql(p.FullName);
                        args[14] = StringTable.GetString2(151433);
                        string cmd = string.Concat(args);
                        SQLDBManger.getDbHelper(DbName).ExecuteSql(cmd);
                        string[] unitRow = new string[5];
                        unitRow[0] = StringTable.GetString2(1288089);
                        unitRow[1] = table2.Rows[0][0].ToString();
                        unitRow[2] = StringTable.GetString2(5383);
                        unitRow[3] = table4.Rows[0][StringTable.GetString2(1287816)].ToString();
                        unitRow[4] = StringTable.GetString2(1287831);
                        str5 = string.Concat(unitRow);
                    }
                    else
                    {
                        string[] newUnit = new string[5];
                        newUnit[0] = StringTable.GetString2(1287858);
                        newUnit[1] = EscapeSql(p.Unit1);
                        newUnit[2] = StringTable.GetString2(13943);
                        newUnit[3] = EscapeSql(p.Unit1);
                        newUnit[4] = StringTable.GetString2(1287983);
                        string str7 = string.Concat(newUnit);
                        SQLDBManger.getDbHelper(DbName).ExecuteSql(str7);
                        string str9 = StringTable.GetString2(1287996) + EscapeSql(p.Unit1) + StringTable.GetString2(16329);
                        DataTable table5 = SQLDBManger.getDbHelper(DbName).Query(str9).Tables[0];
                        if (table5.Rows.Count > 0)
                        {
                            string[] unitRow = new string[5];
                            unitRow[0] = StringTable.GetString2(1288089);
                            unitRow[1] = table2.Rows[0][0].ToString();
                            unitRow[2] = StringTable.GetString2(5383);
                            unitRow[3] = table5.Rows[0][StringTable.GetString2(1287816)].ToString();
                            unitRow[4] = StringTable.GetString2(1287831);
                            str5 = string.Concat(unitRow);
                            string[] objArray2 = new string[17];
                            objArray2[0] = StringTable.GetString2(1292200);
                            objArray2[1] = table5.Rows[0][StringTable.GetString2(1287816)].ToString();
                            objArray2[2] = StringTable.GetString2(1292261);
                            objArray2[3] = table5.Rows[0][StringTable.GetString2(1287816)].ToString();
                            objArray2[4] = StringTable.GetString2(1292288);
                            objArray2[5] = table5.Rows[0][StringTable.GetString2(1287816)].ToString();
                            objArray2[6] = StringTable.GetString2(1292319);
                            objArray2[7] = table5.Rows[0][StringTable.GetString2(1287816)].ToString();
                            objArray2[8] = StringTable.GetString2(1292346);
                            objArray2[9] = table5.Rows[0][StringTable.GetString2(1287816)].ToString();
                            objArray2[10] = StringTable.GetString2(1292416);
                            objArray2[11] = table5.Rows[0][StringTable.GetString2(1287816)].ToString();
                            objArray2[12] = StringTable.GetString2(1292455);
                            objArray2[13] = EscapeSql(p.UserCode);
                            objArray2[14] = StringTable.GetString2(1292167);
                            objArray2[15] = EscapeSql(p.FullName);
                            objArray2[16] = StringTable.GetString2(151433);
                            string cmd = string.Concat(objArray2);
                            SQLDBManger.getDbHelper(DbName).ExecuteSql(cmd);
                        }
                    }
                }
                if (p.Unit2 != "")
                {
                    if (p.UnitRate2 == "")
                    {
                        p.UnitRate2 = StringTable.GetString2(2997);
                    }
                    string str10 = StringTable.GetString2(1287996) + EscapeSql(p.Unit2) + StringTable.GetString2(16329);
                    DataTable table6 = SQLDBManger.getDbHelper(DbName).Query(str10).Tables[0];
                    if (table6.Rows.Count > 0)
                    {
                        string[] list = new string[8];
                        list[0] = str5;
                        list[1] = StringTable.GetString2(1288089);
                        list[2] = table2.Rows[0][0].ToString();
                        list[3] = StringTable.GetString2(5383);
                        list[4] = table6.Rows[0][StringTable.GetString2(1287816)].ToString();
                        list[5] = StringTable.GetString2(1288275);
                        list[6] = EscapeSql(p.UnitRate2);
                        list[7] = StringTable.GetString2(1288282);
                        str5 = string.Concat(list);
                    }
                    else
                    {
                        string[] objArray3 = new string[5];
                        objArray3[0] = StringTable.GetString2(1287858);
                        objArray3[1] = EscapeSql(p.Unit2);
                        objArray3[2] = StringTable.GetString2(13943);
                        objArray3[3] = EscapeSql(p.Unit2);
                        objArray3[4] = StringTable.GetString2(1287983);
                        string str11 = string.Concat(objArray3);
                        SQLDBManger.getDbHelper(DbName).ExecuteSql(str11);
                        string str12 = StringTable.GetString2(1287996) + EscapeSql(p.Unit2) + StringTable.GetString2(16329);
                        DataTable table7 = SQLDBManger.getDbHelper(DbName).Query(str12).Tables[0];
                        if (table7.Rows.Count > 0)
                        {
                            string[] objArray4 = new string[8];
                            objArray4[0] = str5;
                            objArray4[1] = StringTable.GetString2(1288089);
                            objArray4[2] = table2.Rows[0][0].ToString();
                            objArray4[3] = StringTable.GetString2(5383);
                            objArray4[4] = table7.Rows[0][StringTable.GetString2(1287816)].ToString();
                            objArray4[5] = StringTable.GetString2(1288275);
                            objArray4[6] = EscapeSql(p.UnitRate2);
                            objArray4[7] = StringTable.GetString2(1288282);
                            str5 = string.Concat(objArray4);
                        }
                    }
                }
                if (p.Unit3 != "")
                {
                    if (p.UnitRate3 == "")
                    {
                        p.UnitRate3 = StringTable.GetString2(2997);
                    }
                    string str13 = StringTable.GetString2(1287996) + EscapeSql(p.Unit3) + StringTable.GetString2(16329);
                    DataTable table8 = SQLDBManger.getDbHelper(DbName).Query(str13).Tables[0];
                    if (table8.Rows.Count > 0)
                    {
                        string[] strArray2 = new string[8];
                        strArray2[0] = str5;
                        strArray2[1] = StringTable.GetString2(1288089);
                        strArray2[2] = table2.Rows[0][0].ToString();
                        strArray2[3] = StringTable.GetString2(5383);
                        strArray2[4] = table8.Rows[0][StringTable.GetString2(1287816)].ToString();
                        strArray2[5] = StringTable.GetString2(1288275);
                        strArray2[6] = EscapeSql(p.UnitRate3);
                        strArray2[7] = StringTable.GetString2(1288282);
                        str5 = string.Concat(strArray2);
                    }
                    else
                    {
                        string[] objArray5 = new string[5];
                        objArray5[0] = StringTable.GetString2(1287858);
                        objArray5[1] = EscapeSql(p.Unit3);
                        objArray5[2] = StringTable.GetString2(13943);
                        objArray5[3] = EscapeSql(p.Unit3);
                        objArray5[4] = StringTable.GetString2(1287983);
                        string str14 = string.Concat(objArray5);
                        SQLDBManger.getDbHelper(DbName).ExecuteSql(str14);
                        string str15 = StringTable.GetString2(1287996) + EscapeSql(p.Unit3) + StringTable.GetString2(16329);
                        DataTable table9 = SQLDBManger.getDbHelper(DbName).Query(str15).Tables[0];
                        if (table9.Rows.Count > 0)
                        {
                            string[] objArray6 = new string[8];
                            objArray6[0] = str5;
                            objArray6[1] = StringTable.GetString2(1288089);
                            objArray6[2] = table2.Rows[0][0].ToString();
                            objArray6[3] = StringTable.GetString2(5383);
                            objArray6[4] = table9.Rows[0][StringTable.GetString2(1287816)].ToString();
                            objArray6[5] = StringTable.GetString2(1288275);
                            objArray6[6] = EscapeSql(p.UnitRate3);
                            objArray6[7] = StringTable.GetString2(1288282);
                            str5 = string.Concat(objArray6);
                        }
                    }
                }
                int num = SQLDBManger.getDbHelper(DbName).ExecuteSql(str5);
                DataTable list2 = new DataTable();
                try
                {
                    list2 = ERPV3DravoZo90.ToDataTable(p.ImageList);
                    for (int i = 0; i < list2.Rows.Count; i++)
                    {
                        if (!string.IsNullOrEmpty(list2.Rows[i][StringTable.GetString2(1288301)].ToString().Trim()))
                        {
                            byte[] buffer = Convert.FromBase64String(list2.Rows[i][StringTable.GetString2(1288301)].ToString().Trim());
                            MemoryStream stream = new MemoryStream(buffer);
                            Bitmap bitmap = (Bitmap)Image.FromStream(stream);
                            string path = HttpRuntime.AppDomainAppPath + StringTable.GetString2(1288312);
                            if (!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                            }
                            object[] objArray2 = new object[6];
                            objArray2[0] = HttpRuntime.AppDomainAppPath;
                            objArray2[1] = StringTable.GetString2(1288341);
                            objArray2[2] = ToFileName(p.FullName);
                            objArray2[3] = ToFileName(p.UserCode);
                            objArray2[4] = i + 1;
                            objArray2[5] = StringTable.GetString2(1288393);
                            string filename = string.Concat(objArray2);
                            object[] objArray3 = new object[5];
                            objArray3[0] = StringTable.GetString2(1288402);
                            objArray3[1] = ToFileName(p.FullName);
                            objArray3[2] = ToFileName(p.UserCode);
                            objArray3[3] = i + 1;
                            objArray3[4] = StringTable.GetString2(1288393);
                            string savePath = string.Concat(objArray3);
                            bitmap.Save(HttpContext.Current.Server.MapPath(savePath));
                            bitmap.Dispose();
                            FileStream reader = new FileStream(filename, FileMode.Open);
                            byte[] blobFile = new byte[checked((int)reader.Length)];
                            BinaryReader binaryReader = new BinaryReader(reader);
                            blobFile = binaryReader.ReadBytes(Convert.ToInt32(reader.Length));
                            binaryReader.Close();
                            try
                            {
                                string[] objArray7 = new string[5];
                                objArray7[0] = StringTable.GetString2(1288433);
                                objArray7[1] = parid;
                                objArray7[2] = StringTable.GetString2(1288534);
                                objArray7[3] = EscapeSql(list2.Rows[i][StringTable.GetString2(1288376)].ToString());
                                objArray7[4] = StringTable.GetString2(4510);
                                string str18 = string.Concat(objArray7);
                                DataTable table10 = SQLDBManger.getDbHelper(DbName).Query(str18).Tables[0];
                                if (table10.Rows.Count > 0)
                                {
                                    string[] objArray8 = new string[5];
                                    objArray8[0] = StringTable.GetString2(1288569);
                                    objArray8[1] = parid;
                                    objArray8[2] = StringTable.GetString2(1288696);
                                    objArray8[3] = EscapeSql(list2.Rows[i][StringTable.GetString2(1288376)].ToString());
                                    objArray8[4] = StringTable.GetString2(4510);
                                    str18 = string.Concat(objArray8);
                                }
                                else
                                {
                                    str18 = string.Format(StringTable.GetString2(1288731), parid, EscapeSql(list2.Rows[i][StringTable.GetString2(1288376)].ToString()), DateTime.Now.ToString());
                                }
                                int num3 = SQLDBManger.getDbHelper(DbName).Writre(str18, blobFile);
                            }
                            catch
                            {
                            }
                            try
                            {
                                string str19 = StringTable.GetString2(1288863) + parid + StringTable.GetString2(1289119) + EscapeSql(list2.Rows[i][StringTable.GetString2(1288376)].ToString().Trim());
                                DataTable table11 = SQLDBManger.getDbHelper(DbName).Query(str19).Tables[0];
                                if (table11.Rows.Count > 0)
                                {
                                    string[] objArray9 = new string[5];
                                    objArray9[0] = StringTable.GetString2(1289164);
                                    objArray9[1] = parid;
                                    objArray9[2] = StringTable.GetString2(1289273);
                                    objArray9[3] = EscapeSql(table11.Rows[0][StringTable.GetString2(1289304)].ToString().Trim());
                                    objArray9[4] = StringTable.GetString2(3548);
                                    str19 = string.Concat(objArray9);
                                }
                                else
                                {
                                    object[] args = new object[4];
                                    args[0] = parid;
                                    args[1] = GenerateId() + StringTable.GetString2(1288393);
                                    args[2] = blobFile.Length;
                                    args[3] = EscapeSql(p.FullName) + DateTime.Now.ToString(StringTable.GetString2(21939)).Replace('-', '0').Replace(':', '0').Replace(' ', '0') + StringTable.GetString2(1288393);
                                    str19 = string.Format(StringTable.GetString2(1292504), args);
                                }
                                int num4 = SQLDBManger.getDbHelper(DbName).Writre(str19, blobFile);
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
            }
            return parid;
        }

        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private static string ToFileName(string value)
        {
            if (value == null)
            {
                return null;
            }
            char[] invalid = Path.GetInvalidFileNameChars();
            StringBuilder builder = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                builder.Append(Array.IndexOf(invalid, c) >= 0 ? '_' : c);
            }
            return builder.ToString();
        }
    }
}
