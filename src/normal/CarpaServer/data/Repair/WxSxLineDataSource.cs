/*
 * Feeds a paged grid with repair line rows. The constructor stamps the current user, a show-zero
 * flag and a fixed ascending usercode sort into the parameter hash. DoQuery later hands that same
 * hash to the "Web_WxSxLineQuery" procedure, and only qty is summed.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Repair
{
    /// <summary>
    /// 维修修理明细
    /// </summary>
    [Serializable]
    public class WxSxLineDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="pageParams"></param>
        public WxSxLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
             queryParams = pageParams;
             // These keys are written after the assignment, so they override any same-named values
             // the caller put in pageParams.
             queryParams["chvOperatorID"] = UserInfo.UserID;
            queryParams["showZero"] =1;
             queryParams["sortfield"] = "usercode";
             queryParams["sorttype"] = "asc";
        }

        /// <summary>
        /// OnDbQuery
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_WxSxLineQuery", queryParams);
        }

        /// <summary>
        /// AddSummaryItems
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
        }
    }
}
