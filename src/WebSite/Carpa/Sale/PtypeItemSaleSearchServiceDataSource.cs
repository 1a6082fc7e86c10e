/*
 * Pages sale lines for one product item: the constructor fills the shared parameter hash with
 * fixed filters and paging, DoQuery passes that hash to a stored procedure, and AddSummaryItems
 * names the columns to total.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Sale
{
  ///	<summary>
  ///	PtypeItemSaleSearchServiceDataSource 类。
  ///	</summary>
  [Serializable]
  public class PtypeItemSaleSearchServiceDataSource : XWDbPagerDataSource
  {
    public PtypeItemSaleSearchServiceDataSource(IHashObject PageParams)
      : base(UserInfo.ConnectionString)
    {
      // The hash is an interface reference, so the defaults set below also overwrite the caller's
      // values.
      queryParams = PageParams;
      queryParams["OperatorID"] = UserInfo.UserID;
      queryParams["QueryType"] = "sale";
      queryParams["usercode"] = "%";
      queryParams["fullname"] = "%";
      queryParams["itemname"] = "%";
      queryParams["ptypeid"] = queryParams["ptypeid"];
      queryParams["pagesize"] = 14;
      queryParams["pageno"] = 1;
      queryParams["nozero"] = 0;
      queryParams["unitvalue"] = 3;
    }


    protected override DataTable DoQuery(DbHelper dbHelper)
    {
        using (AppUtils.CreateDbHelper())
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryPtypeItemSaleBuyLine", queryParams);
        }
    }

    /// <summary>
    /// Totals the qty, nqty, total and taxtotal columns.
    /// </summary>
    public override void AddSummaryItems(SummaryItemCollection items)
    {
        items.Add("qty");
        items.Add("nqty");
        items.Add("total");
        items.Add("taxtotal");
    }

  }
}
