/*
 * Sets up the page that looks up old-coupon sales out bills, using two pager sources. One is a
 * bill index list filtered by eleven optional page parameters, the other a detail list for the
 * chosen bills. Both keep the values read from PageParams in Initialize and call stored procedures
 * with the current user as operator. Initialize also gives the page a unit type name, an A8 flag
 * and a currency list.
 */
using System;
using System.Linq;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.Utils;
using CarpaServer.Utils.Popedom;
using Carpa.XiWa.Script;

namespace CarpaServer.Coupon 
{
	/// <summary>
	/// 旧优惠券销售出库单查询服务
	/// </summary>
	[NeedLogin]
	public class CouponOldBillService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["data"] = PageParams;
            Context["isA8"] = AppUtils.productName.ToUpper() == "A8";
            // BtypeAll or a result containing "B1B2" gives rtbtype; otherwise a result containing
            // "B1" gives rtjtype, else rtgtype. The "B1B2" test must come first because that
            // string also contains "B1".
            Context["typename"] = UserConfig.BtypeAll || AppUtils.CheckBillInfo(424, 2, 4).IndexOf("B1B2") > -1 ? "rtbtype" : AppUtils.CheckBillInfo(424, 2, 4).IndexOf("B1") > -1 ? "rtjtype" : "rtgtype";
            Context["CurrencyList"] = this.GetCurrenyList();
            // Each absent key becomes null, which is passed on to the procedure unchanged.
            String startDate = !PageParams.ContainsKey("startdate") ? null : PageParams.GetValue<String>("startdate");
            String endDate = !PageParams.ContainsKey("enddate") ? null : PageParams.GetValue<String>("enddate");
            String STypeId = !PageParams.ContainsKey("stypeid") ? null : PageParams.GetValue<String>("stypeid");
            String CId = !PageParams.ContainsKey("cid") ? null : PageParams.GetValue<String>("cid");
            String DealBTypeID = !PageParams.ContainsKey("dealbtypeid") ? null : PageParams.GetValue<String>("dealbtypeid");
            String ETypeId = !PageParams.ContainsKey("etypeid") ? null : PageParams.GetValue<String>("etypeid");
            String BTypeId = !PageParams.ContainsKey("btypeid") ? null : PageParams.GetValue<String>("btypeid");
            String CouponId = !PageParams.ContainsKey("couponid") ? null : PageParams.GetValue<String>("couponid");
            String OutkTypeId = !PageParams.ContainsKey("outktypeid") ? null : PageParams.GetValue<String>("outktypeid");
            String Marker = !PageParams.ContainsKey("marker") ? null : PageParams.GetValue<String>("marker");
            String BillType = !PageParams.ContainsKey("billtype") ? null : PageParams.GetValue<String>("billtype");
            Context["indexList"] = new OldSaleOutBillIndexPagerSource(startDate, endDate, STypeId, CId, DealBTypeID, ETypeId, BTypeId, CouponId, OutkTypeId, Marker, BillType);
            String billnumberid = !PageParams.ContainsKey("billnumberid") ? null : PageParams.GetValue<String>("billnumberid");
            // This is the same billtype value given to the index source, so it feeds both the
            // index filter and the detail query.
            String billtype = !PageParams.ContainsKey("billtype") ? null : PageParams.GetValue<String>("billtype");
            Context["detailsList"] = new OldSaleOutBillDetailsPagerSource(billnumberid, billtype);
        }

        /// <summary>
        /// Returns all currencies plus an extra row whose CId and FullName are both empty strings.
        /// </summary>
        public IHashObjectList GetCurrenyList()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                return dbHelper.Select(@"SELECT '' CId,'' FullName
UNION ALL
SELECT CId,FullName FROM Ac_Currency");
            }
        }
    }

    /// <summary>
    /// Serializable holder for the index filter values; the pager constructor copies them in and
    /// each query reads them.
    /// </summary>
    [Serializable]
    public class OldSaleOutBillIndexParams
    {
        public String StartDate;
        public String EndDate;
        public String STypeId;
        public String CId;
        public String DealBTypeID;
        public String ETypeId;
        public String BTypeId;
        public String CouponId;
        public String OutkTypeId;
        public String Marker;
        public String BillType;
    }

    [Serializable]
    public class OldSaleOutBillIndexPagerSource : XWDbPagerDataSource<OldSaleOutBillIndexParams>
    {
        /// <summary>
        /// Values are stored as given, with no trimming or defaults applied.
        /// </summary>
        public OldSaleOutBillIndexPagerSource(String StartDate, String EndDate, String STypeId, String CId, String DealBTypeID, String ETypeId, String BTypeId, String CouponId, String OutkTypeId, String Marker, String BillType)
            : base(AppUtils.ConnectionString)
        {
            queryParams.StartDate = StartDate;
            queryParams.EndDate = EndDate;
            queryParams.STypeId = STypeId;
            queryParams.CId = CId;
            queryParams.DealBTypeID = DealBTypeID;
            queryParams.ETypeId = ETypeId;
            queryParams.BTypeId = BTypeId;
            queryParams.CouponId = CouponId;
            queryParams.OutkTypeId = OutkTypeId;
            queryParams.Marker = Marker;
            queryParams.BillType = BillType;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("@StartDate", queryParams.StartDate);
            dbHelper.AddParameter("@EndDate", queryParams.EndDate);
            dbHelper.AddParameter("@STypeId", queryParams.STypeId);
            dbHelper.AddParameter("@Cid", queryParams.CId);
            dbHelper.AddParameter("@DealBTypeID", queryParams.DealBTypeID);
            dbHelper.AddParameter("@ETypeId", queryParams.ETypeId);
            dbHelper.AddParameter("@BTypeID", queryParams.BTypeId);
            dbHelper.AddParameter("@CouponId", queryParams.CouponId);
            dbHelper.AddParameter("@OutKTypeId", queryParams.OutkTypeId);
            dbHelper.AddParameter("@Marker", queryParams.Marker);
            dbHelper.AddParameter("@BillType", queryParams.BillType);
            dbHelper.AddParameter("@operatorid", UserInfo.UserID);
            return dbHelper.ExecuteProcedure("Web_QuerySaleOutBillIndexList");
        }
    }


    /// <summary>
    /// Holds the bill number value and bill type for the detail query; billNumberIDs receives the
    /// page's billnumberid as given.
    /// </summary>
    [Serializable]
    public class OldSaleOutBillDetails
    {
        public String billNumberIDs;
        public String billType;
    }

    [Serializable]
    public class OldSaleOutBillDetailsPagerSource : XWDbPagerDataSource<OldSaleOutBillDetails>
    {
        public OldSaleOutBillDetailsPagerSource(String billNumberID, String billType)
            : base(AppUtils.ConnectionString)
        {
            queryParams.billNumberIDs = billNumberID;
            queryParams.billType = billType;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // When no billnumberid was passed, an empty table is returned and no procedure runs.
            if (string.IsNullOrEmpty(queryParams.billNumberIDs))
                return new DataTable();
            dbHelper.AddParameter("@operatorid", UserInfo.UserID);
            dbHelper.AddParameter("@billtype", queryParams.billType);
            dbHelper.AddParameter("@billnumberids", queryParams.billNumberIDs);
            return dbHelper.ExecuteProcedure("Web_QuerySaleOutBillDetailsList");
        }
    }
}
