// 替身：Carpa 框架的 DbHelper（Carpa.Web.Script），ADO.NET 的封装。
// 经配置中 appSettings["DbProviderName"] 所指的提供程序（默认 System.Data.SqlClient）打开给定的连接串，
// 绑定参数，执行文本或存储过程，返回真实的 DataTable、输出参数与返回值；事务是真实的事务。
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Reflection;

namespace Carpa.Web.Script
{
    public class DbHelper : IDisposable
    {
        private readonly DbProviderFactory factory;
        private readonly DbConnection connection;
        private readonly List<DbParameter> parameters = new List<DbParameter>();
        private DbTransaction transaction;

        public DbHelper(string connectionString)
        {
            string providerName = ConfigurationManager.AppSettings["DbProviderName"];
            factory = DbProviderFactories.GetFactory(string.IsNullOrEmpty(providerName) ? "System.Data.SqlClient" : providerName);
            connection = factory.CreateConnection();
            connection.ConnectionString = connectionString;
        }

        /// <summary>命令的超时秒数；0 为提供程序的默认值</summary>
        public int CommandTimeout { get; set; }

        public bool HasBegunTransaction
        {
            get { return transaction != null; }
        }

        /// <summary>为下一条命令加一个参数；命令执行后参数清空</summary>
        public DbParameter AddParameter(string name, object value)
        {
            DbParameter parameter = CreateValueParameter(name.StartsWith("@") ? name : "@" + name, value);
            parameters.Add(parameter);
            return parameter;
        }

        public void BeginTransaction()
        {
            Open();
            transaction = connection.BeginTransaction();
        }

        public void CommitTransaction()
        {
            transaction.Commit();
            transaction = null;
        }

        public void RollbackTransaction()
        {
            transaction.Rollback();
            transaction = null;
        }

        public DataTable ExecuteSQL(string sql)
        {
            using (DbCommand command = CreateCommand(sql, CommandType.Text))
                return Fill(command);
        }

        public DataTable ExecuteProcedure(string procedureName)
        {
            using (DbCommand command = CreateCommand(procedureName, CommandType.StoredProcedure))
                return Fill(command);
        }

        /// <summary>以哈希中的值按名绑定存储过程的参数；执行后输出参数的值写回哈希</summary>
        public DataTable ExecuteProcedure(string procedureName, IHashObject values)
        {
            using (DbCommand command = CreateCommand(procedureName, CommandType.StoredProcedure))
            {
                BindProcedureParameters(command, values);
                DataTable table = Fill(command);
                foreach (DbParameter parameter in command.Parameters)
                    if (parameter.Direction == ParameterDirection.Output || parameter.Direction == ParameterDirection.InputOutput)
                        values[parameter.ParameterName.TrimStart('@')] = parameter.Value;
                return table;
            }
        }

        /// <summary>按存储过程参数的次序传入各值</summary>
        public DataTable ExecuteProcedure(string procedureName, params object[] values)
        {
            using (DbCommand command = CreateCommand(procedureName, CommandType.StoredProcedure))
            {
                BindValues(command, values);
                return Fill(command);
            }
        }

        /// <summary>按存储过程参数的次序绑定各值；取不到存储过程的参数时，依次名为 @p1、@p2……</summary>
        private void BindValues(DbCommand command, object[] values)
        {
            List<DbParameter> parameters = DeriveParameters(command);
            for (int i = 0; i < values.Length; i++)
            {
                object value = values[i] == null ? DBNull.Value : values[i];
                if (parameters == null) command.Parameters.Add(CreateValueParameter("@p" + (i + 1), value));
                else parameters[i].Value = value;
            }
        }

        /// <summary>执行 SQL 文本，返回影响的行数</summary>
        public int ExecuteNonQuerySQL(string sql)
        {
            using (DbCommand command = CreateCommand(sql, CommandType.Text))
                return command.ExecuteNonQuery();
        }

        /// <summary>执行存储过程，返回影响的行数</summary>
        public int ExecuteNonQueryProcedure(string procedureName)
        {
            using (DbCommand command = CreateCommand(procedureName, CommandType.StoredProcedure))
                return command.ExecuteNonQuery();
        }

        /// <summary>查询的第一行第一列；没有行时为 null</summary>
        public object ExecuteScalerSQL(string sql)
        {
            using (DbCommand command = CreateCommand(sql, CommandType.Text))
            {
                object value = command.ExecuteScalar();
                return value is DBNull ? null : value;
            }
        }

        /// <summary>查询的第一行；没有行时为 null</summary>
        public DataRow ExecuteFirstRowSQL(string sql)
        {
            DataTable table = ExecuteSQL(sql);
            return table.Rows.Count == 0 ? null : table.Rows[0];
        }

        /// <summary>查询的各行，每行一个哈希</summary>
        public IHashObjectList Select(string sql)
        {
            HashObjectList list = new HashObjectList();
            foreach (DataRow row in ExecuteSQL(sql).Rows)
                list.Add(ToHash(row));
            return list;
        }

        /// <summary>执行存储过程，返回其返回值</summary>
        public int ExecuteReturnValueProcedure(string procedureName)
        {
            using (DbCommand command = CreateCommand(procedureName, CommandType.StoredProcedure))
                return ExecuteReturnValue(command);
        }

        /// <summary>以哈希中的值按名绑定参数，执行存储过程，返回其返回值</summary>
        public int ExecuteReturnValueProcedure(string procedureName, IHashObject values)
        {
            using (DbCommand command = CreateCommand(procedureName, CommandType.StoredProcedure))
            {
                BindProcedureParameters(command, values);
                return ExecuteReturnValue(command);
            }
        }

        /// <summary>按存储过程参数的次序传入各值，执行，返回其返回值</summary>
        public int ExecuteReturnValueProcedure(string procedureName, params object[] values)
        {
            using (DbCommand command = CreateCommand(procedureName, CommandType.StoredProcedure))
            {
                BindValues(command, values);
                return ExecuteReturnValue(command);
            }
        }

        private int ExecuteReturnValue(DbCommand command)
        {
            DbParameter returnValue = factory.CreateParameter();
            returnValue.ParameterName = "@RETURN_VALUE";
            returnValue.DbType = DbType.Int32;
            returnValue.Direction = ParameterDirection.ReturnValue;
            command.Parameters.Add(returnValue);
            command.ExecuteNonQuery();
            return returnValue.Value == null || returnValue.Value is DBNull ? 0 : Convert.ToInt32(returnValue.Value);
        }

        /// <summary>查询的第一行；没有行时为 null</summary>
        public IHashObject SelectFirstRow(string sql)
        {
            DataTable table = ExecuteSQL(sql);
            return table.Rows.Count == 0 ? null : ToHash(table.Rows[0]);
        }

        private static IHashObject ToHash(DataRow row)
        {
            HashObject hash = new HashObject();
            foreach (DataColumn column in row.Table.Columns)
                hash[column.ColumnName] = row[column];
            return hash;
        }

        public void Dispose()
        {
            if (transaction != null) transaction.Dispose();
            connection.Dispose();
        }

        private void Open()
        {
            if (connection.State != ConnectionState.Open) connection.Open();
        }

        private DbCommand CreateCommand(string text, CommandType type)
        {
            Open();
            DbCommand command = connection.CreateCommand();
            command.CommandText = text;
            command.CommandType = type;
            command.Transaction = transaction;
            if (CommandTimeout > 0) command.CommandTimeout = CommandTimeout;
            foreach (DbParameter parameter in parameters) command.Parameters.Add(parameter);
            parameters.Clear();
            return command;
        }

        /// <summary>按参数名从哈希取值；提供程序取不到存储过程的参数时，哈希中的每一项都作为参数传入</summary>
        private void BindProcedureParameters(DbCommand command, IHashObject values)
        {
            List<DbParameter> added = new List<DbParameter>();
            foreach (DbParameter parameter in command.Parameters) added.Add(parameter);
            List<DbParameter> parameters = DeriveParameters(command);
            if (parameters == null)
            {
                foreach (KeyValuePair<string, object> value in values)
                    if (!command.Parameters.Contains("@" + value.Key))
                        command.Parameters.Add(CreateValueParameter("@" + value.Key, value.Value));
                return;
            }
            foreach (DbParameter parameter in parameters)
            {
                DbParameter given = added.Find(p => string.Equals(p.ParameterName, parameter.ParameterName, StringComparison.OrdinalIgnoreCase));
                object value = given != null ? given.Value : values[parameter.ParameterName.TrimStart('@')];
                parameter.Value = value == null ? DBNull.Value : value;
            }
        }

        /// <summary>
        /// 提供程序能取得存储过程的参数（如 SqlCommandBuilder.DeriveParameters）时，把它们放进命令，返回其中的输入参数；否则为 null
        /// </summary>
        private List<DbParameter> DeriveParameters(DbCommand command)
        {
            DbCommandBuilder builder = factory.CreateCommandBuilder();
            MethodInfo derive = builder == null ? null : builder.GetType().GetMethod("DeriveParameters",
                BindingFlags.Public | BindingFlags.Static, null, new Type[] { command.GetType() }, null);
            if (derive == null) return null;
            derive.Invoke(null, new object[] { command });
            List<DbParameter> parameters = new List<DbParameter>();
            foreach (DbParameter parameter in command.Parameters)
                if (parameter.Direction != ParameterDirection.ReturnValue) parameters.Add(parameter);
            return parameters;
        }

        private DbParameter CreateValueParameter(string name, object value)
        {
            DbParameter parameter = factory.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value == null ? DBNull.Value : value;
            return parameter;
        }

        private DataTable Fill(DbCommand command)
        {
            DataTable table = new DataTable();
            using (DbDataReader reader = command.ExecuteReader())
                table.Load(reader);
            return table;
        }
    }
}
