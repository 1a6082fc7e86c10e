/*
 * Prepares the page by publishing a PtypeSaleOrderDayFXDataSource built from the page parameters,
 * and uses the current user's ptypeSaleOrderDayFX bill authority to set whether qty and total may
 * be shown.
 */
using System.Web;
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Sale
{
    public class PtypeSaleOrderDayFXListService : PageService
    {
	    public override void Initialize()
	    {
		    base.Initialize();
            Context["PtypeSaleOrderDayFXDataSource"] = new PtypeSaleOrderDayFXDataSource(PageParams);
            CarpaServer.Service.OperatorBillAuthority authority = new CarpaServer.Service.OperatorBillAuthority(UserInfo.UserID, "ptypeSaleOrderDayFX");
            Context["qty"] = authority.CanShow("qty");
            Context["total"] = authority.CanShow("total");
	    }
    }
}
