/*
 * Sets up a department account-detail report page that only logged-in users can open. Initialize
 * puts into the page context a paged data source built from the page parameters, the bill type
 * list and the foreign-currency flag.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Resources;
using Carpa.Data;
using Carpa.Web.Script;
using Carpa.IO;
using Carpa.Web;
using Carpa.XiWa.Script;

namespace CarpaServer.Account
{
    #region 摘　　要：部门往来账明细报表
    [NeedLogin]
    public class DepartmentHkDetailService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();

            // The data source gets the raw page parameters and is stored under the key
            // "EmpHkFxDetailDataSource", which the page must use to find it.
            Context["EmpHkFxDetailDataSource"] = new DepartmentHkDetailDataSource(PageParams);
            Context["billTypes"] = AppUtils.GetBillTypeList();
            Context["IsForeignCurrency"] = SysData.IsForeignCurrency;
        }
    }
    #endregion
}
