// 替身：Carpa 框架的数值工具 NumberUtils（Carpa.Common）：按位数四舍五入，按最少、最多小数位格式化。
using System;

namespace Carpa.Common
{
    public static class NumberUtils
    {
        /// <summary>四舍五入到 digits 位小数（五进位）</summary>
        public static decimal Round(decimal value, int digits)
        {
            return Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }

        /// <summary>四舍五入到 maxDigits 位小数，写出时至少 minDigits 位、去掉其后多余的 0</summary>
        public static string Format(decimal value, int minDigits, int maxDigits)
        {
            return Round(value, maxDigits).ToString("0." + new string('0', minDigits) + new string('#', maxDigits - minDigits));
        }
    }
}
