/*
 * Pages buy-back detail rows through the stored procedure Web_QueryBuyBackDetailBase, using the
 * caller's parameters plus fixed and defaulted keys, and lists the columns to total in the summary
 * row.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer;

[Serializable]
public class BuyBackDetailBase : XWDbPagerDataSource
{
    public BuyBackDetailBase(IHashObject pageParams)
        : base(UserInfo.ConnectionString)
    {
        queryParams = pageParams;
        // These plain assignments run on every construction, so any OperatorID, sortfield,
        // checkCode or checkName sent by the caller is overwritten.
        queryParams["OperatorID"]= UserInfo.UserID;
        queryParams["sortfield"] = "";
        queryParams["checkCode"] ="";
        queryParams["checkName"] = "";
        queryParams.CheckSetValue("ptypeid", "");
        queryParams.CheckSetValue("btypeid", "00000"); //默认一级类别
        queryParams.CheckSetValue("etypeid", "00001");
        queryParams.CheckSetValue("dtypeid", "00000");
        queryParams.CheckSetValue("parid", "");
    }
    protected override DataTable DoQuery(DbHelper dbHelper)
    {
        // IsReporting is read here on each query rather than in the constructor, so the procedure
        // always receives its current value as an integer.
        queryParams["IsReporting"] = Convert.ToInt32(this.IsReporting);
        return AppUtilsFunction.ExecuteProcedure("Web_QueryBuyBackDetailBase", queryParams);
    }

    public override void AddSummaryItems(SummaryItemCollection items)
    {
        items.Add("qty");
        items.Add("costtotal");
        items.Add("taxtotal");
        items.Add("taxge");
        items.Add("sharefee");            
        items.Add("nqty");//已出库数量
        items.Add("ncosttotal");       
        items.Add("ntaxtotal");        
        items.Add("ntaxge");
        items.Add("jlqty");  //经理审批数量        
    }
}
