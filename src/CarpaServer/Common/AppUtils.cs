using System;
using System.Configuration;
using Carpa.Web.Script;

namespace CarpaServer
{
    /// <summary>
    /// 应用公共方法
    /// </summary>
    public static class AppUtils
    {
        /// <summary>产品名称（V1、V3、A8、QP……），取自配置</summary>
        public static string productName = ConfigurationManager.AppSettings["productName"] ?? string.Empty;

        /// <summary>当前账套数据库的连接串</summary>
        public static string ConnectionString
        {
            get { return UserInfo.ConnectionString; }
        }

        /// <summary>以当前账套的连接串建数据库助手</summary>
        public static DbHelper CreateDbHelper()
        {
            return new DbHelper(UserInfo.ConnectionString);
        }

        /// <summary>条件成立时以该提示中止操作</summary>
        public static void CheckError(bool condition, string message)
        {
            if (condition) throw new Exception(message);
        }
    }
}
