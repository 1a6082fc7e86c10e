/*
 * Sets LoginHelper.VirtualDirectory to the application path minus its first character, so "/shop"
 * becomes "shop".
 */
using Carpa.Web.Ajax;

namespace CarpaServer.Tray
{
    public class GetVirtualDirectory : PageService
    {
        public void GetDirectory()
        {
            LoginHelper.VirtualDirectory = HttpContext.Request.ApplicationPath.Substring(1, HttpContext.Request.ApplicationPath.Length - 1);
        }
    }
}
