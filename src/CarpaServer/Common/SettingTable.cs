/*
 * Caches the name/value rows of one query per connection string. The first lookup on a connection
 * runs the query, and Invalidate drops every connection's rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer
{
    /// <summary>
    /// 账套中的一张设置表（名、值两列），按连接串缓存，设置改动后清空
    /// </summary>
    internal class SettingTable
    {
        private readonly string sql;
        private readonly Dictionary<string, Dictionary<string, string>> cache = new Dictionary<string, Dictionary<string, string>>();

        /// <param name="sql">取名、值两列的查询</param>
        public SettingTable(string sql)
        {
            this.sql = sql;
        }

        /// <summary>该项的值；没有该项时为 null</summary>
        public string GetValue(string name)
        {
            Dictionary<string, string> values;
            lock (cache)
            {
                // Keyed by the current UserInfo.ConnectionString, so each account database has its
                // own set; loading inside the lock means concurrent first lookups run the query
                // once.
                if (!cache.TryGetValue(UserInfo.ConnectionString, out values))
                {
                    values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                    {
                        foreach (DataRow row in dbHelper.ExecuteSQL(sql).Rows)
                            values[row[0].ToString().Trim()] = row[1].ToString().Trim();
                    }
                    cache[UserInfo.ConnectionString] = values;
                }
            }
            string value;
            return values.TryGetValue(name, out value) ? value : null;
        }

        public void Invalidate()
        {
            lock (cache) cache.Clear();
        }
    }
}
