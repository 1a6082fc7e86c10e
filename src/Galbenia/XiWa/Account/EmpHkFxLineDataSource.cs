/*
 * Queries Web_QueryMoneyEtypeLine with the page's parameters after forcing some of them, and
 * chooses which result columns get totals.
 */
using System;
using CarpaServer;
using System.Data;


using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;

namespace ZalmeZa.Account
{
    [Serializable]
    public class EmpHkFxLineDataSource : XWDbPagerDataSource
    {
        public EmpHkFxLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;

            // These assignments replace any caller values, so the code and name filters are always
            // empty and sorting is always by b.usercode ascending.
            queryParams["ETypeCode"] = "";
            queryParams["ETypeName"] = "";
            queryParams["szOrderBy"] = "";
            queryParams["sortfield"] = "b.usercode";
            queryParams["sorttype"] = "asc";

        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryMoneyEtypeLine", queryParams);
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
           // The second set of eight totals is added only when cid is nonzero or foreign currency
           // is off. With cid missing (read as 0) and foreign currency on, only the first eight
           // columns are summed.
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
