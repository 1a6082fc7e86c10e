/*
 * Holds two paged sources that store the page's parameters unchanged and return a stored
 * procedure's result.
 */
using System;
using Carpa.XiWa.Script;
using LiWoSon.Common.Erp;
using System.Data.SqlClient;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Common
{
    [Serializable]
    public class VoucherTypeSelector : XWDbPagerDataSource
    {
        public VoucherTypeSelector(IHashObject pageParams):base(UserInfo.ConnectionString)
        {
             this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The DbHelper argument goes unused; the procedure runs through AppUtilsFunction with
            // the stored parameters.
            return AppUtilsFunction.ExecuteProcedure("Web_QueryVoucherSelector", this.queryParams);
        }
    }

    [Serializable]
    public class CountDownStype : XWDbPagerDataSource
    {
        public CountDownStype(IHashObject pageParams):base(UserInfo.ConnectionString)
        {
             this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Unlike VoucherTypeSelector, this runs the procedure on the DbHelper passed in, here
            // Web_QueryCountDownStype.
            return dbHelper.ExecuteProcedure("Web_QueryCountDownStype", this.queryParams);
        }
    }
}
