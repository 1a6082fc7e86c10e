/*
 * Defines two paged data sources for repair-module queries. Each constructor takes the page's
 * parameter hash, stamps the current user into it and fills defaults. DoQuery then runs a stored
 * procedure with that same hash. The paging base class receives the rows, and AddSummaryItems
 * names the columns it totals. The first class also renames caller keys into the procedure's
 * parameter names just before each query.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Data;
using Carpa;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.Web.WebMethod;
using Carpa.Web.Framework;
using Carpa.Web.Index;

namespace CarpaServer.Repair
{
    [Serializable]
    public class WxStockStatusLineDataSource : XWDbPagerDataSource
    {
        public WxStockStatusLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The caller's hash is kept, not copied, so every key set here and in DoQuery is also
            // visible to whoever passed pageParams in.
            this.queryParams = pageParams;
            // Sorting is pinned to an empty sort type on usercode, and zero-quantity rows are
            // always requested, whatever the page sent.
            this.queryParams["sorttype"] = "";
            this.queryParams["sortfield"] = "usercode";
            this.queryParams["showzeroqty"] = "1";
            this.queryParams["ktypename"] = this.queryParams["ktypename"].ToString();
            this.queryParams["OperatorID"] = UserInfo.UserID; 
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            // DoQuery copies each page-side key into the name the procedure expects, so it runs on
            // every query; the as-of point comes from startdate, and szPeriod is always sent
            // empty.
            this.queryParams["EndDataPoint"] = this.queryParams["startdate"];
            this.queryParams["Parid"] = this.queryParams["typeid"];
            this.queryParams["szKtypeId"] = this.queryParams["ktypeid"];
            this.queryParams["szPeriod"] = "";
            this.queryParams["Sort"] = this.queryParams["sorttype"];
            this.queryParams["ShowZero"] = this.queryParams["showzeroqty"];
            this.queryParams["IfLendBorrow"] = this.queryParams["showptypeinfo"];
            this.queryParams["szPEntryCode"] = this.queryParams["entrycode"];
            this.queryParams["szPStandard"] = this.queryParams["standard"];
            this.queryParams["szPType"] = this.queryParams["type"];
            this.queryParams["szPArea"] = this.queryParams["area"];
            this.queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
            return AppUtilsFunction.ExecuteProcedure("Web_QueryWxStockLine", this.queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // Only the qty column gets a summary total.
            items.Add("qty");
        }
    }
    [Serializable]
    public class SxDzCxDataSource : XWDbPagerDataSource
    {
        public SxDzCxDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["OperatorID"] = UserInfo.UserID;
            
            // Missing customer and third-type ids default to "00000", and a missing staff id
            // defaults to the user's PublicManEty.
            AppUtils.setDefaultValue(this.queryParams, "btypeid", "00000");
            AppUtils.setDefaultValue(this.queryParams, "etypeid", UserInfo.PublicManEty);
            AppUtils.setDefaultValue(this.queryParams, "dtypeid", "00000");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QuerySxDzData", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // Seven columns are totalled, and each name must match a column returned by
            // Web_QuerySxDzData.
            items.Add("totalqty");
            items.Add("totalmoney");
            items.Add("preferencemoney");
            items.Add("completegoodqty");
            items.Add("completetotal");
            items.Add("nocompletegoodqty");
            items.Add("nocompleteTotal");
        }
    }
}
