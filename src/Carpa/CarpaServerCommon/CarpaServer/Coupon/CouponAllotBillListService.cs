/*
 * Backs the coupon allot bill list page. Initialize puts a product flag and a paged data source
 * into the page Context. Two web methods check whether a bill header exists and delete a bill
 * through Gp_DelCouponAllotBill. The data source fills its rows from Web_QueryCouponAllotBillList,
 * using the page parameters plus the current user's id.
 */
using System;
using System.Linq;
using Carpa.ComponentModel;
using Carpa.Data;
using Carpa.Utility;
using CarpaServer.CarpaClasses;
using Carpa.Web.Ajax;
using CarpaServer.BankCard;
using Carpa.Web.Script;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Data.Common;

namespace CarpaServer.Coupon
{
    [NeedLogin]
    public class CouponAllotBillListService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            //优惠券业务隐藏
            base.Context["isA8Visible"] = AppUtils.productName == "A8";
            base.Context["list"] = new CouponAllotBillListDataSource(PageParams);
        }

        [WebMethod]
        [NeedSyncProxy]
        public bool checkBillIsExists(string nbillid)
        {
            bool result = false;
            using (DbHelper dbhepler = AppUtils.CreateDbHelper())
            {
                dbhepler.AddParameter("@nbillid", nbillid);
                // The query returns a row only when some Coupon_BillIndex header has that id.
                // with(nolock) reads without taking shared locks.
                DataRow row= dbhepler.ExecuteFirstRowSQL("select top 1 1 from Coupon_BillIndex with(nolock) where billnumberid = @nbillid");
                if (row != null)
                {
                    result = true;
                }
            }
            return result;
        }

        [WebMethod]
        public int doDel(IHashObject par)
        {
            // Any operatorid in the client's parameters is replaced by the logged-in user's id
            // before the procedure runs. The procedure's return value is passed straight back.
            par["operatorid"] = UserInfo.UserID;
            using (DbHelper dbhepler = AppUtils.CreateDbHelper())
            {
                return dbhepler.ExecuteReturnValueProcedure("Gp_DelCouponAllotBill", par);
            }
        }
    }
	
	
	/// <summary>
    /// 查询优惠券调拨单列表
    /// </summary>
    [Serializable]
    public class CouponAllotBillListDataSource : XWDbPagerDataSource
    {
        public CouponAllotBillListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // operatorid is reset to the current user on every query, overwriting whatever the
            // page parameters held.
            queryParams["operatorid"] = UserInfo.UserID;
            return dbHelper.ExecuteProcedure("Web_QueryCouponAllotBillList", queryParams);
        }
    }
	
}
