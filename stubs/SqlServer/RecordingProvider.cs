// 替身：SQL Server 数据库。一个 ADO.NET 提供程序，把每条命令（文本与参数，表值参数写成其各行）及每次提交、回滚记入宿主的日志（标准错误），
// 答测试给的表；测试没给时，答 appSettings["DbStandInData"] 所指文件夹中用户给的行：存储过程答 <过程名>.json 的行，
// 其他命令答 text.json（命令文本的片段 → 行）中第一个片段出现在命令文本里的那项的行，都没有则无行。
// 每个文件是对象的数组，一个对象一行，其名为列，各列按其 JSON 值定类型（字节数的数组为 byte[]，如 varbinary 列）。标量为第一行第一列；非查询答给它的行数；
// 存储过程的输出参数与返回值（RETURN_VALUE）取第一行中同名列的值。
// 宿主的 App.config 登记它并默认选它；DbProviderName 为 System.Data.SqlClient 并给真实连接串时，同样的作业在 SQL Server 上运行。
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SqlServerStandIn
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

        /// <summary>换一个新数据库时，还要忘掉旧库内容的（如产品对设置的缓存）</summary>
        public static event Action Resetting;

        /// <summary>A new database for the next test: what remembers the old one's rows forgets them too</summary>
        public static void Reset(Func<RecordedCommand, DataTable> answer = null)
        {
            lock (Commands) { Commands.Clear(); Transactions.Clear(); Answer = answer; }
            if (Resetting != null) Resetting();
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
            Console.Error.WriteLine("[db] " + recorded.Type + " " + recorded.Text
                + string.Concat(recorded.Parameters.Select(p => " " + p.Key + "=" + (p.Value == null || p.Value is DBNull ? "null"
                    : p.Value is DataTable ? JsonConvert.SerializeObject(p.Value) : "'" + p.Value + "'"))));
            Func<RecordedCommand, DataTable> answer;
            lock (Commands) { Commands.Add(recorded); answer = Answer; }
            DataTable table = (answer == null ? FromData(recorded) : answer(recorded)) ?? new DataTable();
            if (table.Rows.Count > 0)
                foreach (DbParameter parameter in command.Parameters)
                {
                    string column = parameter.ParameterName.TrimStart('@');
                    if (parameter.Direction != ParameterDirection.Input && table.Columns.Contains(column)) parameter.Value = table.Rows[0][column];
                }
            return table;
        }

        internal static void Log(string what)
        {
            Console.Error.WriteLine("[db] " + what);
            lock (Commands) Transactions.Add(what);
        }

        /// <summary>用户在 DbStandInData 文件夹中给的行</summary>
        private static DataTable FromData(RecordedCommand command)
        {
            string folder = ConfigurationManager.AppSettings["DbStandInData"];
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) return null;
            if (command.Type == CommandType.StoredProcedure)
            {
                string file = Path.Combine(folder, command.Text.Trim().Trim('[', ']') + ".json");
                return File.Exists(file) ? ToTable(JArray.Parse(File.ReadAllText(file))) : null;
            }
            string textFile = Path.Combine(folder, "text.json");
            if (!File.Exists(textFile)) return null;
            JProperty entry = JObject.Parse(File.ReadAllText(textFile)).Properties()
                .FirstOrDefault(p => command.Text.IndexOf(p.Name, StringComparison.OrdinalIgnoreCase) >= 0);
            return entry == null ? null : ToTable((JArray)entry.Value);
        }

        /// <summary>一个对象一行；列按其值定类型：整数为 int（放不下为 long），含小数的为 decimal，真假为 bool，日期为 DateTime，
        /// 字节数的数组为 byte[]（如 varbinary），其余为字符串</summary>
        private static DataTable ToTable(JArray rows)
        {
            DataTable table = new DataTable();
            foreach (JProperty cell in rows.OfType<JObject>().SelectMany(r => r.Properties()))
                if (!table.Columns.Contains(cell.Name)) table.Columns.Add(cell.Name, ColumnType(rows, cell.Name));
            foreach (JObject row in rows.OfType<JObject>())
            {
                DataRow dataRow = table.NewRow();
                foreach (DataColumn column in table.Columns)
                {
                    JToken value = row[column.ColumnName];
                    dataRow[column] = value == null || value.Type == JTokenType.Null ? (object)DBNull.Value
                        : column.DataType == typeof(string) && value.Type == JTokenType.Date ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss")
                        : column.DataType == typeof(byte[]) ? value.Select(b => (byte)b).ToArray()
                        : value.ToObject(column.DataType);
                }
                table.Rows.Add(dataRow);
            }
            return table;
        }

        private static Type ColumnType(JArray rows, string name)
        {
            JTokenType[] kinds = rows.OfType<JObject>().Select(r => r[name]).Where(v => v != null && v.Type != JTokenType.Null).Select(v => v.Type).Distinct().ToArray();
            if (kinds.Length == 0) return typeof(string);
            if (kinds.All(k => k == JTokenType.Integer))
                return rows.OfType<JObject>().Select(r => r[name]).All(v => v == null || v.Type == JTokenType.Null || ((long)v >= int.MinValue && (long)v <= int.MaxValue)) ? typeof(int) : typeof(long);
            if (kinds.All(k => k == JTokenType.Integer || k == JTokenType.Float)) return typeof(decimal);
            if (kinds.Length == 1 && kinds[0] == JTokenType.Boolean) return typeof(bool);
            if (kinds.Length == 1 && kinds[0] == JTokenType.Date) return typeof(DateTime);
            if (kinds.Length == 1 && kinds[0] == JTokenType.Array) return typeof(byte[]);
            return typeof(string);
        }
    }

    internal class RecordingConnection : DbConnection
    {
        private ConnectionState state = ConnectionState.Closed;
        public override string ConnectionString { get; set; }
        /// <summary>
        /// Database, DataSource and ServerVersion are fixed here, whereas SqlConnection takes the
        /// first two from the connection string and throws on ServerVersion while closed.
        /// </summary>
        public override string Database { get { return "Recording"; } }
        public override string DataSource { get { return "Recording"; } }
        public override string ServerVersion { get { return "1"; } }
        public override ConnectionState State { get { return state; } }
        public override void ChangeDatabase(string databaseName) { }
        /// <summary>
        /// Open only marks the state open and never reads the connection string, unlike
        /// SqlConnection, which connects to the server and throws when it cannot.
        /// </summary>
        public override void Open() { state = ConnectionState.Open; }
        public override void Close() { state = ConnectionState.Closed; }
        /// <summary>
        /// The isolation level is ignored and reported as ReadCommitted, and no open connection is
        /// needed, while SqlConnection.BeginTransaction throws on a closed connection.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return new RecordingTransaction(this); }
        protected override DbCommand CreateDbCommand() { return new RecordingCommand { Connection = this }; }
    }

    internal class RecordingTransaction : DbTransaction
    {
        private readonly DbConnection connection;
        public RecordingTransaction(DbConnection connection) { this.connection = connection; }
        public override IsolationLevel IsolationLevel { get { return IsolationLevel.ReadCommitted; } }
        protected override DbConnection DbConnection { get { return connection; } }
        /// <summary>
        /// Commit and Rollback only log and may be repeated; a SqlTransaction throws once it has
        /// been committed or rolled back.
        /// </summary>
        public override void Commit() { RecordingFactory.Log("commit"); }
        public override void Rollback() { RecordingFactory.Log("rollback"); }
    }

    internal class RecordingCommand : DbCommand
    {
        private readonly SqlParameterCollection parameters = new SqlCommand().Parameters;
        public override string CommandText { get; set; }
        /// <summary>
        /// CommandTimeout starts at 0 and is never enforced, where SqlCommand defaults to 30
        /// seconds.
        /// </summary>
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
        /// <summary>
        /// Runs without an open connection and ignores behavior such as CloseConnection, both of
        /// which SqlCommand checks or honors.
        /// </summary>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return RecordingFactory.Run(this).CreateDataReader(); }
        /// <summary>
        /// Returns the row count of the answer table, not the rows a statement affected as
        /// SqlCommand does (-1 for a plain SELECT).
        /// </summary>
        public override int ExecuteNonQuery() { return RecordingFactory.Run(this).Rows.Count; }

        public override object ExecuteScalar()
        {
            DataTable table = RecordingFactory.Run(this);
            return table.Rows.Count == 0 || table.Columns.Count == 0 ? null : table.Rows[0][0];
        }
    }
}
