namespace DBUtility.PhoneInterface
{
    using DBUtility.DBManager;
    using Model.JsonClass;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Web;

    public class ERPV3DravoZo98 : ERPV3DravoZo97
    {
        public ERPV3DravoZo98()
        {
        }

        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        //审核方法
        public override bool GetReview(string DbName, string STypeID_, string OperatorId, string nBillID, string AudStat, string AudExplain, string BillIndexType, string strReturnBillCode)
        {
            bool flag = false;
            string BillTypeID = Billtype.GetBillTypeid(BillIndexType, EditionName);
            if (BillTypeID.Trim() == "")
            {
                BillTypeID = BillIndexType;
            }
            if (BillIndexType == "56186" || BillIndexType == "54640" || BillIndexType == "140705")
            {
                BillIndexType = "140705";
            }
            else
            {
                BillIndexType = "52318";
            }
            IDataParameter[] parms = new IDataParameter[] { new SqlParameter("@nOperatorId", OperatorId), new SqlParameter("@nBillID", nBillID), new SqlParameter("@AudStat", AudStat), new SqlParameter("@AudExplain", AudExplain), new SqlParameter("@strType", BillIndexType), new SqlParameter("@strReturnBillCode", strReturnBillCode) };
            if (SQLDBManger.getDbHelper(DbName).IsRunProcedure("p_Audit_OK", parms))
            {
                flag = true;
            }
            else
            {
                flag = false;
            }
            try
            {
                bool flag2 = true;
                flag2 = this.GetIfAudit(DbName, OperatorId);
                if (flag2)
                {
                }
                else
                {
                    string sql = string.Concat("select count(*) from JJ_BillBalance where BillID='", SqlText(nBillID), "' and DataStatus=1");
                    DataTable dt = new DataTable();
                    dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                    if (int.Parse(dt.Rows[0][0].ToString()) > 0)
                    {
                        string[] strArray2 = new string[] { "select count(*) from ZJ_OrderBalance where BillID = '", SqlText(nBillID), "' and sourcebilltype=21504 and sourcebillid in(select BillId from ZJ_GetGoods where iQudStatus =6 and iQudStatus>0 and GetGoodsCode in(select distinct Contents from ZJ_OrderBalance where BillID='", SqlText(nBillID), "'))" };
                        sql = string.Concat(strArray2);
                        dt = new DataTable();
                        dt = SQLDBManger.getDbHelper(DbName).Query(sql).Tables[0];
                        if (int.Parse(dt.Rows[0][0].ToString()) <= 0)
                        {
                            if ((BillTypeID == "14182") || (BillTypeID == "2172"))
                            {
                                DataTable Source = new DataTable();
                                DataTable dataTable = SQLDBManger.getDbHelper(DbName).sql_table_billposting("30936", nBillID, Source);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return flag;
        }

        public override string InsertPtype(string DbName, string BelratorValue)
        {
            string str = "";
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            DataTable dt = new DataTable();
            InsertP p = (InsertP) JsonConvert.DeserializeObject(BelratorValue, typeof(InsertP));
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic["DefineCode"] = "";
            dic["DefineName"] = "";
            dic["DefineBox"] = "";
            dic["DefinePrint"] = "";
            dic["DefaultWare"] = "0";
            dic["LinkID"] = p.Parid;
            dic["OperatorName"] = p.UserCode;
            dic["OperatorCode"] = p.FullName;
            dic["FullName"] = p.NamePy;
            dic["FullerName"] = p.FullName;
            dic["StandardID"] = p.Standard;
            dic["TypeID"] = p.Type;
            dic["AreaID"] = p.Area;
            dic["CompPriceID"] = "7669";
            dic["MaunualId"] = "7669";
            dic["MarketPriceID"] = "7669";
            dic["MarketSalePriceID"] = "7669";
            dic["Reserved4"] = "7669";
            dic["Comment"] = p.Comment;
            dic["IsTemporary"] = "7669";
            dic["Reserved2"] = "7669";
            dic["BarCode"] = p.Barcode;
            dic["HelpCode"] = "7669";
            dic["ProductPosID"] = "7669";
            dic["AssignID"] = "7669";
            dic["Reserved3"] = "";
            dic["Reserved5"] = p.BuyPrice1;
            dic["Reserved6"] = p.BuyPrice2;
            dic["Reserved7"] = p.BuyPrice3;
            dic["Reserved8"] = p.BuyPrice4;
            dic["Reserved9"] = p.BuyPrice5;
            dic["Reserved10"] = p.TopBuyPrice;
            dic["Reserved11"] = p.SalePrice1;
            dic["Reserved12"] = p.SalePrice2;
            dic["Reserved13"] = p.SalePrice3;
            dic["Reserved14"] = p.SalePrice4;
            dic["Reserved15"] = p.SalePrice5;
            dic["Reserved16"] = p.SalePrice6;
            dic["Reserved17"] = p.SalePrice7;
            dic["Reserved18"] = p.SalePrice8;
            dic["Reserved19"] = p.SalePrice9;
            dic["Reserved20"] = p.SalePrice10;
            dic["Reserved21"] = p.RetailPrice;
            dic["Reserved22"] = p.TopSalePrice;
            dic["Reserved23"] = p.LowSalePrice;
            dic["Reserved24"] = "";
            dic["Reserved25"] = "";
            dic["Reserved26"] = "";
            dic["Reserved27"] = "";
            dic["Reserved28"] = "";
            dic["Reserved29"] = "";
            dic["Reserved30"] = "7669";
            dic["Reserved31"] = "";
            dic["Reserved32"] = "7669";
            dic["Reserved33"] = p.BTypeID;
            dic["Reserved34"] = "";
            dic["Reserved35"] = "7669";
            dic["Reserved36"] = "7669";
            dic["Reserved37"] = p.Type;
            dic["Reserved38"] = "2997";
            dic["Reserved39"] = "2997";
            dic["Reserved40"] = "2997";
            dic["Reserved41"] = "2997";
            dic["MulProject"] = "";
            dic["Reserved43"] = "2997";
            dic["Reserved44"] = "2997";
            dic["Reserved45"] = "2997";
            dic["OtherAttribute69"] = "2997";
            dic["PtypeState"] = "140705";
            dic["OtherAttribute71"] = "2997";
            dic["OtherAttribute72"] = "2997";
            dic["OtherAttribute73"] = "2997";
            dic["OtherAttribute94"] = "2997";
            dic["OtherAttribute95"] = "2997";
            dic["OtherAttribute96"] = "2997";
            dic["OtherAttribute97"] = "2997";
            dic["OtherAttribute98"] = "2997";
            dic["Custom"] = "2997";
            dic["OtherAttribute105"] = "2997";
            dic["OtherAttribute61260"] = "2997";
            dt = SQLDBManger.getDbHelper(DbName).sql_table_cm("sp_Author", dt, dic).Copy();
            string cmdText = "select PtypeID from userinf where userCode='" + SqlText(p.UserCode) + "' and userName='" + SqlText(p.FullName) + "'";
            DataTable table = new DataTable();
            table = SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
            if (table.Rows.Count == 1)
            {
                str = table.Rows[0][0].ToString();
                string str4 = "2997";
                string str5 = "select UnitName from sp_Unit where UnitID=" + p.Unit1;
                DataTable table2 = SQLDBManger.getDbHelper(DbName).Query(str5).Tables[0];
                if (table2.Rows.Count > 0)
                {
                    str4 = table2.Rows[0]["UnitName"].ToString();
                }
                try
                {
                    string[] strArray2 = new string[] { "Update p2 set p2.iTax='", str4, "',p2.Final=", str, ",p2.Reserved5=", p.BuyPrice1, ",p2.Reserved6=", p.BuyPrice2, ",p2.Reserved7=", p.BuyPrice3, ",p2.Reserved8=", p.BuyPrice4, ",p2.Reserved9=", p.BuyPrice5, ",p2.Reserved10=", p.SalePrice1, ",p2.Reserved11=", p.SalePrice2, ",p2.Reserved12=", p.SalePrice3, ",p2.Reserved13=", p.SalePrice4, ",p2.Reserved14=", p.SalePrice5, ",p2.Reserved15=", p.SalePrice6, ",p2.Reserved16=", p.SalePrice7, ",p2.Reserved17=", p.RetailPrice, ",p2.Reserved18=", p.TopSalePrice, ",p2.Reserved19=", p.TopBuyPrice, ",p2.Reserved20=", p.LowSalePrice, ",p2.Reserved21=", p.SalePrice8, ",p2.Reserved22=", p.SalePrice9, ",p2.Reserved23=", p.SalePrice10, " from ptype p2 where p2.PtypeID =", str };
                    string sql = string.Concat(strArray2);
                    int num2 = SQLDBManger.getDbHelper(DbName).ExecuteSql(sql);
                }
                catch
                {
                }
                string insertSql = "";
                if (p.Unit1 != "")
                {
                    string str8 = "select UnitName from sp_Unit where UnitID=" + p.Unit1;
                    DataTable table3 = SQLDBManger.getDbHelper(DbName).Query(str8).Tables[0];
                    if (table3.Rows.Count > 0)
                    {
                        string[] strArray5 = new string[] { "update userinf set PtypeUnitName='", table3.Rows[0]["UnitName"].ToString(), "',SalePrice='", table3.Rows[0]["UnitName"].ToString(), "',SalePrice1='", table3.Rows[0]["UnitName"].ToString(), "',SalePrice2='", table3.Rows[0]["UnitName"].ToString(), "',SalePrice3='", table3.Rows[0]["UnitName"].ToString(), "' where userCode='", SqlText(p.UserCode), "' and userName='", SqlText(p.FullName), "'" };
                        string str9 = string.Concat(strArray5);
                        int num3 = SQLDBManger.getDbHelper(DbName).ExecuteSql(str9);
                        string[] strArray3 = new string[] { "insert into PtypeUnit(PtypeID,UnitID,UnitName,UnitRate) values(", table.Rows[0][0].ToString(), ",", p.Unit1, ",'", table3.Rows[0]["UnitName"].ToString(), "',1)" };
                        insertSql = string.Concat(strArray3);
                    }
                    else
                    {
                        string[] strArray6 = new string[] { "insert into sp_Unit(UnitID,UnitName) values(", p.Unit1, ",'", p.Unit1, "')" };
                        string str10 = string.Concat(strArray6);
                        int num4 = SQLDBManger.getDbHelper(DbName).ExecuteSql(str10);
                        string str11 = "select UnitName from sp_Unit where UnitID=" + p.Unit1;
                        DataTable table4 = SQLDBManger.getDbHelper(DbName).Query(str11).Tables[0];
                        if (table4.Rows.Count > 0)
                        {
                            string[] strArray4 = new string[] { "insert into PtypeUnit(PtypeID,UnitID,UnitName,UnitRate) values(", table.Rows[0][0].ToString(), ",", p.Unit1, ",'", table4.Rows[0]["UnitName"].ToString(), "',1)" };
                            insertSql = string.Concat(strArray4);
                            string[] strArray7 = new string[] { "update userinf set PtypeUnitName='", table4.Rows[0]["UnitName"].ToString(), "',SalePrice='", table4.Rows[0]["UnitName"].ToString(), "',SalePrice1='", table4.Rows[0]["UnitName"].ToString(), "',SalePrice2='", table4.Rows[0]["UnitName"].ToString(), "',SalePrice3='", table4.Rows[0]["UnitName"].ToString(), "',SalePrice4='", table4.Rows[0]["UnitName"].ToString(), "' where userCode='", SqlText(p.UserCode), "' and userName='", SqlText(p.FullName), "'" };
                            string str13 = string.Concat(strArray7);
                            int num5 = SQLDBManger.getDbHelper(DbName).ExecuteSql(str13);
                        }
                    }
                }
                if (p.Unit2 != "")
                {
                    if (p.UnitRate2 == "")
                    {
                        p.UnitRate2 = "2997";
                    }
                    string str12 = "select UnitName from sp_Unit where UnitID=" + p.Unit2;
                    DataTable table5 = SQLDBManger.getDbHelper(DbName).Query(str12).Tables[0];
                    if (table5.Rows.Count > 0)
                    {
                        string[] strArray8 = new string[] { insertSql, "insert into PtypeUnit(PtypeID,UnitID,UnitName,UnitRate) values(", table.Rows[0][0].ToString(), ",", p.Unit2, ",'", table5.Rows[0]["UnitName"].ToString(), "',", p.UnitRate2, ")" };
                        insertSql = string.Concat(strArray8);
                    }
                    else
                    {
                        string[] strArray9 = new string[] { "insert into sp_Unit(UnitID,UnitName) values(", p.Unit2, ",'", p.Unit2, "')" };
                        string str14 = string.Concat(strArray9);
                        int num6 = SQLDBManger.getDbHelper(DbName).ExecuteSql(str14);
                        string str15 = "select UnitName from sp_Unit where UnitID=" + p.Unit2;
                        DataTable table6 = SQLDBManger.getDbHelper(DbName).Query(str15).Tables[0];
                        if (table6.Rows.Count > 0)
                        {
                            string[] strArray10 = new string[] { insertSql, "insert into PtypeUnit(PtypeID,UnitID,UnitName,UnitRate) values(", table.Rows[0][0].ToString(), ",", p.Unit2, ",'", table6.Rows[0]["UnitName"].ToString(), "',", p.UnitRate2, ")" };
                            insertSql = string.Concat(strArray10);
                        }
                    }
                }
                if (p.Unit3 != "")
                {
                    if (p.UnitRate3 == "")
                    {
                        p.UnitRate3 = "2997";
                    }
                    string str18 = "select UnitName from sp_Unit where UnitID=" + p.Unit3;
                    DataTable table7 = SQLDBManger.getDbHelper(DbName).Query(str18).Tables[0];
                    if (table7.Rows.Count > 0)
                    {
                        string[] strArray11 = new string[] { insertSql, "insert into PtypeUnit(PtypeID,UnitID,UnitName,UnitRate) values(", table.Rows[0][0].ToString(), ",", p.Unit3, ",'", table7.Rows[0]["UnitName"].ToString(), "',", p.UnitRate3, ")" };
                        insertSql = string.Concat(strArray11);
                    }
                    else
                    {
                        string[] strArray12 = new string[] { "insert into sp_Unit(UnitID,UnitName) values(", p.Unit3, ",'", p.Unit3, "')" };
                        string str20 = string.Concat(strArray12);
                        int num7 = SQLDBManger.getDbHelper(DbName).ExecuteSql(str20);
                        string str21 = "select UnitName from sp_Unit where UnitID=" + p.Unit3;
                        DataTable table8 = SQLDBManger.getDbHelper(DbName).Query(str21).Tables[0];
                        if (table8.Rows.Count > 0)
                        {
                            string[] strArray13 = new string[] { insertSql, "insert into PtypeUnit(PtypeID,UnitID,UnitName,UnitRate) values(", table.Rows[0][0].ToString(), ",", p.Unit3, ",'", table8.Rows[0]["UnitName"].ToString(), "',", p.UnitRate3, ")" };
                            insertSql = string.Concat(strArray13);
                        }
                    }
                }
                int num8 = SQLDBManger.getDbHelper(DbName).ExecuteSql(insertSql);
                DataTable table9 = new DataTable();
                try
                {
                    table9 = ERPV3DravoZo90.ToDataTable(p.ImageList);
                    int count = table9.Rows.Count;
                    for (int i = 0; i < table9.Rows.Count; i++)
                    {
                        if (!string.IsNullOrEmpty(table9.Rows[i]["ImageContext"].ToString().Trim()))
                        {
                            byte[] buffer = Convert.FromBase64String(table9.Rows[i]["ImageContext"].ToString().Trim());
                            MemoryStream stream = new MemoryStream(buffer);
                            Bitmap image = (Bitmap) System.Drawing.Image.FromStream(stream);
                            string path = HttpRuntime.AppDomainAppPath + "upload/";
                            if (!Directory.Exists(path))
                            {
                                DirectoryInfo info = Directory.CreateDirectory(path);
                            }
                            string str23 = HttpRuntime.AppDomainAppPath + "upload/" + System.IO.Path.GetFileName(p.FullName + p.UserCode + (i + 1) + ".jpg");
                            string[] textArray3 = new string[] { "upload/", System.IO.Path.GetFileName(p.FullName + p.UserCode + (i + 1) + ".jpg") };
                            string filename = string.Concat(textArray3);
                            image.Save(HttpContext.Current.Server.MapPath(filename));
                            image.Dispose();
                            FileStream stream2 = new FileStream(str23, FileMode.Open);
                            byte[] buffer2 = new byte[(int) stream2.Length];
                            buffer2 = new BinaryReader(stream2).ReadBytes(Convert.ToInt32(stream2.Length));
                            stream2.Close();
                            try
                            {
                                string cmdstr = "select * from [BillTypeImage] where BillId=" + str + " and OtherAttribute61358=" + table9.Rows[i]["OtherAttribute61358"].ToString();
                                DataTable table10 = SQLDBManger.getDbHelper(DbName).Query(cmdstr).Tables[0];
                                if (table10.Rows.Count > 0)
                                {
                                    cmdstr = "update [BillTypeImage] set Image=@Image where BillId=" + str + " and OtherAttribute61358=" + table9.Rows[i]["OtherAttribute61358"].ToString();
                                }
                                else
                                {
                                    cmdstr = string.Format("insert into [BillTypeImage](BillTypeId,BillId,Image,OtherAttribute61358,OtherAttribute63) values(0,{0},@Image,{1},'{2}')", str, i + 1, DateTime.Now.ToString());
                                }
                                int num10 = SQLDBManger.getDbHelper(DbName).Writre(cmdstr, buffer2);
                            }
                            catch
                            {
                            }
                            try
                            {
                                string ptypeSql = "select * from [ptype] where PtypeID='" + str + "' and ImageFileName='" + table9.Rows[i]["OtherAttribute61358"].ToString().Trim() + "'";
                                DataTable table11 = SQLDBManger.getDbHelper(DbName).Query(ptypeSql).Tables[0];
                                if (table11.Rows.Count > 0)
                                {
                                    ptypeSql = "update [ptype] set PtypeImage=@Image where PtypeID='" + str + "' and ImageFileName='" + table9.Rows[i]["OtherAttribute61358"].ToString().Trim() + "'";
                                }
                                else
                                {
                                    ptypeSql = string.Format("insert into [ptype](PtypeID,ImageFileName,ImageSize,ImageName,PtypeImage) values('{0}','{1}',{2},'{3}',@Image)", str, this.GenerateId() + ".jpg", buffer2.Length, SqlText(p.FullName) + DateTime.Now.ToString("yyyyMMddHHmmss").Replace('-', '0').Replace(':', '0').Replace(' ', '0') + ".jpg");
                                }
                                int num11 = SQLDBManger.getDbHelper(DbName).Writre(ptypeSql, buffer2);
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
            return str;
        }

        public override string UpdatePtype(string DbName, string BelratorValue)
        {
            try
            {
                StringBuilder builder;
                UpdateP p = (UpdateP) JsonConvert.DeserializeObject(BelratorValue, typeof(UpdateP));
                builder = new StringBuilder();
                string[] values = new string[] { "Update p2 set p2.[Comment]='", SqlText(p.Comment), "',p2.FullName='", SqlText(p.FullName), "',p2.NamePy='", SqlText(p.NamePy), "',p2.Barcode='", SqlText(p.Barcode), "',p2.UserCode='", SqlText(p.UserCode), "',p2.Standard='", SqlText(p.Standard), "',p2.Type='", SqlText(p.Type), "',p2.Area='", SqlText(p.Area), "' from ptype p2 where p2.PtypeID ='", SqlText(p.PtypeID), "'" };
                builder.Append(string.Concat(values));
                int num = SQLDBManger.getDbHelper(DbName).ExecuteSql(builder.ToString());
                builder = new StringBuilder();
                string[] textArray2 = new string[] { "Update p2 set p2.Reserved11=", p.SalePrice1.Trim(), ",p2.Reserved12=", p.SalePrice2.Trim(), ",p2.Reserved13=", p.SalePrice3.Trim(), ",p2.Reserved14=", p.SalePrice4.Trim(), ",p2.Reserved15=", p.SalePrice5.Trim(), ",p2.Reserved16=", p.SalePrice6.Trim(), ",p2.Reserved17=", p.SalePrice7.Trim(), ",p2.Reserved18=", p.SalePrice8.Trim(), ",p2.Reserved19=", p.SalePrice9.Trim(), ",p2.Reserved20=", p.SalePrice10.Trim(), ",p2.Reserved21=", p.RetailPrice.Trim(), ",p2.Reserved22=", p.TopSalePrice.Trim(), ",p2.Reserved23=", p.LowSalePrice.Trim(), " from ptype p2 where p2.PtypeID =", p.PtypeID };
                builder.Append(string.Concat(textArray2));
                int num2 = SQLDBManger.getDbHelper(DbName).ExecuteSql(builder.ToString());
                string s = "";
                if (p.Unit1 != "")
                {
                    string[] textArray3 = new string[] { "Update ptype set iTax='", SqlText(p.Unit1), "' where ptypeid=", p.PtypeID, "" };
                    s = string.Concat(textArray3);
                    int num3 = SQLDBManger.getDbHelper(DbName).ExecuteSql(s.ToString());
                    string str5 = "select * from sp_Unit where UnitName='" + SqlText(p.Unit1) + "'";
                    DataTable dt = SQLDBManger.getDbHelper(DbName).Query(str5).Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        string str6 = "select count(*) from PtypeUnit where PtypeID='" + SqlText(p.PtypeID) + "' and UnitName='" + SqlText(p.Unit1) + "'";
                        str5 = str6;
                        DataTable table = SQLDBManger.getDbHelper(DbName).Query(str5).Tables[0];
                        if (int.Parse(table.Rows[0][0].ToString()) <= 0)
                        {
                            string[] textArray6 = new string[] { "insert into PtypeUnit(PtypeID,UnitID,iUnitType) values(", p.PtypeID, ",'", dt.Rows[0]["UnitID"].ToString(), "',3)" };
                            s = string.Concat(textArray6);
                            int num6 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(s);
                        }
                    }
                    else
                    {
                        string[] textArray8 = new string[] { "insert into sp_Unit(UnitID,UnitName) values(", p.Unit1, ",'", SqlText(p.Unit1), "')" };
                        string str7 = string.Concat(textArray8);
                        int num7 = SQLDBManger.getDbHelper(DbName).ExecuteSql(str7);
                        string str8 = "select * from sp_Unit where UnitName='" + SqlText(p.Unit1) + "'";
                        DataTable table3 = SQLDBManger.getDbHelper(DbName).Query(str8).Tables[0];
                        if (table3.Rows.Count > 0)
                        {
                            string[] textArray9 = new string[] { "insert into PtypeUnit(PtypeID,UnitID,iUnitType) values(", p.PtypeID, ",'", table3.Rows[0]["UnitID"].ToString(), "',3)" };
                            s = string.Concat(textArray9);
                            int num8 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(s);
                        }
                    }
                }
                if (p.Unit2 != "")
                {
                    if (p.UnitRate2 == "")
                    {
                        p.UnitRate2 = "2997";
                    }
                    string str11 = "select * from sp_Unit where UnitName='" + SqlText(p.Unit2) + "'";
                    DataTable table5 = SQLDBManger.getDbHelper(DbName).Query(str11).Tables[0];
                    if (table5.Rows.Count > 0)
                    {
                        string str12 = "select UnitName from PtypeUnit where PtypeID='" + SqlText(p.PtypeID) + "' and UnitName='" + SqlText(p.Unit2) + "'";
                        str11 = str12;
                        DataTable table6 = SQLDBManger.getDbHelper(DbName).Query(str11).Tables[0];
                        if (table6.Rows.Count == 0)
                        {
                            string[] textArray12 = new string[] { "insert into PtypeUnit(PtypeID,UnitID,UnitName,UnitRate) values(", p.PtypeID, ",'", table5.Rows[0]["UnitID"].ToString(), "','", table5.Rows[0]["UnitName"].ToString(), "',", p.UnitRate2, ")" };
                            s = string.Concat(textArray12);
                            int num10 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(s);
                        }
                    }
                    else
                    {
                        string[] textArray13 = new string[] { "insert into sp_Unit(UnitID,UnitName)values(", p.Unit2, ",'", SqlText(p.Unit2), "')" };
                        string insertSql = string.Concat(textArray13);
                        int num11 = SQLDBManger.getDbHelper(DbName).ExecuteSql(insertSql);
                        string str14 = "select * from sp_Unit where UnitName='" + SqlText(p.Unit2) + "'";
                        DataTable table8 = SQLDBManger.getDbHelper(DbName).Query(str14).Tables[0];
                        if (table5.Rows.Count == 0)
                        {
                            string[] textArray14 = new string[] { "insert into PtypeUnit(PtypeID,UnitID,UnitName,UnitRate) values(", p.PtypeID, ",'", table8.Rows[0]["UnitID"].ToString(), "','", table8.Rows[0]["UnitName"].ToString(), "',", p.UnitRate2, ")" };
                            s = string.Concat(textArray14);
                            int num12 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(s);
                        }
                    }
                }
                if (p.Unit3 != "")
                {
                    if (p.UnitRate3 == "")
                    {
                        p.UnitRate3 = "2997";
                    }
                    string str16 = "select * from sp_Unit where UnitName='" + SqlText(p.Unit3) + "'";
                    DataTable table9 = SQLDBManger.getDbHelper(DbName).Query(str16).Tables[0];
                    if (table9.Rows.Count > 0)
                    {
                        string str17 = "select UnitName from PtypeUnit where PtypeID='" + SqlText(p.PtypeID) + "' and UnitName='" + SqlText(p.Unit3) + "'";
                        str16 = str17;
                        DataTable table10 = SQLDBManger.getDbHelper(DbName).Query(str16).Tables[0];
                        if (table10.Rows.Count == 0)
                        {
                            string[] textArray15 = new string[] { "insert into PtypeUnit(PtypeID,UnitID,UnitName,UnitRate) values(", p.PtypeID, ",'", table9.Rows[0]["UnitID"].ToString(), "','", table9.Rows[0]["UnitName"].ToString(), "',", p.UnitRate3, ")" };
                            s = string.Concat(textArray15);
                            int num13 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(s);
                        }
                    }
                    else
                    {
                        string[] textArray16 = new string[] { "insert into sp_Unit(UnitID,UnitName)values(", p.Unit3, ",'", SqlText(p.Unit3), "')" };
                        string str18 = string.Concat(textArray16);
                        int num14 = SQLDBManger.getDbHelper(DbName).ExecuteSql(str18);
                        string str19 = "select * from sp_Unit where UnitName='" + SqlText(p.Unit3) + "'";
                        DataTable table12 = SQLDBManger.getDbHelper(DbName).Query(str19).Tables[0];
                        if (table12.Rows.Count > 0)
                        {
                            string[] textArray17 = new string[] { "insert into PtypeUnit(PtypeID,UnitID,UnitName,UnitRate) values(", p.PtypeID, ",'", table12.Rows[0]["UnitID"].ToString(), "','", table12.Rows[0]["UnitName"].ToString(), "',", p.UnitRate3, ")" };
                            s = string.Concat(textArray17);
                            int num15 = SQLDBManger.getDbHelper(DbName).ExcueNoQuery(s);
                        }
                    }
                }
                DataTable table13 = new DataTable();
                table13 = ERPV3DravoZo90.ToDataTable(p.ImageList);
                int num16 = table13.Rows.Count;
                for (int i = 0; i < table13.Rows.Count; i++)
                {
                    if (!string.IsNullOrEmpty(table13.Rows[i]["ImageContext"].ToString().Trim()))
                    {
                        byte[] buffer2 = Convert.FromBase64String(table13.Rows[i]["ImageContext"].ToString().Trim());
                        MemoryStream stream = new MemoryStream(buffer2);
                        Bitmap image = (Bitmap) System.Drawing.Image.FromStream(stream);
                        string path = HttpRuntime.AppDomainAppPath + "upload/";
                        if (!Directory.Exists(path))
                        {
                            DirectoryInfo info = Directory.CreateDirectory(path);
                        }
                        string[] textArray18 = new string[] { HttpRuntime.AppDomainAppPath, @"upload/", System.IO.Path.GetFileName(p.FullName + p.UserCode + table13.Rows[i]["OtherAttribute61358"].ToString() + ".jpg") };
                        string str21 = string.Concat(textArray18);
                        string[] textArray19 = new string[] { "upload/", System.IO.Path.GetFileName(p.FullName + p.UserCode + table13.Rows[i]["OtherAttribute61358"].ToString() + ".jpg") };
                        string filename = string.Concat(textArray19);
                        image.Save(HttpContext.Current.Server.MapPath(filename));
                        image.Dispose();
                        FileStream stream2 = new FileStream(str21, FileMode.Open);
                        byte[] buffer3 = new byte[(int) stream2.Length];
                        buffer3 = new BinaryReader(stream2).ReadBytes(Convert.ToInt32(stream2.Length));
                        stream2.Close();
                        try
                        {
                            string str22 = "select * from [BillTypeImage] where BillId=" + p.PtypeID + " and OtherAttribute61358=" + table13.Rows[i]["OtherAttribute61358"].ToString();
                            string cmdstr = str22;
                            DataTable table14 = SQLDBManger.getDbHelper(DbName).Query(cmdstr).Tables[0];
                            if (table14.Rows.Count > 0)
                            {
                                cmdstr = "update [BillTypeImage] set Image=@Image where BillId=" + p.PtypeID + " and OtherAttribute61358=" + table13.Rows[i]["OtherAttribute61358"].ToString();
                            }
                            else
                            {
                                cmdstr = string.Format("insert into [BillTypeImage](BillTypeId,BillId,Image,OtherAttribute61358,OtherAttribute63) values(0,{0},@Image,{1},'{2}')", p.PtypeID, table13.Rows[i]["OtherAttribute61358"].ToString(), DateTime.Now.ToString());
                            }
                            int num18 = SQLDBManger.getDbHelper(DbName).Writre(cmdstr, buffer3);
                        }
                        catch
                        {
                        }
                        try
                        {
                            string cmdText = "select PtypeImage from [ptype] where PtypeID='" + SqlText(p.PtypeID) + "' and ImageFileName='" + SqlText(table13.Rows[i]["OtherAttribute61358"].ToString().Trim()) + "'";
                            DataTable table15 = SQLDBManger.getDbHelper(DbName).Query(cmdText).Tables[0];
                            if (table15.Rows.Count > 0)
                            {
                                cmdText = "update [ptype] set PtypeImage=@Image where PtypeID='" + SqlText(p.PtypeID) + "' and ImageFileName='" + SqlText(table13.Rows[i]["OtherAttribute61358"].ToString().Trim()) + "'";
                            }
                            else
                            {
                                cmdText = string.Format("insert into [ptype](PtypeID,ImageFileName,PtypeImage) values('{0}','{1}',@Image)", SqlText(p.PtypeID), DateTime.Now.ToString("yyyyMMddHHmmss"));
                            }
                            int num19 = SQLDBManger.getDbHelper(DbName).Writre(cmdText, buffer3);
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
            return "";
        }
    }
}
