/*
 * Pages the rows of Web_QueryPhysicalInventoryOutputSummaryDetails and adds a running balance to
 * each. DoQuery sets operatorid to the current user and defaults pcategoryid to empty before the
 * call. GetResultTable then walks the rows in returned order, starting from an initial quantity
 * looked up with the same parameters.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Stock
{
    [Serializable]
    public class PhysicalInventoryOutputSummaryDetails : XWDbPagerDataSource
    {
        public PhysicalInventoryOutputSummaryDetails(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            queryParams["operatorid"] = UserInfo.UserID;
            queryParams["pcategoryid"] = queryParams.GetValue<string>("pcategoryid", "");
            DataTable dt = dbHelper.ExecuteProcedure("Web_QueryPhysicalInventoryOutputSummaryDetails", queryParams);
            return GetResultTable(dt, queryParams);
        }
        /// <summary>
        /// Only inqty and outqty are listed for summing, not the running inventoryqty.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("inqty");
            items.Add("outqty");
        }

        public DataTable GetResultTable(DataTable dt, IHashObject pageParams)
        {
            IHashObject obj = StockUtils.GetPhysicalInventoryIniQty(pageParams);
            decimal iniqty = obj.GetValue<decimal>("iniqty");
            foreach (DataRow row in dt.Rows)
            {
                // The balance carries forward row by row, e.g. starting at 10, rows (5 in, 2 out)
                // then (0 in, 4 out) give 13 then 9; both casts need decimal values.
                iniqty += (decimal)row["inqty"] - (decimal)row["outqty"];
                row["inventoryqty"] = iniqty;
            }
            return dt;
        }
    }
}
