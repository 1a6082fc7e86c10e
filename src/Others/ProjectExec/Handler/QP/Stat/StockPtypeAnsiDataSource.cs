/*
 * Pages per-product stock analysis from the stored procedure QP_QueryStockPtypeAnsi after adding
 * the user, a stock name and a display flag to the page parameters, then lists twelve columns for
 * the pager to summarize.
 */
using System;
using Carpa.Web;
using System.Data;
using System.Web;


using CarpaServer;
using Carpa.Web.Framework;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Stat
{
    [Serializable]
    public class StockPtypeAnsiDataSource : XWDbPagerDataSource
    {
        public StockPtypeAnsiDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
            queryParams["OperatorId"] = UserInfo.UserID;
            // An empty ktypeid sets kfullname to the fixed total-stock label; any other id is
            // resolved to its full name through GetBaseFullName with the stock category.
            queryParams["kfullname"] = queryParams["ktypeid"].ToString()==""?"合计库存": AppUtils.GetBaseFullName("stock", queryParams["ktypeid"].ToString());
            // Defaults to an empty string when displaystop is not supplied.
            queryParams["displaystop"] = pageParams.GetValue<string>("displaystop", "");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("QP_QueryStockPtypeAnsi", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("rjqty");
            items.Add("kcqty");
            items.Add("uplimitqty");
            items.Add("sxgsqty");
            items.Add("orderqty");
            items.Add("dhkcqty");
            items.Add("downlimitqty");
            items.Add("xxgsqty");
            items.Add("total");
            items.Add("costtotal");
            items.Add("maoli");
        }
    }
}
