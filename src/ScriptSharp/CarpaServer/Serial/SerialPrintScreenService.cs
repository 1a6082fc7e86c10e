/*
 * Page service that adds nothing beyond the base PageService initialization.
 */
namespace CarpaServer.Serial
{
    public class SerialPrintScreenService : Carpa.Web.Ajax.PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }

    }
}
