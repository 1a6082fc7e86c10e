/*
 * Paged data source for the WMS employee sync list. It runs Web_QueryWmsETypeSync with the page
 * parameters, the current user as operatorid, and iswmssync fixed at "0".
 */
using System;
using Carpa;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using System.Data;
using CarpaServer;
using CarpaServer.Session;
using System.Windows.Forms;

namespace CarpaServer.WMS.BaseSync
{
    [Serializable]
    public class WmsEtypeDataSource : XWDbPagerDataSource
    {
        public WmsEtypeDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["operatorid"] = UserInfo.UserID;
            queryParams["iswmssync"] = "0";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The bool IsReporting is passed as 1 or 0, so the procedure receives an integer flag.
            queryParams["IsReporting"] = Convert.ToInt32(IsReporting);
            return AppUtilsFunction.ExecuteProcedure("Web_QueryWmsETypeSync", queryParams);
        }
    }
}
