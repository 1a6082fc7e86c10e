/*
 * Pager data source that runs a fixed query against the stock table through the base DoQuery hook,
 * using the current user's connection string.
 */
namespace CarpaServer.ShopExchange
{
    using Carpa.Web.Script;
    using Carpa.XiWa.Script;
    using System;
    using System.Data;
    using System.Runtime.CompilerServices;

    [Serializable]
    public class EshopConfigStockOperatorPagerDataSource1 : XWDbPagerDataSource
    {
        public EshopConfigStockOperatorPagerDataSource1(IHashObject qeryParams) : base(UserInfo.ConnectionString)
        {
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Only rows with sonnum 0, deleted 0 and leveal above 0 are returned, and each row
            // carries the literal 'K' in its type column.
            return dbHelper.ExecuteSQL("SELECT typeid,usercode,fullname,'K' AS type FROM stock WHERE sonnum=0 AND deleted=0 AND leveal>0");
        }
    }
}
