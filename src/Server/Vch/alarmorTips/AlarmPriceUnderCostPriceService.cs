/*
 * Shows a price-below-cost alert. Initialization copies the row list and the two display flags
 * from the page parameters into the page context. A data value that is not an IList becomes null
 * through the as cast.
 */
using System.Collections.Generic;
using System.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.FastReport;


namespace CarpaServer.Vch.AlarmOrTips
{
    public class AlarmPriceUnderCostPriceService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["dataSource"] =  PageParams["data"] as System.Collections.IList;
            Context["showCostPrice"] = PageParams["showcostprice"];  //是否显示成本价
            Context["showRecPrice"] = PageParams["showrecprice"]; //是否显示售价
            
        }
    }
}
