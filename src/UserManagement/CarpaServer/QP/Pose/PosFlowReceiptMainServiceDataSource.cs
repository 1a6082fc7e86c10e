/*
 * Runs the stored procedure Web_QueryPosFlowReceipt as a paged data source, using the caller's
 * page parameters plus the current user's ID. It adds an initially unchecked "selected" column to
 * every returned row and registers twelve money columns for totals.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;
namespace CarpaServer.QP.Pose
{
    /// <summary>
    /// 销售单处理数据源
    /// </summary>
    [Serializable]
    public class PosFlowReceiptMainServiceDataSource : XWDbPagerDataSource
    {
        public PosFlowReceiptMainServiceDataSource(IHashObject PageParams)
          : base(UserInfo.ConnectionString)
        {
            // The caller's parameter object is kept by reference, so adding OperatorID also
            // changes the caller's object.
            this.queryParams = PageParams;
            this.queryParams["OperatorID"] = UserInfo.UserID;
        }
        ///重载执行查询方法
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            using (AppUtils.CreateDbHelper())
            {
                return this.GetResultTable(AppUtilsFunction.ExecuteProcedure("Web_QueryPosFlowReceipt", this.queryParams));
            }
        }
        protected DataTable GetResultTable(DataTable dt)
        {
            // The column is added with no type, so it defaults to string and false is stored as
            // "False".
            dt.Columns.Add("selected");
            foreach (DataRow dr in dt.Rows)
            {
                dr.BeginEdit();
                dr["selected"] = false;
                // AcceptChanges marks each row unchanged, so the default selection does not appear
                // as a pending edit.
                dr.AcceptChanges();
                dr.EndEdit();
            }
            return dt;
        }
        /// <summary>
        /// 自动用Data.DataTable.Compute计算合计值
        /// </summary>
        /// <param name="items"></param>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("saletotal");
            items.Add("cashtotal");
            items.Add("banktotal");
            items.Add("cztotal");
            items.Add("premoney");
            items.Add("changemoney");
            items.Add("dealbtypetotal");
            items.Add("alipaytotal");
            items.Add("wxpaytotal");
            items.Add("saveinczmoney");
            items.Add("cashcouponmoney");
            items.Add("freecouponmoney");
        }
    }
}
