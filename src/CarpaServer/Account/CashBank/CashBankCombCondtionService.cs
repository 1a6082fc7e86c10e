/*
 * Prepares the condition page of the related-unit balance report, giving it only a flag that shows
 * whether AppUtils.productName matches the value tested here.
 */
using AjaxPro;
using CarpaServer.Common;
using Carpa.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.AC;

namespace CarpaServer.Account
{
    /// <summary>
    /// “相关单位往来余额表”查询Service . 
    /// </summary>
    [NeedLogin]
    public class CashBankCombCondtionService : PageService
    {
        #region **********方法**********
        /// <summary>
        /// 页面初始化方法。
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // This comparison is case-sensitive, unlike the one in the expense detail page, which
            // upper-cases the name first.
            this.Context["IsA8"] = AppUtils.productName == "A8";
        }
        #endregion
    }
}
