/*
 * Supplies paged order-alert rows for the current operator by running the Web_QueryOrderALert
 * procedure with the page parameters. The constructor forces isLoginHit to 0, sets the operator
 * and gives containdelayorder a default of 0, and no summary columns are added.
 */
namespace CarpaServer.Vch
{
    using Carpa.Web;
    using Carpa.Web.Script;
    using Carpa.XiWa.Script;
    using CarpaServer;
    using CommonAttribute;
    using System;
    using System.Data;
    using System.Runtime.CompilerServices;

    [Serializable]
    public class OrderAlertDataSource : XWDbPagerDataSource
    {
        public OrderAlertDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["isLoginHit"] = 0;
            this.queryParams["OperatorID"] = UserInfo.UserID;
            this.queryParams.CheckSetValue("containdelayorder", 0);
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // IsReporting is written on each query, not in the constructor, so the procedure gets
            // the base class's reporting state as 0 or 1 at query time.
            this.queryParams["IsReporting"] = Convert.ToInt32(base.IsReporting);
            DataTable table = AppUtilsFunction.ExecuteProcedure("Web_QueryOrderALert", this.queryParams);
            // Without the LIMIT_SALE_ORDER_ALERM right, the table is emptied but still returned,
            // so the grid keeps the procedure's columns and shows no rows.
            if (!Limit.LIMIT_SALE_ORDER_ALERM)
            {
                table.Clear();
            }
            return table;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
        }
    }
}
