/*
 * Supplies a pager data source whose query is handed to BBS_PersonalOutboxDataSourceHelper, built
 * on the DbHelper the base class passes to DoQuery.
 */
using Carpa.Web.Script;
using System;
using System.Data;
using Carpa.XiWa.Script;
using CarpaServer;
namespace CarpaServer.NewOA
{
    [Serializable]
    public class BBS_PersonalOutboxDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// BBS_PersonalOutbox数据源
        /// </summary>
        /// <param name="pageParams"></param>
        public BBS_PersonalOutboxDataSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            // Keeps the caller's parameter object itself, so the helper receives those parameters
            // at query time.
            queryParams = pageParams;            
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            BBS_PersonalOutboxDataSourceHelper helper = new BBS_PersonalOutboxDataSourceHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }  
    }
}
