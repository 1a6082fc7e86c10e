/*
 * Feeds a paged store picker from the Gp_GetBranchInfo stored procedure. The constructor keeps the
 * page's parameters but forces ifDeleted to 0 and querytype to 1, so caller values for those keys
 * are overwritten.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;
namespace CarpaServer.Base
{
    #region
    /// <summary>
    /// 门店资料选择器
    /// </summary>
    [Serializable]
    public class BranchInfoWithParamsPagerSource : XWDbPagerDataSource
    {
        public BranchInfoWithParamsPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["ifDeleted"] = 0;
            queryParams["querytype"] = 1;

        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("@ifDeleted", queryParams["ifDeleted"]);
            dbHelper.AddParameter("@querytype", queryParams["querytype"]);
            // usercode and fullname are passed as the page supplied them; they get no defaults
            // here.
            dbHelper.AddParameter("@usercode", queryParams["usercode"]);
            dbHelper.AddParameter("@fullname", queryParams["fullname"]);
            return dbHelper.ExecuteProcedure("Gp_GetBranchInfo");
        }
    }
    #endregion
}
