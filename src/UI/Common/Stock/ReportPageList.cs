/*
 * Builds the paged multi-warehouse stock status list, clearing the text filters and keeping
 * ktypename when constructed, then filling the operator, PTypeID and defaults on each query.
 * Gp_QueryMultiStockList is run through ReportSwitchHelper when switch K03003 is on. If the switch
 * is off, the call throws or the result is null, the same procedure runs directly with the same
 * hash.
 */
using System;
using Carpa.XiWa;
using System.Data;
using Carpa.Web;
using Carpa.XiWa.Script;
using CarpaServer.Stock;
using Carpa.Web.Script;
using Carpa.XiWa.DataEnv;
using CarpaServer.Help;
using Carpa.XiWa.Common;
namespace CarpaServer.Stock
{
    /// <summary>
    /// 库存报表分页列表
    /// </summary>
    [Serializable]
    public class MultiStockStatusListDataSource : XWDbPagerDataSource
    {
        public MultiStockStatusListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // These filter keys are blanked on every construction, so any values the caller passed
            // for them are dropped.
            queryParams["usercode"] = "";
            queryParams["fullname"] = "";
            queryParams["entrycode"] = "";
            queryParams["standard"] = "";
            queryParams["type"] = "";
            queryParams["area"] = "";
            // ktypename must be present, because a null entry makes ToString throw.
            queryParams["ktypename"] = pageParams["ktypename"].ToString();

            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
        }


        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // This is set per query, so each page fetch carries the current UserID.
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams.CheckSetValue("startdate", "");
            queryParams["PTypeID"] = queryParams["typeid"];
            queryParams["showstockstop"] = queryParams.GetValue<Int32>("showstockstop", 0);
            queryParams["ptypecategoryid"] = queryParams.GetValue<String>("ptypecategoryid", "");

            // The flag records that the direct procedure must be used, either because the switch
            // is off or because Exec threw.
            bool exception=false;
            DataTable dtnew = null;
            try
            {
                if (CarpaServer.Help.ReportSwitchHelper.Switch("K03003"))
                    dtnew = CarpaServer.Help.ReportSwitchHelper.Exec("K03003", "Gp_QueryMultiStockList", queryParams, false);
                else
                    exception = true;
            }
            catch
            {
                exception = true;
            }
            // For example, if the switch is on and Exec returns null, the flag stays false but
            // dtnew is null, so the direct call still runs.
            if(exception || dtnew==null)
                return AppUtilsFunction.ExecuteProcedure("Gp_QueryMultiStockList", queryParams);
            else
                return dtnew;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // These five columns are registered for the summary row.
            items.Add("qty");
            items.Add("borrowqty");
            items.Add("lendqty");
            items.Add("sjczqty");
            items.Add("total");
        }
    }
}
