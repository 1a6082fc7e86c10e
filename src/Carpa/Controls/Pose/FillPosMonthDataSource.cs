/*
 * Supplies a paged monthly sales report from Web_QueryPosMonthSaleReport and tells the grid how to
 * sum and group its returned columns. The constructor turns filter keys into strings with empty
 * defaults and fixes the paging values; DoQuery runs the procedure. AddSummaryItems and
 * ExpandColumn both read QueryData, so a query must already have run. Columns from index 4 onward
 * are read as per-customer groups of five that share a name prefix and end in fixed suffixes.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;

using Carpa.Web.Script;

using Carpa.XiWa.Script;

namespace CarpaServer.QP.Pose
{
    [Serializable]
    public class FillPosMonthDataSource : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        /// <summary>
        /// First column of the per-customer groups; columns before it are neither summed nor
        /// expanded.
        /// </summary>
        private int cCustomerColumnStartIndex = 4;
        private int daycount = 0;

        public FillPosMonthDataSource(IHashObject PageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = PageParams;
            queryParams["ktypeid"] = PageParams.GetValue<string>("ktypeid", "");
            queryParams["stypeid"] = PageParams.GetValue<string>("stypeid", "");
            queryParams["startdate"] = PageParams.GetValue<string>("startdate", "");
            queryParams["enddate"] = PageParams.GetValue<string>("enddate", "");
            queryParams["posid"] = PageParams.GetValue<string>("posid", "");
            queryParams["etypeid"] = PageParams.GetValue<string>("etypeid", "");
            queryParams["ptypeid"] = PageParams.GetValue<string>("ptypeid", "");

            queryParams["mPageNo"] = 1;
            queryParams["mSize"] = 12;

            queryParams["bPageNo"] = 1;
            queryParams["bSize"] = 14;
            queryParams["OperatorId"] = UserInfo.UserID;
            // Kept outside queryParams and used only as the value of the _customercount summary
            // item.
            daycount = PageParams.GetValue<int>("daycount", 0);
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable data = dbHelper.ExecuteProcedure("Web_QueryPosMonthSaleReport", queryParams);
            return data;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            DataTable data = QueryData;
            for (int i = cCustomerColumnStartIndex; i < TableColumnCount; i++)
            {
                string value = data.Columns[i].ColumnName;
                // Keeps the last three characters, so "X客单价" gives "客单价"; these two ratio columns
                // get no summary, while every other group column does.
                value = value.Substring(value.Length - 3);
                if (value.Equals("客单价") || value.Equals("客单量"))
                    continue;

                items.Add(data.Columns[i].ColumnName);
            }
            items.Add("_customercount", daycount);
        }

        public void ExpandColumn(ColumnExpandInfo info)
        {
            DataTable data = QueryData;
            info.Name = "Customer";
            int groupBy = 5;
            for (int i = cCustomerColumnStartIndex; i < TableColumnCount; i += groupBy)
            {
                string value = data.Columns[i].ColumnName;
                // Takes column i as the first of its group and drops its two-character suffix to
                // get the prefix, e.g. "X单数" gives "X", from which all five field names are
                // rebuilt.
                value = value.Substring(0, value.Length - 2);
                if (info.Captions.Contains(value))
                    continue;

                info.Captions.Add(value);
                info.DataFields.Add(value + "单数");
                info.DataFields.Add(value + "金额");
                info.DataFields.Add(value + "数量");
                info.DataFields.Add(value + "客单价");
                info.DataFields.Add(value + "客单量");
            }
        }
    }
}
