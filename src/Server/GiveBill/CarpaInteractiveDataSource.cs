/*
 * Supplies paged gift-detail grids on the user's connection string. Each DoQuery stamps the
 * reporting flag into queryParams and runs a stored procedure through
 * AppUtilsFunction.ExecuteProcedure. Both grids total qty and costtotal.
 */
using System;
using System.Web;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using CarpaServer.Utils;//工具类

namespace CarpaServer.GiveBill
{
    /// <summary>
    /// 物料赠予对象精赠明细DataSource
    /// </summary>
    [Serializable]
    public class PTypeGiveMeDetailDataSource : XWDbPagerDataSource
    {
        public PTypeGiveMeDetailDataSource(Carpa.Web.Script.IHashObject pageParams) : base(UserInfo.ConnectionString) { queryParams = pageParams; queryParams["OperatorId"] = UserInfo.UserID; }

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // IsReporting is converted to 1 or 0 and written again on every query, so the
            // procedure always sees the current mode.
            queryParams["IsReporting"] = Convert.ToInt32(this.IsReporting);
            return AppUtilsFunction.ExecuteProcedure("Web_QueryPTypeGiveMeDetail", queryParams);
        }

        public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("costtotal");
        }
    }
    
    /// <summary>
    /// 客户、机构精赠明细DataSource
    /// </summary>
    [Serializable]
    public class ETypeGiveDetailDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// Unlike the material grid, this constructor adds no OperatorId, so the procedure gets
        /// only what the page passed in.
        /// </summary>
        public ETypeGiveDetailDataSource(Carpa.Web.Script.IHashObject pageParams) : base(UserInfo.ConnectionString) { queryParams = pageParams; }

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // The flag is set here rather than in the constructor because IsReporting is read at
            // query time.
            queryParams["IsReporting"] = Convert.ToInt32(this.IsReporting);
            return AppUtilsFunction.ExecuteProcedure("Web_QueryETypeGiveDetail", queryParams);
        }

        public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("costtotal");
        }
    }
}
