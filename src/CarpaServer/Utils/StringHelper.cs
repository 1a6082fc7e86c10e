/*
 * Formats date values as yyyy-MM-dd; the one-argument extension form turns blank values into an
 * empty string.
 */
using System;

namespace CarpaServer.Utils
{
    /// <summary>
    /// 字符串的公共方法
    /// </summary>
    public static class StringHelper
    {
        /// <summary>日期写成 yyyy-MM-dd；空值为空串</summary>
        public static string DateToStr(this object value)
        {
            return DateToStr(value, string.Empty);
        }

        /// <summary>日期写成 yyyy-MM-dd；空值为 defaultValue</summary>
        public static string DateToStr(object value, string defaultValue)
        {
            // Null, DBNull and values that print as empty count as blank. Any other text that
            // isn't a date makes Convert.ToDateTime throw.
            if (value == null || value is DBNull || Convert.ToString(value) == string.Empty) return defaultValue;
            return Convert.ToDateTime(value).ToString("yyyy-MM-dd");
        }
    }
}
