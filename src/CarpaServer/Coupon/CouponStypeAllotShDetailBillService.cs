/*
 * Backs a coupon allot detail view. The page service builds a pager data source from the page
 * parameters and puts it in the page context. The data source runs the
 * Web_CouponStypeMoveInOutDetail procedure with those parameters, adding the current user, a fixed
 * type of "1" and a reporting flag. The qty and total columns are summarised.
 */
using System;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Coupon
{
    /// <summary>
    /// 礼券动态分仓要货调拨明细视图表单
    /// </summary>
    [NeedLogin]
    public class CouponStypeAllotShDetailBillService: PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["CouponStypeAllotShDetailBillDataSource"] = new CouponStypeAllotShDetailBillDataSource(this.PageParams);
        }
    }

    [Serializable]
    public class CouponStypeAllotShDetailBillDataSource : XWDbPagerDataSource
    {
        public CouponStypeAllotShDetailBillDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams refers to the same object as pageParams, so the keys set below are also
            // written into the caller's page parameters.
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["type"] = "1";
            queryParams["usercode"] = pageParams.GetValue<string>("usercode");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // IsReporting is read at each query rather than in the constructor, and is passed to
            // the procedure as 1 or 0.
            queryParams["IsReporting"] = Convert.ToInt32(this.IsReporting);
            return AppUtilsFunction.ExecuteProcedure("Web_CouponStypeMoveInOutDetail", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
        }
    }
}
