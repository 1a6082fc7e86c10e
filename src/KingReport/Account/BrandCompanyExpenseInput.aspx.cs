/*
 * Exposes to the page a flag telling whether the product name, upper-cased before comparing,
 * equals A8.
 */
using System;

using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using Dao;

namespace CarpaServer.Account
{
    [NeedLogin]
    public class BrandCompanyExpenseInputService : PageService
    {        
        public override void Initialize()
        {
            base.Initialize();
            Context["IsA8"] = AppUtils.productName.ToUpper() == "A8";
        }
    }

   
}
