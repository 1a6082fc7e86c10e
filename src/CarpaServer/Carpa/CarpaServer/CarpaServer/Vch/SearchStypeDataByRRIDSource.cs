/*
 * Serves paged rows by passing the caller's page parameters, unchanged, to SearchStypeDataByRRID,
 * which runs the query.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Advantage;
using CarpaServer.Basic.Invent;

namespace CarpaServer.Vch
{
    [Serializable]
    public class SearchStypeDataByRRIDSource : XWDbPagerDataSource
    {
        public SearchStypeDataByRRIDSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A new SearchStypeDataByRRID is built on each call and is tied to that call's
            // dbHelper.
            SearchStypeDataByRRID _helper = new SearchStypeDataByRRID(dbHelper);
            return _helper.DoQuery(queryParams);
        }
    }
}
