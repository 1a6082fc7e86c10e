/*
 * Sets up a login-only paged query page for VIP money detail rows. Initialize names the pager data
 * source and the stored procedure, totals the increase and decrease columns, and passes the
 * current user and the startdate, enddate and vipcardid page parameters as query parameters. The
 * attached pager data processor overrides DoAfterJoin with an empty body.
 */
using System;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Web.Services;

namespace CarpaServer.Nvip {
    [NeedLogin]
    public class VipCzMoneyDetailService : XWDbQueryPageService {
        public override void Initialize() {
            base.Initialize();
            Context["obj"] = this.PageParams;
            PagerDataSourceName = "VipCzMoneyDetailDataSource";
            ProcedureName = "Web_QueryVipCzMoneyDetail";
            SummaryFields = "increase, decrease";
            
            
            // The operator id comes from the logged-in UserInfo, not from PageParams, so the page
            // cannot supply a different user to the procedure.
            this.QueryParams["OperatorId"] = UserInfo.UserID;
            this.QueryParams["startdate"] = PageParams["startdate"];
            this.QueryParams["enddate"] = PageParams["enddate"];
            this.QueryParams["vipcardid"] = PageParams["vipcardid"];
            this.PagerDataProcessor = new VipCzMoneyDetailXWDbPagerDataProcessor();
            this.Context["IsStype"] = AppUtils.IsA8Version();
        }
    }



    [Serializable]
    public class VipCzMoneyDetailXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {

        } 

       

    }
}
