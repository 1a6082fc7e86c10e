/*
 * A paged data source that passes its query parameters to the stored procedure
 * Web_StypeMoveInOutDetail and returns the result. Before the call it adds the current user's id
 * as OperatorId and the reporting flag as IsReporting. The summary row totals the qty, total and
 * GoodsCostTotal columns.
 */
using System;
using Carpa.Web.Script;
using Carpa.Web.Script.Data;
using System.Data;
using CarpaServer.Utils;
using Carpa.XiWa.Web;
using Carpa.XiWa.Script;
using CarpaServer.Vch;

namespace CarpaServer.Stock
{
    [Serializable]
    public class StypeMoveInoutDataSource : XWDbPagerDataSource
    {
        public StypeMoveInoutDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            this.queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            this.queryParams["IsReporting"] = Convert.ToInt32(IsReporting);            
            return AppUtilsFunction.ExecuteProcedure("Web_StypeMoveInOutDetail", queryParams);
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
            items.Add("GoodsCostTotal");
        }
    }
}
