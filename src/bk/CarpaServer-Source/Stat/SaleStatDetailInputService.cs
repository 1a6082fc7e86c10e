/*
 * Builds the bill-type filter for a sales statistics (detail) condition page as two parallel
 * comma-separated lists: numeric bill type codes and their display names. The base list depends on
 * the product edition and, for some editions, on system flags or the QP version. Invoice and
 * combination-product switches then append further entries. Initialize places the result in the
 * page context; getBillType builds a similar pair with its own rules.
 */
using Carpa.Data;
using Carpa.Web.Script;
using Carpa.Core.Xml;
namespace CarpaServer.Stat
{
    //销售统计(明细)条件窗体

    public class SaleStatDetailInputService : Carpa.Web.Ajax.PageService
    {
        public override void Initialize()
        {
            base.Initialize();

            IHashObject obj = new HashObject();
            string prodName = AppUtils.productName;
            string qpVer = AppUtils.QPVer;
            // Both suffixes start with a comma so they can be appended directly, and codes and
            // names must keep the same order and count, since the nth code matches the nth name.
            string strAdd = ",12,46";
            string strAdd1 = ",组合品销售出库单,组合品销售退货单";

            // For V1/V3, the FxOrNet flag adds exchange (160) and retail return (215) to the four
            // base types.
            if (prodName == "V3" || prodName == "V1")
            {
                if (!SysData.FxOrNet)
                {
                    obj["billType"] = "11,45,305,141";
                    obj["billTypeName"] = "销售出库单,销售退货单,零售单,委托代销结算单";
                }
                else
                {
                    obj["billType"] = "11,45,305,141,160,215";
                    obj["billTypeName"] = "销售出库单,销售退货单,零售单,委托代销结算单,销售换货单,零售退货单";
                }
            }
            else if (prodName == "QP")
            {
                // QP versions "2" and "4" get five types; any other QP version gets only sales out
                // (11) and sales return (45).
                if (qpVer == "2" || qpVer == "4")
                {
                    obj["billType"] = "11,45,305,141,160";
                    obj["billTypeName"] = "销售出库单,销售退货单,零售单,委托代销结算单,销售换货单";
                }
                else
                {
                    obj["billType"] = "11,45";
                    obj["billTypeName"] = "销售出库单,销售退货单";
                }
            }
            else if (prodName == "A8")
            {
                obj["billType"] = "11,45,305,141,160,215";
                obj["billTypeName"] = "销售出库单,销售退货单,零售单,委托代销结算单,销售换货单,零售退货单";
            }

            // Invoice entries are appended before combination entries; for example, V1 without
            // FxOrNet and both flags set gives "11,45,305,141,402,403,405,12,46".
            if (SysData.IsInvoice)
            {
                obj["billType"] = obj["billType"] + ",402,403,405";
                obj["billTypeName"] = obj["billTypeName"] + ",发出商品出库单,发出商品退货单,销售发货开票";
            }
            if (SysData.CombinAtionProduct)
            {
                obj["billType"] = obj["billType"] + strAdd;
                obj["billTypeName"] = obj["billTypeName"] + strAdd1;
            }
            // The page script reads "billType" and "billTypeName" from this object.
            Context["obj"] = obj;
        }

        /// <summary>
        /// Unlike Initialize, V1/V3 always get all six base types, and invoice entries are added
        /// only for V3, after the combination entries. The names are returned under "billName", and
        /// any edition other than V1, V3 or A8 yields two empty strings.
        /// </summary>
        private IHashObject getBillType()
        {
            IHashObject obj = new HashObject();
            string strBillType = string.Empty;
            string strBillName = string.Empty;
            string prodName = AppUtils.productName;
            string strAdd = ",12,46";
            string strAdd1 = ",组合品销售出库单,组合品销售退货单";

            if (prodName == "V3" || prodName == "V1")
            {
                strBillType = "11,45,305,141,160,215";
                strBillName = "销售出库单,销售退货单,零售单,委托代销结算单,销售换货单,零售退货单";
                if (SysData.CombinAtionProduct)
                {
                    strBillType += strAdd;
                    strBillName += strAdd1;
                }
                if (prodName == "V3")
                {
                    if (SysData.IsInvoice)
                    {
                        strBillType += ",402,403,405";
                        strBillName += ",发出商品出库单,发出商品退货单,销售发货开票";
                    }
                }
            }
            else if (prodName == "A8")
            {
                strBillType = "11,45,305,141,160,215";
                strBillName = "销售出库单,销售退货单,零售单,委托代销结算单,销售换货单,零售退货单";
                strBillType = "11,45,305,141,160,215";
                strBillName = "销售出库单,销售退货单,零售单,委托代销结算单,销售换货单,零售退货单";
                if (SysData.IsInvoice)
                {
                    strBillType += ",402,403,405";
                    strBillName += ",发出商品出库单,发出商品退货单,销售发货开票";
                }
                // For A8, invoice entries precede combination entries, which is the reverse of the
                // V3 order above.
                if (SysData.CombinAtionProduct)
                {
                    strBillType += strAdd;
                    strBillName += strAdd1;
                }
            }
            obj["billType"] = strBillType;
            obj["billName"] = strBillName;
            return obj;
        }
    }
}
