/*
 * Supplies a pager data processor for the attendance query whose after-join hook does nothing, so
 * no extra work happens after joining.
 */
using System;
using System.Data;
using AjaxPro;
using Carpa.Web.Script;
using Carpa.XiWa.Script;


namespace CarpaServer.Attendance
{
    /// <summary>
    /// 系统综合查询 XW.DbPager.DataProcessor基类
    /// </summary>
    [Serializable]
    public class AttendanceCXXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(Carpa.Web.Script.DbHelper dbHelper, System.Data.DataTable table)
        {

        }
    }
}
