/*
 * Page service for logged-in users that, after base initialisation, applies CheckSetValue to notre
 * with 0.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Authentication;
using Carpa.Web.Script;

namespace CarpaServer.Stock
{
    [NeedLogin]
    public class PullSignalInputService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            PageParams.CheckSetValue("notre", 0);
        }
    }
}
