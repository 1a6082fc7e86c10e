/*
 * Serves a paged coupon code picker. Initialize puts a pager source built from the page parameters
 * into the page context, along with fixed display settings. Each page request calls DoQuery, which
 * runs Web_SearchMoreCouponCode and keeps its output parameters. DoSum then reads the total row
 * count from those outputs, so it depends on DoQuery having run first on the same instance.
 */
using System;
using System.Data;

using Carpa.Web.Ajax;
using Carpa.Web.Script;

using CarpaServer.Utils;
using CarpaServer.Utils.Popedom;
using Carpa.XiWa.Script;

namespace CarpaServer.Coupon
{
    /// <summary>
    /// 优惠券选择器服务
    /// </summary>
    public class CouponCodeSelectorService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["CouponCodeDataSource"] = new CouponCodeSelectorPagerSource(PageParams);
            Context["sysCount"] = 5;
            Context["serialTitle"] = "券编码";
        }

        /// <summary>
        /// 优惠券选择器查询类
        /// </summary>
        [Serializable]
        public class CouponCodeSelectorPagerSource : XWSpPagerDataSource
        {
            [NonSerialized]
            private IHashObject data;
            public CouponCodeSelectorPagerSource(IHashObject pageParams)
                : base(UserInfo.ConnectionString)
            {
                queryParams = pageParams;
                // dbname is always overwritten with "Coupon", while inorout defaults to 0 only
                // when the caller did not send it.
                queryParams["dbname"] = "Coupon";
                if (!queryParams.ContainsKey("inorout"))
                {
                    queryParams["inorout"] = 0;
                }
            }

            /// <summary>
            /// 合计
            /// </summary>
            protected override IHashObject DoSum(DbHelper dbHelper, out int itemCount)
            {
                // Returns an empty sum object; only the row count from the last procedure call is
                // reported.
                itemCount = (int)data["intRowCount"];
                return new HashObject();
            }

            /// <summary>
            /// 数据
            /// </summary>
            protected override DataTable DoQuery(DbHelper dbHelper, int first, int count)
            {
                // first is a zero-based row offset that is turned into a one-based page number.
                // First 20 with count 10 gives ceil(21/10) = 3, and first 0 gives page 1.
                dbHelper.AddParameter("@intPageNo", Math.Ceiling(++first / (decimal)count));
                dbHelper.AddParameter("@intPageSize", count);
                // Missing query values fall back to '' or -1, and exact matching is always passed
                // as 0.
                dbHelper.AddParameter("@intBillType", queryParams.GetValue<String>("billtype", ""));
                dbHelper.AddParameter("@chvOperatorID", UserInfo.UserID);
                dbHelper.AddParameter("@ktypeid", queryParams.GetValue<String>("ktypeid", ""));
                dbHelper.AddParameter("@state", queryParams.GetValue<Int32>("state", -1));
                dbHelper.AddParameter("@cid", queryParams.GetValue<String>("cid", ""));
                dbHelper.AddParameter("@filterstr", queryParams.GetValue<String>("filterstr", ""));
                dbHelper.AddParameter("@couponid", queryParams.GetValue<Int32>("couponid", -1));
                dbHelper.AddParameter("@isExactMatch", 0);
                dbHelper.AddOutputParameter("intRowCount", 0);

                DataTable dt = dbHelper.ExecuteProcedureAndOutputParameter("Web_SearchMoreCouponCode", out data);
                return dt;
            }
        }
    }
}
