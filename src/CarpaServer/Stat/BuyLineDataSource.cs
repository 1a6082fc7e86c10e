/*
 * Runs a paged purchase statistics query by copying page values into the chv-prefixed keys that
 * the stored procedure Web_StatTypeBuyLineQuery reads. The constructor takes over the page's hash
 * object and does the renaming. DoQuery hands the whole hash to AppUtilsFunction. AddSummaryItems
 * lists the columns to total, and it adds two more when chkPf is on.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Stat
{
    [Serializable]
    public class BuyLineDataSource : XWDbPagerDataSource
    {
        public BuyLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams now refers to the caller's object, so every assignment below also
            // changes pageParams.
            this.queryParams = pageParams;

            queryParams["chrInputType"] = queryParams["inputType"];
            queryParams["chvStartDate"] = queryParams["startDate"];
            queryParams["chvEndDate"] = queryParams["endDate"];
            // For type G, chvPTypeId comes from typeidIndex and chvBTypeId from btypeid. Any other
            // type takes chvPTypeId from ptypeid and keeps the chvBTypeId value the page already
            // sent.
            if (queryParams["inputType"].ToString() == "G")
            {
                queryParams["chvPTypeId"] = queryParams["typeidIndex"];
                queryParams["chvBTypeId"] = queryParams["btypeid"];
            }
            else
            {
                queryParams["chvPTypeId"] = queryParams["ptypeid"];
                queryParams["chvBTypeId"] = queryParams["chvBTypeId"];
            }
            // GetValue with a default stores an empty string when dealbtypeid is absent, unlike
            // the plain copies around it.
            queryParams["chvDealBTypeId"] = pageParams.GetValue<string>("dealbtypeid", "");
            queryParams["chvETypeId"] = queryParams["etypeid"];
            queryParams["chvKTypeId"] = queryParams["ktypeid"];
            queryParams["chvOrderBy"] = "";
            // The operator is the logged-in user, never a page value.
            queryParams["chvOperatorID"] = UserInfo.UserID;
            queryParams["chvComment"] = queryParams["comment"];
            queryParams["chvZY"] = queryParams["zy"];
            queryParams["chvPF"] = queryParams["chkPf"];
            queryParams["chvDX"] = queryParams["chkDx"];
            queryParams["chvBilltype"] = queryParams["chvBilltype"];
            queryParams["chvDTypeId"] = queryParams["dtypeid"];
            queryParams["chvUserCode"] = "";
            queryParams["chvFullName"] = "";
            queryParams["unitconvert"] = 3;
            queryParams["ptypecategoryid"] = pageParams.GetValue<string>("ptypecategoryid", "");
            // Normalised to an int, with 0 when missing.
            queryParams["showzero"] = queryParams.GetValue<int>("showzero", 0);
           
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Repeated here so that a showzero value changed after construction still reaches the
            // procedure as an int.
            queryParams["showzero"] = queryParams.GetValue<int>("showzero", 0);
            // The entire hash is passed, so the procedure sees every key set in the constructor
            // alongside the original page keys.
            return AppUtilsFunction.ExecuteProcedure("Web_StatTypeBuyLineQuery", queryParams);            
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
            // chkPf counts as on for "1" or for "true" in any letter case. For example, "True"
            // adds pricetotal and advantagetotal, while "0" does not.
            if (queryParams["chkPf"].ToString() == "1" || queryParams["chkPf"].ToString().ToLower() == "true")
            {
                items.Add("pricetotal");
                items.Add("advantagetotal");
            }
            items.Add("nqty");
            items.Add("gift_qty");
        }


    }

    
}
