/*
 * Returns paged rows from the stored procedure Web_QueryWxError, filtered by five error fields
 * taken from the caller's parameters.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.Web.Sql;
using Carpa.XiWa.Script;
using Carpa.Web;


namespace CarpaServer.Repair
{
    [Serializable()]
    public class WxErrorPagerSource : XWDbPagerDataSource
    {
        public WxErrorPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The timeout of 2000 is raised before the call. The arguments are positional, so
            // their order must follow the procedure's parameter list.
            dbHelper.CommandTimeout = 2000;
            return dbHelper.ExecuteProcedure("Web_QueryWxError", queryParams["ErrCode"], queryParams["ErrName"],
                queryParams["ErrDes"], queryParams["ErrDeal"], queryParams["ErrComment"]);
        }
    }
}
