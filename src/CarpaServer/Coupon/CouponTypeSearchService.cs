/*
 * Serves a coupon-type search page. Initialize puts into Context a pager data source, a
 * multi-select flag, an add-permission flag and a prefilled filter object. The pager source
 * fetches each page by calling stored procedure Web_SearchCouponType with the page params, and
 * keeps its output parameters so DoSum can read the total row count.
 */
using System;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa;
using System.Data;

namespace CarpaServer.Coupon
{
    /// <summary>
    /// 优惠券搜索页面服务
    /// </summary>
    [NeedLogin]
    public class CouponTypeSearchService : PageService
    {
        /// <summary>
        /// 初始化页面
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            IHashObject vPageParams = PageParams;
            Context["CouponTypeDataSource"] = new CouponTypeSelectorPagerSource(vPageParams);
            Context["ifMult"] = PageParams.GetValue("ifmult", false);
            Context["AddPtypeVisible"] = AddPtypeVisible();

			IHashObject vObj = new HashObject();
			// Keys the filter text by the field name from the "datafield" param, falling back to
			// the literal "datafield" when it is absent.
			vObj[vPageParams.GetValue("datafield", "datafield")] = vPageParams.GetValue<string>("filter");
            Context["obj"] = vObj;
        }

        private bool AddPtypeVisible()
        {
            return Limit.LIMIT_GOODS_BASE_ADDNEW;
        }
    }

    [Serializable]
    public class CouponTypeSelectorPagerSource : XWSpPagerDataSource
    {
        /// <summary>
        /// 不序列化, 节约空间
        /// </summary>
        [NonSerialized]
        private IHashObject data;

        public CouponTypeSelectorPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        /// <summary>
        /// 执行合计计算
        /// </summary>
        protected override IHashObject DoSum(DbHelper dbHelper, out int itemCount)
        {
            // Needs DoQuery to have run first on this instance, since data is set only there.
            itemCount = (int)data["intRowCount"];
            return new HashObject();
        }

        protected override DataTable DoQuery(DbHelper dbHelper, int first, int count)
        {
            // Turns the zero-based row offset into a one-based page number, e.g. first=20,
            // count=10 gives ceil(21/10)=3.
            dbHelper.AddParameter("intPageNo", Math.Ceiling((decimal)(++first) / count));
            dbHelper.AddParameter("intPageSize", count);
            dbHelper.AddParameter("chvOperatorID", UserInfo.UserID);
            dbHelper.AddParameter("chvusercode", queryParams.GetValue<string>("usercode", ""));
            dbHelper.AddParameter("chvfullname", queryParams.GetValue<string>("fullname", ""));
            // -1 is sent when no isdelete param is given.
            dbHelper.AddParameter("IsDelete", queryParams.GetValue<int>("isdelete", -1));
            dbHelper.AddOutputParameter("intRowCount", 0);
			DataTable dt=dbHelper.ExecuteProcedureAndOutputParameter("Web_SearchCouponType", out data);
            return dt;
        }
    }
}
