/*
 * Shows the outcome of creating ERP bills: the sumcount, errorcount and suscount values and the
 * msg entry (exposed as list) are copied from the result page parameter into the page context.
 */
using Carpa.Web.Script;
using CarpaServer.Utils;
using Carpa.Web.Ajax;

namespace CarpaServer.WMS.BillSync
{
    [NeedLogin]
    public class CreateErpBillResultService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            IHashObject result = PageParams.GetValue<IHashObject>("result");

            Context["sumcount"] = result["sumcount"];
            Context["errorcount"] = result["errorcount"];
            Context["suscount"] = result["suscount"];
            Context["list"] = result["msg"];
        }
    }
}
