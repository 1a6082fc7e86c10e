/*
 * Runs a line-level product statistics query through a stored procedure and prepares the result
 * for a paged grid. The constructor seeds the shared queryParams with paging, operator and default
 * filter values. DoQuery fills in the check flags, calls the procedure and adds share and
 * average-profit columns computed from the table's own totals. DoAfterJoin marks deleted rows in
 * the name column, and AddSummaryItems picks the summed columns, two of them depending on
 * inputType and chkPf.
 */
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System;
using System.Data;
using CarpaServer.Utils;

[Serializable]
public class QueryPTypeStatLinePHPagerSource : XWDbPagerDataSource
{

    /// <summary>
    /// Sorting, name filters and price mode are overwritten here, so any values passed in under
    /// these keys are discarded; paging starts at page 1 with the user's configured row count.
    /// </summary>
    public QueryPTypeStatLinePHPagerSource(IHashObject pageParams)
        : base(CarpaServer.UserInfo.ConnectionString)
    {
        queryParams = pageParams;
        queryParams["sortfield"] = "";
        queryParams["sorttype"] = "";
        queryParams["userCode"] = "";
        queryParams["fullName"] = "";
        queryParams["priceMode"] = "0";
        queryParams["intPageNo"] = "1";
        queryParams["intPageSize"] = CarpaServer.UserInfo.UserDeRowCount;
        queryParams["chvOperatorID"] = CarpaServer.UserInfo.UserID;
        queryParams["chrFlag"] = "1";
        queryParams.CheckSetValue("stypeid", "");
        queryParams["unitconvert"] = 3;
    }


    protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
    {
        //在dataview界面上标识停用的往来单位
        if (table != null)
        {
            string typeid = "typeid";
            foreach (DataRow row in table.Rows)
            {
                // ToString turns a DBNull deleted value into an empty string, so such rows are
                // left unmarked.
                if (row["deleted"].ToString().ToLower() == "1")
                {
                    row[typeid + "_fullname"] = row[typeid + "_fullname"] + "已停用";
                }
            }
        }

    }


    protected override DataTable DoQuery(DbHelper dbHelper)
    {
        // Missing check flags become "0" before the procedure call; AddSummaryItems also reads
        // chkPf and chkPe from the same queryParams.
        queryParams["chkDx"] = queryParams.GetValue<string>("chkDx", "0");
        queryParams["chkXs"] = queryParams.GetValue<string>("chkXs", "0");
        queryParams["chkPf"] = queryParams.GetValue<string>("chkPf", "0");
        queryParams["chkPe"] = queryParams.GetValue<string>("chkPe", "0");
        queryParams["ptypeproperty"] = 0;
        // A null category id or name is stored as an empty string, and a non-empty value is
        // written back unchanged.
        queryParams["ptypecategoryid"] = (string.IsNullOrEmpty(queryParams.GetValue<string>("ptypecategoryid", "")) ? "" : queryParams.GetValue<string>("ptypecategoryid", ""));
        queryParams["ptypecategoryfullname"] = (string.IsNullOrEmpty(queryParams.GetValue<string>("ptypecategoryfullname", "")) ? "" : queryParams.GetValue<string>("ptypecategoryfullname", ""));
        DataTable dt = CarpaServer.AppUtilsFunction.ExecuteProcedure("Web_StatTypeLineQuery_CarERP", queryParams);

        //增加排序计算的字段
        dt.Columns.Add("qty_qz", Type.GetType("System.Decimal"));//数量权值
        dt.Columns.Add("total_qz", Type.GetType("System.Decimal"));//金额权值
        dt.Columns.Add("maoli_qz", Type.GetType("System.Decimal"));//毛利权值
        dt.Columns.Add("pjlirun", Type.GetType("System.Decimal"));//平均利润

        // Compute with the filter "true" sums over every row; an empty table or an all-null column
        // yields DBNull, which becomes 0 so the zero checks below apply.
        decimal dhsl = CarpaServer.Utils.DigitConfigExtension.ToQty(Convert.ToDecimal((dt.Compute("SUM(sum_qty)", "true") == DBNull.Value ? 0 : dt.Compute("SUM(sum_qty)", "true"))));//得到合计数量
        decimal dhsjje = CarpaServer.Utils.DigitConfigExtension.ToTotal(Convert.ToDecimal(dt.Compute("SUM(sum_total)", "true") == DBNull.Value ? 0 : dt.Compute("SUM(sum_total)", "true")));//得到合计金额
        decimal dhml = CarpaServer.Utils.DigitConfigExtension.ToTotal(Convert.ToDecimal(dt.Compute("SUM(sum_maoli)", "true") == DBNull.Value ? 0 : dt.Compute("SUM(sum_maoli)", "true")));//得到合计毛利
        // Each share is the row's value divided by the grand total, times 100. For example,
        // sum_qty values of 30 and 70 give a total of 100 and shares of 30 and 70. A zero total
        // sets the share to 0 instead of dividing.
        foreach (DataRow r in dt.Rows)
        {
            if (dhsl == 0)
                r["qty_qz"] = 0;
            else
                r["qty_qz"] = CarpaServer.Utils.DigitConfigExtension.ToQty(Convert.ToDecimal(r["sum_qty"])) / dhsl * 100;
            if (dhsjje == 0)
                r["total_qz"] = 0;
            else
                r["total_qz"] = CarpaServer.Utils.DigitConfigExtension.ToTotal(Convert.ToDecimal(r["sum_total"])) / dhsjje * 100;
            if (dhml == 0)
                r["maoli_qz"] = 0;
            else
                r["maoli_qz"] = CarpaServer.Utils.DigitConfigExtension.ToTotal(Convert.ToDecimal(r["sum_maoli"])) / dhml * 100;
            //平均利润=（合计毛利/数量）计算是的毛利方式设置的类型
            if (Convert.ToDecimal(r["sum_qty"]) == 0)
                r["pjlirun"] = CarpaServer.DigitConfig.FormattingData(Convert.ToDecimal(0), CarpaServer.DigitType.Total);
            else
                r["pjlirun"] = CarpaServer.DigitConfig.FormattingData(Convert.ToDecimal(r["sum_maoli"]) / Convert.ToDecimal(r["sum_qty"]), CarpaServer.DigitType.Total);
        }
        return dt;
    }

    public override void AddSummaryItems(SummaryItemCollection items)
    {
        items.Add("sum_qty");
        items.Add("sum_total");
        items.Add("sum_taxtotal");
        items.Add("sum_costtotal");
        items.Add("zeropriceqty");
        items.Add("taxge");
        items.Add("sum_maoli");
        items.Add("sum_discounttotal");
        items.Add("sharefee");
        items.Add("nqty");
        items.Add("gift_qty");
        // PriceTotal and AdvantageTotal are summed only when chkPf is "1" and inputType is not
        // "K".
        if (queryParams["inputType"].ToString() != "K" && queryParams["chkPf"].ToString() == "1")
        {
            items.Add("PriceTotal");
            items.Add("AdvantageTotal");
        }
        if ((queryParams["inputType"].ToString() != "P" || queryParams["inputType"].ToString() != "K") && queryParams["chkPe"].ToString() == "1")
        {
            items.Add("preferencemoney");
        }
    }
}
