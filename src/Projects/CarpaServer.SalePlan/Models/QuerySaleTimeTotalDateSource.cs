/*
 * Paged data source that runs the WEB_QuerySaleTimeTotal stored procedure with the page's
 * parameter hash, after blanking six filter keys in the constructor.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;
using CarpaServer.Common.Date;
using CarpaServer.Common.Models;

namespace CarpaServer.SalePlan
{
    [Serializable]
    public class QuerySaleTimeTotalDateSource : XWDbPagerDataSource
    {

        public QuerySaleTimeTotalDateSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // Plain indexer assignment replaces any incoming value, so these six filters always
            // reach the procedure as empty strings.
            queryParams["fullname"] = "";
            queryParams["years"] = "";
            queryParams["startdata"] = "";
            queryParams["endtime"] = "";
            queryParams["etypeid"] = "";
            queryParams["remark"] = "";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("WEB_QuerySaleTimeTotal", queryParams);
        }
    }
}
