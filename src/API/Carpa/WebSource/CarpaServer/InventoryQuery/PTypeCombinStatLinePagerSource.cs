/*
 * Runs the Web_CombinationStatTypeQuery stored procedure for a paged grid and adds derived columns
 * to each returned row. The constructor keeps the caller's parameters in queryParams. DoQuery
 * overwrites most of them with fixed values and the current user's id and row count, then calls
 * the procedure. It fills the added columns from column sums taken over the whole returned table.
 * DoAfterJoin marks deleted rows in their name column, and AddSummaryItems lists the columns to
 * sum, adding two more when chkPf is 1.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

[Serializable]
public class QueryPTypeCombinStatLinePagerSource : XWDbPagerDataSource
{
    public QueryPTypeCombinStatLinePagerSource(IHashObject pageParams)
        : base(CarpaServer.UserInfo.ConnectionString)
    {
        queryParams = pageParams;
    }

    /// <summary>
    /// Appends the (已停用) suffix to typeid_fullname on each row whose deleted column reads 1; a null
    /// table is left unchanged.
    /// </summary>
    protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
    {
        if (table != null)
        {
            foreach (DataRow row in table.Rows)
            {
                if (row["deleted"].ToString().ToLower() == "1")
                {
                    row["typeid_fullname"] = row["typeid_fullname"] + "(已停用)";
                }
            }
        }
    }

    protected override DataTable DoQuery(DbHelper dbHelper)
    {
        // Caller-supplied parid, sort and name values are replaced before the call, so they do not
        // filter the result; atypeid and the chk flags keep the caller's value or default to empty
        // or 0.
        queryParams["parid"] = "";
        queryParams["sortfield"] = "";
        queryParams["sorttype"] = "";
        queryParams["userCode"] = "";
        queryParams["fullName"] = "";
        queryParams["priceMode"] = "0";
        queryParams["atypeid"] = queryParams.GetValue<string>("atypeid", "");
        // The procedure is always asked for page 1, sized by the current user's row count.
        queryParams["intPageNo"] = "1";
        queryParams["intPageSize"] = CarpaServer.UserInfo.UserDeRowCount;
        queryParams["chvOperatorID"] = CarpaServer.UserInfo.UserID;
        queryParams["chrFlag"] = "1";
        queryParams["chkXs"] = "0";
        queryParams["unitconvert"] = 3;
        queryParams["chkPe"] = queryParams.GetValue<int>("chkPe", 0);
        queryParams["chkDx"] = queryParams.GetValue<int>("chkDx", 0);
        queryParams["chkxs"] = queryParams.GetValue<int>("chkxs", 0);
        queryParams["chkPf"] = queryParams.GetValue<int>("chkPf", 0);
        queryParams["chkPe"] = queryParams.GetValue<int>("chkPe", 0);
        queryParams["ptypeproperty"] = 0;

        // For the V3 product, compared case-insensitively, stypeid is fixed.
        if (CarpaServer.AppUtils.productName.ToLower() == "V3".ToLower())
        {
            queryParams["stypeid"] = "00000";
        }

        DataTable dt = CarpaServer.AppUtilsFunction.ExecuteProcedure("Web_CombinationStatTypeQuery", queryParams);
        // These columns are not returned by the procedure and are filled in the loop below.
        dt.Columns.Add("qty_qz", Type.GetType("System.Decimal"));
        dt.Columns.Add("total_qz", Type.GetType("System.Decimal"));
        dt.Columns.Add("maoli_qz", Type.GetType("System.Decimal"));
        dt.Columns.Add("pjlirun", Type.GetType("System.Decimal"));
        dt.Columns.Add("fuzhuqty");
        // Compute gives DBNull when there are no rows, so each total falls back to 0.
        decimal ZongQty = CarpaServer.Utils.DigitConfigExtension.ToQty(Convert.ToDecimal(dt.Compute("SUM(sum_qty)", "true") == DBNull.Value ? 0 : dt.Compute("SUM(sum_qty)", "true")));
        decimal ZongTotal = CarpaServer.Utils.DigitConfigExtension.ToTotal(Convert.ToDecimal(dt.Compute("SUM(sum_total)", "true") == DBNull.Value ? 0 : dt.Compute("SUM(sum_total)", "true")));
        decimal ZongMaoli = CarpaServer.Utils.DigitConfigExtension.ToTotal(Convert.ToDecimal(dt.Compute("SUM(sum_maoli)", "true") == DBNull.Value ? 0 : dt.Compute("SUM(sum_maoli)", "true")));
        foreach (DataRow row in dt.Rows)
        {
            row["fuzhuqty"] = CarpaServer.Stock.StockUtils.Translate(CarpaServer.Utils.DigitConfigExtension.ToQty(Convert.ToDecimal(row["baseqty"])), Convert.ToDecimal(row["jlunit"]), row["basefullname"].ToString(), row["ufullname"].ToString());
            // Each share is the row's value as a percent of the column total, e.g. 50 of 200 gives
            // 50 / 200 * 100 = 25; a zero total yields 0 instead of dividing by zero.
            if (ZongQty == 0)
                row["qty_qz"] = 0;
            else
                row["qty_qz"] = CarpaServer.Utils.DigitConfigExtension.ToQty(Convert.ToDecimal(row["sum_qty"])) / ZongQty * 100;

            if (ZongTotal == 0)
                row["total_qz"] = 0;
            else
                row["total_qz"] = CarpaServer.Utils.DigitConfigExtension.ToTotal(Convert.ToDecimal(row["sum_total"])) / ZongTotal * 100;

            if (ZongMaoli == 0)
                row["maoli_qz"] = 0;
            else
                row["maoli_qz"] = CarpaServer.Utils.DigitConfigExtension.ToTotal(Convert.ToDecimal(row["sum_maoli"])) / ZongMaoli * 100;

            // pjlirun is sum_maoli divided by sum_qty, formatted as a total; a zero quantity gives
            // a formatted 0.
            if (Convert.ToDecimal(row["sum_qty"]) == 0)
                row["pjlirun"] = CarpaServer.DigitConfig.FormattingData(Convert.ToDecimal(0), CarpaServer.DigitType.Total);
            else
                row["pjlirun"] = CarpaServer.DigitConfig.FormattingData(Convert.ToDecimal(row["sum_maoli"]) / Convert.ToDecimal(row["sum_qty"]), CarpaServer.DigitType.Total);
        }
        return dt;
    }
    public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
    {
        items.Add("baseqty");
        items.Add("sum_qty");
        items.Add("sum_total");
        items.Add("sum_taxtotal");
        items.Add("sum_costtotal");
        items.Add("zeropriceqty");
        items.Add("taxge");
        items.Add("sum_maoli");
        items.Add("sum_discounttotal");
        items.Add("sharefee");
        items.Add("gift_qty");
        items.Add("giftcosttotal");
        // PriceTotal and AdvantageTotal are summed only when chkPf is 1; DoQuery defaults chkPf to
        // 0.
        if (queryParams["chkPf"].ToString() == "1")
        {
            items.Add("PriceTotal");
            items.Add("AdvantageTotal");
        }
    }
}
