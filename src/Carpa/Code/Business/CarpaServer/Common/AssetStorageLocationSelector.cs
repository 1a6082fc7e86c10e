/*
 * Paged data source that passes the caller's page parameters unchanged to the
 * Web_QueryAssetStorageLocation procedure.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Common
{
    [Serializable]
    public class AssetStorageLocationSelector : XWDbPagerDataSource
    {
        public AssetStorageLocationSelector(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
              return AppUtilsFunction.ExecuteProcedure("Web_QueryAssetStorageLocation", this.queryParams);
        }
    }
}
