/*
 * Serves a paged query over price bills. The "type" page parameter picks either the quote-price or
 * the ask-price stored procedure. The totals of six columns are registered as summary items.
 */
using System;
using System.Web;
using System.Web.Services;
using Carpa.XiWa.Script;
using System.Web.SessionState;
using Carpa.Web.Script.Interactive;
using System.Data;
using System.Data.SqlClient;
using Carpa.Web.Script;
namespace CarpaServer.Vch
{
    [Serializable]
    public class PriceBillQueryHelper : XWDbPagerDataSource
    {
        /// <summary>
        /// Registers these six column names as summary items for the pager.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("Total");
            items.Add("TaxTotal");
            items.Add("NTOTAL");
            items.Add("ntaxtotal");
            items.Add("orderdqty");
        }

        public PriceBillQueryHelper(Carpa.Web.Script.IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // The current user's ID overwrites any OperatorID supplied by the page.
            queryParams["OperatorID"] = UserInfo.UserID;
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {


            // IsReporting is sent to the procedure as 0 or 1.
            this.queryParams["IsReporting"] = Convert.ToInt32(IsReporting);
            string queryType=string.Empty;
            // A missing type becomes an empty string, which falls to the default case.
            var param = queryParams.GetValue<string>("type", "");
            switch (param)
            {
                case "quotepricebill":
                    queryType = "Qp_Web_QuotePriceBillQuery";
                    break;
                // Any type other than "quotepricebill" runs the ask-price procedure.
                default:
                    queryType = "Qp_Web_AskPriceBillQuery"; break;


            }

            return AppUtilsFunction.ExecuteProcedure(queryType, this.queryParams);
        }
    }
    
}
