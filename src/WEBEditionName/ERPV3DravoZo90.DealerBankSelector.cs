/*
 * Builds one SQL query from fixed fragments read out of StringTable, with caller values spliced
 * between them, runs it on the database named by DBName, and returns the result as a DataTable.
 * typeId first sets a shared fragment, sqlcomm, and decides whether a view-range fragment is kept.
 * UserId then picks the path. A match against one table entry builds the query directly. Any other
 * UserId first runs a lookup query whose single returned value selects one of three query
 * families. Within each family, typeId chooses among four query shapes, and nothing is kept
 * between calls.
 */
using System.Data;
using DBUtility.DBManager;
using Support;

namespace DBUtility.WEBEditionName
{
    /// <summary>
    /// ERP-V3标准自定义T90功能
    /// </summary>
    public partial class ERPV3DravoZo90 : BaseWEBEditionName
    {

        /// <summary>
        /// 获取往来银行--前缀
        /// </summary>
        public override DataTable GetDealerBankSelector(string typeId, string UserId, string aparidd, string DBName)
        {


            // Every branch below assigns sql, so the final call always receives text built in this
            // method.
            string sql = "";
            string sqlcomm = "";//公共部分
            string Flag = "";
            string sobname = "";
            if (StringEquality.AreEqual(typeId, ""))
            {
                sqlcomm = StringTable.GetString2(42404);
            }
            if (StringInequality.NotEquals(typeId, ""))
            {
                sqlcomm = StringConcat3.Concatenate(StringTable.GetString2(42441), EscapeSqlText(typeId), StringTable.GetString2(75));
            }
            // These four fragments are the same on every call. They are reused as pieces of the
            // larger query arrays below, in a different order per branch.
            string aparid = StringTable.GetString2(42472);
            Flag = StringTable.GetString2(42495);
            string CusAparid = StringTable.GetString2(42514);
            string SupAparid = StringTable.GetString2(39022);

            string ViewRange_Sql = StringTable.GetString2(42537);
            if (StringEquality.AreEqual(typeId, StringTable.GetString2(28461)))
            {
                sqlcomm = StringConcat2.Concatenate(sqlcomm, StringTable.GetString2(42679));
            }
            else
            {
                if (typeId.Length >= 5 && typeId.Length < 10)
                {
                    sqlcomm = StringConcat2.Concatenate(sqlcomm, StringTable.GetString2(42738));
                    sqlcomm = StringConcat2.Concatenate(sqlcomm, StringTable.GetString2(42890));
                }
                else if (typeId.Length >= 10)
                {
                    // For length 10 or more the base is rebuilt. An exact match to this entry puts
                    // typeId between two fragments and drops the earlier sqlcomm. Otherwise the
                    // earlier sqlcomm is kept and the escaped typeId is appended inside two
                    // fragments.
                    if (StringEquality.AreEqual(typeId, StringTable.GetString2(43034)))
                    {
                        ViewRange_Sql = "";
                        sqlcomm = StringConcat3.Concatenate(StringTable.GetString2(43055), typeId, StringTable.GetString2(43895));
                    }
                    else
                    {
                        ViewRange_Sql = "";
                        sqlcomm = StringConcat4.Concatenate(sqlcomm, StringTable.GetString2(44106), EscapeSqlText(typeId), StringTable.GetString2(44974));
                    }
                }
            }

            if (StringEquality.AreEqual(UserId, StringTable.GetString2(28461)))
            {
                // The array is sized to the 16 assignments that follow, and every slot is filled
                // before the pieces are joined in index order.
                string[] arr = StringArrayFactory.CreateStringArray(16);
                arr[0] = StringTable.GetString2(318334);
                arr[1] = aparid;
                arr[2] = StringTable.GetString2(45181);
                arr[3] = Flag;
                arr[4] = StringTable.GetString2(45200);
                arr[5] = SupAparid;
                arr[6] = StringTable.GetString2(45219);
                arr[7] = CusAparid;
                arr[8] = StringTable.GetString2(318367);
                arr[9] = aparid;
                arr[10] = StringTable.GetString2(41672);
                arr[11] = UserId;
                arr[12] = StringTable.GetString2(45414);
                arr[13] = sqlcomm;
                arr[14] = StringTable.GetString2(45463);
                arr[15] = ViewRange_Sql;
                sql = StringArrayConcat.Concatenate(arr);
            }
            else
            {
                // A first query keyed by the escaped UserId runs here, and sqltoname with index 0
                // returns one value as a string. That value decides which of the three families
                // below is built.
                string otherSql = StringConcat3.Concatenate(StringTable.GetString2(318553), EscapeSqlText(UserId), StringTable.GetString2(39533));
                sobname = SQLDBManger.getDbHelper(DBName).sqltoname(otherSql, 0);

                if (StringEquality.AreEqual(sobname, StringTable.GetString2(14213)))
                {
                    if (StringEquality.AreEqual(typeId, StringTable.GetString2(28461)) || typeId.Length == 0)
                    {
                        string[] arr = StringArrayFactory.CreateStringArray(14);
                        arr[0] = StringTable.GetString2(45567);
                        arr[1] = Flag;
                        arr[2] = StringTable.GetString2(45200);
                        arr[3] = SupAparid;
                        arr[4] = StringTable.GetString2(45219);
                        arr[5] = aparid;
                        arr[6] = StringTable.GetString2(45181);
                        arr[7] = CusAparid;
                        arr[8] = StringTable.GetString2(318668);
                        arr[9] = aparid;
                        arr[10] = StringTable.GetString2(45796);
                        arr[11] = EscapeSqlText(UserId);
                        arr[12] = StringTable.GetString2(45414);
                        arr[13] = sqlcomm;
                        sql = StringArrayConcat.Concatenate(arr);
                    }
                    else if (StringInequality.NotEquals(typeId, StringTable.GetString2(28461)) && typeId.Length == 5)
                    {
                        // A typeId of exactly five characters selects a query built only from the
                        // escaped typeId, and sqlcomm is not used.
                        sql = StringConcat3.Concatenate(StringTable.GetString2(318840), EscapeSqlText(typeId), StringTable.GetString2(319282));
                    }
                    else if (StringEquality.AreEqual(typeId, StringTable.GetString2(46915)))
                    {
                        string[] arr = StringArrayFactory.CreateStringArray(5);
                        arr[0] = StringTable.GetString2(319466);
                        arr[1] = EscapeSqlText(UserId);
                        arr[2] = StringTable.GetString2(47312);
                        arr[3] = typeId;
                        arr[4] = StringTable.GetString2(47403);
                        sql = StringArrayConcat.Concatenate(arr);
                    }
                    else
                    {
                        string[] arr = StringArrayFactory.CreateStringArray(5);
                        arr[0] = StringTable.GetString2(319466);
                        arr[1] = EscapeSqlText(UserId);
                        arr[2] = StringTable.GetString2(47312);
                        arr[3] = EscapeSqlText(typeId);
                        arr[4] = StringTable.GetString2(47611);
                        sql = StringArrayConcat.Concatenate(arr);
                    }
                }
                else if (StringEquality.AreEqual(sobname, StringTable.GetString2(2997)))
                {
                    if (StringEquality.AreEqual(typeId, StringTable.GetString2(28461)) || typeId.Length == 0)
                    {
                        string[] arr = StringArrayFactory.CreateStringArray(14);
                        arr[0] = StringTable.GetString2(45567);
                        arr[1] = Flag;
                        arr[2] = StringTable.GetString2(45200);
                        arr[3] = SupAparid;
                        arr[4] = StringTable.GetString2(45219);
                        arr[5] = aparid;
                        arr[6] = StringTable.GetString2(45181);
                        arr[7] = CusAparid;
                        arr[8] = StringTable.GetString2(319856);
                        arr[9] = aparid;
                        arr[10] = StringTable.GetString2(45796);
                        arr[11] = EscapeSqlText(UserId);
                        arr[12] = StringTable.GetString2(45414);
                        arr[13] = sqlcomm;
                        sql = StringArrayConcat.Concatenate(arr);
                    }
                    else if (StringInequality.NotEquals(typeId, StringTable.GetString2(28461)) && typeId.Length == 5)
                    {
                        sql = StringConcat3.Concatenate(StringTable.GetString2(320026), EscapeSqlText(typeId), StringTable.GetString2(48553));
                    }
                    else if (StringEquality.AreEqual(typeId, StringTable.GetString2(48853)))
                    {
                        string[] arr = StringArrayFactory.CreateStringArray(5);
                        arr[0] = StringTable.GetString2(320644);
                        arr[1] = EscapeSqlText(UserId);
                        arr[2] = StringTable.GetString2(47312);
                        arr[3] = typeId;
                        arr[4] = StringTable.GetString2(47403);
                        sql = StringArrayConcat.Concatenate(arr);
                    }
                    else
                    {
                        string[] arr = StringArrayFactory.CreateStringArray(5);
                        arr[0] = StringTable.GetString2(320644);
                        arr[1] = EscapeSqlText(UserId);
                        arr[2] = StringTable.GetString2(49250);
                        arr[3] = EscapeSqlText(typeId);
                        arr[4] = StringTable.GetString2(49341);
                        sql = StringArrayConcat.Concatenate(arr);
                    }
                }
                else
                {

                    if (StringEquality.AreEqual(typeId, StringTable.GetString2(28461)) || typeId.Length == 0)
                    {
                        string[] arr = StringArrayFactory.CreateStringArray(14);
                        arr[0] = StringTable.GetString2(45567);
                        arr[1] = Flag;
                        arr[2] = StringTable.GetString2(45200);
                        arr[3] = SupAparid;
                        arr[4] = StringTable.GetString2(45219);
                        arr[5] = aparid;
                        arr[6] = StringTable.GetString2(45181);
                        arr[7] = CusAparid;
                        arr[8] = StringTable.GetString2(321034);
                        arr[9] = aparid;
                        arr[10] = StringTable.GetString2(41672);
                        arr[11] = EscapeSqlText(UserId);
                        arr[12] = StringTable.GetString2(45414);
                        arr[13] = sqlcomm;
                        sql = StringArrayConcat.Concatenate(arr);
                    }
                    else if (StringInequality.NotEquals(typeId, StringTable.GetString2(28461)) && typeId.Length == 5)
                    {
                        sql = StringConcat3.Concatenate(StringTable.GetString2(320026), EscapeSqlText(typeId), StringTable.GetString2(48553));
                    }
                    else if (StringEquality.AreEqual(typeId, StringTable.GetString2(46915)))
                    {
                        string[] arr = StringArrayFactory.CreateStringArray(5);
                        arr[0] = StringTable.GetString2(321204);
                        arr[1] = EscapeSqlText(UserId);
                        arr[2] = StringTable.GetString2(47312);
                        arr[3] = typeId;
                        arr[4] = StringTable.GetString2(47403);
                        sql = StringArrayConcat.Concatenate(arr);
                    }
                    else
                    {
                        string[] arr = StringArrayFactory.CreateStringArray(5);
                        arr[0] = StringTable.GetString2(320644);
                        arr[1] = EscapeSqlText(UserId);
                        arr[2] = StringTable.GetString2(49250);
                        arr[3] = EscapeSqlText(typeId);
                        arr[4] = StringTable.GetString2(49341);
                        sql = StringArrayConcat.Concatenate(arr);
                    }
                }
            }
            return SQLDBManger.getDbHelper(DBName).sql_table(sql,new System.Data.DataTable());
        }
    }
}
