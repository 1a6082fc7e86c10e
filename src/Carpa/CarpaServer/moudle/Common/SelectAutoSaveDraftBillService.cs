/*
 * Lists the current user's auto-saved draft bills of one bill type and deletes a draft by its
 * guid. Initialize sets both ends of the date range to the current date, in PageParams and in
 * Context, before building the data source. The data source keeps those same params, so the first
 * query covers only today. DoQuery passes start date, end date, bill type and user id by position
 * to the query procedure.
 */
using System;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using Carpa.XiWa;
using CarpaServer.AC;
using CarpaServer.AC;

namespace CarpaServer.Common
{
    [NeedLogin()]
    public class SelectAutoSaveDraftBillService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            string billtype = base.PageParams.GetValue<string>("billType");
            string cruDate = AppUtils.GetCruDate();
            // These must be written before the data source is created, because it queries with
            // this same params object.
            this.PageParams["startDate"] = AppUtils.GetCruDate();
            this.PageParams["endDate"] = AppUtils.GetCruDate();
            base.Context["SelectAutoSaveDraftBillDataSource"] = new SelectAutoSaveDraftBillDataSource(base.PageParams);
            base.Context["userDeRowCount"] = UserInfo.UserDeRowCount;

            base.Context["startDate"] = cruDate;
            base.Context["endDate"] = AppUtils.GetCruDate();
            base.Context["billtype"] = billtype;
            base.Context["userstype"] = SysData.IfSType;
        }

        [WebMethod]
        public void delAutoSaveDraftBill(string billguid)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Only the guid identifies the draft that the procedure removes.
                dbHelper.AddParameter("billguid", billguid);
                int affectedRowCount = dbHelper.ExecuteNonQueryProcedure("Gp_DelBillIndexAutoDraft");
            }
        }
    }

    [Serializable]
    public class SelectAutoSaveDraftBillDataSource : XWDbPagerDataSource
    {

        public SelectAutoSaveDraftBillDataSource(IHashObject Pageparams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = Pageparams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The arguments are positional, so their order must match the procedure's parameter
            // order.
            return dbHelper.ExecuteProcedure("Gp_QueryBillIndexAutoDraft", new object[]{
                this.queryParams["startDate"],
                    this.queryParams["endDate"],
                    this.queryParams["billType"],
                    UserInfo.UserID
            });
        }



    }


}
