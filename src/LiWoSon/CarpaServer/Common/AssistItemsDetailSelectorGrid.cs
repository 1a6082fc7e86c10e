/*
 * Supplies a paged grid data source that returns the rows of the Web_QueryAllAssistItemsDetail
 * stored procedure, run on the user's connection string with the caller's page parameters
 * unchanged.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
namespace CarpaServer.Common
{
    [Serializable]
    public class AssistItemsDetailSelectorGrid : XWDbPagerDataSource
    {
        public AssistItemsDetailSelectorGrid(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure("Web_QueryAllAssistItemsDetail", queryParams);
        }
    }
}
