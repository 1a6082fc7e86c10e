/*
 * Sets up the delivery check bill page on top of the generic goods-bill service. Initialize fills
 * Context with column-visibility flags, read from the operator's field rights for this bill type,
 * and with several permission flags. The service's bill type is fixed to the delivery check type.
 * CreateBillHelper builds a DeliveryCheckBillHelper with that type and the checkway page
 * parameter, which the helper uses when loading bills.
 */
using Carpa.Web.Ajax;
using CarpaServer.Vch;
using Carpa.Web.Script;
using CarpaServer.Service;
using CarpaServer.Vch.NewVch.Utils;
using System.Data;
using CarpaServer.Utils;
using CarpaServer.Vch.NewVch.Impl.Invoice;
using CarpaServer.Common;

namespace CarpaServer.Stock
{
    /// <summary>
    /// 配送验收单
    /// </summary> 
    public class DeliveryCheckBillService : GoodsBillService
    {
        // 初始化
        public override void Initialize()
        {
            base.Initialize();
            // Field rights are looked up per operator and per bill type, using the int code from
            // GetBillType.
            OperatorBillAuthority billauth = new OperatorBillAuthority(UserInfo.UserID, GetBillType().ToString());
            this.Context["importBill"] = Limit.LIMIT_QP_EXPORTBILLDETAIL;
            // Admins always see file upload; other users need the upload right.
            this.Context["BillUpFileVisible"] = !UserInfo.IsAdmin ? Limit.LIMIT_BILL_UPLOADFILES : true;
            this.Context["customassistantunitVisible"] = billauth.CanShow("customassistantunit");
            this.Context["conversionrelationshipVisible"] = billauth.CanShow("conversionrelationship");

            this.Context["virtualstockqtyVisible"] = billauth.CanShow("virtualstockqty");
            this.Context["nunitVisible"] = billauth.CanShow("nunit");
            this.Context["unitrateVisible"] = billauth.CanShow("unitrate");
            this.Context["unitVisible"] = billauth.CanShow("unit");
            this.Context["munitVisible"] = billauth.CanShow("munit");
            this.Context["priceVisible"] = billauth.CanShow("msaleprice");

            this.Context["totalVisible"] = billauth.CanShow("total");
            this.Context["mqtyVisible"] = billauth.CanShow("mqty");

            this.Context["nqtyVisible"] = billauth.CanShow("nqty");
            this.Context["baseVisible"] = billauth.CanShow("base");
            this.Context["UseCostPrice"] = Limit.LIMIT_CHECKCOSTPRICE;//是否显示成本等
            this.Context["LoadAuditBill"] = Limit.LIMIT_ERP_POS_TRANS_CHECK_BILL_LOAD;
            // Price adjustment is offered only when the user has the adjust right and Context's
            // GridReadOnly reads "0".
            this.Context["priceadjust"] = (Limit.LIMIT_QP_PRICEADJUST && this.Context["GridReadOnly"].ToString() == "0") ? true : false;
            this.Context["IfUseMulKtype"] = true;
        }

        /// <summary>
        /// 创建单据助手
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <returns></returns>
        protected override IGoodsBillHelper CreateBillHelper(DbHelper dbHelper)
        {
            // checkway defaults to 0 when the page does not send it; a value of 1 makes LoadBill
            // turn a delivery bill into a new check bill.
            return ObjFty.New<IGoodsBillHelper, DeliveryCheckBillHelper>(dbHelper, GetCurrBillType(), base.PageParams.GetValue<int>("checkway", 0));
        }

        protected BillType GetCurrBillType()
        {
            return CarpaServer.Common.BillType.DElIVERYChECKBILL_VCHTYPE;
        }

        /// <summary>
        /// 获静单据类型
        /// </summary>
        /// <returns></returns>
        protected override int GetBillType()
        {
            return (int)GetCurrBillType();
        }
    }
}
