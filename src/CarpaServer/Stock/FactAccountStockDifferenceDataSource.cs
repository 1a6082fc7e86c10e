/*
 * Builds the paged stock-difference report. The constructor and DoQuery turn the page parameters
 * into stored-procedure arguments. The list procedure runs through a report switch, or directly
 * when the switch is off, fails or yields no table. Either way the rows go through GetResultTable,
 * which adds display columns before the pager gets the table. AddSummaryItems names the quantity
 * columns to be totalled.
 */
using System;
using CarpaServer.Help;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Stock
{
    [Serializable()]
    public class FactAccountStockDifferenceDataSource : XWDbPagerDataSource
    {
        public FactAccountStockDifferenceDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams.CheckSetValue("pricetype", "0");
            this.queryParams["usercode"] = "";
            this.queryParams["fullname"] = "";
            this.queryParams["entrycode"] = "";
            this.queryParams["OperatorID"] = UserInfo.UserID;
            // DisplayZero is forced to 1 here, so the default of 1 read back in DoQuery is what
            // normally applies.
            this.queryParams["DisplayZero"] = 1;
            // Convert.ToInt32 turns a missing (null) isshowstop into 0.
            this.queryParams["isshowstop"] = Convert.ToInt32(pageParams["isshowstop"]);
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            this.queryParams.CheckSetValue("OperatorId",UserInfo.UserID);
            // Parid carries the typeid filter, or an empty string when typeid is absent.
            this.queryParams["Parid"] = (this.queryParams.GetValue<string>("typeid", string.Empty)==null? string.Empty:this.queryParams.GetValue<string>("typeid", string.Empty));
            this.queryParams["StypeIds"] = this.queryParams["stypeid"];
            this.queryParams["PtypeIds"] = this.queryParams["ptypeid"];
            this.queryParams["KtypeIds"] = this.queryParams["ktypeid"];
            // The flag is inverted: isshowstop 1 gives DisplayStop 0, and any other value, such as
            // 0, gives DisplayStop 1.
            this.queryParams["DisplayStop"] = (this.queryParams.GetValue<int>("isshowstop", 0) == 1 ? 0 : 1);
            this.queryParams["DisplayZero"] = this.queryParams.GetValue<int>("DisplayZero", 1);
            // An empty startdate passes a null Date to the procedure instead of a parsed date.
            if (this.queryParams.GetValue<string>("startdate") == string.Empty)
                this.queryParams["Date"] = null;
            else
                this.queryParams["Date"] = this.queryParams.GetValue<DateTime>("startdate");

            bool isUseCSharp = false;
            DataTable dataTable = null;
            try
            {
                // If the switch path throws anything, including a failure inside GetResultTable,
                // the catch sets the flag so the direct procedure call runs instead.
                if (Help.ReportSwitchHelper.Switch("K03001"))
                    dataTable = GetResultTable(Help.ReportSwitchHelper.Exec("K03001", "Web_FactAccountStockDifference_List", this.queryParams, true));
                else
                    isUseCSharp = true;
            }
            catch
            {
                isUseCSharp = true;
            }
            
 
            if (isUseCSharp || dataTable == null)
            {
                return GetResultTable(AppUtilsFunction.ExecuteProcedure("Web_FactAccountStockDifference_List", this.queryParams));
            }
            else
            {
                return dataTable;
            }
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("kqty");
            items.Add("nqty");
            items.Add("fqty");
            items.Add("fkqty");
            items.Add("fnqty");
        }

        public System.Data.DataTable GetResultTable(System.Data.DataTable dt)
        {
            // These columns are added unconditionally, so each table may pass through here only
            // once.
            dt.Columns.Add("unitrate", typeof(string));
            dt.Columns.Add("dqty", typeof(decimal));
            dt.Columns.Add("ifserialdisplay", typeof(string));
            bool isRealSonNumSet = UserConfig.DoubleUnit;
            decimal sonNum = 0;
            foreach (System.Data.DataRow item in dt.Rows)
            {
                // Without double-unit configuration, rows whose sonnum text is not "0" lose their
                // base-unit names before the rate text is built.
                if (!isRealSonNumSet && item["sonnum"].ToString() != "0")
                {
                    item["bufullname"] = "";
                    item["fbufullname"] = "";
                }

                // For example, rate 12 with kufullname "box" and bufullname "pcs" gives
                // "1box=12pcs", with the number formatted by DigitConfig; a rate of 0 gives an
                // empty string.
                if (Convert.ToDouble(item["rate"]) == 0)
                    item["unitrate"] = "";
                else
                    item["unitrate"] = "1" + item["kufullname"] + "="
                        + DigitConfig.FormaDigit(Convert.ToDecimal(item["rate"]), DigitType.TranslateRate)
                        + item["bufullname"];

                sonNum = Convert.ToDecimal(item["sonnum"]);

                // A nonzero sonnum blanks every unit field, including the rate text just built.
                if (sonNum != 0)
                {
                    item["unitrate"] = "";
                    item["bufullname"] = "";
                    item["kufullname"] = "";
                    item["asufullname"] = "";
                    item["fbufullname"] = "";
                    item["fkufullname"] = "";
                    item["fasufullname"] = "";
                }

                // Only ifserial equal to 1 shows the marked text; every other value shows "-".
                item["ifserialdisplay"] = Convert.ToInt32(item["ifserial"]) == 1 ? "强制" : "-";
                // For example, qty 10 and fqty 7 give dqty 3.
                item["dqty"] = Convert.ToDecimal(item["qty"]) - Convert.ToDecimal(item["fqty"]);
            }
            return dt;

        }
    }
}
