/*
 * Supplies the detail grid of the transfer query. The constructor sets a descending bill-date
 * sort, page 1, an stypeid and the operator. DoQuery copies these, together with both store ids,
 * into the parameter names read by Web_QueryADistDetail, with a fixed count of 10. Quantity, cost
 * total and total are summed.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Stock
{
    /// <summary>
    /// 调拨单查询子表数据
    /// </summary>
    [Serializable]
    public class AllotDistQueryDetailDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public AllotDistQueryDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["sortfield"] = "billdate";
            queryParams["sorttype"] = "desc";
            queryParams["intBpageNo"] = "1";
            queryParams.CheckSetValue("stypeid",UserInfo.StypeID);
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        /// <summary>
        /// OnDbQuery
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The copies are made on every query, so later changes to ktypeid, ktypeid1,
            // intBpageNo or the sort keys reach the procedure. ktypeid feeds the in-store id and
            // ktypeid1 feeds the out-store id.
            queryParams["inKTypeId"] = queryParams["ktypeid"];
            queryParams["outKTypeId"] = queryParams["ktypeid1"];
            queryParams["aPageNo"] = queryParams["intBpageNo"];
            queryParams["bCount"] = 10;
            queryParams["strOrderField"] = queryParams["sortfield"];
            queryParams["strOrderType"] = queryParams["sorttype"];
            return AppUtilsFunction.ExecuteProcedure("Web_QueryADistDetail", queryParams);
        }

        /// <summary>
        /// AddSummaryItems
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("costtotal");
            items.Add("total");
        }
    }
}
