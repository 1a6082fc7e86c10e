/*
 * Pages member consumption records by keeping the caller's page parameters and handing them, on
 * each query, to a helper bound to the supplied database helper.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web;
using Carpa.Web.Script;

namespace CarpaServer.Nvip
{
    [Serializable]
    public class VipConsumeDataSource : XWDbPagerDataSource
    {
        public VipConsumeDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // This shares the caller's object, so blanking the sort keys below also changes
            // pageParams.
            queryParams = pageParams;
            queryParams["sortfield"] = "";
            queryParams["sorttype"] = "";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            VipConsumeDataSourceHelper helper = new VipConsumeDataSourceHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }
    }
}
