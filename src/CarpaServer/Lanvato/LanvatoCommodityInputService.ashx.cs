/*
 * Ajax service for the commodity inbound bill page; it only puts 0 into the notre page parameter
 * when the page starts.
 */
using System.Web;
using System.Web.Services;
using Carpa.Web.Ajax;
using Carpa.Web.ComponentData;
using Carpa.Web.Script;
using Carpa.XiWa.Printer;
using Carpa.XiWa.Script;
using LitJson;

namespace CarpaServer.Lanvato
{
    /// <summary>
    /// 商品入库单 Ajax 服务
    /// </summary>
    [NeedLoginAttribute()]
    public class LanvatoCommodityInputService : PageService
    {

        public override void Initialize()
        {
            base.Initialize();
            PageParams.CheckSetValue("notre", 0);
        }
    }
}
