/*
 * Paged data source listing POS sale serial records: the constructor fills defaults for twelve
 * filter keys and stamps the operator, DoQuery runs Gp_PosSaleSerialListInfo with that same hash,
 * and the pager totals four columns.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.QP.Pose
{
    [Serializable]
    public class PosSaleSerialMainDataSource : XWDbPagerDataSource
    {
        public PosSaleSerialMainDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            queryParams.CheckSetValue("startdate", "");
            queryParams.CheckSetValue("enddate", "");
            queryParams.CheckSetValue("stypeid", "");
            queryParams.CheckSetValue("ktypeid", "");
            queryParams.CheckSetValue("posbillcode", "");
            queryParams.CheckSetValue("possaletype", "");
            queryParams.CheckSetValue("posbilltype", "");
            queryParams.CheckSetValue("ptypeid", "");
            queryParams.CheckSetValue("ecashtypeid", "");
            queryParams.CheckSetValue("esaletypeid", "");
            queryParams.CheckSetValue("posname", "");
            queryParams.CheckSetValue("vipcode", "");
            // Unlike the CheckSetValue defaults above, the indexer always overwrites OperatorId
            // with the current user ID.
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // Runs through the helper supplied by the pager rather than through AppUtilsFunction
            // as the other data sources here do.
            return dbHelper.ExecuteProcedure("Gp_PosSaleSerialListInfo", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("retailpricetotal");
            items.Add("sum");
            items.Add("discount");
        }
    }
}
