/*
 * Pager data source for a stock distribution grid in which every result column from index 9 onward
 * belongs to a repeating per-customer block. The constructor prepares the query parameters, with
 * showzeroqty defaulting to 1 and an empty sort. DoQuery passes them to a stored procedure.
 * AddSummaryItems and ExpandColumn both read the trailing columns of QueryData, the first to pick
 * totals and the second to build the Customer column's captions and data fields.
 */
namespace CarpaServer.Stock
{
    using Carpa.Web.Script;
    using Carpa.XiWa.Script;
    using System;
    using System.Data;
    using System.Runtime.CompilerServices;

    [Serializable]
    public class NewStockDistributingLineDataSource : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        private const int cCustomerColumnStartIndex = 9;
        [NonSerialized]
        private DataTable table;

        public NewStockDistributingLineDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            base.FieldNameIgnoreCase = false;
            // Because the caller's parameter object is stored directly, the operatorID overwrite
            // and any keys set below also appear in the caller's object.
            base.queryParams = pageParams;
            base.queryParams["operatorID"] = UserInfo.UserID;
            base.queryParams.CheckSetValue("stypeid", "");
            base.queryParams.CheckSetValue("ktypeid", "");
            base.queryParams.CheckSetValue("ptypeid", "");
            base.queryParams.CheckSetValue("unitconvert", "3");
            base.queryParams.CheckSetValue("EntryCode", "");
            base.queryParams.CheckSetValue("usercode", "");
            base.queryParams.CheckSetValue("FullName", "");
            base.queryParams.CheckSetValue("showzeroqty", 1);
            base.queryParams.CheckSetValue("sort", "");
        }
        /// <summary>
        /// Three fixed totals are added, then each trailing column except those containing
        /// StockPrice or '仓库名称', and last the result row count as _customercount.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            DataTable queryData = base.QueryData;
            items.Add("sumqty");
            items.Add("sumcosttotal");
            items.Add("sumnqty");
            for (int i = 9; i < base.TableColumnCount; i++)
            {
                if ((queryData.Columns[i].ColumnName.Contains("StockPrice") || queryData.Columns[i].ColumnName.Contains("仓库名称")))
                {
                    continue;
                }
                items.Add(queryData.Columns[i].ColumnName);
            }
            items.Add("_customercount", queryData.Rows.Count);
        }

        public void ExpandColumn(ColumnExpandInfo info)
        {
            DataTable queryData = base.QueryData;
            info.Name = "Customer";
            for (int i = 9; i < base.TableColumnCount; i++)
            {
                string columnName = queryData.Columns[i].ColumnName;
                if (columnName.Contains("仓库名称"))
                {
                    // Because the name contains a four-character literal, both Substring calls
                    // succeed; positions 2 and 3 are removed, so 'ABxy仓库名称' yields 'AB仓库名称'.
                    string item = columnName.Substring(0, 2) + columnName.Substring(4);
                    if (info.Captions.Contains(item))
                    {
                        // When the caption is a duplicate, the loop moves on before the DataFields
                        // step, so that name column gets no data field.
                        continue;
                    }
                    info.Captions.Add(item);
                }
                if (columnName.Contains("StocknQty"))
                {
                    // StocknQty columns are shown only when double units are on or the data source
                    // is not reporting.
                    if (UserConfig.DoubleUnit || !base.IsReporting)
                    {
                        info.DataFields.Add(columnName);
                    }
                }
                else
                {
                    info.DataFields.Add(columnName);
                }
            }
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure("Web_newQueryStockDistributingLine", base.queryParams);
        }
    }
}
