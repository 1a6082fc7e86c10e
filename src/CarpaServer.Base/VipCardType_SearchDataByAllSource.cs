/*
 * Pages VIP card type rows by passing the stored page parameters to
 * VipCardType_SearchDataByAllHelper, which runs the query on the DbHelper the base pager supplies.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Base
{
    [Serializable()]
    public class VipCardType_SearchDataByAllSource:XWDbPagerDataSource
    {
         public VipCardType_SearchDataByAllSource(IHashObject pageParams):
             base(AppUtils.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            VipCardType_SearchDataByAllHelper dPHandler = new VipCardType_SearchDataByAllHelper(dbHelper);
            return dPHandler.DoQuery(queryParams);
        }

    }
}
