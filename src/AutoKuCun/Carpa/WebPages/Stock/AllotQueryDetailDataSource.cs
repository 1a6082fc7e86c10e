/*
 * Runs a paged query through the stored procedure Web_QueryPtypeAllotDetail. The constructor seeds
 * sort, red-bill and operator values into the caller's parameter hash. DoQuery adds fixed flags
 * before passing that same hash to the procedure.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Stock
{
    [Serializable]
    public class AllotQueryDetailDataSource : XWDbPagerDataSource
    {
        public AllotQueryDetailDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // 设置排序字段
            queryParams["sortfield"] = "";
            queryParams["sorttype"] = "asc";

            // 显示/隐藏红字单据
            queryParams["showredbill"] = "0";
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
            queryParams["OperatorID"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Set on every query rather than in the constructor, so the flag follows the current
            // reporting state.
            queryParams["IsReporting"] = this.IsReporting ? 1 : 0;
            queryParams["SortKind"] = queryParams["sorttype"];
            queryParams["QueryType"] = 0;
            queryParams["BillType"] = 0;
            queryParams["WhichK"] = queryParams["gl"];
            return AppUtilsFunction.ExecuteProcedure("Web_QueryPtypeAllotDetail", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // Adds qty and costtotal as summary items.
            items.Add("qty");
            items.Add("costtotal");
        }
    }
}
