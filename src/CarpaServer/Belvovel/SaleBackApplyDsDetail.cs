/*
 * Pages rows from the stored procedure Web_BelvovelSaleBackApplyDetail with the page's parameters
 * and the current user's ID, and requests summaries of qty and total.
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
    public class SaleBackApplyDsDetail : XWDbPagerDataSource
    {

        public SaleBackApplyDsDetail(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // The hash is the caller's own object, so the caller also sees this key, which
            // overrides any OperatorID it supplied.
            queryParams["OperatorID"] = UserInfo.UserID;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure("Web_BelvovelSaleBackApplyDetail", queryParams);
        }


    }
}
