/*
 * Pager data source for a physical inventory output summary. DoQuery fills in defaults for the
 * caller's parameters and runs a stored procedure. AddSummaryItems builds its totals from
 * bill-type lists held in static fields of PhysicalInventoryOutputSummaryListService, so the
 * summary columns follow whatever that class last stored there. When both lists are null or empty,
 * only the two quantity totals are added.
 */
namespace CarpaServer.Stock
{
    using Carpa.Web.Script;
    using Carpa.XiWa.Script;
    using System;
    using System.Data;
    using System.Runtime.CompilerServices;

    [Serializable]
    public class PhysicalInventoryOutputSummaryList : XWDbPagerDataSource
    {
        public PhysicalInventoryOutputSummaryList(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            base.queryParams = pageParams;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("InitalQty");
            items.Add("EndQty");
            // Each bill type yields a column name made from its billtype value plus a suffix, so
            // billtype 'A' gives 'A_inQty', and a missing billtype gives just '_inQty'.
            IHashObjectList inList = PhysicalInventoryOutputSummaryListService.inList;
            if ((inList != null) && (inList.Count > 0))
            {
                foreach (IHashObject obj3 in inList)
                {
                    items.Add(obj3.GetValue<string>("billtype", "") + "_inQty");
                }
            }
            IHashObjectList outList = PhysicalInventoryOutputSummaryListService.outList;
            if ((outList != null) && (outList.Count > 0))
            {
                foreach (IHashObject obj4 in outList)
                {
                    items.Add(obj4.GetValue<string>("billtype", "") + "_outQty");
                }
            }
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Each parameter keeps its existing value or takes the default shown and is written
            // back, so the procedure always receives every key; operatorid is always replaced by
            // the current user.
            base.queryParams["unitsid"] = base.queryParams.GetValue<int>("unitsid", 3);
            base.queryParams["pusercode"] = base.queryParams.GetValue<string>("pusercode", "");
            base.queryParams["pfullname"] = base.queryParams.GetValue<string>("pfullname", "");
            base.queryParams["pstandard"] = base.queryParams.GetValue<string>("pstandard", "");
            base.queryParams["ptype"] = base.queryParams.GetValue<string>("ptype", "");
            base.queryParams["pentrycode"] = base.queryParams.GetValue<string>("pentrycode", "");
            base.queryParams["parid"] = base.queryParams.GetValue<string>("parid", "00000");
            base.queryParams["operatorid"] = UserInfo.UserID;
            return dbHelper.ExecuteProcedure("Web_QueryPhysicalInventoryOutputSummary", base.queryParams);
        }
    }
}
