/*
 * Feeds a paged selector with rows from the Web_BeyondYearCurrencySelector stored procedure. The
 * constructor adds an operator id, a fixed flag and a connection string resolved from the page's
 * schemeid. DoQuery then passes four values to the procedure by position.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.ReportSelectorBase
{
    [Serializable]
    public class BeyondYearCurrencyDs : XWDbPagerDataSource
    {
        public BeyondYearCurrencyDs(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["operatorid"] = UserInfo.UserID;
            queryParams["flag"] = 1;
            // schemeid is read here at construction, so it has to be in pageParams before this
            // object is built.
            queryParams["accconstr"] = RsUtilsService.GetSAConnStr(pageParams.GetValue<string>("schemeid"));
        }


        /// <summary>
        /// Only filter, operatorid, flag and accconstr reach the procedure, in that order; other
        /// page parameters are not sent.
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            //超龄往来款
            return dbHelper.ExecuteProcedure("Web_BeyondYearCurrencySelector",
                                            queryParams["filter"],
                                            queryParams["operatorid"],
                                            queryParams["flag"],
                                            queryParams["accconstr"]
                                            );
        }

    }

}
