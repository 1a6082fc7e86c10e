/*
 * Page service whose setup only runs the base initialization and adds nothing to the context.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;
namespace CarpaServer.Sale
{
    public class BTypeSaleOrderDistributingInputService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }
    }
}
