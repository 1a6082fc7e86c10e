/*
 * Attendance pager processor that overrides the after-join step with an empty body, so it adds no
 * post-join work.
 */
using System;
using Carpa.XiWa.Script;

namespace CarpaServer.Attendance
{
    [Serializable]
    public class AttendanceCXMXXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(Carpa.Web.Script.DbHelper dbHelper, System.Data.DataTable table)
        {
        }
    }
}
