/*
 * Backs the lock-screen page. Initialize requires a live session profile, publishes the polling
 * time and connection string to Context, and records a lock for the current user. UserLogin checks
 * the typed password, then the login-time rule, and removes that lock only when both pass. Other
 * web methods store the lock-screen time, consume a pending custom-config flag and end the
 * session.
 */
using System;
using System.Linq;
using Carpa.XiWa.Script;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using System.Web;
using CarpaServer.DocManagement;
using System.Data;
using System.Configuration;

namespace CarpaServer
{
    public class V3SystemLockPageService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            object profileValue = System.Web.HttpContext.Current.Session[XWSettings.ProfileKeySessionVarName];
            // Reads the PollineTime app setting as an integer, so a missing or non-numeric value
            // stops Initialize with an exception.
            Context["PollingTime"] = int.Parse(ConfigurationManager.AppSettings["PollineTime"].ToString());
            Context["connectionString"] = UserInfo.DataOperateServerConnectionString;
            if (profileValue == null)
            {
                // A null profile means the session is gone, and the message asks the user to log
                // in again.
                throw new MessageException("会话已丢失，请重新登录！");
            }
            if (!(SysData.TbCount < 10000))
            {
                docFileOpenDown.getDocLimit();
            }
            //获取单据锁
            UserLock.InsertUserLock(UserInfo.UserID);
        }


        [WebMethod]
        public bool UpdateLockScreenTime(object time)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@time", time);
                dbHelper.AddParameter("@UserID", UserInfo.UserID);
                // Succeeds only when exactly one LoginUser row is updated. Only then is the cached
                // UserInfo.LockScreenTime changed to match.
                bool canupdate = dbHelper.ExecuteNonQuerySQL("UPDATE LoginUser SET LockScreenTime = @time WHERE etypeid = @UserID") == 1;
                if (canupdate) UserInfo.LockScreenTime = time.ToString();
                return canupdate;
            }
        }

        [WebMethod]
        public IHashObject UserLogin(string pwd)
        {
            User user = new User();
            user.name = UserInfo.UserName;
            user.password = pwd;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {//在锁屏界面输入密码

                user.database = dbHelper.Connection.Database;
                IHashObject msgTip;
                if (!CheckLoginPwd(user,dbHelper, out msgTip)) return msgTip;
                bool isSameUser;
                LoginHelper logHelper = new LoginHelper();
                LoginMessage sameUserAndTime = logHelper.LoginCheckTime(UserInfo.UserID,out isSameUser);
                if (isSameUser)//是同一个人
                {
                    msgTip = new HashObject();
                    msgTip["message"] = sameUserAndTime.message;
                    msgTip["code"] = sameUserAndTime.code;
                    return msgTip;
                }
                UserLock.RemoveUserLock(UserInfo.UserID);
                return null;
            }
        }

        [NeedSyncProxy]
        [WebMethod]
        public bool GetCustomConfigUser()
        {
            // Works as a one-shot flag: a true result also removes the flag, so the next call
            // returns false unless the flag is set again.
            if (UserCustomConfig.GetCustomConfigUser())
            {
                UserCustomConfig.RemoveCustomConfigUser();
                return true;
            }
            return false;

        }
        private bool CheckLoginPwd(User user,DbHelper dbHelper, out IHashObject msgTip)
        {
            msgTip = null;
            dbHelper.AddParameter("@userName", user.name);
            dbHelper.AddParameter("@pwd", user.password);
            //通过登录名查询密码
            DataTable dt = dbHelper.ExecuteSQL(@"select Top 1 typeid,[password] from employee e INNER JOIN loginuser l ON l.etypeid=e.typeid  where  (e.Fullname = @userName or e.usercode = @userName)");
            if (dt == null || dt.Rows.Count <= 0)
            {
                msgTip = new HashObject();
                msgTip["message"] = string.Format("对不起，系统没有 [{0}] 这个操作员！", user.name);
                msgTip["code"] = -10;
                return false;
            }
            //查询出的密码与输入的密码进行比对
            else if (AppUtils.GetMd5(user.password) != (dt.Rows[0]["password"] == null ? "" : dt.Rows[0]["password"].ToString()))
            {
                msgTip = new HashObject();
                msgTip["message"] = string.Format("对不起，密码错误，请重新输入密码！\n\n密码的字母必须使用正确的大小写。\n\n请确定是否因疏忽而按下了Caps Lock！", user.name);
                msgTip["code"] = -10;
                return false;
            }
            return true;
        }


        [WebMethod(NeedLogin = false)]
        public void Logout()
        {
            // Callable without login; it abandons the session and clears that session's cached
            // data.
            Session.Abandon();
            Carpa.Web.Script.SessionCacheManager.Clear(Session);
        }
    }
}
