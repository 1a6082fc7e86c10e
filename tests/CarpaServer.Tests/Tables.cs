using System.Data;

namespace CarpaServer.Tests
{
    /// <summary>Builds the tables that the recording provider answers</summary>
    public static class Tables
    {
        /// <summary>A table with the given columns, each of the type of its value in the first row, and rows of values</summary>
        public static DataTable Of(string[] columns, params object[][] rows)
        {
            DataTable table = new DataTable();
            // With no rows every column is a string; a null in the first row throws, as it has no
            // type.
            for (int i = 0; i < columns.Length; i++) table.Columns.Add(columns[i], rows.Length > 0 ? rows[0][i].GetType() : typeof(string));
            foreach (object[] row in rows) table.Rows.Add(row);
            return table;
        }
    }
}
