/*
 * Prepares the fee-sharing bill query page: notre is set to 0, and isbuy, true unless given,
 * chooses between the inbound-fee and sales report titles.
 */
using Carpa.Web.Script;
using Carpa.Web.Ajax;

namespace CarpaServer.Vch
{
    [NeedLogin]
    public class ShareFeeBillReport_InputService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            this.PageParams.CheckSetValue("notre", 0);
            this.Context["reportName"] = PageParams.GetValue<bool>("isbuy", true) ? "入库费用分摊单查询" : "销售分摊单查询";
        }
    }
}
