/*
 * Paged data source that keeps the caller's page parameters unchanged and passes each query to
 * QpVipCardLxSetDataSourceHelper on the pager's DbHelper, returning that table as is.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Nvip
{
    [Serializable]
    public class QpVipCardLxSetDataSource : XWDbPagerDataSource
    {
        public QpVipCardLxSetDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            QpVipCardLxSetDataSourceHelper helper = new QpVipCardLxSetDataSourceHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }
    }
}
