/*
 * Paged data source on the current user's connection string; each query passes the stored page
 * parameters to ImportModelSource2Helper.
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
    public class ImportModelSource2 : XWDbPagerDataSource
    {
        public ImportModelSource2(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            
        }


        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A new helper is built for each query, around the DbHelper the base class supplies.
            ImportModelSource2Helper Helper = new ImportModelSource2Helper(dbHelper);
            return Helper.DoQuery(queryParams);
        }
    }
}
