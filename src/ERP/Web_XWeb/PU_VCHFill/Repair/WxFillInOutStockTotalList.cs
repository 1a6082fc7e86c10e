/*
 * Feeds a paged list from the stored procedure Comm_Wx_StockChangeRep. The constructor stamps the
 * current user as OperatorID and passes stypeid through CheckSetValue. DoQuery copies the page's
 * filter keys into the names the procedure reads and fixes the remaining inputs. AddSummaryItems
 * adds quantity totals unless the user's repair stock configuration turns them off.
 */
namespace CarpaServer.Repair
{
    using System;
    using System.Data;
    using Carpa.Web.Script;
    using Carpa.XiWa.Script;

    [Serializable]
    public class WxFillInOutStockTotalList : XWDbPagerDataSource
    {
        // Methods
        public WxFillInOutStockTotalList(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The whole queryParams hash goes to the procedure, so these copies sit beside the
            // original lowercase keys.
            queryParams["BeginDate"] = queryParams["startdate"];
            queryParams["szPtypeId"] = queryParams["ptypeid"];
            queryParams["szKtypeId"] = queryParams["ktypeid"];
            queryParams["szEtypeId"] = queryParams["etypeid"];
            queryParams["szFlag"] = "P";
            queryParams["Web"] = 0;

            // These are reset on every query and override anything the page sent under the same
            // keys: blank code and name filters, 14 rows, page 1.
            queryParams["UserCode"] = "";
            queryParams["FullName"] = "";
            queryParams["PTypeid"] = "";
            queryParams["PageRows"] = 14;
            queryParams["GoPageFlag"] = 1;
            queryParams["PageNo"] = 1;
            queryParams["szPTypeKind"] = "Type";
            queryParams["szPEntryCode"] = "";

            // Runs through AppUtilsFunction.ExecuteProcedure rather than the dbHelper passed in.
            return AppUtilsFunction.ExecuteProcedure("Comm_Wx_StockChangeRep", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            DataRow wxSetting = CarpaERP.Repair.RepairUtils.GetUserWxStockConfig();
            // A missing configuration row counts as showing sums; otherwise sums appear only when
            // showsum is "1".
            if (wxSetting == null || wxSetting["showsum"].ToString() == "1")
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
