/*
 * Pages the result of the Web_QueryDepartmentBTypeLine procedure unchanged, passing the caller's
 * parameters with the operator and Type 2 added, and sums leftmoney and arlimit in the footer.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer.Linq.Properties;

namespace CarpaServer.Account
{
    [Serializable]
    public class DepYfCxDwLineDataSource : XWDbPagerDataSource
    {
        public DepYfCxDwLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["Type"] = 2;
            // usercode and fullname go through CheckSetValue with an empty string, while the list
            // data source assigns them outright.
            queryParams.CheckSetValue("usercode", "");
            queryParams.CheckSetValue("fullname", "");
           
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            DataTable dt = AppUtilsFunction.ExecuteProcedure("Web_QueryDepartmentBTypeLine", queryParams);
            return dt;
        }
        public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
        {
            items.Add("leftmoney");
            items.Add("arlimit");
        }
    }
}
