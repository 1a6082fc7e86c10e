using Carpa.Web.Script;

namespace CarpaServer.WMS.BaseSync
{
    /// <summary>
    /// WMS 同步的共用方法
    /// </summary>
    public static class WmsBaseUtils
    {
        /// <summary>WMS 的同步规则（如 refreshstock）：SysData 的 wms_ 加规则名一项</summary>
        public static string getWmsBaseinfoRule(DbHelper dbHelper, string ruleName)
        {
            return SysData.GetValue("wms_" + ruleName);
        }
    }
}
