/*
 * Replaces the inherited after-join step with an empty override, so the base class's version of
 * that step never runs for this processor.
 */
namespace CarpaServer.Account
{
    using Carpa.Web;
    using Carpa.Web.Script;
    using Carpa.XiWa.Script;
    using System;
    using System.Data;

    [Serializable]
    public class CashBankBaseLineXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
        }
    }
}
