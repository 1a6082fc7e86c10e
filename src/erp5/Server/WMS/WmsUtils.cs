/*
 * Refreshes WMS goods stock only when the refreshstock base-info rule reads "1". It runs the stock
 * sync on a fresh DbHelper and writes a log entry when the result carries a non-empty errorinfo.
 * Nothing is returned, so failures are visible only in the log.
 */
#region

using Carpa.Web.Common;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

#endregion

namespace CarpaServer.WMS
{
    public static class WmsUtils
    {
        public static void WmsGoodsStocksSync()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                if (CarpaServer.WMS.BaseSync.WmsBaseUtils.getWmsBaseinfoRule(dbHelper, "refreshstock") == "1")
                {
                    IHashObject retinfo = WmsTransfer.BaseSync.WmsSyncDealInfo.GoodsStocksSync(dbHelper);
                    if (retinfo != null && !string.IsNullOrEmpty(retinfo["errorinfo"].ToString()))
                    {
                        AppUtils.writeLogInfo(string.Format("WMS过账实时刷新库存失败，错误原因：{0}", retinfo["errorinfo"].ToString()));
                    } 
                }
            }
        }

    }
}
