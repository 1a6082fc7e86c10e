/*
 * Paged list of ac items filled by the stored procedure Web_QueryAcItemsQuery. The current user's
 * ID is added to the parameters under the key opertiorid.
 */
using System;
using System.Collections.Generic;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;
using CarpaServer;
using CarpaServer.Vch;

[Serializable]
public class Ac_itemsListQuery : XWDbPagerDataSource
{
    public Ac_itemsListQuery(IHashObject pageParams)
        : base(UserInfo.ConnectionString)
    {
        queryParams = pageParams;
    }

    protected override DataTable DoQuery(DbHelper dbHelper)
    {
        DataTable dt = null;
        try
        {
            ((IDictionary<string, object>)queryParams)["opertiorid"] = UserInfo.UserID;
            dt = AppUtilsFunction.ExecuteProcedure("Web_QueryAcItemsQuery", queryParams);
        }
        catch
        {
            // Any failure in the procedure call is reported through VchUtils.CheckError with a
            // message asking the user to reopen the page. At that point dt is still null.
            VchUtils.CheckError(true,"数据异常，请重新打开页面！");
        }
        return dt;
    }
}
