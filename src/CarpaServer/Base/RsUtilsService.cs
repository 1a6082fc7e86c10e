/*
 * Looks up the connection information for a cross-account-set scheme by calling Web_GetSAConnStr
 * on a new helper.
 */
using System;
using Carpa.Web.Script;

namespace CarpaServer.ReportSelectorBase
{
    /// <summary>
    /// 报表选择器共用的方法
    /// </summary>
    public static class RsUtilsService
    {
        /// <summary>跨账套方案所含账套的连接信息，由 Web_GetSAConnStr 给出</summary>
        public static string GetSAConnStr(string schemeId)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@SchemeID", schemeId);
                // Convert.ToString turns a null or DBNull scalar into an empty string, so null is
                // never returned.
                return Convert.ToString(dbHelper.ExecuteScalerProcedure("Web_GetSAConnStr"));
            }
        }
    }
}
