/*
 * Sets up the distributing pager for one query. Rows keyed by typeid are spread into one column
 * group per stypeid value, and each group shows atotal, ytotal and aytotal. Groups are paged ten
 * per column page, and the page is chosen by the pageno query parameter. Rows come from a stored
 * procedure called with the stored query parameters.
 */
using System;
using System.Data;
using Carpa.Web.Script;


namespace CarpaServer.Account
{
    [Serializable]
    public class ArApQueryLineDataSource : DistributingDbPagerDataSource
    {
        public ArApQueryLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            KeyField = "typeid";
            DistributingField = "stypeid";
            ShowFields.Add("atotal");
            ShowFields.Add("ytotal");
            ShowFields.Add("aytotal");
            DistributingExpandColumnName = "Customer";
            // The base setter keeps stype only if XWSettings resolves it; otherwise captions fall
            // back to raw stypeid values.
            DistributingBaseTypeName = "stype";
            NeedColumnPager = true;
            ColumnPagerSize = 10;
            ColumnPagerIndex = 1;
        }

        public override void SetQueryParams(IHashObject queryParams)
        {
            // A missing pageno returns to the first column page; a non-numeric value makes
            // Convert.ToInt32 throw.
            if (!queryParams.ContainsKey("pageno"))
            {
                ColumnPagerIndex = 1;
            }
            else
            {
                ColumnPagerIndex = Convert.ToInt32(queryParams["pageno"].ToString());
            }

            base.SetQueryParams(queryParams);
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The procedure's result must contain typeid, stypeid and the three show fields, or
            // building the cross-tab throws.
            return AppUtilsFunction.ExecuteProcedure("Web_ArApQeuryLine", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            base.AddSummaryItems(items);
        }
    }
}
