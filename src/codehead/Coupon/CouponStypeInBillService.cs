/*
 * Serves the coupon stype transfer in-stock bill, type 428. Initialize exposes load and pass
 * permissions, per-column visibility and hidden header fields. SaveBill hands posting to a
 * PassVchCoupon from ObjFty and adds a new bill to its result. LoadBill reads the header and
 * detail rows back, and its detail aliases base and costtotal are the same keys the detail writer
 * reads.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Carpa.Web.Script;
using CarpaServer.Service;
using Carpa.Web.Ajax;
using CarpaServer.Vch;
using CarpaServer.Common;

namespace CarpaServer.Coupon
{
	/// <summary>
	/// CouponStypeInBillService 调拨入库单信息服务
	/// </summary>
	public class CouponStypeInBillService : CouponBillService
    {
        public override void Initialize()
        {
            base.Initialize();
            // Limit flags tell the page whether loading an audited bill and passing the bill are
            // allowed.
            this.Context["LoadAuditBill"] = Limit.LIMIT_COUPON_STYPE_ALLOT_RK_VCHLOAD;
            this.Context["VaildataSave"] = Limit.LIMIT_COUPON_STYPE_ALLOT_RK_VCHPASS;
            // Column permissions are checked against bill type 428 for the current user; each flag
            // decides whether the page shows that column.
            OperatorBillAuthority auth = new CarpaServer.Service.OperatorBillAuthority(UserInfo.UserID, Convert.ToString(428));
            this.Context["couponvalueVisible"] = auth.CanShow("couponvalue");
            this.Context["discountVisible"] = auth.CanShow("discount");
            this.Context["qtyVisible"] = auth.CanShow("qty");
            this.Context["priceVisible"] = auth.CanShow("price");
            this.Context["costtotalVisible"] = auth.CanShow("costtotal");
            this.Context["invalidtypenameVisible"] = auth.CanShow("invalidtypename");
            this.Context["indatetimeVisible"] = auth.CanShow("indatetime");
            this.Context["invaliddateVisible"] = auth.CanShow("invaliddate");
            this.Context["baseVisible"] = auth.CanShow("base");


            // Header fields hidden for this bill type, looked up through
            // OperatorBillHeadAuthority.
            this.Context["headhiddenlist"] = GetBillHeadHiddenList(Convert.ToString(428));
        }

        private IHashObjectList GetBillHeadHiddenList(string billtype)
        {
            OperatorBillHeadAuthority auth = new CarpaServer.Service.OperatorBillHeadAuthority();
            return auth.GetHiddenList(billtype);
        }

        /// <summary>
        /// Must stay in line with the 428 used for permissions and in LoadBill.
        /// </summary>
        public override int GetBillType()
		{
			return 428;
		}
		/// <summary>
		/// 保存单据
		/// </summary>
		/// <param name="bill">单据</param>
		/// <returns>保存信息</returns>
		[WebMethod]
		public override IHashObject SaveBill(IHashObject bill)
		{
            // ObjFty supplies the poster with PassVchCoupon_StypeInBill as the concrete type
            // argument; that class writes this bill's detail rows.
            PassVchCoupon  ins = ObjFty.New<PassVchCoupon, PassVchCoupon_StypeInBill>();

            IHashObject r = ins.Pass(bill);
            // NewBill's result for the submitted bill is added under newbill.
            r["newbill"] = NewBill(bill);
            return r;
		}
		/// <summary>
		/// 加载单据
		/// </summary>
		/// <param name="billnumberId">单据内码</param>
		/// <returns>单据信息</returns>
		[WebMethod]
		public override IHashObject LoadBill(int billnumberId)
		{
			string sqlHead=string.Empty;
			// One helper serves both queries and is disposed when the using block ends, including
			// on the early null return.
			using (DbHelper dbHelper=AppUtils.CreateDbHelper())
			{
                // LEFT JOINs keep the header even when a referenced employee, stock, unit,
                // currency or account is missing; those name columns then come back null. The
                // account join also requires the bill's STypeId.
                sqlHead = @"
                        SELECT e1.FullName AS Maker,e5.FullName AS updateename,e2.FullName AS checker,e3.fullname as tallyer,cbi.BillDate,cbi.BillCode,
                            cbi.STypeId,S.FullName AS sfullname,cbi.FromType,cbi.InKTypeId AS inktypeid,k.FullName AS inkfullname,
                            cbi.outKTypeId AS outktypeid,k2.FullName AS outkfullname,
                            cbi.BTypeId,b1.FullName AS bfullname,cbi.DealBTypeId,b2.FullName AS dealbname,
                            cbi.ETypeId,e4.FullName AS efullname,cbi.DTypeId,d.FullName AS dfullname,
                            cbi.Cid,ac.FullName AS fullname,cbi.Rate,cbi.ATypeId1,aa.FullName AS atypeid1name,cbi.Comment,cbi.Explain,
                            cbi.IfAudit,cbi.Draft,cbi.IfCheck,cbi.RedWord,cbi.IsIni,cbi.IfYearBill,cbi.BillNumberId,
                            cbi.NTotalInMoney,cbi.TotalInMoney,cbi.TotalMoney,cbi.NTotalMoney,cbi.PreferenceMoney,cbi.NPreferenceMoney,cbi.CheckeTime
                        FROM dbo.Coupon_BillIndex cbi
                        LEFT JOIN dbo.employee e1 ON cbi.Maker=e1.typeId
                        LEFT JOIN dbo.employee e2 ON cbi.Checker=e2.typeId
                        LEFT JOIN dbo.employee e3 ON cbi.TallyId=e3.typeId
                        LEFT JOIN dbo.employee e4 ON cbi.ETypeId=e4.typeId
                        LEFT JOIN dbo.employee e5 ON cbi.updateE=e5.typeId
                        LEFT JOIN dbo.SType S ON cbi.STypeId=S.TypeId
                        LEFT JOIN dbo.Stock k ON cbi.InKTypeId= k.typeId
                        LEFT JOIN dbo.Stock k2 ON cbi.outKTypeId= k2.typeId
                        LEFT JOIN dbo.btype b1 ON cbi.BTypeId=b1.typeId
                        LEFT JOIN dbo.btype b2 ON cbi.DealBTypeId=b2.typeId
                        LEFT JOIN dbo.Department d ON cbi.DTypeId=d.typeid
                        LEFT JOIN dbo.Ac_Currency ac ON cbi.Cid=ac.CId
                        LEFT JOIN dbo.Ac_Account aa ON (cbi.ATypeId1 = aa.typeid AND cbi.STypeId=aa.StypeId)
                        WHERE cbi.BillNumberId=@BillNumberId";
				dbHelper.AddParameter("@BillNumberId",billnumberId);
                IHashObject head = dbHelper.SelectFirstRow(sqlHead);
				// An unknown bill number yields null, not an empty bill.
				if(head==null)
				{
					return null;
				}
                // The type is set on the result because the index query does not select it.
                head["billtype"] = 428;
                // SQL turns the codes into display text: coupon types and invalid types 1 to 3 map
                // to names, and anything else maps to an empty string. Only coupon type 3 gets a
                // check mark in unitrelation.
                sqlHead = @"
                        SELECT cib.CouponCode,cib.CouponId,cti.UserCode,cti.FullName,cti.InvalidType,
                            CASE cti.CouponType WHEN 1 THEN '代金券' WHEN 2 THEN '折扣券' WHEN 3 THEN '兑换券' ELSE '' END AS coupontypename,
                            cti.CouponValue,cti.Discount,CASE WHEN cti.CouponType=3 THEN '√' ELSE '' END AS unitrelation,cib.Qty,
                            cib.Price,cib.Total as costtotal,cib.Comment AS base,
                            CASE cti.InvalidType WHEN 1 THEN '不失效' WHEN 2 THEN '固定期限' WHEN 3 THEN '固定时间' ELSE '' END AS invalidtypename,
                            cib.InStockDate
                        FROM dbo.Coupon_AllotBillStype cib
                        LEFT JOIN dbo.Coupon_TypeInfo cti ON cib.CouponId = cti.CouponId
                        WHERE cib.BillNumberId=@BillNumberId";
                // The bill number parameter is supplied again for the detail query.
                dbHelper.AddParameter("@BillNumberId", billnumberId);
                // All detail rows of the bill, possibly none, are attached under details.
                head["details"] = dbHelper.Select(sqlHead);
				return head;
			}
		}
	}
}
