/*
 * Prepares a login-only detail query report page. It copies the startdate and enddate page
 * parameters into the context, builds a paged list source from all page parameters and supplies
 * the bill type list. It sets passWordText to an empty string when Limit.LIMIT_CHECKCOSTPRICE is
 * true, and to a four-asterisk mask otherwise.
 */
using System.Windows.Forms;
using Carpa;
using Carpa.Utility;
using Carpa.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.WdShop;

namespace CarpaServer.Account
{
    /// <summary>
    /// 明细查询报表
    /// </summary>
    [NeedLogin]
    public class BrandAnalyseDetailBaseService : PageService
    {
        /// <summary>
        /// 页面加载
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            string startdate = PageParams["startdate"].ToString();
            string enddate = PageParams["enddate"].ToString();
            Context["list"] = new BrandDetailPagerSource(PageParams);
            Context["billTypes"] = AppUtils.GetBillTypeList();
            Context["startdate"] = startdate;
            Context["enddate"] = enddate;
            string passWordText = string.Empty;
            passWordText = Limit.LIMIT_CHECKCOSTPRICE ? "" : "****";
            Context["passWordText"] = passWordText;
        }
    }
}
