/*
 * Paged data source for the sales discount detail report. It stamps the caller's parameter object
 * with the current user's id and runs Web_QuerySalePreferStatDetail through the DbHelper passed to
 * DoQuery. Six columns are always totalled.
 */
using System;
using System.Data;
using Carpa.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
namespace CarpaServer.Sale
{
    /// <summary>
    /// 销售优惠明细表
    /// </summary>
    [Serializable]
    public class SalePreferStatDetailDataSource : XWDbPagerDataSource
    {
        public SalePreferStatDetailDataSource(IHashObject pageParams)
            :
            base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
             this.queryParams["OperatorId"] = UserInfo.UserID;
        }
        /// <summary>
        /// 真实的查询方法
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <returns></returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // IsReporting is written on every query rather than in the constructor, so the
            // procedure sees the value current at query time, converted to an integer by
            // Convert.ToInt32.
            this.queryParams["IsReporting"] = Convert.ToInt32(this.IsReporting);
            return dbHelper.ExecuteProcedure("Web_QuerySalePreferStatDetail", this.queryParams);
        }

        /// <summary>
        /// 描述汇总项
        /// </summary>
        /// <param name="items"></param>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("totalmoney");
            items.Add("ntotalmoney");
            items.Add("preferencemoney");
            items.Add("npreferencemoney");
            items.Add("preferencedmoney");
            items.Add("npreferencedmoney");
        }
    }
}
