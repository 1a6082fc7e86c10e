/*
 * Supplies paged stock opening data by calling the Gp_qrStockIni stored procedure. The constructor
 * prepares the query parameters, adding the current user as operator and an empty default for each
 * filter key. The query then passes all of these parameters to the procedure, and the qty and
 * total columns are summed.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using CarpaServer.Base;
using Carpa.XiWa.Script;
namespace CarpaServer.Service
{
    [Serializable]
    public class StockStartBaseSource : XWDbPagerDataSource
    {
        public StockStartBaseSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The caller's parameter object is kept by reference, so the entries added below also
            // appear in it.
            queryParams = pageParams;
            // Always overwritten, so any OperatorID the caller passes is replaced by the logged-in
            // user.
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams.CheckSetValue("usercode", "");
            queryParams.CheckSetValue("fullname", "");
            queryParams.CheckSetValue("ifline", "");
            queryParams.CheckSetValue("stypeid", "");
            queryParams.CheckSetValue("frombilltype", "");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            try
            {
                return AppUtilsFunction.ExecuteProcedure("Gp_qrStockIni", queryParams);
            }
            catch (Exception)
            {
                int retValue = 0;
                BaseUtils.CheckError(true, "gp_qrstockall23 库存期初异常:retValue:{0}", new object[] { retValue });
                return null;
            }
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
        }
    }
}
