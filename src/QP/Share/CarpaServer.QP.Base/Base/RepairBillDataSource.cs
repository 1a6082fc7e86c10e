/*
 * Defines three paged data sources for a repair bill: one for the bill list and two, marked
 * DelayQuery, for its items and materials. Each constructor keeps the caller's parameter object as
 * queryParams and writes into that same object, so the keys it sets also show up in the caller's
 * object afterwards. Each DoQuery passes queryParams to a named stored procedure through
 * AppUtilsFunction.ExecuteProcedure. The two detail sources also name the columns that get totals.
 */
using System;
using System.Data;
using Carpa.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
namespace CarpaServer.QP.Base
{
    /// <summary>
    /// 维修开单主表
    /// </summary>
    [Serializable]
    public class RepairBillDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 业务单据数据源
        /// </summary>
        /// <param name="pageParams"></param>
        public RepairBillDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // OperatorId is always overwritten with the current user's id, whatever value the
            // caller passed.
            this.queryParams["OperatorId"] = UserInfo.UserID;
        }
        /// <summary>
        /// 真实的查询方法
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <returns></returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_RepairOperationQuery", this.queryParams);
        }

    }


    [Serializable]
    [DelayQuery]
    public class RepairItemsDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 业务单据数据源
        /// </summary>
        /// <param name="pageParams"></param>
        public RepairItemsDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // billnumberid is forced to the string "-1" on construction, replacing any caller
            // value, so a query that runs before this key is changed uses "-1".
            this.queryParams["billnumberid"] = "-1";
        }
        /// <summary>
        /// 真实的查询方法
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <returns></returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_RepairOperationItemsQuery", this.queryParams);
        }

        /// <summary>
        /// Names the three item columns that are totalled, in the same pattern as the materials
        /// source below.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("standardmanhour");
            items.Add("total");
            items.Add("discounttotal");
        }
    }



    [Serializable]
    [DelayQuery]
    public class RepairMaterialDataSource : XWDbPagerDataSource
    {

        /// <summary>
        /// 业务单据数据源
        /// </summary>
        /// <param name="pageParams"></param>
        public RepairMaterialDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["billnumberid"] = "-1";
        }
        /// <summary>
        /// 真实的查询方法
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <returns></returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_RepairOperationMaterialQuery", this.queryParams);
        }

        /// <summary>
        /// Totals are kept for three material columns: one quantity column and two amount columns.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("ptotal");
            items.Add("pdiscounttotal");
        }

    }
}
