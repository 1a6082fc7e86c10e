/*
 * Sets up a paged query page that runs Web_QueryVipCzMoneyStatistic with the current user as
 * operator and filters copied from the page parameters.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.Nvip
{
    //查询储值余额
    [NeedLogin]
    public class VipCzMoneyStatisticService : XWDbQueryPageService
    {
        override public void Initialize()
        {
           

            base.Initialize();

            // Names the pager data source the base query service uses for this page.
            this.PagerDataSourceName = "VipCzMoneyStatisticDataSource";

            this.ProcedureName = "Web_QueryVipCzMoneyStatistic";

            // These four columns get summary totals.
            this.SummaryFields = "lastye,increase,decrease,czye";
            //设置查询参数

            this.QueryParams["OperatorId"] = UserInfo.UserID;
            // Each filter is copied unchanged from the page parameter of the same name.
            this.QueryParams["startdate"] = PageParams["startdate"];
            this.QueryParams["enddate"] = PageParams["enddate"];
            this.QueryParams["vipcardid"] = PageParams["vipcardid"];
            this.QueryParams["vipcardtype"] = PageParams["vipcardtype"];
            this.QueryParams["vipcardstate"] = PageParams["vipcardstate"];
            this.QueryParams["stypeid"] = PageParams["stypeid"];
            this.QueryParams["etypeid"] = PageParams["etypeid"];
            this.QueryParams["btypeid"] = PageParams["btypeid"];
            this.QueryParams["bname"] = PageParams["bname"];
            this.QueryParams["btel"] = PageParams["btel"];
            this.QueryParams["comment"] = PageParams["comment"];
            // The processor's DoAfterJoin is empty, so the joined rows pass through unchanged.
            this.PagerDataProcessor = new VipCzMoneyStatisticXWDbPagerDataProcessor();

            // The flag takes the value of AppUtils.IsA8Version.
            this.Context["IsStype"] =  AppUtils.IsA8Version();
        }
    }

    [Serializable]
    public class VipCzMoneyStatisticXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
        }
    }
}
