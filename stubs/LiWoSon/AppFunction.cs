// 替身：厂商 LiWoSon 库的 AppFunction，产品文件调用的公共方法。
namespace LiWoSon
{
    public static class AppFunction
    {
        /// <summary>右模糊匹配的 LIKE 串：值%（树形编号取其下级），值中的通配符转义</summary>
        public static string GetRightLikeStr(object value)
        {
            return System.Convert.ToString(value).Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]") + "%";
        }
    }
}
