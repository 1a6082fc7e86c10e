/*
 * Pages the result of the Web_QueryDepartmentBTypeList procedure unchanged after fixing most of
 * its parameters, and sums leftmoney and arlimit in the footer.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer.Linq.Properties;

namespace CarpaServer.Account
{
    [Serializable]
    public class DepYsCxDwListDataSource : XWDbPagerDataSource
    {
        public DepYsCxDwListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // When AccountUtils.CheckBtypeAll() returns 0, the query is limited to
            // UserInfo.PublicManBty; any other result passes "00000" instead.
            if (AccountUtils.CheckBtypeAll() == 0)
                queryParams["btypeid"] = UserInfo.PublicManBty;
            else
                queryParams["btypeid"] = "00000";
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["Type"] = 1;
            // These four are assigned outright, so any usercode, fullname, timepoint or showzero
            // the caller put in pageParams is replaced.
            queryParams["usercode"] = "";
            queryParams["fullname"] = "";
            queryParams["timepoint"] = "";
            queryParams["showzero"] = "0";
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            DataTable dt = AppUtilsFunction.ExecuteProcedure("Web_QueryDepartmentBTypeList", queryParams);
            return dt;
        }
        public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
        {
            items.Add("leftmoney");
            items.Add("arlimit");       
        }
    }
}
