/*
 * Page service whose Initialize only runs the inherited PageService initialization, adding no data
 * sources or context values of its own.
 */
using System.Drawing.Imaging;
using System.Runtime.Serialization.Formatters.Binary;
using System.Web;
using Carpa;
using Carpa.Json;
using Carpa.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Configuration;
using Carpa.Web.Controls;
using Carpa.Web.Script;
using Carpa.Web.UserManager;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using CarpaServer.Sale;

namespace CarpaServer.Account
{
    public class SwitchFormatService:PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }
    }
}
