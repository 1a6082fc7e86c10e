/*
 * Page service that adds nothing beyond the base page initialization.
 */
using Carpa.XiWa.Script;
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.Stock
{
    public class StockStatusDetailInputService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }
    }
}
