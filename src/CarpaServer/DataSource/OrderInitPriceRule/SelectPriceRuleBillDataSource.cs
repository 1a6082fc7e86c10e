/*
 * Queries price rule lines through Web_QueryPriceRuleLine. When no search has been requested,
 * every filter is reset so that the first load lists only state 1 rules for the current operator.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Carpa.Web.Script;
using Carpa.XiWa.Printer;
using Carpa.XiWa.Script;

namespace CarpaServer.Common
{
    /// <summary>
    /// 自定义查询单据数据源
    /// </summary>
    [Serializable]
    public class SelectPriceRuleBillDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// No parameters are taken here; queryParams must be filled before DoQuery runs.
        /// </summary>
        public SelectPriceRuleBillDataSource()
            : base(UserInfo.ConnectionString)
        {
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The operator is reset on every query, so a value that the client sends is replaced.
            queryParams["operatorid"] = UserInfo.UserID;
            // Without the isquery key, any filter values already present are cleared. The page
            // must set isquery for its search criteria to take effect.
            if (!queryParams.ContainsKey("isquery"))
            {
                queryParams["usercode"] = null;
                queryParams["fullname"] = null;
                queryParams["stypeid"] = null;
                queryParams["pricebillindexid"] = null;
                // The state filter is 1 by default, not null like the other filters.
                queryParams["state"] = 1;
                queryParams["comment"] = null;
                queryParams["checke"] = null;
                queryParams["checker"] = null;
                queryParams["deletedr"] = null;
                queryParams["checkestartdate"] = null;
                queryParams["checkeenddate"] = null;
                queryParams["checkerstartdate"] = null;
                queryParams["checkerenddate"] = null;
                queryParams["deletedrstartdate"] = null;
                queryParams["deletedrenddate"] = null;
            }
            return dbHelper.ExecuteProcedure("Web_QueryPriceRuleLine", queryParams);
        }
    }
}
