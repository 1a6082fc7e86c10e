using Carpa.Web.Script;

namespace CarpaServer
{
    /// <summary>
    /// 单据的服务器端公共方法
    /// </summary>
    public static class AppServerUtils
    {
        /// <summary>期初单据的日期：账套的启用日期，未设时为当前日期（同 AppUtils.CheckSysStartDate，SysData 已缓存账套设置，不再用传入的 dbHelper 查询）</summary>
        public static string GetIniBillDate(DbHelper dbHelper)
        {
            return AppUtils.CheckSysStartDate();
        }
    }
}
