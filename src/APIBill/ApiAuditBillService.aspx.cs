/*
 * Builds the paged data source for the API audit bill list. The constructor keeps the caller's
 * page-parameter hash as queryParams, so its additions also land in the caller's hash. It adds the
 * current user as OperatorId and flattens the integer "billstate" array into a comma-separated
 * BillState string. DoQuery passes the whole hash to the Web_ApiAuditBillList procedure.
 */
using System;
using System.Data;
using Carpa.Logging;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Web.Ajax;
using Carpa;
using Carpa.Web.WebControls;
using AjaxPro;
using Carpa.Web.WebAPI;
using Carpa.Web.Security;
using Carpa.Web.UI;
using System.Web.Security;

namespace CarpaServer.APIBill
{
    [Serializable]
    public class ApiAuditBillDataSourse : XWDbPagerDataSource
    {
        public ApiAuditBillDataSourse(IHashObject pageParams): base(CarpaServer.UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["OperatorId"] = UserInfo.UserID;
            Array arr = pageParams.GetValue<Array>("billstate");
            string state = "";
            // Each state is appended with a trailing comma, for example [1, 3, 5] gives "1,3,5,".
            foreach (int arrstate in arr)
            {
               state += arrstate.ToString() + @",";
            }
            // This cuts the last comma, so "1,3,5," becomes "1,3,5". An empty array skips the cut
            // and leaves BillState as an empty string.
            if (state.Length > 0)
                state = state.Substring(0,state.Length-1);
            this.queryParams["BillState"] = state;

        }
        override protected DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable localDs = dbHelper.ExecuteProcedure("Web_ApiAuditBillList", this.queryParams);
            return localDs;
        }
       
    }
}
