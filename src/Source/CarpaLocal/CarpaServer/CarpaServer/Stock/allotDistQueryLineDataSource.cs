/*
 * Pages the Web_QueryADistLine allot distribution query and describes its repeating column groups
 * to the pager under the name Customer. DoQuery sets the page size and page number and maps
 * ktypeid, ktypeid1, showje and showdbc to the procedure's parameter names. AddSummaryItems and
 * ExpandColumn both read QueryData columns from index 4 onward, so they depend on the query having
 * already run.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Stock
{
    [Serializable]
    public class allotDistQueryLineDataSource : Carpa.XiWa.Script.XWDbPagerDataSource, IPagerDataColumnExpand
    {		
        public allotDistQueryLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            FieldNameIgnoreCase = false;
            queryParams = pageParams;
            // The page number starts at 1, and ResultPageNo reads it back during normal paging.
            queryParams["intBpageNo"] = 1;
            AppUtils.setDefaultValue(queryParams, "ptypeid", UserInfo.PublicManPty);
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // In reporting mode bCount is 9999999 and the page is 1, which fetches the rows in one
            // large page; otherwise a page holds 10 rows.
            queryParams["bCount"] = ResultCount();
            queryParams["aPageNo"] = ResultPageNo();
            queryParams["inKTypeId"] = queryParams["ktypeid"];
            queryParams["outKTypeId"] = queryParams["ktypeid1"];
            queryParams["showTotal"] = queryParams["showje"];
            queryParams["showQtyCj"] = queryParams["showdbc"];
            return AppUtilsFunction.ExecuteProcedure("Web_QueryADistLine", queryParams);
        }

        int ResultCount()
        {
            if (!IsReporting)
                return 10;
            else
                return 9999999;
        }

        int ResultPageNo()
        {
            if (!IsReporting)
                return queryParams.GetValue<int>("intBpageNo");
            else
                return 1;
        }

        const int cCustomerColumnStartIndex = 4;
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            DataTable tb = QueryData;
            // Every column from index 4 to the end is totalled, which leaves the first four
            // columns out of the summary.
            for (int i = cCustomerColumnStartIndex; i < TableColumnCount; i++)
            {
                items.Add(tb.Columns[i].ColumnName);
            }

            // Convert.ToInt32 throws if ktypeid1ids holds text that is not a number.
            items.Add("_customercount", Convert.ToInt32(queryParams["ktypeid1ids"]));
        }

        public void ExpandColumn(ColumnExpandInfo info)
        {
            // A group is five columns wide. A showje of 0 narrows it by two and a showdbc of 0
            // narrows it by one, so with both at 0 the loop steps 2 columns at a time.
            int step = 5;
            if( queryParams["showje"].ToString() == "0")
                step -= 2;
            if (queryParams["showdbc"].ToString() == "0")
                --step;

            DataTable tb = QueryData;
            info.Name = "Customer";
            for (int i = cCustomerColumnStartIndex; i < TableColumnCount; i+= step)
            {
                string cap = tb.Columns[i].ColumnName;
                // The last four characters of the group's first column name are removed to get the
                // caption; for example, X入库数量 gives X. Repeated captions are skipped below.
                cap = cap.Substring(0, cap.Length - 4);
                if (info.Captions.Contains(cap))
                    continue;

                info.Captions.Add(cap);
                info.DataFields.Add(cap + "入库数量");
                info.DataFields.Add(cap + "入库金额");
                info.DataFields.Add(cap + "出库数量");
                info.DataFields.Add(cap + "出库金额");
                info.DataFields.Add(cap + "调数量差");
            }
        }
    }
}
