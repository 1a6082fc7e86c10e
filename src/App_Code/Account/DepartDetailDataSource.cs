/*
 * Backs a paged department reconciliation report: DoQuery hands the parameter table to
 * DepartDetailHelper, which returns the rows and also a total through an out argument, and the
 * summary row sums the lttotal column.
 */
using System;
using System.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Account
{
    /// <summary>
    /// 部门往来对账汇总表数据源
    /// </summary>
    [Serializable]
    public class DepartDetailDataSource : XWDbPagerDataSource
    {
        public DepartDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams.CheckSetValue("OperatorID", UserInfo.UserID);
        }


        /// <summary>
        /// Receives the helper's total on each DoQuery; AddSummaryItems then adds every cached
        /// row's lttotal to it.
        /// </summary>
        private decimal total = 0;
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DepartDetailHelper helper = new DepartDetailHelper(dbHelper);
            return helper.DoQuery(queryParams, out total);
        }

        

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            DataTable dt = this.QueryCache;
            // When QueryCache is null the loop is skipped, but lttotal is still registered for
            // summing.
            if (dt != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    this.total += Convert.ToDecimal(row["lttotal"]);
                }
            }
            items.Add("lttotal");
        }


    }


}
