/*
 * Turns flat imported rows into bills with details by walking the rows once, in order, and
 * starting a new bill whenever the bill code changes. Values are copied by reflection from each
 * row onto the public instance fields of the bill and detail types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Carpa.Web.Script;

namespace CarpaServer.ImportService.BillBll
{
    /// <summary>
    /// 把导入表格的各行组装成单据：编号（BillCode）相同的相邻行是一张单据，表头取其第一行，每行是一条明细
    /// </summary>
    public static class DataAssembly
    {
        /// <summary>
        /// 各列按名称（不分大小写）填进单据与明细的同名字段；单据中类型为 List&lt;TDetail&gt; 的字段收其明细。空的格子不填，字段保留其初值
        /// </summary>
        public static List<TBill> AssemblyBills<TBill, TDetail>(HashObjectList excelData) where TBill : new() where TDetail : new()
        {
            // First throws InvalidOperationException when TBill has no public field of type
            // List<TDetail>.
            FieldInfo detailsField = typeof(TBill).GetFields().First(f => f.FieldType == typeof(List<TDetail>));
            List<TBill> bills = new List<TBill>();
            string lastCode = null;
            IList details = null;
            foreach (IHashObject row in excelData)
            {
                string code = row.GetValue<string>("billcode", string.Empty);
                // Grouping compares only with the previous row, so codes A, A, B, A give three
                // bills: A with two details, B, and a second A with one. The null check makes the
                // first row always open a bill, even when its code is empty.
                if (details == null || code != lastCode)
                {
                    TBill bill = new TBill();
                    Fill(bill, row);
                    details = new List<TDetail>();
                    detailsField.SetValue(bill, details);
                    bills.Add(bill);
                    lastCode = code;
                }
                TDetail detail = new TDetail();
                // The row that fills the header also becomes that bill's first detail, so every
                // row yields exactly one detail.
                Fill(detail, row);
                details.Add(detail);
            }
            return bills;
        }

        private static void Fill(object target, IHashObject row)
        {
            foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = row.GetValue<object>(field.Name, null);
                // Blank or whitespace-only cells are skipped, which leaves the field's initializer
                // (such as DefaultNumberValue.PI) in place.
                if (value == null || value is DBNull || Convert.ToString(value).Trim() == string.Empty) continue;
                Type type = Nullable.GetUnderlyingType(field.FieldType) ?? field.FieldType;
                // A value that is already of the field's type, or of its underlying type for
                // Nullable, is assigned as is. Otherwise only primitives, decimal, string and
                // DateTime are converted from the trimmed text. An enum field given text stays
                // unchanged, and text that does not parse makes ChangeType throw FormatException.
                if (type.IsInstanceOfType(value)) field.SetValue(target, value);
                else if (value is IConvertible && (type.IsPrimitive || type == typeof(decimal) || type == typeof(string) || type == typeof(DateTime)))
                    field.SetValue(target, Convert.ChangeType(Convert.ToString(value).Trim(), type));
            }
        }
    }
}
