/*
 * Provides the VIP score statistics page with only the base page initialization.
 */
using Carpa.Web.Script;
using CarpaServer.Service;
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using CarpaServer.Utils;
using CarpaServer.Common;
using CarpaServer.Purchase;

namespace CarpaServer.Nvip
{
    public class VipScoreStatisticsService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }
    }
}
