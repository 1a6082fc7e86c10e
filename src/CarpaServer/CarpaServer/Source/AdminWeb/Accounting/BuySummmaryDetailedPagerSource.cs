/*
 * Builds the parameters for a paged purchase summary-detail report and runs the stored procedure
 * Web_QueryBuySummaryDetailed to fill it. The constructor copies the page's filter values into the
 * parameter names the procedure uses and adds the current user's ID and default page size. DoQuery
 * adds the bill type just before running the procedure. AddSummaryItems lists the total columns,
 * dropping the n-prefixed ones when SysData.IsForeignCurrency is true.
 */
using System;
using System.Web;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer;

/// <summary>
/// 采购汇总明细数据源
/// </summary>
[Serializable]
public class BuySummmaryDetailedPagerSource : XWDbPagerDataSource
{
    public BuySummmaryDetailedPagerSource(IHashObject pageParams)
        : base(UserInfo.ConnectionString)
    {
        // The keys below are added to the same object the page passed in.
        queryParams = pageParams;
        queryParams["chrInputType"] = queryParams["inputType"];
        queryParams["chvStartDate"] = queryParams["startDate"];
        queryParams["chvEndDate"] = queryParams["endDate"];
        queryParams["chvPTypeId"] = queryParams["ptypeid"];
        queryParams["chvBTypeId"] = queryParams["btypeid"];
        queryParams["chvETypeId"] = queryParams["etypeid"];
        queryParams["chvKTypeId"] = queryParams["ktypeid"];
        queryParams["chvATypeId"] = queryParams["atypeid"];
        queryParams["chvOperatorID"] = UserInfo.UserID;
        // Comment and zy default to an empty string when the page omits them.
        queryParams["chvComment"] = queryParams.GetValue("comment", "");
        queryParams["chvZY"] = queryParams.GetValue("zy", "");
        // chkPf is read as a bool and sent as "1" or "0", while chkDx is passed through unchanged.
        queryParams["chvPF"] = queryParams.GetValue<bool>("chkPf") ? "1" : "0";
        queryParams["chvDX"] = queryParams["chkDx"];
        queryParams["chvDTypeId"] = queryParams["dtypeid"];
        queryParams["chvParentID"] = queryParams["parid"];
        queryParams["intPageSize"] = UserInfo.UserDeRowCount;
        // The sort field and check filters are reset to empty, so any page values for them are
        // discarded.
        queryParams["sortfield"] = "";
        queryParams["checkCode"] = "";
        queryParams["checkName"] = "";
        // A page-supplied stypeid is kept; otherwise an empty one is added.
        if (!queryParams.ContainsKey("stypeid"))
            queryParams.CheckSetValue("stypeid", "");
        queryParams["ptypecategoryid"] = pageParams.GetValue("ptypecategoryid", "");

    }


    protected override DataTable DoQuery(DbHelper dbHelper)
    {
        // Because billType is read here rather than in the constructor, a value set on queryParams
        // after construction still reaches the procedure.
        queryParams["chvBilltype"] = queryParams["billType"];
        var data=AppUtilsFunction.ExecuteProcedure("Web_QueryBuySummaryDetailed", queryParams);
        return AppUtilsFunction.ExecuteProcedure("Web_QueryBuySummaryDetailed", queryParams);
    }

    public override void AddSummaryItems(SummaryItemCollection items)
    {
        items.Add("qty");
        items.Add("sum_total");
        items.Add("sum_taxtotal");
        items.Add("jlqty");
        items.Add("nqty");
        items.Add("tax");
        items.Add("pretotal");
        items.Add("discountge");

        // For foreign currency the n-prefixed columns get no summary.
        if (!SysData.IsForeignCurrency)
        {
            items.Add("ntotal");
            items.Add("ntaxtotal");
            items.Add("ntax");
            items.Add("npretotal");
            items.Add("ndiscountge");
        }
    }
}
