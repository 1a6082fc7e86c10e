/*
 * Three paged data sources backed by stored procedures. Each one binds the current user's
 * connection string, writes the operator id into the caller's parameter hash, runs one procedure
 * through AppUtilsFunction.ExecuteProcedure, and registers qty and costtotal as summary items. The
 * DbHelper passed to DoQuery is not used here, because the procedure call receives only the shared
 * parameter hash.
 */
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System;
using System.Data;

namespace CarpaServer.GiveBill
{
    [Serializable]
    public class PTypeGiveMeListDataSource : XWDbPagerDataSource
    {
        public PTypeGiveMeListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // queryParams is the same object as pageParams, so the caller's hash also carries
            // OperatorId after construction.
            this.queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryPTypeGiveMeList", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("costtotal");
        }
    }

    [Serializable]
    public class ETypeGiveListDataSource : XWDbPagerDataSource
    {
        public ETypeGiveListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryETypeGiveList", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("costtotal");
        }
    }

    [Serializable]
    public class BTypeGiveLineDataSource : XWDbPagerDataSource
    {
        public BTypeGiveLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["OperatorId"] = UserInfo.UserID;
            // These assignments override any showZero, SortField or SortType the caller passed, so
            // this list is always sorted by p.usercode with sort type 0.
            this.queryParams["showZero"] = "0";
            this.queryParams["SortField"] = "p.usercode";
            this.queryParams["SortType"] = "0";
            // Unlike the fixed keys above, btypeid is passed through AppUtils.setDefaultValue with
            // 00000 rather than assigned directly.
            AppUtils.setDefaultValue(queryParams, "btypeid", "00000");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryBTypeGiveLine", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("costtotal");
        }
    }
}
