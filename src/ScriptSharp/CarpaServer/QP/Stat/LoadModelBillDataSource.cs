/*
 * Paged data source that runs the Web_LoadProduceModel procedure with the page parameters plus the
 * current user's ID as OperatorID.
 */
using System;
using Carpa.Web.Script;
using Carpa.Web;
using System.Data;
using System.Web;
using Carpa.Web.DataSources;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Stat
{
    [Serializable]
    public class LoadModelBillDataSource : XWDbPagerDataSource
    {
        public LoadModelBillDataSource(IHashObject pageParams)
            :base(UserInfo.ConnectionString){
            queryParams = pageParams;
            queryParams["OperatorID"]= UserInfo.UserID;
	    }


        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The supplied dbHelper goes unused; AppUtilsFunction runs the procedure on its own.
            return AppUtilsFunction.ExecuteProcedure("Web_LoadProduceModel", queryParams);

        }

    }
}
