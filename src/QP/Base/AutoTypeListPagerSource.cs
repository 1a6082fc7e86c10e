/*
 * Lists every autotype row ordered by fullname for the pager, without using the stored page
 * parameters; it adds no summary items, and its post-join step does nothing.
 */
using System;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using System.Data;
using CarpaServer.QP.Base;

namespace CarpaServer.QP.Base
{
    [Serializable]
    public class AutoTypeListPagerSource : XWDbPagerDataSource
    {
        public AutoTypeListPagerSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }
        
        #region 重载

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Returns the whole table; queryParams is never applied as a filter.
            DataTable resultTable = dbHelper.ExecuteSQL("select * from autotype order by fullname");
              return resultTable;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {

        }

        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
        }
        #endregion
    }
}
