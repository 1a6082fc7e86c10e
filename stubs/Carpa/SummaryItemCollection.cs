// 替身：Carpa 框架的合计项 SummaryItem/SummaryItemCollection（Carpa.Web.Script），分页数据源要合计的列。
using System.Collections.Generic;

namespace Carpa.Web.Script
{
    /// <summary>合计项的显示方式</summary>
    public enum SummaryKind
    {
        /// <summary>显示在从右数的列上</summary>
        ColumnFromRight,

        /// <summary>取平均值</summary>
        Average
    }

    public class SummaryItem
    {
        /// <summary>合计的列</summary>
        public string Name { get; private set; }

        /// <summary>给定的合计值（如“合计”字样）；为 null 时对该列求和</summary>
        public object Value { get; private set; }

        /// <summary>合计显示在哪一列，默认即 Name</summary>
        public string DisplayColumn { get; set; }

        /// <summary>显示方式</summary>
        public SummaryKind? Kind { get; set; }

        public SummaryItem(string name, object value)
        {
            Name = name;
            Value = value;
        }
    }

    public class SummaryItemCollection : List<SummaryItem>
    {
        public SummaryItem Add(string name)
        {
            return Add(name, null);
        }

        public SummaryItem Add(string name, object value)
        {
            SummaryItem item = new SummaryItem(name, value);
            Add(item);
            return item;
        }

        /// <summary>按 kind 合计该列（如取平均值）</summary>
        public SummaryItem Add(string name, SummaryKind kind)
        {
            SummaryItem item = Add(name, null);
            item.Kind = kind;
            return item;
        }

        public SummaryItem Add(string name, object value, SummaryKind kind)
        {
            SummaryItem item = Add(name, value);
            item.Kind = kind;
            return item;
        }
    }
}
