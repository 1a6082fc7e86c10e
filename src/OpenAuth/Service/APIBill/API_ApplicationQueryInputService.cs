/*
 * Declares a page service that adds nothing to PageService: Initialize only calls the base setup,
 * and no web methods or page context values are added.
 */
using System.Web;
using System.Web.Ajax;
using System.Web.SessionState;
using System.Web.Security;
using System.Net.Mail;
using CarpaServer.Oa;
using CarpaServer.Vch;
using CarpaServer.XiWa;
using CarpaBi;
using ICSharpCode.SharpZipLib.Zip;
using Carpa.Web.Ajax;

#region 摘    要：应用使用查询
namespace CarpaServer.APIBill
{
    public class API_ApplicationQueryInputService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }
    }
}
#endregion
