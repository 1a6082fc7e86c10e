/*
 * Paged data source whose constructor keeps the page parameters and whose DoQuery passes them to
 * VipCardChooseCustomSetDataSourceHelper.
 */
using System;
using System.Data;
using System.Data.OleDb;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Nvip
{
    [Serializable]
    public class VipCardChooseCustomSetDataSource : XWDbPagerDataSource
    {
        public VipCardChooseCustomSetDataSource(Carpa.Web.Script.IHashObject pageParams) : base(UserInfo.ConnectionString){
            queryParams = pageParams;
        }
        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // A new helper is built for each query and bound to the DbHelper supplied for that
            // call.
            var query = new VipCardChooseCustomSetDataSourceHelper(dbHelper);
            return query.DoQuery(queryParams);
        }
    }
}
