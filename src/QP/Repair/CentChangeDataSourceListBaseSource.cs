/*
 * Serves a paged list. It gives typeid a default value and passes the query to
 * CentChangeListDataSourceHelper, and it sums Qty and total.
 */
using System;
using System.Data;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Repair
{
    [Serializable]
    public class CentChangeListBaseSource : XWDbPagerDataSource
    {
        public CentChangeListBaseSource(IHashObject pageParams) :
            base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // typeid defaults to 00000 only when the key is absent, so a key that is present keeps
            // whatever value it has.
            if (!pageParams.ContainsKey("typeid")) queryParams["typeid"] = "00000";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A new helper is built for each query, wrapped around the dbHelper given to DoQuery.
            CentChangeListDataSourceHelper helper = new CentChangeListDataSourceHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("Qty");
            items.Add("total");
        }
    }
}
