/*
 * Opens a new DbHelper for each call, binds the logged-in user's id as @etypeid, and returns the
 * procedure's rows, disposing the helper afterward.
 */
using Carpa.Web.Script;

namespace CarpaServer.DocManagement
{
    /// <summary>
    /// 文档的打开与下载
    /// </summary>
    public static class docFileOpenDown
    {
        /// <summary>当前操作员的文档权限（Web_GetDocLimit）</summary>
        public static IHashObjectList getDocLimit()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@etypeid", UserInfo.UserID);
                return dbHelper.ProcedureSelect("Web_GetDocLimit");
            }
        }
    }
}
