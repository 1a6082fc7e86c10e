/*
 * Declares a page service marked NeedLogin; after base initialization it passes the page parameter
 * notre to CheckSetValue with a default of 0.
 */
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using CarpaServer.Utils;
using System.Web;

namespace CarpaServer.Nvip
{
    [NeedLogin]
    public class VipCzMoneyStatisticInputService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            this.PageParams.CheckSetValue("notre", 0);
        }
    }
}
