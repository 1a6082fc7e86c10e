/*
 * Two paged data sources fill grids from stored procedures: one takes a ptypeid parameter and the
 * other an etypeid parameter. Each constructor keeps the caller's parameter object as queryParams,
 * forces operator and sort settings into it, and then supplies a default id. When the pager later
 * calls DoQuery, that same object is handed to a named procedure. AddSummaryItems names the
 * columns to total.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.GiveBill
{
    [Serializable]
    public class PTypeGiveMeLineDataSource : XWDbPagerDataSource
    {
        public PTypeGiveMeLineDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            // queryParams refers to the caller's object, so the writes below also change what the
            // caller holds. Indexer assignment overwrites any OperatorId, showZero, SortField or
            // SortType the page sent.
            this.queryParams = pageParams;
            ((IDictionary<string, object>)this.queryParams)["OperatorId"] = UserInfo.UserID;
            ((IDictionary<string, object>)this.queryParams)["showZero"] = "0";
            ((IDictionary<string, object>)this.queryParams)["SortField"] = "p.usercode";
            ((IDictionary<string, object>)this.queryParams)["SortType"] = "0";

            // The id goes through AppUtils.setDefaultValue instead of being assigned outright like
            // the keys above.
            AppUtils.setDefaultValue(this.queryParams, "ptypeid", "00000");

        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // dbHelper is not used here. The whole queryParams object, including any extra keys
            // the page passed, goes to the procedure.
            return AppUtilsFunction.ExecuteProcedure("Web_QueryPTypeGiveMeLine", this.queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // Totals are requested for qty and costtotal, by column name.
            items.Add("qty");
            items.Add("costtotal");
        }

    }

    [Serializable]
    public class ETypeGiveLineDataSource : XWDbPagerDataSource
    {


        public ETypeGiveLineDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            ((IDictionary<string, object>)this.queryParams)["OperatorId"] = UserInfo.UserID;
            ((IDictionary<string, object>)this.queryParams)["showZero"] = "0";
            ((IDictionary<string, object>)this.queryParams)["SortField"] = "p.usercode";
            ((IDictionary<string, object>)this.queryParams)["SortType"] = "0";
            // The setup matches the product-type source, except that the default employee id comes
            // from UserInfo.PublicManEty rather than a fixed string.
            AppUtils.setDefaultValue(this.queryParams, "etypeid", UserInfo.PublicManEty);
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryETypeGiveLine", this.queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("costtotal");
        }

    }

}
