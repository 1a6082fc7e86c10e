/*
 * Builds a paged statistics report for the grouping named by inputType, adding share and per-unit
 * columns to the rows a stored procedure returns. The constructor fixes paging and operator keys
 * in queryParams. DoQuery normalizes the check flags, picks a switch key and procedure, gets the
 * table through ReportSwitchHelper or directly, then fills computed columns. AddSummaryItems reads
 * inputType, chkPf and chkPe from the same queryParams to pick the summed columns. DoAfterJoin
 * relabels the all-regions row and marks deleted entries.
 */
using Carpa.Web.Framework.Isp;
using Carpa.Web.Script;
using Carpa.Web.Utils;
using Carpa.XiWa.Script;
using CarpaServer;
using CarpaServer.Help;
using CarpaServer.Utils;
using System;
using System.Data;
using System.Web;

[Serializable]
public class QueryPTypeStatListPagerSource : XWDbPagerDataSource
{
    /// <summary>
    /// Caller values under these keys are replaced, so every query starts at page 1 with the
    /// signed-in user's row count and ID.
    /// </summary>
    public QueryPTypeStatListPagerSource(IHashObject pageParams)
      : base(UserInfo.ConnectionString)
    {
        this.queryParams = pageParams;
        this.queryParams["intPageNo"] = "1";
        this.queryParams["intPageSize"] = UserInfo.UserDeRowCount;
        this.queryParams["chvOperatorID"] = UserInfo.UserID;
        this.queryParams["chrFlag"] = "1";
        this.queryParams["unitconvert"] = 3;
        this.queryParams["chkPe"] = 0;
    }

    public override void AddSummaryItems(SummaryItemCollection items)
    {
        items.Add("sum_qty");
        items.Add("gift_qty");
        items.Add("sum_total");
        items.Add("sum_taxtotal");
        items.Add("sum_costtotal");
        items.Add("zeropriceqty");
        items.Add("taxge");
        items.Add("sum_maoli");
        items.Add("sum_discounttotal");
        items.Add("sharefee");
        items.Add("nqty");
        items.Add("giftcosttotal");

        // PriceTotal and AdvantageTotal are summed only when inputType is not "K" and chkPf is 1;
        // DoQuery stores chkPf as an int, whose ToString gives "1".
        if (this.queryParams["inputType"].ToString() != "K" && this.queryParams["chkPf"].ToString() == "1")
        {
            items.Add("PriceTotal");
            items.Add("AdvantageTotal");
        }
        if ((this.queryParams["inputType"].ToString() != "P" || this.queryParams["inputType"].ToString() != "K") && this.queryParams["chkPe"].ToString()=="1")
        {
            items.Add("preferencemoney");
        }

        // The usercode column of the summary row carries a total label instead of a sum.
        items.Add("usercode", "合计");
    }

    protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
    {
        if (table != null)
        {
            foreach (DataRow row in table.Rows)
            {
                // Typeid "00000" is the all-regions row, labelled in both usercode and fullname;
                // other rows with deleted equal to "1" get a disabled suffix on typeid_fullname.
                if (row["typeid"].ToString().ToLower() == "00000")
                {
                    row["usercode"] = "全部地区";
                    row["fullname"] = "全部地区";
                }
                else
                {
                    if (row["deleted"].ToString().ToLower() == "1")
                    {
                        row["typeid_fullname"] = row["typeid_fullname"] + "(已停用)";
                    }
                }
            }
        }
    }

    protected override DataTable DoQuery(DbHelper dbHelper)
    {

        dbHelper.CommandTimeout = 2000;

        // GetValue with a default of 0 turns missing flags into ints, so the "1" comparisons in
        // AddSummaryItems see a value.
        this.queryParams["chkDx"] = this.queryParams.GetValue<int>("chkDx", 0);
        this.queryParams["chkXs"] = this.queryParams.GetValue<int>("chkXs", 0);
        this.queryParams["chkPf"] = this.queryParams.GetValue<int>("chkPf", 0);
        this.queryParams["chkPe"] = this.queryParams.GetValue<int>("chkPe", 0);

        string switchKey = string.Empty;
        string inputType = this.queryParams.GetValue<string>("inputType");
        string procName = "Web_StatTypeQuery_CarERP";
        // "E" and "BR" share one switch key, only "S" switches to the salesman procedure, and an
        // unlisted type leaves switchKey empty.
        switch (inputType)
        {
            case "P":
                switchKey = "S01004";
                break;
            case "B":
                switchKey = "S01005";
                break;
            case "E":
            case "BR":
                switchKey = "S01006";
                break;
            case "K":
                switchKey = "S01007";
                break;
            case "A":
                switchKey = "S01008";
                break;
            case "S":
                switchKey = "S01009";
                procName = "Web_StatSalesManQuery_CarERP";
                break;
        }

        bool isAllReady = false;
        DataTable dt = null;
        try
        {
            // If the switch is off, the call throws, or no table comes back, the same procedure
            // runs directly through AppUtilsFunction with the same queryParams.
            if (ReportSwitchHelper.Switch(switchKey))
                dt = GetDataTable(ReportSwitchHelper.Exec(switchKey, procName, queryParams, true));
            else
                isAllReady = true;
        }
        catch
        {
            isAllReady = true;
        }
        if (isAllReady || dt == null)
        {
            dt = GetDataTable(AppUtilsFunction.ExecuteProcedure(procName, queryParams));
        }

        dt.Columns.Add("qty_qz", Type.GetType("System.Decimal"));
        dt.Columns.Add("total_qz", Type.GetType("System.Decimal"));
        dt.Columns.Add("maoli_qz", Type.GetType("System.Decimal"));
        dt.Columns.Add("pjlirun", Type.GetType("System.Decimal"));

        // A column total counts as 0 when Compute returns DBNull, as on an empty table, and is
        // rounded with the ToQty or ToTotal also used on each row.
        decimal sum_qty = CarpaServer.Utils.DigitConfigExtension.ToQty(Convert.ToDecimal(dt.Compute("SUM(sum_qty)", "true") == DBNull.Value ? 0 : dt.Compute("SUM(sum_qty)", "true")));
        decimal sum_total = CarpaServer.Utils.DigitConfigExtension.ToTotal(Convert.ToDecimal(dt.Compute("SUM(sum_total)", "true") == DBNull.Value ? 0 : dt.Compute("SUM(sum_total)", "true")));
        decimal sum_maoli = CarpaServer.Utils.DigitConfigExtension.ToTotal(Convert.ToDecimal(dt.Compute("SUM(sum_maoli)", "true") == DBNull.Value ? 0 : dt.Compute("SUM(sum_maoli)", "true")));
        foreach (DataRow row in dt.Rows)
        {
            // Each share is the row's rounded value as a percent of the column total, set to 0
            // when that total is 0; sum_qty 25 against a total of 200 gives qty_qz 12.5.
            if (sum_qty == 0)
                row["qty_qz"] = 0;
            else
                row["qty_qz"] = CarpaServer.Utils.DigitConfigExtension.ToQty(Convert.ToDecimal(row["sum_qty"])) / sum_qty * 100;
            if (sum_total == 0)
                row["total_qz"] = 0;
            else
                row["total_qz"] = CarpaServer.Utils.DigitConfigExtension.ToTotal(Convert.ToDecimal(row["sum_total"])) / sum_total * 100;
            if (sum_maoli == 0)
                row["maoli_qz"] = 0;
            else
                row["maoli_qz"] = CarpaServer.Utils.DigitConfigExtension.ToTotal(Convert.ToDecimal(row["sum_maoli"])) / sum_maoli * 100;
            // pjlirun is sum_maoli per unit of sum_qty at total precision; 30 over 4 gives 7.5,
            // and a zero quantity gives a formatted 0.
            if (Convert.ToDecimal(row["sum_qty"]) == 0)
                row["pjlirun"] = DigitConfig.FormattingData(Convert.ToDecimal(0), DigitType.Total);
            else
                row["pjlirun"] = DigitConfig.FormattingData(Convert.ToDecimal(row["sum_maoli"]) / Convert.ToDecimal(row["sum_qty"]), DigitType.Total);
        }

        return dt;
    }

    /// <summary>
    /// Adds an empty decimal UnitSum column, on both the switch path and the direct path.
    /// </summary>
    private DataTable GetDataTable(DataTable dt)
    {
        dt.Columns.Add("UnitSum", typeof(decimal));
        return dt;
    }
}
