using System.Data;

namespace DBUtility.PhoneInterface
{
    /// <summary>
    /// 数据访问类:DbBelrator_AutoSignSet, the auto sign-in settings that the incremental sync
    /// (UpdateRalmevelCYDatabase, table "Belrator_AutoSignSet") sends to the phone.
    /// </summary>
    public class DbBelrator_AutoSignSet
    {
        public DbBelrator_AutoSignSet() { }

        /// <summary>
        /// 获得数据列表. The text of its query is not in the repository, so no query is run and
        /// the list is one empty table.
        /// </summary>
        public DataSet GetCYList(string DbName, string strWhere)
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(new DataTable("ds"));
            return ds;
        }
    }
}
