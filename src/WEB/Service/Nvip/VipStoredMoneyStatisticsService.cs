/*
 * Runs only the base PageService initialization and adds nothing to the page context.
 */
using System.Web;
using Carpa.XiWa.Script;
using Carpa.Web.Ajax;

using Carpa.Web.Script;

namespace CarpaServer.Nvip
{
    public class VipStoredMoneyStatisticsService : PageService
    {
        
        override public void Initialize()
        {
            base.Initialize();
        }
    }
}
