/*
 * Pulls per-warehouse stock quantities from the online shop and stores them in WDGOODSSTOCKS_QTY.
 * wdInventoryIni builds a request holding the warehouse's Kid, calls the shop through
 * WDAppUtils.CallAPI, stops with the shop's message if the code is negative, then inserts one row
 * per returned item.
 */
using System;
using System.Collections;
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.WdShop
{
    /// <summary>
    /// 网店库存同步：网店侧的库存数量取到 WDGOODSSTOCKS_QTY，与 ERP 的库存对照
    /// </summary>
    public class StockNumSyncService : PageService
    {
        /// <summary>
        /// 初始化网店侧库存：从网店取各商品在仓库 stock（其 Kid，空时为全部仓库）的库存数量，写入 WDGOODSSTOCKS_QTY
        /// </summary>
        [WebMethod]
        public void wdInventoryIni(IHashObject stock)
        {
            HashObject request = new HashObject();
            request["kid"] = stock.GetValue<string>("Kid", "");
            HashObject ro = WDAppUtils.CallAPI(WDAppUtils.MethodName.ProductStockDownLoad, request);
            // A negative code means failure, so nothing is written.
            if (ro.GetValue<int>("code", 0) < 0) throw new Exception(ro.GetValue<string>("message", ""));
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // A missing stocks list is treated as empty, so no rows are inserted.
                foreach (IHashObject item in ro.GetValue<IList>("stocks") ?? new ArrayList())
                {
                    dbHelper.AddParameter("@PtypeId", item.GetValue<string>("PtypeId", ""));
                    dbHelper.AddParameter("@KtypeId", item.GetValue<string>("KtypeId", ""));
                    dbHelper.AddParameter("@Qty", item.GetValue<decimal>("Qty", 0m));
                    dbHelper.ExecuteNonQuerySQL("INSERT INTO WDGOODSSTOCKS_QTY(PtypeId,KtypeId,Qty) VALUES(@PtypeId,@KtypeId,@Qty)");
                }
            }
        }
    }
}
