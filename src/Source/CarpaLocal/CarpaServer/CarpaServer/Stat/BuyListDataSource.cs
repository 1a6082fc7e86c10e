/*
 * Runs the buy list statistics query for a pager. The constructor copies the caller's page fields
 * into the chv-prefixed names that Web_StatTypeBuyListQuery reads. DoQuery first tries the
 * ReportSwitchHelper route and otherwise calls the procedure directly. AddSummaryItems chooses the
 * totalled columns and adds the price and advantage totals only when chkPf is on.
 */
using System;
using System.Data;
using Enyim.Caching.Configuration;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Help;

namespace CarpaServer.Stat
{
    [Serializable]
    public class BuyListDataSource : XWDbPagerDataSource
    {
        public BuyListDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            // queryParams becomes the caller's own object, not a copy, so every key added below
            // also shows up in pageParams.
            queryParams = pageParams;
            queryParams["chrInputType"] = queryParams["inputType"];
            queryParams["chvStartDate"] = queryParams["startDate"];
            queryParams["chvEndDate"] = queryParams["endDate"];
            queryParams["chvPTypeId"] = queryParams["ptypeid"];
            queryParams["chvBTypeId"] = queryParams["btypeid"];
            queryParams["chvETypeId"] = queryParams["etypeid"];
            queryParams["chvKTypeId"] = queryParams["ktypeid"];
            queryParams["chvOperatorID"] = UserInfo.UserID;
            queryParams["chvComment"] = queryParams["comment"];
            queryParams["chvZY"] = queryParams["zy"];
            // chkPf is read as a bool and sent as the string "1" or "0", while chkDx on the next
            // line is passed through unchanged.
            queryParams["chvPF"] = queryParams.GetValue<bool>("chkPf") ? "1" : "0";
            queryParams["chvDX"] = queryParams["chkDx"];
            queryParams["chvBilltype"] = queryParams["billType"];
            queryParams["chvDTypeId"] = queryParams["dtypeid"];
            queryParams["unitconvert"] = 3;
            queryParams["showzero"] = queryParams.GetValue<int>("showzero");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // dealbtypeid is mapped here rather than in the constructor, so a value set on
            // queryParams after construction still reaches the procedure.
            queryParams["chvDealBTypeId"] = queryParams["dealbtypeid"];
            queryParams["showzero"] = queryParams.GetValue<int>("showzero");
            bool invalid = false;
            DataTable tb = null;
            try
            {
                string inputType = queryParams.GetValue<string>("chrInputType");
                // Input type G selects switch B02001; any other value, including null, selects
                // B02002.
                string switchId = (inputType == "G") ? "B02001" : "B02002";
                // A switch that is off, an exception from either helper call, or a null table all
                // lead to the direct ExecuteProcedure call below, with the same parameters.
                if (ReportSwitchHelper.Switch(switchId))
                    tb = ReportSwitchHelper.Exec(switchId, "Web_StatTypeBuyListQuery", queryParams, true);
                else
                    invalid = true;
            }
            catch
            {
                invalid = true;
            }

            if (invalid || (tb == null))
                return AppUtilsFunction.ExecuteProcedure("Web_StatTypeBuyListQuery", queryParams);
            else
                return tb;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("sum_qty");
            items.Add("sum_total");
            items.Add("sum_taxtotal");
            items.Add("taxge");
            items.Add("sum_pretotal");
            items.Add("discountge");
            items.Add("zeropriceqty");
            // chkPf is compared as text because the constructor leaves it in its original form;
            // either "1" or "true" in any letter case turns the extra totals on.
            if( queryParams["chkPf"].ToString() == "1" ||
                queryParams["chkPf"].ToString().ToLower() == "true")
            {
                items.Add("pricetotal");
                items.Add("advantagetotal");
            }
            items.Add("gift_qty");
            items.Add("nqty");

        }
    }
}
