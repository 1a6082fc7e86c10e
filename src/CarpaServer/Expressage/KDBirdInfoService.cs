/*
 * Loads the express-delivery account settings for the page. Initialize calls GetInfo, which is
 * also exposed as a web method, and returns the first KDBirdInfo row for the chosen user ID.
 */
using System.Linq;
using Carpa.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;

using AjaxPro;
using System.Web.UI.WebControls;
using CarpaServer.Common;

namespace CarpaServer.Expressage
{
    /// <summary>
    /// 快递物流基本信息配置Service 
    /// </summary>
    public class KDBirdInfoService : PageService
    {
        #region **********方法**********
        /// <summary>
        /// 页面初始化方法。
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            this.Context["initData"] = this.GetInfo(UserInfo.UserID);
        }

        [WebMethod]
        [NeedSyncProxy]
        public IHashObject GetInfo(string userId)
        {
            string sqlstr = "select top 1 * from KDBirdInfo" +
                            " where userid = @userId";
            using (DbHelper dbHelper = new DbHelper(UserInfo.ConnectionString, false))
            {
                // The lookup key depends on settings: the logged-in user when kdbirdaccountforuser
                // is set, otherwise the fixed ID 00001, which is shared by everyone.
                dbHelper.AddParameter("userId", SysData.kdbirdaccountforuser ? UserInfo.UserID : "00001");
                return dbHelper.SelectFirstRow(sqlstr);
            }
        }
        #endregion
    }
}
