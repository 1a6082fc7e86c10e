/*
 * Lists member stored-value consumption records. The page context gets a paged data source that
 * runs Web_QueryNVipStoredConsumeList with the page parameters, and four total columns are summed.
 */
using System;
using System.Web;
using Carpa.Web;
using Carpa.Web.Script;
using System.Data;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using CarpaServer;

namespace CarpaServer.Nvip
{
    [Carpa.Web.Script.NeedLogin]
    public class NVipStoredConsumeListService : Carpa.Web.Ajax.PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            this.Context["list"] = new NVipStoredConsumeDataSource(PageParams);
        }
    }

    
    [Serializable]
    public class NVipStoredConsumeDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public NVipStoredConsumeDataSource(IHashObject pageParams)
            : base(CarpaServer.UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["operatorid"] = CarpaServer.UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // operatorid is written again before each query, not only in the constructor. The
            // procedure therefore receives UserInfo.UserID as read at query time.
            queryParams["operatorid"] = CarpaServer.UserInfo.UserID;
            return dbHelper.ExecuteProcedure("Web_QueryNVipStoredConsumeList", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("initotal");
            items.Add("stroedtotal");
            items.Add("paytotal");
            items.Add("balancetotal");
        }
    }
}
