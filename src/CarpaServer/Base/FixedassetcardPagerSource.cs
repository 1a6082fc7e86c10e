/*
 * Runs a paged fixed-asset card search. The constructor turns the caller's page parameters,
 * including per-index checkbox flags, into query values. DoQuery binds those values and the
 * current user's ID to the Web_SearchFixedassetcard procedure. AddSummaryItems names the columns
 * to be totalled.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Base
{
    [Serializable]
    public class FixedassetcardPagerSource : XWDbPagerDataSource
    {
        public FixedassetcardPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;

            // Each filter is stored again under its own key through a typed read, so qty holds an
            // int and the other filters hold strings.
            queryParams["stypeid"] = pageParams.GetValue<string>("stypeid");
            queryParams["dtypeid"] = pageParams.GetValue<string>("dtypeid");
            queryParams["startdate"] = pageParams.GetValue<string>("startdate");
            queryParams["enddate"] = pageParams.GetValue<string>("enddate");
            queryParams["cardids"] = pageParams.GetValue<string>("cardids");
            queryParams["categoryid"] = pageParams.GetValue<string>("categoryid");
            queryParams["qty"] = pageParams.GetValue<int>("qty");
            queryParams["businesstypeid"] = pageParams.GetValue<string>("businesstypeid");

            // Collects the indices 0 to 5 whose assetsstate flag is true into a comma-separated
            // list with a trailing comma; for example, flags 0 and 3 set give "0,3,", and none set
            // leaves an empty string.
            pageParams["assetsstate"] = string.Empty;
            for (int i = 0; i <= 5; i++)
                pageParams["assetsstate"] = pageParams["assetsstate"].ToString() + (pageParams.GetValue<bool>("assetsstate" + i) ? (i + ",") : "");

            // Keeps the index of the first true flag among iscreate0 to iscreate2 as text; if none
            // is true, the last pass leaves an empty string.
            for (int i = 0; i < 3; i++)
            {
                pageParams["isCreate"] = pageParams.GetValue<bool>("iscreate" + i) ? i.ToString() : "";
                if (pageParams["isCreate"].ToString() != "") break;
            }

            // The two built values are read back from pageParams, where the loops above wrote
            // them.
            queryParams["assetsstate"] = pageParams.GetValue<string>("assetsstate");
            queryParams["isCreate"] = pageParams.GetValue<string>("isCreate");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("@stypeid", queryParams["stypeid"]);
            dbHelper.AddParameter("@dtypeid", queryParams["dtypeid"]);
            dbHelper.AddParameter("@startdate", queryParams["startdate"]);
            dbHelper.AddParameter("@enddate", queryParams["enddate"]);
            dbHelper.AddParameter("@cardids", queryParams["cardids"]);
            dbHelper.AddParameter("@categoryid", queryParams["categoryid"]);
            dbHelper.AddParameter("@businesstypeid", queryParams["businesstypeid"]);
            dbHelper.AddParameter("@assetsstate", queryParams["assetsstate"]);
            dbHelper.AddParameter("@isCreate", queryParams["isCreate"]);
            dbHelper.AddParameter("@OperatorID", UserInfo.UserID);

            DataTable dt = dbHelper.ExecuteProcedure("Web_SearchFixedassetcard");

            return dt;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // Six result columns are registered for summary totals.
            items.Add("total");
            items.Add("ftotal");
            items.Add("deptotal");
            items.Add("devalueready");
            items.Add("netvalue");
            items.Add("netsalvage");
        }
    }
}
