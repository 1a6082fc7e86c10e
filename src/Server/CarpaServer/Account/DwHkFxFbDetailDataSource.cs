/*
 * Pages the result of the Web_MoneyBtypeXiangDetail procedure unchanged and sums sum_total and
 * nsum_total in the footer.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer.Linq.Properties;

namespace CarpaServer.Account
{
    [Serializable]
    public class DwHkFxFbDetailDataSource : XWDbPagerDataSource
    {
        public DwHkFxFbDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // szOrderBy is always sent as an empty string, which replaces any caller value, and
            // the operator key here is OperatorID with a capital D.
            queryParams["szOrderBy"] = "";
            queryParams["OperatorID"] = UserInfo.UserID;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt = AppUtilsFunction.ExecuteProcedure("Web_MoneyBtypeXiangDetail", queryParams);

            return dt;
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("sum_total");
            items.Add("nsum_total");
        }
    }
}
