/*
 * Writes info-level log lines tagged with a [WdShop] prefix so shop-interface entries stand out.
 */
namespace CarpaServer.WdShop
{
    /// <summary>
    /// 网店接口的日志
    /// </summary>
    public static class WdShopLog
    {
        /// <summary>记一条网店接口的日志</summary>
        public static void Log(string message)
        {
            Carpa.Logging.Log.Info("[WdShop] " + message);
        }
    }
}
