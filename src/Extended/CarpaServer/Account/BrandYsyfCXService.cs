/*
 * Sets up a login-required page that gives the client a BrandYsyfCXLineDataSource built from its
 * page parameters. It also tells the client whether the stype column is shown.
 */
using System;
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using Carpa.Web;

namespace CarpaServer.Account
{
    [NeedLogin]
    public class BrandYsyfCXLineService : PageService
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            base.Context["BrandYsyfCXLineDataSource"] = new BrandYsyfCXLineDataSource(PageParams);

            // This is true only when the product name, upper-cased, equals A8.
            base.Context["stypeIsVisible"] = AppUtils.productName.ToUpper() == "A8" ? true : false;

        }
    }
}
