/*
 * Pages alert data through EALertDataSourceHelper. The caller's parameters are kept, with empty
 * sort settings added only where missing.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data.SqlClient;
using Carpa.Web.DataAccess;
using Carpa;

namespace CarpaServer.QP.Nvip
{
    [Serializable]
    public class EALertBaseSource : XWDbPagerDataSource
    {
        public EALertBaseSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // ContainsKey guards keep any sort field or sort type the caller supplied and only
            // default absent ones to empty strings.
            if ( !pageParams.ContainsKey("sortfild") ) queryParams["sortfild"] = "";
            if ( !pageParams.ContainsKey("sorttype") ) queryParams["sorttype"] = "";
        }


        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A new helper is built on each query around the DbHelper passed in, and the parameter
            // set is handed over unchanged.
            EALertDataSourceHelper helper = new EALertDataSourceHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }



    }

    

}
