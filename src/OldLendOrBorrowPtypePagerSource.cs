/*
 * Fills a paged grid by running a stored procedure named at construction with four string
 * arguments. The constructor saves these in queryParams, and DoQuery reads them back when it runs
 * the query.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Common
{
    [Serializable]
    public class OldLendOrBorrowPtypePagerSource : XWDbPagerDataSource<OldLendOrBorrowPtypeParams>
    {
        public OldLendOrBorrowPtypePagerSource(string strProcName1, string billnumberid1, string chvOperatorID1, string billType1, string ptypeid)
            : base(AppUtils.ConnectionString)
        {
            queryParams.strProcName1 = strProcName1;
            queryParams.billnumberid1 = billnumberid1;
            queryParams.chvOperatorID1 = chvOperatorID1;
            queryParams.billType1 = billType1;
            queryParams.ptypeid = ptypeid;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable myTable = new DataTable();
            // When billnumberid1 is null or empty, the procedure is never called and the empty
            // table created above is returned.
            if (string.IsNullOrEmpty(queryParams.billnumberid1)) return myTable;
            myTable = dbHelper.ExecuteProcedure(queryParams.strProcName1, queryParams.billnumberid1, queryParams.chvOperatorID1, queryParams.billType1, queryParams.ptypeid);
            return myTable;
        }
    }
}
