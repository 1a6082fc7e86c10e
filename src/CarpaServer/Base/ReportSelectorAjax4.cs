/*
 * Lists business types by calling the Web_OtherBillBusiNessType stored procedure with the request
 * parameters.
 */
using System;
using System.Collections.Generic;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.ReportSelectorBase
{
    [Serializable]
    public class BusinessTypeDs : XWDbPagerDataSource
    {
        public BusinessTypeDs(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Removes two keys and adds the current user before the procedure call; the caller's
            // object changes too, since queryParams is the same reference.
            queryParams.Remove("rsprocedurename");
            queryParams.Remove("ismore");
            queryParams["operatorid"] = UserInfo.UserID;
        }


        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure("Web_OtherBillBusiNessType", queryParams);
        }
    }
}
