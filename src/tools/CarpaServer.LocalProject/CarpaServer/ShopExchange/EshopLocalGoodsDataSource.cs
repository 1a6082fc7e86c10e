/*
 * Fills a paged goods grid by passing the page's "query" text to the
 * Web_EshopLocalGoodsSelectorQuery stored procedure and returning the table it produces.
 */
namespace CarpaServer.ShopExchange
{
	using System;
	using Carpa.Web;
	using Carpa.XWProject;
	using Carpa.XiWa;
	using Carpa.XiWa.Script;
	using Carpa.Web.Script;
	using System.Data;
	
	[Serializable]
	public class EshopLocalGoodsDataSource : XWDbPagerDataSource
	{
		///<summary>
		///构造函数
		///</summary>
		public EshopLocalGoodsDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
		{
			base.queryParams = pageParams;
		}
		
		#region OnQuery method
		/// <summary>
		/// 页码、排序改变时激发此事件
		/// </summary>
		protected override DataTable DoQuery(DbHelper dbHelper)
		{
			DataTable table;
			// A missing "query" key is sent as an empty string.
			dbHelper.AddParameter("@Query", queryParams.GetValue<string>("query", string.Empty));
			table = dbHelper.ExecuteProcedure("Web_EshopLocalGoodsSelectorQuery");


			return table;
		}
		#endregion
	}	
	
}
