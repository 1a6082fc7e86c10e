/*
 * Supplies paged rows for the POS allot application bill list. It passes filter values from the
 * page parameters to Gp_QueryPosAllotApplyBillIndexLi. When BillType is empty, no query runs and
 * an empty table is returned. Six columns are summed for the footer.
 */
using System;
using System.Web;
using System.Web.SessionState;


using System.Data;
using System.Data.SqlClient;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Web.Query;
using CarpaServer.Stat;
using CarpaServer.SelectScheme;

namespace CarpaServer.Stock
{
    [Serializable]
    public class PosAllotApplyBillDataSource : XWDbPagerDataSource
    {
        public PosAllotApplyBillDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            if (string.IsNullOrEmpty(queryParams.GetValue<string>("BillType")))
            { return new DataTable(); }
            // The last three characters are removed. The default "or1" therefore becomes an empty
            // string, as does any other three-character value.
            string strBillStateString = queryParams.GetValue<string>("billstatestring", "or1").ToString();
            if (!string.IsNullOrEmpty(strBillStateString))
                strBillStateString = strBillStateString.Substring(0, strBillStateString.Length - 3);

            dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
            dbHelper.AddParameter("@BeginDate", queryParams.GetValue<DateTime?>("startdate"));
            dbHelper.AddParameter("@EndDate", queryParams.GetValue<DateTime?>("enddate"));
            dbHelper.AddParameter("@billcode", queryParams.GetValue<string>("billcode"));
            dbHelper.AddParameter("@stypeid", queryParams.GetValue<string>("stypeid"));
            dbHelper.AddParameter("@etypeid", queryParams.GetValue<string>("etypeid"));
            dbHelper.AddParameter("@dtypeid", queryParams.GetValue<string>("dtypeid"));
            dbHelper.AddParameter("@ktypeid", queryParams.GetValue<string>("ktypeid"));
            // The procedure's @ktypeid2 takes the page's ktypeidin key.
            dbHelper.AddParameter("@ktypeid2", queryParams.GetValue<string>("ktypeidin"));

            dbHelper.AddParameter("@ptypeCategoryid", queryParams.GetValue<string>("ptypecategoryid"));

            dbHelper.AddParameter("@ptypeid", queryParams.GetValue<string>("ptypeid"));
            // @billstate receives the trimmed billstatestring, while @ifcheck below receives the
            // raw billstate value.
            dbHelper.AddParameter("@billstate", strBillStateString);
            dbHelper.AddParameter("@ifcheck", queryParams.GetValue<string>("billstate")); // 是否审核
            dbHelper.AddParameter("@billtype", queryParams.GetValue<string>("BillType")); // 单据类型
            dbHelper.AddParameter("@comment", queryParams.GetValue<string>("comment"));   // 摘要
            dbHelper.AddParameter("@explain", queryParams.GetValue<string>("explain"));   // 备注
            dbHelper.AddParameter("@showredword", queryParams.GetValue<string>("redword"));   // 显示红冲单据
            // The procedure runs on the pager's own DbHelper, so the parameters added above are
            // the ones it receives.
            return dbHelper.ExecuteProcedure("Gp_QueryPosAllotApplyBillIndexLi");
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // These six columns are the ones totalled in the list's summary row.
            items.Add("qty");
            items.Add("total");
            items.Add("ysrkQty");
            items.Add("thQty");
            items.Add("wysQty");
            items.Add("wgzthQty");
        }
    }

}
