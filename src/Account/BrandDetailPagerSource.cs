/*
 * Wraps the stored procedure Web_QueryBrandAnalyseDetail as a pageable, serializable data source
 * for brand detail queries, with the current operator's id supplied as a parameter and
 * "totalmoney" reported as a summary column.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

/// <summary>
/// 品牌明细查询数据源
/// </summary>
namespace CarpaServer.Account
{
    /// <summary>
    /// BrandDetailPagerSource
    /// </summary>
    [Serializable]
    public class BrandDetailPagerSource : XWDbPagerDataSource
    {
       
        const int cCustomerColumnStartIndex = 1;

        int recordCount;

        [NonSerialized]
        private DataTable table;

        public BrandDetailPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {

            queryParams = pageParams;
            // The caller's page parameters become the query parameters, so the procedure sees
            // every page field plus OperatorID set to the logged-in user.
            queryParams.CheckSetValue("OperatorID", UserInfo.UserID);
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The whole parameter object is handed to the procedure, so its keys must match the
            // procedure's parameter names.
            return dbHelper.ExecuteProcedure("Web_QueryBrandAnalyseDetail", queryParams);
        }


        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("totalmoney");
        }
    }
}
