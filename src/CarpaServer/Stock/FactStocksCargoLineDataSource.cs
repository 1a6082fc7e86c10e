/*
 * Runs the stored procedure Web_QueryFactStockDisLine for stock broken out by customer. It keeps
 * the result table and the procedure's output parameters so the grid can build totals and customer
 * columns from them. The constructor seeds the paging and display defaults. DoQuery must run
 * before AddSummaryItems or ExpandColumn, since both read the queried columns and
 * data["colCount"]. From column index 8 onward, the table holds three columns for each customer.
 */
using System;
using System.Collections.Generic;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;
using Carpa.Web.Framework;

namespace CarpaServer.Stock
{
    /// <summary>
    /// 商品账龄数据。
    /// </summary>
    [Serializable]
    public class FactStocksCargoLineDataSource : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        /// <summary>
        /// Columns before this index are fixed fields. Per-customer columns start here and come in
        /// groups of three.
        /// </summary>
        const int cCustomerColumnStartIndex = 8;

        /// <summary>
        /// Output parameters of the procedure, filled by DoQuery. AddSummaryItems reads colCount
        /// from here.
        /// </summary>
        [NeedSerialized]
        private IHashObject data = new HashObject();
        [NonSerialized]
        private DataTable table = null;

        public FactStocksCargoLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            FieldNameIgnoreCase = false;
            // The caller's parameter object is used directly, so the defaults below are written
            // into it.
            queryParams = pageParams;

            // Stock pages start at the first page. DoQuery copies this into StockPageNo.
            queryParams["intBpageNo"] = 1;
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams.CheckSetValue("stypeid", "");

            queryParams["unitconvert"] = 3;
            queryParams["colcount"] = 0;
            queryParams["showzeroqty"] = "0"; //是否显示零库存 2016.7.15
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // All rows come back as one page. Paging only applies to the stock columns, through
            // StockPageNo and StockPageRows.
            queryParams["PageRows"] = 9999999;
            queryParams["StockPageRows"] = 10;
            queryParams["GoPageNo"] = 1;
            queryParams["Flag"] = 1;
            queryParams["Index"] = 1;
            queryParams["Sort"] = "ASC";
            queryParams["StockPageNo"] = queryParams["intBpageNo"];
            queryParams["srcKTypeId"] = queryParams["ktypeid"];
            queryParams["szEntryCode"] = queryParams["entrycode"];
            queryParams["PTypeIdMx"] = queryParams["ptypeid"];
            queryParams["showstockstop"] = queryParams.GetValue<int>("showstockstop", 0);

            string proName = "Web_QueryFactStockDisLine";
            if (IsReporting)
            {
                // Reports ask for every stock column on a single page, instead of 10 per page.
                queryParams["StockPageNo"] = 1;
                queryParams["StockPageRows"] = 9999999;
            }

            table = dbHelper.ExecuteProcedureAndOutputParameter(proName, out data, queryParams);

            table.Columns.Remove("ptypeid"); //Web_QueryFactStockDisLine中为了序号功能返回了ptypeid字段，但id字段被隐藏了，所以这个没用了，从结果表中删除。
            return table;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            DataTable dt = QueryData;
            items.Add("总计实物库存");
            items.Add("总计浮动数量");

            // Every customer column from index 8 to the end gets a total.
            for (int i = cCustomerColumnStartIndex; i < TableColumnCount; i++)
            {
                items.Add(dt.Columns[i].ColumnName);
            }
            // Passes the customer count from the procedure's output parameters on to the client.
            items.Add("_customercount", data["colCount"]);
        }

        public void ExpandColumn(ColumnExpandInfo info)
        {
            DataTable dt = QueryData;
            info.Name = "Customer";
            // Steps by 3 because each customer has three columns: 实物库存, 浮动数量 and 自定义辅助数量.
            for (int i = cCustomerColumnStartIndex; i < TableColumnCount; i += 3)
            {
                string val = dt.Columns[i].ColumnName;
                // Drops the four-character suffix to get the customer caption. For example,
                // "X实物库存" gives "X", which then rebuilds "X实物库存", "X浮动数量" and "X自定义辅助数量".
                val = val.Substring(0, val.Length - 4);
                // A customer caption that has already been added is skipped, so no column group is
                // duplicated.
                if (info.Captions.Contains(val))
                {
                    continue;
                }

                info.Captions.Add(val);
                info.DataFields.Add(val + "实物库存");

                // The 浮动数量 field is left out only in reports when double units are turned off.
                if (UserConfig.DoubleUnit || !base.IsReporting)
                {
                    info.DataFields.Add(val + "浮动数量");
                }

                info.DataFields.Add(val +"自定义辅助数量");
            }
        }
    }
}
