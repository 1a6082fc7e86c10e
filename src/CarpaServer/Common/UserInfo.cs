using System.Web;

namespace CarpaServer
{
    /// <summary>
    /// 当前登录的操作员：登录时写入会话，这里从会话读取
    /// </summary>
    public static class UserInfo
    {
        /// <summary>操作员ID</summary>
        public static string UserID
        {
            get { return GetSessionValue("UserID"); }
        }

        /// <summary>当前账套数据库的连接串</summary>
        public static string ConnectionString
        {
            get { return GetSessionValue("ConnectionString"); }
        }

        /// <summary>操作员所属分支机构ID</summary>
        public static string StypeID
        {
            get { return GetSessionValue("StypeID"); }
        }

        private static string GetSessionValue(string name)
        {
            HttpContext context = HttpContext.Current;
            if (context == null || context.Session == null) return null;
            return context.Session[name] as string;
        }
    }
}
