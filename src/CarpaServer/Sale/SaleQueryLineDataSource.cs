/*
 * Serves a paged line listing of sale quantities. The constructor maps page parameters onto the
 * names the GP_QueryLineTable23 procedure reads and fixes the paging and unit options. DoQuery
 * runs the procedure and adds an fzsl text column to each row, and AddSummaryItems lists the
 * summed columns.
 */
using System;
using System.Data;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Sale
{
    [Serializable]
    public class SaleQueryLineDataSource : XWDbPagerDataSource
    {
        public SaleQueryLineDataSource(IHashObject pageParams) :
			base(UserInfo.ConnectionString)
	{
		queryParams = pageParams;
		// Both name filters are set to %, which replaces any value the caller sent.
		queryParams["userCode"] = "%";
		queryParams["fullName"] = "%";
	    queryParams["QueryType"] = "sale";//销售数量
	    // The parid and BEGINDate values are copied under the names ptypeid and stardate.
	    queryParams["ptypeid"] = queryParams["parid"];
        queryParams["OperatorID"] = UserInfo.UserID;

        queryParams["btypeid"] =UserInfo.PublicManBty2;
        queryParams["stardate"] = queryParams["BEGINDate"];

        // Paging is fixed at page 1 with 14 rows, whatever the caller asked for.
        queryParams["pagesize"] = 14;
        queryParams["pageno"] = 1;
        queryParams["nozero"] = 0;
        queryParams["unitvalue"] = 3;


	}

	protected override DataTable DoQuery(DbHelper dbHelper)
	{
	    DataTable dt = AppUtilsFunction.ExecuteProcedure("GP_QueryLineTable23", queryParams);
        dt.Columns.Add("fzsl", typeof(string));
	    foreach (DataRow row in dt.Rows)
	    {
            // Each row's fzsl comes from StockUtils.GetQtyAssistant using qty, sonnum, both unit
            // names and unitrate1. Convert throws if a numeric column holds DBNull, and the
            // indexer throws if a column is missing.
            row["fzsl"] = CarpaServer.Stock.StockUtils.GetQtyAssistant(Convert.ToDecimal(row["qty"]), Convert.ToInt32(row["sonnum"]), row["unit1"].ToString(), row["unit2"].ToString(), Convert.ToDecimal(row["unitrate1"]));

           
	    }
        return dt; ;
	}

	public override void AddSummaryItems(SummaryItemCollection items)
	{
		items.Add("qty");
		items.Add("total");
		items.Add("taxtotal");
        items.Add("nqty");
	}
    }
}
