/*
 * Paged data source for the delivery check list. The constructor fixes OperatorID to the current
 * user and applies the user's StypeID through CheckSetValue. DoQuery runs
 * Web_QueryDeliveryCheckList, and AddSummaryItems lists the quantity and total columns to sum.
 */
using System;
using System.Data;

using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Web;
using CarpaServer;

namespace CarpaServer.Stock
{
    /// <summary>
    /// 库存盘点 DataProcessor
    /// </summary>
    [Serializable]
    public class DeliveryCheckListDataSource : XWDbPagerDataSource
    {
        public DeliveryCheckListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorID"] = CarpaServer.UserInfo.UserID;
            queryParams.CheckSetValue("stypeid", CarpaServer.UserInfo.StypeID);
        }

        /// <summary>
        /// 查询方法
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // showredword defaults to 1 here, unlike the sale detail report, where its default is
            // 0.
            queryParams["showredword"] = queryParams.GetValue<int>("showredword", 1);
            return AppUtilsFunction.ExecuteProcedure("Web_QueryDeliveryCheckList", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
            items.Add("checkqty");
            items.Add("backqty");
            items.Add("wwcqty");
            items.Add("draftbackqty");
        }
    }
}	
