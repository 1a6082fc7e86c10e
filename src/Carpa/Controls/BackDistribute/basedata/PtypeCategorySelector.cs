/*
 * Builds a tree-grid paging source whose rows come from the Web_PtypeCategorySelector stored
 * procedure, queried with the page's parameters plus the current operator.
 */
using System;
using System.Web;
using Carpa.Web.Script;
using CarpaServer.Controls;

namespace CarpaServer.ReportSelectorBase
{
    [Serializable]
    public class PtypeCategorySource : TreeGridDbPagerDataSource
    {
        public PtypeCategorySource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The caller's parameter object itself is kept and written to, so OperatorID and the
            // emptied typeid override anything the page passed.
            queryParams = pageParams;
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["typeid"] = "";
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            System.Data.DataTable data = dbHelper.ExecuteProcedure("Web_PtypeCategorySelector", queryParams);
            return data;
        }
    }
}
