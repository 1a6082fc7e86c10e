/*
 * Runs the stored procedure Web_QueryDepartmentLine for a paged report grid, using the page's
 * parameter table after the constructor fills in fixed entries, and totals only the leftmoney
 * column.
 */
using System;
using System.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Account
{
    /// <summary>
    /// 报表统计-->往来汇总表-->部门溢余明细查询
    /// </summary>
    [Serializable]
    public class DepYfCxLineDataSource : XWDbPagerDataSource
    {
        public DepYfCxLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            
            this.queryParams = pageParams;
            // These five assignments replace whatever the page sent under the same keys, so
            // callers cannot set the operator, type, name filters or showzero for this query.
            this.queryParams["OperatorId"] = UserInfo.UserID;
            this.queryParams["Type"] = 2;
            this.queryParams["usercode"] = "";
            this.queryParams["fullname"] = "";
            this.queryParams["showzero"] = "0";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryDepartmentLine", queryParams);
        }



        public override void AddSummaryItems(SummaryItemCollection items)
        {
          
            items.Add("leftmoney");
        }
    }


}
