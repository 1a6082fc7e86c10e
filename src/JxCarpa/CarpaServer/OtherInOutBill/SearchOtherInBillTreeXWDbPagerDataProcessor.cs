/*
 * Paged data sources for other inbound and outbound bills. One processor leaves the joined table
 * unchanged. One source lists bill operations through a stored procedure, using the search text,
 * the bill type and the current user. The detail source runs a detail procedure with a fixed bill
 * type and an optional employee filter, and totals four quantity and amount columns.
 */
using System;
using Carpa.XiWa;
using Carpa.Web.Script;
using System.Web.Services;
using Carpa.XiWa.Script;
using System.Data;
using Newtonsoft.Json;
using Carpa.Web.Security;

namespace CarpaServer.OtherInOutBill
{
    /// <summary>
    /// 查询其他入库单
    /// </summary>
    [Serializable]
    public class SearchOtherInBillTreeXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(DbHelper dbHelper, System.Data.DataTable table)
        {

        }
    }

    [Serializable]
    public class OtherOperationSortList : XWDbPagerDataSource
    {
        public OtherOperationSortList(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams is the caller's object itself, so the writes below also change
            // pageParams.
            queryParams = pageParams;
            queryParams["Serch"] = pageParams.GetValue<string>("Serch");
            queryParams["Serch"] = pageParams.GetValue<string>("Serch");
            queryParams["BillType"] = pageParams.GetValue<string>("BillType");
            // The operator is always the logged-in user, replacing any OperatorId the caller sent.
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbhelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Qp_Web_OtherBillOperation", queryParams);
        }
    }

    /// <summary>
    /// 其他出入库单 详细信息
    /// </summary>
    [Serializable]
    public class OtherInOrOutBillDetailDataSource : XWDbPagerDataSource
    {
        public OtherInOrOutBillDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["BillType"] = "OUTTYPE";
            // A null or empty etypeid is sent as "".
            queryParams["EtypeId"] = string.IsNullOrEmpty(pageParams.GetValue<string>("etypeid")) ? "" : pageParams.GetValue<string>("etypeid");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // IsReporting is read at query time and passed as 1 or 0.
            queryParams["IsReporting"] = Convert.ToInt32(IsReporting);
            return dbHelper.ExecuteProcedure("Web_QueryOtherInOrOutBillDetail", queryParams);
        }

        /// <summary>
        /// These result columns get summary totals.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("inqty");
            items.Add("outqty");
            items.Add("intotal");
            items.Add("outtotal");
        }
    }
}
