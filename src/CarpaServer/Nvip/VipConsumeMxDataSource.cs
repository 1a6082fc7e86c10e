/*
 * Pages a member consumption detail query on the user's connection string. It forces the date
 * range and bill types, then hands the parameters to a new VipConsumeMxDataSourceHelper on each
 * query.
 */
namespace CarpaServer.Nvip
{
    using System;
    using CarpaServer;
    using Carpa.XiWa.Script;
    using Carpa.Web;
    using Carpa.Web.Script;

    [Serializable]
    public class VipConsumeMxDataSource : XWDbPagerDataSource
    {
        public VipConsumeMxDataSource(Carpa.Web.Script.IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // Overwrites any startdate, enddate or billtypes the caller passed, so every query
            // runs from AppUtils.CheckSysStartDate to AppUtils.GetCruDate with billtypes empty.
            this.queryParams["startdate"] = AppUtils.CheckSysStartDate();
            this.queryParams["enddate"] = AppUtils.GetCruDate();
            this.queryParams["billtypes"] = "";
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            VipConsumeMxDataSourceHelper helper = new VipConsumeMxDataSourceHelper(dbHelper);
            return helper.DoQuery(this.queryParams);
        }
    }
}
