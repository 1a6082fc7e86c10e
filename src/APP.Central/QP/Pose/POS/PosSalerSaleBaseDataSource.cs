/*
 * Runs a stored procedure that returns POS sales detail rows for paging and names the money
 * columns to be totalled. The constructor copies the known filter keys into the query hash,
 * putting an empty string where a key is missing, and fixes the operator to the current user.
 * DoQuery then passes that whole hash to the procedure as its parameters.
 */
using System;
using System.Data;
using Carpa.Web.Framework.Config;
using Carpa.XiWa.Script;

using CarpaServer.Common;

namespace CarpaServer.QP.Pose
{
    /// <summary>
    /// POS销售查询数据源类
    /// </summary>
    [Serializable]
    public class PosSalerSaleBaseDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="PageParams">查询条件，类型为Carpa.Web.Script.IHashObject</param>
        public PosSalerSaleBaseDataSource(Carpa.Web.Script.IHashObject PageParams)
            : base(UserInfo.ConnectionString)
        { 
    // queryParams refers to the same hash object as PageParams, so the assignments below also
    // write into the caller's hash.
    queryParams = PageParams;
            // Rewriting each key with a default of "" means every filter key is present when the
            // procedure is called, even if the caller left it out; for example, a hash without
            // "posid" gets posid = "".
            queryParams["ktypeid"] = PageParams.GetValue<string>("ktypeid", "");
            queryParams["stypeid"] =PageParams.GetValue<string>( "stypeid", "");
            queryParams["startdate"] =PageParams.GetValue<string>( "startdate", "");
            queryParams["enddate"] =PageParams.GetValue<string>( "enddate", "");
            queryParams["starttime"] =PageParams.GetValue<string>( "starttime", "");
            queryParams["endtime"] = PageParams.GetValue<string>("endtime", "");
            queryParams["posid"] =PageParams.GetValue<string>( "posid", "");
            queryParams["etypeid"] = PageParams.GetValue<string>("etypeid", "");
            // Any OperatorID the caller supplied is overwritten with the signed-in user's ID.
            queryParams["OperatorID"] = UserInfo.UserID;
        }

        /// <summary>
        /// 执行查询操作
        /// </summary>
        /// <param name="dbHelper">数据库操作对象</param>
        /// <returns>查询结果</returns>
        override protected DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // The dbHelper argument is not used; a separate helper is created here and disposed
            // once the procedure call returns.
            using (AppUtils.CreateDbHelper())
            {
                // Every entry in queryParams, including the normalized filters and OperatorID, is
                // passed to the procedure.
                return AppUtilsFunction.ExecuteProcedure("Web_QueryPosSalerSaleDetail", queryParams);
            }
        }

        /// <summary>
        /// 加入合计列
        /// </summary>
        /// <param name="items">计算列集合</param>
        override public void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
        {
            // Each name added here is a result column to be totalled.
            items.Add("totalinmoney");//现金交易金额
            items.Add("totalmoney");//应收金额
            items.Add("preferencemoney");//优惠金额
            items.Add("cashmoney");//现金收款
            items.Add("bankcardmoney");//刷卡收款
            items.Add("vipmoney");//会员消费金额
            items.Add("changemoney");//找零金额
            items.Add("premoney");//储值次数
            items.Add("alipaymoney");
            items.Add("wxpaymoney");
            items.Add("dealbtypetotal");
            items.Add("saveinczmoney");
            items.Add("cashcouponmoney");
            items.Add("freecouponmoney");
        }
    }
}
