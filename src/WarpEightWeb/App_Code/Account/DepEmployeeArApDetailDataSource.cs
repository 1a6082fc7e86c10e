/*
 * Fetches department receivable and payable detail from Web_QueryDepartmentEmployeeDetail for a
 * paged grid and appends a running balance, lefttotal, that starts from the opening total the
 * caller passes in; the constructor stores that total among the query parameters so DoQuery can
 * read it back.
 */
using System;
using System.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Account
{
    /// <summary>
    /// 报表统计-->往来汇总表-->部门应收应付明细
    /// </summary>
    [Serializable]
    public class DepEmployeeArApDetailDataSource : XWDbPagerDataSource
    {
        public DepEmployeeArApDetailDataSource(IHashObject pageParams,decimal pretotal)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["OperatorId"] = UserInfo.UserID;
            this.queryParams["pretotal"] = pretotal;
            this.queryParams["showredword"] = "1";
            this.queryParams["sortfield"] = "b.billdate";
            this.queryParams["sorttype"] = "desc";
            queryParams["type"]= this.queryParams["ntype"];
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt = AppUtilsFunction.ExecuteProcedure("Web_QueryDepartmentEmployeeDetail", queryParams);
            decimal pretotal = Convert.ToDecimal(this.queryParams["pretotal"]);
            decimal curTotal = 0;
            dt.Columns.Add("lefttotal", typeof(decimal));
            foreach (DataRow row in dt.Rows)
            {
                // The balance accumulates in row order: with pretotal 100, a row of artotal 50 and
                // aptotal 20 gives 130, then a row of 0 and 10 gives 120.
                curTotal = curTotal + (decimal)row["artotal"] - (decimal)row["aptotal"];
                row["lefttotal"] = pretotal + curTotal;
            }
            return dt;
        }



        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("artotal");
            items.Add("aptotal");
           
        }
    }


}
