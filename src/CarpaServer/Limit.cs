/*
 * Exposes read-only boolean permission flags on a static class, each tied to one OperatorLimit
 * key. The flags cover supplier and customer payables and receivables, product and bill-help
 * serial numbers, coupon outbound, return, report and allot actions, and shop sync and download.
 * Every getter passes its key to GetValue and returns that result unchanged. No state is kept
 * here, so each read calls GetValue again and the flags can be read in any order.
 */
using CarpaServer.Common;

namespace CarpaServer
{
    public static partial class Limit
    {
        #region 20140810添加进销存调拨权限控制
        #region 商品、客户调拨金额
        /// <summary>
        /// 指定供应商应收应付导出
        /// </summary>
        public static bool LIMIT_BTYPELANVATO_ANTICIPATED_EXPORT
        {
            get
            {
                // The property name and the OperatorLimit member share one spelling, so a new flag
                // is added by copying this getter and swapping in the matching key.
                return GetValue(OperatorLimit.LIMIT_BTYPELANVATO_ANTICIPATED_EXPORT);
            }
        }
        /// <summary>
        /// 指定客户应收应付查询
        /// </summary>
        public static bool LIMIT_BTYPELANVATO_PAYABLE_SEARCH
        {
            get
            {
                // Nothing is cached, so a change in what GetValue reports shows up on the next
                // read of this property.
                return GetValue(OperatorLimit.LIMIT_BTYPELANVATO_PAYABLE_SEARCH);
            }
        }
        /// <summary>
        /// 指定客户应收应付打印
        /// </summary>
        public static bool LIMIT_BTYPELANVATO_PAYABLE_PRINT
        {
            get
            {
                // Print, search and export are separate keys, so granting one of them says nothing
                // about the others.
                return GetValue(OperatorLimit.LIMIT_BTYPELANVATO_PAYABLE_PRINT);
            }
        }
        /// <summary>
        /// 指定客户应收应付导出
        /// </summary>
        public static bool LIMIT_BTYPELANVATO_PAYABLE_EXPORT
        {
            get
            {
                return GetValue(OperatorLimit.LIMIT_BTYPELANVATO_PAYABLE_EXPORT);
            }
        }
        #endregion
        #region 商品、客户调拨金额

        /// <summary>
        /// 指定商品序列号设置
        /// </summary>
        public static bool LIMIT_STOCK_SERIALNUMBERS_SET
        {
            get
            {
                // Setting serial numbers and printing them are checked through different keys.
                return GetValue(OperatorLimit.LIMIT_STOCK_SERIALNUMBERS_SET);
            }
        }
        /// <summary>
        /// 指定商品序列号打印
        /// </summary>
        public static bool LIMIT_STOCK_SERIALNUMBERS_PRINT
        {
            get
            {
                return GetValue(OperatorLimit.LIMIT_STOCK_SERIALNUMBERS_PRINT);
            }
        }
        /// <summary>
        /// 指定假单商品序列号打印
        /// </summary>
        public static bool LIMIT_BILLHELP_SERIALNUMBERS_PRINT
        {
            get
            {
                // Bill-help serial printing has its own key, apart from the stock serial printing
                // flag above.
                return GetValue(OperatorLimit.LIMIT_BILLHELP_SERIALNUMBERS_PRINT);
            }
        }
        #endregion
        #endregion

        #region 20160115 增加限免卷权限

        /// <summary>
        /// 限免券 - 指定限免券出库
        /// </summary>
        public static bool LIMIT_POS_COUPON_OUTBILL
        {
            // The coupon flags use the single-line getter form but behave the same as the
            // block-bodied getters above.
            get { return GetValue(OperatorLimit.LIMIT_POS_COUPON_OUTBILL); }
        }

        /// <summary>
        /// 限免券 - 指定限免券退货
        /// </summary>
        public static bool LIMIT_POS_COUPON_SALEBACKBILL
        {
            get { return GetValue(OperatorLimit.LIMIT_POS_COUPON_SALEBACKBILL); }
        }

        /// <summary>
        /// 限免券 - 指定限免券报查
        /// </summary>
        public static bool LIMIT_POS_COUPON_REPORT
        {
            get { return GetValue(OperatorLimit.LIMIT_POS_COUPON_REPORT); }
        }

        #endregion

        #region 20160115 增加限免卷调拨权限
        /// <summary>
        /// 限免券 - 指定限免券调拨查询
        /// </summary>
        public static bool LIMIT_COUPON_ALLOTBILLS_QUERY
        {
            // Coupon allot query, print and export each map to a distinct key.
            get { return GetValue(OperatorLimit.LIMIT_COUPON_ALLOTBILLS_QUERY); }
        }

        /// <summary>
        /// 限免券 - 指定限免券调拨打印
        /// </summary>
        public static bool LIMIT_COUPON_ALLOTBILLS_PRINT
        {
            get { return GetValue(OperatorLimit.LIMIT_COUPON_ALLOTBILLS_PRINT); }
        }

        /// <summary>
        /// 限免券 - 指定限免券调拨导出
        /// </summary>
        public static bool LIMIT_COUPON_ALLOTBILLS_EXPORT
        {
            get { return GetValue(OperatorLimit.LIMIT_COUPON_ALLOTBILLS_EXPORT); }
        }

        #endregion

        #region 20160119 增加限免卷调拨修改单价权限

        /// <summary>
        /// 限免券 - 修改限免券调拨单价
        /// </summary>
        public static bool LIMIT_POS_ALLOTMODIFY_UPBILL
        {
            // This key is separate from the allot query, print and export keys, so granting those
            // does not grant this one.
            get { return GetValue(OperatorLimit.LIMIT_POS_ALLOTMODIFY_UPBILL); }
        }

        #endregion

        #region 微店同步
        /// <summary>
        /// 微店 - 客户同步
        /// </summary>
        public static bool LIMIT_WDSHOP_BTYPEINFO_SYSC
        {
            // Customer sync, preorder upload and download are each checked on their own key.
            get { return GetValue(OperatorLimit.LIMIT_WDSHOP_BTYPEINFO_SYSC); }
        }

        /// <summary>
        /// 微店 - 预定单记录上传
        /// </summary>
        public static bool LIMIT_WDSHOP_PREORDER_SYSC
        {
            get { return GetValue(OperatorLimit.LIMIT_WDSHOP_PREORDER_SYSC); }
        }
        /// <summary>
        /// 微店 - 下载
        /// </summary>
        public static bool LIMIT_WDSHOP_PTYPE_DOWNLOAD
        {
            // Like every flag here it has no setter, so a caller cannot change the permission
            // through this class.
            get { return GetValue(OperatorLimit.LIMIT_WDSHOP_PTYPE_DOWNLOAD); }
        }
        #endregion
    }
}
