/*
 * Pages asset business types through a stored procedure, passing the caller's page parameters with
 * fixed filter values added.
 */
using System;
using System.Data;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Base
{
    [Serializable]
    public class AssetBusinessType : XWDbPagerDataSource
    {
        public AssetBusinessType(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // On every query, any type or search value from the caller is overwritten with an
            // empty string, and the operator is always the current user.
            queryParams["type"] = "";
            queryParams["search"] = "";
            queryParams["operatorID"] = UserInfo.UserID;

            return AppUtilsFunction.ExecuteProcedure("Web_QueryAssetBusinessType", queryParams);
        }
    }
}
