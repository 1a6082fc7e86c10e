/*
 * Serves a department receipt summary page. Initialize puts a DepartmentHkLineDataSource into the
 * page context under "EmpHkFxLineDataSource", together with the foreign-currency flag. The data
 * source sets blank department code and name filters and a default sort of b.usercode ascending.
 * At query time it adds the current user and calls Web_QueryMoneyDepartmentLine through
 * AppUtilsFunction.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using Carpa.Web.Ajax;
using AppUtil = Carpa.Web.UI.PageUtil;
using Carpa.Web.Script;


using Carpa.Web.WebControls;
using CarpaServer;
using Carpa.XiWa.Script;

namespace CarpaServer.Account
{
    [NeedLogin]
    public class DepartmentHkLineService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();

            Context["EmpHkFxLineDataSource"] = new DepartmentHkLineDataSource(PageParams);
            Context["IsForeignCurrency"] = SysData.IsForeignCurrency;
        }


    }

    [Serializable]
    public class DepartmentHkLineDataSource :Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public DepartmentHkLineDataSource(IHashObject pageParams)
            : base(CarpaServer.UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // These assignments overwrite any values the page sent under the same keys. Each new
            // source therefore starts with empty department filters and sorts by b.usercode
            // ascending.
            this.queryParams["DTypeCode"] = "";
            this.queryParams["DTypeName"] = "";
            this.queryParams["szOrderBy"] = "";
            this.queryParams["sortfield"] = "b.usercode";
            this.queryParams["sorttype"] = "asc";

        }

        override protected DataTable DoQuery(DbHelper dbHelper)
        {
            // The operator is set in DoQuery rather than the constructor, so each query uses the
            // user logged in when it runs.
            this.queryParams["operatorid"] = UserInfo.UserID;
            return AppUtilsFunction.ExecuteProcedure("Web_QueryMoneyDepartmentLine", this.queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("xs");
            items.Add("othertotal");
            items.Add("preferencemoney");
            items.Add("hk");
            items.Add("adar");
            items.Add("ar");
            items.Add("xjhk");
            items.Add("yhhk");

            // Same rule as the detail page: the n-prefixed totals are added only when a nonzero
            // cid is given or foreign currency is off.
            if (queryParams.GetValue<int>("cid", 0) != 0 || !SysData.IsForeignCurrency)
            {
                items.Add("nxs");
                items.Add("nothertotal");
                items.Add("npreferencemoney");
                items.Add("nhk");
                items.Add("nadar");
                items.Add("nar");
                items.Add("nxjhk");
                items.Add("nyhhk");
            }
        }
    }
}
