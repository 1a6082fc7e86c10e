/*
 * Paged data source bound to the current user's connection string that keeps the caller's page
 * parameters and, on each query, hands them to SendNoteTelDataSourceHelper built on the pager's
 * DbHelper, returning its table unchanged.
 */
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using Carpa.XiWa;
using System;
using System.Data;

namespace CarpaServer.Common
{
    [Serializable]
    public class SendNoteTelBaseSource : XWDbPagerDataSource
    {
        public SendNoteTelBaseSource(Carpa.Web.Script.IHashObject pageParams)
            : base(CarpaServer.UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            SendNoteTelDataSourceHelper helper = new SendNoteTelDataSourceHelper(dbHelper);
            return helper.DoQuery(this.queryParams);
        }
    }
}
