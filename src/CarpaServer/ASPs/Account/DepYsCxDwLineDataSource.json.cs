/*
 * Feeds a paged grid from the Web_QueryDepartmentBTypeLine procedure, passing the request
 * parameters with only operator and type values added, and totals the leftmoney and arlimit
 * columns.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Account
{
    [Serializable]
    public class DepYsCxDwLineDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public DepYsCxDwLineDataSource(Carpa.Web.Script.IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;

            this.queryParams["OperatorId"] = UserInfo.UserID;
            // Type is fixed to 1 on every request, while usercode and fullname go through
            // CheckSetValue with an empty string instead of a plain assignment.
            this.queryParams["Type"] = 1;
            this.queryParams.CheckSetValue("usercode", "");
            this.queryParams.CheckSetValue("fullname", "");
        }
        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            DataTable table = AppUtilsFunction.ExecuteProcedure("Web_QueryDepartmentBTypeLine", this.queryParams);
            return table;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("leftmoney");
            items.Add("arlimit");
        }
    }
}
