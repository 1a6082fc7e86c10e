/*
 * Feeds the purchase ranking analysis detail view from the stored procedure QP_Web_BtypeBuySort.
 * The constructor normalises the page parameters once: it blanks two filter fields, stamps the
 * current user and rewrites chkPf as "1" or "0". The same dictionary is then passed to the
 * procedure and read again by AddSummaryItems.
 */
using System;
using System.Data;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.View;
using Carpa.XiWa.Script;
using Carpa.XiWa.UI.HtmlControls;
using Carpa.Data;
using Carpa.Data.Cache;
using Carpa.Log;
using CarpaERP.Common;
using CarpaERP.Repair;
using CarpaERP.VchBuy;

namespace CarpaServer.QP.Vch
{
    /// <summary>
    /// BtypeBuySortDataSource 采购排行分析明细数据源类
    /// </summary>
    [Serializable]
    public class BtypeBuySortDataSource : XWDbPagerDataSource
    {
        public BtypeBuySortDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // usercode and fullname are always sent empty, overriding any value the page supplied.
            queryParams["usercode"] = "";
            queryParams["fullname"] = "";
            queryParams["OperatorId"] = UserInfo.UserID;
            // Convert.ToBoolean turns null into false, so a missing chkPf becomes "0" and true
            // becomes "1".
            queryParams["chkPf"] = Convert.ToBoolean(queryParams["chkPf"]) ? "1" : "0";

        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // dbHelper is not used here; the procedure runs through AppUtilsFunction.
            return AppUtilsFunction.ExecuteProcedure("QP_Web_BtypeBuySort", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("sum_qty");
            items.Add("sum_total");
            items.Add("sum_taxtotal");
            items.Add("taxge");
            items.Add("zeropriceqty");//单价等0数量合计
            items.Add("gift_qty");//赠送数量合计

            // This relies on the constructor having already rewritten chkPf to "1" or "0".
            if (queryParams["chkPf"].ToString() == "1")
            {
                items.Add("pricetotal");
                items.Add("advantagetotal");
            }
        }
    }
}
