/*
 * Declares a page service marked with NeedLogin whose Initialize override only runs the base
 * PageService initialization.
 */
using CarpaServer.Script;
using CarpaServer.DAO;
using Carpa.Web.Base;
using Carpa.Web.Script;
using CarpaServer.AccountService;
namespace CarpaServer.Common
{
    [NeedLogin]
    public class CarpaPage1Service : Carpa.Web.Ajax.PageService
    {
        public override void Initialize()
        {
            base.Initialize();

        }

    }
}
