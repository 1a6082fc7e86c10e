using System;
using Carpa.Web.Script;

namespace CarpaServer
{
    /// <summary>
    /// 单据的服务器端公共方法
    /// </summary>
    public static class AppServerUtils
    {
        /// <summary>期初单据的日期：账套 SysData 的启用日期（sysstartdate），未设时为当前日期</summary>
        public static string GetIniBillDate(DbHelper dbHelper)
        {
            object value = dbHelper.ExecuteScalerSQL("SELECT SubValue FROM SysData WHERE SubName='sysstartdate'");
            string date = value == null || value is DBNull ? string.Empty : value.ToString();
            return string.IsNullOrEmpty(date) ? AppUtils.GetCruDate() : date;
        }
    }
}
