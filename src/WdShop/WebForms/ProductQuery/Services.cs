/*
 * A page service whose initialization only runs the base PageService setup.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;


namespace CarpaServer.WdShop
{
    public class ProductInfoSyncQueryService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();

        }
    }
}
