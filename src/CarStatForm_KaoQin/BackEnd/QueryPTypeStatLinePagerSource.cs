/*
 * Builds a paged product or salesman transaction statistics table. The constructor resets the
 * filter and paging parameters. DoQuery picks a stored procedure by inputType, runs it, and adds
 * per-row share percentages, average profit and an auxiliary quantity text. DoAfterJoin marks
 * disabled entries, and AddSummaryItems chooses the totalled columns. The shared queryParams
 * object carries the settings through every step, so keys written in the constructor or in DoQuery
 * are what the procedure and the summary logic read.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using Carpa.XiWa;
using Carpa.XiWa.BackEnd;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer.Pager;
using CarpaServer.Utils;

/// <summary>
/// 商品往来明细数据源
/// </summary>
[Serializable]
public class QueryPTypeStatLinePagerSource : XWDbPagerDataSource
{
    public QueryPTypeStatLinePagerSource(IHashObject pageParams)
        : base(CarpaServer.UserInfo.ConnectionString)
        
    {
        queryParams = pageParams;
        // These assignments replace whatever the caller passed for the same keys; only keys not
        // set here keep the caller's value.
        queryParams["sortfield"] = "";//排序字段
        queryParams["sorttype"] = "";//排序方式
        queryParams["userCode"] ="";//职员代码
        queryParams["fullName"] = "";//职员名称
        queryParams["priceMode"] = "0";//盈利计算方式 (0-按单折，1-按成本价，2-按盈利计算单价)
        queryParams["atypeid"] = "";//需统计的往来单位类型（当职员类型时需传此参数）
        queryParams["intPageNo"] = "1";//当前页码
        queryParams["intPageSize"] = CarpaServer.UserInfo.UserDeRowCount;//当前页记录条数
        queryParams["chvOperatorID"] = CarpaServer.UserInfo.UserID;//操作员ID
        queryParams["chrFlag"] = "1";
        queryParams["chkXs"] = "0";
        queryParams["unitconvert"] = 3;//单位换算标志.0-不换算;1-换抽为最大单位;3-换算为最小单位
        queryParams["chkPe"] = 0;
    }

    protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
    {
        if (table != null)
        {
            foreach (DataRow row in table.Rows)
            {
                // A deleted flag of "1" leaves the row in the result and only tags its name.
                if (row["deleted"].ToString().ToLower() == "1")
                {
                    row["typeid_fullname"] = row["typeid_fullname"] + "(已停用)";
                }
            }
        }
    }

    protected override DataTable DoQuery(DbHelper dbHelper)
    {
            // Stores each flag back as an int, and flags that are absent become 0, so the
            // procedure receives numbers for these options.
            queryParams["chkDx"] = queryParams.GetValue<int>("chkDx", 0);
            queryParams["chkxs"] = queryParams.GetValue<int>("chkxs", 0);
            queryParams["chkPf"] = queryParams.GetValue<int>("chkPf", 0);
            queryParams["chkPe"] = queryParams.GetValue<int>("chkPe", 0);
            // An inputType of "S" selects the salesman procedure; any other value uses the type
            // line procedure.
            string procedureName = "Web_StatTypeLineQuery_CarERP";
            if (queryParams.GetValue<string>("inputType") == "S")
            {
                procedureName = "Web_StatSalesManLineQuery_CarERP";
            }
            DataTable table = CarpaServer.AppUtilsFunction.ExecuteProcedure(procedureName, queryParams);
            table.Columns.Add("qty_qz", Type.GetType("System.Decimal"));
            table.Columns.Add("total_qz", Type.GetType("System.Decimal"));
            table.Columns.Add("maoli_qz", Type.GetType("System.Decimal"));
            table.Columns.Add("pjlirun", Type.GetType("System.Decimal"));
            table.Columns.Add("fuzhuqty", typeof(string));
            // Column totals over all returned rows. Compute yields DBNull on an empty table, which
            // is turned into 0 before rounding with ToQty or ToTotal.
            decimal sum_qty = Convert.ToDecimal(table.Compute("SUM(sum_qty)", "true") == DBNull.Value ? 0 : table.Compute("SUM(sum_qty)", "true")).ToQty();
            decimal sum_total = Convert.ToDecimal(table.Compute("SUM(sum_total)", "true") == DBNull.Value ? 0 : table.Compute("SUM(sum_total)", "true")).ToTotal();
            decimal sum_maoli = Convert.ToDecimal(table.Compute("SUM(sum_maoli)", "true") == DBNull.Value ? 0 : table.Compute("SUM(sum_maoli)", "true")).ToTotal();
            string InputType = queryParams["inputType"].ToString();
            foreach (DataRow rows in table.Rows)
            {
                if (InputType =="P")
                {
                    // For product rows only, the base quantity is rendered as text through
                    // StockUtils.Translate, using the jlunit factor and the base and unit names.
                    rows["fuzhuqty"] = CarpaServer.Stock.StockUtils.Translate((Convert.ToDecimal(rows["baseqty"])).ToQty(), Convert.ToDecimal(rows["jlunit"]), rows["basefullname"].ToString(), rows["ufullname"].ToString());
                }
    
                // Each share is the row value as a percentage of the column total, with 0 used
                // when the total is 0 to avoid dividing by zero. For example, a sum_qty of 25 out
                // of a total of 200 gives a qty_qz of 12.5.
                if (sum_qty == 0)
                    rows["qty_qz"] = 0;
                else
                    rows["qty_qz"] = (Convert.ToDecimal(rows["sum_qty"])).ToQty() / sum_qty * 100;
                if (sum_total == 0)
                    rows["total_qz"] = 0;
                else
                    rows["total_qz"] = (Convert.ToDecimal(rows["sum_total"])).ToTotal() / sum_total * 100;
                if (sum_maoli == 0)
                    rows["maoli_qz"] = 0;
                else
                    rows["maoli_qz"] = (Convert.ToDecimal(rows["sum_maoli"])).ToTotal() / sum_maoli *100;
                // Average profit per unit is sum_maoli divided by sum_qty (300 over 60 gives 5),
                // formatted with the Total digit setting. A zero quantity yields a formatted 0.
                if (Convert.ToDecimal(rows["sum_qty"]) == 0)
                    rows["pjlirun"] = CarpaServer.DigitConfig.FormattingData(Convert.ToDecimal(0), CarpaServer.DigitType.Total);
                else
                    rows["pjlirun"] = CarpaServer.DigitConfig.FormattingData(Convert.ToDecimal(rows["sum_maoli"]) / Convert.ToDecimal(rows["sum_qty"]), CarpaServer.DigitType.Total);
            }
            return table;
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
            items.Add("giftcosttotal");
            // PriceTotal and AdvantageTotal are summed only when inputType is not "K" and chkPf
            // reads "1".
            if (queryParams["inputType"].ToString() != "K"&&queryParams["chkPf"].ToString()=="1")
            {
                items.Add("PriceTotal");
                items.Add("AdvantageTotal");
            }

            if (((queryParams["inputType"].ToString() != "P") || (queryParams["inputType"].ToString() != "K")) && queryParams["chkPe"].ToString() == "1")
            {
                items.Add("preferencemoney");
            }
            // accountqty is summed only for product queries.
            if (queryParams["inputType"].ToString() == "P")
            {
                items.Add("accountqty");
            }
    }
}
