/*
 * Backs a paged stock-quantity list. The constructor seeds the parameter hash with defaults,
 * DoQuery maps those parameters onto the names the query expects and runs either the switched
 * report path or the stored procedure Web_QueryFactStocks_List, and GetResultTable adds
 * unit-conversion text to each returned row.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Stock
{
    [Serializable]
    public class FactStocksListDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// queryParams is the same object as pageParams, so these defaults land in the caller's
        /// hash; the ToString call on ktypename fails if that entry is null.
        /// </summary>
        public FactStocksListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams.CheckSetValue("pricetype", "0");
            // An empty startdate makes DoQuery pass a null Date rather than parsing one.
            queryParams["usercode"] = "";
            queryParams["fullname"] = "";
            queryParams["entrycode"] = "";
            queryParams["standard"] = "";
            queryParams["type"] = "";
            queryParams["area"] = "";
            queryParams["startdate"] = "";
            queryParams["ktypename"] = pageParams["ktypename"].ToString();
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["DisplayZero"] = 1;
        }

        /// <summary>
        /// Copies page keys to the names the query reads: typeid to Parid, stypeid to StypeIds and
        /// ktypeid to KtypeIds.
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            queryParams.CheckSetValue("OperatorId", UserInfo.UserID);
            queryParams["Parid"] = queryParams["typeid"];
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
            queryParams["StypeIds"] = queryParams["stypeid"];
            queryParams["KtypeIds"] = queryParams["ktypeid"];
            queryParams["DisplayActual"] = queryParams.GetValue<int>("showkcinfo", 0);
            // Inverted flag: isshowstop 1 gives DisplayStop 0, while 0 or a missing key gives 1.
            queryParams["DisplayStop"] = queryParams.GetValue<int>("isshowstop", 0) == 1 ? 0 : 1;
            queryParams["PriceType"] = queryParams.GetValue<int>("pricetype", 0);
            queryParams["showstockstop"] = queryParams.GetValue<int>("showstockstop", 0);
            if (queryParams.GetValue<string>("startdate") == string.Empty)
                queryParams["Date"] = null;
            else
                queryParams["Date"] = queryParams.GetValue<DateTime>("startdate");
            queryParams["DisplayZero"] = queryParams.GetValue<int>("DisplayZero");
            queryParams["ptypecategoryid"] = queryParams.GetValue<string>("ptypecategoryid", "");
            bool IsError = false;
            DataTable dt = null;            
            // GetResultTable runs inside the try, so an exception while shaping the switched
            // result also falls back to the stored procedure; exceptions from that fallback
            // propagate to the caller.
            try
            {
                if (CarpaServer.Help.ReportSwitchHelper.Switch("K03001")) //如果启用新接口
                    dt = GetResultTable(CarpaServer.Help.ReportSwitchHelper.Exec("K03001", "Web_QueryFactStocks_List", queryParams, true)); //	新接口SQL
                else
                    IsError = true;
            }
            catch
            {
                IsError = true;
            }
            if (IsError || dt == null) return GetResultTable(AppUtilsFunction.ExecuteProcedure("Web_QueryFactStocks_List", queryParams));
            else return dt;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("nqty");          
            items.Add("kqty");
        }

        public DataTable GetResultTable(DataTable dt)
        {
            dt.Columns.Add("unitrate", typeof(string));
            dt.Columns.Add("kunitrate", typeof(string));
            bool IsDouble = UserConfig.DoubleUnit;
            decimal sonnum = 0;
            foreach (DataRow dr in dt.Rows)
            {
                if (!IsDouble && dr["sonnum"].ToString() != "0")
                    dr["bufullname"] = "";
                // With kufullname "box", rate 12 and bufullname "pcs", unitrate reads
                // "1box=12pcs", the rate formatted per DigitType.TranslateRate; a zero rate leaves
                // it empty.
                if (Convert.ToDouble(dr["rate"]) == 0)
                    dr["unitrate"] = "";
                else
                    dr["unitrate"] = "1" + dr["kufullname"] + "=" + DigitConfig.FormaDigit(Convert.ToDecimal(dr["rate"]), DigitType.TranslateRate) + dr["bufullname"]; //双位
                if (Convert.ToDouble(dr["rate"]) == 0 || Convert.ToDouble(dr["qty"]) == 0)
                {
                    dr["kunitrate"] = 0;
                }
                else
                {
                    dr["kunitrate"] = StockUtils.Translate(Convert.ToDecimal(dr["qty"]), Convert.ToDecimal(dr["rate"]), dr["bufullname"].ToString(), dr["kufullname"].ToString());
                }
                // A non-zero sonnum blanks every unit and conversion column of the row, overriding
                // the values set above in the same pass.
                sonnum = Convert.ToDecimal(dr["sonnum"]);
                //为序列号时，转换率为基本
                if (sonnum != 0)
                {
                    dr["unitrate"] = "";
                    dr["bufullname"] = "";
                    dr["kufullname"] = "";
                    dr["kunitrate"] = "";
                    dr["asufullname"] = "";
                }
            }
            return dt;
        }
    }
}
