/*
 * Sets up the opening-coupon query page. Initialize adds the operator and a State of -1 to the
 * page parameters, then hands those same parameters to a paging data source. That data source runs
 * Web_QueryCouponIni and totals qty and outqty, while the warehouse id, store id and a display
 * name go into the page context.
 */
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using System.Data.SqlClient;
using Carpa.Web.Script;
using System.Linq;
using System;
namespace CarpaServer.Coupon
{
    [NeedLogin]
    public class CouponIniQueryService : PageService
    {
        #region [Initialize]

        public override void Initialize()
        {
            base.Initialize();
            // Set before the data source is built, since the data source keeps this same parameter
            // object for its query.
            PageParams["OperatorId"] = UserInfo.UserID;
            PageParams["State"] = -1;
            Context["DataSource"] = new CouponBeginXWDbPagerDataProcessor(PageParams);
            Context["KTypeID"] = PageParams.GetValue<string>("ktypeid");
            Context["STypeID"] = PageParams.GetValue<string>("stypeid");
            // An empty or missing warehouse name shows a fixed all-warehouses label instead.
            Context["kFullName"] = PageParams.GetValue<string>("kfullname","")==""?"所有仓库":PageParams.GetValue<string>("kfullname","");
        }

        /// <summary>
        /// True only when the config value, joined to the warehouse through its store, equals 1.
        /// </summary>
        private bool IsStockHasOpenAccount(string ktypeID, DbHelper db)
        {
            db.AddParameter("@KTypeID", ktypeID);
            var info = db.SelectFirstRow("select value from stype_userconfig A inner join stock B on a.stypeid=b.stypeid where b.typeid=@KTypeID");
            return info.GetValue<int>("value") == 1;
        }

        #endregion
    }

    [Serializable]
    public class CouponBeginXWDbPagerDataProcessor : XWDbPagerDataSource
    {
        public CouponBeginXWDbPagerDataProcessor(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        /// <summary>
        /// Runs the procedure with every query parameter rather than the supplied dbHelper; any
        /// exception returns null instead of a table.
        /// </summary>
        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            try
            {
                return AppUtilsFunction.ExecuteProcedure("Web_QueryCouponIni", queryParams);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("outqty");
        }
    }
}
