/*
 * Serves check-item detail rows to a pager: the constructor keeps the page parameters as
 * queryParams, and each DoQuery passes them to the Web_QueryAcCheckItmes_Mx procedure through
 * AppUtilsFunction and returns the resulting table as is.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Account
{
    [Serializable]
    public class AcCheckItemsDetailDataSource : XWDbPagerDataSource
    {
        public AcCheckItemsDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt = AppUtilsFunction.ExecuteProcedure("Web_QueryAcCheckItmes_Mx", queryParams);
            return dt;
        }

    }
}
