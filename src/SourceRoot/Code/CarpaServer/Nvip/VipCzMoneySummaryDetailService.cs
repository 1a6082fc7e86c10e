/*
 * Sets up a paged report over the Web_QueryVipCzMoneySummaryDetail procedure. Initialize names the
 * data source, the procedure and the columns to total, then copies the page's filter values into
 * the query parameters. It attaches a pager data processor whose after-join step has no
 * statements, so rows reach the page in the form the procedure returns them.
 */
using System;
using System.Data;
using System.Data.OleDb;
using Carpa.Logging;
using Carpa.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Utils;
using CarpaServer.Vch;
using CarpaServer.Reports;
using CarpaServer.QP.Base.Report;
using CarpaServer.QP.Base;
using Carpa.DataExchange.Excel;

namespace CarpaServer.Nvip
{
    [NeedLogin]
    //客户充值总录明细表
    public class VipCzMoneySummaryDetailService : XWDbQueryPageService
    {
        public override void Initialize()
        {
            base.Initialize();
            this.PagerDataSourceName = "VipCzMoneySummaryDetailDataSource";
            this.ProcedureName = "Web_QueryVipCzMoneySummaryDetail";
            this.SummaryFields = "sumincrease,sumdecrease";
            // The operator is always the logged-in user, whatever the page sends, and onlybill is
            // fixed at 0 instead of being read from the page parameters.
            this.QueryParams["OperatorId"] = UserInfo.UserID;
            this.QueryParams["startdate"] = this.PageParams["startdate"];
            this.QueryParams["enddate"] = this.PageParams["enddate"];
            this.QueryParams["onlybill"] = 0;
            this.QueryParams["vipcardid"] = this.PageParams["vipcardid"];
            this.QueryParams["vipcardtype"] = this.PageParams["vipcardtype"];
            this.QueryParams["vipcardstate"] = this.PageParams["vipcardstate"];
            this.QueryParams["stypeid"] = this.PageParams["stypeid"];
            this.QueryParams["etypeid"] = this.PageParams["etypeid"];
            this.QueryParams["btypeid"] = this.PageParams["btypeid"];
            this.QueryParams["bname"] = this.PageParams["bname"];
            this.QueryParams["btel"] = this.PageParams["btel"];
            this.QueryParams["comment"] = this.PageParams["comment"];
            this.PagerDataProcessor = new VipCzMoneySummaryDetailXWDbPagerDataProcessor();
            this.Context["IsStype"] = AppUtils.IsA8Version();
        }

        

    }

    [Serializable]
    public class VipCzMoneySummaryDetailXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {

        /// <summary>
        /// Overrides the base after-join step with an empty body, so the joined table is passed on
        /// unchanged.
        /// </summary>
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {

          
        }

		
      
        
    }
}
