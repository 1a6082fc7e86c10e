/*
 * Builds a paged stock status report. The constructor seeds the shared queryParams, and DoQuery
 * maps them to the parameter names Web_Stock_List uses. It first tries the path behind
 * ReportSwitchHelper and falls back to calling the procedure directly. Either result passes
 * through GetResultTable, which adds formatted text columns and decimal sum* columns.
 * AddSummaryItems totals those sum* columns and shows them under the text columns.
 */
using System;
using System.Data;

using Carpa.XiWa.Script;
using Carpa.Web.Script;

using CarpaServer;
using CarpaServer.Check;
using CarpaServer.Help;

namespace CarpaServer.Stock
{
    [Serializable]
    public class StockStatusListDataSource : XWDbPagerDataSource
    {
        public StockStatusListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams and pageParams are the same object, so every assignment below also
            // changes the caller's parameters.
            queryParams = pageParams;
            queryParams.CheckSetValue("pricetype", "0");
            // These filters are always overwritten with empty strings, so values passed in for
            // them are discarded. Because startdate is blanked here, DoQuery sends a null Date
            // unless startdate is set again after construction.
            queryParams["usercode"] = "";
            queryParams["fullname"] = "";
            queryParams["entrycode"] = "";
            queryParams["standard"] = "";
            queryParams["type"] = "";
            queryParams["area"] = "";
            queryParams["startdate"] = "";
            // Reads from the same object it writes to, so this just replaces ktypename with its
            // string form.
            queryParams["ktypename"] = pageParams["ktypename"].ToString();
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["DisplayZero"] = 1;
            queryParams.CheckSetValue("ptypecategoryid", "");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            queryParams.CheckSetValue("OperatorId", UserInfo.UserID);
            // Copies page keys to the procedure's parameter names, filling OperatorId and stypeid
            // from UserInfo when they are missing.
            queryParams["Parid"] = queryParams["typeid"];
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
            queryParams["StypeIds"] = queryParams["stypeid"];
            queryParams["KtypeIds"] = queryParams["ktypeid"];
            queryParams["DisplayActual"] = queryParams.GetValue<int>("showkcinfo", 0);
            // Inverted flag: isshowstop 1 gives DisplayStop 0, and 0 or a missing value gives 1.
            queryParams["DisplayStop"] = queryParams.GetValue<int>("isshowstop", 0) == 1 ? 0 : 1;
            queryParams["pricetype"] = queryParams.GetValue<int>("pricetype", 0);
            queryParams["showstockstop"] = queryParams.GetValue<int>("showstockstop", 0);
            queryParams.CheckSetValue("ptypecategoryid", "");

            if (queryParams.GetValue<string>("startdate") == string.Empty)
                queryParams["Date"] = null;
            else
                queryParams["Date"] = queryParams.GetValue<DateTime>("startdate");
            queryParams["DisplayZero"] = queryParams.GetValue<int>("DisplayZero");

            #region
            bool IsExecuteOldProcess = false;
            DataTable dtNew = null;
            try
            {
                // The switched path is used only when the K03001 switch is on and it returns a
                // table. If it throws, including inside GetResultTable, the catch sends control to
                // the direct procedure call instead.
                if (ReportSwitchHelper.Switch("K03001"))
                {
                    dtNew = GetResultTable(ReportSwitchHelper.Exec("K03001", "Web_Stock_List", queryParams, true));
                }
                else
                {
                    IsExecuteOldProcess = true;
                }
            }
            catch 
            {
                IsExecuteOldProcess = true;
            }
            if (IsExecuteOldProcess || dtNew == null)
                return GetResultTable(AppUtilsFunction.ExecuteProcedure("Web_Stock_List", queryParams));
            else
                return dtNew; 
            #endregion
        }

        /// <summary>
        /// Each sum* item totals a decimal column but shows its total under the matching formatted
        /// column, so jj displays the sum of sumjj.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("nqty");
            items.Add("kqty");

            items.Add("sumjj").DisplayColumn = "jj";
            items.Add("sumjc").DisplayColumn = "jc";
            items.Add("sumsjczkc").DisplayColumn = "sjczkc";
            items.Add("sumwtwjs").DisplayColumn = "wtwjs";
            items.Add("sumstwjs").DisplayColumn = "stwjs";
            items.Add("sumsjyykc").DisplayColumn = "sjyykc";
            items.Add("total");
            items.Add("lockqty");
        }

        /// <summary>
        /// Changes dt in place and needs a table without these columns, because adding a name that
        /// already exists throws.
        /// </summary>
        public DataTable GetResultTable(DataTable dt)
        {

            dt.Columns.Add("unitrate", typeof(string));
            dt.Columns.Add("kunitrate", typeof(string));
            var DoubleUnit = UserConfig.DoubleUnit;//双计量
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

            decimal sonnum = 0;
            foreach (DataRow row in dt.Rows)
            {
                // With DoubleUnit off, bufullname is cleared before unitrate is built, so the text
                // ends at the rate.
                if (!DoubleUnit && row["sonnum"].ToString() != "0")
                    row["bufullname"] = "";
                if (Convert.ToDouble(row["rate"]) == 0)
                    row["unitrate"] = "";
                else
                    row["unitrate"] = "1" + row["kufullname"] + "=" + DigitConfig.FormaDigit(Convert.ToDecimal(row["rate"]), DigitType.TranslateRate) + row["bufullname"];
                // kunitrate is 0 when rate or qty is zero, which skips the translation; otherwise
                // StockUtils.Translate builds it from qty, rate and both unit names.
                if (Convert.ToDouble(row["rate"]) == 0 || Convert.ToDouble(row["qty"]) == 0)
                {
                    row["kunitrate"] = 0;
                }
                else
                {
                    row["kunitrate"] = StockUtils.Translate(Convert.ToDecimal(row["qty"]), Convert.ToDecimal(row["rate"]), row["bufullname"].ToString(), row["kufullname"].ToString());
                }
                //合计汇总
                row["sumjj"] = row["borrowqty"];
                row["sumjc"] = row["lendqty"];
                row["sumsjczkc"] = row["sjczqty"];
                row["sumwtwjs"] = row["wnqty"];
                row["sumstwjs"] = row["snqty"];
                row["sumsjyykc"] = row["sjyyqty"];
                sonnum = Convert.ToDecimal(row["sonnum"]);
                // This runs after unitrate and kunitrate are built, so for rows with a nonzero
                // sonnum it overrides them and blanks all unit text.
                if (sonnum != 0)
                {
                    row["unitrate"] = "";
                    row["bufullname"] = "";
                    row["kufullname"] = "";
                    row["kunitrate"] = "";
                    row["asufullname"] = "";
                }

                // The display columns hold the quantities as text formatted with the DigitType.Qty
                // digit setting.
                row["jj"] = DigitConfig.FormaDigit(Convert.ToDecimal(row["borrowqty"]), DigitType.Qty);
                row["jc"] = DigitConfig.FormaDigit(Convert.ToDecimal(row["lendqty"]), DigitType.Qty);
                row["sjczkc"] = DigitConfig.FormaDigit(Convert.ToDecimal(row["sjczqty"]), DigitType.Qty);
                row["wtwjs"] = DigitConfig.FormaDigit(Convert.ToDecimal(row["wnqty"]), DigitType.Qty);
                row["stwjs"] = DigitConfig.FormaDigit(Convert.ToDecimal(row["snqty"]), DigitType.Qty);
                row["sjyykc"] = DigitConfig.FormaDigit(Convert.ToDecimal(row["sjyyqty"]), DigitType.Qty); 
            }
            return dt;
        }
    }
}
