/*
 * Builds the regional sales statistics page. Initialize stores the row count, the data source and
 * column visibility flags. Each flag is read from the current user's saleOrder bill authority. The
 * data source fixes the paging and flag parameters and queries through a report switch or the
 * default procedure. It then adds a UnitSum column and computes each row's percentage share of
 * total quantity and amount. After the join step it relabels the aggregate row and marks deleted
 * regions.
 */
using System;
using System.Linq;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Query;
using CarpaServer.Report;
using CarpaServer.Reports.Common;
using CarpaServer.Help;

namespace CarpaServer.Stat
{
    /// <summary>
    /// 地区统计
    /// </summary>
    [NeedLogin]
    public class StatTypeDraftListBaseService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["userDeRowCount"] = UserInfo.UserDeRowCount;
            Context["saleStatSource"] = new QueryPTypeStatDraftListPagerSource(PageParams);
            // Each Visible key in Context gets the authority's answer for one column name of the
            // saleOrder bill.
            CarpaServer.Service.OperatorBillAuthority ob = new CarpaServer.Service.OperatorBillAuthority(UserInfo.UserID, "saleOrder");
            Context["sum_qtyVisible"] = ob.CanShow("sum_qty");
            Context["sum_SaleCountVisible"] = ob.CanShow("salecount");
            Context["sum_SaleBackCountVisible"] = ob.CanShow("salebackcount");
            Context["priceVisible"] = ob.CanShow("price");
            Context["sum_discounttotalVisible"] = ob.CanShow("sum_discounttotal"); // 折扣额
            Context["sum_totalVisible"] = ob.CanShow("sum_total");
            Context["sum_taxTotalVisible"] = ob.CanShow("sum_taxTotal");
            Context["taxgeVisible"] = ob.CanShow("taxge");
            Context["zeropriceqtyVisible"] = ob.CanShow("zeropriceqty");
            Context["qty_qzVisible"] = ob.CanShow("qty_qz");
            Context["total_qzVisible"] = ob.CanShow("total_qz");
            Context["SalesManText"] = "";
            Context["BRIsVisible"] = true;
        }

    }
}

/// <summary>
/// 地区统计数据源
/// </summary>
[Serializable]
public class QueryPTypeStatDraftListPagerSource : XWDbPagerDataSource
{
    public QueryPTypeStatDraftListPagerSource(IHashObject pageParams)
        : base(CarpaServer.UserInfo.ConnectionString)
    {
        this.queryParams = pageParams;
        // The query always asks for page 1, with the user's configured row count as the page size.
        queryParams["intPageNo"] = "1";
        queryParams["intPageSize"] = CarpaServer.UserInfo.UserDeRowCount;
        queryParams["chvOperatorID"] = CarpaServer.UserInfo.UserID;
        queryParams["chrFlag"] = "1";
        queryParams["unitconvert"] = 3;
        queryParams["chkPe"] = 0;
    }

    protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
    {
        if (table != null)
        {
            foreach (DataRow row in table.Rows)
            {
                // typeid 00000 is relabelled with the all-regions text in both usercode and
                // fullname. Other rows with deleted 1 get a stopped suffix on typeid_fullname
                // instead.
                if (row["typeid"].ToString().ToLower() == "00000")
                {
                    row["usercode"] = "全部地区";
                    row["fullname"] = "全部地区";
                }
                else if (row["deleted"].ToString().ToLower() == "1")
                {
                    row["typeid_fullname"] = string.Concat(row["typeid_fullname"], "(已停用)");
                }
            }
        }
    }

    protected override DataTable DoQuery(DbHelper dbHelper)
    {
        dbHelper.CommandTimeout = 2000;
        // The four check flags are turned into integers with a default of 0, so the procedure
        // always receives them.
        queryParams["chkDx"] = queryParams.GetValue<int>("chkDx", 0);
        queryParams["chkXs"] = queryParams.GetValue<int>("chkXs", 0);
        queryParams["chkPf"] = queryParams.GetValue<int>("chkPf", 0);
        queryParams["chkPe"] = queryParams.GetValue<int>("chkPe", 0);
        string procName = "Web_StatTypeDraftQuery_CarERP";
        string reportCode = "S01004";
        bool useDefaultQuery = false;
        DataTable dt = null;
        try
        {
            // When report S01004 is switched on, the switch helper runs the query. If the switch
            // is off, throws, or yields null, the default procedure runs instead.
            if (ReportSwitchHelper.Switch(reportCode))
                dt = GetDataTable(ReportSwitchHelper.Exec(reportCode, procName, queryParams, true));
            else
                useDefaultQuery = true;
        }
        catch
        {
            useDefaultQuery = true;
        }
        if (useDefaultQuery || dt == null)
            dt = GetDataTable(CarpaServer.AppUtilsFunction.ExecuteProcedure(procName, queryParams));

        dt.Columns.Add("qty_qz", typeof(decimal));
        dt.Columns.Add("total_qz", typeof(decimal));
        // These sum SUMQty and sum_total over every row, using the "true" filter. An empty table
        // returns DBNull, which is then treated as 0.
        object qtySum = dt.Compute("SUM(SUMQty)", "true");
        object totalSum = dt.Compute("SUM(sum_total)", "true");
        // The sums and each row's value are rounded with the same digit settings before dividing.
        // For example, a SUMQty of 25 out of a total of 200 gives a qty_qz of 12.5.
        decimal sumQty = CarpaServer.Utils.DigitConfigExtension.ToQty(Convert.ToDecimal(qtySum == DBNull.Value ? 0 : qtySum));
        decimal sumTotal = CarpaServer.Utils.DigitConfigExtension.ToTotal(Convert.ToDecimal(totalSum == DBNull.Value ? 0 : totalSum));
        foreach (DataRow row in dt.Rows)
        {
            // 数量、金额占比
            if (sumQty == 0)
                row["qty_qz"] = 0;
            else
                row["qty_qz"] = CarpaServer.Utils.DigitConfigExtension.ToQty(Convert.ToDecimal(row["SUMQty"])) / sumQty * 100;
            // A zero total gives a 0 share, which avoids dividing by zero.
            if (sumTotal == 0)
                row["total_qz"] = 0;
            else
                row["total_qz"] = CarpaServer.Utils.DigitConfigExtension.ToTotal(Convert.ToDecimal(row["sum_total"])) / sumTotal * 100;
        }
        return dt;
    }

    public override void AddSummaryItems(SummaryItemCollection items)
    {
        items.Add("sum_qty");
        items.Add("gift_qty");
        items.Add("sum_total");
        items.Add("sum_taxtotal");
        items.Add("zeropriceqty");
        items.Add("taxge");
        items.Add("nqty");
        // usercode carries the total label in the summary row.
        items.Add("usercode", "合计");
    }

    private DataTable GetDataTable(DataTable dt)
    {
        // An empty UnitSum column is added to whichever table comes back, so the column exists on
        // both query paths.
        dt.Columns.Add("UnitSum", typeof(decimal));
        return dt;
    }
}
