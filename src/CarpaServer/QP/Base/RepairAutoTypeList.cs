/*
 * Builds a pager data source that runs QP_QueryRepairAutoTypeList with the page parameters, after
 * defaulting typeid and stamping the current user as operator.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.QP.Base
{
    [Serializable]
    public class RepairAutoTypeListDataSource : XWDbPagerDataSource
    {
        public RepairAutoTypeListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // A typeid from the caller is kept, and only a missing one gets the default.
            if (!queryParams.ContainsKey("typeid"))
                queryParams.Add("typeid", "00000");
            queryParams["operatorid"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("QP_QueryRepairAutoTypeList", queryParams);
        }
    }   
}
