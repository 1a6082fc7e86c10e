/*
 * Returns the current user's saved entries (MenuName, MenuID, LimitName) from PersonalWorkTable
 * for one navigation tag, with both the user ID and the tag passed as parameters.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.SYS.Model;
using CarpaServer.Utils;

namespace CarpaServer.NavUrl
{
    public class A8Start_NavTagMenuService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }

        [WebMethod]
        public IHashObjectList QueryMenus(int NavTag)
        {
            using (DbHelper helper = AppUtils.CreateDbHelper())
            {
                helper.AddParameter("@OperatorID", UserInfo.UserID);
                helper.AddParameter("@NavTag", NavTag);
                string sql = string.Format("SELECT MenuName,MenuID,LimitName FROM PersonalWorkTable WHERE ETypeId=@OperatorID AND NavTag = @NavTag");
                return helper.Select(sql);
            }
        }
    }
}
