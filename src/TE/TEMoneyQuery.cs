/*
 * Two paged data sources serve teller money-balance reports. Each takes a parameter hash, writes
 * the current user's id into it, and in DoQuery binds hash values to stored-procedure parameters,
 * then returns the procedure's table. The summary source sends a year, a start and end period and
 * grouping flags. The daily source sends a single query date and also names four columns for the
 * pager's summary row.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using LiWoSon;

namespace CarpaServer.Teller
{
    /// <summary>
    /// 资金余额汇总表
    /// </summary>
    [Serializable]
    public class TEMoneySummaryPageData : XWDbPagerDataSource
    {
        public TEMoneySummaryPageData(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Any operatorid the caller put in the hash is overwritten with the logged-in user's
            // id.
            queryParams["operatorid"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Keys missing from the hash fall back to an empty string for ids and periods and to
            // "0" for flags, and every value is bound as a string.
            dbHelper.AddParameter("@STypeId", queryParams.GetValue<string>("stypeid", ""));
            dbHelper.AddParameter("@fyear", queryParams.GetValue<string>("fyear", ""));
            dbHelper.AddParameter("@startfperiod", queryParams.GetValue<string>("startfperiod", ""));
            dbHelper.AddParameter("@endfperiod", queryParams.GetValue<string>("endfperiod", ""));
            dbHelper.AddParameter("@combination", queryParams.GetValue<string>("combination", "0"));
            dbHelper.AddParameter("@iscontain", queryParams.GetValue<string>("iscontain", "0"));
            dbHelper.AddParameter("@cid", queryParams.GetValue<string>("cid", "0"));
            dbHelper.AddParameter("@moneytype", queryParams.GetValue<string>("moneytype", "0"));

            // The operator id comes from UserInfo again, not from the hash entry set in the
            // constructor.
            dbHelper.AddParameter("@chvOperatorID", UserInfo.UserID);

            DataTable dtResult = dbHelper.ExecuteProcedure("Web_TEMoneySummaryQuery");
            return dtResult;
        }
    }

    /// <summary>
    /// 资金余额表
    /// </summary>
    [Serializable]
    public class TEMoneyDailyPageData : XWDbPagerDataSource
    {
        public TEMoneyDailyPageData(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["operatorid"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("@STypeId", queryParams.GetValue<string>("stypeid", ""));
            // Here moneytype defaults to an empty string, while the summary query defaults it to
            // "0".
            dbHelper.AddParameter("@moneytype", queryParams.GetValue<string>("moneytype", ""));
            dbHelper.AddParameter("@querydate", queryParams.GetValue<string>("querydate", ""));
            dbHelper.AddParameter("@iscontain", queryParams.GetValue<string>("iscontain", "0"));
            dbHelper.AddParameter("@cid", queryParams.GetValue<string>("cid", "0"));

            dbHelper.AddParameter("@chvOperatorID", UserInfo.UserID);

            DataTable dtResult = dbHelper.ExecuteProcedure("Web_TEMoneyDailyQuery");
            return dtResult;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // These names refer to columns of the Web_TEMoneyDailyQuery result; the summary report
            // registers no summary items.
            items.Add("fdebittotal");
            items.Add("fcredittotal");
            items.Add("yesterdayfbalance");
            items.Add("fbalance");
        }
    }
}
