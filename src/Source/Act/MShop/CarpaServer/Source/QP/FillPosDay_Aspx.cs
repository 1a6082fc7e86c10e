/*
 * Pager source for a POS daily sales report whose customer columns vary with the data. The
 * constructor fills the filter keys with empty-string defaults and fixed paging values, and
 * Web_QueryPosDaySaleDetail builds the table. AddSummaryItems and ExpandColumn both read QueryData
 * from column index 4 on, so they depend on the result's column layout.
 */
using System;
using System.Data;
using System.Linq;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Pose
{
    [Serializable()]
    public class FillPosDayDataSource : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        /// <summary>
        /// Columns before this index are fixed, and the variable customer columns begin here.
        /// </summary>
        private int cCustomerColumnStartIndex = 4;
        public FillPosDayDataSource(IHashObject PageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = PageParams;
            // A missing filter becomes an empty string, so each of these keys is present when the
            // procedure runs.
            queryParams["ktypeid"] = PageParams.GetValue<string>("ktypeid", "");
            queryParams["stypeid"] = PageParams.GetValue<string>("stypeid", "");
            queryParams["startdate"] = PageParams.GetValue<string>("startdate", "");
            queryParams["enddate"] = PageParams.GetValue<string>("enddate", "");
            queryParams["starttime"] = PageParams.GetValue<string>("starttime", "");
            queryParams["endtime"] = PageParams.GetValue<string>("endtime", "");
            queryParams["posid"] = PageParams.GetValue<string>("posid", "");
            queryParams["etypeid"] = PageParams.GetValue<string>("etypeid", "");
            // Fixed page and size values for the procedure, set no matter what the caller
            // supplied.
            queryParams["mPageNo"] = 1;
            queryParams["mSize"] = 12;
            queryParams["IsPrint"] = 0;
            queryParams["bPageNo"] = 1;
            queryParams["bSize"] = 14;
           

            queryParams["OperatorId"] = UserInfo.UserID;

        }



        protected override DataTable DoQuery(DbHelper dbHelper)
        {

            DataTable mTable =dbHelper.ExecuteProcedure("Web_QueryPosDaySaleDetail", queryParams);
            return mTable;
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            DataTable queryData = QueryData;
            for (int i = cCustomerColumnStartIndex; i < TableColumnCount; i++)
            {
                items.Add(queryData.Columns[i].ColumnName);
            }
            items.Add("_customercount", 30);
        }



        public void ExpandColumn(ColumnExpandInfo info)
        {
            DataTable queryData = QueryData;
            info.Name = "Customer";
            int groupColumns = 5;
            // Steps by five because each caption owns five columns in a row; with a
            // TableColumnCount of 14, indices 4 and 9 are read.
            for (int i = cCustomerColumnStartIndex; i < TableColumnCount; i += groupColumns)
            {
                string kindName = queryData.Columns[i].ColumnName;
                // Drops the last two characters of the group's first column name, so "Cash单数"
                // becomes "Cash".
                kindName = kindName.Substring(0, kindName.Length - 2);
                // A repeated prefix is skipped, so each caption and its five data fields are added
                // once.
                if (info.Captions.Contains(kindName)) continue;
                info.Captions.Add(kindName);
                info.DataFields.Add(kindName + "单数");
                info.DataFields.Add(kindName + "金额");
                info.DataFields.Add(kindName + "数量");
                info.DataFields.Add(kindName + "客单价");
                info.DataFields.Add(kindName + "客单量");
            }
        }
    }


   
}
