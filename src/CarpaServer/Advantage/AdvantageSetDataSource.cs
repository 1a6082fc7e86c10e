/*
 * Fills a consumption statistics list for the current user's store. It stamps StypeID onto the
 * page's parameter hash and hands the query to AdvantageSetDataSourceHelper, built on the pager's
 * DbHelper.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.MySafeCenter;
using CarpaServer.Help;
using System.Web;

namespace CarpaServer.Advantage
{
    /// <summary>
    /// 消费统计
    /// </summary>
    [Serializable]
    public class AdvantageSetDataSource : XWDbPagerDataSource
    {
        public AdvantageSetDataSource(Carpa.Web.Script.IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["stypeid"] = UserInfo.StypeID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A new helper is built on each query, using the DbHelper passed in by the pager.
            AdvantageSetDataSourceHelper helper = new AdvantageSetDataSourceHelper(dbHelper);
            return helper.DoQuery(this.queryParams);
        }
    }
}
