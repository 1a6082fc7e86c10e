/*
 * Supplies a paged tree-grid data source whose rows come from the Web_PtypeCategorySelector stored
 * procedure. The procedure runs on the user's connection string with the caller's page parameters.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Controls;

namespace CarpaServer.Base
{
    [Serializable]
    public class PtypeCategorySource : TreeGridDbPagerDataSource
    {
        public PtypeCategorySource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // These keys are written into the caller's own hashtable, because queryParams holds
            // the same reference, so earlier values for them are overwritten.
            queryParams["filter"] = "";
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["typeid"] = "";
            queryParams["ptypeid"] = "";
        }
        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            DataTable temp = dbHelper.ExecuteProcedure("Web_PtypeCategorySelector", queryParams);
            return temp;
        }
    }
}
