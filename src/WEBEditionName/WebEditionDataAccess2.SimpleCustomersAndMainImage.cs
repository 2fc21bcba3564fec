/*
 * Builds T-SQL text by string concatenation and runs it through the database helper that
 * SQLDBManger.getDbHelper(DBName) returns. Query methods hand back the first result table, and
 * write methods report whether the statement affected more than zero rows. QuoteSafe escapes
 * values placed inside quoted literals, and ParamName vets names spliced in after an '@'.
 * GetSelectCustomersToSimple and GetSimpleCustomeres parse the same semicolon- and comma-separated
 * filter text. SaveUserConfiguration uses GetVarName to turn each parameter into the column it
 * updates, and the picture methods share fixed NavNo tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using DBUtility.DBManager;
using Model;
using System.Data.SQLite;
using Newtonsoft.Json;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess2 : BaseWEBEditionName
    {
        /// <summary>
        /// Doubling each single quote keeps the value inside a T-SQL string literal, so O'Neil
        /// becomes O''Neil. A null stays null, and string.Format renders it as an empty literal ''.
        /// </summary>
        private static string QuoteSafe(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Only letters, digits and underscores pass, because the result is spliced into the SQL
        /// text straight after '@'. Empty, null or any other character throws ArgumentException
        /// with "customerid" as its parameter name.
        /// </summary>
        private static string ParamName(string name)
        {
            if (string.IsNullOrEmpty(name) || !name.All(c => char.IsLetterOrDigit(c) || c == '_'))
            {
                throw new ArgumentException("Invalid parameter name.", "customerid");
            }
            return name;
        }

        #region 客户简报
        public override DataTable GetSelectCustomersToSimple(string customerid, string billid, string DBName)
        {
            string[] customers = new string[] { };
            string wheresqllll = string.Empty;
            if (!string.IsNullOrEmpty(customerid))
            {
                customers = customerid.Split(';');
            }
            else
            {
                wheresqllll = " BA.GuestId=@GuestId OR ";
            }
            StringBuilder where = new StringBuilder();
            for (int i = 0; i < customers.Length; i++)
            {
                string s = customers[i];
                // Every entry must contain a comma. An entry without one, such as the empty entry
                // left by a trailing ';', makes onecondition[1] throw IndexOutOfRangeException.
                string[] onecondition = s.Split(',');
                if (onecondition[1].Equals("month"))
                {
                    // Style 102 formats CfgMonth as yyyy.mm.dd. A @CfgMonth value in yyyy.mm form
                    // therefore matches only rows dated on the first day of that month.
                    wheresqllll = wheresqllll + " (CONVERT(VARCHAR(12),BA.CfgMonth,102)=@CfgMonth+'.01' and BA.DepId=@" + ParamName(onecondition[0]) + ") OR";
                }
                else
                {
                    if (onecondition[0].Equals("Bradmanid"))
                    {
                        wheresqllll = wheresqllll + " (BA.Bradmanid=@Bradmanid ) OR";
                    }
                    else
                    {
                        wheresqllll = wheresqllll + " (BA.GuestId=@GuestId AND BA.DepId=@" + ParamName(onecondition[0]) + ")  OR";
                    }
                }
            }

            // Each appended term ends in "OR", so removing the last two characters drops the final
            // connective before the clause is embedded.
            wheresqllll = wheresqllll.Remove(wheresqllll.Length - 2, 2);//去掉最后的or
            where = where.Append("SELECT BP.Id, BP.XNO, BP.BillType,  convert(decimal(15,4),BA.RealQTY) AS CfgQTY , BA.Id AS SId, convert(varchar(100),isnull(BA.CfgMonth,getDate()),23) as CfgMonth,  BP.GuestId,  BP.CreateMan, BP.BillStatus, BP.CheckMan, BP.CheckDate,    MC.Name AS CName, MU.Name AS UName, convert(decimal(15,4),BA.RealQTY*10000) AS CfgAmount, Bsy.CODE AS ContactDepName , BT.CODE AS TeamCode,MD.DepName AS ContactDepId  FROM  Orders AS BP INNER JOIN OrderDetail AS BA ON BP.Id = BA.OrderId  LEFT OUTER JOIN UserDep AS MD ON BA.DepId = MD.DepId  INNER JOIN OrderGuest AS MC ON BP.GuestId = MC.Id  INNER JOIN sysUser AS MU ON BP.CreateMan = MU.UserName  INNER JOIN BillType_System AS Bsy ON Bsy.ID ='CustomerContractCode'  AND bsy.FormName = BA.ContactDepId  left join CustomerManage_System AS BT ON BT.IsClosed = 0  AND BT.NavName = BA.AprName  AND NavName<>'' and CASE WHEN BT.ReturnField1 = '' THEN '0'  ELSE BT.ReturnField1  END  = CASE BA.TeamId  WHEN '' THEN '0'  ELSE BA.TeamId  END    WHERE BP.BillStatus = '1' and(" + wheresqllll + ") and BP.Id='" + QuoteSafe(billid) + "' order by BP.GuestId,BP.ContactDepId,BA.CfgMonth,BA.Id");
            return SQLDBManger.getDbHelper(DBName).Query(where.ToString()).Tables[0];
        }

        /// <summary>
        /// When issave equals "01", skDelDiffOutOrder runs with count as its only argument, and any
        /// other value runs skDelSimpleCallPlanning. A null issave throws NullReferenceException
        /// before any SQL is built. The result is the affected-row count from the helper.
        /// </summary>
        public override int DelNoSaveSimpleCallPlanning(string count, string issave, string DBName)
        {
            StringBuilder sbdelwhere = new StringBuilder();
            if (issave.Equals("01"))
            {
                sbdelwhere.Append(string.Format("  exec [skDelDiffOutOrder] '{0}' ", QuoteSafe(count)));
            }
            else
            {
                sbdelwhere.Append(string.Format("  exec [skDelSimpleCallPlanning] '{0}' ", QuoteSafe(count)));
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sbdelwhere.ToString());
        }

        /// <summary>
        /// The filter grammar is the same as in GetSelectCustomersToSimple, but the columns are
        /// unaliased because they come from Order_Simple alone.
        /// </summary>
        public override DataTable GetSimpleCustomeres(string customerid, string DBName)
        {
            string[] customers = new string[] { };
            string wherefields = string.Empty;
            if (!string.IsNullOrEmpty(customerid))
            {
                customers = customerid.Split(';');
            }
            else
            {
                wherefields = " GuestId=@GuestId OR ";
            }
            for (int i = 0; i < customers.Length; i++)
            {
                string s = customers[i];
                string[] onecondition = s.Split(',');
                if (onecondition[1].Equals("month"))
                {
                    wherefields = wherefields + " (CONVERT(VARCHAR(12),CfgMonth,102)=@CfgMonth+'.01' and DepId=@" + ParamName(onecondition[0]) + ") OR";
                }
                else
                {
                    if (onecondition[0].Equals("Bradmanid"))
                    {
                        wherefields = wherefields + " (Bradmanid=@Bradmanid ) OR";
                    }
                    else
                    {
                        wherefields = wherefields + " (GuestId=@GuestId AND DepId=@" + ParamName(onecondition[0]) + ")  OR";
                    }
                }
            }
            wherefields = wherefields.Remove(wherefields.Length - 2, 2);//去掉最后的or
            StringBuilder sb = new StringBuilder();
            // Each row gets a constant ConfirmatBradId of 16 in the inner select. A null
            // BillStatus becomes 1, which the outer filter excludes because only '09' and '01'
            // pass. Rows come back newest CreateDate first.
            sb.Append(string.Format(" select * from  (Select Id, Xno ,BillType ,GuestId,DepId,CreateMan,IsNull(ConfirmatBradId, '') as ConfirmatBradId, IsNull(BillStatus,1) as BillStatus,CreateDate,IsNull(CheckMan,'') as CheckMan,IsNull(CheckDate,'') as CheckDate, convert(varchar,CreateDate,120) as times   from  (select Order_Simple.*,16 as ConfirmatBradId from Order_Simple where {0}) a   )a where a.BillStatus ='09' or a.BillStatus ='01' order by CreateDate DESC", wherefields));
            return SQLDBManger.getDbHelper(DBName).Query(sb.ToString()).Tables[0];
        }
        #endregion

        public override DataTable GetDealersSysdata(string DBName)
        {
            // DefaultStock falls back to the class's DEFAULTSTOCKCODE when null, and every other
            // setting falls back to '0'. Callers therefore see no nulls in these columns.
            StringBuilder sbwhere = new StringBuilder("Select ISNULL(DefaultStock,'"+DEFAULTSTOCKCODE+"') as DefaultStock,ISNULL([UsePriceTrack],'0') as UsePriceTrack,ISNULL([IfNewDataUpdate],'0') as IfNewDataUpdate,ISNULL([DefaultPriceWay],'0') as DefaultPriceWay,ISNULL([Defaultpriceset],'0') as Defaultpriceset,ISNULL([UserPower],'0') as UserPower,ISNULL([StockStandards],'0') as StockStandards,ISNULL([IsDefaultPrice],'0') as IsDefaultPrice From Setting_Sys ");
            return SQLDBManger.getDbHelper(DBName).Query(sbwhere.ToString()).Tables[0];
        }
   
        /// <summary>
        /// Each non-empty argument appends one UPDATE with no WHERE clause, so it sets that column
        /// on every Setting_Sys row. Null or empty arguments leave their column unchanged.
        /// </summary>
        public override bool SaveUserConfiguration(string DefaultStock,//默认仓库
            string UsePriceTrack,//是否启用价格跟踪
            string IfNewDataUpdate,
            string DefaultPriceWay,
            string Defaultpriceset,//默认价格体系
            string UserPower,
            string StockStandards,
            string IsDefaultPrice,
            string DBName)
        {
            StringBuilder insertSetting = new StringBuilder();      
            
            if (!string.IsNullOrEmpty(DefaultStock))
            {
                // GetVarName(v => DefaultStock) yields "DefaultStock", which is the captured
                // variable's name. Renaming a parameter therefore changes which column gets
                // updated.
                insertSetting.Append(string.Format(" update Setting_Sys set {0}='{1}' ;", GetVarName(v => DefaultStock), QuoteSafe(DefaultStock)));
            }

            if (!string.IsNullOrEmpty(UsePriceTrack))
            {
                insertSetting.Append(string.Format(" update Setting_Sys set {0}='{1}' ;", GetVarName(v => UsePriceTrack), QuoteSafe(UsePriceTrack)));
            }

            if (!string.IsNullOrEmpty(IfNewDataUpdate))
            {
                insertSetting.Append(string.Format(" update Setting_Sys set {0}='{1}' ;", GetVarName(v => IfNewDataUpdate), QuoteSafe(IfNewDataUpdate)));
            }

            if (!string.IsNullOrEmpty(DefaultPriceWay))
            {
                insertSetting.Append(string.Format(" update Setting_Sys set {0}='{1}' ;", GetVarName(v => DefaultPriceWay), QuoteSafe(DefaultPriceWay)));
            }


            if (!string.IsNullOrEmpty(Defaultpriceset))
            {
                insertSetting.Append(string.Format(" update Setting_Sys set {0}='{1}' ;", GetVarName(v => Defaultpriceset), QuoteSafe(Defaultpriceset)));
            }


            if (!string.IsNullOrEmpty(UserPower))
            {
                insertSetting.Append(string.Format(" update Setting_Sys set {0}='{1}' ;", GetVarName(v => UserPower), QuoteSafe(UserPower)));
            }

            if (!string.IsNullOrEmpty(StockStandards))
            {
                insertSetting.Append(string.Format(" update Setting_Sys set {0}='{1}' ;", GetVarName(v => StockStandards), QuoteSafe(StockStandards)));
            }

            if (!string.IsNullOrEmpty(IsDefaultPrice))
            {
                insertSetting.Append(string.Format(" update Setting_Sys set {0}='{1}' ;", GetVarName(v => IsDefaultPrice), QuoteSafe(IsDefaultPrice)));
            }
          
            // All appended statements go to the database as one batch. The method returns true
            // when the helper reports a count above zero.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(insertSetting.ToString()) > 0;
        }

        public override string GetVarName(System.Linq.Expressions.Expression<Func<string, string>> exp)
        {
            // The lambda body must be a member access, such as a captured local or parameter. Any
            // other body makes this cast throw InvalidCastException.
            var re = (System.Linq.Expressions.MemberExpression)exp.Body;

            return re.Member.Name;
        }

        #region 图片的增删改查
        public override bool UpdateMainImage(string DBName, string path)
        {
            // Rows inserted here use the NavNo tag '2.0401.01', which is the same tag that
            // seleceMainImage reads and LoadMainImage deletes.
            string insert = string.Format(@"insert into Picture(NavNo,Path) Values('2.0401.01','{0}')", QuoteSafe(path));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(insert) > 0;
        }

        /// <summary>
        /// intfile 1, 2 or 3 deletes tagged rows whose path is DBName followed by 1 up to intfile
        /// and ".png". For example, DBName "shop" with 2 targets shop1.png and shop2.png. Zero
        /// deletes every row with the tag, and any other value returns false without running a
        /// query.
        /// </summary>
        public override bool LoadMainImage(string DBName, int intfile)
        {
            if (intfile == 1)
            {
                string delpicture = "delete from  [Picture]  where NavNo = '2.0401.01' and path='" + DBName + "" + 1 + @".png'";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(delpicture) > 0;
            }
            else if (intfile == 2)
            {
                string delpicture = "delete from  [Picture]  where NavNo = '2.0401.01' and path='" + DBName + "" + 1 + @".png' or path='" + DBName + "" + 2 + @".png'";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(delpicture) > 0;
            }
            else if (intfile == 3)
            {
                string delpicture = "delete from  [Picture]  where NavNo = '2.0401.01' and path='" + DBName + "" + 1 + @".png' or path='" + DBName + "" + 2 + @".png' or path='" + DBName + "" + 3 + @".png'";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(delpicture) > 0;
            }
            else if (intfile == 0)
            {
                string delp = "delete from  [Picture]  where NavNo = '2.0401.01'";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(delp) > 0;
            }
            return false;
        }

        public override bool UpdateMainLog(string DBName, string path)
        {
            // This insert uses the tag '2.0401.02' rather than the '2.0401.01' used by
            // UpdateMainImage.
            string insert = string.Format(@"insert into Picture(NavNo,Path) Values('2.0401.02','{0}')", QuoteSafe(path));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(insert) > 0;
        }

        public override DataTable seleceMainImage(string DBName)
        {
            string sql = "select * from Picture where NavNo='2.0401.01'";
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        public override bool DelUplodaLogoImg(string DBName)
        {
            // This deletes from the Del_Picture table, not Picture, and only rows tagged
            // '2.0401.02'.
            string del = "DELETE  from Del_Picture where NavNo='2.0401.02' ";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(del) > 0;
        }
        #endregion
        /// <summary>
        /// parid first selects rows whose DepId equals parid. Without parid, the filter keeps rows
        /// at DepLevel 3 or less, or with no level.
        /// </summary>
        public override DataTable GetPtypeList(string aSel, string aCondition, string parid, string DBName)
        {
            string where = string.Empty;

            if (!string.IsNullOrEmpty(parid))
            {
                if (parid.Length != 0)
                {
                    where = string.Format(" (DepId='{0}') AND ", QuoteSafe(parid));
                }
            }
            else
                where = " (DepLevel<=3 OR DepLevel IS NULL) AND ";
            // When aSel is BarCode, Name or NameEx and aCondition is non-empty, a LIKE search on
            // the trimmed text replaces the earlier clause instead of adding to it. Any other aSel
            // keeps the earlier clause.
            if (!string.IsNullOrEmpty(aSel) && !string.IsNullOrEmpty(aCondition))
            {
                if (aSel.Equals("BarCode"))
                {
                    where = string.Format(" (BarCode LIKE '%{0}%') AND ", QuoteSafe(aCondition.Trim()));
                }
                else if (aSel.Equals("Name"))
                {
                    where = string.Format(" (Name LIKE '%{0}%') AND ", QuoteSafe(aCondition.Trim()));
                }
                else if (aSel.Equals("NameEx"))
                {
                    where = string.Format(" (NameEx LIKE '%{0}%') AND ", QuoteSafe(aCondition.Trim()));
                }
            }
            DataTable ptypeTable = new DataTable();
            // Every fragment ends in AND so that it chains onto this Id IN test. That test keeps
            // products that appear on orders of BillType 91 or 93 not at status '09', or in open
            // ATList rows.
            string sqlPtype = Flat.C1.SQL.SQLConst.SQL_PTYPE + where + @"  Id IN (SELECT PtpyeId FROM OrderDetail AS O LEFT JOIN Orders AS T 
                        ON O.OrderId =T.Id
                           WHERE BillStatus!='09' AND (T.BillType='91' OR T.BillType='93') GROUP BY PtpyeId UNION SELECT PtpyeId FROM ATList where IsClosed=0) ";

            string sql4 = string.Format(@"{0}",
                sqlPtype);
            return SQLDBManger.getDbHelper(DBName).Query(sql4).Tables[0];

        }

        
    }
}
