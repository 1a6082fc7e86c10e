/*
 * Builds a paged detail query with running balances. The constructor writes defaults and the
 * current user id into the page parameters. DoQuery passes those parameters to the helper, which
 * calls a stored procedure and adds balance columns to the result. ARAddTotal and ARDecTotal are
 * always summed; the n-prefixed totals are summed only under the condition checked in
 * AddSummaryItems.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Account
{
    [Serializable]
    public class LanvaToCx_DetailDataSource : XWDbPagerDataSource
    {
        public LanvaToCx_DetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // This keeps a reference, not a copy, so the writes below also change the caller's
            // pageParams.
            queryParams = pageParams;
            // Keeps an existing showredword value and sets "0" only when it is absent.
            queryParams["showredword"] = pageParams.GetValue("showredword", "0");

            queryParams["OperatorId"] = UserInfo.UserID;//操作员Id,用于根据操作员的数据权限显示数据
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            LanvaToCx_DetailDataSourceHelper helper = new LanvaToCx_DetailDataSourceHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("ARAddTotal");
            items.Add("ARDecTotal");
            // The n-prefixed totals are summed when a cid is given or foreign currency is off.
            if (queryParams.GetValue("cid", 0) != 0 || !SysData.IsForeignCurrency)
            {
                items.Add("nARAddTotal");
                items.Add("nARDecTotal");
            }
        }
    }

    public class LanvaToCx_DetailDataSourceHelper
    {
        DbHelper dbHelper;
        public LanvaToCx_DetailDataSourceHelper(DbHelper dbHelper)
        {
            this.dbHelper = dbHelper;
        }

        public DataTable DoQuery(IHashObject queryParams)
        {
            DataTable dt = dbHelper.ExecuteProcedure("Web_QueryLanvaToCx_Detail", queryParams);

            // Opening balances come from the parameters and default to 0 when absent.
            decimal pretotal = queryParams.GetValue("pretotal", 0M);
            decimal npretotal = queryParams.GetValue("npretotal", 0M);
            return GetResultTable(dt, pretotal, npretotal);
        }

        /// <summary>
        /// Rows are read in the order the procedure returns them, so each balance depends on that
        /// order. Example: pretotal 100, then a row with add 50 and dec 20 gives 130, and a next
        /// row with add 0 and dec 40 gives 90.
        /// </summary>
        public DataTable GetResultTable(DataTable dt, decimal pretotal, decimal npretotal)
        {
            decimal runtotal = 0;
            decimal nruntotal = 0;
            dt.Columns.Add("remaintotal", typeof(decimal));
            dt.Columns.Add("nremaintotal", typeof(decimal));
            foreach (DataRow dr in dt.Rows)
            {
                // The cast throws if a total is DBNull or not a decimal.
                runtotal = runtotal + (decimal)dr["ARAddTotal"] - (decimal)dr["ARDecTotal"];
                dr["remaintotal"] = pretotal + runtotal;
                // The n-prefixed balance accumulates on its own, starting from npretotal.
                nruntotal = nruntotal + (decimal)dr["nARAddTotal"] - (decimal)dr["nARDecTotal"];
                dr["nremaintotal"] = npretotal + nruntotal;
            }
            return dt;
        }
    }
}
