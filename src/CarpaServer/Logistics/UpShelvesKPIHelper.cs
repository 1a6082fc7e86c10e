/*
 * Feeds a paged grid with rows from the stored procedure Web_QueryUpShelvesKPI, filtered by the
 * caller's page parameters and the logged-in user. The constructor keeps those parameters, DoQuery
 * turns them into procedure parameters, and AddSummaryItems asks for a total of the qty column.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Utils;
using System.Web;

namespace CarpaServer.Logistics
{
    #region 上架指标从业务类型中获取数据的数据源
    [Serializable]
    public class UpShelvesKPIServiceDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// Connects through the current user's connection string; the page parameters are kept for
        /// DoQuery to read when the pager runs.
        /// </summary>
        public UpShelvesKPIServiceDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("@OperatorId", UserInfo.UserID);
            dbHelper.AddParameter("@STypeId", queryParams.GetValue<string>("stypeid", string.Empty));
            // The two dates are read with no fallback value given, while each text filter falls
            // back to an empty string when missing.
            dbHelper.AddParameter("@StartDate", queryParams.GetValue<DateTime>("startdate"));
            dbHelper.AddParameter("@EndDate", queryParams.GetValue<DateTime>("enddate"));
            dbHelper.AddParameter("@BillType", queryParams.GetValue<string>("billtype", string.Empty));
            dbHelper.AddParameter("@ETYPEID", queryParams.GetValue<string>("etypeid", string.Empty));
            dbHelper.AddParameter("@DTYPEID", queryParams.GetValue<string>("dtypeid", string.Empty));
            dbHelper.AddParameter("@KTYPEID", queryParams.GetValue<string>("ktypeid", string.Empty));
            dbHelper.AddParameter("@parid", queryParams.GetValue<string>("parid", string.Empty));

            return dbHelper.ExecuteProcedure("Web_QueryUpShelvesKPI");
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
        }
    }
    #endregion
}
