/*
 * Provides the header and detail grids for invoice registration as paged data sources on the
 * user's connection string. Each constructor keeps the page parameters as queryParams and adds the
 * current user's ID. DoQuery then runs a stored procedure through
 * AppUtilsFunction.ExecuteProcedure with those parameters. AddSummaryItems names the returned
 * columns that the grid totals.
 */
using System;
using System.Web;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using CarpaServer.Utils;//工具类


namespace CarpaServer.Invoice
{
    /// <summary>
    /// 发票登记表头DataSource
    /// </summary>
    [Serializable]
    public class InVoiceXsDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// Flag holds bill-type codes for the procedure: a type of "sale" gives "162,207,405", and
        /// any other type gives "163,404".
        /// </summary>
        public InVoiceXsDataSource(Carpa.Web.Script.IHashObject pageParams) : base(UserInfo.ConnectionString) { queryParams = pageParams; queryParams["OperatorID"] = UserInfo.UserID; queryParams["Flag"] = (queryParams["type"].ToString() == "sale" ? "162,207,405" : "163,404"); }

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // The supplied dbHelper is not used; the query runs through the shared utility with
            // queryParams.
            return AppUtilsFunction.ExecuteProcedure("Web_QuerySaleOrBuyInVoiceBill", queryParams);
        }

        public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
        {
            items.Add("totalqty");
            items.Add("totalmoney");
            items.Add("taxtotalmoney");
            items.Add("taxge");
            items.Add("ntotalmoney");
            items.Add("ntaxtotalmoney");
            items.Add("ntaxge");
        }

    }

    /// <summary>
    /// 发票登记表体DataSource
    /// </summary>
    [Serializable]
    public class InVoiceMxDataSource : XWDbPagerDataSource
    {
        public InVoiceMxDataSource(Carpa.Web.Script.IHashObject pageParams) : base(UserInfo.ConnectionString) { queryParams = pageParams; queryParams["chvOperator"] = UserInfo.UserID; }

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // The procedure is picked in two steps, and the later step overrides the earlier one.
            // An empty ptypeid selects the Hk variant, otherwise the Fp one. A billtype from "400"
            // to "405" switches to the FaPiao pair, again split on ptypeid. For example, billtype
            // "402" with an empty ptypeid runs Web_FaPiaoHKDetail.
            string sCommandText = "Web_XsCgFpTjQueryMxBill";
            if (string.IsNullOrEmpty(queryParams["ptypeid"].ToString())) sCommandText = "Web_XsCgHkQueryMxBill";

            string sBillType = queryParams["billtype"].ToString();

            // The comparison is on exact strings, so a value such as "0400" falls back to the
            // earlier choice.
            if (sBillType == "400" || sBillType == "401" || sBillType == "402" || sBillType == "403" || sBillType == "404" || sBillType == "405")
            {
                sCommandText = "Web_FaPiaoDetail";
                if (string.IsNullOrEmpty(queryParams["ptypeid"].ToString())) sCommandText = "Web_FaPiaoHKDetail";
            }

            return AppUtilsFunction.ExecuteProcedure(sCommandText, queryParams);
        }

        public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
        {
            items.Add("taxtotal");
            items.Add("ntaxtotal");
        }
    }
}
