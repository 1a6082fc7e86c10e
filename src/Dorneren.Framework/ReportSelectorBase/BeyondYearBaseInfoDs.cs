/*
 * Pages a table returned by a stored procedure: the constructor keeps the procedure name from the
 * page parameters, strips selector-only keys, and adds the current user and a scheme's connection
 * string; DoQuery then runs that procedure.
 */
using System;
using System.Collections.Generic;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.ReportSelectorBase
{
    [Serializable]
    public class BeyondYearBaseInfoDs : XWDbPagerDataSource
    {
        private string rsprocedurename = "";

        public BeyondYearBaseInfoDs(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            rsprocedurename = queryParams.GetValue<string>("rsprocedurename");
            
            // The name is read first and then removed, so only procedure arguments remain in
            // queryParams.
            queryParams.Remove("rsprocedurename");
            queryParams.Remove("isselectfather");
            queryParams.Remove("ismore");
            queryParams["operatorid"] = UserInfo.UserID;
            queryParams["accconstr"] = RsUtilsService.GetSAConnStr(pageParams.GetValue<string>("schemeid"));
        }
        
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Every remaining queryParams entry goes to the procedure.
            return dbHelper.ExecuteProcedure(
                rsprocedurename,
                queryParams);
        }
    }
}
