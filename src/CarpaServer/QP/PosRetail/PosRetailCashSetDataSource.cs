/*
 * Pages POS retail cash settings. The constructor fills in the store, account and operator keys,
 * and DoQuery then passes queryParams to Gp_PosRetailCashListInfo via AppUtilsFunction, leaving
 * dbHelper unused.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;
using CarpaServer.Utils;

namespace CarpaServer.QP.Pose
{
    [Serializable]
    public class PosRetailCashSetDataSource : XWDbPagerDataSource
    {
        public PosRetailCashSetDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            queryParams.CheckSetValue("stypeid", "");// 门店
            queryParams.CheckSetValue("cashatypeid", "");//现金账户
            queryParams.CheckSetValue("bankatypeid", "");
            queryParams.CheckSetValue("ysatypeid", "");
            // Always overwritten with the logged-in user, so a caller cannot query as another
            // operator.
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        /// <summary>
        /// 获取分页数据
        /// </summary> 
        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Gp_PosRetailCashListInfo", queryParams);
        }
    }
}
