/*
 * Builds a stock detail listing by running the Gp_qrStockAll_Detail procedure and adding running
 * balance columns to its result. The constructor seeds the fixed query parameters, and DoQuery
 * adds the rest just before the call. GetResultTable starts from the quantity and cost total held
 * before the start date. It then adds each row's movement in the order the procedure returns the
 * rows, so that order decides every balance.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data.SqlClient;
using System.Data;


namespace CarpaServer.Stock
{
    [Serializable]
    public class MultStockDetailDataSource : XWDbPagerDataSource
    {
        public MultStockDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["sortfield"] = "";
            queryParams["showredbill"] = "0";
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);

            // A pageUrl of "v" excludes rows whose billtype is 205. Any other value leaves the
            // filter empty.
            if (queryParams.GetValue<string>("pageUrl", "") == "v")
                queryParams["filter"] = " c.billtype<>205 ";
            else
                queryParams["filter"] = "";

        
        }

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
                  // IsReporting is passed to the procedure as 1 or 0.
                  queryParams["IsReporting"]= Convert.ToInt32(IsReporting);
                  queryParams["AtypeId"] = "0000100001";
                  queryParams["BtypeId"] = "0";
                  queryParams["cMode"] = "";
                  queryParams["showRedWord"] = queryParams["showredbill"];
                  queryParams["intType"] = 1;
                  queryParams["ptypecategoryid"] = "";
           queryParams["PageType"] = queryParams.ContainsKey("pageUrl") ? queryParams["pageUrl"] : 0;
            // If stypeid is missing, it falls back to the user id here, not to UserInfo.StypeID.
            // The startdate, typeid and ktypeid values are read with ToString, so they are
            // expected to be set.
            return GetResultTable(AppUtilsFunction.ExecuteProcedure("Gp_qrStockAll_Detail", queryParams), queryParams["startdate"].ToString(), queryParams["typeid"].ToString(), queryParams["ktypeid"].ToString(), queryParams.GetValue<string>("stypeid",UserInfo.UserID));
        }
      
        public DataTable GetResultTable(DataTable dt, string startdate, string typeid, string ktypeid, string stypeid)
        {
            // When typeid is reported as a parent ptype, the table is returned as the procedure
            // gave it, without the balance columns.
            if (StockUtils.CheckBaseIsParent("ptype", typeid)) return dt;
            dt.Columns.Add("leftqty",typeof(decimal));
            dt.Columns.Add("lefttotal", typeof(decimal));
            dt.Columns.Add("ncosttotal", typeof(decimal));


            DataRow drPre = StockUtils.GetPreDateQtyAndTotal(startdate, typeid, ktypeid, "", stypeid);
            decimal preQty = 0;
            decimal preTotal = 0;
            decimal rQty = 0;
            decimal cQty = 0;
            // With no prior row, both balances start at zero.
            if (drPre != null)
            {
                preQty = (decimal)drPre["qty"];
                preTotal = (decimal)drPre["total"];
            }

            foreach (DataRow dr in dt.Rows)
            {
                // An empty rqty or cqty counts as zero.
                rQty = string.IsNullOrEmpty(dr["rqty"].ToString()) ? 0 : (decimal)dr["rqty"];
                cQty = string.IsNullOrEmpty(dr["cqty"].ToString()) ? 0 : (decimal)dr["cqty"];

                // For example, an opening quantity of 10 and a row with rqty 5 and cqty 3 give
                // leftqty 12, and the next row carries on from 12.
                preQty = preQty + rQty - cQty;

                // lefttotal adds the signed costtotal, while ncosttotal keeps only its absolute
                // value.
                preTotal = preTotal + (decimal)dr["costtotal"];
                dr["leftqty"] = preQty;
                dr["lefttotal"] = preTotal;
                dr["ncosttotal"] =Math.Abs( (decimal)dr["costtotal"]);
                
            }

            return dt;

        }
        //结尾需要带上这个方法才能返回合计的字段列表
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // Only these four columns are summed, and the added balance columns are not.
            items.Add("rqty");
            items.Add("cqty");
            items.Add("rqnum");
            items.Add("cqnum");
        }
    }
}
