// The tests' ADO.NET provider: records each command with its parameters, and answers the table that the
// test's Answer gives for it (an empty table by default). Registered in App.config.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;

namespace CarpaServer.Tests
{
    public class RecordedCommand
    {
        public string Text;
        public CommandType Type;
        public Dictionary<string, object> Parameters;
        public bool InTransaction;

        public object this[string name]
        {
            get { return Parameters[name]; }
        }
    }

    public sealed class RecordingFactory : DbProviderFactory
    {
        public static readonly RecordingFactory Instance = new RecordingFactory();
        public static readonly List<RecordedCommand> Commands = new List<RecordedCommand>();
        public static readonly List<string> Transactions = new List<string>();
        public static Func<RecordedCommand, DataTable> Answer;

        /// <summary>A new database for the next test: the product's cache of the old one's settings goes too</summary>
        public static void Reset(Func<RecordedCommand, DataTable> answer = null)
        {
            lock (Commands) { Commands.Clear(); Transactions.Clear(); Answer = answer; }
            SysData.InvalidateAllCache();
            UserConfig.InvalidateCache();
        }

        public static RecordedCommand[] Recorded
        {
            get { lock (Commands) return Commands.ToArray(); }
        }

        public override DbConnection CreateConnection() { return new RecordingConnection(); }
        public override DbCommand CreateCommand() { return new RecordingCommand(); }
        public override DbParameter CreateParameter() { return new SqlParameter(); }

        internal static DataTable Run(RecordingCommand command)
        {
            RecordedCommand recorded = new RecordedCommand
            {
                Text = command.CommandText,
                Type = command.CommandType,
                Parameters = command.Parameters.Cast<DbParameter>().Where(p => p.Direction != ParameterDirection.ReturnValue)
                    .ToDictionary(p => p.ParameterName, p => p.Value, StringComparer.OrdinalIgnoreCase),
                InTransaction = command.Transaction != null,
            };
            Func<RecordedCommand, DataTable> answer;
            lock (Commands) { Commands.Add(recorded); answer = Answer; }
            return (answer == null ? null : answer(recorded)) ?? new DataTable();
        }
    }

    internal class RecordingConnection : DbConnection
    {
        private ConnectionState state = ConnectionState.Closed;
        public override string ConnectionString { get; set; }
        public override string Database { get { return "Recording"; } }
        public override string DataSource { get { return "Recording"; } }
        public override string ServerVersion { get { return "1"; } }
        public override ConnectionState State { get { return state; } }
        public override void ChangeDatabase(string databaseName) { }
        public override void Open() { state = ConnectionState.Open; }
        public override void Close() { state = ConnectionState.Closed; }
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return new RecordingTransaction(this); }
        protected override DbCommand CreateDbCommand() { return new RecordingCommand { Connection = this }; }
    }

    internal class RecordingTransaction : DbTransaction
    {
        private readonly DbConnection connection;
        public RecordingTransaction(DbConnection connection) { this.connection = connection; }
        public override IsolationLevel IsolationLevel { get { return IsolationLevel.ReadCommitted; } }
        protected override DbConnection DbConnection { get { return connection; } }
        public override void Commit() { lock (RecordingFactory.Commands) RecordingFactory.Transactions.Add("commit"); }
        public override void Rollback() { lock (RecordingFactory.Commands) RecordingFactory.Transactions.Add("rollback"); }
    }

    internal class RecordingCommand : DbCommand
    {
        private readonly SqlParameterCollection parameters = new SqlCommand().Parameters;
        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbParameterCollection DbParameterCollection { get { return parameters; } }
        protected override DbTransaction DbTransaction { get; set; }
        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return new SqlParameter(); }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return RecordingFactory.Run(this).CreateDataReader(); }
        public override int ExecuteNonQuery() { RecordingFactory.Run(this); return 0; }

        public override object ExecuteScalar()
        {
            DataTable table = RecordingFactory.Run(this);
            return table.Rows.Count == 0 ? null : table.Rows[0][0];
        }
    }
}
