namespace CarpaServer.Common
{
    /// <summary>
    /// 操作员权限的编号（权限事件ID，如 LIMIT_VCH_DRAFT）
    /// </summary>
    public static class OperatorLimit
    {
        public const string LIMIT_ALLINPAYSET_ADD = "LIMIT_ALLINPAYSET_ADD";
        public const string LIMIT_ALLINPAYSET_EDIT = "LIMIT_ALLINPAYSET_EDIT";
        public const string LIMIT_BILLHELP_SERIALNUMBERS_PRINT = "LIMIT_BILLHELP_SERIALNUMBERS_PRINT";
        public const string LIMIT_CHECKCOSTPRICE = "LIMIT_CHECKCOSTPRICE";
        public const string LIMIT_BTYPELANVATO_ANTICIPATED_EXPORT = "LIMIT_BTYPELANVATO_ANTICIPATED_EXPORT";
        public const string LIMIT_BTYPELANVATO_PAYABLE_EXPORT = "LIMIT_BTYPELANVATO_PAYABLE_EXPORT";
        public const string LIMIT_BTYPELANVATO_PAYABLE_PRINT = "LIMIT_BTYPELANVATO_PAYABLE_PRINT";
        public const string LIMIT_BTYPELANVATO_PAYABLE_SEARCH = "LIMIT_BTYPELANVATO_PAYABLE_SEARCH";
        public const string LIMIT_COUPON_ALLOTBILLS_EXPORT = "LIMIT_COUPON_ALLOTBILLS_EXPORT";
        public const string LIMIT_COUPON_ALLOTBILLS_PRINT = "LIMIT_COUPON_ALLOTBILLS_PRINT";
        public const string LIMIT_COUPON_ALLOTBILLS_QUERY = "LIMIT_COUPON_ALLOTBILLS_QUERY";
        public const string LIMIT_POS_ALLOTMODIFY_UPBILL = "LIMIT_POS_ALLOTMODIFY_UPBILL";
        public const string LIMIT_POS_COUPON_OUTBILL = "LIMIT_POS_COUPON_OUTBILL";
        public const string LIMIT_POS_COUPON_REPORT = "LIMIT_POS_COUPON_REPORT";
        public const string LIMIT_POS_COUPON_SALEBACKBILL = "LIMIT_POS_COUPON_SALEBACKBILL";
        public const string LIMIT_STOCK_SERIALNUMBERS_PRINT = "LIMIT_STOCK_SERIALNUMBERS_PRINT";
        public const string LIMIT_STOCK_SERIALNUMBERS_SET = "LIMIT_STOCK_SERIALNUMBERS_SET";
        public const string LIMIT_WDSHOP_BTYPEINFO_SYSC = "LIMIT_WDSHOP_BTYPEINFO_SYSC";
        public const string LIMIT_WDSHOP_PREORDER_SYSC = "LIMIT_WDSHOP_PREORDER_SYSC";
        public const string LIMIT_WDSHOP_PTYPE_DOWNLOAD = "LIMIT_WDSHOP_PTYPE_DOWNLOAD";

        // 论坛版块权限：版块权限串中的位置
        public const int BBS_RIGHT_READ = 0;
        public const int BBS_RIGHT_WRITE = 1;
        public const int BBS_RIGHT_VIEWRIGHT = 2;
        public const int BBS_RIGHT_DEL = 3;
        public const int BBS_RIGHT_DOCKING = 4;
        public const int BBS_RIGHT_BATCHDEL = 5;
        public const int BBS_RIGHT_SETEMULATE = 6;
        public const int BBS_RIGHT_VIEWEMULATE = 7;
    }
}
