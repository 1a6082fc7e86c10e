namespace CarpaServer.Tray
{
    /// <summary>
    /// 托盘程序登录所用的站点信息
    /// </summary>
    public static class LoginHelper
    {
        /// <summary>站点的虚拟目录名（不含开头的 /）</summary>
        public static string VirtualDirectory { get; set; }
    }
}
