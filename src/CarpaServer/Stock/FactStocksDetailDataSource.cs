/*
 * Runs the stored procedure Web_QueryFactStocks_Detail for the stock movement lines of one item in
 * one warehouse. It then adds a running balance column. GetResultTable fetches the opening
 * quantity before the start date. It adds each row's inbound quantity and subtracts its outbound
 * quantity, in the order the rows come back.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;
using Carpa.Web.Framework;

namespace CarpaServer.Stock
{
    /// <summary>
    /// 实物明细数据。
    /// </summary>
    [Serializable]
    public class FactStocksDetailDataSource : XWDbPagerDataSource
    {
        public FactStocksDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["sortfield"] = "";
            // Red-word bills are hidden by default. DoQuery passes this value on as showRedWord.
            queryParams["showredbill"] = "0";
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            queryParams["IsReporting"] = Convert.ToInt32(IsReporting);
            queryParams["AtypeId"] = "0000100001";
            queryParams["BtypeId"] = "0";
            queryParams["cMode"] = "";
            queryParams["showRedWord"] = queryParams["showredbill"];
            queryParams["intType"] = 1;

            // The page URL is sent as PageType when it is given. Otherwise 0 is sent.
            queryParams["PageType"] =  queryParams.ContainsKey("pageUrl") ? queryParams["pageUrl"] : 0;

            queryParams["ptypecategoryid"] = queryParams.GetValue<string>("ptypecategoryid", "");

            // Needs startdate, typeid and ktypeid in queryParams. Their ToString calls throw if
            // any of them is missing.
            return GetResultTable(AppUtilsFunction.ExecuteProcedure("Web_QueryFactStocks_Detail", queryParams),
                                  queryParams["startdate"].ToString(), queryParams["typeid"].ToString(), queryParams["ktypeid"].ToString(), queryParams.GetValue<string>("stypeid", UserInfo.UserID));
        }

        public DataTable GetResultTable(DataTable dt, string startdate, string typeid, string ktypeid,string stypeid)
        {
            // When typeid is a parent item, the table is returned without the balance columns
            // being added.
            if(StockUtils.CheckBaseIsParent("ptype", typeid)) return dt;

            dt.Columns.Add("leftqty", typeof(decimal));
            dt.Columns.Add("lefttotal", typeof(decimal));

            //获取期初数据，台头data
            DataRow drow = StockUtils.GetPreDateFactStocksQtyData(startdate, typeid, ktypeid, "",stypeid);
            decimal syamt = new decimal(0);
            decimal rqty = new decimal(0);
            decimal cqty = new decimal(0);

            // With no opening row, the balance starts at zero.
            if (drow != null)
            {
                syamt = (decimal)drow["qty"];
            }

            // Running balance in row order. For example, an opening of 10, then a row with rqty 5
            // and cqty 2, gives 13. A next row with cqty 4 gives 9. Empty cells count as zero.
            foreach (DataRow row in dt.Rows)
            {
                rqty = string.IsNullOrEmpty(row["rqty"].ToString()) ? new decimal(0) : (decimal)row["rqty"];
                cqty = string.IsNullOrEmpty(row["cqty"].ToString()) ? new decimal(0) : (decimal)row["cqty"];
                syamt += rqty - cqty; //计算该明细科目的期初
                row["leftqty"] = syamt;
            }
            return dt;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("rqty");
            items.Add("cqty");
            items.Add("rqnum");
            items.Add("cqnum");
        }
    }
}
