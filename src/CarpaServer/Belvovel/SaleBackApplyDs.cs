/*
 * Pages rows from the stored procedure Web_BelvovelSaleBackApply. The page's parameters are passed
 * with the current user's ID added, and a summary over the total column is requested.
 */
using Carpa.XiWa.Script;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using System.Web.UI;
using System.Data;
using System;

using CarpaServer.Belvovel;

namespace CarpaServer.Belvovel
{
    [Serializable()]
    public class SaleBackApplyDs : XWDbPagerDataSource
    {

        public SaleBackApplyDs(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Set after the page's hash is taken, so it replaces any OperatorID the page sent.
            queryParams["OperatorID"] = UserInfo.UserID;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("total");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Writes "0" back when the page gave no ybtypeid, so the procedure always receives
            // that parameter.
            queryParams["ybtypeid"] = queryParams.GetValue<string>("ybtypeid", "0");
            return dbHelper.ExecuteProcedure("Web_BelvovelSaleBackApply", queryParams);
        }


    }
}
