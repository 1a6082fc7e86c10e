/*
 * Paged department purchase statistics detail. The constructor fills OperatorID and stypeid from
 * the current user only when the caller left them unset. DoQuery then adds the reporting flag and
 * runs Web_DepartmentCGTJdetailQuery through AppUtilsFunction with those parameters.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Account
{
    [System.Serializable]
    public class DepartBuyDetailDataSource : XWDbPagerDataSource
    {
        public DepartBuyDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams.CheckSetValue("OperatorID", UserInfo.UserID);
            this.queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
        }


        /// <summary>
        ///     得到采购统计详细
        /// </summary>
        /// <returns></returns>
        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // The bool is turned into 1 or 0 and rewritten on every call, so a value from an
            // earlier query does not carry over.
            this.queryParams["IsReporting"]=Convert.ToInt32(this.IsReporting);
            return AppUtilsFunction.ExecuteProcedure("Web_DepartmentCGTJdetailQuery", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // Each name listed here becomes a summary item, along with the n-prefixed counterpart
            // of each amount.
            items.Add("qty");
            items.Add("taxtotal");
            items.Add("ntaxtotal");
            items.Add("total");
            items.Add("ntotal");
            items.Add("nqty");
            items.Add("jlqty");
            items.Add("totaltax");
            items.Add("ntotaltax");
            items.Add("pretotal");
            items.Add("npretotal");
            items.Add("discountge");//整单折扣
            items.Add("ndiscountge");
        }
    }

}
