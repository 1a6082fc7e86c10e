/*
 * Lists stock movement rows for one item from the Gp_QueryMultiStockDetail procedure and adds
 * running balances. DoQuery fills in the operator and item parameters and runs the procedure.
 * GetResultTable then appends received, issued, running quantity and running cost columns, and
 * rqty and cqty are the summed columns.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Stock
{
    [Serializable]
    public class MultiStockStatusDetailDataSource : XWDbPagerDataSource
    {
        public MultiStockStatusDetailDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // Rows are sorted by bill date, ascending, because GetResultTable builds its balances
            // in row order.
            this.queryParams["sortfield"] = "a.billdate";
            this.queryParams["sorttype"] = "asc";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            this.queryParams["OperatorID"] = UserInfo.UserID;
            this.queryParams["PTypeID"] = this.queryParams["typeid"];
            this.queryParams["showstockstop"] = this.queryParams.GetValue<int>("showstockstop", 0);
            // If stypeid is absent, the current user ID is passed in its place.
            return this.GetResultTable(AppUtilsFunction.ExecuteProcedure("Gp_QueryMultiStockDetail", this.queryParams), this.queryParams["startdate"].ToString(), this.queryParams["typeid"].ToString(), this.queryParams["ktypeid"].ToString(), this.queryParams.GetValue<string>("stypeid", UserInfo.UserID));
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("rqty");
            items.Add("cqty");
        }

        public DataTable GetResultTable(DataTable dt, string startdate, string typeid, string ktypeid, string stypeid)
        {
            dt.Columns.Add("rqty", typeof(decimal));
            dt.Columns.Add("cqty", typeof(decimal));
            dt.Columns.Add("leftqty", typeof(decimal));
            dt.Columns.Add("lefttotal", typeof(decimal));
            // The opening quantity (flag 0) and the opening cost total (flag 1) before startdate
            // are the starting values of the two running sums.
            decimal preDateQtyOrTotal = StockUtils.GetPreDateQtyOrTotal(startdate, UserInfo.UserID, typeid, ktypeid, stypeid, 0);
            decimal num2 = StockUtils.GetPreDateQtyOrTotal(startdate, UserInfo.UserID, typeid, ktypeid, stypeid, 1);
            foreach (DataRow row in dt.Rows)
            {
                // A qty of zero or more goes to rqty, and a negative qty goes to cqty as its
                // absolute value, so -3 gives cqty 3. The other column stays DBNull.
                if (((decimal) row["qty"]) >= 0M)
                {
                    row["rqty"] = (decimal) row["qty"];
                }
                else
                {
                    row["cqty"] = Math.Abs((decimal) row["qty"]);
                }
                // For example, an opening qty of 10 followed by rows with qty 5 and -3 gives
                // leftqty 15 and then 12.
                preDateQtyOrTotal += (decimal) row["qty"];
                num2 += (decimal) row["costtotal"];
                row["leftqty"] = preDateQtyOrTotal;
                row["lefttotal"] = num2;
            }
            return dt;
        }
    }
}
