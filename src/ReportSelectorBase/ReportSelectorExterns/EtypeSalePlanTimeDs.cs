/*
 * Feeds a pager with rows from the Web_SalePlanTimeSelector procedure. It uses the page parameters
 * plus the current user ID and a fixed flag, which the constructor adds.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.ReportSelectorBase
{
    [Serializable]
    public class EtypeSalePlanTimeDs : XWDbPagerDataSource
    {
        public EtypeSalePlanTimeDs(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The caller's parameter object is kept and changed in place, so the added operatorid
            // and flag entries also show up there.
            this.queryParams = pageParams;
            this.queryParams["operatorid"] = UserInfo.UserID;
            this.queryParams["flag"] = 1;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Arguments go by position, so this order must match the procedure's parameters.
            return dbHelper.ExecuteProcedure("Web_SalePlanTimeSelector", new object[]
				{
					this.queryParams["saleplanid"],
					this.queryParams["filter"],
					this.queryParams["operatorid"],
					this.queryParams["flag"]
				});
        }
    }
}
