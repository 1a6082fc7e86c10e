/*
 * Lists stock distribution from a stored procedure whose result has 13 fixed leading columns
 * followed by a variable number of extra columns. DoQuery sets fixed paging inputs and chooses
 * between the list procedure and its print-all variant when IsReporting is true. AddSummaryItems
 * and ExpandColumn both walk QueryData from index 13 up to TableColumnCount. AddSummaryItems sums
 * each extra column, and ExpandColumn publishes the extra columns as a group named "Customer".
 */
namespace CarpaServer.Repair
{
    using System;
    using System.Data;
    using Carpa.Web.Script;
    using Carpa.XiWa.Script;

    [Serializable]
    public class WxStockDistributingListDataSource : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        // Fields
        private const int cCustomerColumnStartIndex = 13;

        // Methods
        public WxStockDistributingListDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            FieldNameIgnoreCase = false;
            queryParams = pageParams;
            // The constructor always overwrites ptypeid with PublicManPty; DoQuery restores it
            // only if the key has been removed.
            queryParams["ptypeid"] = UserInfo.PublicManPty;
            queryParams["intBpageNo"] = 1;
            queryParams["usercode"] = "";
            queryParams["fullname"] = "";
            queryParams["entrycode"] = "";
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            if (!queryParams.ContainsKey("ptypeid"))
                queryParams["ptypeid"] = UserInfo.PublicManPty;

            // PageRows is set to 9999999 and the page to 1, so the procedure is asked for every
            // row at once.
            queryParams["PageRows"] = 9999999;
            queryParams["GoPageNo"] = 1;
            queryParams["GoFlag"] = 0;

            queryParams["Flag"] = 1;
            queryParams["Index"] = 1;
            queryParams["Sort"] = "ASC";
            queryParams["srcKTypeId"] = queryParams["ktypeid"];
            // StockPageNo comes from intBpageNo, which the constructor sets to 1.
            queryParams["StockPageNo"] = queryParams["intBpageNo"];

            string underlyingSpName = "Web_QueryWxStockDistributingList";
            // When reporting, the print-all procedure runs and StockPageNo is forced to 1 whatever
            // intBpageNo holds.
            if (IsReporting)
            {
                queryParams["StockPageNo"] = 1;
                underlyingSpName = "Web_QueryWxStockDistributingListPrintAll";
            }

            return dbHelper.ExecuteProcedure(underlyingSpName, queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            DataTable sourceTable = QueryData;
            items.Add("总计库存数量");
            for (int i = cCustomerColumnStartIndex; i < this.TableColumnCount; i++)
            {
                items.Add(sourceTable.Columns[i].ColumnName);
            }
            // kcount is read from queryParams; a null value converts to 0.
            items.Add("_customercount", Convert.ToInt32(queryParams["kcount"]));
        }

        public void ExpandColumn(ColumnExpandInfo info)
        {
            DataTable sourceTable = QueryData;
            info.Name = "Customer";
            // For example, with TableColumnCount 16, columns 13, 14 and 15 each become a caption
            // and a data field under their own names.
            for (int i = cCustomerColumnStartIndex; i < this.TableColumnCount; i++)
            {
                string columnName = sourceTable.Columns[i].ColumnName;
                columnName = columnName.Substring(0, columnName.Length);
                // The Contains check stops a name from being added twice if the same info is
                // expanded again.
                if (!info.Captions.Contains(columnName))
                {
                    info.Captions.Add(columnName);
                    info.DataFields.Add(columnName);
                }
            }
        }
    }
}
