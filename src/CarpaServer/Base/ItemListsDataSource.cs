/*
 * Passes the caller's page parameters through as queryParams, and DoQuery binds them with the
 * current user's ID to the Web_GetItemLists procedure.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Base
{
    /// <summary>
    /// 分页数据源
    /// </summary>
    [Serializable]
    public class ItemListsDataSource : XWDbPagerDataSource
    {
        public ItemListsDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
            dbHelper.AddParameter("@typeid", queryParams["typeid"]);
            dbHelper.AddParameter("@stypeid", queryParams["stypeid"]);
            // Optional keys fall back to defaults when absent: listall to 0, and filter and
            // ptypeid to an empty string; typeid and stypeid are read without such a check.
            dbHelper.AddParameter("@listall", queryParams.ContainsKey("listall") ? queryParams["listall"] : 0);
            dbHelper.AddParameter("@Filter", queryParams.ContainsKey("filter") ? queryParams["filter"] : "");
            dbHelper.AddParameter("@ptypeid", queryParams.ContainsKey("ptypeid") ? queryParams["ptypeid"] : "");
            //返回结果
            return dbHelper.ExecuteProcedure("Web_GetItemLists");
        }
    }
}
