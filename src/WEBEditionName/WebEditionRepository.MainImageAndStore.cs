/*
 * Keeps per-database settings, image rows and product-type and branch lookups by building SQL text
 * and running it through the helper that SQLDBManger.getDbHelper returns for the given database
 * name. Every caller-supplied string goes through EscapeSqlText before it is put inside a quoted
 * literal. The store and branch list methods share one paging scheme, and GetStoreCount and
 * GetStoreCountBack build the same kind of filter so that their totals can go with those pages.
 */
using System;
using System.Linq;
using DBUtility.DBManager;
using Newtonsoft.Json;
using System.Data;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionRepository : BaseWEBEditionName
    {
        /// <summary>
        /// 保存用户配置
        /// </summary>
        public override bool SaveUserConfiguration(string DefaultStock, string UsePriceTrack, string IfNewDataUpdate, string DefaultPriceWay, string Defaultpriceset, string UserPower, string StockStandards, string IsDefaultPrice, string DBName)
        {

            // Naming the values through an anonymous object lets GetVarName read each property
            // name, such as "DefaultStock", from a lambda. That name is stored in cName next to
            // the value.
            var jsonModel = new
            {
                DefaultStock = DefaultStock,
                UsePriceTrack = UsePriceTrack,
                IfNewDataUpdate = IfNewDataUpdate,
                DefaultPriceWay = DefaultPriceWay,
                Defaultpriceset = Defaultpriceset,
                UserPower = UserPower,
                StockStandards = StockStandards,
                IsDefaultPrice = IsDefaultPrice
            };
            // Each non-empty argument adds one UPDATE for its own fixed fInt row in drlog..sid.
            // All the statements are sent as one batch, and a null or empty argument leaves its
            // row unchanged.
            string sql = "";
            if (!string.IsNullOrEmpty(jsonModel.DefaultStock))
            {
                sql += string.Format("update drlog..sid set xModiDate=getdate(),cKeyValue='{0}',cName='{1}' where fInt =1;", EscapeSqlText(jsonModel.DefaultStock), EscapeSqlText(GetVarName(p => jsonModel.DefaultStock)));
            }

            if (!string.IsNullOrEmpty(jsonModel.UsePriceTrack))
            {
                sql += string.Format("update drlog..sid set xModiDate=getdate(),cKeyValue='{0}',cName='{1}' where fInt=4;", EscapeSqlText(jsonModel.UsePriceTrack), EscapeSqlText(GetVarName(p => jsonModel.UsePriceTrack)));
            }
            if (!string.IsNullOrEmpty(jsonModel.IfNewDataUpdate))
            {
                sql += string.Format("update drlog..sid set xModiDate=getdate(),cKeyValue='{0}',cName='{1}' where fInt=2;", EscapeSqlText(jsonModel.IfNewDataUpdate), EscapeSqlText(GetVarName(p => jsonModel.IfNewDataUpdate)));
            }
            if (!string.IsNullOrEmpty(jsonModel.DefaultPriceWay))
            {
                sql += string.Format("update drlog..sid set xModiDate=getdate(),cKeyValue='{0}',cName='{1}' where fInt=10;", EscapeSqlText(jsonModel.DefaultPriceWay), EscapeSqlText(GetVarName(p => jsonModel.DefaultPriceWay)));
            }
            if (!string.IsNullOrEmpty(jsonModel.Defaultpriceset))
            {
                sql += string.Format("update drlog..sid set xModiDate=getdate(),cKeyValue='{0}',cName='{1}' where fInt=11;", EscapeSqlText(jsonModel.Defaultpriceset), EscapeSqlText(GetVarName(p => jsonModel.Defaultpriceset)));
            }
            if (!string.IsNullOrEmpty(jsonModel.UserPower))
            {
                sql += string.Format("update drlog..sid set xModiDate=getdate(),cKeyValue='{0}',cName='{1}' where fInt=13;", EscapeSqlText(jsonModel.UserPower), EscapeSqlText(GetVarName(p => jsonModel.UserPower)));
            }

            if (!string.IsNullOrEmpty(jsonModel.StockStandards))
            {
                sql += string.Format("update drlog..sid set xModiDate=getdate(),cKeyValue='{0}',cName='{1}' where fInt=14;", EscapeSqlText(jsonModel.StockStandards), EscapeSqlText(GetVarName(p => jsonModel.StockStandards)));
            }
            if (!string.IsNullOrEmpty(jsonModel.IsDefaultPrice))
            {
                sql += string.Format("update drlog..sid set xModiDate=getdate(),cKeyValue='{0}',cName='{1}' where fInt=17;", EscapeSqlText(jsonModel.IsDefaultPrice), EscapeSqlText(GetVarName(p => jsonModel.IsDefaultPrice)));
            }

            // Returns true when the helper reports more than zero affected rows. A batch in which
            // any one UPDATE matches a row counts as success.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(sql) > 0 ? true : false;

        }

        /// <summary>
        /// 解析c#变量名
        /// </summary>
        public override string GetVarName(System.Linq.Expressions.Expression<Func<string, string>> exp)
        {
            // The cast needs a lambda whose body is a member access such as p => obj.Prop. Any
            // other body makes the cast throw InvalidCastException.
            System.Linq.Expressions.MemberExpression body = (System.Linq.Expressions.MemberExpression)exp.Body;
            return body.Member.Name;
        }
        /// <summary>
        /// 图片连接更改方法
        /// </summary>
        /// <param name="DBName">数据名</param>
        /// <param name="path">路径</param>
        public override bool UpdateMainImage(string DBName, string path)
        {
            // Only the sImg column of the row with fInt 3 changes. UpdateMainLog does the same for
            // row 5.
            string str = string.Format("update t_mainImage set sImg='{0}' where fInt=3", EscapeSqlText(path));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0 ? true : false;

        }
        /// <summary>
        /// 登录背景图片连接更改方法
        /// </summary>
        /// <param name="DBName">数据名</param>
        /// <param name="path">路径</param>
        public override bool UpdateMainLog(string DBName, string path)
        {
            // Row 5 is also the one whose bImg is cleared by DelUplodaLogoImg.
            string str = string.Format("update t_mainImage set sImg='{0}' where fInt=5", EscapeSqlText(path));
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0 ? true : false;
        }

        /// <summary>
        /// 批量查询简图
        /// </summary>
        public override DataTable seleceMainImage(string DBName)
        {
            // Returns every column of rows 0 to 3 in one table, so callers pick a row by its fInt
            // value.
            string str = "select * from t_mainImage where fInt in(0,1,2,3)";
            return SQLDBManger.getDbHelper(DBName).Query(str).Tables[0];
        }
        /// <summary>
        /// 加载图片
        /// </summary>
        public override bool LoadMainImage(string DBName, int intfile)
        {

            // Values 1, 2 and 3 touch that many rows. 0 clears row 0, and any other value returns
            // false without a database call.
            if (intfile == 1)
            {
                string str = "update t_mainImage set " + DBName + 1 + " where fInt=1";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0 ? true : false;
            }
            else if (intfile == 2)
            {
                string str = "update t_mainImage set " + DBName + 1 + " where fInt=1;update t_mainImage set " + DBName + 2 + " where fInt=2";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0 ? true : false;

            }
            else if (intfile == 3)
            {
                string str = "update t_mainImage set " + DBName + 1 + " where fInt=1;update t_mainImage set " + DBName + 2 + " where fInt=2;update t_mainImage set " + DBName + 3 + " where fInt=3";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0 ? true : false;
            }
            else if (intfile == 0)
            {
                // Sets both image columns of row 0 to NULL.
                string str = "update t_mainImage set bImg=null,sImg=null where fInt=0";
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0 ? true : false;

            }
            return false;
        }
        /// <summary>
        /// 清楚登录页数据
        /// </summary>
        public override bool DelUplodaLogoImg(string DBName)
        {
            string str = "update t_mainImage set bImg=null where fInt=5";
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(str) > 0 ? true : false;
        }


        /// <summary>
        /// 获取商品类型列表
        /// </summary>
        /// <param name="parid">商品类型父亲ID</param>
        /// <param name="DBName">数据名</param>
        public override DataTable GetPtypeList(string aSel, string aCondition, string parid, string DBName)
        {
            // An empty parid limits the numbered set to top-level types (PidS IS NULL). A
            // non-empty parid limits it to that parent's children.
            string aNew = string.Empty;
            if (!string.IsNullOrEmpty(parid))
            {
                if (parid.Length>0)
                {
                    aNew = string.Format(@"where PidS='{0}'", EscapeSqlText(parid));
                } 
            }
            else
                aNew = "where PidS IS NULL";
            // A search replaces the parent filter. cName and cCode match a substring among
            // top-level types only, cNameor matches names at every level, and any other aSel keeps
            // the parent filter.
            if (!string.IsNullOrEmpty(aSel) && !string.IsNullOrEmpty(aCondition))
            {
                if (aSel == "cName")   //按分类名称相匹配
                {
                    aNew = string.Format(@"where cName like '%{0}%' and PidS IS NULL", EscapeSqlText(aCondition.Trim()));
                }
                else if (aSel == "cCode")    //按分类编号相匹配
                {
                    aNew = string.Format(@"where cCode like '%{0}%' and PidS IS NULL", EscapeSqlText(aCondition.Trim()));
                }
                else if (aSel == "cNameor")    //按分类名称相匹配含下级
                {
                    aNew = string.Format(@"where cName like '%{0}%'", EscapeSqlText(aCondition.Trim()));
                }
            }
            // The table variable holds only types that no other row names as parent, which are
            // leaf types. idDown counts the rows whose PidS equals the type's cParentID. The
            // filtered numbering from aNew is joined in first, and then the UPDATE replaces every
            // fint with the row's position in the whole table ordered by fInt.
            string sql = string.Format(@"
                             declare @tt table (cPtypeID int,cName nvarchar(100),cCode nvarchar(50) ,fint int,idDown int);
                             insert into @tt SELECT A.cPtypeID,A.cName,A.cCode,b.fInt as 'fint',(Select Count(0) From t_Pgoodstype where PidS=A.cParentID) 'idDown' FROM t_Pgoodstype A
                             left join (SELECT Row_number()OVER(order by fInt) as 'fint',* FROM t_Pgoodstype {0}) b on A.cPtypeID=b.cPtypeID
                             where not exists(select 1 from t_Pgoodstype c where a.cPtypeID=c.PidS);
                             update @tt set fint=(select b.fInt from (SELECT Row_number()OVER(order by fInt) as 'fint',* FROM t_Pgoodstype) b where [@tt].cPtypeID=b.cPtypeID);
                             select * from @tt order by  fint
                            ", aNew);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        public override DataTable GetStore(string selType, string nameORcode, int pagesize, int page, string parid, string DBName)
        {
            // parid limits rows to one cPtypeID. A non-empty nameORcode replaces that filter
            // instead of adding to it, so a search ignores parid.
            string strSelType = "";
            //父目录
            if (string.IsNullOrEmpty(parid))
            {
                strSelType = @" ";
            }
            else
            {
                strSelType = string.Format(@" and f_Branch.cPtypeID ='{0}' ", EscapeSqlText(parid));
            }
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType == "cCode")
                {
                    // cCode searches by code substring, and any other selType searches by name
                    // substring.
                    strSelType = string.Format(@" and f_Branch.cCode like '%{0}%' ", EscapeSqlText(nameORcode));

                }
                else
                {
                    strSelType = string.Format(@" and f_Branch.cName like '%{0}%' ", EscapeSqlText(nameORcode));
                }

            }
            // page is a row offset, not a page number: page 20 with pagesize 10 gives tid 21 to
            // 30. Row numbers follow fInt, so pages stay stable while rows are unchanged.
            string sql = string.Format(@"
Select * From(SELECT Row_number()OVER(Order by f_Branch.fInt) as tid ,f_Branch.* FROM f_Branch where 1=1 {0}) t
  where tid between {1} and {2} order by fInt

", strSelType, page + 1, page + pagesize);
            // The finished SQL is passed through string.Format a second time with no arguments
            // before it runs.
            return SQLDBManger.getDbHelper(DBName).Query(string.Format(sql, new object[0])).Tables[0];
        }

        /// <summary>
        /// Builds the same filters as GetStore so the count matches its pages. A selType other than
        /// cCode or cName keeps the parid filter here, while GetStore searches by name in that
        /// case.
        /// </summary>
        public override int GetStoreCount(string selType, string nameORcode, string parid, string DBName)
        {
            string strSql = "";
            string strSelType = "";
            //父目录
            if (string.IsNullOrEmpty(parid))
            {
                strSelType = @" ";
            }
            else
            {
                strSelType = string.Format(@" and f_Branch.cPtypeID ='{0}' ", EscapeSqlText(parid));
            }
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType == "cCode")
                {
                    strSelType = string.Format(@" and cCode like '%{0}%' ", EscapeSqlText(nameORcode));

                }
                else if (selType == "cName")
                {
                    strSelType = string.Format(@" and cName like '%{0}%'", EscapeSqlText(nameORcode));

                }
            }
            // The alias Branch is declared but the filter columns are unqualified, which still
            // resolves because only one table is queried.
            strSql = string.Format(@"Select count(1) from (Select * from  f_Branch Branch
where 1=1 {0}) t ", strSelType);
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql));
        }

        public override DataTable GetStoreBack(int pagesize, int page, string parid, string DBName)
        {
            // Always filters by cPtypeID, and a null parid is formatted as an empty string, so the
            // query compares with ''. The paging matches GetStore: page 0 with pagesize 15 gives
            // rows 1 to 15.
            string sql = string.Format(@"
Select * From(SELECT Row_number()OVER(Order by f_Branch.fInt asc) as tid ,f_Branch.*   FROM f_Branch where 1=1 and f_Branch.cPtypeID ='{0}') t
  where tid between {1} and {2} order by fInt asc

", EscapeSqlText(parid), page + 1, page + pagesize);
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        public override int GetStoreCountBack(string parid, string DBName)
        {
            string strSql = "";
            // Gives the total that goes with GetStoreBack and counts only fInt, because just the
            // row count is needed.
            strSql = string.Format(@"Select count(1) from (Select fInt from  f_Branch Branch where 1=1 and cPtypeID ='{0}') t ", EscapeSqlText(parid));
            return Convert.ToInt32(SQLDBManger.getDbHelper(DBName).GetFirstCell(strSql));
        }

        /// <summary>
        /// Same shape as GetStore, but the search is a prefix match ('abc%') instead of a substring
        /// match.
        /// </summary>
        public override DataTable GetBranch(string selType, string nameORcode, int pagesize, int page, string parid, string DBName)
        {
            string strSelType = "";
            //父目录
            if (string.IsNullOrEmpty(parid))
            {
                strSelType = @" ";
            }
            else
            {
                strSelType = string.Format(@" and f_Branch.cPtypeID ='{0}' ", EscapeSqlText(parid));
            }
            if (!string.IsNullOrEmpty(nameORcode))
            {
                if (selType == "cCode")
                {
                    strSelType = string.Format(@" and f_Branch.cCode like '{0}%' ", EscapeSqlText(nameORcode));
                }
                else
                {
                    strSelType = string.Format(@" and f_Branch.cName like '{0}%' ", EscapeSqlText(nameORcode));
                }
            }
            string sql = string.Format(@"
Select * From(SELECT Row_number()OVER(Order by f_Branch.fInt) as tid ,f_Branch.* FROM f_Branch where 1=1 {0}) t
  where tid between {1} and {2} order by fInt

", strSelType, page + 1, page + pagesize);
            return SQLDBManger.getDbHelper(DBName).Query(string.Format(sql, new object[0])).Tables[0];
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside the '...' literal it is formatted
        /// into: a'b becomes a''b. A null input returns null, which string.Format writes as an
        /// empty string.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
