/*
 * Backs the product sale detail report page. Initialize stores a paged data processor in Context
 * and sets one visibility flag per report column. All columns are shown when ShowBillType is "0";
 * otherwise the operator's saleOrder authority decides, and the cost, profit, post time and
 * reconciliation columns are hidden for drafts. The processor's constructor fills default query
 * parameters, DoQuery adds chrFlag and runs Web_QueryNorratro_PtypeSaleDetail, and AddSummaryItems
 * leaves out the cost and profit sums for drafts so the totals match the hidden columns.
 */
using System;
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using Carpa;
using Carpa.Web;
using System.Data;

using CarpaServer;
using CarpaServer.Service;

namespace CarpaServer.Norratro
{
    [Carpa.Web.Script.NeedLogin]
    public class Norratro_PtypeSaleDetailService : PageService
    {
        /// <summary>
        /// 默认加载方法
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            Context["Norratro_PtypeSaleDetailDataSource"] = new Norratro_PtypeSaleDetailXWDbPagerDataProcessor(PageParams);
            // These two defaults stay true only on the ShowBillType "0" path; the other path
            // overwrites them from the authority checks.
            Context["showposttime"] = true;
            Context["showdzflag"] = true;
            if (PageParams.GetValue<string>("ShowBillType") == "0")
            {
                // The chained assignment sets all thirteen flags to true, and sharefeeVisible is
                // set on its own line.
                Context["sum_qtyVisible"] = Context["priceVisible"] = Context["sum_totalVisible"] = Context["sum_taxTotalVisible"] = Context["taxgeVisible"] = Context["costpriceVisible"]
                 = Context["sum_costTotalVisible"] = Context["pricetotalVisible"] = Context["advantagetotalVisible"] = Context["sum_maoliVisible"] = Context["saletotalVisible"] = Context["discountVisible"]
                 = Context["sum_maoliluVisible"] = true;
                Context["sharefeeVisible"] = true;

            }
            else
            {
                // Each flag asks about the operator's rights on the saleOrder bill. Some keys
                // differ from the flag names, e.g. sum_maoliVisible checks "maoli" and showdzflag
                // checks "reconciliation".
                OperatorBillAuthority billAuthority = new OperatorBillAuthority(UserInfo.UserID, "saleOrder");
                Context["sum_qtyVisible"] = billAuthority.CanShow("sum_qty");
                Context["priceVisible"] = billAuthority.CanShow("price");
                Context["sum_totalVisible"] = billAuthority.CanShow("sum_total");
                Context["sum_taxTotalVisible"] = billAuthority.CanShow("sum_taxTotal");
                Context["taxgeVisible"] = billAuthority.CanShow("taxge");
                Context["costpriceVisible"] = billAuthority.CanShow("costprice");
                Context["sum_costTotalVisible"] = billAuthority.CanShow("sum_costTotal");
                Context["pricetotalVisible"] = billAuthority.CanShow("pricetotal");
                Context["advantagetotalVisible"] = billAuthority.CanShow("advantagetotal");
                Context["sum_maoliVisible"] = billAuthority.CanShow("maoli");
                Context["sum_maoliluVisible"] = billAuthority.CanShow("maolilu");
                Context["saletotalVisible"] = billAuthority.CanShow("saletotal");
                Context["discountVisible"] = billAuthority.CanShow("discount");
                Context["sharefeeVisible"] = billAuthority.CanShow("sharefee");
                Context["showposttime"] = billAuthority.CanShow("posttime");
                Context["showdzflag"] = billAuthority.CanShow("reconciliation");

                //草稿商品销售明细不显示这些列
                if (PageParams.GetValue<string>("Dreaft", "0") == "1")
                {
                    Context["showposttime"] = false;
                    Context["costpriceVisible"] = false;
                    Context["sum_costTotalVisible"] = false;
                    Context["sharefeeVisible"] = false;
                    Context["sum_maoliVisible"] = false;
                    Context["sum_maoliluVisible"] = false;
                    Context["showdzflag"] = false;
                }
            }
        }
    }

    /// <summary>
    /// 销售明细表 DataProcessor
    /// </summary>
    [Serializable]
    public class Norratro_PtypeSaleDetailXWDbPagerDataProcessor : XWDbPagerDataSource
    {
        /// <summary>
        /// 销售明细表 DataProcessor
        /// </summary>
        public Norratro_PtypeSaleDetailXWDbPagerDataProcessor(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The page's parameter object itself becomes the query parameters, so the defaults
            // below are written into it.
            queryParams = pageParams;
            //单品流水帐参数
            queryParams["sortfield"] = "";
            queryParams["checkCode"] = "";
            queryParams["checkName"] = "";
            // priceMode keeps a value sent by the page and defaults to "0" only when the key is
            // missing.
            if (!queryParams.ContainsKey("priceMode"))
            {
                queryParams["priceMode"] = "0";
            }
            queryParams["atypeid"] = "";
            queryParams.CheckSetValue("ptypeid", "");
            queryParams.CheckSetValue("btypeid", "00000"); //往来单位类型
            queryParams.CheckSetValue("dealbtypeid", "");
            queryParams.CheckSetValue("etypeid", "00001");
            queryParams.CheckSetValue("etypeid1", "00001");
            queryParams.CheckSetValue("dtypeid", "00000");
            queryParams.CheckSetValue("parid", "");
            queryParams.CheckSetValue("atypeid", "");
            // Paging starts at page 1, with the page size taken from the user's row count setting.
            queryParams["intPageNo"] = "1";
            queryParams["intPageSize"] = UserInfo.UserDeRowCount;
            queryParams["chvOperatorID"] = UserInfo.UserID;
            queryParams["PageNo"] = 1;
            queryParams["explain"] = queryParams.GetValue<string>("explain", "");
            queryParams["comment"] = queryParams.GetValue<string>("comment", "");
            queryParams["ptypeproperty"] = 0;
            queryParams["Stypeid"] = "";
            // chkRed mirrors showredword and defaults to 0; billType defaults to 11 when the page
            // sends none.
            queryParams["chkRed"] = queryParams.GetValue<int>("showredword", 0);
            queryParams["billType"] = queryParams.GetValue<int>("billType", 11);
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // chrFlag is set on every query just before the procedure call, so each run passes "2"
            // whatever the page sent.
            queryParams["chrFlag"] = "2";
            return AppUtilsFunction.ExecuteProcedure("Web_QueryNorratro_PtypeSaleDetail", queryParams);
        }

        /// <summary>
        /// These are the columns registered for summing. costtotal, maoli and sharefee are left out
        /// when Dreaft is "1", matching the columns Initialize hides.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {

            items.Add("qty");
            items.Add("saletotal");
            items.Add("total");
            items.Add("taxtotal");
            items.Add("nsaletotal");
            items.Add("ntotal");
            items.Add("ntaxtotal");
            if (!(queryParams.GetValue<string>("Dreaft", "0") == "1"))
            {
                items.Add("costtotal");
                items.Add("maoli");
                items.Add("sharefee");
            }
            items.Add("taxge");
            items.Add("atotal");
            items.Add("ptotal");
            items.Add("munitqty");
            items.Add("nqty");
            items.Add("nbrcqty");
        }
    }
}
