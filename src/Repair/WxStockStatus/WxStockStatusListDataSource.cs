/*
 * Queries repair-related stock status through stored procedure Web_QueryWxStockList and sums only
 * qty. The constructor resets the filters to empty defaults and takes ktypename from the page.
 * DoQuery then maps the page keys onto the procedure's parameter names each time it runs, so
 * filter values set after construction are picked up.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Repair
{
    [Serializable]
    public class WxStockStatusListDataSource : XWDbPagerDataSource
    {
        public WxStockStatusListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["pricetype"] = "0";
            queryParams["showkcinfo"] = "0";
            queryParams["usercode"] = "";
            queryParams["fullname"] = "";
            queryParams["entrycode"] = "";
            queryParams["standard"] = "";
            queryParams["type"] = "";
            queryParams["area"] = "";
            // ToString is called on the incoming value, so pageParams must contain ktypename.
            queryParams["ktypename"] = pageParams["ktypename"].ToString();
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["startdate"] = "";//要求维修单据型号入库预占库存查询界面默认为期初
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The procedure's end point is taken from startdate, which defaults to empty, and
            // Parid and szKtypeId come from typeid and ktypeid.
            queryParams["EndDataPoint"] = queryParams["startdate"];
            queryParams["Parid"] = queryParams["typeid"];
            queryParams["szKtypeId"] = queryParams["ktypeid"];
            // The showkcinfo flag, which defaults to "0", is passed through as IFLENDBorrow.
            queryParams["IFLENDBorrow"] = queryParams["showkcinfo"];
            queryParams["szPeriod"] = "";
            queryParams["szUserCode"] ="";//客户代码要求单据维护界面维修单据型号入库预占库存查询界面客户代码不传值
            queryParams["szFullName"] ="";//客户名称要求单据维护界面维修单据型号入库预占库存查询界面客户名称不传值
            queryParams["szPEntryCode"] = queryParams["entrycode"];
            queryParams["szPStandard"] = queryParams["standard"];
            queryParams["szPType"] = queryParams["type"];
            queryParams["szPArea"] = queryParams["area"];
            // stypeid falls back to the current user's value through CheckSetValue before the
            // procedure runs.
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
            return AppUtilsFunction.ExecuteProcedure("Web_QueryWxStockList", queryParams);
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
        }
    }
}
