/*
 * Serves paged rows from the Web_QueryCompleteDetails stored procedure, using the bill number id
 * and bill type found in the page parameters given at construction, and adds three money columns
 * to the summary totals.
 */
namespace CarpaServer.Account
{
    using Carpa.Web;
    using Carpa.Web.Script;
    using Carpa.XiWa.Script;
    using System;
    using System.Data;

    [Serializable]
    public class FillBalanceProcessDataSource : XWDbPagerDataSource
    {
        public FillBalanceProcessDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            base.queryParams = pageParams;
        }


        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("ntotalmoney");
            items.Add("ncompletetotal");
            items.Add("npreferencemoney");
            base.AddSummaryItems(items);
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            using (DbHelper helper = AppUtils.CreateDbHelper())
            {
                // A null billtype becomes 0 through Convert.ToInt32, while a null billnumberid
                // makes ToString throw.
                return helper.ExecuteProcedure("Web_QueryCompleteDetails", new object[] { base.queryParams["billnumberid"].ToString(), Convert.ToInt32(base.queryParams["billtype"]) });
            }
        }
    }
}
