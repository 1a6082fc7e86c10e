/*
 * Pages load-bill index rows from the Web_LoadBillIndex procedure, starting from the caller's
 * parameters but resetting the date range and the id and billcode filters.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Common
{
    /// <summary>
    /// 装车单表格源
    /// </summary>
    [Serializable]
    public class FillLoadBillDs : XWDbPagerDataSource
    {
        public FillLoadBillDs(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorID"] = UserInfo.UserID;
            // Start and end are both set from AppUtils.GetCruDate, replacing any range the caller
            // sent.
            queryParams["startDate"] = AppUtils.GetCruDate();
            queryParams["endDate"] = AppUtils.GetCruDate();
            // Empty strings replace any id or billcode filter the caller passed.
            queryParams["etypeid"] = "";
            queryParams["dealbtypeid"] = "";
            queryParams["btypeid"] = "";
            queryParams["dtypeid"] = "";
            queryParams["billcode"] = "";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_LoadBillIndex", queryParams);
        }
    }
}
