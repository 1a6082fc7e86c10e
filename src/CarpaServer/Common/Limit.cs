using System.Collections.Generic;
using System.Data;
using System.Web;
using Carpa.Web.Script;
using CarpaServer.Common;

namespace CarpaServer
{
    /// <summary>
    /// 操作员权限：登录操作员所有的权限从账套读出后在会话中缓存
    /// </summary>
    public static partial class Limit
    {
        private const string SessionKey = "OperatorLimits";

        /// <summary>天通PAY支付设置 - 新增</summary>
        public static bool LIMIT_ALLINPAYSET_ADD
        {
            get { return GetValue(OperatorLimit.LIMIT_ALLINPAYSET_ADD); }
        }

        /// <summary>天通PAY支付设置 - 修改</summary>
        public static bool LIMIT_ALLINPAYSET_EDIT
        {
            get { return GetValue(OperatorLimit.LIMIT_ALLINPAYSET_EDIT); }
        }

        /// <summary>查看成本价</summary>
        public static bool LIMIT_CHECKCOSTPRICE
        {
            get { return GetValue(OperatorLimit.LIMIT_CHECKCOSTPRICE); }
        }

        /// <summary>权限改动后清空会话中缓存的权限</summary>
        public static void InvalidateCache()
        {
            HttpContext.Current.Session.Remove(SessionKey);
        }

        /// <summary>操作员是否有该权限</summary>
        private static bool GetValue(string limit)
        {
            HashSet<string> limits = HttpContext.Current.Session[SessionKey] as HashSet<string>;
            if (limits == null)
            {
                limits = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
                using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                {
                    dbHelper.AddParameter("@operatorid", UserInfo.UserID);
                    foreach (DataRow row in dbHelper.ExecuteProcedure("Gp_GetOperatorLimit").Rows)
                        limits.Add(row[0].ToString().Trim());
                }
                HttpContext.Current.Session[SessionKey] = limits;
            }
            return limits.Contains(limit);
        }
    }
}
