/*
 * Pages a sale-and-repair line report. The constructor copies lowercase page keys into the
 * capitalised keys passed to the QP_QuerySaleAndRepair_Line procedure, DoQuery runs that
 * procedure, and AddSummaryItems picks the totalled columns.
 */
using AjaxPro;
using System;
using System.Web;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Web.Configuration;
using Carpa;

namespace CarpaServer.QP.Vch
{
    [Serializable]
    public class QP_SaleAndRepairLineServiceDataSource : XWDbPagerDataSource
    {
        public QP_SaleAndRepairLineServiceDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams refers to the caller's own object, so every key added below also appears
            // in pageParams. The lowercase originals stay alongside the copies.
            queryParams = pageParams;

            queryParams["BeginDate"] = queryParams["startdate"];
            // OperatorID always comes from the logged-in user and overwrites any value the page
            // sent.
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["Etypeid"] = queryParams["etypeid"];
            queryParams["Btypeid"] = queryParams["btypeid"];
            queryParams["PTypeid"] = queryParams["typeid"];
            queryParams["Dtypeid"] = queryParams["dtypeid"];
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");

            // costtotal and maoli are summed only when the cost-price limit is set. Otherwise only
            // qty and total are totalled.
            if (Limit.LIMIT_CHECKCOSTPRICE)
            {
                items.Add("costtotal");
                items.Add("maoli");
            }
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("QP_QuerySaleAndRepair_Line", queryParams);
        }
    }
}
