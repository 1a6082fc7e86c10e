/*
 * Serves a pageable list of work groups by running the stored procedure QP_QueryWorkGroupList with
 * the page parameters.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;
using System.Web;

namespace CarpaServer.QP.Base
{
    [Serializable]
    public class ETypeItemsDataSource : XWDbPagerDataSource
    {
        public ETypeItemsDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // The indexer overwrites any OperatorId the caller sent, so the procedure always
            // receives the logged-in user's id.
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("QP_QueryWorkGroupList", queryParams);
        }

    }
}
