/*
 * Runs the Gp_QueryDayOrMonthEX23 sale query for a pager. The constructor fixes QueryType to
 * "sale", clears DAY, copies startdate into BEGINDate and adds the current user. DoQuery tries a
 * switched report route first and calls the procedure directly when that route gives nothing.
 */
using System;
using System.Data;

using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

using CarpaServer.Help;
namespace CarpaServer.Sale
{
    [Serializable]
    public class SaleQueryDataSource : XWDbPagerDataSource
    {
        public SaleQueryDataSource(IHashObject pageParams): base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams.CheckSetValue("sortfield", "");
            queryParams.CheckSetValue("sorttype", "");
            queryParams["QueryType"] = "sale";
            queryParams["DAY"] = "";
            queryParams["BEGINDate"] = queryParams["startdate"];
            queryParams["OperatorID"] = UserInfo.UserID;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // bUsed marks that the direct call is needed. The switches are checked in the order
            // S01001, S01002, S01003, and only the first one that is on is executed.
            bool bUsed = false;
            DataTable dt = null;
            try
            {
                if (ReportSwitchHelper.Switch("S01001"))
                    dt = ReportSwitchHelper.Exec("S01001", "Gp_QueryDayOrMonthEX23", queryParams, true);
                else if (ReportSwitchHelper.Switch("S01002"))
                    dt = ReportSwitchHelper.Exec("S01002", "Gp_QueryDayOrMonthEX23", queryParams, true);
                else if (ReportSwitchHelper.Switch("S01003"))
                    dt = ReportSwitchHelper.Exec("S01003", "Gp_QueryDayOrMonthEX23", queryParams, true);
                else
                    bUsed = true;
            }
            catch
            {
                // Any exception from a switch check or from Exec is swallowed here and turns into
                // the direct call.
                bUsed = true;
            }
            // This also covers an Exec that returned null. For example, if S01001 is off and
            // S01002 is on but its Exec throws, the procedure still runs with the same
            // queryParams.
            if (bUsed || null == dt)
                dt = AppUtilsFunction.ExecuteProcedure("Gp_QueryDayOrMonthEX23", queryParams);
            return dt;
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
            items.Add("taxtotal");
            items.Add("nqty");
            items.Add("fzsl");
        }
    }
}
