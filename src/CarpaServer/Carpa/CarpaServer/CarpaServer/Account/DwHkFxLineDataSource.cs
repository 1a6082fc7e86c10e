/*
 * Builds a paged data source whose rows come from the stored procedure Web_QueryMoneyBtypeLine.
 * The constructor adds fixed defaults, the user's ID and a create-date range to the caller's page
 * parameters. AddSummaryItems chooses which result columns get totals.
 */
using System;
using Carpa.Web.Script;
using System.Data;
using Carpa.Utils.Common;
using System.Web.SessionState;
using Carpa.XiWa.Script;
using Carpa.Web.Framework;
using Carpa.Utils.File;
using Carpa.XiWa;
using CarpaServer.Report.Account;
using CarpaServer.Basic;
using Carpa.Data.Sql;
using Carpa.Utils.Compute;

namespace CarpaServer.Account
{
    [Serializable]
    public class DwHkFxLineDataSource : XWDbPagerDataSource
    {
        public DwHkFxLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {                
             // queryParams holds the same object the caller passed in, so the entries written
             // below also show up in the caller's pageParams. BTypeCode, BTypeName and szOrderBy
             // are reset to empty strings, replacing any values the caller supplied.
             queryParams = pageParams;
             queryParams["BTypeCode"] = "";
             queryParams["BTypeName"] = "";
             queryParams["szOrderBy"] = "";
             // ifUnite is sent as the string "1" when UserConfig.BtypeAll is set, and "0"
             // otherwise.
             queryParams["ifUnite"] = UserConfig.BtypeAll ? "1" : "0";
             queryParams["OperatorID"] = UserInfo.UserID;
             // The create-date range copies cstartdate and cenddate as they are at construction,
             // so later changes to those keys are not picked up.
             queryParams["datSCreateDate"] = queryParams["cstartdate"];
             queryParams["datECreateDate"] = queryParams["cenddate"];
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The whole queryParams set, including the defaults added in the constructor, is
            // passed to the procedure.
            return AppUtilsFunction.ExecuteProcedure("Web_QueryMoneyBtypeLine", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("xs");
            items.Add("othertotal");
            items.Add("hk");
            items.Add("preferencemoney");
            items.Add("adar");
            items.Add("ar");
            items.Add("arp");
            items.Add("arlimit");
            items.Add("times");

            // The n-prefixed columns get totals when cid is non-zero or foreign currency is off.
            // For example, with cid missing (read as 0) and foreign currency on, only the nine
            // columns above get totals.
            if (queryParams.GetValue<int>("cid", 0) != 0 || !SysData.IsForeignCurrency)
            {
                items.Add("nxs");
                items.Add("nothertotal");
                items.Add("nhk");
                items.Add("npreferencemoney");
                items.Add("nadar");
                items.Add("nar");
                items.Add("narp");
            }

        }
    }
}
