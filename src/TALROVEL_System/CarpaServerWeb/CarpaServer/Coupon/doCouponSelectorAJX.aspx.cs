/*
 * Backs the coupon selector page. Initialize puts the multi-select flag and a
 * CouponSelectorDataSource for the list into the page context. doFilter looks up one coupon from
 * typed filter text. Both paths run Web_QueryCouponSelector for the current operator, the list
 * with type 0 and doFilter with type 1 plus a coupon type.
 */
using System.Data;
using System.Runtime.Serialization.Json;
using Carpa.XiWa.Script;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.Refly.SmartStream;

namespace CarpaServer.Coupon
{
    [NeedLogin()]
    public class CouponSelectorService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            this.Context["ismul"] = PageParams.GetValue<bool>("ismul");
            this.Context["list"] = new CouponSelectorDataSource(PageParams);
        }

        [NeedSyncProxy, WebMethod]
        public IHashObject doFilter(string filter,string couponType)
        {
            IHashObject reObj = new HashObject();
            reObj["filter"] = filter;
            reObj["type"] = 1;
            reObj["operatorid"] = UserInfo.UserID;
            reObj["coupontype"] = couponType;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                IHashObjectList coupon = dbHelper.ProcedureSelect("Web_QueryCouponSelector", reObj);
                // A row comes back only on exactly one match. Zero or several matches both return
                // null, so the client cannot tell "none" from "ambiguous".
                return (coupon.Count == 1) ? coupon[0] : null;
            }
        }

        [WebMethod]
        public void Test()
        {
        }
    }
}
