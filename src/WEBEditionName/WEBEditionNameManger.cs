/*
 * Hands out one cached BaseWEBEditionName instance per version name. The first request for a name
 * creates the class of that name in the DBUtility.WEBEditionName namespace by reflection and
 * stores it, and later requests return the stored object. A single lock covers the check, the
 * creation and the add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DBUtility.WEBEditionName
{
    public class WEBEditionNameManger
    {
        /// <summary>
        /// This lock keeps two threads from both missing the key and calling Add, which would throw
        /// on the duplicate.
        /// </summary>
        static object objs = new object();

        public static Dictionary<string, object> operClassesDict = new Dictionary<string, object>(); // 保持多个Operator对象
        /// <summary>
        /// 创建操作对象
        /// </summary>
        public static BaseWEBEditionName getPhoneInterfaceVersion(string Version)
        {
            lock (objs)
            {
            if (!operClassesDict.Keys.Contains(Version))
            {
                Assembly assem = Assembly.GetExecutingAssembly();
                // Assembly.CreateInstance returns null when no such type exists, and that null is
                // cached and returned for the version.
                BaseWEBEditionName baseObj = (BaseWEBEditionName)assem.CreateInstance(("DBUtility.WEBEditionName." + Version) ?? "");
                operClassesDict.Add(Version, baseObj);
                return baseObj;
            }
            object operClassesObj = new object();
            operClassesDict.TryGetValue(Version, out operClassesObj);
            return (BaseWEBEditionName)operClassesObj;
            }
        }
    }
}
