/*
 * Backs a paged product detail query: the constructor forces fixed options onto the page
 * parameters, and DoQuery hands them, along with a reporting flag, to
 * DetailProductQueryDataSourceHelper.
 */
using System;
using Carpa.Data;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.Utility;
using System.Data;
using Carpa.XiWa;
using Carpa.XiWa.Script;

namespace CarpaServer.LendBorrow
{
    /// <summary>
    /// 调拔明细查询  Source
    /// </summary>
    [Serializable]
    public class DetailProductQueryDataSource : XWDbPagerDataSource
    {

        public DetailProductQueryDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // These five values overwrite whatever the page sent, so line type, isson, sorting and
            // showzero cannot be chosen by the caller.
            queryParams["linetype"] = 2;
            queryParams["isson"] = 1;
            queryParams["sortfield"] = "qty";
            queryParams["sorttype"] = "asc";
            queryParams["showzero"] = 1;
        }

        /// <summary>
        /// IsReporting is stored as 0 or 1 on every query, so the helper sees the current value.
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // 是否要报表数据查询
            queryParams["IsReporting"] = Convert.ToInt32(this.IsReporting);
            DetailProductQueryDataSourceHelper helper = new DetailProductQueryDataSourceHelper(        
                dbHelper);

            DataTable result = helper.DoQuery(queryParams);
            return result;
        }

		  /// <summary>
		  /// Only the qty column is totalled.
		  /// </summary>
		  public override void AddSummaryItems(SummaryItemCollection items)
		  {
				items.Add("qty");
		  }
		 }
}
