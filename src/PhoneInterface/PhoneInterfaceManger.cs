using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DBUtility.PhoneInterface
{
    public class PhoneInterfaceManger
    {
        /// <summary>
        /// The customer id AddBtype gives back when the insert did not make a customer. Its text is
        /// not in the repository, so it is empty.
        /// </summary>
        public const string ReturnShare = "";

        /// <summary>
        /// What images gives back when the product has no picture. Its text is not in the
        /// repository, so it is empty.
        /// </summary>
        public const string ReturnEdition = "";

        static object objs = new object();

        public static Dictionary<string, object> operClassesDict = new Dictionary<string, object>(); // 保持多个Operator对象
        /// <summary>
        /// 创建操作对象
        /// </summary>
        public static BasePhoneInterface getPhoneInterfaceVersion(string editionname)
        {
            lock (objs)
            {
            if (!operClassesDict.Keys.Contains(editionname))
            {
                Assembly assem = Assembly.GetExecutingAssembly();
                BasePhoneInterface baseObj = (BasePhoneInterface)assem.CreateInstance(("DBUtility.PhoneInterface." + editionname) ?? "");
                operClassesDict.Add(editionname, baseObj);
                return baseObj;
            }
            object operClassesObj = new object();
            operClassesDict.TryGetValue(editionname, out operClassesObj);
            return (BasePhoneInterface)operClassesObj;
            }
        }
    }
}
