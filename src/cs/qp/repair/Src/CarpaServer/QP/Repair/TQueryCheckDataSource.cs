/*
 * Paged data source for car wash checks. Before running QP_Web_carWashCheck, it makes sure both
 * sort keys exist and adds the current user's ID.
 */
using System;
using System.Data;
using System.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Repair
{
    /// <summary>
    /// 洗车检查
    /// </summary>
    [Serializable]
    public class carWashcheckBaseSource : XWDbPagerDataSource
    {
        public carWashcheckBaseSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // A missing key becomes an empty string, so both sort keys are always passed. A key
            // that is already present is left unchanged, even if its value is null.
            if (!pageParams.ContainsKey("sortfild")) this.queryParams["sortfild"] = "";
            if (!pageParams.ContainsKey("sorttype")) this.queryParams["sorttype"] = "";
            this.queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("QP_Web_carWashCheck", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // washTimetotal is the only column registered for summarizing.
            items.Add("washTimetotal");
        }
    }
}
