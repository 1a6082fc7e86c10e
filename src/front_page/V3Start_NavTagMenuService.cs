/*
 * Returns the menu entries stored for one navigation tag. QueryPersonalWorkTable selects MenuName,
 * MenuID and LimitName from PersonalWorkTable rows whose ETypeId is the logged-in user and whose
 * NavTag equals the given value.
 */
using System.Linq;
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.NavUrl
{
    public class V3Start_NavTagMenuService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }
        #region 绑定菜单

        [WebMethod]
        public IHashObjectList QueryPersonalWorkTable(int navtag)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {

                dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                dbHelper.AddParameter("@NavTag", navtag);
                string sql = "SELECT MenuName,MenuID,LimitName FROM PersonalWorkTable WHERE ETypeId=@OperatorID AND NavTag = @NavTag";
                return dbHelper.Select(sql);
            }
        }



        #endregion
    }
}
