/*
 * Fills query parameters from the current user's details, then hands the paged query to
 * GetRepairAutoDatSourceHelper, which receives the DbHelper and the adjusted parameters.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Vch
{
    [Serializable]
    public class GetRepairAutoDatSource : XWDbPagerDataSource
    {
        public GetRepairAutoDatSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // operatorid always comes from UserInfo.UserID and replaces any value the caller sent.
            queryParams["operatorid"] = UserInfo.UserID;
            queryParams["platenumber"] = queryParams.GetValue<string>("platenumber");
            // A missing or empty stypeid falls back to UserInfo.StypeID. For example, "" becomes
            // the user's StypeID, while any non-empty value is kept.
            queryParams["stypeid"] = string.IsNullOrEmpty(queryParams.GetValue<string>("stypeid")) == true ? UserInfo.StypeID : queryParams.GetValue<string>("stypeid");  //当前操作者类型
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            GetRepairAutoDatSourceHelper helper = new GetRepairAutoDatSourceHelper(dbHelper, queryParams);
            return helper.DoQuery();
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            base.AddSummaryItems(items);
        }
    }
}
