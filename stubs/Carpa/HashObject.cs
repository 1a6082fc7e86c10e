// 替身：Carpa 框架的 IHashObject/HashObject 与 IHashObjectList/HashObjectList（Carpa.Web.Script），页面参数、查询参数与页面上下文所用的不区分大小写的哈希。
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Carpa.Web.Script
{
    public interface IHashObject : IDictionary<string, object>
    {
        T GetValue<T>(string key);
        T GetValue<T>(string key, T defaultValue);
        void CheckSetValue(string key, object value);

        /// <summary>没有该键时才设值</summary>
        void CheckSetValue<T>(string key, T value);

        /// <summary>没有该项或为空时设为默认值</summary>
        void setDefaultValue(string key, object defaultValue);

        /// <summary>浅拷贝</summary>
        IHashObject Clone();

        /// <summary>把各项复制到另一个哈希（同名的覆盖）</summary>
        void CopyTo(IHashObject target);
    }

    /// <summary>哈希的列表，如查询结果的各行</summary>
    public interface IHashObjectList : IList<IHashObject>
    {
    }

    [Serializable]
    public class HashObjectList : List<IHashObject>, IHashObjectList
    {
    }

    [Serializable]
    public class HashObject : Dictionary<string, object>, IHashObject
    {
        public HashObject() : base(StringComparer.OrdinalIgnoreCase) { }

        public HashObject(IDictionary<string, object> values) : base(values, StringComparer.OrdinalIgnoreCase) { }

        /// <summary>以成对的键与值建哈希</summary>
        public HashObject(string[] keys, object[] values) : this()
        {
            for (int i = 0; i < keys.Length; i++) this[keys[i]] = values[i];
        }

        protected HashObject(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        /// <summary>没有的键取得 null，而不是异常</summary>
        public new object this[string key]
        {
            get { object value; return TryGetValue(key, out value) ? value : null; }
            set { base[key] = value; }
        }

        object IDictionary<string, object>.this[string key]
        {
            get { return this[key]; }
            set { this[key] = value; }
        }

        public T GetValue<T>(string key)
        {
            return GetValue(key, default(T));
        }

        /// <summary>取值并转换成 T；没有该键、或值为 null/DBNull 时取默认值</summary>
        public T GetValue<T>(string key, T defaultValue)
        {
            object value = this[key];
            if (value == null || value is DBNull) return defaultValue;
            return (T)ConvertTo(value, typeof(T));
        }

        public void setDefaultValue(string key, object defaultValue)
        {
            if (string.IsNullOrEmpty(Convert.ToString(this[key]))) this[key] = defaultValue;
        }

        public IHashObject Clone()
        {
            return new HashObject(this);
        }

        public void CopyTo(IHashObject target)
        {
            foreach (KeyValuePair<string, object> item in this) target[item.Key] = item.Value;
        }

        /// <summary>没有该键时才设值</summary>
        public void CheckSetValue(string key, object value)
        {
            if (!ContainsKey(key)) this[key] = value;
        }

        public void CheckSetValue<T>(string key, T value)
        {
            CheckSetValue(key, (object)value);
        }

        /// <summary>把值转换成给定的类型（框架绑定参数时所用）</summary>
        public static object ConvertTo(object value, Type type)
        {
            if (value == null || value is DBNull) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsEnum) return value is string ? Enum.Parse(target, (string)value, true) : Enum.ToObject(target, value);
            if (target == typeof(string)) return Convert.ToString(value);
            if (value is string && target != typeof(string) && string.IsNullOrEmpty((string)value) && target.IsValueType)
                return Activator.CreateInstance(target);
            if (value is IConvertible) return Convert.ChangeType(value, target);
            TypeConverter converter = TypeDescriptor.GetConverter(target);
            if (converter.CanConvertFrom(value.GetType())) return converter.ConvertFrom(value);
            throw new InvalidCastException(string.Format("无法将 {0} 转换为 {1}", value.GetType(), type));
        }
    }
}
