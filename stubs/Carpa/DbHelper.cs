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

        /// <summary>执行存储过程，返回其返回值</summary>
        public int ExecuteReturnValueProcedure(string procedureName)
        {
            using (DbCommand command = CreateCommand(procedureName, CommandType.StoredProcedure))
            {
                DbParameter returnValue = factory.CreateParameter();
                returnValue.ParameterName = "@RETURN_VALUE";
                returnValue.DbType = DbType.Int32;
                returnValue.Direction = ParameterDirection.ReturnValue;
                command.Parameters.Add(returnValue);
                command.ExecuteNonQuery();
                return returnValue.Value == null || returnValue.Value is DBNull ? 0 : Convert.ToInt32(returnValue.Value);
            }
        }

        /// <summary>查询的第一行；没有行时为 null</summary>
        public IHashObject SelectFirstRow(string sql)
        {
            DataTable table = ExecuteSQL(sql);
            if (table.Rows.Count == 0) return null;
            HashObject row = new HashObject();
            foreach (DataColumn column in table.Columns)
                row[column.ColumnName] = table.Rows[0][column];
            return row;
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
            foreach (DbParameter parameter in parameters) command.Parameters.Add(parameter);
            parameters.Clear();
            return command;
        }

        /// <summary>
        /// 提供程序能取得存储过程的参数（如 SqlCommandBuilder.DeriveParameters）时，按参数名从哈希取值；
        /// 否则哈希中的每一项都作为参数传入
        /// </summary>
        private void BindProcedureParameters(DbCommand command, IHashObject values)
        {
            DbCommandBuilder builder = factory.CreateCommandBuilder();
            MethodInfo derive = builder == null ? null : builder.GetType().GetMethod("DeriveParameters",
                BindingFlags.Public | BindingFlags.Static, null, new Type[] { command.GetType() }, null);
            if (derive == null)
            {
                foreach (KeyValuePair<string, object> value in values)
                    if (!command.Parameters.Contains("@" + value.Key))
                        command.Parameters.Add(CreateValueParameter("@" + value.Key, value.Value));
                return;
            }
            List<DbParameter> added = new List<DbParameter>();
            foreach (DbParameter parameter in command.Parameters) added.Add(parameter);
            derive.Invoke(null, new object[] { command });
            foreach (DbParameter parameter in command.Parameters)
            {
                if (parameter.Direction == ParameterDirection.ReturnValue) continue;
                DbParameter given = added.Find(p => string.Equals(p.ParameterName, parameter.ParameterName, StringComparison.OrdinalIgnoreCase));
                object value = given != null ? given.Value : values[parameter.ParameterName.TrimStart('@')];
                parameter.Value = value == null ? DBNull.Value : value;
            }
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
