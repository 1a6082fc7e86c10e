/*
 * A page service whose Initialize only runs the base PageService setup.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.Pos
{
	/// <summary>
	/// 处理柜台列表TreeListInput的服务
	/// </summary>
    public class DeliveryTreeListInputService : PageService
    {
		public override void Initialize() {
			base.Initialize();
		}
    }
}
