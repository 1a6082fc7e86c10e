/*
 * Supplies brand receivable balance rows by running Web_QueryBrandYsLine with the page parameters,
 * the current user and a btypeall flag. It declares five balance columns to be totalled.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using Carpa.Web;

namespace CarpaServer.Account
{
	//品牌应收余额执行情况中间类
	[Serializable]
	public class BrandYsyfCXLineDataSource : XWDbPagerDataSource
	{
		public BrandYsyfCXLineDataSource(IHashObject pageParams)
			: base(UserInfo.ConnectionString)
		{
			base.FieldNameIgnoreCase = true;//字段忽略大小写

			// queryParams refers to the caller's pageParams object, so the two keys set below are
			// written into it and replace any values it already held.
			queryParams = pageParams;
			queryParams["operatorid"] = UserInfo.UserID;
			// The boolean setting is stored as 1 or 0.
			queryParams["btypeall"] = UserConfig.BtypeAll ? 1 : 0;
		}

		protected override DataTable DoQuery(DbHelper dbHelper)
		{
			DataTable dt = dbHelper.ExecuteProcedure("Web_QueryBrandYsLine", queryParams);

			return dt;
		}
		public override void AddSummaryItems(SummaryItemCollection items) {
			items.Add("preystotal");
			items.Add("iniystotal");
			items.Add("curysaddtotal");
			items.Add("curysdectotal");
			items.Add("remainystotal");
		}
	}
}
