/*
 * A login-protected page service that, after base initialization, passes the page parameter
 * "notre" with value 0 to CheckSetValue.
 */
using Carpa.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Web.UI;
using Carpa.Web.UI;
using System.Web.UI.WebControls;

namespace CarpaServer.Coupon
{
    [Carpa.Web.Script.NeedLoginAttribute]
    public class CouponInfoInputService : Carpa.Web.Ajax.PageService
    {

        public override void Initialize()
        {
            base.Initialize();
            base.PageParams.CheckSetValue("notre", 0);
        }
    }
}
