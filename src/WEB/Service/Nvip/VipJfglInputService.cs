/*
 * Sets a default date range from SysData.MothFirstDay to the current date, plus a flag that is
 * true when the product name equals A8 ignoring case.
 */
using System;
using System.Web;
using Carpa.XiWa.Script;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.Service.SM.Nvip;

namespace CarpaServer.Nvip
{
    public class VipJfglInputService : PageService
    {
        
        override public void Initialize()
        {
            base.Initialize();

            Context["startdate"] = SysData.MothFirstDay;
            Context["enddate"] = AppUtils.GetCruDate();
            Context["v_Stype"] = AppUtils.productName.ToUpper() ==  "A8";

        }
    }
}
