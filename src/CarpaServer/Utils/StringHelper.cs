using System;

namespace CarpaServer.Utils
{
    /// <summary>
    /// 字符串的公共方法
    /// </summary>
    public static class StringHelper
    {
        /// <summary>日期写成 yyyy-MM-dd；空值为空串</summary>
        public static string DateToStr(object value)
        {
            if (value == null || value is DBNull || Convert.ToString(value) == string.Empty) return string.Empty;
            return Convert.ToDateTime(value).ToString("yyyy-MM-dd");
        }
    }
}
