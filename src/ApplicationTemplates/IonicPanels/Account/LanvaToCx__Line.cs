/*
 * Fills the context of a login-required page with a currency flag, two page parameters and a data
 * source built over the same parameters.
 */
using System;
using System.Web;
using Carpa.Web.Script;
using Carpa.Web.Ajax;


namespace CarpaServer.Account
{
	[NeedLogin]
	public class LanvaToCx_LineService : PageService
	{
		public override void Initialize()
		{
			base.Initialize();
			this.Context["IsForeignCurrency"] = SysData.IsForeignCurrency;
			this.Context["cfullname"] = base.PageParams.GetValue<string>("cfullname");
			// A missing includepre parameter defaults to false.
			this.Context["includepre"] = Convert.ToBoolean(base.PageParams.GetValue<string>("includepre", "False"));
			this.Context["LanvaToCx_LineDataSource"] = new LanvaToCx_LineDataSource(base.PageParams);
		}
	}
}
