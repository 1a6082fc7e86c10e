/*
 * Page service whose Initialize only runs the base PageService setup.
 */
using System.Web;
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;

namespace CarpaServer.Print
{
    public class PrintRecordQueryInputService : PageService
    {
	    public override void Initialize()
	    {
		    base.Initialize();
	    }
    }
}
