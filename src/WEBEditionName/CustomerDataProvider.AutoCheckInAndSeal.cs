/*
 * Builds SQL statements as strings from escaped arguments and runs each one through the helper
 * that SQLDBManger.getDbHelper returns for the named database. The statements cover login
 * accounts, paging over 用户排班信息表, time-format tables, software settings, seal images and
 * price-priority ordering. Each method stands alone: it builds its own statement, fetches a helper
 * per call, and returns an affected-row count, a bool derived from that count, or the first table
 * of a query. Text arguments usually pass through EscapeSqlText before being placed between single
 * quotes, while numbers and the where clause of GetNewAutoCheckInPersonList go in as given.
 */
using System;
using System.Text;
using System.Data;
using DBUtility.DBManager;

namespace DBUtility.WEBEditionName
{
    public partial class CustomerDataProvider : BaseWEBEditionName
    {
        /// <summary>
        /// 新增或修改密码
        /// </summary>
        public override int NewOrUpdateUser(string OperationType, int SysType, string LoginID, string LoginName, string PassWord, string empore, string loginset, string Comment, string DBName)
        {
            StringBuilder strSql = new StringBuilder();

            // Every text argument is escaped before it is spliced between quotes, because the
            // whole batch is a single concatenated string.
            LoginID = EscapeSqlText(LoginID);
            LoginName = EscapeSqlText(LoginName);
            PassWord = EscapeSqlText(PassWord);
            loginset = EscapeSqlText(loginset);
            Comment = EscapeSqlText(Comment);

            //可添加权限
            string str=EscapeSqlText(empore);
            // empore is split on commas. Part 0 fills both 老板权限 and 车管权限, and part 1 fills both
            // 管理权限 and 款权限, so "1,0" writes 1 to the first pair and 0 to the second. With fewer
            // than two parts, the Add and Update branches throw IndexOutOfRangeException.
            string[] _str = str.Split(',');
            // string.Equals here is ordinal and case-sensitive. Any value other than "Add" or
            // "Update" leaves the builder empty, and that empty text is still passed to
            // ExcueNoQuery.
            if (!string.IsNullOrEmpty(OperationType) && OperationType.Equals("Add"))
            {
                // Add sends one batch with three inserts: the login row, a row in 用户权限表 with
                // LoginID in both columns, and a row in 用户额度列表 stamped with today's date.
                strSql.Append("Insert Into '登录表' (用户类型,登录账号,登录姓名,老板权限,管理权限,登录密码,车管权限,款权限,登录注记,修改密码日期,备注) ");

                strSql.Append("Values ('" + SysType + "','" + LoginID + "','" + LoginName + "','" + _str[0] + "','" + _str[1] + "','" + PassWord + "','" + _str[0] + "','" + _str[1] + "',");
                // The change date comes from local time in yyyy-MM-dd format.
                strSql.Append("'" + loginset + "','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + Comment + "'); ");

                strSql.Append("Insert Into '用户权限表' (登录账号,操作员) Values ('" + LoginID + "','" + LoginID + "'); ");

                strSql.Append("Insert Into '用户额度列表' (操作员,操作日期) ");
                strSql.Append("Values ('" + LoginID + "','" + DateTime.Now.ToString("yyyy-MM-dd") + "');");
            }
            else if (!string.IsNullOrEmpty(OperationType) && OperationType.Equals("Update"))
            {
                // Update first clears 登录注记 for the account and then rewrites the other fields;
                // loginset is not written on this path.
                strSql.Append("Update '登录表' SET 登录注记 = '' WHERE 登录账号 = '" + LoginID + "'; ");

                strSql.Append("Update '登录表' SET 登录账号='" + LoginID + "',登录姓名 ='" + LoginName + "',老板权限='" + _str[0] + "',管理权限='" + _str[1] + "',车管权限='" + _str[0] + "',款权限='" + _str[1] + "',登录密码='" + PassWord + "',");
                strSql.Append("备注='" + Comment + "' WHERE 登录账号 = '" + LoginID + "'; ");

                strSql.Append("Update '用户额度列表' SET 操作员 ='" + LoginID + "' where 操作员='" + LoginID + "'; ");
                strSql.Append("Update '用户排班信息表' SET 操作员 = '" + LoginID + "' WHERE 操作员 = '" + LoginID + "'; ");
                strSql.Append("Update '用户权限表' SET 操作员 = '" + LoginID + "' WHERE 操作员 = '" + LoginID + "'; ");
                strSql.Append("Update '用户设置表' SET 操作员 = '" + LoginID + "' WHERE 操作员 = '" + LoginID + "'; ");
                strSql.Append("Update '数据初始化日期表' SET LoginID = '" + LoginID + "' WHERE LoginID = '" + LoginID + "';");
            }
            // The whole batch goes through one ExcueNoQuery call, and the caller receives whatever
            // single count the helper reports for it.
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        /// <summary>
        /// count is filled by a separate COUNT(*) query before the page is read. page acts as a
        /// zero-based row offset: page=20 and pagesize=10 select rownum 21 through 30.
        /// </summary>
        public override DataTable GetAutoCheckInList(int page, int pagesize, ref int count, string DBName)
        {
            string sql = "SELECT COUNT(*) FROM (SELECT  rownum, * FROM '用户排班信息表') as T";

            // The unboxing cast only works if GetFirstCell returns a boxed int; any other numeric
            // type throws InvalidCastException.
            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);

            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("SELECT  rownum, * FROM '用户排班信息表' WHERE rownum BETWEEN {0} AND {1}", page + 1, page + pagesize));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        public override DataTable GetALLAutoCheckInList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Only seals and CheckInIP are selected, limited to rows with rownum up to 10, so at
            // most ten rows come back.
            strSql.Append("SELECT seals,CheckInIP FROM '用户排班信息表' WHERE rownum <= 10");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        public override DataTable GetTimeSpanSign(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT * FROM '时间格式显示表'");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        public override int UpdateTimeSpanSign(string tine, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE '时间格式显示表' SET 时间格式 = '" + EscapeSqlText(tine) + "' WHERE 月 = ''");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        public override DataTable GetTimeset(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT * FROM '时间格式表'");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        public override int UpdateTimeset(string tine, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE '时间格式表' SET 时间格式 = '" + EscapeSqlText(tine) + "' WHERE 月 = '2017'");

            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        public override int DeleteAutoCheckInPerson(string LoginID, string Num, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // A row is removed only when both 操作员 and RowsID match, and Num is compared as quoted
            // text.
            strSql.Append("DELETE FROM '用户排班信息表' WHERE 操作员 = '" + EscapeSqlText(LoginID) + "' AND RowsID = '" + EscapeSqlText(Num) + "'; ");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        public override int UpdateAutoCheckInPerson(string Operation, string[] LoginID, string[] LoginName, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // Only a null or empty Operation produces inserts, one per index of LoginID. LoginName
            // is read at the same index, so it must be at least as long. A non-empty Operation
            // appends nothing.
            if (string.IsNullOrEmpty(Operation))
            {
                for (int i = 0; i < LoginID.Length; i++)
                {
                    strSql.Append("INSERT INTO '用户排班信息表' (seals,Count,isrecord,weekday,time) VALUES('" + EscapeSqlText(LoginID[i]) + "','" + EscapeSqlText(LoginName[i]) + "'); ");
                }
            }
            if (!string.IsNullOrEmpty(Operation))
            {
                strSql.Append("");
            }
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        public override int updatedata(string begindate, string enddate, string weeks, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // begindate, enddate and weeks are stored in shijian, weekday and nice, in that order.
            strSql.Append("INSERT INTO '数据初始化日期表' (shijian,weekday,nice) VALUES('" + EscapeSqlText(begindate) + "','" + EscapeSqlText(enddate) + "','" + EscapeSqlText(weeks) + "');");
            return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString());
        }

        public override int isrecord(string LoginID, string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT * FROM '数据初始化日期表' WHERE LoginID = '" + EscapeSqlText(LoginID) + "'; ");
            // Returns how many rows match LoginID, which is 0 when there are none, so callers can
            // test for a value greater than zero.
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0].Rows.Count;
        }

        public override DataTable GetNewAutoCheckInPersonList(int page, int pagesize, ref int count, string where, string DBName)
        {
            // where is inserted without escaping and must be a complete WHERE clause, because the
            // page query appends "AND rownum ..." right after it. The count and the page use the
            // same filter, so count is the filtered total, and paging by offset works as in
            // GetAutoCheckInList.
            string sql = "SELECT COUNT(*) FROM '用户排班信息表' " + where;

            count = (int)SQLDBManger.getDbHelper(DBName).GetFirstCell(sql);

            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("SELECT  rownum, * FROM '用户排班信息表' {0} AND rownum BETWEEN {1} AND {2}", where, page + 1, page + pagesize));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        public override DataTable GetUserList(string DBName)
        {
            StringBuilder strSql = new StringBuilder();
            // GROUP BY yields one row for each distinct 操作员.
            strSql.Append(string.Format("SELECT [操作员] FROM [用户排班信息表] GROUP BY [操作员]"));
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        /// <summary>
        /// 获取查询预警用户配置
        /// </summary>
        public override DataTable GetAlertUserConfiguration(string DBName)
        {
            StringBuilder strSql = new StringBuilder("SELECT * FROM ['预警配置表'];");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        public override DataTable GetFrontDeskGlobalConfiguration(string DBName)
        {
            StringBuilder strSql = new StringBuilder("SELECT * FROM [前台全局设置表];");
            return SQLDBManger.getDbHelper(DBName).Query(strSql.ToString()).Tables[0];
        }

        #region 图章
        /// <summary>
        /// 保存设置项
        /// </summary>
        public override bool SaveSetting(string DBName, string TypeName, string TypeValues)
        {
            // Returns true only if some row with that 名称 was updated. An unknown name gives false
            // and nothing is inserted.
            StringBuilder strSql = new StringBuilder(string.Format("Update '软件设置表' Set 取值 = '{0}' where 名称 = '{1}'", EscapeSqlText(TypeValues), EscapeSqlText(TypeName)));

            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql.ToString()) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        
        public override DataTable GetDefPriceID(string DbName)
        {
            // The cast sorts 单价ID as a number, so "10" comes after "9"; sorted as text it would
            // come before "2".
            string strSql = "SELECT [单价ID],[优先次] from [单价设置选择] order by cast (单价ID as int)";
            return SQLDBManger.getDbHelper(DbName).Query(strSql).Tables[0];
        }

        /// <summary>
        /// 上传印章图片
        /// </summary>
        public override bool UploadImageSeals(string imgsrc, byte[] imgimageBytes, string DBName)
        {
            string strSql = string.Format("UPDATE '图章图片档案' SET 图章索引ID = NULL WHERE [图章索引ID] = 'img'");

            // The image bytes go to Write together with the first statement. Only when that step
            // reports affected rows does the second statement give the 图章索引档案 row named imgsrc a
            // new at_getguid() value in 条码; otherwise the method returns false and leaves the
            // index untouched.
            if (SQLDBManger.getDbHelper(DBName).Write(strSql, imgimageBytes) > 0)
            {
                strSql = string.Format("UPDATE '图章索引档案' SET 条码 = at_getguid() WHERE 图章名='{0}';", EscapeSqlText(imgsrc));
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
            }
            return false;
        }

        public override bool UploadImageSealsGy(string imgsrc, byte[] imgimageBytes, string DBName)
        {
            // Unlike UploadImageSeals, no image data is written here; only the 条码 of the named
            // index row is refreshed.
            string strSql = string.Format("UPDATE '图章索引档案' SET 条码 = at_getguid() WHERE 图章名='{0}';", EscapeSqlText(imgsrc));

            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override bool DelImageSeals(string DBName)
        {
            string strSql = string.Format("UPDATE '图章图片档案' SET 图章索引ID = NULL WHERE [图章索引ID] = 'src'");

            // The second update runs only if the first changed rows, so true means both statements
            // affected at least one row.
            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0)
            {
                strSql = string.Format("UPDATE '图章索引档案' SET 条码 = '' WHERE [图章名]='src'");

                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0;
            }
            return false;
        }

        public override bool DelImageSealsGy(string DBName)
        {
            // Clears only the 条码 of the index row, without touching 图章图片档案.
            string strSql = string.Format("UPDATE '图章索引档案' SET 条码 = '' WHERE [图章名]='src'");

            if (SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override DataTable GetPricePriority(string DBName)
        {
            // Rows come back in ascending 优先次 order, the order that PricePrioritySetMove adjusts.
            string strSql ="SELECT 单价ID,abcd,备注,优先次 FROM 单价优先层次表 ORDER BY 优先次";
            return SQLDBManger.getDbHelper(DBName).Query(strSql).Tables[0];
        }

        public override bool PricePrioritySetMove(string Pricekey, string Sort, string Pricekeyon, string Sorton, string DBName)
        {
            // If any of the four arguments is null or empty, the method returns false without
            // touching the database.
            if (!string.IsNullOrEmpty(Sort) && !string.IsNullOrEmpty(Pricekey) && !string.IsNullOrEmpty(Sorton) && !string.IsNullOrEmpty(Pricekeyon))
            {
                // Swaps two neighbouring entries: Pricekey gets Sort-1 and Pricekeyon gets
                // Sorton+1. With Sort "3" and Sorton "2", they end at 2 and 3. Convert.ToInt32
                // throws FormatException on non-numeric text.
                string strSql = string.Format("UPDATE '单价优先层次表' SET [优先次] = '{0}' WHERE [单价ID] = '{1}'", Convert.ToInt32(Sort) - 1, EscapeSqlText(Pricekey));
                strSql += string.Format("UPDATE '单价优先层次表' SET [优先次] = '{0}' WHERE [单价ID] = '{1}'", Convert.ToInt32(Sorton) + 1, EscapeSqlText(Pricekeyon));

                // The result is true only when more than one row is reported affected for the
                // batch, which is what happens when each of the two updates hits a row.
                return SQLDBManger.getDbHelper(DBName).ExcueNoQuery(strSql) > 1;
            }
            else
            {
                return false;
            }
        }
        #endregion
    }
}
