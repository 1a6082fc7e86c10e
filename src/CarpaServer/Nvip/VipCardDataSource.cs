/*
 * Pages VIP card detail rows from the Web_CardStypeDetailXfTj stored procedure. The constructor
 * keeps the page's parameter hash and fills in defaults for the date range and bill types. DoQuery
 * binds those values, along with the current user's ID, as procedure parameters.
 */
using System;
using System.Data;
using Carpa.XiWa;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Nvip
{
    [System.Serializable]
    public class VipCardDataSource : XWDbPagerDataSource
    {
        public VipCardDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams is the caller's own hash object, so the defaults written below also
            // appear in the page parameters.
            queryParams = pageParams;
            // A missing startdate or enddate becomes 1990-01-01 or 2999-01-01, so an unfiltered
            // query covers the whole date span.
            queryParams["startdate"] = pageParams.GetValue<string>("startdate", "1990-01-01");
            queryParams["enddate"] = pageParams.GetValue<string>("enddate", "2999-01-01");
            queryParams["billtypes"] = pageParams.GetValue<string>("billtypes", "");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
            dbHelper.AddParameter("@StartDate", queryParams["startdate"]);
            dbHelper.AddParameter("@EndDate", queryParams["enddate"]);
            dbHelper.AddParameter("@STypeId", queryParams["jkstypeid"]);
            dbHelper.AddParameter("@BillSTypeId", queryParams["billstypeid"]);
            dbHelper.AddParameter("@VipType", queryParams["vipcardtypeid"]);
            dbHelper.AddParameter("@FKetypeid", queryParams["etypeid"]);
            dbHelper.AddParameter("@vipCardId", queryParams["vipcardid"]);
            dbHelper.AddParameter("@BillType", queryParams["billtypes"]);
            return dbHelper.ExecuteProcedure("Web_CardStypeDetailXfTj");
        }
    }
}
