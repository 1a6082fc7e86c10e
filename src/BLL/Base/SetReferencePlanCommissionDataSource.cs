/*
 * Serves reference plan commission rows as a paged data source. It forces ifhidebill to "0" at
 * construction and hands each query, with the page parameters, to
 * SetReferencePlanCommissionHelper.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer;
using CarpaServer.SETreferenceplan;
[Serializable]
public class SetReferencePlanCommissionDataSource : XWDbPagerDataSource
{
   
    public SetReferencePlanCommissionDataSource(IHashObject pageParams)
        : base(UserInfo.ConnectionString)
    {
        queryParams = pageParams;
        ((IHashObject)queryParams)["ifhidebill"] = "0";
    }
     //获取数据
    protected override DataTable DoQuery(DbHelper dbHelper)
    {
        dbHelper.CommandTimeout = 2000;
       
        SetReferencePlanCommissionHelper ReferenceplanCommissionhelper = new SetReferencePlanCommissionHelper(dbHelper);
       
        return ReferenceplanCommissionhelper.DoQuery(queryParams);

    }
    /// <summary>
    /// The empty body means this source adds no summary items.
    /// </summary>
    public override void AddSummaryItems(SummaryItemCollection items)
    {
      
    }
}
