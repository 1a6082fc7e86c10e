/*
 * Pages charge items by handing the whole queryParams table to Web_GetSuccorChargeItems through
 * AppUtilsFunction, not through the dbHelper the pager supplies.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;
using CarpaServer.Utils;

namespace CarpaServer.Common
{
    [Serializable]
    public class SuccorChargeItemSelectorDataSource : XWDbPagerDataSource
    {
        public SuccorChargeItemSelectorDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;

            // Assigned unconditionally, so any filterstr the caller sent is replaced with an empty
            // string.
            queryParams["filterstr"] = "";
        }

        /// <summary>
        /// 获取分页数据
        /// </summary> 
        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_GetSuccorChargeItems", queryParams);
        }
    }
}
