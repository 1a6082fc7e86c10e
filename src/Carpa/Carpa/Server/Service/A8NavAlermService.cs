/*
 * Page service for a navigation alert bar, and a login is required to use it. Initialize puts nine
 * alert permission values into the context under keys h0 to h8, along with the shelving and
 * picking switches. It also adds visibility flags worked out from edition, costing method and
 * product name. GetHit passes the caller's parameters straight to Gp_GetHitInfo and returns its
 * table.
 */
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.Utils;
using Carpa.Web.Data;

namespace CarpaServer.NavUrl
{
    /// <summary>
    /// A8新导航中的告警栏
    /// </summary>
    [NeedLogin]
    public class A8NavAlermService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["h0"] = Limit.LIMIT_OUTDATE_GATHERING;
            Context["h1"] = Limit.LIMIT_OUTDATE_PAYHERING;
            Context["h2"] = Limit.LIMIT_QP_STOCKALERM_UP;
            Context["h3"] = Limit.LIMIT_QP_STOCKALERM_DOWN;
            Context["h4"] = Limit.LIMIT_SALE_ORDER_ALERM;
            Context["h5"] = Limit.LIMIT_BUY_ORDER_ALERM;
            Context["h6"] = Limit.LIMIT_GOODSVALIDDATE_QUERY;
            Context["h7"] = Limit.LIMIT_NEAR_VALIDDATE_QUERY;
            Context["h8"] = Limit.LIMIT_BTYPERECONCILIATION_SEARCH;

            Context["h9"] = SysData.UseOnShelves;
            Context["h10"] = SysData.UsePickGoods;

            string edition = AppUtils.GetEdition();
            int Costing=SysData.Costing;
            // True only when the edition is one of 6, 2, 5 or 8, costing is 3, and the product is
            // V3, A8 or V1. For example, edition "5" with Costing 3 on "A8" gives true, while
            // Costing 1 gives false.
            Context["h7Visible"] = ((edition == "6"  || edition == "2"
                || edition == "5" || edition == "8"
                ) && Costing == 3) && (AppUtils.productName == "V3" || AppUtils.productName == "A8" || AppUtils.productName =="V1"  );
            // The same product test as above, without the edition and costing conditions.
            Context["showV3"] = (AppUtils.productName == "V3" || AppUtils.productName == "A8" || AppUtils.productName == "V1");
            Context["showIn"] = SysData.UseOnShelves;
            Context["showOut"] = SysData.UsePickGoods;
        }

        [WebMethod]
        public DataTable GetHit(IHashObject param)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                return dbHelper.ExecuteProcedure("Gp_GetHitInfo", param);
            }
        }
    }
}
