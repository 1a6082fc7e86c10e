/*
 * Builds a paged report table with StrideAccountUtils from the page parameters, then tells the
 * pager which columns to total and how to group columns under captions. The constructor picks two
 * start column indexes from the report name. AddSummaryItems totals every column from the first
 * index onward. ExpandColumn, unless showway is "full", bundles columns from the second index into
 * blocks of nine. Both methods read column names from QueryData.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer.Utils;

namespace CarpaServer.SA
{
    [Serializable()]
    public class QueryPTypeStatListPagerSource:XWDbPagerDataSource,IPagerDataColumnExpand
    {
        private int sumStartIndex = 0;
        private int bindStartIndex = 0;


        public QueryPTypeStatListPagerSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // SA_GoodsSellStat starts its totals one column earlier (index 5) than its grouped
            // blocks (index 6). Every other report uses 6 for both.
            if (queryParams.GetValue<string>("reportname") == "SA_GoodsSellStat")
            {
                sumStartIndex = 5;
                bindStartIndex = 6;
            }
            else
            {
                sumStartIndex = 6;
                bindStartIndex = 6;
            }
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable teamp = new DataTable();
            StrideAccountUtils account = new StrideAccountUtils();
            teamp = account.QueryStrideAccount(queryParams);
            return teamp;
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            DataTable dt = QueryData;
            for (int i = sumStartIndex; i < TableColumnCount; i++)
            {
                items.Add(dt.Columns[i].ColumnName);
            }
        }
        public void ExpandColumn(ColumnExpandInfo info)
        {
            info.Name = "Customer";
            if (queryParams.GetValue<string>("showway") != "full")
            {
                DataTable dt = QueryData;
                // Steps in blocks of nine: with a start of 6, the first block is columns 6–14 and
                // the next is 15–23. Every block must be complete, or i + 8 indexes past the last
                // column.
                for (int i = bindStartIndex; i < TableColumnCount; i += 9)
                {
                    string col = dt.Columns[i].ColumnName;//月份
                    string caption = "";
                    if ((queryParams["showway"].ToString()) == "year")
                    {
                        // Year mode takes the first 5 characters of the block's first column name;
                        // other modes take the first 9. Shorter names make Substring throw.
                        caption = col.Substring(0, 5);
                    }
                    else
                    {
                        caption = col.Substring(0, 9);
                    }
                    // A block whose caption was already added is skipped whole, so only the first
                    // block with each caption adds fields.
                    if (info.Captions.Contains(caption))
                    {
                        continue;
                    }
                    info.Captions.Add(caption);

                    info.DataFields.Add(col);
                    info.DataFields.Add(dt.Columns[i + 1].ColumnName);
                    info.DataFields.Add(dt.Columns[i + 2].ColumnName);
                    info.DataFields.Add(dt.Columns[i + 3].ColumnName);
                    info.DataFields.Add(dt.Columns[i + 4].ColumnName);
                    info.DataFields.Add(dt.Columns[i + 5].ColumnName);
                    info.DataFields.Add(dt.Columns[i + 6].ColumnName);
                    info.DataFields.Add(dt.Columns[i + 7].ColumnName);
                    info.DataFields.Add(dt.Columns[i + 8].ColumnName); 
                   
                }
            }
        }
    }
}
