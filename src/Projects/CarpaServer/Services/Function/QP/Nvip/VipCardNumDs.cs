/*
 * Paged data source that runs Web_VipCardNum with the page's parameters, tagged with the current
 * user.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.QP.Nvip
{
    [Serializable]
    public class VipCardNumDs : XWDbPagerDataSource
    {

        public VipCardNumDs(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;

            // Set by indexer, so any caller-supplied OperatorId is replaced with the logged-in
            // user's ID.
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_VipCardNum", queryParams);
        }
    }
}
