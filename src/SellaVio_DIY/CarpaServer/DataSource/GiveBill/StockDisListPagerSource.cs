/*
 * Serves the product stock distribution screen: the constructor adds the operator and a stock type
 * ID, DoQuery renames filters and runs the GP_StockDisByP23_Ini stored procedure, and the summary
 * totals depend on nType.
 */
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Data;
using Carpa.XiWa.Script;
using CarpaServer.Base;

namespace CarpaServer.Common
{
    /// <summary>
    /// 商品库存分布设置界面的数据源
    /// </summary>
    [System.Serializable]
    public class StockDisListPagerSource : XWDbPagerDataSource
    {
        /// <summary>
        /// Kept out of serialized state; it holds the last query result.
        /// </summary>
        [System.NonSerialized]
        private DataTable table = null;

        public StockDisListPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
        }

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // The procedure takes the product filter as parid and the end date as EndDatePoint.
            queryParams["parid"] = queryParams["ptypeid"];

            queryParams["EndDatePoint"] = queryParams["endDate"];

            try
            {
                table = AppUtilsFunction.ExecuteProcedure("GP_StockDisByP23_Ini", queryParams);
            }
            catch
            {
                // Any procedure failure is passed to BaseUtils.CheckError; if that returns, the
                // query yields null instead of a table.
                BaseUtils.CheckError(true, " 库存分布异常:retValue:{0}", "");
                return null;
            }
            return table;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            // qty is always totaled, total only when nType converts to 1: "1" adds it, "0" does
            // not.
            if (System.Convert.ToInt32(queryParams["nType"]) == 1)
            {
                items.Add("total");
            }
        }
    }
}
