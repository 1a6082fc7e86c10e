// 替身：Carpa 框架的日志 Log（Carpa.Logging）与 WebUtils.LogError（Carpa.Web.Common）：各级日志写到标准错误，即宿主的日志。
using System;

namespace Carpa.Logging
{
    public static class Log
    {
        public static void Error(object message)
        {
            Write("ERROR", Convert.ToString(message));
        }

        public static void Error(object message, Exception exception)
        {
            Write("ERROR", Convert.ToString(message) + Environment.NewLine + exception);
        }

        public static void ErrorFormat(string format, params object[] args)
        {
            Write("ERROR", string.Format(format, args));
        }

        public static void Warn(object message)
        {
            Write("WARN", Convert.ToString(message));
        }

        public static void Info(object message)
        {
            Write("INFO", Convert.ToString(message));
        }

        public static void InfoFormat(string format, params object[] args)
        {
            Write("INFO", string.Format(format, args));
        }

        public static void DebugFormat(string format, params object[] args)
        {
            Write("DEBUG", string.Format(format, args));
        }

        private static void Write(string level, string message)
        {
            Console.Error.WriteLine("{0:yyyy-MM-dd HH:mm:ss} {1} {2}", DateTime.Now, level, message);
        }
    }
}

namespace Carpa.Web.Common
{
    /// <summary>替身：框架的 Web 工具中产品调用的部分——出错写日志（同 Log.Error）</summary>
    public static class WebUtils
    {
        public static void LogError(string message, Exception exception)
        {
            Carpa.Logging.Log.Error(message, exception);
        }
    }
}
