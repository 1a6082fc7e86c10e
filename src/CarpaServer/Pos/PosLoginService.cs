/*
 * Builds a connection string for a POS client from the ConnectionString app setting by swapping in
 * the database name the client sends.
 */
using System;
using System.Configuration;
using System.Data.Common;

namespace CarpaServer.Pos
{
    /// <summary>
    /// POS 登录：POS 端只给出账套数据库名，由此得到该账套的连接串
    /// </summary>
    public static class PosLoginService
    {
        /// <summary>账套数据库 database 的连接串：配置的 ConnectionString 换成该数据库；没有数据库名时为空串</summary>
        public static string GetConnectionString(string database)
        {
            string template = ConfigurationManager.AppSettings["ConnectionString"];
            if (string.IsNullOrEmpty(database) || string.IsNullOrEmpty(template)) return "";
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = template };
            // Removing Database first stops the template's database from competing with the new
            // Initial Catalog; the builder matches keys without regard to case.
            builder.Remove("Database");
            builder["Initial Catalog"] = database;
            return builder.ConnectionString;
        }
    }
}
