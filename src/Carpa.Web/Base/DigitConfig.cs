/*
 * Rounds and formats numbers by a decimal-place setting kept for each kind of value. GetRountDigit
 * reads that setting from SysData on every call. Every rounding and display helper goes through
 * it, including the extension methods in the second namespace. A changed setting therefore takes
 * effect once InvalidateCache clears SysData's cache. All rounding is half away from zero.
 */
using System;

namespace CarpaServer
{
    /// <summary>
    /// 小数位数设置：各类数值（数量、单价、金额……）保留的小数位数，取自 SysData 的“类型名+digit”项（如 qtydigit）
    /// </summary>
    public static class DigitConfig
    {
        /// <summary>没有设置时保留的位数</summary>
        private const int DefaultDigit = 2;

        /// <summary>该类数值保留的小数位数</summary>
        public static int GetRountDigit(DigitType type)
        {
            int digit;
            // The key is the enum member name plus "digit", so DigitType.Qty looks up "Qtydigit".
            // A missing, empty or non-numeric value falls back to 2.
            return int.TryParse(SysData.GetValue(type.ToString() + "digit"), out digit) ? digit : DefaultDigit;
        }

        /// <summary>位数设置改动后清空缓存：位数读自 SysData 的缓存</summary>
        public static void InvalidateCache()
        {
            SysData.InvalidateCache();
        }

        /// <summary>按该类数值的位数舍入</summary>
        public static decimal FormaDigit(decimal value, DigitType type)
        {
            // With 2 digits, 2.345 becomes 2.35 and -2.345 becomes -2.35. Math.Round throws if the
            // stored digit count is negative or above 28 for decimal.
            return Math.Round(value, GetRountDigit(type), MidpointRounding.AwayFromZero);
        }

        /// <summary>按该类数值的位数舍入</summary>
        public static decimal FormattingData(decimal value, DigitType type)
        {
            return FormaDigit(value, type);
        }

        /// <summary>按该类数值的位数舍入</summary>
        public static double FormattingData(double value, DigitType type)
        {
            // This double overload rounds the binary value. Math.Round on double accepts at most
            // 15 digits and throws above that.
            return Math.Round(value, GetRountDigit(type), MidpointRounding.AwayFromZero);
        }
    }
}

namespace CarpaServer.Utils
{
    /// <summary>
    /// 按小数位数设置舍入、显示的扩展方法
    /// </summary>
    public static class DigitConfigExtension
    {
        /// <summary>按数量的位数舍入</summary>
        public static decimal ToQty(this decimal value)
        {
            return DigitConfig.FormaDigit(value, DigitType.Qty);
        }

        /// <summary>按金额的位数舍入</summary>
        public static decimal ToTotal(this decimal value)
        {
            return DigitConfig.FormaDigit(value, DigitType.Total);
        }

        /// <summary>按单价的位数舍入</summary>
        public static decimal ToPrice(this decimal value)
        {
            return DigitConfig.FormaDigit(value, DigitType.Price);
        }

        /// <summary>按优惠的位数舍入</summary>
        public static decimal ToDiscount(this decimal value)
        {
            return DigitConfig.FormaDigit(value, DigitType.Discount);
        }

        /// <summary>按税额的位数舍入</summary>
        public static decimal ToTax(this decimal value)
        {
            return DigitConfig.FormaDigit(value, DigitType.Tax);
        }

        /// <summary>按换算率的位数舍入</summary>
        public static decimal ToTranslateRatee(this decimal value)
        {
            return DigitConfig.FormaDigit(value, DigitType.TranslateRate);
        }

        /// <summary>按数量的位数显示</summary>
        public static string ToQtyDisplay(this decimal value)
        {
            return Display(value, DigitType.Qty);
        }

        /// <summary>按金额的位数显示</summary>
        public static string ToTotalDiaplay(this decimal value)
        {
            return Display(value, DigitType.Total);
        }

        /// <summary>按优惠的位数显示</summary>
        public static string ToDiscountDisplay(this decimal value)
        {
            return Display(value, DigitType.Discount);
        }

        /// <summary>按汇率的位数显示</summary>
        public static string ToExchangeRateDisplay(this decimal value)
        {
            return Display(value, DigitType.ExchangeRate);
        }

        private static string Display(decimal value, DigitType type)
        {
            // The value is rounded first and then printed with "F" and the same digit count, so
            // trailing zeros are kept: 1.5 with 3 digits shows as "1.500".
            // AppUtils.FormatNumberZero drops them instead. The setting is read twice here.
            return DigitConfig.FormaDigit(value, type).ToString("F" + DigitConfig.GetRountDigit(type));
        }
    }
}
