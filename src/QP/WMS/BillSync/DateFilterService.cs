/*
 * Page service that adds nothing to the base page initialization.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.WMS.BillSync
{
    public class DateFilterService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }
    }
}
