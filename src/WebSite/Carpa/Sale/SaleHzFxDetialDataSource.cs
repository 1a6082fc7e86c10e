/*
 * Loads the sale distribution report in one unpaged call, adds a sonnum column to each region row
 * and counts those rows; DoSum then reports that count, so it relies on DoQuery having run first.
 */
using System;
using System.Data;
using System.Web.Compilation;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Sale
{
  ///	<summary>
  ///	SaleHzFxDetialDataSource 类。
  ///	</summary>
  [Serializable]
  public class SaleHzFxDetialDataSource : XWSpPagerDataSource, IPagerDataSourceSupportsShowAll
  {
      private const int cCustomerColumnStartIndex = 4;
      [NonSerialized]
      private DataTable table = null;
      public int intBillCount = 0;
    public SaleHzFxDetialDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
    {
      queryParams = pageParams;
      FieldNameIgnoreCase = false;
      queryParams["OperatorID"] = UserInfo.UserID;
      queryParams["flag"] = "3";
      // Asks the procedure for every row on a single page, so DoQuery does not use its first and
      // count arguments.
      queryParams["intPageSize"] = int.MaxValue;
      queryParams["mPageNo"] = 1;
      if (!UserConfig.BtypeAll)
          queryParams["btypeid"] = "00001";
      else
          queryParams["btypeid"] = "00000";
    }


    protected override DataTable DoQuery(DbHelper dbHelper, int first, int count)
    {
        intBillCount = 0;
        table = dbHelper.ExecuteProcedure("Web_Saledistributing", queryParams);
        table.Columns.Add("sonnum", typeof(int));
        foreach (DataRow row in table.Rows)
        {
            // Rows with an empty region or the 合计 total row are skipped: for example, regions 华东,
            // empty and 合计 give a count of 1 and leave sonnum DBNull on the other two rows.
            if (row["片区"] != null && row["片区"].ToString() != string.Empty && row["片区"].ToString() != "合计")
            {
                row["sonnum"] = AppUtils.GetSonnumbyTypeId(row["btypeid"].ToString());
                intBillCount++;
            }
        }
        return table;
    }

    protected override IHashObject DoSum(DbHelper dbHelper, out int itemCount)
    {
        // The sum holds no column totals; only the item count is reported.
        IHashObject result = new HashObject(); ;
        itemCount = intBillCount;
        return result;
    }
  }
}
