/*
 * Paged data source that runs Web_ShowPriceinfo with the caller's page parameters plus the current
 * user's id.
 */
using System;
using System.Data;
using System.Web;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Common
{
    /// <summary>
    /// 查询款式价格 数据源
    /// </summary>
    [Serializable]
    public class ShowPmPriceDataSource : XWDbPagerDataSource
    {
        public ShowPmPriceDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Written into the caller's hash itself, replacing any OperatorID it already carried.
            queryParams["OperatorID"] = UserInfo.UserID;

        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_ShowPriceinfo", queryParams);
        }
    }
}
