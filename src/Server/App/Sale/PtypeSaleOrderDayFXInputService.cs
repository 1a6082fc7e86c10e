/*
 * Page service whose Initialize only runs the base PageService initialization, registering nothing
 * else.
 */
using System.Web;
using Carpa;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Sale
{
    public class PtypeSaleOrderDayFXInputService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }
    }
}
