/*
 * Pages user group detail rows from Web_QueryUserGroupManage, the same procedure as the group list
 * source; the only difference is that flag is set to 2.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer;
namespace CarpaServer.Service
{
    [Serializable]
    public class UserGroupManDetailDataSouce : XWDbPagerDataSource
    {
        public UserGroupManDetailDataSouce(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // OperatorId is taken from the request's etypeid, not from the logged-in user.
            queryParams["OperatorId"] = queryParams["etypeid"];
            queryParams["flag"] = "2";
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryUserGroupManage", queryParams);
        }
    }
}
