/*
 * Page service with no members of its own beyond an Initialize that only calls the base version.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.Web.Framework;
using CommonAttribute;
using CarpaServer.Utils;
using Carpa.XiWa.Script;
using Carpa.Web.Report;

namespace CarpaServer.WdShop
{
    public class PreorderService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }
    }
}
