/*
 * Declares a page service whose initialization only runs the base PageService setup.
 */
using Carpa.Web.Script;
using Carpa.Web.Ajax;

namespace CarpaServer.Print
{
    public class PrintRecordQueryService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
           
        }
    }
}
