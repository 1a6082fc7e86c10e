/*
 * Sets the defaults for the VIP consumption statistics input page: the current month up to today,
 * and a flag that is true only for the A8 product.
 */
using System;
using Carpa.Web.Script;
using CarpaServer.Service;
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using CarpaServer.Utils;
using CarpaServer.Common;

namespace CarpaServer.Nvip
{
    public class VipConsumptionStatisticsInputService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();

            this.Context["startdate"] = SysData.MothFirstDay;
            this.Context["enddate"] = AppUtils.GetCruDate();
            // The product name is upper-cased first, so "a8" also sets the flag.
            this.Context["v_Stype"] = AppUtils.productName.ToUpper() == "A8";
        }
    }
}
