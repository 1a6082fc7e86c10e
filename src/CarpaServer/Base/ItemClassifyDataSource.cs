/*
 * Lists items through the Web_GetItems procedure. The constructor pins typeid and attribute, and
 * DoQuery binds them with the caller's stypeid and the current user's ID.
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
    public class ItemClassifyDataSource : XWDbPagerDataSource
    {
        public ItemClassifyDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            // These overwrite any typeid and attribute the caller supplied, so every query uses
            // these fixed values.
            pageParams["typeid"] = "00001";
            pageParams["attribute"] = 0;
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("@operatorid", UserInfo.UserID);
            dbHelper.AddParameter("@typeid", queryParams["typeid"]);
            dbHelper.AddParameter("@stypeid", queryParams["stypeid"]);
            dbHelper.AddParameter("@attribute", queryParams["attribute"]);
            return dbHelper.ExecuteProcedure("Web_GetItems");
        }
    }
}
