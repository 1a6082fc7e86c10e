/*
 * Page service that requires login; its one web method builds the next points-adjustment bill
 * number through BillUtils.GetBillCode on a new DbHelper.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.Common;
using CarpaServer.Vch;

namespace CarpaServer.Nvip
{
    /// <summary>
    /// 会员积分调整单
    /// </summary>
    [NeedLogin]
    public class VipJftzBillService : PageService
    {
        /// <summary>积分调整单的编号：以 prefix 为前缀，按积分变动单（QP_CENTCHANGE_VCHTYPE）与日期流水生成（Gp_GetBillCode）</summary>
        [WebMethod]
        public string GetBillCode(string prefix, string billDate)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Month and day are taken from the server clock, not from billDate. A missing
                // StypeID is passed as an empty string, and the last argument is fixed at "-1".
                return BillUtils.GetBillCode(dbHelper, (int)BillType.QP_CENTCHANGE_VCHTYPE, System.DateTime.Now.Month.ToString(), System.DateTime.Now.Day.ToString(),
                    prefix, billDate, UserInfo.StypeID ?? string.Empty, "-1");
            }
        }
    }
}
