/*
 * Runs stored procedure Web_QueryWxStockDisBy23 with the caller's parameter object and declares a
 * totals row.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Repair
{
    /// <summary>
    /// 网点备件库存分布数据集
    /// </summary>
    [Serializable]
    public class FillWxStockDistributeDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 根据指定参数构造类的一个新实例
        /// </summary>
        /// <param name="pageParams">包含查询参数的散列对象</param>
        public FillWxStockDistributeDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorID"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Each query copies flag to ntype, typeid to parid and startdate to EndDatePoint, the
            // names the procedure takes.
            queryParams["ntype"] = queryParams["flag"];
            queryParams["parid"] = queryParams["typeid"];
            queryParams["EndDatePoint"] = queryParams["startdate"];
            // KTypeID is fixed to "00000", overriding any caller value; stypeid falls back to
            // UserInfo.StypeID.
            queryParams["KTypeID"] = "00000";
            queryParams["stypeid"] = queryParams.GetValue<string>("stypeid", UserInfo.StypeID);
            return dbHelper.ExecuteProcedure("Web_QueryWxStockDisBy23", queryParams);
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // The totals row puts its label in sfullname and sums qty and total.
            items.Add("sfullname", "合计", SummaryKind.ColumnFromRight);
            items.Add("qty");
            items.Add("total");
        }

    }
}
