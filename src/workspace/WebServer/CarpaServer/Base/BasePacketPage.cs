/*
 * A paged data source on the application connection string keeps the caller's page parameters and
 * passes each query to a helper.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Base
{
    /// <summary>
    /// 更新自编码项目档案
    /// </summary>
    [Serializable]
    public class UpdateCustom_PlusItemDataSource : XWDbPagerDataSource
    {
        public UpdateCustom_PlusItemDataSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A new helper is built for each query so that it uses this call's DbHelper.
            UpdateCustom_PlusItemDataSourceHelper otherBLL = new UpdateCustom_PlusItemDataSourceHelper(dbHelper);
            return otherBLL.DoQuery(this.queryParams);
        }
    }
}
