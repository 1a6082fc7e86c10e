/*
 * Runs a report-option stored procedure whose name arrives in the page parameters. The constructor
 * takes the name out, strips helper keys and adds the operator, and DoQuery calls that procedure
 * with whatever parameters remain.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;
namespace CarpaServer.ReportSelectorBase
{
    /// <summary>
    /// 报表选项基类
    /// </summary>
    [Serializable]
    public class RSBaseInfoDs : XWDbPagerDataSource
    {
        private string rsprocedurename = "";
        public RSBaseInfoDs(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            rsprocedurename = queryParams.GetValue<string>("rsprocedurename");
            // These keys are removed so they are not passed to the procedure as arguments; every
            // other page key goes through unchanged.
            queryParams.Remove("rsprocedurename");
            queryParams.Remove("isselectfather");
            queryParams.Remove("ismore");
            queryParams["operatorid"] = UserInfo.UserID;
            // othertypeid is always present, defaulting to an empty string.
            queryParams["othertypeid"] = pageParams.GetValue<string>("othertypeid", "");
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure(rsprocedurename, queryParams);
        }
    }
}
