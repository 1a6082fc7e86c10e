/*
 * Feeds a paged list of vehicle annual-inspection due reminders. The constructor keeps the page
 * parameters and stamps the current user as OperatorId, DoQuery passes them to
 * Web_QueryCarYearCheckAlerm, and yearchecktotal is the single summary column.
 */
using System;
using System.Web;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Repair
{
    /// <summary>
    /// 车辆年检到期提醒数据
    /// </summary>
    [Serializable]
    public class CarYearCheckAlermDataSource : XWDbPagerDataSource
    {
        public CarYearCheckAlermDataSource(IHashObject pageParams)  : base(UserInfo.ConnectionString)
        {
            queryParams= pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("yearchecktotal");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryCarYearCheckAlerm", queryParams);

        }
    }
}
