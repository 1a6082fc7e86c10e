/*
 * Page service that runs only the base initialization and has no web methods or NeedLogin
 * attribute.
 */
using Carpa.Logging;
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.WMS.BaseSync
{
    public class WmsGoodsStocksService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }
    }
}
