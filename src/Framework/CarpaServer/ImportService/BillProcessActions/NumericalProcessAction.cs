/*
 * Validates and derives the numbers on imported bill rows: price, quantity, discount and tax rate,
 * floating-unit and settled quantities, invoice and settled amounts, and header totals. Each check
 * method returns a message for the first rule broken, or null when all rules pass. Several methods
 * also write normalised values back through ref or out parameters, such as turning the
 * DefaultNumberValue.PI marker for an unfilled field into 0 or 1. NumericalProcess turns a
 * percentage tax rate into the fraction (taxRateFloat) that the (1 + taxRate) formulas in
 * CalculationSomeThing work with. Rounding, decimal-place limits and maximum-size limits go
 * through shared helpers near the end, and the static billtype field carries state from one call
 * to the next.
 */
using System;
using System.Text;
using CarpaServer.ImportService.BillModel;
using Carpa.Web.Script;
using CarpaServer.Script;

using CarpaServer.Utils;

namespace CarpaServer.ImportService.BillProcessActions
{
    /// <summary>
    /// Every member is static, so the only mutable state shared between calls is the billtype field
    /// at the end.
    /// </summary>
    public static class NumericalProcessAction
    {
        /// <summary>
        /// 最大的总计值
        /// </summary>
        public static readonly decimal MaxValueTotal = 9999999999.99M;
        /// <summary>
        /// 最大的数量, 价格值
        /// </summary>
        public static readonly decimal MaxValuePriceQty = 9999999999.9999M;

        /// <summary>
        /// 数字格式处理
        /// </summary>
        /// <param name="taxRate">税率</param>
        /// <param name="discount">扣率</param>
        /// <param name="price">单价</param>
        /// <param name="qty">数量</param>
        /// <param name="mUnitType">之前页面单位类型,在生成信息提示时使用</param>
        /// <param name="discountTaxFormat">折扣税率格式</param>
        /// <param name="taxRateFloat">带浮点税率</param>
        public static string NumericalProcess(ref decimal taxRate, ref decimal discount, decimal price, decimal qty, MUnitType mUnitType, DiscountTaxFormat discountTaxFormat, out decimal taxRateFloat)
        {
            // This is derived before any check, so 13 becomes 0.13. The None and DiscountOnly
            // branches reset it to 0, while TaxOnly and Both keep the fraction, so the caller gets
            // the percentage in taxRate and the fraction in taxRateFloat.
            taxRateFloat = taxRate / 100;
            String munitType = null;
            StringBuilder strConfirm = new StringBuilder();
            // For any other unit type munitType stays null, which AppendFormat renders as empty
            // text, so the messages then begin with the field name alone.
            switch (mUnitType)
            {
                case MUnitType.BuyUnit:
                    munitType = "采购单位";
                    break;
                case MUnitType.SaleUnit:
                    munitType = "销售单位";
                    break;
                case MUnitType.StockUnit:
                    munitType = "存货单位";
                    break;
            }
            //先粗略过滤大部分的非法值
            if (price.Equals(DefaultNumberValue.PI)) return strConfirm.AppendFormat("{0}单价, 未填写！", munitType).ToString();
            else if (price <= 0 && billtype != 17) return strConfirm.AppendFormat("{0}单价, 必须大于等于零！", munitType).ToString();

            // Checks run in order and return at the first failure, so a row with both price and
            // quantity wrong reports only the price. Quantity rejects the unfilled marker and any
            // value of 0 or below, with no billtype exception.
            if (qty.Equals(DefaultNumberValue.PI)) return strConfirm.AppendFormat("{0}数量, 未填写！", munitType).ToString();
            else if (qty <= 0) return strConfirm.AppendFormat("{0}数量, 必须大于零！", munitType).ToString();

            //只有传进来的值不是初始值时,才进行小数位数和大小的判断
            if (!price.Equals(DefaultNumberValue.PI))
            {
                // Price allows at most 4 decimal places and at most MaxValuePriceQty. For example,
                // 12.34567 fails the first check, while 12.3450 passes because trailing zeros are
                // ignored.
                if (!CheckDecimalFractionLenByType(price, NumberType.Price)) return strConfirm.AppendFormat("{0}单价, 小数位数不能大于四位！", munitType).ToString();
                else if (!CheckDecimalSizeByType(price, NumberType.Price)) return strConfirm.AppendFormat("{0}单价, 不能大于9999999999.9999！", munitType).ToString();
            }

            if (!qty.Equals(DefaultNumberValue.PI))
            {
                // Quantity uses the same 4-place and MaxValuePriceQty limits as price.
                if (!CheckDecimalFractionLenByType(qty, NumberType.Qty)) return strConfirm.AppendFormat("{0}数量, 小数位数不能大于四位！", munitType).ToString();
                else if (!CheckDecimalSizeByType(qty, NumberType.Qty)) return strConfirm.AppendFormat("{0}数量, 不能大于9999999999.9999！", munitType).ToString();
            }

            // The format decides which of discount and taxRate may be filled. Each branch returns
            // a message if a field excluded by the format carries a value, then writes neutral
            // values (discount 1, taxRate 0) back through ref for the excluded fields. A value
            // matching no case leaves discount, taxRate and taxRateFloat unchanged.
            switch (discountTaxFormat)
            {
                //普通格式
                case DiscountTaxFormat.None:
                    if (!discount.Equals(DefaultNumberValue.PI)) return "普通格式下不能填写扣率!";
                    if (!taxRate.Equals(DefaultNumberValue.PI)) return "普通格式下不能填写税率!";
                    discount = 1;
                    taxRate = 0;
                    taxRateFloat = 0;
                    break;
                //折扣格式
                case DiscountTaxFormat.DiscountOnly:
                    if (!taxRate.Equals(DefaultNumberValue.PI)) return "折扣格式下不能填写税率!";
                    if (discount.Equals(DefaultNumberValue.PI)) return "未填写扣率!";
                    
                    // Discount multiplies the price in CalculationSomeThing and must lie in [0,
                    // 10). For example, 0.85 keeps 85% of the price, and 10 or more is rejected.
                    if (discount < 0 || discount >= 10) return "扣率必须大于等于0小于10！";
                    if (!CheckDecimalFractionLenByType(discount, NumberType.DiscountRate)) return "扣率小数不能大于4位";
                    taxRate = 0;
                    taxRateFloat = 0;
                    break;
                //税率格式
                case DiscountTaxFormat.TaxOnly:
                    if (!discount.Equals(DefaultNumberValue.PI)) return "税率格式下不能填写扣率!";
                    if (taxRate.Equals(DefaultNumberValue.PI)) return "未填写税率!";
                    // The range test comes first and || short-circuits, so CheckInt (whose
                    // Convert.ToInt64 rounds) only sees values from 0 to 99. A rate of 12.5 fails
                    // as a non-integer, while 13 passes and leaves taxRateFloat at 0.13.
                    if ((taxRate < 0 || taxRate > 99) || (!CheckInt(taxRate))) return "税率必须为大于等于0, 小于等于99的整数！";
                    discount = 1;
                    break;
                //税率扣率同时有格式
                case DiscountTaxFormat.Both:
                    if (discount.Equals(DefaultNumberValue.PI)) return "未填写扣率!";
                    if (taxRate.Equals(DefaultNumberValue.PI)) return "未填写税率!";


                    // Both fields are required here; the TaxOnly tax rule runs, then the
                    // DiscountOnly discount rule, and discount, taxRate and taxRateFloat are all
                    // left as given.
                    if ((taxRate < 0 || taxRate > 99) || (!CheckInt(taxRate))) return "税率必须为大于等于0, 小于等于99的整数！";

                    if (discount < 0 || discount >= 10) return "扣率必须大于等于0小于10！";
                    if (!CheckDecimalFractionLenByType(discount, NumberType.DiscountRate)) return "扣率小数不能大于4位";
                    break;
            }

            // Null means every check passed.
            return null;
        }
        /// <summary>
        /// 数字格式处理
        /// </summary>
        /// <param name="taxRate">税率</param>
        /// <param name="discount">扣率</param>
        /// <param name="price">单价</param>
        /// <param name="qty">数量</param>
        /// <param name="mUnitType">之前页面单位类型,在生成信息提示时使用</param>
        /// <param name="discountTaxFormat">折扣税率格式</param>
        /// <param name="taxRateFloat">带浮点税率</param>
        public static string NumericalProcess(ref decimal taxRate, ref decimal discount, decimal price, decimal qty, MUnitType mUnitType, DiscountTaxFormat discountTaxFormat, out decimal taxRateFloat, ConfigInfo configInfo)
        {
            // Stores the bill type in the static billtype field before delegating, so the price
            // rule in the other overload can read it. Without a config, or with an empty billtype,
            // the field resets to 0. int.Parse throws FormatException on non-numeric text, and
            // because the field is static, concurrent calls share it.
            if (configInfo != null && !string.IsNullOrEmpty(configInfo.billtype)) billtype = int.Parse(configInfo.billtype);
            else billtype = 0;
            return NumericalProcess(ref taxRate, ref discount, price, qty, mUnitType, discountTaxFormat, out taxRateFloat);
        }

        /// <summary>
        /// 核心算法计算
        /// </summary>
        /// <returns></returns>
        public static string CalculationSomeThing(decimal mPrice, decimal mQty, decimal discount,
                                             decimal taxRate, decimal mUnitRate,
                                             out decimal mDiscountPrice, out decimal mTaxPrice,
                                             out decimal qty, out decimal price, out decimal discountPrice, out decimal taxPrice,
                                             out decimal total, out decimal  discountTotal, out decimal taxMoney, out decimal taxTotal)
        {
            // All out values start at 0, so figures after a failing step come back as 0 when the
            // method returns early with a message.
            mDiscountPrice = 0;
            mTaxPrice = 0;
            qty = 0;
            price = 0;
            discountPrice = 0;
            taxPrice = 0;
            total = 0;
            discountTotal = 0;
            taxMoney = 0;
            taxPrice = 0;
            taxTotal = 0;

            // The tax rate is applied as a fraction in (1 + taxRate), so pass taxRateFloat from
            // NumericalProcess. Worked case: mPrice 10, mQty 3, discount 0.9 and taxRate 0.13 give
            // mDiscountPrice 9, mTaxPrice 10.17, total 30, discountTotal 27, taxMoney 3.51 and
            // taxTotal 30.51.
            mDiscountPrice = mPrice * discount;                                                                     //折后价计算
            if (mDiscountPrice > MaxValuePriceQty) return string.Format("折后单价{0}过大, 请修改'单价'或'扣率'后重试!", mDiscountPrice);//检查数值溢出

            // Math.Round without a mode uses banker's rounding (to even), unlike the AwayFromZero
            // helpers below, so a midpoint such as 1.2345 becomes 1.234 here.
            mTaxPrice = Math.Round(mDiscountPrice * (1 + taxRate), 3);                                              //含税价计算
            if (mTaxPrice > MaxValuePriceQty) return string.Format("含税单价{0}过大, 请修改'单价'后重试!", mTaxPrice); //检查数值溢出

            // The total uses the undiscounted price; the discount only enters discountTotal and
            // taxMoney.
            total = Math.Round(mPrice * mQty, 2); //金额计算
            if (total > MaxValueTotal) return string.Format("金额{0}过大, 请修改'单价'或'数量'后重试!", total); //检查数值溢出
            discountTotal = Math.Round(mDiscountPrice * mQty, 2);                                                   //折后合计计算
            // taxMoney is left unrounded and is rounded only once it is added into taxTotal.
            taxMoney = mDiscountPrice * taxRate * mQty;                                                             //税额计算
            if (taxMoney > MaxValueTotal) return string.Format("税额过大{0}过大, 请修改'单价'或'数量'后重试!", taxMoney); //检查数值溢出
            taxTotal = Math.Round(discountTotal + taxMoney, 2);                                                     //价税合计计算
            if (taxTotal > MaxValueTotal) return string.Format("价税合计过大{0}过大, 请修改'单价'或'数量'后重试!", taxTotal); //检查数值溢出
            // When the unit rate is exactly 1, the base-unit outputs copy the entered-unit
            // figures.
            if (mUnitRate.Equals(1))
            {
                qty = mQty;
                price = mPrice;
                discountPrice = mDiscountPrice;
                taxPrice = mTaxPrice;
                return null;
            }
            else
            {
                // Converts the quantity to base units: mQty 3 at mUnitRate 12 gives qty 36.
                qty = mQty * mUnitRate;                                                                                 //基本单位数量计算
                if (qty > MaxValuePriceQty) return string.Format("基本单位数量{0}过大, 请修改'数量'或'单位换算率'后重试!", taxTotal); //检查数值溢出

                // The base-unit price comes from the rounded total: 30 / 36 = 0.8333..., then
                // discount 0.9 gives 0.75 and tax 0.13 gives 0.8475, none of them rounded. A qty
                // of 0 (from a zero mQty or mUnitRate) makes this division throw
                // DivideByZeroException.
                price = total / qty;                                                                                    //基本单位单价计算; 先计算出来
                discountPrice = price * discount;                                                                       //基本单位折后单价计算
                if (discountPrice > MaxValuePriceQty) return string.Format("基本单位折后单价{0}过大, 请修改'单价'或'单位换算率'或'扣率'后重试!", discountPrice); //检查数值溢出

                taxPrice = discountPrice * (1 + taxRate);                                                               //基本单位含税单价
                return null;
            }
        }

        /// <summary>
        /// 核心算法计算
        /// </summary>
        /// <returns></returns>
        public static string CalculationSomeThing(CalcType calcType, decimal currencyRate, decimal originalCurrencyMPrice, decimal mPrice, decimal mQty, decimal discount,
                                             decimal taxRate, decimal mUnitRate,
                                             out decimal mDiscountPrice, out decimal mTaxPrice,
                                             out decimal qty, out decimal price, out decimal discountPrice, out decimal taxPrice,
                                             out decimal total, out decimal discountTotal, out decimal taxMoney, out decimal taxTotal)
        {
            // Follows the same steps as the overload above, but the entered price is in the
            // original currency, and each figure is converted with currencyRate: multiplied for
            // OC_Multiplication or divided for OC_Division.
            mDiscountPrice = 0;
            mTaxPrice = 0;
            qty = 0;
            price = 0;
            discountPrice = 0;
            taxPrice = 0;
            total = 0;
            discountTotal = 0;
            taxMoney = 0;
            taxPrice = 0;
            taxTotal = 0;
            decimal item = 0;

            //根据计算方式以及汇率重新计算原币和本币的折后后单价
            if (calcType == CalcType.OC_Multiplication)
                mPrice = originalCurrencyMPrice * currencyRate;
            else if (calcType == CalcType.OC_Division)
                mPrice = originalCurrencyMPrice / currencyRate;

            // mPrice is replaced by the converted originalCurrencyMPrice only for the two
            // conversion types; any other CalcType keeps the passed mPrice. For example, an
            // original price of 10 at rate 7 by multiplication gives mPrice 70, and with discount
            // 0.9 gives mDiscountPrice 63.
            mDiscountPrice = mPrice * discount;                                                                     //折后价计算
            if (mDiscountPrice > MaxValuePriceQty) return string.Format("折后单价{0}过大, 请修改'单价'或'扣率'后重试!", mDiscountPrice);//检查数值溢出

            // The tax-inclusive price is rounded to 3 places in the original currency, converted,
            // then rounded to 3 places again: 10 × 0.9 × 1.13 = 10.17, and multiplying by rate 7
            // gives 71.19.
            item = Math.Round(originalCurrencyMPrice * discount * (1 + taxRate), 3);
            if (calcType == CalcType.OC_Multiplication)//乘方式
                mTaxPrice = item * currencyRate;
            else if (calcType == CalcType.OC_Division)//除方式
                mTaxPrice = item / currencyRate;
            mTaxPrice = Math.Round(mTaxPrice, 3);
            if (mTaxPrice > MaxValuePriceQty) return string.Format("含税单价{0}过大, 请修改'单价'后重试!", mTaxPrice); //检查数值溢出

            total = ComputeTotal(calcType, originalCurrencyMPrice, mQty, currencyRate); //金额计算

            // The amount is rounded to 2 places in the original currency, then converted with no
            // further rounding. With division it can therefore carry many decimals: 10 × 3 = 30,
            // divided by rate 7, is 4.2857...
            item = Math.Round(originalCurrencyMPrice * mQty, 2);
            if (calcType == CalcType.OC_Multiplication)//乘方式
                total = item * currencyRate;
            else if (calcType == CalcType.OC_Division)//除方式
                total = item / currencyRate;
            if (total > MaxValueTotal) return string.Format("金额{0}过大, 请修改'单价'或'数量'后重试!", total); //检查数值溢出

            // The discounted amount is the original price × discount × quantity rounded to 2
            // places, then converted and rounded to 2 places again: 10 × 0.9 × 3 = 27, and × 7 =
            // 189.
            item = Math.Round(originalCurrencyMPrice * discount * mQty, 2);
            if (calcType == CalcType.OC_Multiplication)//乘方式
                discountTotal = item * currencyRate;
            else if (calcType == CalcType.OC_Division)//除方式
                discountTotal = item / currencyRate;
            discountTotal = Math.Round(discountTotal, 2);                                                   //折后合计计算
            taxMoney = mDiscountPrice * taxRate * mQty;     

            if (calcType == CalcType.OC_Multiplication)//乘方式
                item = originalCurrencyMPrice * currencyRate;
            else if (calcType == CalcType.OC_Division)//除方式
                item = originalCurrencyMPrice / currencyRate;
            // Tax is rounded per unit in the converted currency, then multiplied by quantity, so
            // rounding differences grow with mQty: 70 × 0.9 × 0.13 = 8.19 per unit, and × 3 =
            // 24.57.
            taxMoney = Math.Round(item * discount * taxRate, 2) * mQty;
            if (taxMoney > MaxValueTotal) return string.Format("税额过大{0}过大, 请修改'单价'或'数量'后重试!", taxMoney); //检查数值溢出

            taxTotal = Math.Round(discountTotal + taxMoney, 2);                                                     //价税合计计算
            item = Math.Round(originalCurrencyMPrice * discount * (1 + taxRate), 3);
            if (calcType == CalcType.OC_Multiplication)//乘方式
                item *= currencyRate;
            else if (calcType == CalcType.OC_Division)//除方式
                item /= currencyRate;
            // The final taxTotal is the 3-place converted tax-inclusive unit price times quantity
            // (71.19 × 3 = 213.57), with no further rounding.
            taxTotal = item * mQty;
            if (taxTotal > MaxValueTotal) return string.Format("价税合计过大{0}过大, 请修改'单价'或'数量'后重试!", taxTotal); //检查数值溢出
            // Base-unit figures follow the same rule as in the first overload, and price is total
            // / qty, so it is in the converted currency.
            if (mUnitRate.Equals(1))
            {
                qty = mQty;
                price = mPrice;
                discountPrice = mDiscountPrice;
                taxPrice = mTaxPrice;
                return null;
            }
            else
            {
                qty = mQty * mUnitRate;                                                                                 //基本单位数量计算
                if (qty > MaxValuePriceQty) return string.Format("基本单位数量{0}过大, 请修改'数量'或'单位换算率'后重试!", taxTotal); //检查数值溢出

                price = total / qty;                                                                                    //基本单位单价计算; 先计算出来
                discountPrice = price * discount;                                                                       //基本单位折后单价计算
                if (discountPrice > MaxValuePriceQty) return string.Format("基本单位折后单价{0}过大, 请修改'单价'或'单位换算率'或'扣率'后重试!", discountPrice); //检查数值溢出

                taxPrice = discountPrice * (1 + taxRate);                                                               //基本单位含税单价
                return null;
            }
        }

        /// <summary>
        /// Rounds price × qty to 2 places, then converts it with rate without rounding the result:
        /// 12.345 × 2 = 24.69, divided by rate 6, gives 4.115. Any other CalcType returns 0, and a
        /// rate of 0 with division throws DivideByZeroException.
        /// </summary>
        public static decimal ComputeTotal(CalcType calcType, decimal price, decimal qty, decimal rate)
        {
            decimal item = 0;
            switch (calcType)
            {
                case CalcType.OC_Division://除方式
                    item = Math.Round(price * qty, 2) / rate;
                    break;
                case CalcType.OC_Multiplication://乘方式
                    item = Math.Round(price * qty, 2) * rate;
                    break;
            }

            return item;
        }

        /// <summary>
        /// 浮动单位数量处理
        /// </summary>
        public static string FloatUnitProcess(string productID, int floatUnitID, decimal qty, ref decimal floatQty, ref decimal floatRate)
        {
            // Without a floating unit (floatUnitID 0), only an unfilled floatQty is accepted, and
            // floatQty is then still derived from floatRate below.
            if (floatUnitID == 0 && !floatQty.Equals(DefaultNumberValue.PI)) return "商品没有浮动单位, 不能填写浮动单位数量!";

            // An unfilled floatQty is derived from the rate and rounded away from zero to 4
            // places: qty 10 with floatRate 3 gives 3.3333. A floatRate of 0 yields 0 instead of
            // dividing.
            if (floatQty.Equals(DefaultNumberValue.PI))
            {
                floatQty = floatRate.Equals(0) ? 0 : qty / floatRate;
                floatQty = qtyRound(floatQty);
            }
            else
            {
                // A supplied floatQty drives the rate instead. A floatQty of 0 sets floatRate to
                // 0, while qty 10 with floatQty 4 sets floatRate to 2.5 after the decimal-place
                // and size checks.
                if (floatQty < 0) return "浮动单位数量必须大于等于零!";
                else if (floatQty.Equals(0)) floatRate = 0;
                else
                {
                    if (!CheckDecimalFractionLenByType(floatQty, NumberType.Qty)) return "浮动单位数量小数位数不能大于4位";
                    if (!CheckDecimalSizeByType(floatQty, NumberType.Qty)) return "浮动单位数量过大, 请确认后重试!";

                    floatRate = qty / floatQty;
                }
            }
            // The size check is repeated after both branches because a derived floatQty (for
            // example, a large qty over a small rate) has not been size-checked yet.
            if (!CheckDecimalSizeByType(floatQty, NumberType.Qty)) return "浮动单位数量计算值过大, 请调整数量和浮动换算率后重试!";

            return null;
        }

        /// <summary>
        /// 获取辅计量数量
        /// </summary>
        /// <param name="rate"></param>
        /// <param name="qty"></param>
        /// <returns></returns>
        public static decimal AssistantUnit(decimal rate, decimal qty)
        {
            // Divides quantity by rate with no rounding; a rate of 0 throws DivideByZeroException.
            return qty / rate;
        }

        /// <summary>
        /// 计算累计结算, 总数量, 总金额
        /// </summary>
        /// <param name="detail"></param>
        /// <param name="nCompletTotal"></param>
        /// <param name="accumulate"></param>
        public static void CalcTotal(ref decimal nCompletTotal, BillIndexWithBaseInfoAndTotal totalInfo, BaseBillDetail detail, bool accumulate = true)
        {
            // Passing false subtracts exactly the fields that passing true adds, so one call with
            // true and one with false for the same detail leave totalInfo unchanged. nCompletTotal
            // changes by CompleteQty × OriginalCurrencyTaxPrice, for example 3 × 1.235 = 3.705.
            if (accumulate)
            {
                nCompletTotal = nCompletTotal + detail.CompleteQty * detail.OriginalCurrencyTaxPrice;
                totalInfo.CompleteQty += detail.CompleteQty;
                totalInfo.TotalQty += detail.Qty;
                totalInfo.TotalMoney += detail.TaxTotal;
                totalInfo.NTotalMoney += detail.OriginalCurrencyTaxTotal;

                totalInfo.NInvoiceMoney += detail.NInvoiceMoney;
                totalInfo.InvoiceMoney += detail.InvoiceMoney;
            }
            else
            {
                nCompletTotal = nCompletTotal - detail.CompleteQty * detail.OriginalCurrencyTaxPrice;
                totalInfo.CompleteQty -= detail.CompleteQty;
                totalInfo.TotalQty -= detail.Qty;
                totalInfo.TotalMoney -= detail.TaxTotal;
                totalInfo.NTotalMoney -= detail.OriginalCurrencyTaxTotal;

                totalInfo.NInvoiceMoney -= detail.NInvoiceMoney;
                totalInfo.InvoiceMoney -= detail.InvoiceMoney;
            }
            // Only nCompletTotal is rounded, to 2 places away from zero (3.705 becomes 3.71), and
            // this happens on every call; the totalInfo sums stay unrounded.
            nCompletTotal = Math.Round(nCompletTotal, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 已结算单据明细，数字校验过程
        /// </summary>
        public static string CompleteQtyDetailProcess(ref decimal completeQtyWithWriteBack, decimal qty)
        {
            // An unfilled value becomes 0 through ref, and a filled one must not be negative. The
            // value must then not exceed qty (both in base units), have more than 4 decimal
            // places, or exceed MaxValuePriceQty, checked in that order.
            if (!completeQtyWithWriteBack.Equals(DefaultNumberValue.PI))
            {
                if (completeQtyWithWriteBack < 0) return "已结算基本单位数量不能小于零";
            }
            else completeQtyWithWriteBack = 0;

            if (completeQtyWithWriteBack > qty) return "已结算基本单位数量不能大于基本单位数量!";
            if (!CheckDecimalFractionLenByType(completeQtyWithWriteBack, NumberType.Qty)) return "已结算基本单位数量小数不能大于4位!";
            if (!CheckDecimalSizeByType(completeQtyWithWriteBack, NumberType.Qty)) return "已结算基本单位数量过大, 请确认后重试!";
            return null;
        }

        public static string NCompleteTotalChecker(ref decimal nCompleteTotal, bool allowNegative = false)
        {
            // An unfilled nCompleteTotal skips every check and passes. allowNegative only waives
            // the sign rule, not the 2-place and MaxValueTotal limits.
            if (!nCompleteTotal.Equals(DefaultNumberValue.PI) && !allowNegative && nCompleteTotal < 0) return "已结算原币金额不能小于零!";
            if (!nCompleteTotal.Equals(DefaultNumberValue.PI))
            {
                if (!CheckDecimalFractionLenByType(nCompleteTotal, NumberType.Total)) return "已结算原币金额小数位数不能大于2位!";
                if (!CheckDecimalSizeByType(nCompleteTotal, NumberType.Total)) return "已结算原币金额过大!";
            }
            return null;
        }

        /// <summary>
        /// 已结算本币, 只在按照表头结算时处理
        /// </summary>
        public static string NCompleteTotalProcess(BillIndexWithBaseInfoAndTotal billIndex, decimal nCompleteTotal, int ct)
        {
            // An unfilled header value takes the sum from the rows. A filled one must equal that
            // sum, but this is enforced only when ct is nonzero.
            if (billIndex.NCompleteTotal.Equals(DefaultNumberValue.PI)) billIndex.NCompleteTotal = nCompleteTotal;
            else if (!billIndex.NCompleteTotal.Equals(nCompleteTotal) && ct != 0) return "按商品结算时，表头已结算金额与表体合计金额不一致";



            // The bound depends on the sign of the bill total. With NTotalMoney 100, a value of
            // 120 is rejected; with NTotalMoney -100 (or 0), -120 is rejected, so a negative bill
            // is limited by magnitude.
            if (billIndex.NTotalMoney > 0)
            {
                if (billIndex.NCompleteTotal > billIndex.NTotalMoney) return "已结算原币金额不能大于本单总金额";
            }
            else
            {
                if (billIndex.NCompleteTotal < billIndex.NTotalMoney) return "已结算原币金额不能大于本单总金额";
            }

            // CompleteTotal is derived from the checked original amount. It is copied when
            // IsStandardMoney is set; otherwise it is divided by CurrencyRate for OC_Division and
            // multiplied for every other calcType.
            if (billIndex.IsStandardMoney) billIndex.CompleteTotal = billIndex.NCompleteTotal;
            else
            {
                if (billIndex.calcType == CalcType.OC_Division) billIndex.CompleteTotal = billIndex.NCompleteTotal / billIndex.CurrencyRate;
                else billIndex.CompleteTotal = billIndex.NCompleteTotal * billIndex.CurrencyRate;
            }

            return null;
        }

        public static string ProductWithSerialNumberQtyCheck(decimal qty, bool ifSerialNumberControl)
        {
            // Quantities of products without serial-number control pass unchecked.
            if (!ifSerialNumberControl) return null;
            //非整数的提示, 用try解析qty是行不通的. 所以穿过来值先转成int,再专成decimal比较
            int idecimal = Convert.ToInt32(qty);
            // Convert.ToInt32 rounds, so 2.5 becomes 2, differs from qty and gives the message,
            // while 3.0 round-trips equal and passes. A qty beyond the Int32 range makes
            // Convert.ToInt32 throw OverflowException.
            if (!((decimal)idecimal).Equals(qty)) return "严密序列号商品基本单位数量必须为整数!";
            return null;
        }

        public static string InvoiceMoneyCalc(decimal invoiceQty, decimal originalCurrencyTaxPrice, ref decimal nInvoiceMoney, out decimal invoiceMoney, bool isStandardMoney, CalcType calcType, decimal currencyRate)
        {
            // When the original-currency amount is unfilled, it is computed from the invoice
            // quantity; when it is given, quantity and amount must both be zero or both be
            // positive. invoiceQty is passed by value, so resetting it to 0 here affects only this
            // call.
            invoiceMoney = 0;//要返回的值, 先初始化
            //开票单位数量和本币金额与原币单价的计算
            if (nInvoiceMoney.Equals(DefaultNumberValue.PI))//开票原币金额为初始值, 说明前台没传值, 将会用开票数量和原币单价相乘进行求值
            {
                if (!invoiceQty.Equals(DefaultNumberValue.PI) && invoiceQty < 0) return "已开票数量不能小于零!";

                if (invoiceQty.Equals(DefaultNumberValue.PI)) invoiceQty = 0; //开票数量为初始值, 说明前台没传值, 将会按照默认值为零情况处理

                // For example, invoiceQty 4 at originalCurrencyTaxPrice 12.5 gives nInvoiceMoney
                // 50, unrounded.
                nInvoiceMoney = invoiceQty * originalCurrencyTaxPrice;//传进来的开票原币金额为初始值时(既前台没有传值) 开票原币金额 =  开票数量 * 原币单价

            }
            else//开票原币金额不为初始值 既前台传了值
            {
                // An amount was supplied in this branch, so a missing quantity is rejected.
                if (invoiceQty.Equals(DefaultNumberValue.PI))
                {
                    invoiceQty = 0;
                    if (!nInvoiceMoney.Equals(DefaultNumberValue.PI)) return "请填写开票数量!";
                    else nInvoiceMoney = 0;
                }
                else
                {
                    if (nInvoiceMoney < 0) return "已开票原币金额不能小于零!";
                    if (invoiceQty < 0) return "已开票数量不能小于零!";
                    // Amount and quantity must agree on being zero: an amount of 50 with quantity
                    // 0, or quantity 4 with amount 0, is rejected.
                    if (nInvoiceMoney > 0 && invoiceQty == 0) return "开票金额不为零时, 开票数量不能为零!";
                    if (invoiceQty > 0 && nInvoiceMoney == 0) return "开票数量不为零时, 开票金额不能为零!";
                }
            }

            //计算开票本币金额
            if (isStandardMoney) invoiceMoney = nInvoiceMoney;
            else
            {
                // For a non-standard currency, only the two conversion types set invoiceMoney; any
                // other calcType leaves it 0. For example, 50 at rate 7 gives 7.142857... by
                // division or 350 by multiplication, unrounded.
                switch (calcType)
                {
                    case CalcType.OC_Division: //除方式
                        invoiceMoney = nInvoiceMoney / currencyRate;
                        break;
                    case CalcType.OC_Multiplication: //乘方式
                        invoiceMoney = nInvoiceMoney * currencyRate;
                        break;
                }
            }

            return null;
        }

        /// <summary>
        /// 检查小数部分是否超出
        /// </summary>
        /// <param name="num">要检查的值</param>
        /// <param name="len">小数部分检查的长度</param>
        /// <returns></returns>
        public static bool checkDecimalFractionLen(decimal num, int len)
        {
            // Counts the digits after the point in the string form, scanning from the right and
            // skipping trailing zeros. For 1.23400 it skips two zeros, counts 4, 3 and 2, and
            // stops at '.', giving 3 places. A value with no point, such as 1200, never sets flag1
            // and always passes.
            string str = num.ToString();
            int ct3 = 0;
            bool tf3 = false;
            bool flag1 = false;
           
            for (int k = str.Length - 1; k > 0; k--)
            {
                if (str[k] == '0' && tf3 == false) continue;
                if (str[k] == '.') { flag1 = true; break; }
                ct3++;
                tf3 = true;

            }

            // Fails only when a point was found and the significant fraction digits exceed len.
            if (ct3 > len && flag1) return false;
            return true;

        }

        /// <summary>
        /// 针对整数位的检查
        /// </summary>
        /// <param name="num"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        public static bool CheckIntegerLen(decimal num, int len)
        {
            // Returns true when the integer part is longer than len, so true means too long. For
            // 12345.6 with len 4, the part "12345" has 5 digits, giving true.
            string str = num.ToString();
            if (str.IndexOf('.') == -1 && str.Length > len) return true;

            if (str.IndexOf('.') != -1 && str.Substring(0, str.IndexOf('.')).Length > len) return true;
            
            return false;

        }

        public static bool CheckDecimalFractionLenByType(decimal num, NumberType type)
        {
            // Qty, Price and DiscountRate allow 4 fraction digits and Total allows 2, matching
            // GetDigitByType; any unlisted value returns false.
            switch (type)
            {
                case NumberType.Qty: return checkDecimalFractionLen(num, 4);
                case NumberType.Price: return checkDecimalFractionLen(num, 4);
                case NumberType.Total: return checkDecimalFractionLen(num, 2);
                case NumberType.DiscountRate: return checkDecimalFractionLen(num, 4);
            }
            return false;
        }

        /// <summary>小数位数不超过该类数值的位数（同 CheckDecimalFractionLenByType）</summary>
        public static bool CheckNumberLength(decimal num, NumberType type)
        {
            return CheckDecimalFractionLenByType(num, type);
        }

        /// <summary>该类数值的小数位数：金额 2 位，其余 4 位</summary>
        public static int GetDigitByType(NumberType type)
        {
            return type == NumberType.Total ? 2 : 4;
        }

        /// <summary>
        /// 最大值判断
        /// </summary>
        /// <param name="num"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool CheckDecimalSizeByType(decimal num, NumberType type)
        {
            // Only an upper bound is checked, so any negative value passes. Total is capped at
            // MaxValueTotal and the other types at MaxValuePriceQty.
            switch (type)
            {
                case NumberType.Qty: return num > MaxValuePriceQty ? false : true;
                case NumberType.Price: return num > MaxValuePriceQty ? false : true;
                case NumberType.Total: return num > MaxValueTotal ? false : true;
                case NumberType.DiscountRate: return num > MaxValuePriceQty ? false : true;
            }
            return false;
        }

        /// <summary>
        /// 四舍五入处理
        /// </summary>
        public static decimal priceRound(decimal sor)
        {
            // All the rounding helpers use MidpointRounding.AwayFromZero, so 1.23445 becomes
            // 1.2345 here, where banker's rounding would give 1.2344.
            return Math.Round(sor, 4, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 四舍五入处理
        /// </summary>
        public static decimal totalRound(decimal sor)
        {
            // Rounds amounts to two places, so 2.345 becomes 2.35.
            return Math.Round(sor, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 四舍五入处理
        /// </summary>
        public static decimal qtyRound(decimal sor)
        {
            return Math.Round(sor, 4, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 四舍五入处理
        /// </summary>
        public static decimal discountRound(decimal sor)
        {
            return Math.Round(sor, 4, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 四舍五入处理
        /// </summary>
        public static decimal taxRound(decimal sor)
        {
            return Math.Round(sor, 4, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 检查输入的参数是否是整数
        /// </summary>
        /// <param name="sor"></param>
        /// <returns></returns>
        public static bool CheckInt(decimal sor)
        {
            // Convert.ToInt64 rounds to the nearest integer, so 12.5 becomes 12 and the comparison
            // fails, while 13.00 compares equal to 13 and passes. Values beyond the Int64 range
            // throw OverflowException.
            Int64 intValue = Convert.ToInt64(sor);
            if (sor.Equals((decimal)intValue)) return true;
            return false;
        }

        /// <summary>
        /// 检查是否是数(整数或者小数)
        /// </summary>
        /// <param name="sor">要检查的值</param>
        /// <param name="values">是整数或者返回的数值</param>
        public static bool CheckNumbers(string sor, out decimal values)
        {
            // decimal.TryParse uses the current culture; on failure, values is 0 and false is
            // returned.
            return decimal.TryParse(sor, out values);
        }

        /// <summary>
        /// 表头金额计算
        /// </summary>
        /// <param name="nTotal">原币金额</param>
        /// <param name="total">要返回的本币金额</param>
        /// <param name="calcType">汇率计算方式</param>
        /// <param name="currencyRate">汇率</param>
        /// <returns></returns>
        public static string ProcessNTotal(decimal nTotal, out decimal total, CalcType calcType, decimal currencyRate)
        {
            // Zero and negative amounts are rejected before any conversion, then the 2-place and
            // MaxValueTotal limits apply.
            total = 0;

            //先过滤明显的数据问题, 无法计算
            if (nTotal == 0) return "原币金额不能为空或为零!";
            if (nTotal < 0) return "原币金额不能小于0!";
            if (!CheckDecimalFractionLenByType(nTotal, NumberType.Total)) return "原币金额小数位数不能大于两位!";
            if (!CheckDecimalSizeByType(nTotal, NumberType.Total)) return "原币金额过大, 请确认后重试!";

            //计算本币金额
            if (calcType == CalcType.OC_Division) total = nTotal / currencyRate;
            else total = nTotal * currencyRate;

            //本币金额
            total = totalRound(total);

            // Here any calcType other than OC_Division multiplies. The result is rounded away from
            // zero to 2 places (100 / 6.5 = 15.3846... gives 15.38) and checked again, since a
            // large rate can push it past MaxValueTotal.
            if (!CheckDecimalSizeByType(total, NumberType.Total)) return "本币金额过大, 请调整原币金额后重试!";

            return null;
        }

        /// <summary>
        /// 检查表格传来的数字
        /// </summary>
        /// <param name="type">检查类型</param>
        /// <param name="columnName">所在列名称</param>
        /// <param name="value">数字值</param>
        /// <returns></returns>
        public static string CheckNumberColumn(NumberType type, string columnName, string value)
        {
            // A value that does not parse leaves num at 0, which for Qty and Price is reported by
            // the non-positive check.
            if (string.IsNullOrEmpty(columnName)) return "请填写列名";
            if (string.IsNullOrEmpty(value)) return string.Format("没有填写【{0}】", columnName);
            decimal num = 0;
            decimal.TryParse(value, out num);
            // Only Qty and Price are range-checked, in the order fraction digits, sign, then
            // maximum. Total and DiscountRate pass once the text is non-empty.
            switch (type)
            {
                case NumberType.Qty:
                case NumberType.Price:
                    if (!CheckDecimalFractionLenByType(num, type)) { return string.Format("【{0}】小数不能大于4位!", columnName); }
                    if (num <= 0) { return string.Format("【{0}】不能小于零!", columnName); }
                    if (!CheckDecimalSizeByType(num, type)) { return string.Format("【{0}】最大值为{1}!", columnName, MaxValuePriceQty); }
                    break;
            }
            return null;
        }

     

        /// <summary>
        /// 检查数字类型
        /// </summary>
        public enum NumberType
        {
            /// <summary>
            /// Qty, Price and DiscountRate allow 4 decimals up to MaxValuePriceQty; Total allows 2
            /// decimals up to MaxValueTotal.
            /// </summary>
            Qty,
            Price,
            Total,
            DiscountRate
        }

        /// <summary>
        /// Shared by every call in the process. The configInfo overload of NumericalProcess writes
        /// it, and the price rule reads it, accepting a price of 0 or below only when it equals 17.
        /// </summary>
        public static int billtype = 0;

    }
}
