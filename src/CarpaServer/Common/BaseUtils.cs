/*
 * Base-information helpers: two procedure wrappers that each open their own connection through
 * AppUtilsFunction, a page-size hand-off, a code incrementer, and error checks forwarded to
 * AppUtils.
 */
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer
{
    /// <summary>
    /// 基本信息公共方法
    /// </summary>
    public static class BaseUtils
    {
        /// <summary>按 mode（BaseTypeOfSearch）查询基本信息</summary>
        public static DataTable SearchBase(IHashObject queryParams)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_SearchBase", queryParams);
        }

        /// <summary>按 DbName 取基本信息列表（与 QP_SelP 同族）</summary>
        public static DataTable SelE(IHashObject queryParams)
        {
            return AppUtilsFunction.ExecuteProcedure("QP_SelE", queryParams);
        }

        /// <summary>把操作员设定的每页行数交给页面</summary>
        public static void InitPageRows(IHashObject context)
        {
            context["userDeRowCount"] = UserInfo.UserDeRowCount;
        }

        /// <summary>下一个编号：编号末尾的数字加 1，位数不足时补 0（A009 之后为 A010）；末尾没有数字时接上 1</summary>
        public static string AutoNumber(string code)
        {
            // Null and empty codes come back as they are.
            if (string.IsNullOrEmpty(code)) return code;
            int start = code.Length;
            while (start > 0 && char.IsDigit(code[start - 1])) start--;
            // A code with no trailing digits gets "1" appended, so "ABC" becomes "ABC1".
            if (start == code.Length) return code + "1";
            string digits = code.Substring(start);
            // For "A009" the digits are "009"; 9 + 1 = 10, padded to "010", giving "A010". "A999"
            // yields "A1000", because padding never shortens the number. Decimal parsing lets
            // digit runs of up to 28 digits increment.
            return code.Substring(0, start) + (decimal.Parse(digits) + 1).ToString().PadLeft(digits.Length, '0');
        }

        /// <summary>条件成立时以该提示中止操作</summary>
        public static void CheckError(bool condition, string message)
        {
            AppUtils.CheckError(condition, message);
        }

        /// <summary>条件成立时以格式化的提示中止操作</summary>
        public static void CheckError(bool condition, string format, params object[] args)
        {
            AppUtils.CheckError(condition, format, args);
        }
    }
}
