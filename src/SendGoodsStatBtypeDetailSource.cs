/*
 * Pages send-goods statistics detail rows from the Web_SendGoodsStatBtypeDetail stored procedure;
 * the constructor adjusts the parameter object by product, DoQuery passes it on, and
 * AddSummaryItems names the columns to total.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;
using Carpa;
using Carpa.Data.Common;
using CarpaServer.Web.Report;
using System.Web.Script.Serialization;

[Serializable]
public class SendGoodsStatBtypeDetailSource :XWDbPagerDataSource
{
    #region Constructor
    public SendGoodsStatBtypeDetailSource(IHashObject pageParams) : base(CarpaServer.UserInfo.ConnectionString)
	{
        queryParams = pageParams;
        queryParams["operatorid"] = CarpaServer.UserInfo.UserID;
        // stypeid depends on AppUtils.productName: A8 keeps the page's value or an empty string,
        // V3 always uses "00001", and any other product leaves what the page sent.
        if (CarpaServer.AppUtils.productName=="A8")
            queryParams["stypeid"] = pageParams.GetValue<string>("stypeid", "");
        if (CarpaServer.AppUtils.productName == "V3")
            queryParams["stypeid"] = "00001";
        // checkcode and checkname are always set to empty strings, replacing any values the page
        // sent.
        queryParams["checkcode"] = "";
        queryParams["checkname"] = "";
        
    }
    #endregion

    #region Implements private override void XDataSource
    //执行查询
    protected override DataTable DoQuery(DbHelper dbHelper)
    {
        return CarpaServer.AppUtilsFunction.ExecuteProcedure("Web_SendGoodsStatBtypeDetail", queryParams);
    }
    //添加合计项

    public override void AddSummaryItems(SummaryItemCollection items)
    {
        // Each of these twelve column names is added as a summary item.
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
    #endregion
}
