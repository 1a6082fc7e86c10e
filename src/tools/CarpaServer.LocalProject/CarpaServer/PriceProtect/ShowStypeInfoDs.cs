/*
 * Lists the StypeID values linked to one price rule or price bill index by building SQL text from
 * the page parameters and running it on each pager query; the passed DbHelper is not used.
 */
namespace CarpaServer.PriceProtect
{
	using System;
	using Carpa.Web;
	using Carpa.XWProject;
	using Carpa.XiWa;
	using Carpa.XiWa.Script;
	using Carpa.Web.Script;
	using System.Data;
	
	[Serializable]
	public class ShowStypeInfoDs : XWDbPagerDataSource
	{
		///<summary>
		///构造函数
		///</summary>
		public ShowStypeInfoDs(IHashObject pageParams) : base(UserInfo.ConnectionString)
		{
			base.queryParams = pageParams;
		}
		
		#region OnQuery method
		/// <summary>
		/// 页码、排序改变时激发此事件
		/// </summary>
		protected override DataTable DoQuery(DbHelper dbHelper)
		{
			return AppUtilsFunction.ExecuteSQL(getSql());
		}
		
		
		private string getSql()
		{
			string s=string.Empty;
			// Single quotes are doubled so the id stays inside the quoted SQL literal.
			string id=Convert.ToString(queryParams["id"]).Replace("'", "''");
			// Only the flag "pricerule" reads PriceRule_Stype; any other or absent flag reads
			// PriceBillIndex_Stype.
			if(queryParams.GetValue<string>("flag")=="pricerule") {
				s=string.Format("SELECT StypeID FROM PriceRule_Stype WHERE PriceRuleID = '{0}'",id);
			} else {
				
				s=string.Format("SELECT StypeID FROM PriceBillIndex_Stype WHERE PriceBillIndexID = '{0}'",id);
			}
			return s;
		}
		#endregion
	}
}
