/*
 * Requires login and places a usage-count data source, built from the page parameters, into the
 * page context.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.Service
{
    [NeedLogin]
    public class SysGnUseCountService : PageService
    {
        //页面初始化
        public override void Initialize()
        {
            // Base initialization must run first so PageParams is ready for the data source.
            base.Initialize();

            Context["SysGnUseCountDataSource"] = new SysGnUseCountDataSource(PageParams);
        }
    }
}
