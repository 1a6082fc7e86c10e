/*
 * Builds, loads and saves delivery bills through the DbHelper given to the base GoodsBillHelper.
 * NewBill merges the system base account and currency into a fresh goods bill of the delivery
 * type. LoadBill reads the bill index and details, and marks them when the operator lacks cost
 * price permission. SaveBill passes the bill to a PassVchDeliVeryBill instance and returns its
 * result.
 */
namespace CarpaServer.Stock {
	using System.Collections.Generic;
	using Carpa.Web.Script;
	using CarpaServer.AC;
	using CarpaServer.Vch;
	using CarpaServer.Common;
	
	public class DeliveryBillHelper : GoodsBillHelper {
		/// <summary>
		/// Delivery bill type, used to create new bills and to check a loaded bill for attached
		/// files.
		/// </summary>
		private CarpaServer.Common.BillType _billtype = CarpaServer.Common.BillType.DElIVERYBILL_VCHTYPE;
		
		public DeliveryBillHelper(DbHelper dbHelper) : base(dbHelper) {
		}

        /// <summary>
        /// 获得系统的基准账户和基准币种
        /// </summary>
        private IHashObject GetSysBaseAccountCurrency()
        {
            IHashObject result = VoucherBillUtils.GetSysBaseAccountCurrency(dbHelper);
            return result;
        }

        /// <summary>
        /// 创建新单据
        /// </summary>
        public override IHashObject NewBill()
        {
            IHashObject dic = GetSysBaseAccountCurrency();
            IHashObject result = BillUtils.NewGoodsBill(dbHelper, (int)_billtype);
            // The base account and currency values are copied into the new bill, and costsale
            // starts at 1.
            dic.CopyTo(result);
            result["costsale"] = 1;
            return result;
        }
        
        /// <summary>
        /// 加载制定单据(不包括明细)
        /// </summary>
        public override IHashObject LoadBill(int billNumberId)
        {
            IHashObject bill = new HashObject();
            bill = BillUtils.LoadDeliveryBillIndex(dbHelper, billNumberId);
            // Returns null when no index exists for the bill number, before the file flag and
            // details are loaded.
            if (bill == null) { return null; }
            bill["billincludefile"] = BillUtils.BillIsIncludeFile(billNumberId.ToString(),(int)_billtype);
            BillUtils.LoadDeliveryBillDetails(dbHelper, bill);
            //无成本价控制权限
            if (!Limit.LIMIT_CHECKCOSTPRICE)
            {
                bill["nocostlimit"] = true;//没有成本价控制的权限
                // The flag is set on every detail row as well as on the header.
                var detail = (HashObjectList)bill["details"];
                for (int i = 0; i < detail.Count; i++)
                {
                    detail[i]["nocostlimit"] = true;
                }
            }
            return bill;
        }

        /// <summary>
        /// 保存单据
        /// </summary>
        public override IHashObjectList SaveBill(IHashObject bill)
        {
            PassVch passVch = ObjFty.New<PassVch, PassVchDeliVeryBill>();
            return passVch.Pass(bill); 
        }
	}
}
