/*
 * Pages sale order buy-list rows from Web_QuerySaleOrderQueryBuyList and asks for totals of four
 * quantity columns. It passes the whole page parameter object, with the current user ID added.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Sale
{
    [Serializable]
    public class SaleOrderQueryBuyListDataSource : XWDbPagerDataSource
    {
        public SaleOrderQueryBuyListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // operatorid is written into the shared parameter object and overwrites any value the
            // page sent.
            this.queryParams = pageParams;
            this.queryParams["operatorid"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure("Web_QuerySaleOrderQueryBuyList", this.queryParams);
        }

       
        /// <summary>
        /// Each column name registered here gets a summed value in the pager's summary.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("salereachqty");
            items.Add("buyqty");
            items.Add("buyreachqty");
        }
    }
}
