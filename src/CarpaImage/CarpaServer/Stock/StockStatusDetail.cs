/*
 * Builds a paged stock detail report with running balances. The constructor sets up the query
 * parameters from the page and the current user. DoQuery adds fixed parameters, runs the procedure
 * Gp_qrStockAll_Detail and passes its rows to GetResultTable. GetResultTable adds running quantity
 * and cost columns to those rows.
 */
using System;
using Carpa;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.XiWa.ToolBar;
using System.Data;

namespace CarpaServer.Stock
{
    [Serializable()]
    public class StockStatusDetailDataSource : XWDbPagerDataSource
    {
        public StockStatusDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The page's parameter object is used directly, and sortfield and showredbill are
            // reset here whatever the page sent.
            queryParams = pageParams;
            queryParams["sortfield"] = "";
            queryParams["showredbill"] = "0";

            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);

        }

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // These fixed values are set again before every query, and showRedWord copies
            // showredbill, which the constructor sets to "0".
            queryParams["IsReporting"] = Convert.ToInt32(IsReporting);
            queryParams["AtypeId"] = "0000100001";
            queryParams["BtypeId"] = "0";
            queryParams["cMode"] = "";
            queryParams["showRedWord"] = queryParams["showredbill"];

            queryParams["intType"] = 1;
            // PageType falls back to 0 when the page supplied no pageUrl.
            queryParams["PageType"] = queryParams.ContainsKey("pageUrl")?queryParams["pageUrl"]:0;


            return GetResultTable(AppUtilsFunction.ExecuteProcedure("Gp_qrStockAll_Detail", queryParams),
                queryParams["startdate"].ToString(),
                queryParams["typeid"].ToString(),
                queryParams["ktypeid"].ToString(),
                queryParams.GetValue<string>("stypeid", UserInfo.UserID));
        }

        public DataTable GetResultTable(DataTable dt, string startdate, string typeid, string ktypeid, string stypeid)
        {
            // When typeid is a parent product class, the procedure's table is returned without the
            // balance columns.
            if (StockUtils.CheckBaseIsParent("ptype", typeid)) return dt;

            dt.Columns.Add("leftqty", typeof(decimal));
            dt.Columns.Add("lefttotal", typeof(decimal));
            dt.Columns.Add("ncosttotal", typeof(decimal));
            // The opening quantity and total come from before startdate, and both stay zero when
            // no row is found.
            DataRow dr = StockUtils.GetPreDateQtyAndTotal(startdate, typeid, ktypeid, "", stypeid);
            decimal preqty = new decimal(0);
            decimal pretotal = new decimal(0);
            decimal rqty = new decimal(0);
            decimal cqty = new decimal(0);
            if (dr != null)
            {
                preqty = (decimal)dr["qty"];
                pretotal = (decimal)dr["total"];
            }
            foreach (DataRow dr1 in dt.Rows)
            {
                // An empty rqty or cqty counts as zero, but costtotal is cast directly.
                rqty = string.IsNullOrEmpty(dr1["rqty"].ToString()) ? new decimal(0) : (decimal)dr1["rqty"];
                cqty = string.IsNullOrEmpty(dr1["cqty"].ToString()) ? new decimal(0) : (decimal)dr1["cqty"];
                // The balance runs in the order the procedure returns rows, e.g. opening 10, row
                // rqty 5 cqty 3 gives leftqty 12, then a row with cqty 4 gives 8.
                preqty += rqty;
                preqty -= cqty;
                pretotal += (decimal)dr1["costtotal"];
                dr1["leftqty"] = preqty;
                dr1["lefttotal"] = pretotal;
                // ncosttotal keeps the sign when adpricetype is 1, otherwise it is the absolute
                // value, e.g. -20 becomes 20.
                if (Convert.ToInt32(dr1["adpricetype"]) == 1)
                    dr1["ncosttotal"] = (decimal)dr1["costtotal"];
                else
                    dr1["ncosttotal"] = Math.Abs((decimal)dr1["costtotal"]);
            }
            return dt;
        }

        /// <summary>
        /// 重载AddSummaryItems
        /// </summary>
        /// <param name="items"></param>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("rqty");
            items.Add("cqty");
            items.Add("rqnum");
            items.Add("cqnum");
        }
    }
}
