/*
 * Produces stock line rows for the current operator by running the Web_Stock_Line procedure and
 * preparing its table for display. The constructor takes the caller's page parameters as
 * queryParams and seeds defaults. DoQuery copies the page's keys onto the names the procedure is
 * given. GetResultTable then adds text and decimal columns to every returned row. AddSummaryItems
 * totals the decimal sum columns and shows each total under its formatted text column, so it
 * depends on GetResultTable having added those columns.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Stock
{
    [Serializable]
    public class StockStatusLineDataSource : XWDbPagerDataSource
    {
        public StockStatusLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {

            // queryParams is the caller's hash itself, not a copy, so every key set here and in
            // DoQuery is also visible to the caller.
            queryParams = pageParams;
            queryParams["sorttype"] = "";
            queryParams["sortfield"] = "usercode";
            // showzeroqty is seeded from DisplayZero, which defaults to 1; DoQuery later writes
            // showzeroqty back into DisplayZero.
            queryParams.CheckSetValue("showzeroqty", queryParams.GetValue<int>("DisplayZero", 1));
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
            queryParams.CheckSetValue("dwgno", "");
            queryParams.CheckSetValue("generaldwgno", "");
            queryParams.CheckSetValue("pycode", "");
            queryParams.CheckSetValue("ptypecategoryid", "");
            
        }
        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {

            queryParams.CheckSetValue("OperatorId", UserInfo.UserID);
            queryParams["Parid"] = queryParams["typeid"];
            queryParams["StypeIds"] = queryParams["stypeid"];
            queryParams["KtypeIds"] = queryParams["ktypeid"];
            queryParams["DisplayActual"] = queryParams.GetValue<int>("showkcinfo", 0);
            // The flag is inverted: isshowstop 1 gives DisplayStop 0, and any other value,
            // including a missing one read as 0, gives 1.
            queryParams["DisplayStop"] = queryParams.GetValue<int>("isshowstop", 0) == 1 ? 0 : 1;
            queryParams["pricetype"] = queryParams.GetValue<int>("pricetype", 0);
            // The boolean is turned into 1 or 0 before it is passed to the procedure.
            queryParams["vpathVisible"] = queryParams.GetValue<bool>("vpathVisible", false) ? 1 : 0;


            // An empty startdate passes a null Date; any other value is read as a DateTime.
            if (queryParams.GetValue<string>("startdate") == string.Empty)
                queryParams["Date"] = null;
            else
                queryParams["Date"] = queryParams.GetValue<DateTime>("startdate");
            queryParams["DisplayZero"] = queryParams["showzeroqty"];

            queryParams["FilterPtypeFullname"] = queryParams["fullname"];
            queryParams["FilterPtypeUserCode"] = queryParams["usercode"];
            queryParams["FilterPtypeEntryCode"] = queryParams["entrycode"];
            queryParams["FilterPtypeArea"] = queryParams["area"];
            queryParams["showstockstop"] = queryParams.GetValue<int>("showstockstop", 0);
            queryParams["intItypeId"] = queryParams.GetValue<string>("intItypeId", "0");


            return GetResultTable(AppUtilsFunction.ExecuteProcedure("Web_Stock_Line", queryParams));


        }
        /// <summary>
        /// 单位换算转换
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public DataTable GetResultTable(DataTable dt)
        {
            bool sort = UserConfig.DoubleUnit;
            dt.Columns.Add("dwgx", typeof(string));//单位改为:换算公式,如1件=1000KG
            dt.Columns.Add("kunitrate", typeof(string));
            dt.Columns.Add("jj", typeof(string));
            dt.Columns.Add("jc", typeof(string));
            dt.Columns.Add("sjczkc", typeof(string));
            dt.Columns.Add("wtwjs", typeof(string));
            dt.Columns.Add("stwjs", typeof(string));
            dt.Columns.Add("sjyykc", typeof(string));

            dt.Columns.Add("sumjj", typeof(decimal));
            dt.Columns.Add("sumjc", typeof(decimal));
            dt.Columns.Add("sumsjczkc", typeof(decimal));
            dt.Columns.Add("sumwtwjs", typeof(decimal));
            dt.Columns.Add("sumstwjs", typeof(decimal));
            dt.Columns.Add("sumsjyykc", typeof(decimal));

            string baseunit, stockunit;
            decimal stockRate = 0;
            decimal sonnum = 0;


            // Each row keeps its raw quantities as decimals in the sum columns so they can be
            // totalled, and also gets the same values as text formatted with the Qty digit
            // setting.
            foreach (DataRow row in dt.Rows)
            {

                row["sumjj"] = row["borrowqty"];
                row["sumjc"] = row["lendqty"];
                row["sumsjczkc"] = row["sjczqty"];
                row["sumwtwjs"] = row["wnqty"];
                row["sumstwjs"] = row["snqty"];
                row["sumsjyykc"] = row["sjyyqty"];


                baseunit = row["baseunitfullname"].ToString();
                stockunit = row["stockunitfullname"].ToString();
                sonnum = Convert.ToDecimal(row["sonnum"]);
                stockRate = Convert.ToDecimal(row["stockunitrate"]);
                // The conversion text is built only when sonnum is 0, both unit names are
                // non-empty and the rate is non-zero; for example, stockunit 箱, rate 12 and
                // baseunit 个 give 1箱=12个 when the TranslateRate format shows 12 as 12. In every
                // other case dwgx is empty.
                if (sonnum == 0 && stockunit != "" &&
                    baseunit != "" && stockRate != 0)
                {
                    row["dwgx"] = "1" + stockunit + "=" + DigitConfig.FormaDigit(stockRate, DigitType.TranslateRate) + baseunit;
                }
                else
                    row["dwgx"] = "";

                // kunitrate is 0 when either the stock unit rate or the quantity is zero, so
                // StockUtils.Translate is called only with a non-zero rate and quantity.
                if (Convert.ToDouble(row["stockunitrate"]) == 0 || Convert.ToDouble(row["qty"]) == 0)
                {
                    row["kunitrate"] = 0;
                }
                else
                {
                    row["kunitrate"] = StockUtils.Translate(Convert.ToDecimal(row["qty"]), stockRate, baseunit, stockunit);
                }
                row["jj"] = DigitConfig.FormaDigit(Convert.ToDecimal(row["borrowqty"]), DigitType.Qty);
                row["jc"] = DigitConfig.FormaDigit(Convert.ToDecimal(row["lendqty"]), DigitType.Qty);
                row["sjczkc"] = DigitConfig.FormaDigit(Convert.ToDecimal(row["sjczqty"]), DigitType.Qty);
                row["wtwjs"] = DigitConfig.FormaDigit(Convert.ToDecimal(row["wnqty"]), DigitType.Qty);
                row["stwjs"] = DigitConfig.FormaDigit(Convert.ToDecimal(row["snqty"]), DigitType.Qty);
                row["sjyykc"] = DigitConfig.FormaDigit(Convert.ToDecimal(row["sjyyqty"]), DigitType.Qty);
            }
            return dt;
        }

        /// <summary>
        /// Plain columns are summed as they are; each sum column is totalled, but its total is
        /// displayed under the matching formatted text column, for example sumjj under jj.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("sumjj").DisplayColumn = "jj";
            items.Add("sumjc").DisplayColumn = "jc";
            items.Add("sumsjczkc").DisplayColumn = "sjczkc";
            items.Add("sumwtwjs").DisplayColumn = "wtwjs";
            items.Add("sumstwjs").DisplayColumn = "stwjs";
            items.Add("sumsjyykc").DisplayColumn = "sjyykc";
            items.Add("total");
            items.Add("kqty");
            items.Add("nqty");
            items.Add("lockqty");
        }
    }
}
