using System.Data;
using System.Data.SqlClient;

namespace DBUtility
{
    public static partial class SqlHelper
    {
        /// <summary>
        /// 构建 SqlCommand 对象(用来返回一个结果集，而不是一个整数值)
        /// </summary>
        private static SqlCommand BuildQueryCommand(SqlConnection connection, string storedProcName, IDataParameter[] parameters)
        {
            SqlCommand command = new SqlCommand(storedProcName, connection);
            command.CommandType = CommandType.StoredProcedure;
            DbHelperSQL.AddParameters(command, parameters);
            return command;
        }
    }
}
