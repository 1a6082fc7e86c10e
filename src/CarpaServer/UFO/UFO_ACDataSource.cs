/*
 * Runs the selector query for a paged list, using the page parameters handed to the constructor
 * and the current user's ID. When no stypeid is supplied, it returns an empty table without
 * calling the database.
 */
using System;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.UFO
{
    [Serializable]
    public class UFO_ACDataSource : DbPagerDataSource
    {

        public UFO_ACDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt = new DataTable();
            // These CheckSetValue calls prepare the keys read below with an empty-string or 0
            // value.
            queryParams.CheckSetValue("parid", string.Empty);
            queryParams.CheckSetValue("stypeid", string.Empty);
            queryParams.CheckSetValue("delete", 0);
            queryParams.CheckSetValue("query", string.Empty); //科目名称或科目编号

            // Empty stypeid: the returned table has no columns and no rows.
            if (queryParams["stypeid"].ToString() == string.Empty)
                return dt;

            dbHelper.AddParameter("@chvOperatorID", UserInfo.UserID);
            dbHelper.AddParameter("@STypeId", queryParams["stypeid"].ToString());
            dbHelper.AddParameter("@ParId", queryParams["parid"].ToString());
            // A literal 0 is sent here, not the "delete" value set above.
            dbHelper.AddParameter("@Delete", 0);
            dbHelper.AddParameter("@Query", queryParams["query"].ToString());
            dbHelper.AddParameter("@AssistCheckItems", "");
            dbHelper.AddParameter("@AssistCheckItemCount", "");
            return dbHelper.ExecuteProcedure("Web_AcTypeSelectorQuery");
        }
    }
}
