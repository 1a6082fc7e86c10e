/*
 * Runs the stored procedure gp_qrWl_NewQC as a paged query: the constructor sets defaults on the
 * caller's parameter object, DoQuery passes that object to the procedure, and the summary row
 * totals four of its result columns.
 */
using System;
using System.Data;
using System.Web;
using CarpaServer.Base;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Service
{
    [Serializable]
    public class ArApListPagerSource : XWDbPagerDataSource
    {
        public ArApListPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams.CheckSetValue("parid", "00000");
            // szPeriod and OperatorID are overwritten on every construction, whereas parid and
            // stypeid go through CheckSetValue with the defaults "00000" and the user's StypeID.
            queryParams["szPeriod"] = "00";
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("gp_qrWl_NewQC", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("artotalend");
            items.Add("aptotalend");
            items.Add("ystotalend");
            items.Add("yftotalend");
        }
    }
}
