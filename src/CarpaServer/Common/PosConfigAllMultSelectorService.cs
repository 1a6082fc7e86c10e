/*
 * A page service whose initialization only runs the base PageService setup, adding no behavior.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Widget.Models;
using Carpa.Data;
namespace CarpaServer.Common
{
    public class PosConfigAllMultSelectorService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }
    }
}
