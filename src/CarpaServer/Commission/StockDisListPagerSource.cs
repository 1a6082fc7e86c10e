/*
 * Pager data source that runs the stored procedure GP_GetProductDiscFromCommission with the
 * caller's parameters plus the current operator ID, and declares which result columns are
 * summarized.
 */
using System;
using Carpa.Web.Script;
using System.Data;
using Carpa.XiWa.Script;
using CarpaServer;
namespace CarpaServer.Commission
{
    [Serializable]
    public class StockDisListPagerSource : XWDbPagerDataSource
    {
        public StockDisListPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorID"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("GP_GetProductDiscFromCommission", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
            // A null "type" value would throw on ToString. Only WB, WK and WJ add costtotal: type
            // WB sums qty, total and costtotal, while any other type sums just qty and total.
            string type = queryParams["type"].ToString();
            if(type =="WB"||type=="WK"||type=="WJ")
            {
                items.Add("costtotal");
            }
        }
    }
}
