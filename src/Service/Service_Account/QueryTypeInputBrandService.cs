/*
 * Initializes a login-only brand sales statistics page, doing nothing beyond the base setup except
 * seeding the context's startdate with SysData.MothFirstDay.
 */
using Carpa;
using Carpa.Data;
using Carpa.Utility;
using Carpa.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.WdShop;

namespace CarpaServer.Account
{
    /// <summary>
    /// 品牌销售统计(条码)
    /// </summary>
    [NeedLogin]
    public class QueryTypeInputBrandService : PageService
    {
        /// <summary>
        /// 页面加载
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            Context["startdate"] = SysData.MothFirstDay;
        }
    }
}
