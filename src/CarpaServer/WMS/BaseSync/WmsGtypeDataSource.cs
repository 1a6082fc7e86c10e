/*
 * Pages goods-type rows for WMS base sync by running a stored procedure on the caller's page
 * parameters, stamped with the current user, a sync flag and a reporting flag.
 */
using System;
using System.Data;
using System.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.WMS.BaseSync {
    [Serializable]
    public class WmsGtypeDataSource : XWDbPagerDataSource {

        public WmsGtypeDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString) {
            // The caller's object is kept by reference, so the keys set below also change
            // pageParams.
            queryParams = pageParams;
            queryParams["operatorid"] = UserInfo.UserID;
            queryParams["iswmssync"] = "0"; //第一个默认的非WMS同步过来
        }
        
        protected override DataTable DoQuery(DbHelper dbHelper) {
            // Set on every query, so the procedure sees the current reporting state.
            queryParams["IsReporting"] = Convert.ToInt32(IsReporting);
            return AppUtilsFunction.ExecuteProcedure("Web_QueryWmsGTypeSync", queryParams);
        }
    }
}
