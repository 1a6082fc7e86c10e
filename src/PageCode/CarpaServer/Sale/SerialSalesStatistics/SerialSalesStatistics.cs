/*
 * Paged data source that runs Web_QuerySerialSalesStatisticsList with the page parameters. It adds
 * the current user id and a default billtype before each query. It sums buyprice, saleprice and
 * maoli for the summary row.
 */
using System;
using System.Runtime.CompilerServices;
using System.Data;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer.WebPageScript;
using CarpaServer.WebPageScript.Menu;
using CPHandle;
using Carpa.XiWa.Field;
using CarpaServer.WebPageScript.Unit;

namespace CarpaServer.Sale
{ 
	/// <summary>
	/// 序列号统计表, 当WebPage将其设置为CodeBehind时，脚本调用者将能够
	/// 根据脚本中的 PageParam特性自动注入页面参数
	/// </summary>
    [Serializable]
	public class SerialSalesStatisticsDataSource : XWDbPagerDataSource
	{
        public SerialSalesStatisticsDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }
        /// <summary>
        /// Query data
        /// </summary>
        /// <param name="dbHelper"></param>
        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            // This is set on every query, so any chvoperatorid supplied by the caller is
            // overwritten.
            this.queryParams["chvoperatorid"] = UserInfo.UserID;
            // Only a missing key is defaulted to an empty string, and a billtype the caller
            // supplied is kept as given.
            if (!this.queryParams.ContainsKey("billtype"))
            {
                this.queryParams["billtype"] = "";
            }
            return dbHelper.ExecuteProcedure("Web_QuerySerialSalesStatisticsList", this.queryParams);
        }

        public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
        {
            items.Add("buyprice");
            items.Add("saleprice");
            items.Add("maoli");
        }
    }
}
