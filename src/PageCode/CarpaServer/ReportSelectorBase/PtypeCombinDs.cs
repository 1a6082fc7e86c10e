/*
 * Paged data source that runs the stored procedure Web_PtypeCombinSelector. It uses the current
 * user's connection string and passes the page parameters unchanged apart from the added
 * operatorid.
 */
using System;
using System.Runtime.CompilerServices;
using System.Data;
using CarpaServer.WebPageScript;
using Carpa.XiWa;
using Carpa.XiWa.Field;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.ReportSelectorBase
{
    /// <summary>
    /// 查询商品数据源, 当WebPage将其设置为CodeBehind时，脚本调用者将能够
    /// 根据脚本中的 PageParam特性自动注入页面参数
    /// </summary>
    [Serializable]
    public class PtypeCombinDs : XWDbPagerDataSource
    {
        public PtypeCombinDs(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams refers to the caller's object, so adding operatorid also changes the
            // pageParams the caller holds.
            queryParams = pageParams;
            queryParams["operatorid"] = UserInfo.UserID;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure("Web_PtypeCombinSelector", queryParams);
        }
    }
}
