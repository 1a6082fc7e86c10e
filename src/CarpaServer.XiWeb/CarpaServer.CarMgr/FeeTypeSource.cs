/*
 * Two data sources for the car management pages run stored procedures with parameters taken from
 * the page. One lists fee types, narrowed by an optional filter text. The other lists one car's
 * fee details for a date range, tagged with the current user, and adds a summary over the total
 * column.
 */
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System;
using System.Data;


namespace CarpaServer.CarMgr
{
    [Serializable]
    public class FeeTypeSource : XWDbPagerDataSource
    {
        public FeeTypeSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // A missing or empty filter is stored as an empty string, so the procedure always
            // receives a string value.
            if(string.IsNullOrEmpty(queryParams.GetValue<string>("filter")))
                queryParams["filter"] ="";
            else
                queryParams["filter"] = pageParams["filter"];
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_GetFeeType", queryParams);
        }

    }

    [Serializable]
    public class CarFeeDetailDataSource : XWDbPagerDataSource
    {
        public CarFeeDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["startdate"] = pageParams["startdate"];
            queryParams["enddate"] = pageParams["enddate"];
            // The page sends the car as carid, but the procedure reads it under ratypeid.
            queryParams["ratypeid"] = pageParams["carid"];
            queryParams["stypeid"] = pageParams["stypeid"];


        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryCarFeeDetail", queryParams);
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // Asks for a summary over the total column of the returned rows.
            items.Add("total");
        }

    }

}
