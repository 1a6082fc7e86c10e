/*
 * Pages POS records by calling the Gp_GetPosInfo procedure with ifDeleted and querytype, which the
 * constructor fixes at 0 whatever the caller passed.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Base
{
    [Serializable()]
    public class PosInfoPagerSource : XWDbPagerDataSource
    {
        public PosInfoPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Both flags overwrite any caller values, so every query runs with 0 and 0.
            queryParams["ifDeleted"] = 0; 
            queryParams["querytype"] = 0;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("@ifDeleted", queryParams["ifDeleted"]);
            dbHelper.AddParameter("@querytype", queryParams["querytype"]);
            return dbHelper.ExecuteProcedure("Gp_GetPosInfo");
        }
    }
}
