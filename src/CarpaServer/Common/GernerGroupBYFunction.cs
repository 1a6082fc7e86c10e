/*
 * Collapses the rows of a DataTable into one row per key, building a new table with the same
 * columns. It adds up the listed numeric columns and gathers the distinct values of one column.
 * The input table is only read, never changed.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace CarpaServer.Common
{
    /// <summary>
    /// 数据源的行按键列合并
    /// </summary>
    public static class GernerGroupBYFunction
    {
        /// <summary>
        /// 键列（为空时按名称列）相同的行合为一行，次序按各键第一次出现：sumColumns（逗号分隔）各列相加，joinColumn 的不同值以逗号相连，其余列取第一行的
        /// </summary>
        public static DataTable ProcessDataTable(string keyColumn, string nameColumn, string sumColumns, string joinColumn, DataTable table)
        {
            // Clone copies the columns and constraints but no rows, so the result starts empty
            // with the input's schema.
            DataTable result = table.Clone();
            // Empty entries are dropped, so "qty,,total" gives two columns and an empty sumColumns
            // sums nothing.
            string[] sums = sumColumns.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            Dictionary<string, DataRow> groups = new Dictionary<string, DataRow>();
            foreach (DataRow row in table.Rows)
            {
                string key = Convert.ToString(row[keyColumn]);
                if (key == string.Empty) key = "\u0001" + Convert.ToString(row[nameColumn]);
                DataRow group;
                if (!groups.TryGetValue(key, out group))
                {
                    group = result.NewRow();
                    // The first row of a key supplies the starting value of every column,
                    // including the summed and joined ones.
                    group.ItemArray = row.ItemArray;
                    result.Rows.Add(group);
                    groups[key] = group;
                    // Skipping the merge keeps the first row from being added to itself.
                    continue;
                }
                foreach (string column in sums)
                {
                    decimal sum = ToDecimal(group[column]) + ToDecimal(row[column]);
                    Type type = result.Columns[column].DataType;
                    // String columns store the text of the sum. Other columns convert back; for
                    // example, 2 then 3 in an int column gives 5.
                    group[column] = type == typeof(string) ? (object)sum.ToString() : Convert.ChangeType(sum, type);
                }
                string joined = Convert.ToString(group[joinColumn]), value = Convert.ToString(row[joinColumn]);
                // Values are compared as whole comma-separated items. If joined is "A,B", adding
                // "B" leaves it unchanged and adding "C" makes "A,B,C"; empty values are skipped.
                if (value != string.Empty && Array.IndexOf(joined.Split(','), value) < 0)
                    group[joinColumn] = joined == string.Empty ? value : joined + "," + value;
            }
            return result;
        }

        private static decimal ToDecimal(object value)
        {
            // Null, DBNull and empty cells count as 0. Any other non-numeric text makes
            // Convert.ToDecimal throw.
            return value == null || value is DBNull || Convert.ToString(value) == string.Empty ? 0 : Convert.ToDecimal(value);
        }
    }
}
