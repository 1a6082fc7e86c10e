/*
 * Pages rows from the Gp_QueryLendIndexCard procedure. The constructor copies six string filters
 * and cid from the page into typed parameters, and DoQuery passes them to the procedure by
 * position.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web;

namespace CarpaServer.Base
{
    [Serializable]
    public class FillSelectDraftBillDataSource : XWDbPagerDataSource<FillSelectDraftBillQueryParams>
    {
        public FillSelectDraftBillDataSource(IHashObject pas)
            : base(UserInfo.ConnectionString)
        {
            base.queryParams.startdate = pas.GetValue<string>("startdate");
            base.queryParams.enddate = pas.GetValue<string>("enddate");
            base.queryParams.dtypeid = pas.GetValue<string>("dtypeid");
            base.queryParams.etypeid = pas.GetValue<string>("etypeid");
            base.queryParams.stypeid = pas.GetValue<string>("stypeid");
            base.queryParams.billcode = pas.GetValue<string>("billcode");
            // Defaults to -1 when the page supplies no cid, so the procedure still receives an
            // integer.
            queryParams.cid=pas.GetValue<int>("cid",-1);
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The arguments are positional, so their order must match the procedure's parameter
            // list: start date, end date, dtypeid, etypeid, stypeid, billcode, cid.
            return dbHelper.ExecuteProcedure("Gp_QueryLendIndexCard", queryParams.startdate, queryParams.enddate, queryParams.dtypeid, queryParams.etypeid, queryParams.stypeid, queryParams.billcode, queryParams.cid);
        }

    }
}
