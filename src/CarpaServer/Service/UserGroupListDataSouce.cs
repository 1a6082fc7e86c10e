/*
 * Pages the user group list from Web_QueryUserGroupManage, passing etypeid as OperatorId.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer;
namespace CarpaServer.Service
{
    [Serializable]
    public class UserGroupListDataSouce : XWDbPagerDataSource
    {
        public UserGroupListDataSouce(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorId"] = queryParams["etypeid"];
            // UserGroupManDetailDataSouce calls the same procedure with flag 2, so this value is
            // what separates the two queries.
            queryParams["flag"] = "1";
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryUserGroupManage", queryParams);
        }
    }
}
