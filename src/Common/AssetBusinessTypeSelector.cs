/*
 * Paged selector of asset business types. Each query stamps the current user's ID into the
 * parameters as operatorid and runs the Web_QueryAssetBusinessType procedure with them.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Common
{
    /// <summary>
    /// 资产业务类型的选择器
    /// </summary>
    [Serializable]
    public class AssetBusinessTypeSelector : XWDbPagerDataSource
    {
        public AssetBusinessTypeSelector(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            queryParams["operatorid"] = UserInfo.UserID;

            // operatorid is written into the data source's own queryParams, so it stays set
            // between queries.
            return AppUtilsFunction.ExecuteProcedure("Web_QueryAssetBusinessType", queryParams);
        }
    }
}
