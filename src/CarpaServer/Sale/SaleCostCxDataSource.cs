/*
 * Serves a paged sales cost listing. The constructor writes fixed and user-based values into the
 * page parameters, and DoQuery passes them to the Web_SaleCostList procedure. AddSummaryItems
 * names the seven columns to be summed.
 */
using System;
using System.Data;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Sale
{
    [Serializable]
    public class SaleCostCxDataSource : XWDbPagerDataSource
    {
        public SaleCostCxDataSource(IHashObject pageParams) :
            base(UserInfo.ConnectionString)
        {
            // queryParams refers to the same object as pageParams, so the values set below also
            // change the caller's parameters.
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["RepMode"] = "1";
            queryParams["BillNumberId"] = 0;
            // The caller's dx value is passed on under the name chvDX.
            queryParams["chvDX"] = queryParams["dx"];
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_SaleCostList", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("totalqty");
            items.Add("zqtotalmoney");
            items.Add("xstotal");
            items.Add("taxtotal");
            items.Add("costtotal");
            items.Add("maoli");
            items.Add("sharefee");
        }
    }
}
