/*
 * Serves a paged list with column totals for a coupon allotment detail page: the page service puts
 * a data source into its context, and that data source sends the page parameters, the logged-in
 * user and a fixed type to one stored procedure.
 */
using System;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Javascript;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.XiWa.Web;

namespace CarpaServer.Coupon
{
    [NeedLogin()]
    public class CouponStypeAllotFhDetailService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();

            this.Context["CouponStypeAllotFhDetailDataSource"] = new CouponStypeAllotFhDetailDataSource(this.PageParams);
        }

    }

    [Serializable]
    public class CouponStypeAllotFhDetailDataSource : XWDbPagerDataSource
    {
        public CouponStypeAllotFhDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // OperatorId always comes from the logged-in user, replacing any value under that key
            // in the page parameters.
            queryParams["OperatorId"] = UserInfo.UserID;
            //判断查看的是批条码（0）、单品条码（1）条码明细
            queryParams["type"] = "0";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // IsReporting is set again on every query, as 1 or 0, so the procedure sees the
            // current mode each time it runs.
            queryParams["IsReporting"] = Convert.ToInt32(this.IsReporting);

            return AppUtilsFunction.ExecuteProcedure("Web_CouponStypeAllotDetail", queryParams);


        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("sendqty");
            items.Add("sendtotal");
            items.Add("recqty");
            items.Add("rectotal");
            items.Add("missqty");
            items.Add("misstotal");
        }


    }


}
