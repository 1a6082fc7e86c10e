/*
 * Supplies a pager data source that lists employee rows (typeId, usercode, FullName) with sonnum
 * 0, not deleted, and leveal above 1.
 */
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System;
using System.Data;
using System.Web;

namespace CarpaServer.ShopExchange
{
    [Serializable]
    public class EshopConfigStockOperatorPagerDataSource : XWDbPagerDataSource
    {
        public EshopConfigStockOperatorPagerDataSource(IHashObject qeryParams)
            : base(UserInfo.ConnectionString)
        {
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteSQL("SELECT typeId ,usercode,FullName FROM employee WHERE sonnum=0 AND deleted=0 AND leveal>1");
        }
    }
}
