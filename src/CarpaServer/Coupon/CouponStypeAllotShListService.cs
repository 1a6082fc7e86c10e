/*
 * Defines two paged coupon transfer list pages, one for the receiving side and one for the sending
 * side. Each service's Initialize puts a single data source into Context. Both data sources run
 * the same Web_CouponStypeAllotFhList procedure over the page parameters. They differ in the type
 * value, 1 for the receiving side and 0 for the sending side, and the receiving side also blanks
 * ptypeid. Both sum the same six quantity and total columns in the footer.
 */
using System;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using System.Data;
using Carpa.Web.Query;
using CarpaServer.Auditing;
using Carpa.XiWa.Script;
using CarpaServer.SelectScheme;
using CarpaServer.StatService;
using Carpa.Web.Data;
using CarpaServer.Properties;
using CarpaServer.Utils;
using CarpaServer.Coupon;
namespace CarpaServer.Coupon
{
    /// <summary>
    /// 券调拨申请列表.
    /// </summary>
    [NeedLogin]
    public class CouponStypeAllotShListService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["CouponStypeAllotShListDataSource"] = new CouponStypeAllotShListDataSource(PageParams);
            
        }
    }

    /// <summary>
    /// 部门券调拨申请列表Gird1数据源
    /// </summary>
    [Serializable]
    public class CouponStypeAllotShListDataSource : XWDbPagerDataSource
    {
        public CouponStypeAllotShListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams is the page's own parameter object, so the keys written below also
            // appear in PageParams.
            this.queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
            // ptypeid is forced empty, so any product filter sent by the page is dropped on this
            // list.
            queryParams["ptypeid"] = "";
            queryParams["type"] = "1"; //收货方
            queryParams["usercode"] = pageParams.GetValue<string>("usercode");

        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // This is the same procedure as the sending-side list; the type value set in the
            // constructor selects the side.
            return AppUtilsFunction.ExecuteProcedure("Web_CouponStypeAllotFhList", queryParams);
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
namespace CarpaServer.Coupon
{

    /// <summary>
    /// 券调拨申请列表.
    /// </summary>
    [NeedLogin]
    public class CouponStypeAllotFhListService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["CouponStypeAllotFhListDataSource"] = new CouponStypeAllotFhListDataSource(PageParams);

        }
    }

    /// <summary>
    /// 部门券调拨申请列表Gird1数据源
    /// </summary>
    [Serializable]
    public class CouponStypeAllotFhListDataSource : XWDbPagerDataSource
    {
        public CouponStypeAllotFhListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
            // This value is the only difference from the receiving-side query parameters, apart
            // from ptypeid, which is left as the page sent it.
            queryParams["type"] = "0"; //发货方
            queryParams["usercode"] =pageParams.GetValue<string>("usercode");

        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_CouponStypeAllotFhList", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // The footer columns match the receiving-side list, so both pages total the same
            // fields.
            items.Add("sendqty");
            items.Add("sendtotal");
            items.Add("recqty");
            items.Add("rectotal");
            items.Add("missqty");
            items.Add("misstotal");
        }
    }
}
