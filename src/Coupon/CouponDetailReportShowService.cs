/*
 * Gives the coupon usage detail report page a POS-start flag and a pager source that sends the
 * page parameters, plus the current user, to Web_QueryCouponDetailReport.
 */
using System;
using System.Data;

using Carpa.Web.Ajax;
using Carpa.Web.Script;

using CarpaServer.Utils;
using CarpaServer.Utils.Popedom;
using Carpa.XiWa.Script;

//券使用明细表分析查询列表服务
namespace CarpaServer.Coupon
{
    /// <summary>
    /// 券使用明细表分析查询列表服务
    /// </summary>
    public class CouponDetailReportShowService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["BillDataSource"] = new CouponTraceReportDataSource(PageParams);
            Context["pos"] = UserConfig.IsPosStart;
        }
    }

    [Serializable]
    public class CouponTraceReportDataSource : XWDbPagerDataSource
    {
        private int intBillCount = 0;

        public CouponTraceReportDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // OperatorID is written into the same page parameter object, so the procedure receives
            // it along with every key the page sent.
            this.queryParams["OperatorID"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt = AppUtilsFunction.ExecuteProcedure("Web_QueryCouponDetailReport", (IHashObject)this.queryParams);
            return dt;
        }
    }
}
