/*
 * Holds the data helper for the stock request bill and the list page for pull-signal bills.
 * DeliveryApplyBillHelper builds a blank bill of type 326 and loads a saved one as an index hash
 * filled with its detail lines. PullSignalBillService puts a PullSignalBillDataSource into the
 * page context, and that source's DoQuery sends the page's filters to Web_PullSignalQuery. The
 * service also changes bill states in bulk through Gp_UpdatePullSignalBillState.
 */
using System;
using System.Linq;
using System.Web;
using CarpaServer.Vch;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Common;
using System.Data;

namespace CarpaServer.Stock
{
    [Serializable]
    public class DeliveryApplyBillHelper : GoodsBillHelper
    {
        public DeliveryApplyBillHelper(DbHelper dbHelper)
            : base(dbHelper)
        {
        }
        /// <summary>
        /// Returns null without touching the database; the shown members of this helper only create
        /// and load bills.
        /// </summary>
        public override IHashObjectList SaveBill(IHashObject bill)
        {
            return null;
        }
        public override IHashObject NewBill()
        {
            return BillUtils.NewGoodsBill(dbHelper, 326);
        }
        /// <summary>
        /// Returns null when no index row exists for the id; otherwise LoadDeliveryBillDetails adds
        /// the detail lines to the same hash.
        /// </summary>
        public override IHashObject LoadBill(int billnumberId)
        {
            IHashObject bill = new HashObject();
            bill = BillUtils.LoadDeliveryBillIndex(dbHelper, billnumberId);
            if (bill == null)
                return null;

            BillUtils.LoadDeliveryBillDetails(dbHelper, bill);
            return bill;
        }
    }

    /// <summary>
    /// 拉动信号采购单
    /// </summary>
    [NeedLogin]
    public class PullSignalBillService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            // The data source keeps the page parameters as its query filters, and ifstype tells
            // the page whether branch tracking is on.
            Context["DataSource"] = new PullSignalBillDataSource(PageParams);
            Context["ifstype"] = SysData.IfSType;
        }
        /// <summary>
        /// 转换单据状态
        /// </summary>
        /// <param name="billids"></param>
        /// <param name="billstate"></param>
        /// <returns></returns>
        [WebMethod, NeedSyncProxy]
        public IHashObjectList ExecuteBillState(string billids, int billstate)
        {
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                // Passes the id list, target state, operator and client IP to
                // Gp_UpdatePullSignalBillState and returns the rows it selects.
                dbHelper.AddParameter("@BillIds", billids);
                dbHelper.AddParameter("@BillState", billstate);
                dbHelper.AddParameter("@OperatorId", UserInfo.UserID);
                dbHelper.AddParameter("@IP", HttpContext.Current.Request.UserHostAddress);
                return dbHelper.ProcedureSelect("Gp_UpdatePullSignalBillState");
            }
        }

        /// <summary>
        /// Reads the PosAllotApplyBillIndex rows whose ids appear in the comma-separated billids
        /// and writes a delete-log entry for each one.
        /// </summary>
        private void DeleteBillLog(string billids)
        {
            using (var dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@billids", billids);
                var billdatas = dbHelper.Select(@"select * from PosAllotApplyBillIndex where billnumberid  IN (SELECT * FROM dbo.f_split(@billids,','))");
                DelBill(billdatas);
            }
        }

        private void DelBill(IHashObjectList billdatas)
        {
            foreach (HashObject hashObject in billdatas)
            {
                VchFunctionUtils.InsertDeleteLog(hashObject);
            }
        }
    }

    /// <summary>
    /// 拉动信号单数据源
    /// </summary>
    [Serializable]
    public class PullSignalBillDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 信息汇总查询数据源构造函数
        /// </summary>
        public PullSignalBillDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The page parameters become queryParams, which DoQuery reads on each query.
            this.queryParams = pageParams;
        }

        /// <summary>
        /// Each filter is read from queryParams and passed as a procedure parameter; the two dates
        /// are read as nullable DateTime values.
        /// </summary>
        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("@operator", UserInfo.UserID);
            dbHelper.AddParameter("@billdatestart", queryParams.GetValue<DateTime?>("billdatestart"));
            dbHelper.AddParameter("@billdateend", queryParams.GetValue<DateTime?>("billdateend"));
            dbHelper.AddParameter("@stypeid", queryParams.GetValue<string>("stypeid"));
            dbHelper.AddParameter("@ptypeidstr", queryParams.GetValue<string>("ptypeidstr"));
            dbHelper.AddParameter("@etypeid", queryParams.GetValue<string>("etypeid"));
            dbHelper.AddParameter("@ktypeid", queryParams.GetValue<string>("ktypeid"));
            dbHelper.AddParameter("@ktypeidin", queryParams.GetValue<string>("ktypeidin"));
            dbHelper.AddParameter("@billstate", queryParams.GetValue<string>("billstate"));
            dbHelper.AddParameter("@billover", queryParams.GetValue<string>("billover"));
            dbHelper.AddParameter("@billexec", queryParams.GetValue<string>("billexec"));
            dbHelper.AddParameter("@billtype", queryParams.GetValue<string>("billtype"));            
            return dbHelper.ExecuteProcedure("Web_PullSignalQuery");
        }

        /// <summary>
        /// Left empty, so this data source adds no summary items.
        /// </summary>
        public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
        {
        }
    }
}
