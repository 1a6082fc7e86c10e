/*
 * Pages car wash records through the QP_Web_carWash procedure, passing all page parameters plus
 * the current user's ID, and totals TotalMoney and TotalInMoney.
 */
using System;
using System.Data;

using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Repair
{
    [Serializable]
    public class carWashBaseSource : XWDbPagerDataSource
    {
        public carWashBaseSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;

            // Each optional sort and filter key goes through CheckSetValue with an empty default
            // before the procedure receives the whole collection.
            queryParams.CheckSetValue("sortfild", "");
            queryParams.CheckSetValue("sorttype", "");
            queryParams.CheckSetValue("etypeid", "");
            queryParams.CheckSetValue("ratypeid", "");
            queryParams.CheckSetValue("btypeid", "");
            queryParams.CheckSetValue("dtypeid", "");
            queryParams.CheckSetValue("stypeid", "");

            // Assigned after the defaults, replacing any OperatorID the caller sent in the shared
            // collection.
            queryParams["OperatorID"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("QP_Web_carWash", queryParams);
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("TotalMoney");
            items.Add("TotalInMoney");
        }//AddSummaryItems
    }
}
