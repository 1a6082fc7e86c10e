/*
 * Paged source for the receipt account picker, backed by Web_QueryTe_BankAccountList.
 */
using System;
using Carpa.XiWa.Script;
using LiWoSon.Common.Erp;
using System.Data.SqlClient;
using System.Data;
using Carpa.Web.Script;
namespace CarpaServer.Base
{
    #region
    /// <summary>
    /// 收款选择器
    /// </summary>
    [Serializable]
    public class Te_BankAccountQuery : XWDbPagerDataSource
    {
        public Te_BankAccountQuery(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // isdestroy is written into the caller's parameters before they are kept.
            pageParams["isdestroy"] = 1;
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // OperatorId and id are reset on every query, so the current user is taken at query
            // time and id is always -1.
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["id"] = -1;
            DataTable dtb = AppUtilsFunction.ExecuteProcedure("Web_QueryTe_BankAccountList", this.queryParams);
            return dtb;
        }

    }
    #endregion
}
