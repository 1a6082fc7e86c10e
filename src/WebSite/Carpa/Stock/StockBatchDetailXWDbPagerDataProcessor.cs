/*
 * A stock batch detail pager processor whose after-join hook does nothing, so the joined table
 * stays unchanged.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Stock
{
	[Serializable]
	public class StockBatchDetailXWDbPagerDataProcessor : XWDbPagerDataProcessor
	{
		protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
		{
		}
	}
}
