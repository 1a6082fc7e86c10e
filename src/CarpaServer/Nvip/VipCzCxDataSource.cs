/*
 * Pages a query on the user's connection string through VipCzCxDataSourceHelper. It fills atypeid
 * and etypeid defaults from UserInfo and totals the amoney column.
 */
namespace CarpaServer.Nvip
{
    using System;
    using CarpaServer;
    using Carpa.XiWa.Script;
    using Carpa.Web;
    using Carpa.Web.Script;

    [Serializable]
    public class VipCzCxDataSource : XWDbPagerDataSource
    {
        public VipCzCxDataSource(Carpa.Web.Script.IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // Defaults are set on queryParams in the constructor, before DoQuery passes the same
            // object to the helper.
            AppUtils.setDefaultValue(this.queryParams, "atypeid", UserInfo.PublicManAty);
            AppUtils.setDefaultValue(this.queryParams, "etypeid", UserInfo.PublicManEty);
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            VipCzCxDataSourceHelper helper = new VipCzCxDataSourceHelper(dbHelper);
            return helper.DoQuery(this.queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // Registers amoney as the only summary column for this source.
            items.Add("amoney");
        }
    }
}
