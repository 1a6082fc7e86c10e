/*
 * Runs the Qp_Web_InsuranceitemsqueryList stored procedure for a paged grid. The constructor
 * copies the page's date, witypeid and itemstype values into the names the procedure takes and
 * adds the operator ID. AddSummaryItems names the five columns to total.
 */
using System;
using Carpa.Web.Script;
using System.Data;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Repair
{
    [Serializable]
    public class InsuranceItemsQueryListDataSource : XWDbPagerDataSource
    {

        public InsuranceItemsQueryListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The page's own parameter object is reused and changed here, so the caller's object
            // also holds the added keys.
            this.queryParams = pageParams;
            this.queryParams["OperatorID"] = UserInfo.UserID;
            //定义查询参数,参数名字本页面定义，可以和存储过程不一样
            this.queryParams["StartTime"] = this.queryParams["startdate"];
            this.queryParams["EndTime"] = this.queryParams["enddate"];
            // Source keys such as startdate and witypeid are left in place next to these new
            // entries.
            this.queryParams["WTypeId"] = this.queryParams["witypeid"];
            this.queryParams["VirtualType"] = this.queryParams["itemstype"];
        }
        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <returns></returns>
        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Qp_Web_InsuranceitemsqueryList", this.queryParams);
        }

        #region 添加该页面统计项
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("ManHour");
            items.Add("Total");
            items.Add("InsuranceTotal");
            items.Add("CostTotal");
            items.Add("GrossProfit");
        }
        #endregion
    }
}
