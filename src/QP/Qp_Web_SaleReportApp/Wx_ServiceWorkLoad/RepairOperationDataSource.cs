/*
 * Supplies the repair item analysis detail by running the stored procedure
 * Qp_Web_RepairOperationQuery with the page parameters. The constructor stamps the current user as
 * OperatorID and calls CheckSetValue for stypeid with an empty string. DoQuery passes the
 * dictionary unchanged, and AddSummaryItems lists the columns to total.
 */
using System;
using System.Data;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.View;
using Carpa.XiWa.Script;
using Carpa.XiWa.UI.HtmlControls;

namespace CarpaServer.QP.Repair
{
    /// <summary>
    /// RepairOperationDataSource 维修项目分析明细数据源类
    /// </summary>
    [Serializable]
    public class RepairOperationDataSource : XWDbPagerDataSource
    {
        public RepairOperationDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;

            queryParams["OperatorID"] = UserInfo.UserID;

            queryParams.CheckSetValue("stypeid", "");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // dbHelper is ignored; the procedure runs through AppUtilsFunction with queryParams as
            // the constructor left them.
            return AppUtilsFunction.ExecuteProcedure("Qp_Web_RepairOperationQuery", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // Thirteen result columns are registered for totals, with names used exactly as the
            // procedure returns them.
            items.Add("manhourtotal");
            items.Add("manhourtaxmoney");
            items.Add("manhourtaxtotal");
            items.Add("ptypetotal");
            items.Add("ptypetaxmoney");
            items.Add("ptypetaxtotal");
            items.Add("epibolytotal");
            items.Add("othertotal");
            items.Add("ysje");
            items.Add("totalinmoney");
            items.Add("preferencemoney");
            items.Add("arrearsmoney");
            items.Add("completetotal");
        }
    }

}
