/*
 * Serves paged rows from the Web_QueryAcItemsLineByParid procedure, adding the current user's ID
 * to the page's parameters before each query.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;
using System.Web;

using CarpaServer;
using CarpaServer.Vch;
using System.Web.Configuration;

[Serializable]
public class Ac_itemsListLine : XWDbPagerDataSource
{
    public Ac_itemsListLine(IHashObject pageParams)
        : base(UserInfo.ConnectionString)
    {
        base.queryParams = pageParams;
    }

    protected override DataTable DoQuery(DbHelper dbHelper)
    {
        DataTable dt = null;
        try
        {
            queryParams["opertiorid"] = UserInfo.UserID;
            dt = AppUtilsFunction.ExecuteProcedure("Web_QueryAcItemsLineByParid", queryParams);
        }
        catch
        {
            // Any failure is handed to VchUtils.CheckError with true. If that call returns, dt is
            // still null and null is returned.
            VchUtils.CheckError(true, "数据异常，请重新打开页面！");
        }
        return dt;
    }
}
