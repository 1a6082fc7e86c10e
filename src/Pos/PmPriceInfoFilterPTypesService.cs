/*
 * Prepares the product-selection category tree by putting a title, the user's PublicManPty value,
 * a tree type name and a raw params string into Context.
 */
using Carpa.Web.Script;
using Carpa.Web.Ajax;

namespace CarpaServer.PriceInfo
{
	/// <summary>
	/// 左侧分类树-商品选择
	/// </summary>
    [NeedLogin]//AJAX请求需加此描述
    public class PmPriceInfoFilterPTypesService : PageService
    {
		public override void Initialize() {
			base.Initialize();
			this.Context["title"] = AppUtils.productName=="QP"?"商品":"商品";
			this.Context["mptypeid"] = UserInfo.PublicManPty;
			// A typename key that is present is used as is, even if empty. Only a missing key
			// falls back to mfavptype.
			this.Context["typename"] = PageParams.ContainsKey("typename")? PageParams["typename"]:"mfavptype";
			this.Context["params"] = PageParams.GetValue<string>("params","");
		}
    }
}
