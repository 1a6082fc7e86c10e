/*
 * Runs Gp_Fz_Base on its own connection with an empty @baseinfo and @flag 1. Nothing it returns is
 * read, so only its side effects or errors have any effect here.
 */
using Carpa.Web.Script;

namespace CarpaServer.Base
{
    /// <summary>
    /// 分支机构基本信息的检查
    /// </summary>
    public static class BaseCheck
    {
        /// <summary>页面数据载入后检查分支机构的基本信息（Gp_Fz_Base，flag 1）</summary>
        public static void bCheck()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@baseinfo", string.Empty);
                dbHelper.AddParameter("@flag", 1);
                dbHelper.ExecuteNonQueryProcedure("Gp_Fz_Base");
            }
        }
    }
}
