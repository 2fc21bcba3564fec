/*
 * Hands out one DbHelperSQL per database name: the first request builds it and stores it in a
 * static dictionary shared by all callers, and later requests return the stored instance. Locking
 * the whole check-then-add keeps two concurrent first calls for one name from adding twice.
 */
using DBUtility.PhoneInterface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DBUtility.DBManager
{
    public class SQLDBManger
    {
        #region 缓存管理
        private static object obj = new object();
        public static Dictionary<string, object> operClassesDict = new Dictionary<string, object>();

        /// <summary>
        /// 创建管理类
        /// </summary>
        /// <param name="DBName"></param>
        public static DbHelperSQL getDbHelper(string DBName)
        {
            lock (obj)
            {
            if (operClassesDict.Keys.Contains<string>(DBName) == false)
            {
                DbHelperSQL dbsql_item = new DbHelperSQL();
                // The connection string joins the shared base string, a string looked up by
                // number, and the database name.
                dbsql_item.connectionString = PubConstant.ConnectionDBString + Support.StringTable.GetString2(3104060) + DBName;

                operClassesDict.Add(DBName, dbsql_item);
                return dbsql_item;
            }
            else
            {
                object item;
                operClassesDict.TryGetValue(DBName, out item);
                return item as DbHelperSQL;
            }
            }
        }
        #endregion
    }
}
