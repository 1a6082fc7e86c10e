/*
 * Paged stype selector for verification that runs Web_QueryVerifyStypeSeletor with the page
 * parameters and a set of fixed defaults.
 */
using System;
using Carpa.Web.Script;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Ajax;

namespace CarpaServer.Common
{
    [Serializable]
    public class VerifyStype : XWDbPagerDataSource
    {
        public VerifyStype(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            // The defaults are set once here and overwrite any operatorid, search, parid or type
            // the page passed; search starts empty, parid at "00000" and type at 0.
            queryParams = pageParams;
            queryParams["operatorid"] = UserInfo.UserID;
            queryParams["search"] = "";
            queryParams["parid"] = "00000";
            queryParams["type"] = 0;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure("Web_QueryVerifyStypeSeletor", queryParams);
        }
    }
}
