/*
 * Pages fixed asset card history from the Web_SearchFixedassetcardHistory stored procedure. The
 * constructor copies the filter values from the page parameters and folds six checkbox flags into
 * one comma-separated state list. DoQuery then binds each value as a procedure parameter and adds
 * the operator from the current user.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Account
{
    [Serializable()]
    public class FixedassetcardHistoryPagerSource : XWDbPagerDataSource
    {
        public FixedassetcardHistoryPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams refers to the same object as pageParams, so the assignments below
            // rewrite its entries in place, each one re-read as a string.
            queryParams = pageParams;

            queryParams["stypeid"] = pageParams.GetValue<string>("stypeid");//固定资产小类
            queryParams["dtypeid"] = pageParams.GetValue<string>("dtypeid");//固定资产大类
            queryParams["startdate"] = pageParams.GetValue<string>("startdate");//开始日期
            queryParams["enddate"] = pageParams.GetValue<string>("enddate");//结束日期
            queryParams["opstartdate"] = pageParams.GetValue<string>("opstartdate");//投入使用开始时间
            queryParams["openddate"] = pageParams.GetValue<string>("openddate");//结束日期

            queryParams["cardids"] = pageParams.GetValue<string>("cardids");//名称
            queryParams["categoryid"] = pageParams.GetValue<string>("categoryid");//类别
            queryParams["businesstypeid"] = pageParams.GetValue<string>("businesstypeid");//业务类型
            pageParams["assetsstate"] = "";
            // Checks the flags assetsstate0 to assetsstate5 and appends the index of each true one
            // followed by a comma; with flags 1 and 4 set the result is "1,4,", and with none set
            // it stays empty.
            for (int i = 0; i <= 5; i++)
                pageParams["assetsstate"] = pageParams["assetsstate"] + (pageParams.GetValue<bool>("assetsstate" + i) ? (i + ",") : "");
            queryParams["assetsstate"] = pageParams.GetValue<string>("assetsstate");//状态

        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {

            dbHelper.AddParameter("@stypeid", queryParams["stypeid"]);
            dbHelper.AddParameter("@dtypeid", queryParams["dtypeid"]);
            dbHelper.AddParameter("@startdate", queryParams["startdate"]);
            dbHelper.AddParameter("@enddate", queryParams["enddate"]);
            dbHelper.AddParameter("@opstartdate", queryParams["opstartdate"]);
            // The end date is moved one day later before it is bound; an empty value binds
            // DateTime.MaxValue instead.
            dbHelper.AddParameter("@openddate", string.IsNullOrEmpty(queryParams.GetValue<string>("openddate")) ? DateTime.MaxValue : queryParams.GetValue<DateTime>("openddate").AddDays(1));
            dbHelper.AddParameter("@cardids", queryParams["cardids"]);
            dbHelper.AddParameter("@categoryid", queryParams["categoryid"]);
            dbHelper.AddParameter("@businesstypeid", queryParams["businesstypeid"]);
            dbHelper.AddParameter("@assetsstate", queryParams["assetsstate"]);
            // A missing ids entry binds an empty string.
            dbHelper.AddParameter("@ids", queryParams.GetValue<string>("ids", string.Empty));
            dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
            DataTable ds = dbHelper.ExecuteProcedure("Web_SearchFixedassetcardHistory");
            return ds;
        }
    }
}
