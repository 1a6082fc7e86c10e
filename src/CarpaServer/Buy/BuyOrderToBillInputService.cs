/*
 * Prepares page context for two buy-order input pages. The first only runs the base
 * initialization. The second seeds a query default and sets audit, type-name and currency values
 * for the page.
 */
using Carpa.Web.Ajax;
using CarpaServer.Common;
using Carpa.Web.Script;
using CarpaServer.Vch;

namespace CarpaServer.Buy
{
    public class BuyOrderToBillInputService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }
    }

    [NeedLogin]
    public class BuyOrderNotCompleteQueryInputService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            this.PageParams.CheckSetValue("notre", 0);
            //以下代码统一审核按钮的是否显示和可用性判断
            //审核按钮的显示值
            Context["auditVisible"] = VchFunctionUtils.getVisible("buy");

            Context["typename"] = UserConfig.BtypeAll ? "rmbtype" : "rmgtype";
            // The currency list is loaded in both branches and only cidVisible differs, so the
            // currency field is selectable only when foreign currency is enabled.
            if (SysData.IsForeignCurrency)
            {
                Context["currency"] = VchFunctionUtils.GetAllCurrencyList();

                //如果启用外币币种，则币种可选
                Context["cidVisible"] = true;
            }
            else
            {
                Context["currency"] = VchFunctionUtils.GetAllCurrencyList();
                Context["cidVisible"] = false;
            }
        }
    }
}
