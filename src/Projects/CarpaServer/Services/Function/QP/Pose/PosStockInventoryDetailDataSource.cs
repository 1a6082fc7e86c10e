/*
 * Paged data source for POS stock inventory detail: the constructor defaults eight filter keys and
 * sets the operator, DoQuery calls Gp_PosStockInventoryDetailInfo via AppUtilsFunction, and qty
 * and sum are totaled.
 */
using System;
using System.Web;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.QP.Pose
{
    [Serializable]
    public class PosStockInventoryDetailDataSource : XWDbPagerDataSource
    {
        public PosStockInventoryDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            queryParams.CheckSetValue("startdate", "");
            queryParams.CheckSetValue("enddate", "");

            queryParams.CheckSetValue("ktypeid", "");
            queryParams.CheckSetValue("etypeid", "");

            queryParams.CheckSetValue("pdnumber", "");
            queryParams.CheckSetValue("ptypeid", "");

            queryParams.CheckSetValue("posbilltype", "");

            // checkcode defaults to the number 0, not to an empty string like the other filters.
            queryParams.CheckSetValue("checkcode", 0);


            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The pager's dbHelper argument is not used; the procedure runs through
            // AppUtilsFunction with queryParams.
            return AppUtilsFunction.ExecuteProcedure("Gp_PosStockInventoryDetailInfo", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("sum");
        }
    }
}
