/*
 * Reads and updates a user's rights over two kinds of records, with one read and one update method
 * for each. The read methods assemble SQL text from fragments fetched from StringTable by numeric
 * key. They pick one of several query shapes: first by whether the user ID equals a fixed
 * StringTable value, otherwise by a single value looked up from the database for that user. Each
 * result is the first table of the query. The update methods pass five named parameters to the
 * same stored procedure and turn its success flag into 1 or 0. No state is kept between calls:
 * each call gets its database helper from DBManager.SQLDBManger.getDbHelper(DBName).
 */
using System;
using DBUtility.DBManager;
using System.Data;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Support;

namespace DBUtility.WEBEditionName
{
    public partial class WebEditionDataAccess : BaseWEBEditionName
    {
        #region 获取用户对仓库的操作权限列表
        /// <summary>
        /// 获取用户对仓库的操作权限列表
        /// </summary>
        /// <param name="sqlWhere"></param>
        /// <param name="order"></param>
        /// <param name="ParId"></param>
        /// <param name="UserId"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetRALMEVELWarehousesRights(string sqlWhere, string order, string ParId, string UserId, string DBName)
        {
            // Every fragment starts empty and is reassigned before the SQL is assembled, so the
            // initial values never reach the query.
            string CorPara = "";
            string strsql = "";
            string sqlWhereinfoIDLike = "";
            string strcpp = "";
            string strNewWhere = "";
            string FieldWhere = "";
            // The two tests on ParId are complementary, so exactly one of the two filter fragments
            // is chosen. A null ParId is not equal to "" and so takes this branch.
            if (ParId != "")
            {
                sqlWhereinfoIDLike = StringTable.GetString2(41325) + EscapeSql(ParId) + StringTable.GetString2(75);
            }

            if (ParId == "")
            {
                sqlWhereinfoIDLike = StringTable.GetString2(41354);
            }
            // These four fixed fragments are shared by all three query shapes below and are
            // inserted at the same positions in each.
            strcpp = StringTable.GetString2(41391);
            CorPara = StringTable.GetString2(41412);
            strNewWhere = StringTable.GetString2(39003);
            FieldWhere = StringTable.GetString2(39022);
            // When UserId equals this fixed value, its text is already known, so it is
            // concatenated directly rather than passed through EscapeSql.
            if (UserId == StringTable.GetString2(39039))
            {
                // The whole concatenation is used as the format string. A '{' or '}' reaching it,
                // including one carried in by ParId, is read as a format item, and string.Format
                // then throws FormatException.
                strsql = string.Format(StringTable.GetString2(41431) + strcpp
                    + StringTable.GetString2(41482) + CorPara
                    + StringTable.GetString2(41501) + FieldWhere
                    + StringTable.GetString2(39120) + strcpp
                    + StringTable.GetString2(39143) + strNewWhere
                    + StringTable.GetString2(41520) + strcpp
                    + StringTable.GetString2(41672) + UserId
                    + StringTable.GetString2(41709) + sqlWhereinfoIDLike
                    + StringTable.GetString2(39411) + FieldWhere);
            }
            else
            {
                // Builds a lookup query around the escaped UserId. The string returned by
                // sqltoname for index 0 then selects the query shape.
                string sqlrelType = StringTable.GetString2(41756) + EscapeSql(UserId) + StringTable.GetString2(39533);
                string AssociationWhere = DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(sqlrelType, 0);
                // The two recognised values each lead to a shape that does not embed the user ID.
                // Any other result, including an empty one, falls through to the last shape, which
                // filters by the escaped UserId.
                if (AssociationWhere == StringTable.GetString2(14213))
                {
                    // Differs from the next branch only in its leading fragment and in the
                    // fragment placed before the ParId filter.
                    strsql = string.Format(StringTable.GetString2(41857) + strcpp
                        + StringTable.GetString2(41482) + CorPara
                        + StringTable.GetString2(41501) + FieldWhere
                        + StringTable.GetString2(39120) + strcpp
                        + StringTable.GetString2(39143) + strNewWhere
                        + StringTable.GetString2(41904) + sqlWhereinfoIDLike
                        + StringTable.GetString2(39411) + FieldWhere);
                }
                else if (AssociationWhere == StringTable.GetString2(2997))
                {
                    strsql = string.Format(StringTable.GetString2(42011) + strcpp
                        + StringTable.GetString2(41482) + CorPara
                        + StringTable.GetString2(41501) + FieldWhere
                        + StringTable.GetString2(39120) + strcpp
                        + StringTable.GetString2(39143) + strNewWhere
                        + StringTable.GetString2(42058) + sqlWhereinfoIDLike
                        + StringTable.GetString2(39411) + FieldWhere);

                }
                else
                {
                    // Uses the same fragment layout as the fixed-user branch, but with
                    // EscapeSql(UserId) in place of the raw ID.
                    strsql = string.Format(StringTable.GetString2(42163) + strcpp
                        + StringTable.GetString2(41482) + CorPara
                        + StringTable.GetString2(41501) + FieldWhere
                        + StringTable.GetString2(39120) + strcpp
                        + StringTable.GetString2(39143) + strNewWhere
                        + StringTable.GetString2(42212) + strcpp
                        + StringTable.GetString2(41672) + EscapeSql(UserId)
                        + StringTable.GetString2(41709) + sqlWhereinfoIDLike
                        + StringTable.GetString2(39411) + FieldWhere);
                }

            }
            // Only the first result table is returned; any further result sets from the query are
            // dropped.
            DataTable dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
            return dt;
        }
        #endregion

        #region 修改用户对仓库的操作权限
        /// <summary>
        /// 修改用户对仓库的操作权限
        /// </summary>
        /// <param name="EditionName"></param>
        /// <param name="SCode"></param>
        /// <param name="SZT"></param>
        /// <param name="UserId"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateRALMEVELWarehousesRights(string EditionName, string SCode, string SZT, string UserId, string DBName)
        {
            // The fragment in Upsql travels to the stored procedure as its first parameter. This
            // value is the only thing, besides the meaning of SCode, that sets this update apart
            // from UpdateRALMEVELBankRights.
            string Upsql = StringTable.GetString2(42372);
            // The parameter names come from the same StringTable keys that the bank-rights update
            // uses. Here SCode fills the third parameter and SZT the fourth.
            IDataParameter[] param = {
                                   new System.Data.SqlClient.SqlParameter(StringTable.GetString2(40203),Upsql),
                                     new System.Data.SqlClient.SqlParameter(StringTable.GetString2(40224),UserId),
                                       new System.Data.SqlClient.SqlParameter(StringTable.GetString2(40241), SCode),
                                   new System.Data.SqlClient.SqlParameter(StringTable.GetString2(40260),SZT),
                                      new System.Data.SqlClient.SqlParameter(StringTable.GetString2(40275),EditionName)
                                   };

            // The procedure name key 40300 is also used by UpdateRALMEVELBankRights, so both
            // updates run the same procedure.
            bool IsOk = DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure(StringTable.GetString2(40300), param);
            if (IsOk == true)
            {
                return 1;
            }
            return 0;
        }
        #endregion

        #region 获取账户权限--菜单
        /// <summary>
        /// 获取账户权限
        /// </summary>
        /// <param name="typeId"></param>
        /// <param name="UserId"></param>
        /// <param name="aparidd"></param>
        /// <param name="type"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override DataTable GetRALMEVELBankRights(string typeId, string UserId, string aparidd, string type, string DBName)
        {
            string strsql = "";
            string sqlWhereinfoIDLike = "";
            string strcpp = "";
            string CorPara = "";
            string strNewWhere = "";
            string FieldWhere = "";
            DataTable dt = new DataTable();
            if (typeId != "")
            {
                // The ID is escaped and wrapped between two fixed fragments. An empty typeId takes
                // the alternative fragment on the next test instead.
                sqlWhereinfoIDLike = StringTable.GetString2(42375) + EscapeSql(typeId) + StringTable.GetString2(75);
            }

            if (typeId == "")
            {
                sqlWhereinfoIDLike = StringTable.GetString2(42404);
            }
            string CorPar = "";
            // CorPar is appended after the filter fragment in all four query shapes.
            CorPar = StringTable.GetString2(854268);
            // After the base filter, a typeId equal to the fixed value gets one suffix. Otherwise,
            // an ID of five or more characters gets a second suffix. For example, a four-character
            // ID gets neither, while a five-character one not equal to the fixed value gets the
            // second. A null typeId fails here at the latest, on the Length check.
            if (typeId == StringTable.GetString2(28461))
            {
                sqlWhereinfoIDLike = sqlWhereinfoIDLike + StringTable.GetString2(854339);
            }
            else if (typeId.Length >= 5)
            {
                sqlWhereinfoIDLike = sqlWhereinfoIDLike + StringTable.GetString2(854420);
            }
            strcpp = StringTable.GetString2(403379);
            CorPara = StringTable.GetString2(42495);
            strNewWhere = StringTable.GetString2(39003);
            FieldWhere = StringTable.GetString2(39022);
            // The same fixed value that is compared with typeId above is compared with UserId
            // here. A match skips the database lookup entirely.
            if (UserId == StringTable.GetString2(28461))
            {
                strsql = StringTable.GetString2(854686) + CorPara
                    + StringTable.GetString2(854719) + FieldWhere
                    + StringTable.GetString2(45219) + strcpp
                    + StringTable.GetString2(45181) + strNewWhere
                    + StringTable.GetString2(854754) + strcpp
                    + StringTable.GetString2(41672) + UserId
                    + StringTable.GetString2(403658) + sqlWhereinfoIDLike
                    + CorPar;
            }
            else
            {
                string sqlrelType = StringTable.GetString2(45466) + EscapeSql(UserId) + StringTable.GetString2(39533);
                string AssociationWhere = DBManager.SQLDBManger.getDbHelper(DBName).sqltoname(sqlrelType, 0);
                // In this branch, typeId decides again: the fixed value selects a different middle
                // fragment and a different closing fragment from other IDs.
                if (AssociationWhere == StringTable.GetString2(14213))
                {
                    if (typeId == StringTable.GetString2(28461))
                    {
                        strsql = StringTable.GetString2(51580) + CorPara
                            + StringTable.GetString2(854906) + FieldWhere
                            + StringTable.GetString2(403705) + strcpp
                            + StringTable.GetString2(45181) + strNewWhere
                            + StringTable.GetString2(854937) + sqlWhereinfoIDLike
                            + CorPar
                            + StringTable.GetString2(855081);
                    }
                    else
                    {
                        strsql = StringTable.GetString2(51580) + CorPara
                            + StringTable.GetString2(403435) + FieldWhere
                            + StringTable.GetString2(403705) + strcpp
                            + StringTable.GetString2(45181) + strNewWhere
                            + StringTable.GetString2(855180) + sqlWhereinfoIDLike
                            + CorPar
                            + StringTable.GetString2(855287);
                    }
                }
                else if (AssociationWhere == StringTable.GetString2(2997))
                {
                    // Shares its middle and closing fragments with the non-matching typeId case
                    // above and differs only in the fragment before the filter.
                    strsql = StringTable.GetString2(51580) + CorPara
                        + StringTable.GetString2(403435) + FieldWhere
                        + StringTable.GetString2(403705) + strcpp
                        + StringTable.GetString2(45181) + strNewWhere
                        + StringTable.GetString2(855384) + sqlWhereinfoIDLike
                        + CorPar
                        + StringTable.GetString2(855287);
                }
                else
                {
                    // Only this shape embeds the escaped UserId; the other two lookup results
                    // leave the user out of the query.
                    strsql = StringTable.GetString2(854686) + CorPara
                        + StringTable.GetString2(403435) + FieldWhere
                        + StringTable.GetString2(403705) + strcpp
                        + StringTable.GetString2(45181) + strNewWhere
                        + StringTable.GetString2(657969) + strcpp
                        + StringTable.GetString2(41672) + EscapeSql(UserId)
                        + StringTable.GetString2(403658) + sqlWhereinfoIDLike
                        + CorPar;
                }
            }
            // Replaces the empty table created at the start, so the caller always receives the
            // query's first result table.
            dt = DBManager.SQLDBManger.getDbHelper(DBName).Query(strsql).Tables[0];
            return dt;
        }
        #endregion

        #region 修改账户权限-菜单
        /// <summary>
        /// 修改账户权限-菜单
        /// </summary>
        /// <param name="EditionName"></param>
        /// <param name="AtypeId"></param>
        /// <param name="PZT"></param>
        /// <param name="UserId"></param>
        /// <param name="DBName"></param>
        /// <returns></returns>
        public override int UpdateRALMEVELBankRights(string EditionName, string AtypeId, string PZT, string UserId, string DBName)
        {
            // Apart from this first parameter value, the call is identical to
            // UpdateRALMEVELWarehousesRights. AtypeId and PZT take the slots filled there by SCode
            // and SZT.
            string sql = StringTable.GetString2(8147);
            IDataParameter[] param = {
                                                 new System.Data.SqlClient.SqlParameter(StringTable.GetString2(40203),sql),
                                                   new System.Data.SqlClient.SqlParameter(StringTable.GetString2(40224),UserId),
                                                  new System.Data.SqlClient.SqlParameter(StringTable.GetString2(40241), AtypeId),
                                               new System.Data.SqlClient.SqlParameter(StringTable.GetString2(40260),PZT),
                                                  new System.Data.SqlClient.SqlParameter(StringTable.GetString2(40275),EditionName)
                                               };

            // A true result from IsRunProcedure maps to 1; a false result maps to 0.
            bool IsOk = DBManager.SQLDBManger.getDbHelper(DBName).IsRunProcedure(StringTable.GetString2(40300), param);
            if (IsOk == true)
            {
                return 1;
            }
            return 0;
        }
        #endregion
    }
}
