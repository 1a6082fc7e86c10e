/*
 * Runs the Web_NewStock_Line procedure to page stock status by product and adds display and
 * summary columns to the result. The constructor seeds sort order, zero-quantity display, operator
 * and filter defaults into the page parameters. DoQuery maps the page's parameter names onto the
 * procedure's names before the call. GetResultTable then fills each row with unit-relation text, a
 * converted stock-unit quantity and formatted quantities, and AddSummaryItems totals the raw
 * numeric copies while showing them in the formatted columns.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Windows.Forms;

namespace CarpaServer.Stock
{
    [Serializable()]
    public class NewStockStatusLineDataSource : XWDbPagerDataSource
    {

        public NewStockStatusLineDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["sorttype"] = "";
            this.queryParams["sortfield"] = "usercode";

            // showzeroqty is seeded from DisplayZero, defaulting to 1, and DoQuery later copies it
            // back into DisplayZero for the procedure.
            this.queryParams.CheckSetValue("showzeroqty", this.queryParams.GetValue<int>("DisplayZero", 1));
            this.queryParams["OperatorID"] = UserInfo.UserID;
            this.queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
            this.queryParams.CheckSetValue("dwgno", "");
            this.queryParams.CheckSetValue("generaldwgno", "");
            this.queryParams.CheckSetValue("pycode", "");

        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            queryParams.CheckSetValue("OperatorId", UserInfo.UserID);
            this.queryParams["Parid"] = this.queryParams["typeid"];
            this.queryParams["StypeIds"] = this.queryParams["stypeid"];
            this.queryParams["KtypeIds"] = this.queryParams["ktypeid"];
            this.queryParams["DisplayActual"] = this.queryParams.GetValue<int>("showkcinfo", 0);
            // The page flag is inverted for the procedure: isshowstop 1 gives DisplayStop 0, and 0
            // or a missing value gives 1.
            this.queryParams["DisplayStop"] = this.queryParams.GetValue<int>("isshowstop", 0) == 1 ? 0 : 1;
            this.queryParams["PriceType"] = this.queryParams.GetValue<int>("pricetype", 0);

            // An empty startdate passes a null Date so the procedure gets no date, and any other
            // value is parsed as a DateTime.
            if (queryParams.GetValue<string>("startdate") == string.Empty) this.queryParams["Date"] = null;
            else this.queryParams["Date"] = queryParams.GetValue<DateTime>("startdate");

            this.queryParams["DisplayZero"] = this.queryParams["showzeroqty"];
            this.queryParams["FilterPtypeFullname"] = this.queryParams["fullname"];
            this.queryParams["FilterPtypeUserCode"] = this.queryParams["usercode"];
            this.queryParams["FilterPtypeEntryCode"] = this.queryParams["entrycode"];
            this.queryParams["showstockstop"] = this.queryParams.GetValue<int>("showstockstop", 0);
            this.queryParams["FilterPtypeArea"] = this.queryParams["area"];
           
            // The whole queryParams set is passed as the procedure's arguments, so the renamed
            // keys above must be in place before this call.
            return GetResultTable(AppUtilsFunction.ExecuteProcedure("Web_NewStock_Line",this.queryParams));
        }

        public DataTable GetResultTable(DataTable dt)
        {
            bool bl = UserConfig.DoubleUnit;//双单位开关
            // The text columns hold formatted display strings, and the decimal sum columns below
            // hold raw copies so summaries can add numbers.
            dt.Columns.Add("dwgx", typeof(string));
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



            foreach (DataRow row in dt.Rows)
            {
                // The raw quantities are copied before formatting; AddSummaryItems totals these
                // columns and shows the result under the matching text column.
                row["sumjj"] = row["borrowqty"];
                row["sumjc"] = row["lendqty"];
                row["sumsjczkc"] = row["sjczqty"];
                row["sumwtwjs"] = row["wnqty"];
                row["sumstwjs"] = row["snqty"];
                row["sumsjyykc"] = row["sjyyqty"];

                string baseunitfullname = row["baseunitfullname"].ToString();
                string stockunitfullname = row["stockunitfullname"].ToString();
                decimal rate = 0;
                // Convert.ToDecimal throws on DBNull, so every row must carry non-null sonnum and
                // stockunitrate values.
                decimal sonnum =  Convert.ToDecimal(row["sonnum"]);
                decimal stockunitrate =Convert.ToDecimal( row["stockunitrate"]);

                // The unit relation is written only when sonnum is 0, both unit names are set and
                // the rate is nonzero. For example, rate 12 with units box and piece gives
                // "1box=12piece", with the rate formatted by DigitConfig.
                if (sonnum == 0 && stockunitfullname!="" && baseunitfullname!="" && stockunitrate!=0) 
                {
                    row["dwgx"] = "1" + stockunitfullname + "=" + DigitConfig.FormaDigit(stockunitrate, DigitType.TranslateRate) + baseunitfullname;
                }
                else
                {
                    row["dwgx"] ="";
                }

                


                // A zero rate or zero quantity stores 0 instead of calling StockUtils.Translate.
                // Otherwise the base quantity is converted using the stock unit rate and both unit
                // names.
                if (Convert.ToDouble(row["stockunitrate"]) == 0 || Convert.ToDouble(row["qty"]) == 0)
                {
                    row["kunitrate"] = 0;
                }
                else
                {
                    row["kunitrate"] = StockUtils.Translate(Convert.ToDecimal(row["qty"]), stockunitrate, baseunitfullname, stockunitfullname);
                }

                // Each quantity is formatted with the Qty digit setting into its text column,
                // paired with the sum column set above.
                row["jj"] = DigitConfig.FormaDigit(Convert.ToDecimal(row["borrowqty"]), DigitType.Qty);
                row["jc"] = DigitConfig.FormaDigit(Convert.ToDecimal(row["lendqty"]), DigitType.Qty);
                row["sjczkc"] = DigitConfig.FormaDigit(Convert.ToDecimal(row["sjczqty"]), DigitType.Qty);
                row["wtwjs"] = DigitConfig.FormaDigit(Convert.ToDecimal(row["wnqty"]), DigitType.Qty);
                row["stwjs"] = DigitConfig.FormaDigit(Convert.ToDecimal(row["snqty"]), DigitType.Qty);
                row["sjyykc"] = DigitConfig.FormaDigit(Convert.ToDecimal(row["sjyyqty"]), DigitType.Qty);
            }
            return dt;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            // The total is computed on sumjj but displayed in jj, and the next four items pair
            // their columns the same way.
            items.Add("sumjj").DisplayColumn = "jj";
            items.Add("sumjc").DisplayColumn = "jc";
            items.Add("sumsjczkc").DisplayColumn = "sjczkc";
            items.Add("sumwtwjs").DisplayColumn = "wtwjs";
            items.Add("sumstwjs").DisplayColumn = "stwjs";
            items.Add("sumsjyykc").DisplayColumn = "sjyykc";
            items.Add("total");
            items.Add("kqty");
            items.Add("nqty");
        }
    }
}
