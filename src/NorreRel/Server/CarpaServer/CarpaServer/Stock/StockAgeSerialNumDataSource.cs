/*
 * A paged data source whose constructor keeps the caller's page parameters and adds the current
 * user's id as OperatorId; its DoQuery returns a new DataTable with no columns.
 */
using Carpa.Web.Script;
using System.Data;
using CarpaServer.Utils;
using Carpa.XiWa.Script;


namespace CarpaServer.Stock
{
    public class StockAgeSerialNumDataSource : XWDbPagerDataSource
    {
        public StockAgeSerialNumDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            this.queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            DataTable dt = new DataTable();
            return dt;
        }
    }
}
