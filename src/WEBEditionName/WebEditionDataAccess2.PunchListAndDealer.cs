/*
 * Builds and runs SQL Server queries for acceptance (punch) order lists and their export, monthly
 * order counts, a menu-permission check, and dealer account settings, each through a helper looked
 * up by DBName. The list and export methods build their filters the same way: a login filter, a
 * month filter chosen by aType, and, when aType is "true", an OR chain of months read through
 * GetDayRecords. Before it counts and pages rows, the list method first runs a batch of UPDATE
 * statements on Repair_Imform, and the table it returns comes from the paging query. The dealer
 * methods turn "true"/"false" strings into single UPDATE or DELETE statements, and every string
 * value is passed through EscapeSqlValue before it is quoted.
 */
using System;
using System.Data;
using System.Text;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess2:BaseWEBEditionName
    {
        /// <summary>
        /// 验收订单
        /// </summary>
        /// <param name="aLoginID"></param>
        /// <param name="aStrDate"></param>
        /// <param name="aEndDate"></param>
        /// <param name="aType"></param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <param name="recordCount"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetPunchListByUser(string aLoginID, string aStrDate, string aEndDate, string aType, int pageSize, int page, ref int recordCount,string order, string DBName)
        {
            // When aStrDate is empty, strDate falls back to today's short date string, so nowDate
            // below always gets a value; DateTime.Parse reads that string with the same current
            // culture that produced it.
            string strDate;
            if (!string.IsNullOrEmpty(aStrDate))
                strDate = aStrDate;
            else
                strDate = DateTime.Now.ToShortDateString();

            // DateTime.Parse throws a FormatException if aStrDate is text the current culture
            // cannot read as a date. nowDate has the yyyy-MM form, which is the same
            // seven-character text that convert(varchar(7),…,120) yields on the server, so the two
            // compare as plain strings.
            DateTime dt = DateTime.Parse(strDate);
            string nowDate = dt.ToString("yyyy-MM");
            // dates stays empty unless aType is "true"; it fills placeholder {3} of the query
            // template.
            string dates = "";
            //锁单
            StringBuilder secwhere = new StringBuilder();
            // With no login given, the filter accepts rows whose isstop is 0 or 1 instead of
            // restricting them to one dealer.
            if (string.IsNullOrEmpty(aLoginID))
            {
                secwhere.Append(" and (d.isstop=0 or d.isstop=1)");
            }
            else
            {
                // The login is escaped before it is placed inside the quotes of the SQL text.
                secwhere.AppendFormat(" and d.LoginId='{0}'", EscapeSqlValue(aLoginID));
            }

            // secre fills placeholder {0} and is applied in both subqueries; secst fills {1} and
            // appears only in the product subquery.
            StringBuilder secre = new StringBuilder();
            StringBuilder secst = new StringBuilder();
            //选择年月
            if (aType == "true")
            {

                // In "true" mode, aStrDate must start with year and month separated by a hyphen.
                // Split('-') then parses parts 0 and 1, so for text of the form YYYY-MM-DD only
                // the first two parts are used. Fewer than two parts throws
                // IndexOutOfRangeException, and non-numeric parts throw FormatException.
                if (!string.IsNullOrEmpty(aStrDate))
                {

                    // This requires Punch_Time and ri.Completed_Time to fall in the same month,
                    // compared as seven-character style-120 strings.
                    secwhere.Append(" and convert(varchar(7),Punch_Time,120)=convert(varchar(7),ri.Completed_Time,120)");
                    string temdate = aStrDate.ToString();
                    string[] temdates = temdate.Split('-');
                    int ye = Int32.Parse(temdates[0]);
                    int mo = Int32.Parse(temdates[1]);
                    // ye and mo are ints, so they are formatted as bare digits with no quotes and
                    // need no escaping.
                    secre.AppendFormat(@" and year(Punch_Time)={0} and month(Punch_Time)={1}", ye, mo);
                    // secst filters on CreateTime rather than Punch_Time. It has no leading space,
                    // so it relies on the space the template puts before {1}.
                    secst.AppendFormat(@"and year(CreateTime)={0} and month(CreateTime)={1}", ye, mo);
                }

                // The OR branches appended below are grouped with this first condition in one pair
                // of parentheses, so the other AND filters apply to every branch. Any reordering of
                // this string changes which rows qualify.
                dates = @" and (convert(varchar(7),Punch_Time,120)=convert(varchar(7),ri.Completed_Time ,120)";


                // 获取时间
                DataTable time = GetDayRecords("近2个月", nowDate, DBName);
                // Each row from GetDayRecords adds one OR branch. The branch matches Punch_Time in
                // the month one after the row's dates value, but only when that month is not later
                // than the Completed_Time month.
                if (time.Rows.Count > 0)
                {
                    for (int i = 0; i < time.Rows.Count; i++)
                    {
                        dates = dates +
                                @"   or ( convert(varchar(7),dateadd(month,+1,'" +
                                time.Rows[i]["dates"].ToString() + "'),120)=convert(varchar(7),Punch_Time,120) and convert(varchar(7),Punch_Time,120)<=convert(varchar(7),ri.Completed_Time,120)  ) ";
                    }
                }
                // This closes the parenthesis opened in the first assignment to dates; without it
                // the SQL would not parse.
                dates = dates + ")";

            }
            else if (aType == "false")
            {
                //选择年月
                if (!string.IsNullOrEmpty(aStrDate) && !string.IsNullOrEmpty(aEndDate))
                {
                    ///设置锁单年月
                    secre.AppendFormat(@" and convert(varchar(7),Punch_Time,120)>='{0}' and convert(varchar(7),Punch_Time,120)<='{1}'", EscapeSqlValue(aStrDate), EscapeSqlValue(aEndDate));
                    // In "false" mode both bounds are compared as text, so they order correctly
                    // only when the inputs use the same zero-padded yyyy-MM form as the server
                    // side. The filters for secre and secst are identical here.
                    secst.AppendFormat(@" and convert(varchar(7),Punch_Time,120)>='{0}' and convert(varchar(7),Punch_Time,120)<='{1}'", EscapeSqlValue(aStrDate), EscapeSqlValue(aEndDate));

                }
                else if (!string.IsNullOrEmpty(aStrDate))
                {
                    ///设置锁单年月
                    secre.AppendFormat(@" and convert(varchar(7),Punch_Time,120)='{0}'", EscapeSqlValue(aStrDate));
                    // When only the start is given, the filter matches that single month; with
                    // neither date given, no date filter is added at all.
                    secst.AppendFormat(@" and convert(varchar(7),Punch_Time,120)='{0}'", EscapeSqlValue(aStrDate));
                }

            }

            // In the template, {0}=secre, {1}=secst, {2}=secwhere and {3}=dates. rCs holds
            // estimate rows, and LEFT JOIN sCs keeps every estimate even when no product row has a
            // matching Productfile_Activation. The CASE takes the first branch that matches, so a
            // gap of exactly 3 days gives '3天以内', not the >=3 label.
            string sql = string.Format(@"SELECT  '测量' AS  Task_TypeR,* ,'产品激活' AS  Task_TypeS,* 
							from
								(
									SELECT est_CustName,est_Address,ce.Est_Id,est_orderno,ce.Completed_Time,est_CompleteMeasure,EstRefectureDate=case when ce.Est_Id is null then '小于编辑时间' when datediff(day,ce.Completed_Time,est_CompleteMeasure) < 0 then '大于编辑时间' when datediff(day,ce.Completed_Time,est_CompleteMeasure) between 0 and 3 then '3天以内' when datediff(day,ce.Completed_Time,est_CompleteMeasure) >=3 then '编辑时间=测量+3' else '小于编辑时间' end
									FROM  Customer_EstNoQuery ce   where  Est_Id is not null  {0}   {2} {3} and (SELECT top 1 Task_Id from [DingDan].[dbo].[Repair_Imform] where Punch_Id =ce.Est_Id and Task_State = '3' )>0 ) AS rCs
							LEFT JOIN (
									 Select po_CustName,po_Address,cp.po_orderno,cp.Productfile_Activation,cp.Completed_Time,po_CompleteDate,poRefectureDate=case when cp.po_id is null then '小于编辑时间' when datediff(day,cp.Completed_Time,po_CompleteDate) < 0 then '大于编辑时间' when datediff(day,cp.Completed_Time,po_CompleteDate) between 0 and 3 then '3天以内' when datediff(day,cp.Completed_Time,po_CompleteDate) >=3 then '编辑时间=产品激活+3' else '小于编辑时间' end
                                    From Customer_PONoQuery cp     where  po_id is not null  {0}  {2}  {1} and Productfile_Activation is not null )  With(Nolock) AS sCs   on rCs.Est_Id = sCs.Productfile_Activation
								 ORDER BY   Punch_id", secre, secst, secwhere, dates);

            // order1 is reused for two separate SQL batches and is reassigned before each one.
            StringBuilder order1 = new StringBuilder();
            // The delete below runs only when the first cell this lookup returns reads exactly
            // "false".
            string db = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).GetFirstCell("select  DBName from tb_Enterprise where LoginId=''").ToString();
            if (db == "false")
            {
                //自动订单删除
                order1 = new StringBuilder();
                // This removes Repair_Imform rows that have no Punch_Id.
                order1.Append("delete from Repair_Imform where  Punch_Id is null");
                DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(order1.ToString());
            }

            // Every statement appended from here on is sent to the server as one batch, in the
            // order appended, so later statements see the values that earlier ones wrote.
            order1 = new StringBuilder();
            // Copies the production-site position name onto rows matched by Task_Id, skipping one
            // fixed site id. The next append continues this WHERE clause.
            order1.Append(@"update Repair_Imform set SiteForProduction=sp.Position_Name
											from 
																       Repair_Imform inner join [JaltaTraModel].[dbo].[Xinghao_ZhiXing_Data1]  cs ON cs.Task_Id = Repair_Imform.Task_Id 
																	   Left join  Eg_Position sp on sp.Position_Id = cs.sitforproductionid  
                                                                       Left Join  [JaltaTraModel].[dbo].[Product_File_Data] p on p.Product_File_id = cs.Location_Zao 
                                                                       left join [JaltaTraModel].[dbo].[Type_Form] st ON st.Type_Form_Id = cs.Print_Tp_Chart_Id 
                                                                        where  cs.sitforproductionid is not null and not(cs.sitforproductionid ='99332-33CC-4B02-B277-6E8E2FB548F1')");

            // Appended to the same UPDATE statement, this limits it to rows whose sitforproduction
            // is still null.
            order1.Append(@" and Repair_Imform.sitforproduction is null ");

            // Fills Ware_House and Village from tb_DataSourceCS, matched on Punch_Id. TaskOne and
            // Wnumber are both converted to decimal, so a non-numeric value in either column makes
            // the conversion, and with it the batch, fail.
            order1.Append(@"update Repair_Imform set [JaltaTraModel].[dbo].[Repair_Imform].Ware_House= wh.Wprefix,[JaltaTraModel].[dbo].[Repair_Imform].Village =distri.Distri_Name from
                                           Eg_Wareland_House wh ,[JaltaTraModel].[dbo].[tb_DataSourceCS] ds,Eg_District distri where  convert(decimal,ds.TaskOne)=convert(decimal,wh.Wnumber)
                                           and distri.District_Number = ds.DistriNameNumber
                                            and ds.PunchID =  [JaltaTraModel].[dbo].[Repair_Imform].Punch_Id ");

            // Replaces Location_Zao with the product file code for Task_Type 2 rows that have no
            // production site and no amendInfoDate. The inner joins drop any row that lacks a
            // Rec_Punch, product file or material section match.
            order1.Append(@"update Repair_Imform set Repair_Imform.Location_Zao = p.Product_File_Code
                                                   from 
                                                   [JaltaTraModel].[dbo].[Repair_Imform] ri
                                                   left join [JaltaTraModel].dbo.Customer_PONoQuery tds on tds.po_id = ri.Productfile_Activation
                                                   left join JaltaTraModel.dbo.Type_Form st on st.Type_Form_Id = ri.Printing_Table 
                                                   left join JaltaTraModel.dbo.Xinghao_ZhiXing_Data_New dn on dn.Task_Id = ri.Task_Id 
                                                   left join JaltaTraModel.dbo.Xinghao_ZhiXing_Data1 cs on cs.Task_Id = ri.Task_Id 
                                                   left join JaltaTraModel.dbo.Product_File_Data p on p.Product_File_id = ri.Location_Zao 
                                                   left join [DingDan].dbo.Repair_Imform r on r.Task_Id = ri.Task_Id
                                                 inner join [JaltaTraModel].dbo.Rec_Punch up ON tds.Productfile_Activation = up.Punch_ID
                          inner JOIN [JaltaTraModel].[dbo].Product_File_Data pfd   ON up.Product_File_id=pfd.Product_File_id
                          inner JOIN JaltaTraModel.dbo.Material_Sect_Data msd ON msd.Material_Sect_Id = pfd.Material_Sect_Id
                          LEFT JOIN JaltaTraModel.dbo.Eg_Format ef ON ef.Format_Id = msd.Format_Id 
                          left join [JaltaTraModel].dbo.Eg_List l2 on l2.Easycode = ef.Easycode
                                                   where (sitforproduction is null or sitforproduction=0) and amendInfoDate is NULL and Task_Type=2 ");

            // Sets Muntin_Bar and Bottom_Conn from list values keyed by the format's codes. This
            // happens only where the data source's Mildly is '无' and Muntin_Bar is null or '130',
            // because isnull maps null to '130'.
            order1.Append(@"UPDATE p
                                     SET p.Muntin_Bar = l.Value2,p.Bottom_Conn = l3.Value2 
                                    FROM Repair_Imform p 
                                    LEFT JOIN [JaltaTraModel].dbo.tb_DataSourceCS d ON d.PunchID = p.Punch_Id 
                                    inner join [JaltaTraModel].[dbo].Customer_PONoQuery up ON p.Productfile_Activation = up.po_id
                          inner JOIN [JaltaTraModel].[dbo].Product_File_Data pfd   ON up.Product_File_id=pfd.Product_File_id
                          inner JOIN JaltaTraModel.dbo.Material_Sect_Data msd ON msd.Material_Sect_Id = pfd.Material_Sect_Id
                          LEFT JOIN JaltaTraModel.dbo.Eg_Format ef ON ef.Format_Id = msd.Format_Id 
                          left join [JaltaTraModel].dbo.Eg_List l on l.Easycode = ef.Mg38
                          left join [JaltaTraModel].dbo.Eg_List l3 on l3.Easycode = ef.Bottom_Connector
                                                 WHERE   p.Task_Type=2 and d.Mildly='无' AND isnull(p.Muntin_Bar,'130')='130'");

            // Copies tbDataTime into Muntin_Bar where tbDataTime is '无'. Rows with a null
            // Muntin_Bar are not matched, because <> against null is unknown in SQL.
            order1.Append(@"update Repair_Imform set Repair_Imform.Muntin_Bar = Repair_Imform.tbDataTime
                                                   where tbDataTime ='无' and Muntin_Bar<>'130' and Task_Type=2 ");

            // Value1_Mul becomes Value_Mul times Project_Quantity, so 2.5 and 4 give 10. Rows with
            // Value_Mul of 110.00 or null are left unchanged.
            order1.Append(@"update Repair_Imform set Value1_Mul = Value_Mul*Project_Quantity where Value_Mul != 110.00 ");

            // Writes the position id into sitforproduction for rows where it is still null.
            // Because this runs after the Location_Zao update, which selected rows with no site,
            // those rows get their product code before they receive a site here.
            order1.Append(@"update Repair_Imform set [JaltaTraModel].[dbo].[Repair_Imform].sitforproduction=sp.Position_Id
											from 
																       Repair_Imform inner join [JaltaTraModel].[dbo].[Xinghao_ZhiXing_Data1]  cs ON cs.Task_Id = Repair_Imform.Task_Id 
																	   left join  Eg_Position sp on sp.Position_Id = cs.sitforproductionid 
                                                                       inner join [JaltaTraModel].[dbo].[Rec_Punch] up ON Repair_Imform.punch_id=up.Punch_Id
                          inner JOIN [JaltaTraModel].[dbo].Product_File_Data p ON   up.Product_File_id=p.Product_File_id
																	   where  cs.sitforproductionid is not null and not(cs.sitforproductionid ='99332-33CC-4B02-B277-6E8E2FB548F1')
                                                                        and Repair_Imform.sitforproduction is null  ");

            // 按生单时判断最小宽高写入
            order1.Append(@"
                                        update Repair_Imform set WinHigh=md.Shubiao_High,winwidth=md.Shubiao_Width 
                                        from Eg_Execution ee  , Repair_Material_Info mi , Materiel_Ningjianceshu md
                                        where ee.Execution_Name = mi.Yongtu 
                                        and ee.Execution_Category != '中空'
                                        and mi.Repair_Imform_Id=Repair_Imform.Repair_Imform_Id
                                        and mi.Materiel_Zong_Id = md.Shubiao_Id
                                        and (winhigh=0.0 OR winhigh is null or winwidth=0.0 or winwidth is null)
                                        and (WinHigh<=Shubiao_High or winwidth <= Shubiao_Width) 
                                        and	   (Task_State = '3' or Task_State = '12')  and (tbTask_Id is not NUll and tbTask_Id != '')  and Task_Type=2
                                        ");
            // 按生单时判断最大宽高写入
            order1.Append(@"
                                          update Repair_Imform set WinHigh=md.Shubiao_High,winwidth=md.Shubiao_Width 
                                            from Eg_Execution ee  , Repair_Material_Info mi , Materiel_Ningjianceshu md
                                            where ee.Execution_Name = mi.Yongtu 
                                            and ee.Execution_Category != '中空'
                                            and mi.Repair_Imform_Id=Repair_Imform.Repair_Imform_Id
                                            and mi.Materiel_Zong_Id = md.Shubiao_Id
                                            and (winhigh=0.0 OR winhigh is null or winwidth=0.0 or winwidth is null)
                                            and (WinHigh>=Shubiao_High or winwidth >= Shubiao_Width) 
                                            and	   (Task_State = '3' or Task_State = '12')  and (tbTask_Id is not NUll and tbTask_Id != '')  and Task_Type=2
                                            ");

            // Replaces Wheel_Brand with the machine's Sharxinghao_Name and fills Wheel_Brand_Code,
            // but only for rows where the code is still null and the brand text equals
            // Sharpening_device.
            order1.Append(@"update Repair_Imform set Wheel_Brand_Code=Sharxinghao_Id,Wheel_Brand=Sharxinghao_Name from tb_cuttingmachine where Wheel_Brand = Sharpening_device and Wheel_Brand_Code is null ");

            order1.Append(@"update Repair_Imform set Wheel_Brand_Code=Sharxinghao_Id,Wheel_Brand=Sharxinghao_Name from tb_cuttingmachine where Wheel_Brand = Sharpening_device and Wheel_Brand_Code is null ");

            // This statement has no filter beyond its inner joins, so every row whose Task_Id
            // reaches a position gets its Branch_Name rewritten on each call.
            order1.Append(" update Repair_Imform set Branch_Name =ee.Position_Name from Repair_Imform ri inner join Karsk_ZhiXing_Data sz on ri.Task_Id=sz.Task_Id inner join Eg_Position ee on  sz.CompanyProductionSite = ee.Position_Id");

            // The whole update batch runs before the count and paging queries, so the rows they
            // read already carry the updated columns.
            DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).ExecuteSql(order1.ToString());

            // set nocount on suppresses row-count messages for the statement that follows it in
            // this batch.
            DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query("set nocount on " + sql);

            // The count uses the same WHERE clause as the paging query, so recordCount is the
            // total that the pages are cut from.
            string strSql = "select count(1) from [DingDan].[dbo].[Repair_Imform] where Task_Type=2 and Task_Type1 is null and ( Task_State = '3' or Task_State = '12' )";
            DataTable dtT = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
            // count(1) always returns exactly one row, so Rows[0] exists; the total reaches the
            // caller through the ref parameter.
            recordCount = Int32.Parse(dtT.Rows[0][0].ToString());

            // Rows are numbered by tbEditTime, and page p of size s covers rowid s*(p-1)+1 through
            // s*p, so pageSize 20 and page 3 give rows 41 to 60. pageSize and page are ints and
            // concatenate as bare digits. A page of 0 yields a range ending at 0, which matches no
            // rows.
            object[] objArr = new object[]
            {
                "declare @pageSize int = ", pageSize, "; declare @page int = ", page, "; select * from (select row_number() over(order by tbEditTime) as rowid, * from [DingDan].[dbo].[Repair_Imform] where Task_Type=2 and Task_Type1 is null and ( Task_State = '3' or Task_State = '12' )) as ri where rowid between @pageSize*(@page-1)+1 and @pageSize*@page"
            };
            strSql = string.Concat(objArr);
            dtT = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];

            // Only the requested page of Repair_Imform rows is returned.
            return dtT;
        }

        /// <summary>
        /// 导出验收订单
        /// </summary>
        /// <param name="aLoginID"></param>
        /// <param name="aStrDate"></param>
        /// <param name="aEndDate"></param>
        /// <param name="aType"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetExcelPunchListByUser(string aLoginID, string aStrDate, string aEndDate, string aType, string order, string DBName)
        {
            string strDate;
            // The date defaulting and parsing repeat GetPunchListByUser, with the same culture
            // rules and the same exceptions.
            if (!string.IsNullOrEmpty(aStrDate))
                strDate = aStrDate;
            else
                strDate = DateTime.Now.ToShortDateString();

            DateTime dt = DateTime.Parse(strDate);
            string nowDate = dt.ToString("yyyy-MM");
            string dates = "";
            //锁单
            StringBuilder secwhere = new StringBuilder();
            // The branches are in the opposite order to the list method, but the resulting filter
            // is the same.
            if (!string.IsNullOrEmpty(aLoginID))
            {
                secwhere.AppendFormat(" and d.LoginId='{0}'", EscapeSqlValue(aLoginID));
            }
            else
            {
                secwhere.Append(" and (d.isstop=0 or d.isstop=1)");
            }

            StringBuilder secre = new StringBuilder();
            StringBuilder secst = new StringBuilder();
            //选择年月
            if (aType == "true")
            {


                // The same hyphen split and Int32.Parse rules apply here; a malformed aStrDate
                // throws before any query runs.
                if (!string.IsNullOrEmpty(aStrDate))
                {
                    secwhere.Append(" and convert(varchar(7),Punch_Time,120)=convert(varchar(7),ri.Completed_Time,120)");
                    string temdate = aStrDate.ToString();
                    string[] temdates = temdate.Split('-');
                    int ye = Int32.Parse(temdates[0]);
                    int mo = Int32.Parse(temdates[1]);
                    secre.AppendFormat(@" and year(Punch_Time)={0} and month(Punch_Time)={1}", ye, mo);
                    secst.AppendFormat(@"and year(CreateTime)={0} and month(CreateTime)={1}", ye, mo);
                }

                // This opens the parenthesis that the append of ")" below closes, grouping the
                // month branches into a single AND condition.
                dates = @" and (convert(varchar(7),Punch_Time,120)=convert(varchar(7),ri.Completed_Time ,120)";
                // 获取时间
                DataTable time = GetDayRecords("近2个月", nowDate, DBName);
                if (time.Rows.Count > 0)
                {
                    for (int i = 0; i < time.Rows.Count; i++)
                    {
                        dates = dates +
                                @"   or ( convert(varchar(7),dateadd(month,+1,'" +
                                time.Rows[i]["dates"].ToString() + "'),120)=convert(varchar(7),Punch_Time,120) and convert(varchar(7),Punch_Time,120)<=convert(varchar(7),ri.Completed_Time,120)  ) ";
                    }
                }
                dates = dates + ")";

            }
            else if (aType == "false")
            {
                //选择年月
                if (!string.IsNullOrEmpty(aStrDate) && !string.IsNullOrEmpty(aEndDate))
                {
                    ///设置锁单年月
                    secre.AppendFormat(@" and convert(varchar(7),Punch_Time,120)>='{0}' and convert(varchar(7),Punch_Time,120)<='{1}'", EscapeSqlValue(aStrDate), EscapeSqlValue(aEndDate));
                    // The month range is compared as yyyy-MM text, just as in the list method.
                    secst.AppendFormat(@" and convert(varchar(7),Punch_Time,120)>='{0}' and convert(varchar(7),Punch_Time,120)<='{1}'", EscapeSqlValue(aStrDate), EscapeSqlValue(aEndDate));

                }
                else if (!string.IsNullOrEmpty(aStrDate))
                {
                    ///设置锁单年月
                    secre.AppendFormat(@" and convert(varchar(7),Punch_Time,120)='{0}'", EscapeSqlValue(aStrDate));
                    // If neither date is set, no month filter is added and every month qualifies.
                    secst.AppendFormat(@" and convert(varchar(7),Punch_Time,120)='{0}'", EscapeSqlValue(aStrDate));


                }

            }

            // Unlike the list query, this one also selects est_OrderNo and po_OrderNo, joins
            // without a lock hint, and sorts by Est_Id.
            string sql = string.Format(@"SELECT  '测量' AS  Task_TypeR,* ,'产品激活' AS  Task_TypeS,* 
							from
								(
									SELECT est_OrderNo,est_CustName,est_Address,ce.Est_Id,est_orderno,ce.Completed_Time,est_CompleteMeasure,EstRefectureDate=case when ce.Est_Id is null then '小于编辑时间' when datediff(day,ce.Completed_Time,est_CompleteMeasure) < 0 then '大于编辑时间' when datediff(day,ce.Completed_Time,est_CompleteMeasure) between 0 and 3 then '3天以内' when datediff(day,ce.Completed_Time,est_CompleteMeasure) >=3 then '编辑时间=测量+3' else '小于编辑时间' end
									FROM  Customer_EstNoQuery ce   where  Est_Id is not null  {0}   {2} {3}  and (SELECT top 1 Task_Id from [DingDan].[dbo].[Repair_Imform] where Punch_Id =ce.Est_Id and Task_State = '3' )>0  ) AS rCs
							LEFT JOIN (
									 Select po_OrderNo,po_CustName,po_Address,cp.po_orderno,cp.Productfile_Activation,cp.Completed_Time,po_CompleteDate,poRefectureDate=case when cp.po_id is null then '小于编辑时间' when datediff(day,cp.Completed_Time,po_CompleteDate) < 0 then '大于编辑时间' when datediff(day,cp.Completed_Time,po_CompleteDate) between 0 and 3 then '3天以内' when datediff(day,cp.Completed_Time,po_CompleteDate) >=3 then '编辑时间=产品激活+3' else '小于编辑时间' end
                                    From Customer_PONoQuery cp    where  po_id is not null  {0}   {2} {1} and Productfile_Activation is not null ) AS sCs ON rCs.Est_Id = sCs.Productfile_Activation
								 ORDER BY   Est_Id", secre, secst, secwhere, dates);

            // The export runs the filter query directly. It runs no update batch and does no
            // paging, so it returns every matching row.
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 按月统计订单数
        /// </summary>
        /// <param name="TYPE"></param>
        /// <param name="month"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public DataTable GetDayRecords(string TYPE, string month, string DBName)
        {
            // Groups Repair_Imform by the first seven characters of Punch_Time in style 120, which
            // is year-month, and counts Task_Id per month. It keeps only months strictly earlier
            // than month whose Task_Type1 equals TYPE, newest first. The string comparison orders
            // months correctly because both sides are zero-padded year-month text. count(Task_Id)
            // ignores nulls, so the HAVING clause drops months where every Task_Id is null.
            DbHelperSQL helper = DBUtility.DBManager.SQLDBManger.getDbHelper(DBName);
            DataTable dtT = helper.Query("select count(Task_Id) as datae,substring(CONVERT(varchar(100), Punch_Time , 120),1,7)  as dates from [DingDan].[dbo].[Repair_Imform] where Task_Type1 = '" + EscapeSqlValue(TYPE) + "' and substring(CONVERT(varchar(100), Punch_Time , 120),1,7) < '" + EscapeSqlValue(month) + "' group by substring(CONVERT(varchar(100), Punch_Time , 120),1,7) having count(Task_Id)>0 Order By substring(CONVERT(varchar(100), Punch_Time , 120),1,7) desc").Tables[0];
            return dtT;
        }

        /// <summary>
        /// 判断是否配置系统权限
        /// </summary>
        /// <param name="EditionName"></param>
        /// <returns></returns>
        public override bool IsOrStopBranch(string EditionName)
        {
            // The method returns true only when EditionName exactly matches one of the listed
            // labels; any other string, and null, leaves type false.
            bool type = false;
            switch (EditionName)
            {

                case "系统维护():修改交货日期":
                    type = true;
                    break;
                case "系统维护():恢复订单为后端传入":
                    type = true;
                    break;
                case "系统维护():修改订单日期(小于原订单日期)":
                    type = true;
                    break;
                case "系统维护():批量修改订单日期(小于原订单日期)":
                    type = true;
                    break;
                case "系统维护():修改订单截止日期":
                    type = true;
                    break;
                case "系统维护():修改返单日期":
                    type = true;
                    break;
                case "系统维护():主页推送订单":
                    type = true;
                    break;
                case "系统维护():订单生单恢复":
                    type = true;
                    break;
                case "系统维护():D2Label开料表删除":
                    type = true;
                    break;
                case "系统维护():恢复订单状态":
                    type = true;
                    break;
                case "系统维护():X域名W地址":
                    type = true;
                    break;
                case "系统维护()X域名S地址":
                    type = true;
                    break;
                case "系统管理():经销商登录设置":
                    type = true;
                    break;
                case "系统管理():经销商停用设置":
                    type = true;
                    break;
                case "系统管理():同步数据源-订单信息":
                    type = true;
                    break;
            }
            return type;
        }
        public override string IsDealerUserPower(string DBName)
        {
            // Reads DealerLoginPower for one fixed system_status ID. DISTINCT collapses duplicate
            // values, and the helper's sqltoname returns column 0 of the result as a string.
            string aSql1 = "select distinct DealerLoginPower from system_status where ID='QFJJ8808'";
            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(aSql1, 0);
        }
        public override DataTable GetDealerEditionTableList(string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // There is no WHERE clause, so every system_status row is returned with these four
            // columns.
            sb.Append("select ExpandTime,ExpandTimeSecond,DealerLoginPower,DealerLogin from [JaltaTraModel].[dbo].[system_status] ");

            return DBUtility.DBManager.SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        /// <summary>
        /// 经销商登录权限设置
        /// </summary>
        /// <param name="loginid"></param>
        /// <param name="loginset"></param>
        /// <returns></returns>
        public override int DealerLoginSet(string loginid, string loginset, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // "true" grants Handle_Value '1,2,3' and "false" sets it to '0'. For any other value
            // sb stays empty when it is passed to ExcueNoQuery.
            if (loginset == "true")
            {
                sb.Append(" Update [JaltaTraModel].[dbo].[Eg_Enterprise] set Handle_Value='1,2,3' where LoginId='" + EscapeSqlValue(loginid) + "'");
            }
            else if (loginset == "false")
            {
                sb.Append(" Update [JaltaTraModel].[dbo].[Eg_Enterprise] set Handle_Value='0' where LoginId='" + EscapeSqlValue(loginid) + "'");
            }
            // The method returns the helper's int result for the statement.
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        /// <summary>
        /// 经销商停用权限设置
        /// </summary>
        /// <param name="loginid"></param>
        /// <param name="isstop"></param>
        /// <returns></returns>
        public override int DealerIsStop(string loginid, string isstop, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // "true" and "false" map to IsStop 1 and 0, the two values the list methods' no-login
            // filter accepts.
            if (isstop == "true")
            {
                sb.Append(" Update [JaltaTraModel].[dbo].[Eg_Enterprise] set IsStop=1 where LoginId='" + EscapeSqlValue(loginid) + "'");
            }
            else if (isstop == "false")
            {
                sb.Append(" Update [JaltaTraModel].[dbo].[Eg_Enterprise] set IsStop=0 where LoginId='" + EscapeSqlValue(loginid) + "'");
            }
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
        /// <summary>
        /// 删除经销商版
        /// </summary>
        /// <param name="num"></param>
        /// <param name="loginid"></param>
        /// <returns></returns>
        public override int DelDealerEditions(string num, string loginid, string DBName)
        {
            StringBuilder sb = new StringBuilder();
            // The enterprise row is deleted only when both LoginId and LoginType match. The user
            // rows go by LoginID alone, so they are removed even if no enterprise row had that
            // LoginType.
            sb.Append("delete from [JaltaTraModel].[dbo].[Eg_Enterprise] where LoginId='" + EscapeSqlValue(loginid) + "' and LoginType='" + EscapeSqlValue(num) + "'");
            sb.Append(" delete from [JaltaTraModel].[dbo].[Eg_Users] where LoginID='" + EscapeSqlValue(loginid) + "'");
            return DBManager.SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sb.ToString());
        }
    }
}
