/*
 * Supplies paged accounting-period rows from the stored procedure WEB_QueryAccountingPeriod, using
 * parameters the constructor fills in from the page and the current user.
 */
using System;
using System.Web;
using System.Data;
using System.Security.Cryptography;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Service
{
    /// <summary>
    /// 会计期间
    /// </summary>
    [Serializable]
    public class AccountingPeriodPagerSource : XWDbPagerDataSource
    {
        public AccountingPeriodPagerSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // cid defaults to 1 and stypeid to the user's own StypeID when the page leaves them
            // out, while chvoperatorid is always set to the current user.
            queryParams["cid"] = pageParams.GetValue("cid", 1);
            queryParams["stypeid"] = pageParams.GetValue("stypeid", UserInfo.StypeID);
            queryParams["chvoperatorid"] = UserInfo.UserID;
        }
     
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("WEB_QueryAccountingPeriod", queryParams);
        }
    }
}
