/*
 * Declares a page service with no behaviour of its own: Initialize only runs the base PageService
 * setup and adds no context values or web methods.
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
using CarpaServer.BD;
using Carpa.Web.Ajax;

#region 摘    要：会员商场卡修改密码
namespace CarpaServer.Nvip
{
    public class VipCardPassWordInputService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }
    }
}
#endregion
