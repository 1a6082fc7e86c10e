/*
 * Initializes a page by building a VipCardDataSource from the page parameters. It also copies the
 * card and name filters into the context, each defaulting to an empty string.
 */
using System;
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.Nvip
{
    public class VipStypeCzXfDetailService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            base.Context["VipCardDataSource"] = new VipCardDataSource(base.PageParams);
            base.Context["vipcard"] = base.PageParams.GetValue<string>("vipcard", "");
            base.Context["jkfullname"] = base.PageParams.GetValue<string>("jkfullname", "");
            base.Context["wlfullname"] = base.PageParams.GetValue<string>("wlfullname", "");
            // Set to true only when the product name, upper-cased, equals "A8".
            base.Context["v_stype"] = (AppUtils.productName.ToUpper() == "A8");
        }
    }
}
