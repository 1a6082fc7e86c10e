/*
 * Runs a paged query by stored procedure, building its parameters from the caller's page
 * parameters plus the current user's identity and a date range from month start to the current
 * date.
 */
using Carpa.Data.Config;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Vch
{
    [System.Serializable]
    public class ResetAlertDataSource : XWDbPagerDataSource
    {
        public ResetAlertDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // A missing or empty stypeid falls back to the logged-in user's StypeID.
            queryParams["stypeid"] = (string.IsNullOrEmpty(queryParams.GetValue<string>("stypeid"))) ? UserInfo.StypeID : queryParams.GetValue<string>("stypeid");
            queryParams["OperatorID"] = UserInfo.UserID;
            // These dates replace any startdate or enddate the caller passed.
            queryParams["startdate"] = SysData.MothFirstDay;
            queryParams["enddate"] = AppUtils.GetCruDate();
        }

        /// <summary>
        /// Note:存储过程的返回字段、顺序要与页面绑定的字段和顺序一致
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryOrderResetALert", this.queryParams);
        }

        /// <summary>
        /// Left empty, so no summary items are added.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
        }
    }
}
