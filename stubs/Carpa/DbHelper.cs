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
        private readonly DbCommand pending;
        private DbTransaction transaction;

        public DbHelper(string connectionString)
        {
            string providerName = ConfigurationManager.AppSettings["DbProviderName"];
            factory = DbProviderFactories.GetFactory(string.IsNullOrEmpty(providerName) ? "System.Data.SqlClient" : providerName);
            connection = factory.CreateConnection();
            connection.ConnectionString = connectionString;
            pending = factory.CreateCommand();
        }

        /// <summary>下一条命令：AddParameter 加的参数先放在它的 Parameters 中</summary>
        public DbCommand Command
        {
            get { return pending; }
        }

        /// <param name="fieldNameToLower">结果的列名是否转成小写</param>
        public DbHelper(string connectionString, bool fieldNameToLower) : this(connectionString)
        {
            FieldNameToLower = fieldNameToLower;
        }

        /// <summary>数据库连接</summary>
        public DbConnection Connection
        {
            get { return connection; }
        }

        /// <summary>结果的列名是否转成小写</summary>
        public bool FieldNameToLower { get; set; }

        /// <summary>上一个存储过程的输出参数（键带 @）</summary>
        public IHashObject OutputParameters { get; private set; }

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
            pending.Parameters.Add(parameter);
            return parameter;
        }

        /// <summary>为下一条命令加一个输出参数（同时以 value 为输入）</summary>
        public DbParameter AddOutputParameter(string name, object value)
        {
            DbParameter parameter = AddParameter(name, value);
            parameter.Direction = ParameterDirection.InputOutput;
            if (value is string) parameter.Size = 4000;
            return parameter;
        }

        /// <summary>同 AddOutputParameter：既是输入也是输出的参数</summary>
        public DbParameter AddInputOutputParameter(string name, object value)
        {
            return AddOutputParameter(name, value);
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

        /// <summary>执行 SQL 文本，哈希中的每一项作为 @名 的参数</summary>
        public DataTable ExecuteSQL(string sql, IHashObject values)
        {
            foreach (KeyValuePair<string, object> value in values) AddParameter(value.Key, value.Value);
            return ExecuteSQL(sql);
        }

        /// <summary>执行 SQL 文本，返回影响的行数</summary>
        public int ExecuteNonQuerySQL(string sql)
        {
            using (DbCommand command = CreateCommand(sql, CommandType.Text))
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

        /// <summary>查询的第一行第一列转成整数；没有行时为 0</summary>
        public int ExecuteIntSQL(string sql)
        {
            object value = ExecuteScalerSQL(sql);
            return value == null ? 0 : Convert.ToInt32(value);
        }

        /// <summary>查询的第一行；没有行时为 null</summary>
        public DataRow ExecuteFirstRowSQL(string sql)
        {
            DataTable table = ExecuteSQL(sql);
            return table.Rows.Count == 0 ? null : table.Rows[0];
        }

        /// <summary>查询的第一行；没有行时为 null</summary>
        public DataRow ExecuteSingleRowSQL(string sql)
        {
            return ExecuteFirstRowSQL(sql);
        }

        /// <summary>查询的第一行；没有行时为 null</summary>
        public IHashObject SelectSingleRow(string sql)
        {
            return SelectFirstRow(sql);
        }

        /// <summary>查询的第一行；没有行时为 null</summary>
        public IHashObject SelectFirstRow(string sql)
        {
            DataTable table = ExecuteSQL(sql);
            return table.Rows.Count == 0 ? null : ToHash(table.Rows[0]);
        }

        /// <summary>查询的各行，每行一个哈希</summary>
        public IHashObjectList Select(string sql)
        {
            return ToList(ExecuteSQL(sql));
        }

        public DataTable ExecuteProcedure(string procedureName)
        {
            return RunProcedure(procedureName, null, null, true).Table;
        }

        /// <summary>以哈希中的值按名绑定存储过程的参数；执行后输出参数的值写回哈希</summary>
        public DataTable ExecuteProcedure(string procedureName, IHashObject values)
        {
            return RunProcedure(procedureName, values, null, true).Table;
        }

        /// <summary>按存储过程参数的次序传入各值</summary>
        public DataTable ExecuteProcedure(string procedureName, params object[] values)
        {
            return RunProcedure(procedureName, null, values, true).Table;
        }

        /// <summary>执行存储过程，返回其全部结果集</summary>
        public DataTable[] ExecuteProcedureEx(string procedureName)
        {
            using (DbCommand command = CreateCommand(procedureName, CommandType.StoredProcedure))
            {
                List<DataTable> tables = new List<DataTable>();
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (!reader.IsClosed)
                    {
                        DataTable table = new DataTable();
                        table.Load(reader);
                        tables.Add(Lower(table));
                    }
                }
                return tables.ToArray();
            }
        }

        /// <summary>执行存储过程，返回第一行第一列；没有行时为 null</summary>
        public object ExecuteScalerProcedure(string procedureName)
        {
            DataTable table = ExecuteProcedure(procedureName);
            return table.Rows.Count == 0 || table.Rows[0][0] is DBNull ? null : table.Rows[0][0];
        }

        /// <summary>执行存储过程，返回影响的行数</summary>
        public int ExecuteNonQueryProcedure(string procedureName)
        {
            return RunProcedure(procedureName, null, null, false).RowsAffected;
        }

        /// <summary>以哈希中的值绑定参数，执行存储过程，返回影响的行数</summary>
        public int ExecuteNonQueryProcedure(string procedureName, IHashObject values)
        {
            return RunProcedure(procedureName, values, null, false).RowsAffected;
        }

        /// <summary>存储过程结果的各行，每行一个哈希</summary>
        public IHashObjectList ProcedureSelect(string procedureName)
        {
            return ToList(ExecuteProcedure(procedureName));
        }

        /// <summary>存储过程结果的各行，每行一个哈希；参数取自哈希</summary>
        public IHashObjectList ProcedureSelect(string procedureName, IHashObject values)
        {
            return ToList(ExecuteProcedure(procedureName, values));
        }

        /// <summary>执行存储过程，返回其返回值</summary>
        public int ExecuteReturnValueProcedure(string procedureName)
        {
            return RunProcedure(procedureName, null, null, false).ReturnValue;
        }

        /// <summary>以哈希中的值按名绑定参数，执行存储过程，返回其返回值</summary>
        public int ExecuteReturnValueProcedure(string procedureName, IHashObject values)
        {
            return RunProcedure(procedureName, values, null, false).ReturnValue;
        }

        /// <summary>按存储过程参数的次序传入各值，执行，返回其返回值</summary>
        public int ExecuteReturnValueProcedure(string procedureName, params object[] values)
        {
            return RunProcedure(procedureName, null, values, false).ReturnValue;
        }

        /// <summary>执行存储过程，返回其输出参数（键不带 @）</summary>
        public IHashObject ExecuteOutputParameterProcedure(string procedureName)
        {
            return RunProcedure(procedureName, null, null, false).Outputs;
        }

        /// <summary>以哈希中的值绑定参数，执行存储过程，返回其输出参数</summary>
        public IHashObject ExecuteOutputParameterProcedure(string procedureName, IHashObject values)
        {
            return RunProcedure(procedureName, values, null, false).Outputs;
        }

        /// <summary>执行存储过程，取出输出参数，返回其返回值</summary>
        public int ExecuteOutputParameterProcedureAndReturnValue(string procedureName, out IHashObject outputs)
        {
            Result result = RunProcedure(procedureName, null, null, false);
            outputs = result.Outputs;
            return result.ReturnValue;
        }

        /// <summary>以哈希中的值绑定参数，执行存储过程，取出输出参数，返回其返回值</summary>
        public int ExecuteOutputParameterProcedureAndReturnValue(string procedureName, out IHashObject outputs, IHashObject values)
        {
            Result result = RunProcedure(procedureName, values, null, false);
            outputs = result.Outputs;
            return result.ReturnValue;
        }

        /// <summary>按次序传入各值，执行存储过程，取出返回值，返回结果的行</summary>
        public DataTable ExecuteProcedureAndReturnValue(string procedureName, out int returnValue, params object[] values)
        {
            Result result = RunProcedure(procedureName, null, values, true);
            returnValue = result.ReturnValue;
            return result.Table;
        }

        /// <summary>执行存储过程，取出输出参数，返回结果的行</summary>
        public DataTable ExecuteProcedureAndOutputParameter(string procedureName, out IHashObject outputs)
        {
            Result result = RunProcedure(procedureName, null, null, true);
            outputs = result.Outputs;
            return result.Table;
        }

        /// <summary>以哈希中的值绑定参数，执行存储过程，取出输出参数，返回结果的行</summary>
        public DataTable ExecuteProcedureAndOutputParameter(string procedureName, out IHashObject outputs, IHashObject values)
        {
            Result result = RunProcedure(procedureName, values, null, true);
            outputs = result.Outputs;
            return result.Table;
        }

        public void Dispose()
        {
            if (transaction != null) transaction.Dispose();
            connection.Dispose();
        }

        /// <summary>一次存储过程执行的结果</summary>
        private class Result
        {
            public DataTable Table;
            public int RowsAffected;
            public int ReturnValue;
            public IHashObject Outputs = new HashObject();
        }

        /// <summary>
        /// 执行存储过程：参数为先加入的参数，加上哈希中按名的值或按次序的值；取回结果的行（withTable 时）、
        /// 返回值与输出参数，输出参数的值也写回哈希
        /// </summary>
        private Result RunProcedure(string procedureName, IHashObject values, object[] positional, bool withTable)
        {
            using (DbCommand command = CreateCommand(procedureName, CommandType.StoredProcedure))
            {
                if (values != null) BindProcedureParameters(command, values);
                if (positional != null) BindValues(command, positional);
                DbParameter returnValue = null;
                foreach (DbParameter parameter in command.Parameters)
                    if (parameter.Direction == ParameterDirection.ReturnValue) returnValue = parameter;
                if (returnValue == null)
                {
                    returnValue = factory.CreateParameter();
                    returnValue.ParameterName = "@RETURN_VALUE";
                    returnValue.DbType = DbType.Int32;
                    returnValue.Direction = ParameterDirection.ReturnValue;
                    command.Parameters.Add(returnValue);
                }
                Result result = new Result();
                if (withTable) result.Table = Fill(command);
                else result.RowsAffected = command.ExecuteNonQuery();
                result.ReturnValue = returnValue.Value == null || returnValue.Value is DBNull ? 0 : Convert.ToInt32(returnValue.Value);
                OutputParameters = new HashObject();
                foreach (DbParameter parameter in command.Parameters)
                {
                    if (parameter.Direction != ParameterDirection.Output && parameter.Direction != ParameterDirection.InputOutput) continue;
                    string name = parameter.ParameterName.TrimStart('@');
                    result.Outputs[name] = parameter.Value;
                    OutputParameters["@" + name] = parameter.Value;
                    if (values != null) values[name] = parameter.Value;
                }
                return result;
            }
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
            List<DbParameter> parameters = new List<DbParameter>();
            foreach (DbParameter parameter in pending.Parameters) parameters.Add(parameter);
            pending.Parameters.Clear();
            foreach (DbParameter parameter in parameters) command.Parameters.Add(parameter);
            return command;
        }

        /// <summary>按参数名从哈希取值；提供程序取不到存储过程的参数时，哈希中的每一项都作为参数传入</summary>
        private void BindProcedureParameters(DbCommand command, IHashObject values)
        {
            List<DbParameter> added = new List<DbParameter>();
            foreach (DbParameter parameter in command.Parameters) added.Add(parameter);
            List<DbParameter> derived = DeriveParameters(command);
            if (derived == null)
            {
                foreach (KeyValuePair<string, object> value in values)
                    if (!command.Parameters.Contains("@" + value.Key))
                        command.Parameters.Add(CreateValueParameter("@" + value.Key, value.Value));
                return;
            }
            foreach (DbParameter parameter in derived)
            {
                DbParameter given = added.Find(p => string.Equals(p.ParameterName, parameter.ParameterName, StringComparison.OrdinalIgnoreCase));
                object value = given != null ? given.Value : values[parameter.ParameterName.TrimStart('@')];
                parameter.Value = value == null ? DBNull.Value : value;
            }
        }

        /// <summary>按存储过程参数的次序绑定各值；取不到存储过程的参数时，依次名为 @p1、@p2……</summary>
        private void BindValues(DbCommand command, object[] values)
        {
            List<DbParameter> derived = DeriveParameters(command);
            for (int i = 0; i < values.Length; i++)
            {
                object value = values[i] == null ? DBNull.Value : values[i];
                if (derived == null) command.Parameters.Add(CreateValueParameter("@p" + (i + 1), value));
                else derived[i].Value = value;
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
            List<DbParameter> derived = new List<DbParameter>();
            foreach (DbParameter parameter in command.Parameters)
                if (parameter.Direction != ParameterDirection.ReturnValue) derived.Add(parameter);
            return derived;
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
            return Lower(table);
        }

        /// <summary>FieldNameToLower 时把列名转成小写</summary>
        private DataTable Lower(DataTable table)
        {
            if (FieldNameToLower)
                foreach (DataColumn column in table.Columns) column.ColumnName = column.ColumnName.ToLower();
            return table;
        }

        /// <summary>表的各行，每行一个哈希</summary>
        public static IHashObjectList DataTableToObjectList(DataTable table)
        {
            return ToList(table);
        }

        private static IHashObject ToHash(DataRow row)
        {
            HashObject hash = new HashObject();
            foreach (DataColumn column in row.Table.Columns)
                hash[column.ColumnName] = row[column];
            return hash;
        }

        private static IHashObjectList ToList(DataTable table)
        {
            HashObjectList list = new HashObjectList();
            foreach (DataRow row in table.Rows)
                list.Add(ToHash(row));
            return list;
        }
    }
}
