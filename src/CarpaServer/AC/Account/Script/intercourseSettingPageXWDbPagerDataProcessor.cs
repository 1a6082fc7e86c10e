/*
 * A database pager processor whose after-join step is empty, so it leaves the joined table as it
 * is.
 */
namespace CarpaServer.Account
{

	[System.Serializable]
	public class intercourseSettingPageXWDbPagerDataProcessor : Carpa.XiWa.Script.XWDbPagerDataProcessor
	{
		protected override void DoAfterJoin(Carpa.Web.Script.DbHelper dbHelper, System.Data.DataTable table) { }
	}
}
