/*
 * Supplies two paged report sources backed by stored procedures. The stock age source adds the
 * operator ID and first tries the report switch helper under code K03012. It calls
 * Web_QueryStockAgeLine directly when the switch is off, the helper throws or it returns null. It
 * then adds copy columns and a row total. The lose/overflow source retypes its filter parameters
 * and runs Web_QueryLoseOverFlow on the supplied dbHelper.
 */
using System;
using CarpaServer.Help;
using System.Linq;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Xi.DBExt;
using System.Data.SqlClient;

namespace CarpaServer.Stock
{
    [Serializable]
    public class StockAgeLineDataSource : XWDbPagerDataSource
    {
        public StockAgeLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // flag marks that the switched path was skipped or failed. Any exception from the
            // helper is swallowed so that the direct procedure call runs instead.
            bool flag = false;
            DataTable querytable = null;
            try
            {
                if (Help.ReportSwitchHelper.Switch("K03012"))
                    querytable = Help.ReportSwitchHelper.Exec("K03012", "Web_QueryStockAgeLine", queryParams, false);
                else
                    flag = true;
            }
            catch
            {
                flag = true;
            }
            if (flag || querytable == null)
                querytable = AppUtilsFunction.ExecuteProcedure("Web_QueryStockAgeLine", queryParams);
            // The copy columns ntotal1 to ntotal6 and sumtotal are always added. A copy is filled
            // only when the matching total column came back from the procedure; otherwise it stays
            // null and adds nothing to the row sum.
            decimal _total = 0;
            querytable.Columns.Add("sumtotal", typeof(decimal));
            querytable.Columns.Add("ntotal1", typeof(decimal));
            querytable.Columns.Add("ntotal2", typeof(decimal));
            querytable.Columns.Add("ntotal3", typeof(decimal));
            querytable.Columns.Add("ntotal4", typeof(decimal));
            querytable.Columns.Add("ntotal5", typeof(decimal));
            querytable.Columns.Add("ntotal6", typeof(decimal));
            foreach (DataRow row in querytable.Rows)
            {
                // Resetting the sum for each row keeps sumtotal limited to that row's own buckets.
                _total = 0;
                if (querytable.Columns.Contains("total1"))
                {
                    // For example, with total1 = 10, total2 = 5 and no other total columns,
                    // ntotal1 = 10, ntotal2 = 5 and sumtotal = 15.
                    _total += Convert.ToDecimal(row["total1"]);
                    row["ntotal1"] = row["total1"];
                }
                if (querytable.Columns.Contains("total2"))
                {
                    _total += Convert.ToDecimal(row["total2"]);
                    row["ntotal2"] = row["total2"];
                }
                if (querytable.Columns.Contains("total3"))
                {
                    _total += Convert.ToDecimal(row["total3"]);
                    row["ntotal3"] = row["total3"];
                }
                if (querytable.Columns.Contains("total4"))
                {
                    _total += Convert.ToDecimal(row["total4"]);
                    row["ntotal4"] = row["total4"];
                }
                if (querytable.Columns.Contains("total5"))
                {
                    _total += Convert.ToDecimal(row["total5"]);
                    row["ntotal5"] = row["total5"];
                }
                if (querytable.Columns.Contains("total6"))
                {
                    _total += Convert.ToDecimal(row["total6"]);
                    row["ntotal6"] = row["total6"];
                }
                row["sumtotal"] = _total;
            }
            return querytable;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // The summary totals the original total column, the six copies and sumtotal. The raw
            // total1 to total6 columns are not summed.
            items.Add("total");
            items.Add("ntotal1");
            items.Add("ntotal2");
            items.Add("ntotal3");
            items.Add("ntotal4");
            items.Add("ntotal5");
            items.Add("ntotal6");
            items.Add("sumtotal");
        }
    }

    [Serializable]
    public class LoseOverFlowSearchDataSource : XWDbPagerDataSource
    {
        public LoseOverFlowSearchDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorID"] = UserInfo.UserID;
            // Each key is read back with a typed GetValue and stored again, so the values reach
            // the procedure as string, DateTime and int. unitconvert is always forced to 3.
            queryParams["stypeid"] = queryParams.GetValue<string>("stypeid");
            queryParams["ktypeid"] = queryParams.GetValue<string>("ktypeid");
            queryParams["startdate"] = queryParams.GetValue<DateTime>("startdate");
            queryParams["enddate"] = queryParams.GetValue<DateTime>("enddate");
            queryParams["showkcinfo"] = queryParams.GetValue<int>("showkcinfo");
            queryParams["unitconvert"] = 3;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        { 
            // Unlike the stock age source, this source runs its procedure through the dbHelper it
            // is given.
            return dbHelper.ExecuteProcedure("Web_QueryLoseOverFlow", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("LoseQty");
            items.Add("LoseTotal");
            items.Add("overflowQty");
            items.Add("overflowTotal");
            items.Add("StockQty");
            items.Add("StockTotal");
        }
    }
}
