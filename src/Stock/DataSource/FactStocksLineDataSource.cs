/*
 * Builds a paged stock-on-hand list, one line per product, from the stored procedure
 * Web_QueryFactStocks_Line. The constructor fixes the sort order and seeds defaults for
 * zero-quantity display, operator, stock type and code filters. DoQuery copies the page's filter
 * keys onto the parameter names the procedure reads, runs it through AppUtilsFunction and passes
 * the table to GetResultTable. GetResultTable adds two display columns to each row.
 * AddSummaryItems names the quantity columns that get totals.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Stock
{
    [Serializable]
    public class FactStocksLineDataSource : XWDbPagerDataSource
    {
        public FactStocksLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // The sort is always reset to usercode, whatever the caller sent.
            queryParams["sorttype"] = "";
            queryParams["sortfield"] = "usercode";
            // showzeroqty is seeded from DisplayZero, defaulting to 1. DoQuery later copies it
            // back into DisplayZero.
            queryParams.CheckSetValue("showzeroqty", queryParams.GetValue<int>("DisplayZero", 1));
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
            queryParams.CheckSetValue("dwgno", "");
            queryParams.CheckSetValue("generaldwgno", "");
            queryParams.CheckSetValue("pycode", "");
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            queryParams.CheckSetValue("OperatorId", UserInfo.UserID);
            // Each of these lines copies a page key to the name the procedure expects, keeping
            // both keys in queryParams.
            queryParams["Parid"] = queryParams["typeid"];
            queryParams["StypeIds"] = queryParams["stypeid"];
            queryParams["KtypeIds"] = queryParams["ktypeid"];
            queryParams["DisplayActual"] = queryParams.GetValue<int>("showkcinfo", 0);
            // The flag is inverted: isshowstop 1 gives DisplayStop 0, and any other value, missing
            // included, gives 1.
            queryParams["DisplayStop"] = queryParams.GetValue<int>("isshowstop", 0) == 1 ? 0 : 1;
            queryParams["PriceType"] = queryParams.GetValue<int>("pricetype", 0);
            // The boolean is sent as 1 or 0.
            queryParams["vpathVisible"] = queryParams.GetValue<bool>("vpathVisible", false) ? 1 : 0;
            // An empty startdate sends a null Date. Any other value is read as a DateTime.
            if (queryParams.GetValue<string>("startdate")==string.Empty) queryParams["Date"]=null;
            else queryParams["Date"]= queryParams.GetValue<DateTime>("startdate");
            queryParams["DisplayZero"] = queryParams["showzeroqty"];
            queryParams["FilterPtypeFullname"] = queryParams["fullname"];
            queryParams["FilterPtypeUserCode"] = queryParams["usercode"];
            queryParams["FilterPtypeEntryCode"] = queryParams["entrycode"];
            queryParams["FilterPtypeArea"] = queryParams["area"];
            queryParams["showstockstop"] = queryParams.GetValue<int>("showstockstop", 0);
            queryParams["intItypeId"] = queryParams.GetValue<string>("intItypeId", "0");
            queryParams["ptypecategoryid"] = queryParams.GetValue<string>("ptypecategoryid", "");
            return GetResultTable(AppUtilsFunction.ExecuteProcedure("Web_QueryFactStocks_Line", queryParams));
        }

        /// <summary>
        /// Changes the given table in place, adding dwgx and kunitrate, and returns that same
        /// table.
        /// </summary>
        public DataTable GetResultTable(DataTable dt)
        {
            bool dec = UserConfig.DoubleUnit;

            dt.Columns.Add("dwgx", typeof(string));
            dt.Columns.Add("kunitrate", typeof(string));
            string sUnit, kUnit;
            decimal unitRate = 0;
            decimal ln = 0;
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                sUnit = dr["baseunitfullname"].ToString();
                kUnit = dr["stockunitfullname"].ToString();

                ln = Convert.ToDecimal(dr["sonnum"]);
                unitRate = Convert.ToDecimal(dr["stockunitrate"]);
                // The unit text is filled only when sonnum is 0, both unit names are set and the
                // rate is nonzero. For example, stock unit "box", rate 12 and base unit "pcs" give
                // "1box=12pcs", with the rate formatted by DigitConfig. All other rows get "".
                if (ln == 0 && kUnit != "" && sUnit != "" && unitRate != 0)
                    dr["dwgx"] = "1" + kUnit + "=" + DigitConfig.FormaDigit(unitRate, DigitType.TranslateRate) + sUnit;
                else
                    dr["dwgx"] = "";

                // When the rate or qty is zero, the row gets 0 and StockUtils.Translate is not
                // called.
                if (Convert.ToDouble(dr["stockunitrate"]) == 0 || Convert.ToDouble(dr["qty"]) == 0)
                {
                    dr["kunitrate"] = 0;
                }
                else
                {
                    dr["kunitrate"] = StockUtils.Translate(Convert.ToDecimal(dr["qty"]), unitRate, sUnit, kUnit);
                }
            }

            return dt;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // Totals are shown for the qty, kqty and nqty columns.
            items.Add("qty");
            items.Add("kqty");
            items.Add("nqty");
        }
    }
}
