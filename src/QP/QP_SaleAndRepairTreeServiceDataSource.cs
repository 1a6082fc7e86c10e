/*
 * Pages a sale-and-repair tree query. The constructor stores the page parameters and adds the
 * current user id as operatorid. DoQuery runs the stored procedure QP_QuerySaleAndRepair_Tree with
 * those parameters, then GetResultDataTable reformats the cost and margin columns of every
 * returned row. Quantity and total are always summed, cost total and margin only when the
 * cost-price limit is on.
 */
using System;
using System.Data;
using AppUtilsBus;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Vch
{
    [Serializable]
    public class QP_SaleAndRepairTreeServiceDataSource : XWDbPagerDataSource
    {
        private int intBillCount = 0;
        public QP_SaleAndRepairTreeServiceDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            queryParams["operatorid"] = UserInfo.UserID;

            queryParams["etypeid"] = queryParams["etypeid"];
            queryParams["btypeid"] = queryParams["btypeid"];
            queryParams["ptypeid"] = queryParams["ptypeid"];
            queryParams["dtypeid"] = queryParams["dtypeid"];
            // A non-empty ptypeid is copied to parid as well; when ptypeid is empty, parid keeps
            // whatever value the caller sent.
            if (queryParams["ptypeid"].ToString() != "") queryParams["parid"] = queryParams["ptypeid"];
        }

        #region 汇总列

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
            if (Limit.LIMIT_CHECKCOSTPRICE)
            {
                items.Add("costtotal");
                items.Add("maoli");
            }
        }
        #endregion
        public DataTable GetResultDataTable(DataTable dt, out int intBillCount)
        {
            intBillCount = 0;
            bool bLIMIT_CHECKCOSTPRICE = Limit.LIMIT_CHECKCOSTPRICE;
            foreach (DataRow row in dt.Rows)
            {
                // Cost price is formatted to 4 places, and cost total, margin and margin percent
                // to 2.
                row["costprice"] = AppUtils.FormatNumberZero(row["costprice"], 4);
                row["costtotal"] = AppUtils.FormatNumberZero(row["costtotal"], 2);
                row["maoli"] = AppUtils.FormatNumberZero(row["maoli"], 2);
                row["maoliper"] = AppUtils.FormatNumberZero(row["maoliper"], 2);
            }

            return dt;
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // The intBillCount field is the out argument, so each query overwrites it with the
            // value GetResultDataTable sets.
            return GetResultDataTable(AppUtilsFunction.ExecuteProcedure("QP_QuerySaleAndRepair_Tree", queryParams), out intBillCount);
        }
    }
}
