/*
 * Page service whose Initialize runs base setup, then passes "notre" and 0 to
 * PageParams.CheckSetValue.
 */
using Carpa.Web.Ajax;
using Carpa.Utils;
using Carpa.Web.Script;
using LiWoSon.Utils;
using System.Data.SqlClient;
using Carpa.Utils.Collection;
using Carpa.Web;
using CommonAttribute;
using System.Linq.Expressions;
using CarpaServer.Utils;

namespace CarpaServer.Account
{
    [NeedLogin]
    public class LanvaToCx_DetailInputService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            // Runs after base.Initialize, so PageParams is already set up.
            this.PageParams.CheckSetValue("notre", 0);
        }
    }
}
