/*
 * Fills a paged grid by running a stored procedure whose name and twelve string filters are given
 * to the constructor. The constructor stores them in the base pager's queryParams. DoQuery later
 * reads them back and calls the procedure through the DbHelper it receives. It returns an empty
 * table in place of null.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Common
{
    [Serializable]
    public class OldLendOrBorrowBillPagerSource : XWDbPagerDataSource<OldLendOrBorrowBillParams>
    {
        public OldLendOrBorrowBillPagerSource(
            string strProcName, string startDate, string endDate, string dealbtypeid, string etypeid,
            string ktypeid, string ptypeid, string chvOperatorID, string oldBillType, string stypeid,
            string billtype, string areatypeid, string checketypeid)
            : base(AppUtils.ConnectionString)
        {
            queryParams.strProcName = strProcName;
            queryParams.startDate = startDate;
            queryParams.endDate = endDate;
            queryParams.dealbtypeid = dealbtypeid;
            queryParams.etypeid = etypeid;
            queryParams.ktypeid = ktypeid;
            queryParams.ptypeid = ptypeid;
            queryParams.chvOperatorID = chvOperatorID;
            queryParams.oldBillType = oldBillType;
            queryParams.stypeid = stypeid;
            queryParams.billtype = billtype;
            queryParams.areatypeid = areatypeid;
            queryParams.checketypeid = checketypeid;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            System.Data.DataTable myTable = new System.Data.DataTable();
            int iNumberauto = 0;
            // Arguments are positional and follow the procedure's parameter order, not the
            // constructor's: stypeid comes before chvOperatorID, and ptypeid comes after
            // oldBillType. Reordering them would shift values into the wrong parameters.
            myTable = dbHelper.ExecuteProcedureAndReturnValue(queryParams.strProcName, out iNumberauto, queryParams.startDate, queryParams.endDate, queryParams.dealbtypeid, queryParams.etypeid, queryParams.ktypeid, queryParams.stypeid, queryParams.chvOperatorID, queryParams.oldBillType, queryParams.ptypeid, queryParams.billtype, queryParams.areatypeid, queryParams.checketypeid);
            if (myTable == null) return new System.Data.DataTable();
            return myTable;
        }
    }
}
