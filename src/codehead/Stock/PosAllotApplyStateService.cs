/*
 * Login-required page service whose setup is just the base PageService initialization.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.Vch.Accounting;

namespace CarpaServer.Stock
{
	[NeedLogin]
	public class PosAllotApplyStateService :PageService
	{
		public override void Initialize()
		{
			base.Initialize();
		}
	}
}
