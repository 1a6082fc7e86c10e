/*
 * Returns paged rows from the stored procedure Qp_QueryBTypeAnsi, called with the caller's
 * parameters plus the current user's ID and a unitconvert value. The pager totals eight quantity
 * and amount columns of the result.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Stat
{
    /// <summary>
    /// 客户销售分析数据集
    /// </summary>
    [Serializable()]
    public class StatBtypeSaleAnsiDataSource : XWDbPagerDataSource
    {
        public StatBtypeSaleAnsiDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorID"] = UserInfo.UserID;
            // A unitconvert the caller supplied is read with "3" as its fallback. A missing key is
            // set to "3", so the procedure always receives this parameter.
            queryParams["unitconvert"] = queryParams.ContainsKey("unitconvert") ? queryParams.GetValue<string>("unitconvert", "3") : "3";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Qp_QueryBTypeAnsi", queryParams);
        }

        /// <summary>
        /// These column names must match the columns the procedure returns.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("cgqty");
            items.Add("xsqty");
            items.Add("costtotal");
            items.Add("total");
            items.Add("taxtotal");
            items.Add("maoli");
            items.Add("cgnqty");
            items.Add("xsnqty");
        }
    }
}
