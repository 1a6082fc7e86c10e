/*
 * Copies the page's dates, type ids and bill type onto chv-prefixed parameter names, adds the
 * current user and a unitconvert of 3, and runs Web_SalePtypeStockQtyQuery. The pager then totals
 * the sale, stock, amount and profit columns listed in AddSummaryItems.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;


namespace CarpaServer.Stat
{
    [Serializable]
    public class SalePtypeStockQtyDataSource : XWDbPagerDataSource
    {
        public SalePtypeStockQtyDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams is pageParams itself, so the renamed keys are added alongside the
            // originals in the caller's hash.
            queryParams = pageParams;
            queryParams["chvStartDate"] = queryParams["startDate"];
            queryParams["chvEndDate"] = queryParams["endDate"];
            queryParams["chvPTypeID"] = queryParams["ptypeid"];
            queryParams["chvBTypeID"] = queryParams["btypeid"];
            queryParams["chvETypeID"] = queryParams["etypeid"];
            queryParams["chvDTypeID"] = queryParams["dtypeid"];
            queryParams["chvKTypeID"] = queryParams["ktypeid"];
            queryParams["chvBilltype"] = queryParams["billtype"];
            queryParams["chvOperatorID"] = UserInfo.UserID;
            // unitconvert is fixed at 3, whatever the page sent.
            queryParams["unitconvert"] = 3;
        }

        // 实现查询功能的方法
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_SalePtypeStockQtyQuery", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("saleqty");
            items.Add("stockqty");
            items.Add("stocktotal");
            items.Add("saletaxtotal");
            items.Add("maoli");
            items.Add("nsaleqty");
            items.Add("nstockqty");
        }
    }
}
