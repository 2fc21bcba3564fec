/*
 * Each method here builds a T-SQL string from the phone client's arguments and runs it against the
 * database that SQLDBManger.getDbHelper resolves for DbName. Every caller-supplied value placed
 * inside a quoted literal first goes through SqlText. The methods cover four areas: a daily
 * summary of PDADateflowcfbackup rows within a time window, registering a new customer through the
 * case_btype script, listing expired stock batches, and serial-number stock and tracking lookups.
 * AddBtype is the only method that chains further calls, using the new BTypeID for them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using DBUtility.DBManager;
using System.Windows.Forms;
using Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using System.Security.Cryptography;

using Aspose.Cells;
namespace DBUtility.PhoneInterface
{
    internal partial class BillAuditPhoneInterface : BasePhoneInterface
    {
        /// <summary>
        /// Doubles each single quote so that a value such as O'Neil becomes O''Neil and stays
        /// inside the surrounding '...' literal. Null is returned unchanged, so string
        /// concatenation then inserts nothing between the quotes.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 启动今日数据
        /// </summary>
        /// <param name="DbName"></param>
        /// <param name="stypeid"></param>
        /// <returns></returns>
        public override System.Data.DataTable TodayDataa(string DbName, string stypeid,string StartTime,string EndTime)
        {
            StringBuilder strSql = new StringBuilder();
            // The IF chooses between two summaries. Branch 1 runs when any row in the
            // StartTime..EndTime window still has IsReadonly = '0'. Otherwise branch 2 runs. The
            // result column tells the caller which branch produced the rows.
            strSql.Append("  if (select count(*) from PDADateflowcfbackup where IsReadonly = '0' and CreateTime>='" + SqlText(StartTime) + "' and CreateTime<='" + SqlText(EndTime) + "') > 0 ");
            strSql.Append("    begin ");
            // Branch 1 counts only unread rows, one output row per SNumStart/SNumEnd pair. The
            // task count is the inclusive range size, so start 1 and end 10 give '任务:10个'. Rows
            // whose cfstate is 0 are counted as uncommitted orders.
            strSql.Append("      select 1 result,cast(count(1) as varchar) allnumber,'任务:'+cast(SNumEnd- SNumStart+1 as varchar) +'个' tasknumber,'未提交的订单'+Cast(count(case when cfstate=0 then 1 else null end) as varchar)+'单' errornumber from PDADateflowcfbackup where IsReadonly = '0' and SNumEnd <> 0 and CreateTime>='" + SqlText(StartTime) + "' and CreateTime<='" + SqlText(EndTime) + "' group by SNumEnd,SNumStart; ");
            strSql.Append("    end ");
            strSql.Append("  else ");
            strSql.Append("    begin ");
            // Branch 2 puts the same window-wide count of read rows (IsReadonly = '1') into
            // allnumber on every group. Its grouping, unlike branch 1, includes rows of any
            // IsReadonly value.
            strSql.Append("      select 2 result,(select count(*) from PDADateflowcfbackup where IsReadonly = '1' and CreateTime>='" + SqlText(StartTime) + "' and CreateTime<='" + SqlText(EndTime) + "') allnumber,'任务:'+cast(SNumEnd- SNumStart+1 as varchar) +'个' tasknumber,'未提交的订单'+Cast(count(case when cfstate=0 then 1 else null end) as varchar)+'单' errornumber from PDADateflowcfbackup where SNumEnd <> 0 and CreateTime>='" + SqlText(StartTime) + "' and CreateTime<='" + SqlText(EndTime) + "' group by SNumEnd,SNumStart; ");
            strSql.Append("    end");

            // Only the first result set is read. Each branch issues a single SELECT, so that set
            // holds the chosen summary.
            return  SQLDBManger.getDbHelper(DbName).Query(strSql.ToString()).Tables[0];
        }
        public override string AddBtype(string DbName,string editionname, string Parid, string UserCode, string FullName,
                          string TelAndAddress, string LinkMan1, string LinkMobile1,
                          string LinkTel1, string LinkComment1, string pricetype,
                          string ETypeID, string UpdateReason, string Image1,
                          string Image2, string Image3, string Longitude, string Latitude, string Distance
                           , string LineID, string loginid, string GatherBTypeID)
        {

            #region
            // The parameter names must match the placeholders the case_btype script expects. Many
            // method arguments are never copied here, and several fields get fixed placeholder
            // text instead.
            var dicParams = new Dictionary<string, object>();
            var sqlcm = new DataTable();

                dicParams["parid"] = Parid;
                // The script's pricetype parameter is always retail price, whatever the caller
                // passed. The caller's choice travels only through BPriceTypeName below.
                dicParams["pricetype"] = "零售价";
                dicParams["BName"] = FullName;
                dicParams["BAddUser"] = FullName;
                dicParams["BNumber"] = UserCode;
                dicParams["BLinkPhone1"] = LinkTel1;
                dicParams["BLinkPhone2"] = TelAndAddress;
                dicParams["BLinkPhone3"] = "";
                dicParams["BLinkMan1"] = LinkMan1;
                dicParams["BLinkMan2"] = "";
                dicParams["BLinkMan3"] = "";
                dicParams["BAddress"] = "未添加";
                dicParams["BAuthorize"] = "未添加";
                
                dicParams["BQTcomment1"] = LinkComment1;


                dicParams["BSpare1"] = "";
                dicParams["BSpare2"] = "1";
                dicParams["Longitude"] = "";
                dicParams["Latitude"] = "";


                // Passes through only the seven recognised price names. Any other value, for
                // example an empty string or an unknown name, becomes string.Empty.
                dicParams["BPriceTypeName"] = pricetype == "零售价" ? "零售价" : (pricetype == "批发价" ? "批发价" : (pricetype == "销售价1" ? "销售价1" : (pricetype == "销售价2" ? "销售价2" :
            (pricetype == "销售价3" ? "销售价3" : pricetype == "采购价1" ? "采购价1" : (pricetype == "采购价2" ? "采购价2" : string.Empty)))));
                dicParams["BSalesMan"] = "未添加";
                dicParams["BSalesTel"] = "未添加";
                dicParams["BSalesAddress"] = "未添加";
                dicParams["BFax"] = "未添加";
                dicParams["BAddress2"] = "";
                dicParams["BSalesPhone"] = "";
                dicParams["BImage"] = "";
                dicParams["BEMail"] = "未添加";
                dicParams["BannuncementType"] = "";
                dicParams["BannuncementContent"] = "";
                dicParams["BRemark"] = "";


                // The returned table is copied before use. A non-empty result is treated as a
                // successful insert, and an empty one skips all follow-up work.
                sqlcm = SQLDBManger.getDbHelper(DbName).sql_table_cm("Sql_DataflowJson2\\CMBV13\\case_btype", sqlcm, dicParams).Copy();

                string newbtype = "";
                if (sqlcm.Rows.Count > 0)
                {
                    if (sqlcm.Rows.Count > 0)
                        newbtype = SQLDBManger.getDbHelper(DbName).sqltoname("select BTypeID from Att_BaseType where BSpare4='" + SqlText(UserCode) + "' and BName='" + SqlText(FullName) + "'", 0);

                    try
                    {
                        // sqltoname yields this marker when nothing matched. In that case no
                        // follow-up runs, and the marker itself is what the method returns.
                        if (newbtype == "未获取到") //没取到的退回到程序现在位置还原
                        {

                        }
                        else
                        {
                            // The follow-up calls go through the interface version named by
                            // editionname, so the update path runs that version's implementation.
                            BasePhoneInterface basePhoneInterface = PhoneInterfaceManger.getPhoneInterfaceVersion(editionname);
                            // An existing customer record for this ID is updated with the contact,
                            // image, location and line data. Otherwise a new review record is
                            // inserted with an empty first argument.
                            if (basePhoneInterface.UpdateCustomerifexists(DbName, newbtype))
                            {
                                if (basePhoneInterface.UpdateCustomerupdate(DbName, newbtype, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, FullName, LinkMobile1, pricetype))
                                { }
                            }
                            else
                            {
                                //shenhe传 空
                                if (UpdateCustomerinsertdatashenhe(DbName, "", newbtype, loginid, TelAndAddress, TelAndAddress, UpdateReason, LinkMan1, LinkMobile1, Image1, Image2, Image3, Longitude, Latitude, Distance, LineID, loginid, FullName, LinkMobile1))
                                { }
                            }
                            // Coordinates are saved only when Longitude is non-empty. A null
                            // Longitude would throw here, and the catch below would absorb it.
                            if (Longitude.ToString() != "")
                            {
                                var s = savedata(DbName, newbtype, Longitude, Latitude);
                            }
                            // A non-empty LineID also assigns the new customer to that route for
                            // loginid.
                            if (!string.IsNullOrEmpty(LineID))
                            {  //新增客户切换线路
                                var r = insertnewbtypeid(DbName, newbtype, LineID, loginid);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // Any exception in the follow-up steps is swallowed, so the caller still
                    // receives the ID even if the updates only partly ran.
                    return newbtype;//返回新增的btypeid
                }
                else
                    return newbtype; //不成功，返回空
            #endregion
        }
        //实盘，下载商品库存，这个是库存里面的数量，和上面存在一起
        public override System.Data.DataTable GetStockGoodsNumber(string DbName, string KTypeid, string PTypeid)
        {
            DataTable dt = new DataTable();
            string kw = "";
            StringBuilder sbsql = new StringBuilder();
            // PTypeid and KTypeid are optional. Each non-blank one appends an AND on alias a1,
            // which in the final SELECT refers to PubStockInfoBatchSub.
            if (PTypeid.ToString().Trim() != "")
            {
                kw = string.Format("{0} and a1.PTypeID='{1}'", kw, SqlText(PTypeid));
            }
            if (KTypeid.ToString().Trim() != "")
            {
                kw = string.Format("{0} and a1.KTypeID='{1}'", kw, SqlText(KTypeid));   //全部仓库加条件 and b1.KTypeid=0//这里的改变了源码化了.然后修改写的 如果全部仓库有这个需要加个判断
            }

            sbsql.Append("select b.PTypeID,case when b.BatchNumber is null then '' else b.BatchNumber end as BatchNumber,a.KTypeID,isnull(max(a1.DoerTime),BatchProduceTime)DoerTime ");
            // The expiry date is the production time plus ProductLife months. kc compares that
            // date with the current time.
            sbsql.Append(",(case when getdate()<DATEADD(MM,ProductLife,BatchProduceTime) then '未过期' ");
            sbsql.Append("when getdate()=DATEADD(MM,ProductLife,BatchProduceTime) then '即将过期' ");
            sbsql.Append("when getdate()>DATEADD(MM,ProductLife,BatchProduceTime) then '已过期' end) kc,isnull(ProductLife,0) as ProductLife ");
            // Counts the days from today to the expiry date, using only the date part of
            // BatchProduceTime (style 112 gives yyyymmdd). An expired batch gives a negative
            // number.
            sbsql.Append(",DateDiff(DAY,getdate(),DATEADD(MM,ProductLife,convert(datetime,SUBSTRING(convert(varchar,BatchProduceTime,112),1,4)+'-'+SUBSTRING(convert(varchar,BatchProduceTime,112),5,2)+'-'+SUBSTRING(convert(varchar,BatchProduceTime,112),7,2),120))) ProductLifeNum ");
            sbsql.Append("into #temp from [Cfv50Second1156].dbo.PubStockInfoBatch a ");
            sbsql.Append("left join PubProductBaseSub b on a.PTypeID=b.PTypeID ");
            sbsql.Append("left join [Cfv50Second1156].dbo.PubStockInfoBatchSub a1 on a.BatchNumber=a1.BatchNumber and a.PTypeID=a1.PTypeID ");
            // Only batches already past expiry enter #temp, so kc there is always '已过期'. A batch
            // is also left out when its concatenated number, product, warehouse and restriction
            // key matches an open (isclose = 0) row in MyStockOrderDateFlowback.
            sbsql.Append("where getdate()>DATEADD(MM,ProductLife,BatchProduceTime) and BNumber+Cast(a.PTypeID as varchar)+Cast(a.KTypeID as varchar)+OStockRestrict not in (select cast(BillNumberId as varchar)+Cast(PTypeID as varchar)+Cast(KTypeID as varchar)+OStockRestrict from MyStockOrderDateFlowback where isclose=0) ");
            sbsql.Append("group by b.PTypeID, b.BatchNumber, a.KTypeID, BatchProduceTime, ProductLife ");
            // Joins the temp rows back to batch detail on PTypeID alone. A product with several
            // batch rows therefore repeats once per match. CheckNum and show_check are returned
            // empty for the client to fill in.
            sbsql.Append("select a.PTypeID,a.BatchNumber,a.KTypeID,case when a1.DoerTime is null then '' else a1.DoerTime end as DoerTime,a1.BatchQty StockNum,kc,ProductLife,'' as CheckNum,'仓库' Pname,'' as show_check,a.ProductLifeNum from #temp a left join PubStockInfoBatchSub a1 on a.PTypeID=a1.PTypeID where 1=1 ");
            sbsql.Append(" " + kw);



            return DBUtility.DBManager.SQLDBManger.getDbHelper(DbName).Query(sbsql.ToString()).Tables[0];
        }
        /// <summary>
        /// 查看库存序列号
        /// </summary>
        /// <param name="STypeID_"></param>
        /// <param name="KtypeId"></param>
        /// <param name="PtypeId"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetSerialStock(string DbName, string STypeID_, string KtypeId, string PtypeId)
        {
            DataTable dt = new DataTable();
            string kw = "";
            string kwKc = "";
            // Both optional filters are skipped when their argument is an empty string. A null
            // argument passes this test and produces a literal comparison with ''.
            if (KtypeId != "")
            {
                kw = string.Format("{0} and A1.KTypeId='{1}'", kw, SqlText(KtypeId));
            }

            if (STypeID_ != "")
            {
                kw = string.Format("{0} and NX.STypeId ='{1}'", kw, SqlText(STypeID_));
            }

            string kw0 = "";
            if (KtypeId != "")
            {
                // kw0 serves the first, unaliased query, and kw serves the second query, which
                // uses alias NX. When a warehouse is given, this assignment replaces whatever kw
                // held before.
                kw0 = string.Format(" and Ktypeid ='{0}'", SqlText(KtypeId));
                kw = string.Format(" and NX.KTypeID='{0}'", SqlText(KtypeId));   //全部仓库加条件 and b1.KTypeid=0//这里的改变了源码化了.然后修改写的 如果全部仓库有这个需要加个判断
            }

            // Two SELECT statements are sent in one batch against the same view. Both are filtered
            // by the product ID.
            string sql = "select * from ZTA_Stk_SerialStock_Query where PTypeID='" + SqlText(PtypeId) + "'" + kw0 + " select * from ZTA_Stk_SerialStock_Query NX where NX.PTypeID='" + SqlText(PtypeId) + "'" + kw;
            return SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);
        }
        /// <summary>
        /// 查看序列号追溯
        /// </summary>
        /// <param name="STypeID_"></param>
        /// <param name="PTypeSerial"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetSerialTrackOnLine(string DbName, string STypeID_, string PTypeSerial)
        {
            DataTable dt = new DataTable();
            string kw = "";
            if (STypeID_ != "")
            {
                kw = string.Format("{0} and STypeId ='{1}'", kw, SqlText(STypeID_));
            }
            // The trace covers every record of the exact serial number, oldest first by
            // CreateTime.
            string sql = string.Format("select * from ZTA_Stk_SerialTrack_Query where SerialNumber ='{0}' order by CreateTime",SqlText(PTypeSerial));
            return SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), dt);
        }
        /// <summary>
        /// 查看序列号门店单据点击取回序列号
        /// </summary>
        /// <param name="STypeID_"></param>
        /// <param name="KtypeId"></param>
        /// <param name="Serial"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetSerial(string DbName, string STypeID_, string KtypeId, string Serial)
        {
            // Echoes the Serial and KtypeId arguments back as columns of a single row. PTypeID is
            // taken from whatever PTypeSerial resolves to in this statement.
            string sql = "select Serial = '"+SqlText(Serial)+ "', PTypeID = PTypeSerial, KtypeId = '"+ SqlText(KtypeId) + "'";
            System.Data.DataTable Table = new System.Data.DataTable();
            return SQLDBManger.getDbHelper(DbName).sql_table(sql.ToString(), Table);
        }
    }

}
