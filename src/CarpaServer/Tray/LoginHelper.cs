/*
 * Handles sign-in for the tray program and checks for a second login with the same account.
 * RedictLogin finds the operator in the chosen account set, compares an MD5 of the password, and
 * stores the user ID, name, connection string, database and a LoginTime string in the session.
 * LoginCheckTime later parses that session LoginTime and compares it with LoginUser.LoginTime in
 * the account database. A LoginMessage with code 0 and an empty message means success.
 */
using System;
using System.Web;
using Carpa.Web.Script;

namespace CarpaServer
{
    /// <summary>
    /// 登录的帮助类：托盘程序登录所用的站点信息，登录后的检查
    /// </summary>
    public class LoginHelper
    {
        /// <summary>站点的虚拟目录名（不含开头的 /）</summary>
        public static string VirtualDirectory { get; set; }

        /// <summary>
        /// 同一账号在别处又登录了：账套记下的该操作员最近登录时间（LoginUser 的 LoginTime）晚于本会话的登录时间（会话的 LoginTime）时，
        /// isSameUser 为 true，并给出提示；否则提示为空
        /// </summary>
        public LoginMessage LoginCheckTime(string userId, out bool isSameUser)
        {
            isSameUser = false;
            DateTime sessionTime;
            HttpContext context = HttpContext.Current;
            // Without a request context or a parsable session login time there is nothing to
            // compare, so success is returned and isSameUser stays false.
            if (context == null || !DateTime.TryParse(Convert.ToString(context.Session["LoginTime"]), out sessionTime))
                return new LoginMessage();
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@etypeid", userId);
                object lastTime = dbHelper.ExecuteScalerSQL("SELECT LoginTime FROM LoginUser WHERE ETypeID=@etypeid");
                DateTime last;
                // Only a strictly later stored time counts. A missing row, an unparsable value or
                // an equal time is treated as the same session.
                isSameUser = lastTime != null && DateTime.TryParse(Convert.ToString(lastTime), out last) && last > sessionTime;
            }
            return isSameUser ? new LoginMessage { code = -11, message = "该账号已在别处登录，请重新登录！" } : new LoginMessage();
        }
    }

    /// <summary>
    /// 登录的用户：登录名、密码与账套数据库
    /// </summary>
    public class User
    {
        public string name;
        public string password;
        public string database;
    }

    /// <summary>
    /// 登录的结果：code 为 0 成功，否则 message 为原因
    /// </summary>
    public class LoginMessage
    {
        public int code;
        public string message = string.Empty;
    }

    /// <summary>
    /// 登录服务
    /// </summary>
    public class LoginService
    {
        /// <summary>
        /// 以他处已验证的用户登录：在其账套中按登录名（全名或编号）与密码（MD5）找到操作员，把操作员与账套的连接串写入会话
        /// </summary>
        public LoginMessage RedictLogin(User user)
        {
            string connectionString = CarpaServer.Pos.PosLoginService.GetConnectionString(user.database);
            // An unknown database gives an empty connection string, and the method stops here with
            // code -1.
            if (connectionString == string.Empty) return new LoginMessage { code = -1, message = "没有指定账套！" };
            using (DbHelper dbHelper = new DbHelper(connectionString))
            {
                dbHelper.AddParameter("@userName", user.name ?? string.Empty);
                IHashObject row = dbHelper.SelectFirstRow("SELECT TOP 1 e.typeid,e.FullName,l.[password] FROM employee e INNER JOIN loginuser l ON l.etypeid=e.typeid WHERE e.Fullname=@userName OR e.usercode=@userName");
                if (row == null) return new LoginMessage { code = -10, message = string.Format("对不起，系统没有 [{0}] 这个操作员！", user.name) };
                // The stored password is compared with the MD5 text of the entered one. A null
                // password is hashed as an empty string.
                if (AppUtils.GetMd5(user.password ?? string.Empty) != row.GetValue<string>("password", string.Empty))
                    return new LoginMessage { code = -10, message = "对不起，密码错误，请重新输入密码！" };
                HttpContext.Current.Session["UserID"] = row.GetValue<string>("typeid", string.Empty);
                HttpContext.Current.Session["UserName"] = row.GetValue<string>("fullname", string.Empty);
                HttpContext.Current.Session["ConnectionString"] = connectionString;
                HttpContext.Current.Session["Database"] = user.database;
                // Saved in a fixed format that LoginCheckTime reads back with DateTime.TryParse,
                // so precision is one second.
                HttpContext.Current.Session["LoginTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                return new LoginMessage();
            }
        }
    }
}
