/*
 * Serves the product gift detail screen by passing the page parameters, plus the operator ID, to
 * the Web_QueryPTypeGiveDetail stored procedure and totaling the qty and costtotal columns.
 */
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.GiveBill
{
    /// <summary>
    /// 商品赠送明细界面的数据源
    /// </summary>
    [System.Serializable]
    public class PTypeGiveDetailDataSource : XWDbPagerDataSource
    {
        public PTypeGiveDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Set on each query rather than in the constructor, so the procedure gets the
            // IsReporting value current at query time, converted to an integer.
            queryParams["IsReporting"] = System.Convert.ToInt32(IsReporting);
            return AppUtilsFunction.ExecuteProcedure("Web_QueryPTypeGiveDetail", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("costtotal");
        }
    }
}
