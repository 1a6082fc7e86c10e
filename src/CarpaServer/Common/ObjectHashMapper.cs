/*
 * Fills a subclass's public instance fields from name/value pairs, matching names
 * case-insensitively. FromHash hands the hash to FromDic, which re-keys the pairs ignoring case.
 * For each field with a matching key, it resets, assigns or converts the value to the field's
 * type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Carpa.Web.Script;

namespace CarpaServer.Common
{
    /// <summary>
    /// 单据对象与哈希的映射：按名称（不分大小写）把哈希的值填进对象的公共字段，并转成字段的类型
    /// </summary>
    [Serializable]
    public abstract class ObjectHashMapper
    {
        /// <summary>从单据的哈希填字段</summary>
        public void FromHash(IHashObject hash)
        {
            FromDic(hash);
        }

        /// <summary>从字典填字段：字典中没有的字段不变，空值填为该类型的默认值</summary>
        public void FromDic(IDictionary<string, object> dic)
        {
            Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            // Keys differing only in case collapse, the last one winning.
            foreach (KeyValuePair<string, object> item in dic) values[item.Key] = item.Value;
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object value;
                if (!values.TryGetValue(field.Name, out value)) continue;
                Type type = Nullable.GetUnderlyingType(field.FieldType) ?? field.FieldType;
                // Null, DBNull, or an empty string for a non-string field resets it: plain value
                // types get their zero value such as 0 or false, nullable and reference fields get
                // null.
                if (value == null || value is DBNull || (value is string && (string)value == "" && type != typeof(string)))
                    field.SetValue(this, field.FieldType.IsValueType && Nullable.GetUnderlyingType(field.FieldType) == null ? Activator.CreateInstance(field.FieldType) : null);
                else if (type.IsInstanceOfType(value))
                    field.SetValue(this, value);
                else if (value is IConvertible)
                    field.SetValue(this, Convert.ChangeType(value, type));
            }
        }
    }
}
