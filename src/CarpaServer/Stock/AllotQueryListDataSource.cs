/*
 * Wraps the stored procedure Web_QueryPTypeAllot as a paged data source. The constructor copies
 * etypeid, ktypeid and ktypeid1 into keys prefixed with h and records the operator. DoQuery then
 * fixes the sort, query and bill type to defaults before the call. AddSummaryItems names the
 * summed in/out quantity and money columns.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa;
using CarpaServer;

namespace CarpaServer.Stock
{
    [Serializable]
    public class AllotQueryListDataSource : XWDbPagerDataSource
    {

        public AllotQueryListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;

            queryParams["hetypeid"] = queryParams["etypeid"];
            queryParams["hktypeid"] = queryParams["ktypeid"];
            queryParams["hktypeid1"] = queryParams["ktypeid1"];
            queryParams["OperatorID"] = UserInfo.UserID;

            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            queryParams["SortFild"] = "";
            queryParams["SortKind"] = 0;
            queryParams["QueryType"] = 0;
            queryParams["BillType"] = 0;
            queryParams["KtypeIDAll"] = queryParams["gl"];
            // unitconvert keeps a value the caller supplied and otherwise defaults to "3".
            queryParams["unitconvert"] = queryParams.ContainsKey("unitconvert") ? queryParams.GetValue<string>("unitconvert", "3") : "3";


            return AppUtilsFunction.ExecuteProcedure("Web_QueryPTypeAllot", queryParams);

        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("inqty");
            items.Add("outqty");
            items.Add("inmoney");
            items.Add("outmoney");
            items.Add("cjmoney");
        }
    }
}
