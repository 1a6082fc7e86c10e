/*
 * Returns a stock in/out summary by running the stored procedure Comm_Wx_StockChangeRep. Before
 * the call, DoQuery normalises the caller's filter parameters and copies them to the names the
 * procedure expects. It also sets fixed paging values. Whether the pager shows column totals
 * depends on the user's stock configuration row.
 */
using System;
using System.Data;
using CarpaERP.Repair;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Repair
{
    [Serializable]
    public class WxFillInOutStockTotalLine : XWDbPagerDataSource
    {
        public WxFillInOutStockTotalLine(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorID"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The sentinel IDs "00000" and "00001" become empty strings here. This has to happen
            // before the copies below, so the sz* parameters get the cleaned values.
            if (queryParams["ptypeid"].ToString() == "00000")
                queryParams["ptypeid"] = "";
            if (queryParams["etypeid"].ToString() == "00001")
                queryParams["etypeid"] = "";
            if (queryParams["ktypeid"].ToString() == "00000")
                queryParams["ktypeid"] = "";

            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);

            // The caller sends lowercase keys, such as startdate and entrycode, which are copied
            // under the names the procedure uses.
            queryParams["BeginDate"] = queryParams["startdate"];

            queryParams["szPtypeId"] = queryParams["ptypeid"];
            queryParams["szKtypeId"] = queryParams["ktypeid"];
            queryParams["szEtypeId"] = queryParams["etypeid"];
            queryParams["szFlag"] = queryParams["strBdSp"];

            // These values are constant on every call, so the procedure is always asked for page 1
            // with 14 rows.
            queryParams["Web"] = 0;
            queryParams["PTypeid"] = "";
            queryParams["PageRows"] = 14;
            queryParams["GoPageFlag"] = 1;
            queryParams["PageNo"] = 1;//当前页数
            queryParams["szPTypeKind"] = "one";


            queryParams["szPEntryCode"] = queryParams["entrycode"];
            queryParams["UserCode"] =queryParams["usercode"];
            queryParams["FullName"] = queryParams["fullname"];

            return AppUtilsFunction.ExecuteProcedure("Comm_Wx_StockChangeRep", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // The sums are added when the user has no configuration row or its showsum is "1". Any
            // other showsum value hides all seventeen totals.
            DataRow drCfg = RepairUtils.GetUserWxStockConfig();
            if (drCfg == null || drCfg["showsum"].ToString() == "1")
            {
                items.Add("sqcqty");
                items.Add("bqcqty");
                items.Add("jjrkqty");
                items.Add("wxdrqty");
                items.Add("zxwxrkqty");
                items.Add("smwxrkqty");
                items.Add("sxfhrkqty");
                items.Add("byqty");
                items.Add("wxdbdrqty");
                items.Add("wxdcqty");
                items.Add("zxwxckqty");
                items.Add("zjghckqty");
                items.Add("wxqjckqty");
                items.Add("smwxckqty");
                items.Add("sxckqty");
                items.Add("bsqty");
                items.Add("wxdbdcqty");
            }
        }
    }
}
