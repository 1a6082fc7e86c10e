/*
 * Two paged data sources that each wrap the supplied DbHelper in a matching helper class and
 * return that helper's DoQuery result for the page parameters. The first adjusts two parameters
 * before querying, and the second passes them on unchanged.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Stat
{
    [Serializable]
    public class ImportPickBillDataSource1 : XWDbPagerDataSource
    {
        public ImportPickBillDataSource1(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Assigned unconditionally, unlike stypeid below, so any billcode the caller passed is
            // replaced with an empty string.
            queryParams["billcode"] = "";
            queryParams.CheckSetValue("stypeid", "");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            ImportPickBillDataSource1Helper helper = new ImportPickBillDataSource1Helper(dbHelper);
            return helper.DoQuery(queryParams);
        }
    }

    [Serializable]
    public class ImportPickBillDataSource2 : XWDbPagerDataSource
    {
        public ImportPickBillDataSource2(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            // No keys are added or defaulted here, so the helper sees exactly what the caller
            // supplied.
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            ImportPickBillDataSource2Helper helper = new ImportPickBillDataSource2Helper(dbHelper);
            return helper.DoQuery(queryParams);
        }
    }
}
