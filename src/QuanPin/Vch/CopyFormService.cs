/*
 * Page service whose initialization only runs the base PageService setup.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.Vch
{
    public class CopyFormService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }
    }
}
