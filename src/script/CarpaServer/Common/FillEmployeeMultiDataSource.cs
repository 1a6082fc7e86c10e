/*
 * Feeds a paged grid: the constructor presets two query filters, and each DoQuery passes the whole
 * parameter set to a helper class that runs the query.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Common
{
    [Serializable]
    public class FillEmployeeMultiDataSource : XWDbPagerDataSource
    {
        public FillEmployeeMultiDataSource(IHashObject pageParams) :
            base(UserInfo.ConnectionString)
        {

            // Shares the caller's hash, so the keys forced below overwrite any values the page
            // sent.
            queryParams = pageParams;

            queryParams["strbaseid"] = UserInfo.PublicManEty;
            queryParams["ntype"] = "0";
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            FillEmployeeMultiDataSourceHelper helper = new FillEmployeeMultiDataSourceHelper(dbHelper);

            return helper.DoQuery(queryParams);
        }
    }

}
