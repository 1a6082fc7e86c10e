/*
 * Prepares the sale order buy-list page. It copies the start and end dates and a name from the
 * page parameters into the context and attaches the paged data source.
 */
using System;
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.Sale
{
    [NeedLogin]
    public class SaleOrderQueryBuyListService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["inputstartdate"] = PageParams.GetValue<DateTime>("inputstartdate").ToShortDateString();
            // A missing end date becomes an empty string, while the start date is read without a
            // null check.
            Context["inputenddate"] = PageParams["inputenddate"] == null ? "" : PageParams.GetValue<DateTime>("inputenddate").ToShortDateString();
            Context["sfullname"] = PageParams["sfullname"];
            // ToUpper makes the product-name match case-insensitive.
            Context["isA8"] = AppUtils.productName.ToUpper() == "A8";
            Context["list"] = new SaleOrderQueryBuyListDataSource(PageParams);
        }
    }
}
