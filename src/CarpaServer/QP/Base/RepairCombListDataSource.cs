/*
 * Feeds a paged data source by running the QP_QueryRepairCombList stored procedure with the page's
 * parameters, after the constructor stamps in the current user ID and fills defaults for missing
 * type and parent ids.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;
using Carpa.XiWa;
using System.Security.Cryptography;
using Carpa.Web.Framework;

namespace CarpaServer.QP.Base
{
    [Serializable]
    public class RepairCombListDataSource : XWDbPagerDataSource
    {
        public RepairCombListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["OperatorId"] = UserInfo.UserID;
            // Only absent keys get "00000"; a typeid or parid the caller supplied, even an empty
            // one, is kept as is.
            if (!this.queryParams.ContainsKey("typeid")) this.queryParams.Add("typeid", "00000");
            if (!this.queryParams.ContainsKey("parid")) this.queryParams.Add("parid", "00000");
        }
        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            return  AppUtilsFunction.ExecuteProcedure("QP_QueryRepairCombList", this.queryParams);
        }
    }
}
