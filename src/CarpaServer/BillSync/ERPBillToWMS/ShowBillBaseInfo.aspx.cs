/*
 * Gives a logged-in page a paged list whose rows come from the Web_QueryWmsBillBaseInfo procedure,
 * with the page parameters passed through unchanged as the procedure's parameters.
 */
using System;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer;
using System.Data.SqlClient;
using System.Data.Common;

namespace CarpaServer.WMS.BillSync
{
    [NeedLogin]
    public class ShowBillBaseInfoService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["list"] = new WMSShowBillBaseInfo(PageParams);
        }
    }

    [Serializable]
    public class WMSShowBillBaseInfo : XWDbPagerDataSource
    {
        public WMSShowBillBaseInfo(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Adds no parameters of its own, so the procedure receives exactly the keys the page
            // sent.
            return dbHelper.ExecuteProcedure("Web_QueryWmsBillBaseInfo", queryParams);
        }
    }
}
