/*
 * Paged data source that builds its query parameters in the constructor and later passes them all
 * to the stored procedure Web_QueryBTypeGiveMeLine, totalling the qty and costtotal columns for
 * the summary row.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using System.Data.SqlClient;
using Carpa.XiWa.Script;

namespace CarpaServer.GiveBill
{
    #region 商品客户送单表数据集
    /// <summary>
    /// 商品客户送单表数据集
    /// </summary>
    [Serializable]
    public class BTypeGiveMeLineDataSource : XWDbPagerDataSource
    {
        #region implement XWDbPagerDataSource protected methods

        public BTypeGiveMeLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;

            // These four assignments replace whatever the caller put under OperatorId, showZero,
            // SortField and SortType, so the page cannot change them.
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["showZero"] = "0";
            queryParams["SortField"] = "p.usercode";
            queryParams["SortType"] = "0";
            AppUtils.setDefaultValue(queryParams, "btypeid", "00000");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryBTypeGiveMeLine", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // Both names must match columns returned by the stored procedure.
            items.Add("qty");
            items.Add("costtotal");
        }
        #endregion
    }
    #endregion
}
