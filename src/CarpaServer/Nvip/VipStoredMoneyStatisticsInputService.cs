/*
 * Provides the VIP stored-money statistics input page with only the base initialization.
 */
using Carpa.Web.Script;
using CarpaServer.Service;
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using CarpaServer.Utils;
using CarpaServer.Common;
 
namespace CarpaServer.Nvip
{
    public class VipStoredMoneyStatisticsInputService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();

        }
    }
}
