/*
 * Two paged data sources that run against the current user's connection string and keep the
 * caller's page parameters as their query parameters. On each query they hand those parameters to
 * a matching helper built on the supplied DbHelper, and the helper returns the result table.
 */
using System;
using System.Data;
using Carpa;
using Carpa.Web.Script;
using Carpa.Web;
using Carpa.XiWa.Script;
using API.Method;
namespace CarpaServer.QP.Stat
{
    [Serializable]
    public class ImportBillDataSource1 : XWDbPagerDataSource
    {
        public ImportBillDataSource1(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams refers to the same object as pageParams, so the writes below also change
            // the caller's parameter set.
            queryParams = pageParams;
            // billcode is overwritten with an empty string even when the caller supplied one.
            queryParams["billcode"] = "";
            queryParams.CheckSetValue("stypeid", "");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            ImportBillDataSource1Helper helper = new ImportBillDataSource1Helper(dbHelper);
            return helper.DoQuery(queryParams);
        }

    }

    [Serializable]
    public class ImportBillDataSource2 : XWDbPagerDataSource
    {
        public ImportBillDataSource2(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            ImportBillDataSource2Helper helper = new ImportBillDataSource2Helper(dbHelper);
            return helper.DoQuery(queryParams);
        }

    }
}
