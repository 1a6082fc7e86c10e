/*
 * Lists gift records linked to sale or purchase bills by running the GP_QueryGiveFromSaleOrBuy
 * procedure with the page's parameters and the current operator's ID. It then adds two text label
 * columns to every returned row and a billcount summary.
 */
using System;
using Carpa.Web.Script;
using System.Data;
using CarpaServer.GiveBill;
using Newtonsoft.Json;
using CarpaServer.Utils;
using Carpa.XiWa;
using Carpa.XiWa.Script;
namespace CarpaServer.GiveBill
{
    [Serializable]
    public class GiveBillGlCxDataSource : XWDbPagerDataSource
    {
        public GiveBillGlCxDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // The caller's parameter object is stored and changed in place, so OperatorID is also
            // written into it.
            this.queryParams["OperatorID"] = UserInfo.UserID;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt = AppUtilsFunction.ExecuteProcedure("GP_QueryGiveFromSaleOrBuy", this.queryParams);
            dt.Columns.Add("col1", typeof(string));
            dt.Columns.Add("col2", typeof(string));
            foreach (DataRow dr in dt.Rows)
            {
                // Only billtype "11" gets the sale-side label pair; every other value, including
                // an empty cell, gets the purchase-side pair.
                if (dr["billtype"].ToString() == "11")
                {
                    dr["col1"] = "销售出库单";
                    dr["col2"] = "赠送单";
                }
                else
                {
                    dr["col1"] = "采购入库单";
                    dr["col2"] = "获赠单";
                }
            }
            return dt;
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("billcount");
        }
    }

}
