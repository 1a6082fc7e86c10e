// 替身：Carpa 框架的表格设置 GridConfig/GridConfigData（Carpa.Web.Script.UI）与 XiWa 的列表达式 XWColumnExpression（Carpa.XiWa.Script）。
// 框架把页面表格的设置以 JSON 存在账套的 CustomFieldData 表（configKind 为 grid，elementid 为表格），这里照样读出；
// 列表达式在一行数据上求值，用 ADO.NET 的 DataColumn 表达式计算。
using System;
using System.Data;
using System.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace Carpa.Web.Script.UI
{
    /// <summary>一个表格的设置（如自定义列的标题 CustomColumnCaptions）</summary>
    [Serializable]
    public class GridConfigData : HashObject
    {
    }

    public static class GridConfig
    {
        /// <summary>当前账套中该表格的设置；没有设置时为 null</summary>
        public static GridConfigData LoadData(string elementId)
        {
            string connectionString = HttpContext.Current == null ? null : HttpContext.Current.Session["ConnectionString"] as string;
            using (DbHelper dbHelper = new DbHelper(connectionString))
            {
                dbHelper.AddParameter("@elementid", elementId);
                object content = dbHelper.ExecuteScalerSQL("SELECT content FROM CustomFieldData WHERE configKind='grid' AND elementid=@elementid");
                if (content == null || content is DBNull || content.ToString().Trim() == string.Empty) return null;
                GridConfigData data = new GridConfigData();
                JavaScriptSerializer.CreateInstance().Deserialize<HashObject>(content.ToString()).CopyTo(data);
                return data;
            }
        }
    }
}

namespace Carpa.XiWa.Script
{
    /// <summary>列表达式：以一行的各列为变量求值（如 [qty]*[price]）</summary>
    public class XWColumnExpression
    {
        private readonly string expression;

        public XWColumnExpression(string expression)
        {
            this.expression = expression;
        }

        /// <summary>在该行上求值：能读成数的列按数参与计算</summary>
        public object Evaluate(DataRow row)
        {
            DataTable table = new DataTable();
            object[] values = new object[row.Table.Columns.Count];
            for (int i = 0; i < values.Length; i++)
            {
                decimal number;
                bool numeric = decimal.TryParse(Convert.ToString(row[i]), out number);
                table.Columns.Add(row.Table.Columns[i].ColumnName, numeric ? typeof(decimal) : typeof(string));
                values[i] = numeric ? (object)number : Convert.ToString(row[i]);
            }
            table.Columns.Add("\u0001value", typeof(object), expression);
            table.Rows.Add(values);
            return table.Rows[0]["\u0001value"];
        }
    }
}
