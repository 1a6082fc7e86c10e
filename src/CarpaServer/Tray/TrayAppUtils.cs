/*
 * Gives the tray program database access tied to the ConnectionString app setting rather than to
 * the session's account set, and lists the server's databases through it.
 */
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

        /// <summary>数据库服务器上的用户数据库（各行的 name），即可能的账套</summary>
        public static IHashObjectList DataBases()
        {
            using (DbHelper dbHelper = CreateDbHelper(CurrentConnectionString))
            {
                // database_id values 1 to 4 are SQL Server's system databases, so only user
                // databases are listed, sorted by name.
                return dbHelper.Select("SELECT name FROM master.sys.databases WHERE database_id > 4 ORDER BY name");
            }
        }
    }
}
