/*
 * Supplies paged line data for the buy appraisal CX query from Web_QueryBuyAppraisalCXLine. It
 * passes the page's parameters plus the current user ID as chvOperatorID.
 */
using System;
using System.Data;
using Carpa.Web.Handler.Utils;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using LiWoSon.Common.Erp;
namespace CarpaServer.Buy
{
    #region
    /// <summary>
    /// Invoice行数据源
    /// </summary>
    [Serializable]
    public class BuyAppraisalCXLinePagerSource : XWDbPagerDataSource
    {
        public BuyAppraisalCXLinePagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // The operator is fixed when the source is built, not on each query.
            queryParams["chvOperatorID"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The supplied DbHelper goes unused; the call goes through AppUtilsFunction.
            DataTable dtb = AppUtilsFunction.ExecuteProcedure("Web_QueryBuyAppraisalCXLine", this.queryParams);
            return dtb;
        }

        /// <summary>
        /// Registers six result columns, quantities and money amounts, as summary items for the
        /// pager.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
            items.Add("invoiceqty");
            items.Add("invoicemoneyex");
            items.Add("invoicemoney");
            items.Add("wkpqty");
        }
    }
    #endregion
}
