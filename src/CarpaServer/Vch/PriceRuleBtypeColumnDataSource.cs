/*
 * Feeds a paged selector from Web_GetBtypeInfoForPriceRule, passing a filter string and the
 * current user's ID. A "filter" entry in queryParams overrides the constructor's filter.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Vch
{
    /// <summary>
    /// 调价规则 业务员选择器Pager数据源
    /// </summary>
    [Serializable]
    public class PriceRuleBtypeColumnDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 组织查询条件
        /// </summary>
        private string filterstr = string.Empty;

        public PriceRuleBtypeColumnDataSource(string filterstr)
            : base(UserInfo.ConnectionString)
        {
            this.filterstr = filterstr;
        }
        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            // Once replaced, the field keeps the new filter for later queries as well.
            if (queryParams.ContainsKey("filter")) filterstr = queryParams.GetValue<string>("filter");
            return dbHelper.ExecuteProcedure("Web_GetBtypeInfoForPriceRule", filterstr, UserInfo.UserID);
        }
    }
}
