/*
 * Prepares the purchase detail ledger page by building matching lists of bill-type codes and
 * names, adding three more codes when invoicing is on, and setting the captions and flags that
 * depend on the product name.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.Service;

namespace CarpaServer.Stat
{
    /// <summary>
    /// 采购流水台帐报表
    /// </summary>
    public class BuyStatDetailInputService : PageService
    {

        public override void Initialize()
        {
            base.Initialize();

            IHashObject obj = new HashObject();

            //采购单据
            obj["billType"] = "34,6,161,145";
            // Codes and names are kept in the same order, so the n-th code pairs with the n-th
            // name.
            obj["billTypeName"] = "采购入库单,采购退货单,采购换货单,受托代销结算单";

            if (SysData.IsInvoice) 
            {
                // Both strings are extended together so the pairing by position still holds.
                obj["billType"] = obj["billType"].ToString() + ",400,401,404";
                obj["billTypeName"] = obj["billTypeName"].ToString() + ",暂估入库单,暂估退货单,采购暂估开票";
            }

            Context["obj"] = obj;

            // Products "V3" and "A8" get the caption mentioning both price protection and rebates;
            // all others get the rebate-only caption.
            Context["showV3"] = (AppUtils.productName == "V3" || AppUtils.productName == "A8") ? "显示获得价保、获得返利后采购数据" : "显示获得返利后采购数据";

            Context["notV1"] = (AppUtils.productName != "V1");
        }
    }
}
