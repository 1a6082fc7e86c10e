/*
 * Pages the rows of Web_QuerySearchMoreInfoAll through a typed parameter object. The constructor
 * stores the five search arguments plus a fixed ntype of "0", and DoQuery passes them positionally
 * to the procedure.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Stat
{
    [Serializable]
    public class SearchMoreInfoAllDataSource : XWDbPagerDataSource<SearchMoreInfoAllQueryParams>
    {
        public SearchMoreInfoAllDataSource(string strFlag, string strBaseId, string FilterStr, string BTypeLx, string userid)
            : base(UserInfo.ConnectionString)
        {
            queryParams.strFlag = strFlag;
            queryParams.strBaseId = strBaseId;
            queryParams.FilterStr = FilterStr;
            queryParams.BTypeLx = BTypeLx;
            queryParams.userid = userid;
            queryParams.ntype = "0";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The arguments are positional, so this order must match the procedure's parameters.
            // Note that userid goes first here even though it is the last constructor argument.
            return dbHelper.ExecuteProcedure("Web_QuerySearchMoreInfoAll", new object[] { queryParams.userid, queryParams.strFlag, queryParams.strBaseId, queryParams.FilterStr, queryParams.BTypeLx,queryParams.ntype });
        }
    }
}
