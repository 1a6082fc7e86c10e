// 替身：Carpa 框架的配置 Settings（Carpa.Web.Script）。系统设置改动后清除按配置缓存的内容：当前会话的基本信息缓存。
using Carpa.XiWa.Script;

namespace Carpa.Web.Script
{
    public static class Settings
    {
        /// <summary>清除配置缓存：当前会话按名缓存的基本信息，下次用到时按登记的配置重取</summary>
        public static void ClearConfigCache()
        {
            XWProfileCache.Current.InvalidateBaseInfoCache();
        }
    }
}
