using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace DBUtility
{
    /// <summary>
    /// 数据访问基础类: the SqlClient helper of one database, made by SQLDBManger.getDbHelper(DbName)
    /// with that database's connection string. The sql_table_* family runs a stored procedure (a
    /// bare name) or a statement (any other text) with its parameters, fills the given table and
    /// returns it; each ERP edition calls it under a name of its own.
    /// </summary>
    public partial class DbHelperSQL : SQLiteDBHelper
    {
        public string connectionString;

        private static readonly Regex ProcedureName = new Regex(@"^[\w#.\[\]]+$");
        private static readonly Regex FirstParameter = new Regex(@"(?<!@)@\w+");

        private T Run<T>(string SQLString, Func<SqlCommand, T> action)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand(SQLString, connection))
            {
                connection.Open();
                return action(cmd);
            }
        }

        private DataTable Fill(SqlCommand cmd, DataTable dt)
        {
            using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
            {
                adapter.Fill(dt);
            }
            return dt;
        }

        internal static void AddParameters(SqlCommand cmd, IDataParameter[] parameters)
        {
            if (parameters == null)
            {
                return;
            }
            foreach (SqlParameter parameter in parameters)
            {
                if (parameter == null)
                {
                    continue;
                }
                if ((parameter.Direction == ParameterDirection.InputOutput || parameter.Direction == ParameterDirection.Input) && parameter.Value == null)
                {
                    parameter.Value = DBNull.Value;
                }
                cmd.Parameters.Add(parameter);
            }
        }

        private static void AddParameters(SqlCommand cmd, Dictionary<string, object> parameters)
        {
            if (parameters == null)
            {
                return;
            }
            foreach (KeyValuePair<string, object> pair in parameters)
            {
                string name = pair.Key.StartsWith("@") ? pair.Key : "@" + pair.Key;
                cmd.Parameters.AddWithValue(name, pair.Value ?? DBNull.Value);
            }
        }

        /// <summary>
        /// A bare name is a stored procedure; any other text is a statement.
        /// </summary>
        private static void SetCommandType(SqlCommand cmd)
        {
            if (ProcedureName.IsMatch(cmd.CommandText.Trim()))
            {
                cmd.CommandType = CommandType.StoredProcedure;
            }
        }

        #region 执行查询语句
        public DataSet Query(string SQLString)
        {
            return Query(SQLString, "ds");
        }

        public DataSet Query(string SQLString, string TableName)
        {
            try
            {
                return Run(SQLString, cmd =>
                {
                    DataSet ds = new DataSet();
                    using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                    {
                        adapter.Fill(ds, TableName);
                    }
                    return ds;
                });
            }
            catch (SqlException ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public DataSet Query(string SQLString, int Times)
        {
            return Run(SQLString, cmd =>
            {
                cmd.CommandTimeout = Times;
                DataSet ds = new DataSet();
                using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                {
                    adapter.Fill(ds, "ds");
                }
                return ds;
            });
        }

        public DataTable sql_table(string SQLString, DataTable dt)
        {
            return Run(SQLString, cmd => Fill(cmd, dt));
        }

        public DataTable sql_table_UpdateTag(string SQLString, DataTable dt)
        {
            return sql_table(SQLString, dt);
        }

        /// <summary>
        /// 返回结果集中的第一行第一列
        /// </summary>
        public object GetFirstCell(string SQLString)
        {
            return Run(SQLString, cmd => cmd.ExecuteScalar());
        }

        /// <summary>
        /// 执行一条计算查询结果语句，返回查询结果（object）; null for no row or a NULL value.
        /// </summary>
        public object GetSingle(string SQLString)
        {
            object obj = GetFirstCell(SQLString);
            return (obj == null || obj == DBNull.Value) ? null : obj;
        }

        public object IntGetCounts(string SQLString)
        {
            return GetSingle(SQLString);
        }

        /// <summary>
        /// Whether the query returns a row.
        /// </summary>
        public bool GetCounts(string SQLString)
        {
            return Run(SQLString, cmd =>
            {
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    return reader.Read();
                }
            });
        }

        /// <summary>
        /// Whether the first cell is there and not 0.
        /// </summary>
        public bool Exists(string SQLString)
        {
            object obj = GetSingle(SQLString);
            int cmdresult;
            if (obj == null || !int.TryParse(obj.ToString(), out cmdresult))
            {
                return obj != null;
            }
            return cmdresult != 0;
        }

        public int GetMaxID(string DbName, string FieldName, string TableName)
        {
            object obj = GetSingle("select max(" + FieldName + ")+1 from " + TableName);
            return obj == null ? 1 : int.Parse(obj.ToString());
        }

        /// <summary>
        /// 获取字符串: the named column of the first row, "" when there is no row or the statement
        /// fails (callers test the answer against "", the registration check among them).
        /// </summary>
        public string sqltoname(string SQLString, int a)
        {
            return sqltoname(SQLString, a, null);
        }

        /// <summary>
        /// sqltoname with the statement's parameters.
        /// </summary>
        public string sqltoname(string SQLString, int a, Dictionary<string, object> parameters)
        {
            try
            {
                return Run(SQLString, cmd =>
                {
                    AddParameters(cmd, parameters);
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        return reader.Read() ? reader[a].ToString() : "";
                    }
                });
            }
            catch (SqlException)
            {
                return "";
            }
        }
        #endregion

        #region 执行SQL语句
        /// <summary>
        /// insert update delete的执行, 返回影响的记录数
        /// </summary>
        public int ExcueNoQuery(string SQLString)
        {
            return Run(SQLString, cmd => cmd.ExecuteNonQuery());
        }

        /// <summary>
        /// 执行SQL语句 with its parameters, 返回影响的记录数
        /// </summary>
        public int ExecuteSql(string SQLString, params SqlParameter[] cmdParms)
        {
            return Run(SQLString, cmd =>
            {
                AddParameters(cmd, cmdParms);
                return cmd.ExecuteNonQuery();
            });
        }

        /// <summary>
        /// 执行多条SQL语句，实现数据库事务; the rows affected, or 0 once a statement fails and all
        /// are rolled back.
        /// </summary>
        public int ExecuteSqlTran(List<string> SQLStringList)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                SqlTransaction tx = connection.BeginTransaction();
                try
                {
                    int count = 0;
                    foreach (string strsql in SQLStringList)
                    {
                        if (strsql.Trim().Length > 1)
                        {
                            count += new SqlCommand(strsql, connection, tx).ExecuteNonQuery();
                        }
                    }
                    tx.Commit();
                    return count;
                }
                catch (SqlException)
                {
                    tx.Rollback();
                    return 0;
                }
            }
        }

        public override bool sql_table_run(string SQLString)
        {
            return sql_table_runfz(SQLString, null);
        }

        /// <summary>
        /// Runs the statement or procedure with its parameters: true when it ran.
        /// </summary>
        public bool sql_table_runfz(string SQLString, Dictionary<string, object> parameters)
        {
            try
            {
                return Run(SQLString, cmd =>
                {
                    SetCommandType(cmd);
                    AddParameters(cmd, parameters);
                    cmd.ExecuteNonQuery();
                    return true;
                });
            }
            catch (SqlException)
            {
                return false;
            }
        }

        public bool sql_table_runfzz(string SQLString, Dictionary<string, object> parameters) { return sql_table_runfz(SQLString, parameters); }
        public bool sql_table_run80U(string SQLString, Dictionary<string, object> parameters) { return sql_table_runfz(SQLString, parameters); }
        public bool sql_table_runcmImage(string SQLString, Dictionary<string, object> parameters) { return sql_table_runfz(SQLString, parameters); }
        public bool sql_table_runfzzbar(string SQLString, Dictionary<string, object> parameters) { return sql_table_runfz(SQLString, parameters); }

        /// <summary>
        /// 将图片保存到数据库中: the bytes go to the parameter that the statement names.
        /// </summary>
        public int Writre(string SQLString, byte[] imageBytes)
        {
            return Run(SQLString, cmd =>
            {
                Match name = FirstParameter.Match(SQLString);
                if (name.Success)
                {
                    cmd.Parameters.Add(name.Value, SqlDbType.Image).Value = (object)imageBytes ?? DBNull.Value;
                }
                return cmd.ExecuteNonQuery();
            });
        }

        public int Write(string SQLString, byte[] imageBytes)
        {
            return Writre(SQLString, imageBytes);
        }

        public int WriteImage(string SQLString, byte[] imageBytes)
        {
            return Writre(SQLString, imageBytes);
        }
        #endregion

        #region 存储过程操作
        /// <summary>
        /// Runs the stored procedure: true when it ran.
        /// </summary>
        public bool IsRunProcedure(string storedProcName, IDataParameter[] parameters)
        {
            try
            {
                return Run(storedProcName, cmd =>
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    AddParameters(cmd, parameters);
                    cmd.ExecuteNonQuery();
                    return true;
                });
            }
            catch (SqlException)
            {
                return false;
            }
        }

        public bool IsRunProcedureuu(string storedProcName, IDataParameter[] parameters)
        {
            return IsRunProcedure(storedProcName, parameters);
        }

        public DataTable RunProcedure(string storedProcName, IDataParameter[] parameters, DataTable dt)
        {
            return Run(storedProcName, cmd =>
            {
                cmd.CommandType = CommandType.StoredProcedure;
                AddParameters(cmd, parameters);
                return Fill(cmd, dt);
            });
        }

        /// <summary>
        /// Runs the procedure or statement with its parameters and fills the table.
        /// </summary>
        public DataTable sql_table_cm(string SQLString, DataTable dt, Dictionary<string, object> parameters)
        {
            return Run(SQLString, cmd =>
            {
                SetCommandType(cmd);
                AddParameters(cmd, parameters);
                return Fill(cmd, dt);
            });
        }

        public DataTable sql_table_fz(string SQLString, DataTable dt, Dictionary<string, object> parameters, string Parid)
        {
            Dictionary<string, object> all = new Dictionary<string, object>(parameters);
            all["Parid"] = Parid;
            return sql_table_cm(SQLString, dt, all);
        }

        /// <summary>
        /// Posts one bill: the procedure takes the bill's id as its one argument.
        /// </summary>
        public DataTable sql_table_billposting(string storedProcName, string BillID, DataTable dt)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters["BillID"] = BillID;
            return sql_table_cm("exec " + storedProcName + " @BillID", dt, parameters);
        }

        public DataTable sql_table_fznetbillposting(string storedProcName, string BillID, DataTable dt) { return sql_table_billposting(storedProcName, BillID, dt); }

        public DataTable sql_table_erp(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_cm13(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_updatebtype(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_fzye(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_erpfz(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_erpv(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_hh(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_erpfzyaohuo(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_fzBanUpdate(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_hhc165(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_fzban(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_solnoren93(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_solnorenUpdate(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_fzpj(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_GetBillCode(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_erpfzNET(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_pelteria(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_V1(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_hhcard(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_fzUpdate(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_cz(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_solnoren(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_hhc158(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_fzpu(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_solnoren92(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_insertqf(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_qf(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_food82(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        public DataTable sql_table_food(string SQLString, DataTable dt, Dictionary<string, object> parameters) { return sql_table_cm(SQLString, dt, parameters); }
        #endregion
    }

    /// <summary>
    /// What a refresh of the phone's SQLite copy calls to clear its tables; DbHelperSQL is one.
    /// </summary>
    public abstract class SQLiteDBHelper
    {
        public abstract bool sql_table_run(string SQLString);
    }
}
