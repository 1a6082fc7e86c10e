/*
 * Pages buy records through the Gp_QueryDayOrMonthEX23 procedure. The constructor adopts the
 * caller's parameter object and adds sort defaults and fixed keys, and DoQuery passes the whole
 * object to the procedure. qty, total and taxtotal are registered as summary items.
 */
using System;

using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

using CarpaServer.Common;


namespace CarpaServer.Buy
{
    #region BuyQueryDataSource
    [Serializable]
    public class BuyQueryDataSource : XWDbPagerDataSource
    {
        public BuyQueryDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The caller's object is used itself rather than a copy, so every key set below is
            // also visible through pageParams.
            queryParams = pageParams;
            queryParams.CheckSetValue("sortfield", string.Empty);
            queryParams.CheckSetValue("sorttype", string.Empty);
            queryParams["QueryType"] = "buy";
            queryParams["DAY"] = "";
            // BEGINDate takes whatever startdate holds at construction time.
            queryParams["BEGINDate"] = queryParams["startdate"];
            queryParams["OperatorID"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Gp_QueryDayOrMonthEX23", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
            items.Add("taxtotal");
        }
    }
    #endregion
}
