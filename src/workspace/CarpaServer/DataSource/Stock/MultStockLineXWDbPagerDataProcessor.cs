/*
 * Runs the Gp_MultStockLine stored procedure for a paged stock listing and adds unit display
 * columns to its result. The constructor fills queryParams from the page parameters plus fixed
 * defaults. DoQuery passes those parameters to the procedure and hands the returned table to
 * GetResultTable. GetResultTable reads proot from the same parameters to decide whether to fill
 * dwgx and kunitrate on each row. AddSummaryItems names the columns that get totals.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Data;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Stock
{
    /// <summary>
    /// MultStockLine
    /// </summary>
    [Serializable]
    public class MultStockLineXWDbPagerDataProcessor : XWDbPagerDataSource
    {
        /// <summary>
        /// pageParams must hold IsCheck as a bool, or the cast below throws.
        /// </summary>
        public MultStockLineXWDbPagerDataProcessor(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["stypeid"] = pageParams["stypeid"];
            // The page's ktypeid and ptypeid are renamed to the procedure's parameter names
            // szKtypeId and Parid.
            queryParams["szKtypeId"] = pageParams["ktypeid"];//仓库编号
            queryParams["showzeroqty"] = ((bool)pageParams["IsCheck"]) ? "1" : "0"; //卡片样式 1 显示 : 0 不显示  
            queryParams["Parid"] = pageParams["ptypeid"];
            // The procedure takes filter and sort options that this page does not offer, so they
            // are sent as empty strings, and PriceType is sent as 0.
            queryParams["EndDataPoint"] = "";
            queryParams["szPeriod"] = "";
            queryParams["usercode"] = "";
            queryParams["fullname"] = "";
            queryParams["sorttype"] = "";
            queryParams["SortField"] = "";
            queryParams["IfLendBorrow"] = "1";

            queryParams["EntryCode"] = "";
            queryParams["Standard"] = "";
            queryParams["type"] = "";
            queryParams["area"] = "";
            queryParams["dwgno"] = "";
            queryParams["generaldwgno"] = "";
            queryParams["pycode"] = "";
            queryParams["PriceType"] = 0;

            // A proot supplied by the caller is kept. Only a missing one defaults to empty, so
            // GetResultTable can read it without a key check.
            if (!queryParams.ContainsKey("proot")) queryParams["proot"] = "";

            // Normalises showstockstop to an int, with 0 when it is absent.
            queryParams["showstockstop"] = queryParams.GetValue<int>("showstockstop", 0);
        }

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            return GetResultTable(AppUtilsFunction.ExecuteProcedure("Gp_MultStockLine", queryParams));
        }

        public DataTable GetResultTable(DataTable dt)
        {
            bool dwFlag = UserConfig.DoubleUnit; //true 为单位
            dt.Columns.Add("dwgx", typeof(string));
            dt.Columns.Add("kunitrate", typeof(string));
            // The derived columns are filled only when proot is empty. Otherwise they stay DBNull.
            if (queryParams["proot"].ToString() == "")
            {
                string baseunitfullname, stockunitfullname;
                decimal stockunitrat = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    baseunitfullname = dr["baseunitfullname"].ToString();
                    stockunitfullname = dr["stockunitfullname"].ToString();
                    stockunitrat = Convert.ToDecimal(dr["stockunitrate"]);
                    // For example, stock unit box, base unit pc and a rate formatted as 12 give
                    // "1box=12pc".
                    dr["dwgx"] = "1" + stockunitfullname + "=" + DigitConfig.FormaDigit(stockunitrat, DigitType.TranslateRate) + baseunitfullname;
                    // A zero rate or a zero quantity gives 0 directly, without calling
                    // StockUtils.Translate.
                    if (Convert.ToDouble(dr["stockunitrate"]) == 0 || Convert.ToDouble(dr["qty"]) == 0)
                    {
                        dr["kunitrate"] = 0;
                    }
                    else
                    {
                        dr["kunitrate"] = StockUtils.Translate(Convert.ToDecimal(dr["qty"]), stockunitrat, baseunitfullname, stockunitfullname);
                    }
                }
            }

            return dt;
        }

        /// <summary>
        /// The qty, total, kqty and nqty columns are totalled in the grid's summary row.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
            items.Add("kqty");
            items.Add("nqty");

        }
    }
}
