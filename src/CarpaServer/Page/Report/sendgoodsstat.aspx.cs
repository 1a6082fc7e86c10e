/*
 * A paged data source for the goods-sent statistics report. The constructor adds the operator id
 * and fixed options to the page parameters. `DoQuery` then picks one of two stored procedures by
 * the `statway` value and runs it with those parameters. `AddSummaryItems` names the result
 * columns that get summary totals.
 */
using System;
using CarpaServer;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

[Serializable]
public class SendGoodsStatListSource : XWDbPagerDataSource
{
    public SendGoodsStatListSource(IHashObject pageParams)
        : base(UserInfo.ConnectionString)
    {
        // `queryParams` is the caller's object itself, not a copy, so every key set below is also
        // visible through `pageParams`.
        queryParams = pageParams;
        queryParams["operatorid"] = UserInfo.UserID;
        // Writing the value back with an empty-string fallback means the procedure gets a `typeid`
        // entry even when the page sent none.
        queryParams["typeid"] = pageParams.GetValue<string>("typeid", "");
        queryParams["ntype"]=false;
        // `stypeid` depends on the configured product name: it is passed through, or forced to a
        // constant, or otherwise left as the page supplied it.
        if (AppUtils.productName=="A8")
            queryParams["stypeid"] = pageParams.GetValue<string>("stypeid", "");
        if (AppUtils.productName == "V3")
            queryParams["stypeid"] = "00001";
        queryParams["unitconvert"] = 3;//按基本单位统计
    }
	
	protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
	{
        string spName = "";
        // `"byp"` selects the `Ptype` list procedure and `"byb"` the `Btype` one; both receive the
        // same `queryParams` built in the constructor.
        if (queryParams.GetValue<string>("statway") == "byp")
        {
            spName = "Web_SendGoodsStatPtypeList";
        }
        else if (queryParams.GetValue<string>("statway") == "byb")
        {
            spName = "Web_SendGoodsStatBtypeList";
        }
        return AppUtilsFunction.ExecuteProcedure(spName, queryParams);
	}

	public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
	{
		// These names refer to result columns of the chosen procedure.
		items.Add("qty");
		items.Add("giftqty");		
		items.Add("total");		
		items.Add("taxtotal");		
		items.Add("costtotal");
        items.Add("invoiceqty");//发票数量
        items.Add("invoicemoneyex");//发票金额
        items.Add("invoicemoney");//开票金额
        items.Add("invoicecosttotal");//发票成本
        items.Add("uninvoiceqty");//未开票数量
	}
}
