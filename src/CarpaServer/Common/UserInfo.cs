/*
 * Reads and writes the logged-in operator's data in the ASP.NET session through static properties,
 * so every caller in the same request sees the same values. Getters go through one helper, which
 * gives null when there is no request, no session or no string under the key. Setters write
 * straight to HttpContext.Current.Session, so they need a live request with session state. Most
 * values are read-only here and are put into the session elsewhere.
 */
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
            // Null when nobody is logged in; IsAdmin and the UserCustomConfig queries both read
            // this value.
            get { return GetSessionValue("UserID"); }
            // Unlike the getter, this throws NullReferenceException when called outside a request
            // or with session state disabled, because HttpContext.Current or its Session is null.
            set { HttpContext.Current.Session["UserID"] = value; }
        }

        /// <summary>是系统管理员（超级用户 00001）</summary>
        public static bool IsAdmin
        {
            // This is a plain string comparison, so a null UserID (no session) gives false, and a
            // differently padded ID does not match.
            get { return UserID == "00001"; }
        }

        /// <summary>锁屏的时间（分钟）</summary>
        public static string LockScreenTime
        {
            get { return GetSessionValue("LockScreenTime"); }
            set { HttpContext.Current.Session["LockScreenTime"] = value; }
        }

        /// <summary>操作员名称</summary>
        public static string UserName
        {
            get { return GetSessionValue("UserName"); }
        }

        /// <summary>当前账套数据库的连接串</summary>
        public static string ConnectionString
        {
            get { return GetSessionValue("ConnectionString"); }
            set { HttpContext.Current.Session["ConnectionString"] = value; }
        }

        /// <summary>操作员所属分支机构ID</summary>
        public static string StypeID
        {
            get { return GetSessionValue("StypeID"); }
        }

        /// <summary>操作员所属分支机构名称</summary>
        public static string SFullName
        {
            get { return GetSessionValue("SFullName"); }
        }

        /// <summary>操作员可管理的商品（typeid）</summary>
        public static string PublicManPty
        {
            get { return GetSessionValue("PublicManPty"); }
        }

        /// <summary>操作员可管理的仓库（typeid）</summary>
        public static string PublicManKty
        {
            get { return GetSessionValue("PublicManKty"); }
        }

        /// <summary>操作员可管理的职员（typeid）</summary>
        public static string PublicManEty
        {
            get { return GetSessionValue("PublicManEty"); }
        }

        /// <summary>操作员可管理的分支机构（typeid）</summary>
        public static string PublicManCty
        {
            get { return GetSessionValue("PublicManCty"); }
        }

        /// <summary>操作员可管理的客户（typeid）</summary>
        public static string PublicManBty
        {
            get { return GetSessionValue("PublicManBty"); }
        }

        /// <summary>操作员可管理的供应商（typeid）</summary>
        public static string PublicManBty2
        {
            get { return GetSessionValue("PublicManBty2"); }
        }

        /// <summary>操作员设定的每页行数</summary>
        public static int UserDeRowCount
        {
            // A missing or non-integer value gives 0: "20" yields 20, while null or "abc" yields
            // 0, so callers must read 0 as not set.
            get { int count; return int.TryParse(GetSessionValue("UserDeRowCount"), out count) ? count : 0; }
        }

        /// <summary>数据操作服务器的连接串</summary>
        public static string DataOperateServerConnectionString
        {
            get { return GetSessionValue("DataOperateServerConnectionString"); }
        }

        /// <summary>账套数据库名</summary>
        public static string Database
        {
            get { return GetSessionValue("Database"); }
            set { HttpContext.Current.Session["Database"] = value; }
        }

        /// <summary>操作员可管理的账户（typeid）</summary>
        public static string PublicManAty
        {
            get { return GetSessionValue("PublicManAty"); }
        }

        /// <summary>操作员所属部门名称</summary>
        public static string DepartmentName
        {
            get { return GetSessionValue("DepartmentName"); }
        }

        /// <summary>操作员所属部门ID</summary>
        public static string DepartmentID
        {
            get { return GetSessionValue("DepartmentID"); }
        }

        /// <summary>操作员资料改动后清空缓存：这里的值直接读自会话，没有缓存</summary>
        public static void InvalidateCache()
        {
        }

        private static string GetSessionValue(string name)
        {
            HttpContext context = HttpContext.Current;
            // Outside a web request, or in a handler without session state, every property reads
            // as null instead of throwing.
            if (context == null || context.Session == null) return null;
            // The as-cast turns a value stored under the key as a non-string (a boxed int, say)
            // into null, so only strings come back.
            return context.Session[name] as string;
        }
    }
}
