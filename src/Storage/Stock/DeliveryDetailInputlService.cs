/*
 * A page service whose Initialize only runs the base setup and adds nothing to Context.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.Web;

namespace CarpaServer.Pos
{
	/// <summary>
	/// 明细查询
	/// </summary>
    public class DeliveryDetailInputlService : PageService
    {
		public override void Initialize() {
			base.Initialize();
		}
    }
}
