/*
 * Sets up a paged data source for picking several items, with the search parameters fixed in the
 * constructor. The caller's parameter object is used as the query parameters, and fixed values are
 * written into it. DoQuery hands the whole set to Custom_SearchMultiItemBtypeHelper.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Base
{
    [Serializable]
    public class Custom_SearchMultiItemBtypeDataSource : XWDbPagerDataSource
    {
        public Custom_SearchMultiItemBtypeDataSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            queryParams = pageParams;
            // The operator id always comes from the current user, so any value the caller supplied
            // is overwritten.
            queryParams["OperatorId"] = UserInfo.UserID;
            if (!queryParams.ContainsKey("TypeId")) queryParams["typeid"] = "00000";
            // An empty Filter is stored as an empty string. Any other value is stored as its
            // string form.
            queryParams["Filter"] = string.IsNullOrEmpty(pageParams["Filter"].ToString()) ? "" : pageParams["Filter"].ToString();
            queryParams["BTypeLx"] = "3";
            queryParams["nType"] = "true";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            Custom_SearchMultiItemBtypeHelper helper = new Custom_SearchMultiItemBtypeHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }
    }
}
