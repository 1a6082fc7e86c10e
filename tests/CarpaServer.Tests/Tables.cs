using System.Data;

namespace CarpaServer.Tests
{
    /// <summary>Builds the tables that the recording provider answers</summary>
    public static class Tables
    {
        /// <summary>A table with the given columns and rows of values</summary>
        public static DataTable Of(string[] columns, params object[][] rows)
        {
            DataTable table = new DataTable();
            foreach (string column in columns) table.Columns.Add(column);
            foreach (object[] row in rows) table.Rows.Add(row);
            return table;
        }
    }
}
