/*
 * Serves the coupon consumption report page. Initialize puts a paged data source and an A8-only
 * visibility flag into the page context. The data source copies selected page parameters under the
 * names that the procedure Gp_QueryCouponCustomReport expects, then runs it on each query.
 */
using System;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using CarpaServer;
using CarpaServer.Utils;
using Carpa.Data;

namespace CarpaServer.Coupon
{
    /// <summary>
    /// “优惠券消耗统计”查询服务类。
    /// </summary>
    [NeedLogin]
    public class CouponConsumeListService : PageService
    {
        /// <summary>
        /// base.Initialize runs first, so that PageParams is available to the data source below.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            //输入给界面的生成代码动态写入JS的数据源
            base.Context["CouponConsumeListDataSource"] = new CouponConsumeListDataSource(base.PageParams);
            // The flag is true only when the product name, upper-cased, is "A8", so "a8" also
            // counts.
            base.Context["stypeIsVisible"] = AppUtils.productName.ToUpper() == "A8" ? true : false;

        }
    }

    /// <summary>
    /// “优惠券消耗统计”数据源。
    /// </summary>
    [Serializable]
    public class CouponConsumeListDataSource : XWDbPagerDataSource
    {

        /// <summary>
        /// Only the listed keys reach the procedure, renamed. The page's own key names, such as
        /// "consumeunitid", are not passed.
        /// </summary>
        public CouponConsumeListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)//连接数据库
        {
            //获取必要的查询参数
            queryParams["OperatorID"] = UserInfo.UserID; //操作所属ID
            queryParams["StartDate"] = pageParams.GetValue<string>("startdate");//开始时间
            queryParams["EndDate"] = pageParams.GetValue<string>("enddate");//结束时间
            queryParams["CustonDepart"] = pageParams.GetValue<string>("consumeunitid");//消耗部门
            queryParams["CustonStock"] = pageParams.GetValue<string>("consumestockid");//消耗仓位
            // Convert.ToBoolean turns a missing value into false and the text "true" into true.
            // Each coupon type thus becomes 1 or 0.
            queryParams["couponTypedjq"] = Convert.ToBoolean(pageParams["coupondjq"]) == true ? 1 : 0;//优惠券类型
            queryParams["couponTypezkq"] = Convert.ToBoolean(pageParams["couponzkq"]) == true ? 1 : 0;
            queryParams["couponTypedhq"] = Convert.ToBoolean(pageParams["coupondhq"]) == true ? 1 : 0;
            queryParams["CouponID"] = pageParams.GetValue<string>("couponid");//优惠券ID
            queryParams["CouponCode"] = pageParams.GetValue<string>("couponcode");//优惠券编号
            queryParams["BillTypes"] = pageParams.GetValue<string>("billType");//单据类型
            queryParams["BalanceUnit"] = pageParams.GetValue<string>("balanceUnitID");//收款单位
            queryParams["BusinessUnit"] = pageParams.GetValue<string>("businessUnitID");//往来单位
          
        }

        /// <summary>
        /// Every page query reruns the procedure with the same stored parameters.
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            //调用存储查询
           
            DataTable dt = AppUtilsFunction.ExecuteProcedure("Gp_QueryCouponCustomReport", queryParams);
         
            return dt;
         }

    }
}
