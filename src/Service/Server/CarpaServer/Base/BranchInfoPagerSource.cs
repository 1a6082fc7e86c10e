/*
 * Lists branch information by calling the stored procedure Gp_GetBranchInfo. Both procedure
 * parameters are fixed to 0 in the constructor, which replaces any values the caller put in the
 * hash.
 */
using System;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Base
{
    [Serializable]
    public class BranchInfoPagerSource : XWDbPagerDataSource
    {
        public BranchInfoPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["ifDeleted"] = 0;
            this.queryParams["querytype"] = 0;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The parameters are read back from the hash, so a later change to queryParams before
            // the query runs would reach the procedure.
            dbHelper.AddParameter("@ifDeleted", this.queryParams["ifDeleted"]);
            dbHelper.AddParameter("@querytype", this.queryParams["querytype"]);

            return dbHelper.ExecuteProcedure("Gp_GetBranchInfo");
        }        
    }
}
