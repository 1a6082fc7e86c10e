/*
 * Pages the rows returned by the Web_AcGoodsBillVoucherBill stored procedure, using the current
 * user's connection string and passing the page parameters unchanged as the procedure's arguments.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.AC
{
    [Serializable()]
    public class AcGoodsBillVoucherBill : XWDbPagerDataSource
    {
        public AcGoodsBillVoucherBill(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure("Web_AcGoodsBillVoucherBill", queryParams);
        }
    }
}
