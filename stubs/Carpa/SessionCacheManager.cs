// 替身：Carpa 框架的会话缓存 SessionCacheManager（Carpa.Web.Script）：按会话 ID 分开存放的键值，会话结束或清空时丢弃。
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;

namespace Carpa.Web.Script
{
    public static class SessionCacheManager
    {
        private static readonly Dictionary<string, Dictionary<string, object>> sessions = new Dictionary<string, Dictionary<string, object>>();

        /// <summary>存入当前会话</summary>
        public static void Add(string key, object value)
        {
            Add(HttpContext.Current.Session.SessionID, key, value);
        }

        public static void Add(string sessionId, string key, object value)
        {
            lock (sessions)
            {
                Dictionary<string, object> items;
                if (!sessions.TryGetValue(sessionId, out items)) sessions[sessionId] = items = new Dictionary<string, object>();
                items[key] = value;
            }
        }

        /// <summary>从当前会话取；没有时为 null</summary>
        public static object Get(string key)
        {
            return Get(HttpContext.Current.Session.SessionID, key);
        }

        public static object Get(string sessionId, string key)
        {
            lock (sessions)
            {
                Dictionary<string, object> items;
                object value;
                return sessions.TryGetValue(sessionId, out items) && items.TryGetValue(key, out value) ? value : null;
            }
        }

        public static void Remove(string key)
        {
            Remove(HttpContext.Current.Session.SessionID, key);
        }

        public static void Remove(string sessionId, string key)
        {
            lock (sessions)
            {
                Dictionary<string, object> items;
                if (sessions.TryGetValue(sessionId, out items)) items.Remove(key);
            }
        }

        /// <summary>清空该会话的缓存</summary>
        public static void Clear(string sessionId)
        {
            lock (sessions) sessions.Remove(sessionId);
        }

        public static void Clear(HttpSessionState session)
        {
            Clear(session.SessionID);
        }
    }
}
