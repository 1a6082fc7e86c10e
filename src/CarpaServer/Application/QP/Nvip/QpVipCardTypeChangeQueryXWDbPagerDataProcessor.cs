/*
 * Pager data processor whose after-join hook is overridden with an empty body, leaving the joined
 * table as it is.
 */
using System;
using System.Data;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Nvip {
	[Serializable]	
	public class QpVipCardTypeChangeQueryXWDbPagerDataProcessor : XWDbPagerDataProcessor {
		
		protected override void DoAfterJoin (DbHelper dbHelper, DataTable table)
		{
		}
	}
}
