/*
 * Declares a pager data processor whose after-join step does nothing, so the joined table passes
 * through unchanged.
 */
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System;
using System.Data;
using System.Windows.Forms;

namespace CarpaServer.Stat
{
	[Serializable]
	public class SelectExpenseXWDbPagerDataProcessor : XWDbPagerDataProcessor
	{
		protected override void DoAfterJoin(Carpa.Web.Script.DbHelper dbHelper, DataTable table)
		{
		}
	}
}
