/*
 * Keeps per-operator flag rows in two tables: UserLock records who locked the screen, and
 * UserCustomConfig marks operators whose personal settings changed. Each method opens its own
 * DbHelper in a using block, so every call runs one statement on a connection of its own.
 */
using Carpa.Web.Script;

namespace CarpaServer
{
    /// <summary>
    /// 锁屏的操作员（UserLock 表）：锁屏时记下，重新输入密码后去掉
    /// </summary>
    public static class UserLock
    {
        public static void InsertUserLock(string userId)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@etypeid", userId);
                // IF NOT EXISTS keeps at most one row per operator, so locking again leaves the
                // first LockTime in place.
                dbHelper.ExecuteNonQuerySQL("IF NOT EXISTS(SELECT 1 FROM UserLock WHERE ETypeID=@etypeid) INSERT INTO UserLock(ETypeID,LockTime) VALUES(@etypeid,GETDATE())");
            }
        }

        public static void RemoveUserLock(string userId)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@etypeid", userId);
                // Deletes every row for the ID; for an operator who was not locked, nothing
                // changes.
                dbHelper.ExecuteNonQuerySQL("DELETE FROM UserLock WHERE ETypeID=@etypeid");
            }
        }
    }

    /// <summary>
    /// 个人设置被改动过的操作员（UserCustomConfig 表）：页面据此重取设置
    /// </summary>
    public static class UserCustomConfig
    {
        /// <summary>当前操作员的个人设置被改动过</summary>
        public static bool GetCustomConfigUser()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@etypeid", UserInfo.UserID);
                // Only whether a row exists matters: any matching row gives true.
                return dbHelper.SelectFirstRow("SELECT TOP 1 1 FROM UserCustomConfig WHERE ETypeID=@etypeid") != null;
            }
        }

        /// <summary>当前操作员已重取了设置</summary>
        public static void RemoveCustomConfigUser()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@etypeid", UserInfo.UserID);
                dbHelper.ExecuteNonQuerySQL("DELETE FROM UserCustomConfig WHERE ETypeID=@etypeid");
            }
        }
    }
}
