/*
 * Feeds a paged asset-category selector from the stored procedure Web_QueryAssetsCategory, passing
 * it the page parameters.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Common
{
    [Serializable]
    public class AssetsCategorySelector : XWDbPagerDataSource
    {
        public AssetsCategorySelector(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        /// <summary>
        /// The current user's ID is written into the parameters as operatorid, overwriting any
        /// value the caller sent. The call then goes through AppUtilsFunction rather than the
        /// DbHelper it is given.
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            ((IDictionary<string, object>)queryParams)["operatorid"] = UserInfo.UserID;
            return AppUtilsFunction.ExecuteProcedure("Web_QueryAssetsCategory", queryParams);
        }
    }
}
