namespace CarpaServer
{
    /// <summary>
    /// 登录的帮助类：托盘程序登录所用的站点信息
    /// </summary>
    public class LoginHelper
    {
        /// <summary>站点的虚拟目录名（不含开头的 /）</summary>
        public static string VirtualDirectory { get; set; }
    }

    /// <summary>
    /// 登录的用户：登录名、密码与账套数据库
    /// </summary>
    public class User
    {
        public string name;
        public string password;
        public string database;
    }
}
