/*
 * A paged selector source that sends the current user's id and the btype, query and stypeid page
 * parameters, each as a string, to the stored procedure Web_UFOSelectorQuery through the helper
 * the pager supplies.
 */
using System;
using Carpa.Web.Script;
using System.Data;


namespace CarpaServer.UFO
{
    [Serializable]
    public class UFO_SelectorSource : DbPagerDataSource
    {
        public UFO_SelectorSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            using (AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@chvOperatorID", UserInfo.UserID);
                // btype, query and stypeid must each be present and non-null in the page
                // parameters, because calling ToString on a null entry throws.
                dbHelper.AddParameter("@btype", queryParams["btype"].ToString());
                dbHelper.AddParameter("@Query", queryParams["query"].ToString());
                dbHelper.AddParameter("@StypeId", queryParams["stypeid"].ToString());
                return dbHelper.ExecuteProcedure("Web_UFOSelectorQuery");
            }
        }
    }
}
