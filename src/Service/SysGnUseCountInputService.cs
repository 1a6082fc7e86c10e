/*
 * Page service marked NeedLogin; its initialization runs the base setup, then passes notre and 0
 * to PageParams.CheckSetValue.
 */
using System.Web;
using System.Xml.Serialization;
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.Service
{
	[NeedLogin]
	public class SysGnUseCountInputService : PageService
	{
		public override void Initialize()
		{
			base.Initialize();
			base.PageParams.CheckSetValue("notre", 0);
		}
	}
}
