/*
 * Pages repair records through the stored procedure Web_QueryWxBx, passing the page parameters
 * plus the current user's ID.
 */
using Carpa.Web;
using Carpa.Web.Script;
using System;
using System.Web;
using System.Data;
using CarpaServer;
using Carpa.XiWa.Script;

//维修
[Serializable]
public class WxBxPagerSource : XWDbPagerDataSource
{
    public WxBxPagerSource(IHashObject pageParams)
        : base(UserInfo.ConnectionString)
    {
        // No copy is made, so OperatorID is also written into the caller's hash.
        queryParams = pageParams;
        queryParams["OperatorID"] = UserInfo.UserID;
    }
    protected override DataTable DoQuery(DbHelper dbHelper)
    {
        return AppUtilsFunction.ExecuteProcedure("Web_QueryWxBx", queryParams);
    }
}
