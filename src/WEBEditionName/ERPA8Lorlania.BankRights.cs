/*
 * Holds ERPA8Lorlania's overrides for the RALMEVEL bank-rights pair. GetRALMEVELBankRights builds
 * its SQL text from StringTable fragments, fixed column names and escaped copies of typeId and
 * UserId. It picks a filter clause by the value and length of typeId, and a query family by the
 * user's objectvalue in sa_ManagePortals, then runs the query and returns the first table.
 * UpdateRALMEVELBankRights hands an update statement and its arguments to the stored procedure
 * USP_Sys_WEBEditionNamesql and maps the outcome to 1 or 0. The two methods share no state beyond
 * the database that DBName selects.
 */
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using DBUtility.DBManager;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class ERPA8Lorlania : DBUtility.WEBEditionName.BaseWEBEditionName
    {
        /// <summary>
        /// 获取账套数据
        /// </summary>
        /// <param name="typeId"></param>
        /// <param name="dbName"></param>
        /// <returns></returns>
        public override System.Data.DataTable GetRALMEVELBankRights(string typeId, string UserId, string aparidd, string type, string DBName)
        {

            string sql = "";
            // typeId and UserId reach the SQL text only through these escaped copies. The raw
            // values still drive the branch tests below, and the sa_ManagePortals lookup binds the
            // raw UserId as @UserId.
            string safeUserId = EscapeSqlLiteral(UserId);
            string safeTypeId = EscapeSqlLiteral(typeId);

            // Built in two passes: first a base clause chosen by typeId, then validity terms
            // appended according to the length of typeId.
            string WhereCondition = "";
            string strOutWarehouse = "";
            string strMODIFIERID = "";
            string strPOOrderID = "";
            string strCREATORID = "";
            string strOrderDate = "";

            //根据类型
            if (typeId != "103")
            {
                // Runs for every typeId except "103".
                WhereCondition = StringTable.GetString2(42375) + safeTypeId + StringTable.GetString2(75);
            }
            //付款单
            if (typeId == "20302")
            {
                WhereCondition = "CheckState=0";
            }
            if (typeId != "303")
            {
                // Runs for every typeId except "303" and replaces whatever the two steps above
                // set, so only "303" keeps the first clause. "103", which the first step skips,
                // also ends up with this one.
                WhereCondition = StringTable.GetString2(42441) + safeTypeId + StringTable.GetString2(75);
            }
            // These column names are set once and inserted between fragments below.
            // strOutWarehouse is read only by the query built when UserId equals the fragment, and
            // it is emptied for typeIds of ten or more characters and for "1020103".
            strOutWarehouse = " Isnull(OutWarehouse,'') OutWarehouse,'' otherOutID";
            strMODIFIERID = "MODIFIERID";
            strPOOrderID = "POOrderID";
            strCREATORID = "CREATORID";
            strOrderDate = "OrderDate";

            #region 根据单据类型ID(typeId)单据有效性验证
            //根据采购订单类型id获取条件语句
            if (typeId == StringTable.GetString2(28461))
            {
                // Appended after a space. Ids shorter than five characters, such as "103" or
                // "303", get no validity terms unless they equal this fragment.
                WhereCondition += " AuthorityScopes=1 AND Ischange=0 AND Locked=0";
            }
            else if (typeId.Length >= 5 && typeId.Length < 10 && typeId != "1020103")
            {
                // typeId "20302", five characters long, lands here and gets these three flags plus
                // a further fragment. "1020103", seven characters long, is excluded and sent to
                // the next branch instead.
                WhereCondition += " AuthorityScopes=1 and Ischange=0 and Locked=0";
                WhereCondition += StringTable.GetString2(42890);
            }
            else if (typeId.Length >= 10 || typeId == "1020103")
            {
                if (typeId == "1020103")//委托采购
                {
                    strOutWarehouse = "";
                    // For "1020103" the clause is replaced rather than appended to, so the base
                    // clause from above is dropped. Ids of ten or more characters append instead.
                    WhereCondition = StringTable.GetString2(43055) + safeTypeId + StringTable.GetString2(43895);
                }
                else
                {
                    strOutWarehouse = "";
                    WhereCondition += StringTable.GetString2(44106) + safeTypeId + StringTable.GetString2(44974);
                }
            }
            #endregion

            //采购单类型 ，用户ID，部门关系单据范围限制
            if (UserId == StringTable.GetString2(28461))
            {
                // When UserId equals the same fragment that typeId is tested against, no portal
                // setting is read and this single query is used.
                sql = StringTable.GetString2(45138) + strMODIFIERID + StringTable.GetString2(45181) + strPOOrderID;
                sql = sql + StringTable.GetString2(45200) + strOrderDate + StringTable.GetString2(45219) + strCREATORID;
                sql = sql + StringTable.GetString2(45242) + strMODIFIERID + StringTable.GetString2(41672) + safeUserId;
                sql = sql + StringTable.GetString2(45414) + WhereCondition + StringTable.GetString2(45463) + strOutWarehouse;
            }
            else
            {
                string strSql = "select Isnull(objectvalue,'') from ";//--1.个人2.个人所在部门3.个人及所属子孙部门
                strSql = strSql + "sa_ManagePortals where userid=0 and MangeID=3700 and MPGroupID=57 and ObjectId=@UserId and ObjectType=1";
                // sqltoname returns column 0 of the lookup, and Isnull folds a null value to ''.
                // That setting picks one of the three query families below.
                string objectvalue = SQLDBManger.getDbHelper(DBName).sqltoname(strSql, 0, new System.Collections.Generic.Dictionary<string, object> { { "@UserId", UserId } });
                if (objectvalue == "1")//个人
                {
                    // In this family an empty typeId and a typeId equal to the fragment build the
                    // same query, except for the tail appended in the fragment case.
                    if (typeId.Length == 0)
                    {
                        sql = StringTable.GetString2(45567) + strPOOrderID + StringTable.GetString2(45200) + strOrderDate;
                        sql = sql + StringTable.GetString2(45219) + strMODIFIERID + StringTable.GetString2(45181) + strCREATORID;
                        sql = sql + StringTable.GetString2(45638) + strMODIFIERID + StringTable.GetString2(45796) + safeUserId;
                        sql = sql + StringTable.GetString2(45414) + WhereCondition;
                    }
                    else if (typeId == StringTable.GetString2(28461))
                    {
                        sql = StringTable.GetString2(45567) + strPOOrderID + StringTable.GetString2(45200) + strOrderDate;
                        sql = sql + StringTable.GetString2(45219) + strMODIFIERID + StringTable.GetString2(45181) + strCREATORID;
                        sql = sql + StringTable.GetString2(45638) + strMODIFIERID + StringTable.GetString2(45796) + safeUserId;
                        sql = sql + StringTable.GetString2(45414) + WhereCondition + StringTable.GetString2(45835);
                    }
                    else if (typeId != StringTable.GetString2(28461) && typeId.Length == 5)
                    {
                        // Five-character ids other than the fragment get a per-type query with
                        // both the user and the type spliced in.
                        sql = StringTable.GetString2(46055) + safeUserId + StringTable.GetString2(46441) + safeTypeId + StringTable.GetString2(46727);
                    }
                    else if (typeId == StringTable.GetString2(46915))
                    {
                        sql = StringTable.GetString2(46936) + safeUserId + StringTable.GetString2(47312) + safeTypeId + StringTable.GetString2(47403);
                    }
                    else
                    {
                        sql = StringTable.GetString2(46936) + safeUserId + StringTable.GetString2(47312) + safeTypeId + StringTable.GetString2(47611);
                    }
                }
                else if (objectvalue == "2")//个人所在部门
                {
                    // Here an empty typeId and the fragment share one query.
                    if (typeId == StringTable.GetString2(28461) || typeId.Length == 0)
                    {
                        sql = StringTable.GetString2(45567) + strPOOrderID + StringTable.GetString2(45200) + strOrderDate;
                        sql = sql + StringTable.GetString2(45219) + strMODIFIERID + StringTable.GetString2(45181) + strCREATORID;
                        sql = sql + StringTable.GetString2(47757) + strMODIFIERID + StringTable.GetString2(45796) + safeUserId;
                        sql = sql + StringTable.GetString2(45414) + WhereCondition;
                    }
                    else if (typeId != StringTable.GetString2(28461) && typeId.Length == 5)
                    {
                        sql = StringTable.GetString2(47913) + safeUserId + StringTable.GetString2(48333) + safeTypeId + StringTable.GetString2(48553);
                    }
                    else if (typeId == StringTable.GetString2(48853))
                    {
                        sql = StringTable.GetString2(48874) + safeUserId + StringTable.GetString2(47312) + safeTypeId + StringTable.GetString2(47403);
                    }
                    else
                    {
                        sql = StringTable.GetString2(48874) + safeUserId + StringTable.GetString2(49250) + safeTypeId + StringTable.GetString2(49341);
                    }
                }
                else
                {
                    // Any other setting value, including '' and "3", takes this branch.
                    if (typeId.Length == 0)
                    {
                        sql = StringTable.GetString2(45567) + strPOOrderID + StringTable.GetString2(45200) + strOrderDate;
                        sql = sql + StringTable.GetString2(45219) + strMODIFIERID + StringTable.GetString2(45181) + strCREATORID;
                        sql = sql + StringTable.GetString2(49501) + strMODIFIERID + StringTable.GetString2(41672) + safeUserId;
                        sql = sql + StringTable.GetString2(45414) + WhereCondition + StringTable.GetString2(3522);
                    }
                    else if (typeId == StringTable.GetString2(28461))
                    {
                        sql = StringTable.GetString2(45567) + strPOOrderID + StringTable.GetString2(45200) + strOrderDate;
                        sql = sql + StringTable.GetString2(45219) + strMODIFIERID + StringTable.GetString2(45181) + strCREATORID;
                        sql = sql + StringTable.GetString2(49657) + strMODIFIERID + StringTable.GetString2(41672) + safeUserId;
                        sql = sql + StringTable.GetString2(45414) + WhereCondition + StringTable.GetString2(49825);
                    }
                    else if (typeId != StringTable.GetString2(28461) && typeId.Length == 5)
                    {
                        sql = StringTable.GetString2(50025) + safeUserId + StringTable.GetString2(50447) + safeTypeId + StringTable.GetString2(50729);
                    }
                    else if (typeId == StringTable.GetString2(46915))
                    {
                        sql = StringTable.GetString2(50911) + safeUserId + StringTable.GetString2(47312) + safeTypeId + StringTable.GetString2(47403);
                    }
                    else
                    {
                        sql = StringTable.GetString2(50911) + safeUserId + StringTable.GetString2(47312) + safeTypeId + StringTable.GetString2(51321);
                    }
                }
            }
            // Every branch above assigns sql, so it is never empty here. Only the first table of
            // the result is returned, and errors from Query are not caught.
            return SQLDBManger.getDbHelper(DBName).Query(sql).Tables[0];
        }

        /// <summary>
        /// 调用存储过程修改账套选择
        /// </summary>
        /// <param name="EditionName"></param>
        /// <param name="AtypeId"></param>
        /// <param name="PZT"></param>
        /// <returns></returns>
        public override int UpdateRALMEVELBankRights(string EditionName, string AtypeId, string PZT, string UserId, string DBName)
        { 

            // This text is not executed here. It is handed to the procedure as the value of the
            // first parameter, whose name comes from StringTable.
            string strSql = "update CThreeLogin set EditionName =@EditionName";
            System.Data.SqlClient.SqlParameter[] p ={
                                          new System.Data.SqlClient.SqlParameter(StringTable.GetString2(40203),strSql),
                                             new System.Data.SqlClient.SqlParameter("@UserId",UserId),
                                                 new System.Data.SqlClient.SqlParameter("@AtypeId",AtypeId),
                                                new System.Data.SqlClient.SqlParameter("@PZT",PZT),
                                                new System.Data.SqlClient.SqlParameter("@EditionName",EditionName)
                                      };

            // True from IsRunProcedure maps to 1 and false to 0. No exception is caught.
            if (SQLDBManger.getDbHelper(DBName).IsRunProcedure("USP_Sys_WEBEditionNamesql", p))
                return 1;
            else return 0;
           

        }
    }
}
