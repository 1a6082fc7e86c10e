using System.Configuration;
using Carpa.Web.Script;

namespace CarpaServer.Tray
{
    /// <summary>
    /// 托盘程序（服务器端管理）的数据库访问：连的是配置 ConnectionString 所指的数据库服务器，不随会话的账套
    /// </summary>
    public static class TrayAppUtils
    {
        /// <summary>托盘程序当前的连接串：配置的 ConnectionString</summary>
        public static string CurrentConnectionString
        {
            get { return ConfigurationManager.AppSettings["ConnectionString"]; }
        }

        /// <summary>连到 connectionString 的数据库</summary>
        public static DbHelper CreateDbHelper(string connectionString)
        {
            return new DbHelper(connectionString);
        }
    }
}
