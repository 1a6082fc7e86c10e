// 替身：Carpa 框架 XiWa 的用户缓存 XWProfileCache（Carpa.XiWa.Script）：框架按名缓存的基本信息（商品、往来单位……），
// 基本信息改动后按名清除。每个会话一份。
using System.Collections.Generic;
using System.Web;

namespace Carpa.XiWa.Script
{
    public class XWProfileCache
    {
        private readonly Dictionary<string, object> baseInfoCache = new Dictionary<string, object>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>当前会话的缓存</summary>
        public static XWProfileCache Current
        {
            get
            {
                HttpContext context = HttpContext.Current;
                XWProfileCache cache = context.Session["XWProfileCache"] as XWProfileCache;
                if (cache == null) context.Session["XWProfileCache"] = cache = new XWProfileCache();
                return cache;
            }
        }

        /// <summary>按名缓存的基本信息</summary>
        public IDictionary<string, object> GetBaseInfoCache()
        {
            return baseInfoCache;
        }

        /// <summary>该名的基本信息缓存；没有时为 null</summary>
        public object GetBaseInfoCache(string name)
        {
            object value;
            return baseInfoCache.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>清除该名的基本信息缓存</summary>
        public void ClearBaseInfoCache(string name)
        {
            baseInfoCache.Remove(name);
        }

        /// <summary>清除全部基本信息缓存</summary>
        public void InvalidateBaseInfoCache()
        {
            baseInfoCache.Clear();
        }
    }
}
