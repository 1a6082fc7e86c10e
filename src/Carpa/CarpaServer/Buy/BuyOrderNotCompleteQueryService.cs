/*
 * Serves a page that lists buy orders not yet completed, and exposes two web methods that work on
 * single orders. Initialize builds a paged data source from the page parameters and fills Context
 * with the values the page reads: column visibility from the operator's bill authority and unit
 * settings, the stype id, and a currency label. IsOrderCanEdit and OrderToBill each open their own
 * database helper and run one stored procedure. The data source adds the operator and a draft flag
 * to the shared parameters once, then refreshes the reporting flag and category key on every
 * query.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Common;
using CarpaServer.Service;
using CarpaServer.Vch;

namespace CarpaServer.Buy
{
    [NeedLogin]
    public class BuyOrderNotCompleteQueryService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            // The data source keeps the same PageParams object as its query parameters, so the
            // keys it writes there (OperatorId, includedraft) also show up in PageParams.
            base.Context["BuyOrderNotCompleteQueryDataSource"] = new BuyOrderNotCompleteQueryDataSource(base.PageParams);
            base.Context["auditVisible"] = VchFunctionUtils.getVisible("sale");
            // In sub-type mode the stype id comes from the page, defaulting to "00000"; otherwise
            // the user's own StypeID is used and any page value is ignored.
            base.Context["stypeid"] = SysData.IfSType ? base.PageParams.GetValue<string>("stypeid", "00000") : UserInfo.StypeID;
            base.Context["isvisiblestockdistribute"] = Limit.LIMIT_GOODS_DISTRIBUTING_SEARCH;
           
            base.Context["DoubleUnit"] = UserConfig.DoubleUnit;
            base.Context["ifmulticode"] = UserConfig.IfMultiCode;
            OperatorBillAuthority authority = new OperatorBillAuthority(UserInfo.UserID, "saleOrderBillNotComplete");
            // The ordermqty, reachmqty and wfhmqty columns need both bill authority and double
            // units, while their base-unit counterparts depend on authority alone.
            base.Context["ordermqtyVisible"] = authority.CanShow("ordermqty") && UserConfig.DoubleUnit;
            base.Context["orderqtyVisible"] = authority.CanShow("orderqty");
            base.Context["reachmqtyVisible"] = authority.CanShow("reachmqty") && UserConfig.DoubleUnit;
            base.Context["reachqtyVisible"] = authority.CanShow("reachqty");
            base.Context["wfhmqtyVisible"] = authority.CanShow("wfhmqty") && UserConfig.DoubleUnit;
            base.Context["wfhqtyVisible"] = authority.CanShow("wfhqty");
            base.Context["priceVisible"] = authority.CanShow("price"); 
            base.Context["discountpriceVisible"] = authority.CanShow("discountprice"); 
            base.Context["taxpriceVisible"] = authority.CanShow("taxprice"); 
            base.Context["taxtotalVisible"] = authority.CanShow("taxtotal");
            if (SysData.IsForeignCurrency)
            {
                // An absent or empty "cid" gives the base-currency label; any other cid gives the
                // currency prefix followed by "cidname", which is empty if that parameter is
                // missing.
                base.Context["bzcid"] = base.PageParams.GetValue<string>("cid", "") == "" ? "币种：本位币" : "币种：" + base.PageParams.GetValue<string>("cidname", "");
                base.Context["bzcidVisible"] = true;
            }
            else
            {
                // Without foreign currency the label is blank and hidden.
                base.Context["bzcid"] = "";
                base.Context["bzcidVisible"] = false;
            }
        }

        [WebMethod, NeedSyncProxy]
        public int IsOrderCanEdit(string billnumberid)
        {
            int isFound = 0;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // The procedure's return value for billnumberid is passed back unchanged.
                isFound = dbHelper.ExecuteReturnValueProcedure("gp_IsOrderCanEdit", billnumberid);
            }
            return isFound;
        }
        [WebMethod]
        public string OrderToBill(IHashObject data)
        {
            IList gridData = data.GetValue<IList>("griddata");
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
                dbHelper.AddParameter("@orderid", data.GetValue<string>("orderid"));
                dbHelper.AddParameter("@ifetype", data.GetValue<int>("ifetype"));
                dbHelper.AddParameter("@ifktype", data.GetValue<int>("ifktype"));
                // The caller's IP address is passed to the procedure with the operator, order and
                // type flags.
                dbHelper.AddParameter("@clientip", base.HttpContext.Request.UserHostAddress);
                // Each returned row must carry a "billcode" column, which is read below.
                DataTable tableResult = dbHelper.ExecuteProcedure("GP_BuyOrderToBill");
                string batchcode = string.Empty;
                foreach (DataRow row in tableResult.Rows)
                {
                    // Example: rows with codes A and B give "A\nB\n", keeping the trailing
                    // newline; an empty result gives an empty string.
                    batchcode = batchcode + row["billcode"].ToString() + "\n";
                }
                return batchcode;
            }
        }
    }

    [Serializable]
    public class BuyOrderNotCompleteQueryDataSource : XWDbPagerDataSource
    {
        public BuyOrderNotCompleteQueryDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams refers to the caller's pageParams, so OperatorId and includedraft = 1
            // are written into that object.
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["includedraft"] = 1;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Set on each query so the procedure gets the current IsReporting state as 0 or 1.
            queryParams["IsReporting"] = Convert.ToInt32(this.IsReporting);
            // A missing category is stored as an empty string so the procedure receives the key.
            queryParams["ptypecategoryid"] = queryParams.GetValue<string>("ptypecategoryid", "");
            return dbHelper.ExecuteProcedure("Web_QueryBuyOrderNotCompleteDetail", queryParams);
        }

        /// <summary>
        /// These result columns are the ones registered for summary totals.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("orderqty");
            items.Add("reachqty");
            items.Add("wfhqty");
            items.Add("factqty");
            items.Add("vqty");
            items.Add("ordermqty");
            items.Add("reachmqty");
            items.Add("wfhmqty");
            items.Add("taxtotal");
        }
    }

}
