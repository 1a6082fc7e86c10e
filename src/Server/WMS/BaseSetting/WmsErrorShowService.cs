using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.WMS.BaseSync
{
    /// <summary>
    /// WMS错误信息显示服务
    /// </summary>
    public class WmsErrorShowService : PageService
    {
        /// <summary>
        /// 重写 初始化
        /// </summary>
        public override void Initialize()
        {
            // Adds nothing to the base initialization; no data source is registered.
            base.Initialize();
        }
    }
}
