// 替身：Carpa 框架 XiWa 的用户缓存 XWProfileCache（Carpa.XiWa.Script）：按名缓存的基本信息（商品、往来单位……），
// 由登记的基本信息配置取数建出，基本信息改动后按名清除。每个会话一份。
using System.Collections.Generic;
using System.Web;

namespace Carpa.XiWa.Script
{
    public class XWProfileCache
    {
        private readonly Dictionary<string, XWBaseInfoCache> baseInfoCache = new Dictionary<string, XWBaseInfoCache>(System.StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, XWBaseInfoConfig> profileBaseInfo = new Dictionary<string, XWBaseInfoConfig>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>当前用户登记的基本信息配置</summary>
        public IDictionary<string, XWBaseInfoConfig> ProfileBaseInfo
        {
            get { return profileBaseInfo; }
        }

        /// <summary>当前会话的缓存</summary>
        public static XWProfileCache Current
        {
            get
            {
                HttpContext context = HttpContext.Current;
                XWProfileCache cache = context.Session[XWSettings.ProfileKeySessionVarName] as XWProfileCache;
                if (cache == null) context.Session[XWSettings.ProfileKeySessionVarName] = cache = new XWProfileCache();
                return cache;
            }
        }

        /// <summary>按名缓存的基本信息</summary>
        public IDictionary<string, XWBaseInfoCache> GetBaseInfoCache()
        {
            return baseInfoCache;
        }

        /// <summary>该名的基本信息缓存；没有时为 null</summary>
        public XWBaseInfoCache GetBaseInfoCache(string name)
        {
            XWBaseInfoCache cache;
            return baseInfoCache.TryGetValue(name, out cache) ? cache : null;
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

        /// <summary>按登记的配置重取该名的基本信息</summary>
        public void InvalidateBaseInfoCache(string name)
        {
            baseInfoCache.Remove(name);
            XWBaseInfoConfig config = XWSettings.FindBaseInfo(name);
            IXWBaseInfoCacheDataProvider provider = config == null ? null : config.GetCacheDataProvider();
            if (provider != null) baseInfoCache[name] = new XWBaseInfoCache(config, provider.GetDelta(0));
        }
    }
}

namespace Carpa.XiWa.Script.Internal
{
    /// <summary>分页数据源取基本信息的帮助方法</summary>
    public static class XWPagerDataSourceHelper
    {
        /// <summary>该名的基本信息缓存，当前缓存里还没有时按登记的配置建出</summary>
        public static XWBaseInfoCache GetBaseInfoCache(XWProfileCache cache, string name)
        {
            if (cache.GetBaseInfoCache(name) == null) cache.InvalidateBaseInfoCache(name);
            return cache.GetBaseInfoCache(name);
        }
    }
}
