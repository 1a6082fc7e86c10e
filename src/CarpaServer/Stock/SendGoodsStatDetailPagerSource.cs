/*
 * Pages the send-goods statistics detail by passing the page parameters to one stored procedure.
 * The operator id is always overwritten. stypeid depends on the product name: "A8" keeps the
 * caller's value, or empty if absent; "V3" forces a fixed value; other products leave it as
 * supplied. AddSummaryItems lists the quantity, sale, tax, cost and invoice columns to be
 * totalled.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

[Serializable()]
public  class SendGoodsStatDetailPagerSource : XWDbPagerDataSource
{
    public SendGoodsStatDetailPagerSource(IHashObject pageParams)
        : base(CarpaServer.UserInfo.ConnectionString)
    {
        this.queryParams = pageParams;
        this.queryParams["operatorid"] = CarpaServer.UserInfo.UserID;
        if(CarpaServer.AppUtils.productName=="A8")
        this.queryParams["stypeid"] = pageParams.GetValue<string>("stypeid", "");

        if (CarpaServer.AppUtils.productName == "V3")
            this.queryParams["stypeid"] = "00001";

        // The check code and name filters are always cleared, whatever the caller passed.
        this.queryParams["checkcode"] = "";
        this.queryParams["checkname"] = "";
    }

    protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
    {
            // The procedure's table is returned unchanged, with no row post-processing.
            return CarpaServer.AppUtilsFunction.ExecuteProcedure("Web_SendGoodsStatPtypeDetail",this.queryParams);
    }
    public override void AddSummaryItems(SummaryItemCollection items)
    {
        items.Add("qty");
        items.Add("munitqty");
        items.Add("saletotal");
        items.Add("nsaletotal");
        items.Add("taxtotal");
        items.Add("ntaxtotal");
        items.Add("taxmoney");
        items.Add("ntaxmoney");
        items.Add("costtotal");
        items.Add("invoiceqty");
        items.Add("invoicemoneyex");
        items.Add("invoicecosttotal");
    }
}
