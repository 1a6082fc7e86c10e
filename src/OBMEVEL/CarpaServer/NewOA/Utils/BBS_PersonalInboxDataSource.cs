/*
 * Supplies paged rows for a personal inbox list: the constructor keeps the page parameters, and
 * the DoQuery override builds a per-query helper around the given database helper and passes those
 * parameters to it.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
namespace CarpaServer.NewOA
{
    [Serializable]
    public class BBS_PersonalInboxDataSource : XWDbPagerDataSource
    {
        public BBS_PersonalInboxDataSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            BBS_PersonalInboxDataSourceHelper dataSourceHelper = new BBS_PersonalInboxDataSourceHelper(dbHelper);
            return dataSourceHelper.DoQuery(queryParams);
        }
    }
}
