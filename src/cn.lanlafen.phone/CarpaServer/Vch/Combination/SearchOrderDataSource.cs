/*
 * Builds the order search for a paged view. The constructor keeps the page parameters, each query
 * adds a reporting flag (and, for the V3 product, a fixed stypeid) before SearchOrderHelper runs
 * it, and the footer totals eight quantity and money columns.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Vch.Combination
{
    /// <summary>
    /// 订单查询数据源
    /// </summary>    
    [Serializable]
	public class SearchOrderDataSource : XWDbPagerDataSource
	{
		public SearchOrderDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
		{
			this.queryParams = pageParams;
		}
		/// <summary>
		/// 重载查询方法
		/// </summary>
		protected override DataTable DoQuery(DbHelper dbHelper)
		{
            // This is set again on every query, so the helper always sees the current reporting
            // state.
            this.queryParams["IsReporting"] = Convert.ToInt32(IsReporting);

            // Lowering both sides makes the product-name match case-insensitive.
            if (AppUtils.productName.ToLower() == "V3".ToLower())
            {
                this.queryParams["stypeid"] = "00000"; 
            }
            SearchOrderHelper helper = new SearchOrderHelper(dbHelper);
            return helper.DoQuery(queryParams);
		}
		/// <summary>
		/// 页脚统计项
		/// </summary>
		public override void AddSummaryItems(SummaryItemCollection items)
		{
			items.Add("orderqty");
			items.Add("locknumber");
			items.Add("reachqty");
			items.Add("noreachqty");
			items.Add("ordermoney");
			items.Add("reachmoney");
			items.Add("noreachmoney");
            items.Add("customertotal");

		}
	}
}
